// Stand-in for the Unity engine: UI controls (Selectable, Button, Toggle, ToggleGroup, Slider, InputField, ScrollRect).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;

        public Image image
        {
            get { var i = targetGraphic as Image; return i != null ? i : GetComponent<Image>(); }
            set => targetGraphic = value;
        }

        // interactable, and no enabled CanvasGroup above forbids it.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled) continue;
                if (!g.interactable) return false;
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// Any click raises onClick here, since the event data holds no button; Unity reacts only
        /// to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool m_IsOn;

        // Raises onValueChanged when the value changes; in an active group, turning on switches the others off
        // and the last one on stays on.
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                // With no allowSwitchOff and no check of the group's own enabled state, a group
                // acts like Unity's with switching off forbidden.
                if (group != null && IsActive() && (m_IsOn || !group.AnyTogglesOn()))
                {
                    m_IsOn = true;
                    group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        List<Toggle> Members()
        {
            var list = new List<Toggle>();
            foreach (Toggle t in FindObjectsOfType(typeof(Toggle)))
                if (t.group == this && t.IsActive()) list.Add(t);
            return list;
        }

        public void NotifyToggleOn(Toggle toggle)
        {
            // Unity throws when the toggle is not in the group; here any toggle is accepted.
            foreach (var t in Members()) if (t != toggle) t.isOn = false;
        }

        public bool AnyTogglesOn() => Members().Exists(t => t.isOn);
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public RectTransform fillRect;
        public bool wholeNumbers;
        [SerializeField] private float m_MinValue, m_MaxValue = 1f, m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public float value { get => wholeNumbers ? (float)Math.Round(m_Value) : m_Value; set => Set(value); }

        // Clamped to [minValue, maxValue] (rounded for whole numbers); raises onValueChanged when it changes.
        void Set(float v)
        {
            v = v < m_MinValue ? m_MinValue : v > m_MaxValue ? m_MaxValue : v;
            if (wholeNumbers) v = (float)Math.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, IntegerNumber, DecimalNumber }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        public int characterLimit;
        public ContentType contentType;
        /// <summary>
        /// Nothing here raises onEndEdit; Unity raises it when editing ends.
        /// </summary>
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] private string m_Text = "";

        // Keeps only what the content type accepts, cuts at characterLimit, raises onValueChanged when it changes.
        public string text
        {
            get => m_Text;
            set
            {
                string v = value ?? "";
                if (contentType == ContentType.IntegerNumber || contentType == ContentType.DecimalNumber)
                {
                    string r = "";
                    foreach (char c in v)
                        if (char.IsDigit(c) || (c == '-' && r.Length == 0)
                            || (c == '.' && contentType == ContentType.DecimalNumber && r.IndexOf('.') < 0)) r += c;
                    v = r;
                }
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == m_Text) return;
                m_Text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        /// <summary>
        /// A plain field that moves nothing here; in Unity, setting it scrolls the content.
        /// </summary>
        public float verticalNormalizedPosition;
    }
}
