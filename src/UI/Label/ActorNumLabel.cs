/*
 * Shows one id-and-count pair: the icon comes from the config that TabelManager returns for the
 * id, and the count is written as plain text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class ActorNumLabel : MonoBehaviour
    {
        //物品icon
        public Image iconLabel;
        public TMP_Text countLabel;

        public void Show(IDCount iDCount)
        {
            this.iconLabel.sprite = Manager.Singleton<TabelManager>.Instance.GetConfig(iDCount.id).Icon;
            this.countLabel.text = iDCount.count.ToString();
        }
    }
}
