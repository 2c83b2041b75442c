// Stand-in for Unity's UnityEngine.UI.Button: a click invokes onClick when the button is active
// and interactable. Press() (not Unity API) is the tap that Unity's input would deliver.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
            public ButtonClickedEvent()
            {
            }
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }

        /// <summary>
        /// Stand-in for a tap (not Unity API): as Unity's input does, sends pointer down, up and
        /// click to an active and enabled button; the click invokes onClick when it is interactable.
        /// An exception from a handler is logged and kept in EngineLoop.Errors, as Unity's
        /// event system logs it.
        /// </summary>
        public void Press()
        {
            if (!IsActive())
            {
                return;
            }
            var eventData = new PointerEventData(EventSystem.current)
            {
                button = PointerEventData.InputButton.Left
            };
            Deliver(() => OnPointerDown(eventData));
            Deliver(() => OnPointerUp(eventData));
            Deliver(() => OnPointerClick(eventData));
        }

        private void Deliver(Action handler)
        {
            if (!IsActive())
            {
                return;
            }
            try
            {
                handler();
            }
            catch (Exception e)
            {
                EngineLoop.Report(e);
            }
        }
    }
}
