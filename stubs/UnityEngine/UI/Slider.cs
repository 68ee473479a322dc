// Stands in for Unity's engine: UnityEngine.UI.Slider; its value is kept within min and max and a change raises onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public float value
        {
            get => m_Value;
            set => Set(value);
        }

        public float normalizedValue
        {
            get => m_MaxValue == m_MinValue ? 0f : (m_Value - m_MinValue) / (m_MaxValue - m_MinValue);
            set => Set(m_MinValue + (m_MaxValue - m_MinValue) * value);
        }

        public SliderEvent onValueChanged
        {
            get => m_OnValueChanged;
        }

        private void Set(float input)
        {
            float next = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (next == m_Value) return;
            m_Value = next;
            m_OnValueChanged.Invoke(next);
        }
    }
}
