/*
 * Shows an actor config's icon by copying its sprite into the assigned image when Show is called.
 */
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class ActorLabel : UILabel
    {
        //物品icon
        public Image iconLabel;
        public void Show(ActorConfig actorConfig)
        {
            this.iconLabel.sprite = actorConfig.Icon;
        }
    }
}
