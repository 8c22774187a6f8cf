/*
 * Snapshot of an unlock item's name, sun value and world position, read or written through Scribe
 * by Serialize according to the current load or save mode.
 */
using System.Xml;
using UnityEngine;
using Valvara.Manager;

namespace Valvara
{
public class InitItem
{
    public string id;
    public int sun;
    public Vector3 pos;

    public InitItem()
    {
    }

    public InitItem(ThingCom_UnlockItem item)
    {
        id = item.name;
        sun = item.sun;
        pos = item.transform.position;
    }

    public void Serialize(XmlElement rootNode)
    {
        Scribe.SerializeString(rootNode, "id", ref id);
        Scribe.SerializeInt(rootNode, "sun", ref sun);
        Scribe.SerializeVector3(rootNode, "pos", ref pos);
    }


}

}
