// Stand-in for TextMesh Pro (TMPro, com.unity.textmeshpro): TMP_InputField and TMP_Dropdown. Setting a field's text
// raises onValueChanged and shows it in the field's text component; selecting a field raises onSelect, leaving it onDeselect; a dropdown's value raises
// onValueChanged. EngineInput.Type types into a field (and submits it: onSubmit) as the player would.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, ITypeTarget
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] TMP_Text m_TextComponent;
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] SelectionEvent m_OnDeselect = new SelectionEvent();

        public OnChangeEvent onValueChanged => m_OnValueChanged;
        public SubmitEvent onSubmit => m_OnSubmit;
        public SelectionEvent onSelect => m_OnSelect;
        public SelectionEvent onDeselect => m_OnDeselect;

        public string text
        {
            get { return m_Text; }
            set
            {
                var v = value ?? "";
                if (v == m_Text) return;
                m_Text = v;
                if (m_TextComponent != null) m_TextComponent.text = m_Text;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            m_OnSelect.Invoke(m_Text);
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            m_OnDeselect.Invoke(m_Text);
            base.OnDeselect(eventData);
        }

        void ITypeTarget.TypeText(string typed, bool submit)
        {
            Select();
            text = typed;
            if (submit) m_OnSubmit.Invoke(m_Text);
            else if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                EventSystem.current.SetSelectedGameObject(null);
        }
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] TMP_Text m_CaptionText;
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public TMP_Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; } }
        public DropdownEvent onValueChanged => m_OnValueChanged;

        /// <summary>The index of the chosen option (the options themselves live in the prefab, which the stand-in lacks).</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value) return;
                m_Value = value;
                m_OnValueChanged.Invoke(m_Value);
            }
        }
    }
}
