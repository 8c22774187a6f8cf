using UnityEngine;

namespace Valvara.UI3D
{
    public class NeedSunHUDLabel3D : HUDLabel3D
    {
        public override void Show(Model model)
        {
            GetComponent<Animator>().Play("Show", 0, 0);
            int min = ((Actor)model).haveSun;
            int max = ((Actor)model).sun;

            min = Mathf.Min(min, max);
            this.slider.size = new Vector2(Mathf.Lerp(this.min, def.x, min / (float)max), def.y);
            this.timeLabel.text = min + "/" + max;
        }
    }
}
