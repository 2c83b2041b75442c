// Stand-in for Unity's UnityEngine.Object: names, Unity's null rule for destroyed objects,
// Instantiate (a copy of the hierarchy and its serialized fields), Destroy and lookups.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Destroyed objects compare equal to null and convert to false, hash codes come from a
    /// per-instance counter, Instantiate hands the copy to ObjectCloner, Destroy and
    /// DestroyImmediate pass only live objects to EngineLoop, and the finders walk EngineLoop's
    /// scene objects, skipping inactive GameObjects and disabled Behaviours.
    /// </summary>
    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        private string _name = "";
        internal bool Destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value ?? ""; }
        }

        public HideFlags hideFlags { get; set; }

        internal static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xDead = !IsAlive(x), yDead = !IsAlive(y);
            if (xDead || yDead)
            {
                return xDead && yDead;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (o == null && other != null && !(other is Object))
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return _id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Copy of a non-scene asset (material, mesh, ...); scene objects are copied by ObjectCloner.</summary>
        internal virtual Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            typeof(Object).GetField("_id", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(copy, ++_nextId);
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, null, true, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>As in Unity, the object goes at the end of the frame (or after t seconds).</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsAlive(obj))
            {
                EngineLoop.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsAlive(obj))
            {
                EngineLoop.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // This stub marks the root of any object it is given, with no message; Unity
                // applies DontDestroyOnLoad only to root GameObjects and warns for any other.
                go.transform.root.gameObject.KeepOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in EngineLoop.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T asGo)
                {
                    found.Add(asGo);
                }
                foreach (var c in go.Components)
                {
                    if (c is T t && (!(c is Behaviour b) || b.enabled))
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }
    }
}
