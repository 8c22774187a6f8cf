/*
 * HUD label for an actor's sun progress: it shows haveSun over sun and reveals its grid for about
 * one second after each Show.
 */
using UnityEngine;

namespace Valvara.UI
{
    public class NeedSunHUDLabel : HUDLabel
    {
        public GameObject grid;
        private float showTime;

        public override void Show(Model model)
        {
            base.Show(model);
            this.showTime = 0;
            grid.SetActive(true);
        }

        protected override void ShowInfo()
        {
            int have = ((Actor)this.model).haveSun;
            int need = ((Actor)this.model).sun;
            // Clamped so that a surplus never shows, e.g. haveSun 7 and sun 5 gives "5/5".
            have = Mathf.Min(have, need);
            this.timeLabel.text = have.ToString() + "/" + need.ToString();
        }

        protected override void UpdateRefresh()
        {
            base.UpdateRefresh();

            // showTime restarts only in Show, so after roughly one second of frames the grid hides
            // while the label itself stays.
            if (showTime < 1)
            {
                this.showTime += Time.deltaTime;
                return;
            }
            grid.SetActive(false);
        }
    }
}
