/*
 * Shows how much of an actor's sun requirement is met, restarting the Show animation on layer 0 at
 * each call.
 */
using UnityEngine;

namespace Valvara.UI3D
{
    public class NeedSunHUDLabel3D : HUDLabel3D
    {
        public override void Show(Model model)
        {
            GetComponent<Animator>().Play("Show", 0, 0);
            int have = ((Actor)model).haveSun;
            int need = ((Actor)model).sun;

            // have is capped at need, so 7 of 5 shows 5/5 and a full bar instead of overfilling.
            have = Mathf.Min(have, need);
            this.slider.size = new Vector2(Mathf.Lerp(this.min, def.x, have / (float)need), def.y);
            this.timeLabel.text = have + "/" + need;
        }
    }
}
