/*
 * Shows an actor config's icon next to a count. Click does nothing, and the config is kept in a
 * public field after Show.
 */
namespace Valvara.UI
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class AutoCollectionLabel : UILabel
    {
        public Image iconLabel;
        public TMP_Text countLabel;
        public ActorConfig config;

        public void Click()
        {
        }

        public void Show(ActorConfig config, int count)
        {
            this.config = config;
            this.iconLabel.sprite = config.Icon;
            // The count is shown as plain digits.
            this.countLabel.text = count.ToString();
        }
    }
}
