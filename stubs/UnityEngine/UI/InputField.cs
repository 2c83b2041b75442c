// Stand-in for Unity's UnityEngine.UI.InputField: an editable text; a change of text invokes
// onValueChanged, as in Unity.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
            public OnChangeEvent()
            {
            }
        }

        [SerializeField]
        private string m_Text = string.Empty;
        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                var newText = value ?? string.Empty;
                if (m_Text == newText)
                {
                    return;
                }
                // Unity also strips newlines on single-line fields and applies validation and
                // characterLimit before storing; this stub stores any non-null text unchanged.
                m_Text = newText;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }
    }
}
