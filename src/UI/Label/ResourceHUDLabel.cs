/*
 * Variant of the prop pop-up that picks a resource icon by id and prefixes the value with a plus,
 * e.g. value 12 shows "+12".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Valvara.UI
{
    public class ResourceHUDLabel : PropHUDLabel
    {
        public Sprite[] sprites;
        public Image iconLabel;

        public void Show(string id, Vector3 getPos)
        {
            base.Show(getPos);
            // The ids map to sprites indices 0 to 3, so the array needs four entries; any other id
            // leaves the previous sprite in place.
            switch (id)
            {
                case "food":
                    iconLabel.sprite = sprites[0];
                    break;
                case "wood":
                    iconLabel.sprite = sprites[1];
                    break;
                case "stone":
                    iconLabel.sprite = sprites[2];
                    break;
                case "diamond":
                    iconLabel.sprite = sprites[3];
                    break;
            }
        }

        protected override void ShowInfo()
        {
            this.timeLabel.text = "+" + value.ToString();
            this.time = 0;
        }
    }
}
