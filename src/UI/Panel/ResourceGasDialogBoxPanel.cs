/*
 * Shows the diamond count as bare text with a full bar, since no maximum is shown. The value is
 * read once at Show.
 */
using TMPro;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class ResourceGasDialogBoxPanel : UIPanel
    {
        public Image slider;

        public TMP_Text valueLabel;

        public void Show(string key)
        {
            base.Show();
            slider.fillAmount = 1;
            valueLabel.text = GameDataManager.CurrentInstance.diamond.ToString();
        }
    }
}
