/*
 * HUD button for auto-collection. Click opens AutoCollectionPanel when no target config is set,
 * and otherwise toggles AutoCollectionManager.work. Update swaps the sprite each frame and spins
 * the rotate transform while work is on. Refresh shows either the target's icon or the add marker.
 */
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class AutoCollection_PartUI : PartUI
    {
        public Sprite[] sprites;
        public Image iconLabel;
        public GameObject addLabel;
        public Transform rotate;

        public void Refresh()
        {
            if (Singleton<AutoCollectionManager>.Instance.config == null)
            {
                addLabel.SetActive(true);
                iconLabel.gameObject.SetActive(false);
            }
            else
            {
                addLabel.SetActive(false);
                iconLabel.gameObject.SetActive(true);
                iconLabel.sprite = Singleton<AutoCollectionManager>.Instance.config.Icon;
                // Showing a chosen config here also switches collection on.
                Singleton<AutoCollectionManager>.Instance.work = true;
            }
        }

        public void Click()
        {
            if (Singleton<AutoCollectionManager>.Instance.config == null)
                Singleton<UIManager>.Instance.GetPanel<AutoCollectionPanel>().Show();
            else
                Singleton<AutoCollectionManager>.Instance.work = !Singleton<AutoCollectionManager>.Instance.work;
        }

        void Update()
        {
            if (Singleton<AutoCollectionManager>.Instance.work)
            {
                GetComponent<Image>().sprite = sprites[0];
                rotate.gameObject.SetActive(true);
                // Turns -50 degrees per second about z, scaled by frame time.
                rotate.Rotate(0, 0, -50 * Time.deltaTime);
            }
            else
            {
                GetComponent<Image>().sprite = sprites[1];
                rotate.gameObject.SetActive(false);
            }
        }

        public void AutoCollectionPanel()
        {
            // Opens the selection panel only when DirectionManager.CanWeather is true; unlike
            // Click, it does so even when a config is already set.
            if (TransientSingleton<DirectionManager>.CurrentInstance.CanWeather)
                Singleton<UIManager>.Instance.GetPanel<AutoCollectionPanel>().Show();
        }
    }
}
