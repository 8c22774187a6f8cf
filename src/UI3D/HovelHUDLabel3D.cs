/*
 * Shows a hovel's rest cycle: a bar that fills as time nears the config's rest_time, the remaining
 * time as text, and how many contained animals are in the hovel.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Valvara.Manager;

namespace Valvara.UI3D
{
    public class HovelHUDLabel3D : HUDLabel3D
    {
        public TMP_Text countLabel;

        public override void Show(Model model)
        {
            Hovel hovel = model as Hovel;
            // With rest_time 60 and time 15, the bar is a quarter of the way from min to full and
            // the label formats 45. Each slot is cast to Animal for the count.
            this.slider.size = new Vector2(Mathf.Lerp(min, def.x, (float)hovel.time / hovel.GetConfig<ActorConfig>().rest_time), def.y);
            this.timeLabel.text = TimeManager.Date2String2(hovel.GetConfig<ActorConfig>().rest_time - hovel.time);
            this.countLabel.text = hovel.container.Slots.Where(x => ((Animal)x).inHovel).Count().ToString();
        }
    }
}
