/*
 * Plays the "uiclick" sound when a pointer clicks an interactable Selectable on this object, and
 * turns off that Selectable's automatic navigation on Awake. Each handler looks up the Selectable
 * if it has not been cached yet.
 */
namespace Valvara.UI
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using Valvara.Manager;

    public class ButtonSounds : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerEnterHandler
    {
        private Selectable selectable;

        private void Awake()
        {
            if (this.selectable == null)
            {
                this.selectable = base.GetComponent<Selectable>();
            }
            // A default-constructed Navigation has mode None, so keyboard and controller
            // navigation will not move focus to or from this control.
            this.selectable.navigation = new Navigation();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (this.selectable == null)
            {
                this.selectable = base.GetComponent<Selectable>();
            }
            // Controls that are not interactable stay silent; toggles and other selectables get
            // the same sound.
            if (this.selectable.interactable)
            {
                if (this.selectable is Toggle)
                {
                    Manager.Singleton<AudioManager>.Instance.Play(Manager.Singleton<MusicManager>.Instance.GetSound("uiclick"), null);
                }
                else
                {
                    Manager.Singleton<AudioManager>.Instance.Play(Manager.Singleton<MusicManager>.Instance.GetSound("uiclick"), null);
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Entering only caches the Selectable and plays nothing.
            if (this.selectable == null)
            {
                this.selectable = base.GetComponent<Selectable>();
            }
        }
    }
}
