/*
 * Text pop-up that shows value and hides its own GameObject about one second after ShowInfo resets
 * the timer.
 */
using UnityEngine;

namespace Valvara.UI
{
    public class WarningHUDLabel : HUDLabel
    {
        public string value;
        float time;

        protected override void ShowInfo()
        {
            this.timeLabel.text = value.ToString();
            this.time = 0;
        }

        protected override void UpdateRefresh()
        {
            // A destroyed object tests false under Unity's null check, so the update stops here.
            if (!gameObject)
            {
                return;
            }

            base.UpdateRefresh();

            if (time < 1)
            {
                this.time += Time.deltaTime;
                return;
            }
            this.gameObject.SetActive(false);
        }
    }
}
