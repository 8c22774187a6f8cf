/*
 * Shows a food tooltip, with the bar from GameDataManager.FoodPer and the text as "food/FoodMax".
 * Both are read once when the panel is shown.
 */
using TMPro;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class ResourceFoodDialogBoxPanel : UIPanel
    {
        public Image slider;

        public TMP_Text valueLabel;

        public void Show(string key)
        {
            base.Show();
            slider.fillAmount = GameDataManager.CurrentInstance.FoodPer;
            valueLabel.text = GameDataManager.CurrentInstance.food.ToString() + "/" + GameDataManager.CurrentInstance.FoodMax.ToString();
        }
    }
}
