/*
 * Shows a type icon and reports its type string through a callback when the toggle on the same
 * object is clicked on. A separate "have" object can be shown or hidden. Show must run before
 * Click, because Click calls the stored callback.
 */
namespace Valvara.UI
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using Valvara.Util;

    public class AnimalTypeLabel2 : UILabel
    {
        public Image iconLabel;
        public GameObject have;
        private string type;
        private Action<string> callBack;

        public void Click()
        {
            // Reports only while the Toggle is on, so a click that turns it off sends nothing.
            if (base.GetComponent<Toggle>().isOn)
            {
                this.callBack(this.type);
            }
        }

        public void Show(string type, Action<string> callBack, Sprite sprite = null)
        {
            if (sprite == null)
            {
                // With no sprite given, the icon is loaded by a path built from the type: type "x"
                // gives "Textures/Icon/type_x".
                this.iconLabel.sprite = ResourceUtil.Load<Sprite>("Textures/Icon/type_" + type);
            }
            else
            {
                this.iconLabel.sprite = sprite;
            }
            this.type = type;
            this.callBack = callBack;
        }

        public void ShowHave(bool show)
        {
            this.have.SetActive(show);
        }
    }
}
