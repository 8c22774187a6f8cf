/*
 * Treats the text authored on the object's TMP_Text as a lookup id and displays the StringList
 * entry for it instead. Show replaces the id, and Refresh looks it up again.
 */
using TMPro;
using UnityEngine;
using Valvara.Manager;

namespace Valvara
{
    public class GlobalText : MonoBehaviour
    {
        private TMP_Text text;
        private string id;

        private void Awake()
        {
            this.text = base.GetComponent<TMP_Text>();
            if (this.text == null)
            {
                return;
            }

            // The id has to be read before Refresh overwrites the label. Without a TMP_Text,
            // Refresh and Show leave the display alone.
            this.id = this.text.text;
            this.Refresh();
        }

        public void Refresh()
        {
            if (this.text != null)
            {
                this.text.text = StringList.Get(this.id);
            }
        }

        public void Show(string text)
        {
            this.id = text;
            this.Refresh();
        }
    }
}
