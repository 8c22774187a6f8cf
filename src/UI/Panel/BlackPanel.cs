/*
 * Dimming overlay. Show records a UIBlack level, then either hides the image for Null or tints it
 * black at the matching opacity. It also moves the panel to the given sibling index among the
 * other panels.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Valvara.UI
{
    public class BlackPanel : UIPanel
    {
        public Image image;
        /// <summary>
        /// Alphas are 1, 128, 200 and 255 out of 255, so VeryLow is nearly invisible but still
        /// present.
        /// </summary>
        private readonly Color32 color_VeryLow = new Color32(0, 0, 0, 1);
        private readonly Color32 color_Half = new Color32(0, 0, 0, 128);
        private readonly Color32 color_Almost = new Color32(0, 0, 0, 200);
        private readonly Color32 Full = new Color32(0, 0, 0, 255);
        private UIBlack curBlack;
        public bool Black
        {
            get
            {
                if (!IsShowing)
                    return false;
                // True only while the panel is showing and curBlack's underlying enum value is
                // above zero.
                return curBlack > 0;
            }
        }

        /// <param name="index">下标越小越在下面</param> 
        public void Show(UIBlack black, int index)
        {
            curBlack = black;
            Show();
            switch (black)
            {
                case UIBlack.Null:
                    image.gameObject.SetActive(false);
                    break;
                case UIBlack.VeryLow:
                    image.gameObject.SetActive(true);
                    image.color = color_VeryLow;
                    break;
                case UIBlack.Half:
                    image.gameObject.SetActive(true);
                    image.color = color_Half;
                    break;
                case UIBlack.Almost:
                    image.gameObject.SetActive(true);
                    image.color = color_Almost;
                    break;
                case UIBlack.Full:
                    image.gameObject.SetActive(true);
                    image.color = Full;
                    break;
                default:
                    break;
            }
            // Applied on every call after Show, so the overlay is reordered even when the level is
            // unchanged.
            transform.SetSiblingIndex(index);
        }
    }
}
