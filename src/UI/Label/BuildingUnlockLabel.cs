/*
 * Shows a static building's icon and name, and makes unlockLabel visible only when unlock is true.
 */
namespace Valvara.UI
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class BuildingUnlockLabel : UILabel
    {
        public Image iconLabel;
        public TMP_Text nameLabel;
        public GameObject unlockLabel;

        public void Show(StaticBuildingConfig config, bool unlock)
        {
            this.iconLabel.sprite = config.Icon;
            this.nameLabel.text = config.Name;
            this.unlockLabel.SetActive(unlock);
        }
    }
}
