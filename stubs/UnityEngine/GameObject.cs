// Stand-in for Unity's UnityEngine.GameObject: name, active flag, layer, components and the
// Awake/OnEnable/OnDisable messages that activation sends.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool IsAsset;
        internal bool KeepOnLoad;
        private bool _activeSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            IsAsset = asset;
            transform = new Transform();
            transform.Attach(this);
            Components.Add(transform);
            if (!asset)
            {
                EngineLoop.Register(this);
            }
        }

        public Transform transform { get; internal set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is kept here, while Unity refuses a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag is set to one that is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Unlike Unity, where an object stays in the scene it belongs to, this follows whichever
        /// scene is active now. The only exception is an object kept on load, which reports the
        /// DontDestroyOnLoad scene.
        /// </summary>
        public Scene scene
        {
            get { return KeepOnLoad ? new Scene("DontDestroyOnLoad") : SceneManager.GetActiveScene(); }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf)
                {
                    return false;
                }
                var p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string t)
        {
            return tag == t;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            bool nowActive = activeInHierarchy;
            if (wasActive != nowActive)
            {
                EngineLoop.OnHierarchyActiveChanged(this, nowActive);
            }
        }

        internal void SetActiveQuiet(bool value)
        {
            _activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return transform;
            }
            if (componentType == typeof(RectTransform))
            {
                if (transform is RectTransform rt)
                {
                    return rt;
                }
                return transform.ReplaceWithRect();
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            ObjectCloner.InitSerializedDefaults(c);
            c.Attach(this);
            Components.Add(c);
            if (!IsAsset && activeInHierarchy)
            {
                EngineLoop.Awaken(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in Components)
            {
                if (c is T t && Object.IsAlive(c))
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return Components.Where(c => Object.IsAlive(c)).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var go in Walk(includeInactive))
            {
                var c = go.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Walk(includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                var c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        /// <summary>This object and its descendants, depth first; inactive ones are left out unless asked for.</summary>
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                yield break;
            }
            yield return this;
            foreach (var child in transform.Children.ToArray())
            {
                foreach (var go in child.gameObject.Walk(includeInactive))
                {
                    yield return go;
                }
            }
        }
    }
}
