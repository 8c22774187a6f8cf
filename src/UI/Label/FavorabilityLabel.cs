/*
 * Shows one reward tier of a trade friend's favorability track. Show fills the grid's children
 * with the tier's rewards and numbers the tier from 1. Refresh sets the claim button from
 * TardePortManager: tiers below the manager's lv can be claimed once, and the rest read Lock.
 * Reward claims through the manager and then calls Refresh. Show does not set the button, so
 * Refresh must also run after Show.
 */
namespace Valvara.UI
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Valvara.Manager;

    public class FavorabilityLabel : UILabel
    {
        private TradeFriendConfig tradeFriendConfig;
        private int index;
        public TMP_Text indexLabel;
        public Transform grid;
        public Button button;
        public TMP_Text buttonLabel;

        public void Refresh()
        {
            // index is 0-based against lv: lv 2 unlocks indices 0 and 1, shown as tiers 1 and 2.
            if (this.index < TransientSingleton<TardePortManager>.CurrentInstance.lv)
            {
                bool rewarded = TransientSingleton<TardePortManager>.CurrentInstance.WasReward(this.index);
                // A claimed tier disables the button and reads Owned; an unclaimed one stays
                // clickable and reads Get.
                this.button.interactable = !rewarded;
                if (rewarded)
                {
                    this.buttonLabel.text = Manager.StringList.Get("Owned", new object[0]);
                }
                else
                {
                    this.buttonLabel.text = Manager.StringList.Get("Get", new object[0]);
                }
            }
            else
            {
                this.button.interactable = false;
                this.buttonLabel.text = Manager.StringList.Get("Lock", new object[0]);
            }
        }

        public void Reward()
        {
            TransientSingleton<TardePortManager>.CurrentInstance.Reward(this.index);
            this.Refresh();
        }

        public void Show(TradeFriendConfig tradeFriendConfig, int index)
        {
            this.tradeFriendConfig = tradeFriendConfig;
            this.index = index;
            this.indexLabel.text = (index + 1).ToString();
            for (int i = 0; i < this.grid.childCount; i++)
            {
                this.grid.GetChild(i).gameObject.SetActive(false);
            }
            // The grid needs at least as many children, each with an ActorNumLabel, as there are
            // reward entries; extra children stay hidden.
            for (int j = 0; j < tradeFriendConfig.reward.Length; j++)
            {
                this.grid.GetChild(j).gameObject.SetActive(true);
                this.grid.GetChild(j).GetComponent<ActorNumLabel>().Show(tradeFriendConfig.reward[j]);
            }
        }
    }
}
