/*
 * Hovel HUD badge: counts slots whose animal is marked inHovel, with every slot cast to Animal,
 * and shows the grid only for a count above zero. Fill is elapsed over rest time, so rest_time 60
 * and time 15 give 0.25 with 45 left.
 */
using UnityEngine;
using TMPro;
using Valvara.Manager;
using System.Linq;
using Valvara.Util;

namespace Valvara.UI
{
    public class HovelHUDLabel : HUDLabel
    {
        public GameObject grid;
        public TMP_Text countLabel;

        protected override void ShowInfo()
        {
            var hovel = model as Hovel;
            var count = hovel.container.Slots.Where(x => ((Animal)x).inHovel).Count();
            Debug.Log(count);

            grid.SetActive(count > 0);

            slider.fillAmount = (float)hovel.time / (float)hovel.GetConfig<ActorConfig>().rest_time;
            timeLabel.text = TimeManager.Date2String2(hovel.GetConfig<ActorConfig>().rest_time - hovel.time);
            countLabel.text = count.ToString();
        }
    }
}
