// Stand-in for the interactive controls of Unity UI (UnityEngine.UI): Button, Toggle, Slider, InputField, ScrollRect, Dropdown.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // A press on an interactable control selects it (EventSystem.currentSelectedGameObject).
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        internal bool Usable { get { return isActiveAndEnabled && m_Interactable; } }

        /// <summary>
        /// Any pointer button selects the control in this stub, while Unity's Selectable reacts
        /// only to the left button.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (Usable) EventSystem.current.selected = gameObject;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } }

        /// <summary>
        /// Any pointer button clicks in this stub, while Unity's Button invokes onClick only for
        /// the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Usable) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Usable) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }

        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }

        public float value { get { return m_Value; } set { Set(value); } }

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } }

        // The value stays within [minValue, maxValue]; listeners hear of every change.
        private void Set(float input)
        {
            var v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (v == m_Value) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    // Text comes from the host (StandInHost.EnterText), as from the on-screen keyboard.
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
            }
        }

        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = value; } }

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } }

        public void ActivateInputField()
        {
            if (Usable) EventSystem.current.selected = gameObject;
        }
    }

    public class Dropdown : Selectable { }

    // Dragging moves the content along the enabled axes.
    public class ScrollRect : UIBehaviour, IDragHandler
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;

        public RectTransform content { get { return m_Content; } }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (m_Content == null) return;
            var d = eventData.delta;
            // Each drag delta is added to the content's world position with no limit, elasticity
            // or inertia, while Unity's ScrollRect works from the drag's start point and keeps the
            // content within its viewport according to its movement type.
            m_Content.position += new Vector3(m_Horizontal ? d.x : 0, m_Vertical ? d.y : 0);
        }
    }
}
