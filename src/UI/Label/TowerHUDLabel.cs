/*
 * Shows the tower timer as a fill of time over tower_time and the text "time-tower_time", e.g. 15
 * and 60 give 0.25 and "15-60"; both are cast to float so the ratio is not truncated.
 */
using Valvara.Manager;

namespace Valvara.UI
{
    public class TowerHUDLabel : HUDLabel
    {
        protected override void ShowInfo()
        {
            this.slider.fillAmount = (float)TransientSingleton<TowerManager>.CurrentInstance.time / (float)TransientSingleton<TowerManager>.CurrentInstance.animal.tower_time;
            this.timeLabel.text = TransientSingleton<TowerManager>.CurrentInstance.time.ToString() + "-" + TransientSingleton<TowerManager>.CurrentInstance.animal.tower_time.ToString();
        }
    }
}
