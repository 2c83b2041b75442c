// Stand-in for Unity's UnityEngine.UI.ScrollRect: a scroll view. The normalized scroll position is
// kept as a value (the content is not moved) and starts at the top left, (0, 1); a change of it
// invokes onValueChanged with the new position.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
            public ScrollRectEvent()
            {
            }
        }

        [SerializeField]
        private RectTransform m_Content;
        [SerializeField]
        private RectTransform m_Viewport;
        [SerializeField]
        private bool m_Horizontal = true;
        [SerializeField]
        private bool m_Vertical = true;
        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private Vector2 _normalizedPosition = new Vector2(0f, 1f);

        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            go.AddComponent<RectTransform>();
        }

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        /// <summary>
        /// Unity derives this from the content and viewport bounds; here it is only the stored
        /// value.
        /// </summary>
        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            set { SetNormalizedPosition(value); }
        }

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { SetNormalizedPosition(new Vector2(value, _normalizedPosition.y)); }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { SetNormalizedPosition(new Vector2(_normalizedPosition.x, value)); }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>
        /// Unity moves the content and invokes onValueChanged later, from LateUpdate, once the
        /// content has moved; this stub stores the value and invokes the event at once, when it
        /// differs.
        /// </summary>
        private void SetNormalizedPosition(Vector2 value)
        {
            if (_normalizedPosition == value)
            {
                return;
            }
            _normalizedPosition = value;
            m_OnValueChanged.Invoke(value);
        }
    }
}
