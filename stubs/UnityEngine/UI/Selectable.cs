// Stand-in for Unity UI's Selectable, Button and Toggle: state and events only; taps arrive through EventSystems.PlayerInput.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn = true;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        // Setting a new value fires onValueChanged with it; setting the same value does nothing.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (value == m_IsOn) return;
                m_IsOn = value;
                m_OnValueChanged.Invoke(value);
            }
        }
    }
}
