/*
 * Turns a bound key into a simulated pointer click on this UI element. Each frame it checks that
 * an action is set, the object is active, its Selectable is enabled and interactable, and the
 * binding reports a key press. It then clicks only when UIManager.HaveBlack is false or force is
 * set, and DirectionManager.CanWeather holds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara
{
    public class ShortcutButton : MonoBehaviour
    {
        /// <summary>
        /// ActionType.Count is the value meaning no shortcut, so the default leaves key handling
        /// off.
        /// </summary>
        public ActionType action = ActionType.Count;

        public bool force;
        private Selectable selectable;

        private void Awake()
        {
            // Update uses this Selectable without a null check, so the same object needs one.
            selectable = GetComponent<Selectable>();
        }
        // Update is called once per frame
        void Update()
        {
            if (action != ActionType.Count && gameObject.activeInHierarchy && selectable.enabled && selectable.interactable && Singleton<KeyBindingManager>.Instance.GetBinding(action).KeyDown())
            {
                if (!Singleton<UIManager>.Instance.HaveBlack || force)
                {
                    if (TransientSingleton<DirectionManager>.CurrentInstance.CanWeather)
                    {
                        ExecuteEvents.Execute<IPointerClickHandler>(gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                    }
                }
            }
        }
    }
}
