/*
 * Records ids as they are added and answers whether one has been added; the list is saved and
 * loaded under "ids".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Valvara;

namespace Valvara.Manager
{
    //博物馆管理器
    public class MuseumManager : TransientSingleton<MuseumManager>
    {
        private List<string> ids;
        public MuseumManager()
        {
            ids = new List<string>();
        }

        public void Add(string id)
        {
            ids.Add(id);
        }
        public bool Have(string id)
        {
            return ids.Contains(id);
        }
        public void Serialize(XmlElement rootNode)
        {
            try
            {
                // Any exception from the list serializer is caught and dropped, so the save or
                // load carries on past this manager.
                Scribe.SerializeList(rootNode, "ids", ref ids);
            }
            catch
            {
            }
        }
    }
}
