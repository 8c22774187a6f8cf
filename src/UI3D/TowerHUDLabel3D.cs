/*
 * Shows a countdown bar. Only the time overload does anything.
 */
using Valvara.Manager;
using UnityEngine;

namespace Valvara.UI3D
{
    public class TowerHUDLabel3D : HUDLabel3D
    {
        public override void Show(Model model)
        {

        }
        public void Show(int time, int maxTime)
        {
            // time is the amount remaining, so the bar shrinks as it falls: 30 of 120 fills it
            // three quarters of the way from min.
            this.slider.size = new Vector2(Mathf.Lerp(min, def.x, 1 - (float)time / maxTime), def.y);
            this.timeLabel.text = TimeManager.Date2String2(time);
        }
    }
}
