// Stand-in for UnityEngine.UI.Slider (Unity UI): value clamped to minValue..maxValue; a change invokes onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI {
    public class Slider : Selectable {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        private float m_MinValue;
        private float m_MaxValue = 1f;
        private float m_Value;

        public float minValue {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value); }
        }

        public float maxValue {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        public float value {
            get { return m_Value; }
            set { Set(value); }
        }

        private void Set(float input) {
            // Unlike Unity, there is no wholeNumbers rounding; the value is only clamped.
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == newValue) {
                return;
            }
            m_Value = newValue;
            onValueChanged.Invoke(newValue);
        }
    }
}
