// Stand-in for the TextMeshPro package of Unity (TMP_Text, TextMeshProUGUI, TMP_FontAsset, TMP_Dropdown, TMP_InputField).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : Object
    {
    }

    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        [SerializeField] TMP_FontAsset m_fontAsset;
        [SerializeField] Color32 m_outlineColor = new Color32(0, 0, 0, 255);

        public virtual string text { get => m_text; set => m_text = value; }
        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }
        public Color32 outlineColor { get => m_outlineColor; set => m_outlineColor = value; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : Selectable
    {
        [System.Serializable]
        public class OptionData
        {
            public string text { get; set; }

            public OptionData(string text) { this.text = text; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options => m_Options;
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public int value { get => m_Value; set => Set(value, true); }

        public void SetValueWithoutNotify(int input) => Set(input, false);

        /// <summary>
        /// Unlike TextMeshPro's dropdown, which also refreshes its caption text, this stub only
        /// stores the clamped value and raises onValueChanged when asked.
        /// </summary>
        void Set(int input, bool sendCallback)
        {
            if (input == m_Value || m_Options.Count == 0)
                return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            if (sendCallback)
                m_OnValueChanged.Invoke(m_Value);
        }

        public void AddOptions(List<string> options)
        {
            foreach (var s in options)
                m_Options.Add(new OptionData(s));
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }
    }

    public class TMP_InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        /// <summary>
        /// Here setting text only stores it. TextMeshPro's input field also updates its display and
        /// raises onValueChanged, and this stub has no such event.
        /// </summary>
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
