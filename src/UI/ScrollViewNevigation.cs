using UnityEngine;
using UnityEngine.UI;

namespace Valvara.UI
{
    /// <summary>
    /// 把同物体上ScrollRect的列表滚到第index项
    /// </summary>
    public class ScrollViewNevigation : MonoBehaviour
    {
        private ScrollRect scrollRect;

        public void Init()
        {
            scrollRect = GetComponent<ScrollRect>();
        }

        /// <summary>
        /// Counts only active children, so index is a position among active items. With 5 active
        /// items, index 2 gives 0.5. Call Init first.
        /// </summary>
        public void Nevigate(int index)
        {
            Transform content = scrollRect.content;
            int count = 0;
            for (int i = 0; i < content.childCount; i++)
            {
                if (content.GetChild(i).gameObject.activeSelf)
                {
                    count++;
                }
            }
            float value = count > 1 ? Mathf.Clamp01(index / (float)(count - 1)) : 0f;
            if (scrollRect.vertical)
            {
                // Vertical normalized position is 1 at the top, hence the inversion.
                scrollRect.verticalNormalizedPosition = 1f - value;
            }
            else
            {
                scrollRect.horizontalNormalizedPosition = value;
            }
        }
    }
}
