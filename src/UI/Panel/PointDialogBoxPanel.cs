/*
 * Shows progress toward an unlock threshold lv. The current value is the animal point total or the
 * basement's level, depending on unlockType, and any other type shows 0.
 */
using TMPro;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class PointDialogBoxPanel : UIPanel
    {
        public Image slider;

        public TMP_Text label;

        public void Show(UnlockType unlockType, int lv)
        {
            base.Show();
            var value = 0;
            switch (unlockType)
            {
                case UnlockType.AnimalPoint:
                    value = AnimalManager.CurrentInstance.Point;
                    break;
                case UnlockType.BuildingLv:
                    var basement = BuildingManager.CurrentInstance.Find("basement");
                    value = basement == null ? 0 : basement.level;
                    break;
            }

            // The float cast avoids integer division: a value of 3 with lv 5 gives 0.6 instead of
            // 0.
            slider.fillAmount = (float)value / lv;
            label.text = value.ToString() + "/" + lv.ToString();
        }
    }
}
