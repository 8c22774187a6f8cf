/*
 * Shows trade-port state from TardePortManager: an animation chosen by whether a reward is
 * waiting, the level, experience text and fill bar, and one TardePortLabel per port entry. LevelUp
 * opens FavorabilityPanel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    /// <summary>
    /// 贸易港口
    /// </summary>
    public class TardePortPanel : UIPanel
    {

        public Animator animator;
        public TMP_Text lvLabel;
        public Image sliderLabel;
        public TMP_Text expLabel;
        public Transform grid;

        protected override void Refresh()
        {
            if (Manager.TransientSingleton<TardePortManager>.CurrentInstance.HaveReward)
            {
                // Play is called only when a different state is running, so repeated refreshes do
                // not restart the animation.
                if (!this.animator.GetCurrentAnimatorStateInfo(0).IsName("Shake_2"))
                {
                    this.animator.Play("Shake_2");
                }
            }
            else
            {
                if (!this.animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                {
                    this.animator.Play("Idle");
                }
            }
            this.lvLabel.text = Manager.TransientSingleton<TardePortManager>.CurrentInstance.lv.ToString();
            // Levels are 1-based indexes into the TradeFriendConfig list; e.g. lv 3 with exp 40
            // and AllDefs[2].exp 100 gives "40/100" and a fill of 0.4.
            this.expLabel.text = Manager.TransientSingleton<TardePortManager>.CurrentInstance.exp.ToString() + "/" + DefDatabase<TradeFriendConfig>.AllDefs[Manager.TransientSingleton<TardePortManager>.CurrentInstance.lv-1].exp.ToString();
            this.sliderLabel.fillAmount = Manager.TransientSingleton<TardePortManager>.CurrentInstance.exp / (float)DefDatabase<TradeFriendConfig>.AllDefs[Manager.TransientSingleton<TardePortManager>.CurrentInstance.lv - 1].exp;

            for (int i = 0; i < this.grid.childCount; i++)
            {
                // All labels are hidden first so leftovers from a longer earlier list do not stay
                // visible.
                this.grid.GetChild(i).gameObject.SetActive(false);
            }
            foreach (var item in Manager.TransientSingleton<TardePortManager>.CurrentInstance.tardePorts)
            {
                Manager.Singleton<UIManager>.Instance.GetLabel<TardePortLabel>(this.grid).Show(item);
            }
        }

        public void LevelUp()
        {
            Manager.Singleton<UIManager>.Instance.GetPanel<FavorabilityPanel>().Show();
        }

    }
}
