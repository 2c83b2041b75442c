// Stand-in for Unity's UnityEngine.UI.Selectable: the base of the UI controls. It tracks whether a
// pointer is down on it, and is interactable only when it and every CanvasGroup above it are.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;
        private bool _isPointerDown;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            // Unity stops at an enabled CanvasGroup with ignoreParentGroups set; this loop checks
            // every CanvasGroup up to the root.
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        protected bool IsPressed()
        {
            if (!IsActive())
            {
                return false;
            }
            return _isPointerDown;
        }

        protected override void OnDisable()
        {
            _isPointerDown = false;
            base.OnDisable();
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            // Unity also selects the object in the EventSystem here and updates its transition
            // state.
            _isPointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            _isPointerDown = false;
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }
    }
}
