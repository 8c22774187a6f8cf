/*
 * Portrait choice cell. Show only stores the config; the icon and lock are applied in
 * UpdateRefresh. An empty unlock id leaves the cell unlocked. Otherwise the cell unlocks, and its
 * Toggle becomes interactable, only when the named config is in the Unlock state; New still counts
 * as locked.
 */
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class HeadLabel : UILabel
    {
        private PortraitConfig config;
        public Image iconLabel;
        public GameObject lockLabel;

        public void Show(PortraitConfig config)
        {
            this.config = config;
        }

        protected override void UpdateRefresh()
        {
            base.UpdateRefresh();
            iconLabel.sprite = config.Icon;

            if (string.IsNullOrEmpty(config.unlock))
            {
                lockLabel.SetActive(false);
            }
            else
            {
                var state = TransientSingleton <HandBookManager>.CurrentInstance.UnlockState(Singleton<TabelManager>.Instance.GetConfig(config.unlock) as ModelConfig);
                bool unlock = state == HandBookState.Unlock;
                lockLabel.SetActive(!unlock);
                GetComponent<Toggle>().interactable = unlock;
            }
        }
    }
}
