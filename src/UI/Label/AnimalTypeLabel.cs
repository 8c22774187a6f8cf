/*
 * Shows a type icon and passes the stored target string to the callback on every click, with no
 * toggle check. Show must set the callback first.
 */
namespace Valvara.UI
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using Valvara.Util;

    public class AnimalTypeLabel : UILabel
    {
        public Image icon;
        private string target;
        private Action<string> callBack;

        public void Click()
        {
            this.callBack(this.target);
        }

        public void Show(string target, Action<string> callBack, Sprite sprite = null)
        {
            if (sprite == null)
            {
                // When sprite is null, the icon is loaded from "Textures/Icon/type_" plus the
                // target.
                this.icon.sprite = ResourceUtil.Load<Sprite>("Textures/Icon/type_" + target);
            }
            else
            {
                this.icon.sprite = sprite;
            }
            this.target = target;
            this.callBack = callBack;
        }
    }
}
