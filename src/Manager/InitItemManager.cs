/*
 * Editor tool run from the component's context menu. It serializes each ThingCom_UnlockItem found
 * under this object into its own element under an "InitItem" root, then writes the document to
 * Resources/Other/initItem.xml inside the project's Assets folder.
 */
using System.IO;
using System.Xml;
using UnityEngine;

namespace Valvara.Manager
{
    public class InitItemManager : MonoBehaviour
    {
        [ContextMenu("CreatInitItem")]
        void CreatInitItem()
        {

            // Save mode makes InitItem.Serialize write into the element instead of reading from
            // it.
            Scribe.mode = LoadSaveMode.Save;
            XmlDocument doc = new XmlDocument();
            var node = doc.CreateElement("InitItem");

            ThingCom_UnlockItem[] comps = GetComponentsInChildren<ThingCom_UnlockItem>();
            foreach (var item in comps)
            {
                var itemnode = doc.CreateElement(item.GetType().Name);

                // The element is attached to the root before InitItem fills it in.
                node.AppendChild(itemnode);
                new InitItem(item).Serialize(itemnode);


            }
            doc.AppendChild(node);

            doc.Save(Path.Combine(Application.dataPath, "Resources/Other/initItem.xml"));
        }
    }
}
