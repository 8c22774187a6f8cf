/*
 * Shows a floating message that rises and fades. Show resets its age. Each UpdateUI step moves it
 * 80 units up per unit of age and sets alpha to 3 minus age, so it stays opaque until age 2 and
 * fades out by age 3. After age 3 it deactivates itself.
 */
namespace Valvara.UI
{
    using TMPro;
    using UnityEngine;

    public class GameMessageLabel : UILabel
    {
        public TMP_Text textLabel;
        private float lifeTime;

        public bool IsYoung()
        {
            // A message counts as young during its first second.
            return (this.lifeTime < 1f);
        }

        public void Show(string info)
        {
            this.lifeTime = 0f;
            this.textLabel.text = info;
        }

        public void UpdateUI(float timeStep)
        {
            if (this.lifeTime < 3f)
            {
                this.lifeTime += timeStep;
                // At age 1.5 the label sits 120 units above its anchor.
                base.GetComponent<RectTransform>().anchoredPosition = Vector2.up * this.lifeTime * 80f;
                base.GetComponent<CanvasGroup>().alpha = 3f - this.lifeTime;
            }
            else
            {
                base.gameObject.SetActive(false);
            }
        }
    }
}
