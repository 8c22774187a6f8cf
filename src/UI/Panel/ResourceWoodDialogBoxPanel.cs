/*
 * Shows a wood tooltip, with the bar from GameDataManager.WoodPer and the text as "wood/WoodMax".
 * Both are read once when the panel is shown.
 */
using TMPro;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class ResourceWoodDialogBoxPanel : UIPanel
    {
        public Image slider;

        public TMP_Text valueLabel;

        public void Show(string key)
        {
            base.Show();
            slider.fillAmount = GameDataManager.CurrentInstance.WoodPer;
            valueLabel.text = GameDataManager.CurrentInstance.wood.ToString() + "/" + GameDataManager.CurrentInstance.WoodMax.ToString();
        }
    }
}
