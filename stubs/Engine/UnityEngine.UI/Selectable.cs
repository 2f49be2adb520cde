// Stand-in for Unity UI (UnityEngine.UI, com.unity.ugui): Selectable, Button and Toggle. A click from the event system
// invokes Button.onClick or flips a Toggle when the control is active and interactable (its own flag and every
// CanvasGroup above it); Toggle.isOn raises onValueChanged on a change. A toggle of a ToggleGroup (as a scene sets it)
// turns the group's others off when it turns on, and can't be turned off by a click unless the group allows it (a group
// that no other toggle names, such as a blank placeholder, changes nothing).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Image image => m_TargetGraphic as Image;

        internal bool IsInteractable() => m_Interactable && CanvasGroup.AllowsInteraction(gameObject);

        public void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged => m_OnValueChanged;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.NotifyToggleOn(this);
                m_OnValueChanged.Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (isOn && m_Group != null && !m_Group.allowSwitchOff && m_Group.Others(this).Length > 0) return;
            isOn = !isOn;
        }

        internal ToggleGroup groupOf => m_Group;
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        /// <summary>The group's other toggles (under the same root).</summary>
        internal Toggle[] Others(Toggle toggle)
            => Array.FindAll(transform.root.GetComponentsInChildren<Toggle>(true), t => t != toggle && t.groupOf == this);

        /// <summary>The group's other toggles turn off, each raising its onValueChanged(false).</summary>
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in Others(toggle)) other.isOn = false;
        }
    }
}
