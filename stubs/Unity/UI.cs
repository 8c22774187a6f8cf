// Stand-in for UnityEngine.UI of the uGUI package (Image, Button, Toggle, Slider, ScrollRect, GraphicRaycaster...), with CanvasGroup and RectTransformUtility.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    /// <summary>
    /// Plain UI geometry: one UI unit is one screen pixel and the root Canvas covers the screen with its origin at
    /// the centre. A RectTransform's pivot sits at its parent's pivot + localPosition (scaled by the parents'
    /// localScale, rotation ignored); its size is parent size * (anchorMax - anchorMin) + sizeDelta; a plain
    /// Transform takes its parent's box.
    /// </summary>
    public static class RectTransformUtility
    {
        static Vector2 ScreenCentre => new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);

        static bool IsRootCanvas(Transform t) => t.GetComponent<Canvas>() != null && (t.parent == null || t.parent.GetComponentInParent<Canvas>() == null);

        // canvas-space pivot position, size in own units, accumulated scale
        static void Place(Transform t, out Vector2 pos, out Vector2 size, out Vector2 scale)
        {
            if (t == null || IsRootCanvas(t))
            {
                pos = Vector2.zero;
                size = new Vector2(Screen.width, Screen.height);
                scale = Vector2.one;
                return;
            }
            Place(t.parent, out Vector2 ppos, out Vector2 psize, out Vector2 pscale);
            pos = ppos + Vector2.Scale(pscale, t.localPosition);
            scale = Vector2.Scale(pscale, t.localScale);
            size = t is RectTransform rt ? Vector2.Scale(psize, rt.anchorMax - rt.anchorMin) + rt.sizeDelta : psize;
        }

        /// <summary>
        /// The cam argument is ignored, and the result is true even when either accumulated scale
        /// is zero, in which case that axis of localPoint is 0. Unity instead projects the point
        /// through the camera for camera-space or world-space canvases.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Place(rect, out Vector2 pos, out _, out Vector2 scale);
            Vector2 p = screenPoint - ScreenCentre - pos;
            localPoint = new Vector2(scale.x != 0f ? p.x / scale.x : 0f, scale.y != 0f ? p.y / scale.y : 0f);
            return true;
        }

        /// <summary>
        /// The cam argument is ignored here too, and so is rotation. Unity tests the point against
        /// the rect's rotated world corners, as seen through the camera.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (rect == null)
                return false;
            Place(rect, out Vector2 pos, out Vector2 size, out Vector2 scale);
            if (size.x <= 0f || size.y <= 0f)
                return false;
            Vector2 a = ScreenCentre + pos + Vector2.Scale(scale, Vector2.Scale(-rect.pivot, size));
            Vector2 b = ScreenCentre + pos + Vector2.Scale(scale, Vector2.Scale(Vector2.one - rect.pivot, size));
            return screenPoint.x >= Mathf.Min(a.x, b.x) && screenPoint.x <= Mathf.Max(a.x, b.x)
                && screenPoint.y >= Mathf.Min(a.y, b.y) && screenPoint.y <= Mathf.Max(a.y, b.y);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            if (m_Sprite == null || rectTransform == null)
                return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = m_Sprite.rect.size;
        }
    }

    public struct Navigation
    {
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Navigation m_Navigation;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Navigation navigation { get => m_Navigation; set => m_Navigation = value; }

        /// <summary>Interactable, and no parent CanvasGroup forbids it.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            foreach (var g in GetComponentsInParent<CanvasGroup>())
                if (g.enabled && !g.interactable)
                    return false;
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>Fires onClick when active and interactable.</summary>
        public void Press()
        {
            if (!IsActive() || !IsInteractable())
                return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            Press();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                SetToggleGroup(value, true);
            }
        }

        public bool isOn { get => m_IsOn; set => Set(value, true); }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (m_Group != null)
                m_Group.UnregisterToggle(this);
            if (setMemberValue)
                m_Group = newGroup;
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (m_IsOn)
                    newGroup.NotifyToggleOn(this);
            }
        }

        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
                return;
            m_IsOn = value;
            if (m_Group != null && m_Group.IsActive() && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            if (sendCallback)
                m_OnValueChanged.Invoke(m_IsOn);
        }

        /// <summary>Flips isOn when active and interactable (a group without switch-off keeps an on toggle on).</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
                return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        [System.NonSerialized] List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        // a clone may share the list with its original: only toggles that name this group count
        List<Toggle> Toggles
        {
            get
            {
                m_Toggles ??= new List<Toggle>();
                m_Toggles.RemoveAll(t => t == null);
                return m_Toggles.FindAll(t => t.group == this);
            }
        }

        public void RegisterToggle(Toggle toggle)
        {
            m_Toggles ??= new List<Toggle>();
            if (!m_Toggles.Contains(toggle))
                m_Toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle) => m_Toggles?.Remove(toggle);

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var t in Toggles)
            {
                if (t == toggle)
                    continue;
                if (sendCallback)
                    t.isOn = false;
                else
                    t.SetIsOnWithoutNotify(false);
            }
        }

        public bool AnyTogglesOn() => Toggles.Exists(t => t.isOn);

    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float value { get => m_Value; set => Set(value, true); }

        public void SetValueWithoutNotify(float input) => Set(input, false);

        /// <summary>
        /// Input is always clamped to 0..1, and there are no minValue, maxValue or wholeNumbers
        /// settings. Unity's Slider clamps to its own minValue..maxValue, which default to 0 and 1,
        /// and rounds the value when wholeNumbers is set.
        /// </summary>
        void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp01(input);
            if (m_Value == v)
                return;
            m_Value = v;
            if (sendCallback)
                m_OnValueChanged.Invoke(v);
        }
    }

    /// <summary>Scroll state only: the normalized position places the content within this viewport's rect.</summary>
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }

        Vector2 Hidden()
        {
            var view = transform as RectTransform;
            Vector2 c = m_Content != null ? m_Content.rect.size : Vector2.zero, v = view != null ? view.rect.size : Vector2.zero;
            return new Vector2(Mathf.Max(0f, c.x - v.x), Mathf.Max(0f, c.y - v.y));
        }

        /// <summary>
        /// These normalized-position properties have only setters here, so unlike Unity's
        /// ScrollRect they cannot be read. Setting one moves only the content's anchoredPosition.
        /// </summary>
        public float horizontalNormalizedPosition
        {
            set
            {
                if (m_Content != null)
                    m_Content.anchoredPosition = new Vector2(-Mathf.Clamp01(value) * Hidden().x, m_Content.anchoredPosition.y);
            }
        }

        public float verticalNormalizedPosition
        {
            set
            {
                if (m_Content != null)
                    m_Content.anchoredPosition = new Vector2(m_Content.anchoredPosition.x, (1f - Mathf.Clamp01(value)) * Hidden().y);
            }
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>The stand-in lays nothing out (rects keep the sizes they were given), so there is nothing to rebuild.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }

    /// <summary>
    /// Hits, topmost (last drawn) first, the active and enabled Graphics with raycastTarget of this canvas whose rect
    /// (RectTransformUtility's plain geometry) contains the pointer. A RectTransform still at its default (100x100 box
    /// at the parent's pivot, centre anchors: never placed or sized) has no known rect and is not hit, so only UI that
    /// a prefab or the code lays out blocks the pointer; a Graphic stretched over a full-screen parent covers the screen.
    /// A CanvasGroup with blocksRaycasts off hides its children.
    /// </summary>
    public class GraphicRaycaster : BaseRaycaster
    {
        static readonly Vector2 s_Centre = new Vector2(0.5f, 0.5f), s_DefaultSize = new Vector2(100f, 100f);

        static bool Unplaced(RectTransform rt) => rt.sizeDelta == s_DefaultSize && rt.anchorMin == s_Centre && rt.anchorMax == s_Centre && rt.localPosition == Vector3.zero;

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = GetComponent<Canvas>();
            var graphics = GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                var g = graphics[i];
                var rt = g.rectTransform;
                if (!g.enabled || !g.raycastTarget || rt == null || Unplaced(rt) || (canvas != null && g.GetComponentInParent<Canvas>() != canvas))
                    continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(rt, eventData.position, null))
                    continue;
                bool blocked = false;
                foreach (var group in g.GetComponentsInParent<CanvasGroup>())
                    blocked |= group.enabled && !group.blocksRaycasts;
                if (blocked)
                    continue;
                // Each hit is appended as a default RaycastResult, with no gameObject, module,
                // distance or depth filled in. Unity fills these in and orders hits by render
                // depth, not by reverse hierarchy order.
                resultAppendList.Add(new RaycastResult());
            }
        }
    }
}
