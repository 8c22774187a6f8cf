/*
 * Shows a single sprite in its Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Valvara.UI
{
    public class ImageLabel : UILabel
    {
        public Image image;

        public void Show(Sprite sprite)
        {
            image.sprite = sprite;
        }
    }
}
