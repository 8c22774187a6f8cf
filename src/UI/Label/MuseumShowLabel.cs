/*
 * Museum exhibit cell for an actor config id. The lock image from iconPath2 is always loaded,
 * while the level marker and the iconPath3 image appear only when MuseumManager reports the id as
 * owned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Valvara.Util;
using Valvara.Manager;

namespace Valvara.UI
{
    public class MuseumShowLabel : UILabel
    {
        public GameObject lvLabel;
        public TMP_Text lvValue;
        public Image iconLabel;
        public GameObject lockLabel;
        public Image lockIconLabel;
        string id;

        public void Show(string id)
        {
            this.id = id;
            var actorConfig = DefDatabase<ActorConfig>.GetNamed(id);
            lockIconLabel.sprite = ResourceUtil.Load<Sprite>(actorConfig.iconPath2);
            bool have = TransientSingleton<MuseumManager>.CurrentInstance.Have(id);
            lockLabel.SetActive(!have);
            iconLabel.gameObject.SetActive(have);
            lvLabel.SetActive(have);
            if (have)
            {
                iconLabel.sprite = ResourceUtil.Load<Sprite>(actorConfig.iconPath3);
            }
        }

        /// <summary>
        /// Only forwards the tap to MuseumPanel2; this cell's id is not passed.
        /// </summary>
        public void Click()
        {
            Singleton<UIManager>.Instance.GetPanel<MuseumPanel2>().Click();
        }
    }
}
