// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (gameObject != null && !gameObject.IsAsset && gameObject.activeInHierarchy)
                {
                    EngineLoop.OnEnabledChanged(this, value);
                }
            }
        }

        /// <summary>
        /// Sets the flag without OnEnable or OnDisable; Unity offers no such call.
        /// </summary>
        internal void SetEnabledQuiet(bool value)
        {
            _enabled = value;
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && gameObject != null && gameObject.activeInHierarchy; }
        }
    }
}
