// Stand-in for Unity's UnityEngine.UI.Scrollbar: a value and a handle size, each between 0 and 1;
// a change of value invokes onValueChanged, as in Unity.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
            public ScrollEvent()
            {
            }
        }

        [SerializeField]
        private float m_Value;
        [SerializeField]
        private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public float value
        {
            get { return m_Value; }
            set
            {
                float newValue = Mathf.Clamp01(value);
                if (m_Value == newValue)
                {
                    return;
                }
                m_Value = newValue;
                m_OnValueChanged.Invoke(newValue);
            }
        }

        public ScrollEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }
    }
}
