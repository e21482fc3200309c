// Stand-in for UnityEngine.UI.Toggle (Unity UI): isOn, group; a change made through isOn invokes onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI {
    public class Toggle : Selectable {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        private bool m_IsOn;

        public bool isOn {
            get { return m_IsOn; }
            set { Set(value); }
        }

        private void Set(bool value) {
            if (m_IsOn == value) {
                return;
            }
            m_IsOn = value;
            // Turning a toggle off always sticks here; Unity's group, unless switching off is
            // allowed, can keep its last toggle on.
            if (value && group != null) {
                foreach (Toggle other in FindObjectsOfType<Toggle>()) {
                    if (other != this && other.group == group) {
                        other.isOn = false;
                    }
                }
            }
            onValueChanged.Invoke(value);
        }
    }
}
