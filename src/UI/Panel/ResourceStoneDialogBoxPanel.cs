/*
 * Shows a stone tooltip, with the bar from GameDataManager.StonePer and the text as
 * "stone/StoneMax". Both are read once when the panel is shown.
 */
using TMPro;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class ResourceStoneDialogBoxPanel : UIPanel
    {
        public Image slider;

        public TMP_Text valueLabel;

        public void Show(string key)
        {
            base.Show();
            slider.fillAmount = GameDataManager.CurrentInstance.StonePer;
            valueLabel.text = GameDataManager.CurrentInstance.stone.ToString() + "/" + GameDataManager.CurrentInstance.StoneMax.ToString();
        }
    }
}
