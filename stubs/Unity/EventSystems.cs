// Stand-in for UnityEngine.EventSystems of the uGUI package (EventSystem, pointer events, raycast results).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
    }

    /// <summary>
    /// Empty here, so a result can be counted but says nothing of what was hit; Unity's
    /// RaycastResult carries the hit gameObject, distance, depth and screen position.
    /// </summary>
    public struct RaycastResult
    {
    }

    /// <summary>Raycasters register while enabled; EventSystem.RaycastAll asks each of them.</summary>
    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> s_Raycasters = new List<BaseRaycaster>();

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Raycasters.Contains(this))
                s_Raycasters.Add(this);
        }

        protected override void OnDisable()
        {
            s_Raycasters.Remove(this);
            base.OnDisable();
        }
    }

    /// <summary>No input modules here: the host delivers clicks itself; this keeps the current/selected object and raycasts.</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        /// <summary>Nothing is selected here.</summary>
        public GameObject currentSelectedGameObject => null;

        protected override void Awake()
        {
            base.Awake();
            current = this;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            current = this;
        }

        protected override void OnDisable()
        {
            if (current == this)
                current = null;
            base.OnDisable();
        }

        /// <summary>
        /// Results stay in raycaster order here; Unity's RaycastAll sorts them afterwards so the
        /// front-most hit comes first.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var r in BaseRaycaster.s_Raycasters.ToArray())
                if (r != null && r.IsActive())
                    r.Raycast(eventData, raycastResults);
        }

        /// <summary>Whether a showing UI object is under the mouse (Input.mousePosition).</summary>
        public bool IsPointerOverGameObject()
        {
            // Raycasts afresh at the mouse on each call; Unity instead asks the current input
            // module, giving false when there is none.
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
            return results.Count > 0;
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick((PointerEventData)e);

        /// <summary>Calls the function on every active and enabled component of the target implementing T; true when any did.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null)
                return false;
            bool any = false;
            foreach (var c in target.GetComponents<Component>())
            {
                if (!(c is T handler) || (c is Behaviour b && !(b.enabled && b.gameObject.activeInHierarchy)))
                    continue;
                functor(handler, eventData);
                any = true;
            }
            return any;
        }
    }
}
