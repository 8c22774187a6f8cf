/*
 * Shows a combine count at a world position, converting it with UIManager.WorldToUIPoint and
 * placing the anchor there.
 */
using TMPro;
using UnityEngine;
using Valvara.Manager;

namespace Valvara.UI
{
    public class CombineCountPanel : UIPanel
    {
        public RectTransform anchor;
        public TMP_Text countLabel;

        public void Show(int count, Vector3 pos)
        {
            Show();
            countLabel.text = count.ToString();
            anchor.anchoredPosition = Singleton<UIManager>.Instance.WorldToUIPoint(pos);
        }
    }
}
