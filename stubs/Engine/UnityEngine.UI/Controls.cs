// Stand-in for Unity UI (UnityEngine.UI, com.unity.ugui): InputField, ScrollRect and Slider. Setting an input field's
// text raises onValueChanged as the field does; EngineInput.Type types into a field as the player would.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A field the stand-in's EngineInput.Type can type into (not a Unity API).</summary>
    internal interface ITypeTarget
    {
        void TypeText(string text, bool submit);
    }

    public class InputField : Selectable, ITypeTarget
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged => m_OnValueChanged;

        public string text
        {
            get { return m_Text; }
            set
            {
                var v = value ?? "";
                if (v == m_Text) return;
                m_Text = v;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        void ITypeTarget.TypeText(string typed, bool submit)
        {
            text = typed;
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] float m_VerticalNormalizedPosition = 1f;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public float verticalNormalizedPosition { get { return m_VerticalNormalizedPosition; } set { m_VerticalNormalizedPosition = Mathf.Clamp01(value); } }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;

        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0 : Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value); }
            set { m_Value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }
    }
}
