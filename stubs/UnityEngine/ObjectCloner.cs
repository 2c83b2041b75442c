// Stand-in for Unity's Instantiate: copies a GameObject hierarchy with its components, their
// serialized fields (Unity's rule: public or [SerializeField], not [NonSerialized]) and, for the
// engine's own stand-in components, their whole state; references into the copied hierarchy point
// at the copies. Awake and OnEnable run on the copy once it is whole.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate copies in two passes that share one map from source object to copy, keyed by
    /// reference. CopyTree first builds every copied GameObject, Transform and component.
    /// CopyFields then fills the components' fields, so a reference to any object in the copied
    /// tree finds its copy in the map, while a reference to an outside object is kept as it is.
    /// Awake and OnEnable are started only after placement, and the value returned is the copy of
    /// whatever was passed in, which may be a component.
    /// </summary>
    internal static class ObjectCloner
    {
        private static readonly object Skip = new object();
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                return original.CloneAsset();
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CopyTree(sourceGo, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component src && !(src is Transform))
                {
                    CopyFields(src, (Component)pair.Value, map);
                }
            }
            clone.name = sourceGo.name + "(Clone)";
            if (parent != null)
            {
                clone.transform.SetParent(parent, worldSpace);
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
            }
            if (rotation.HasValue)
            {
                clone.transform.rotation = rotation.Value;
            }
            if (clone.activeInHierarchy)
            {
                EngineLoop.OnHierarchyActiveChanged(clone, true);
            }
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false);
            go.SetActiveQuiet(src.activeSelf);
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            if (src.transform is RectTransform srt)
            {
                var rt = go.transform.ReplaceWithRect();
                rt.sizeDelta = srt.sizeDelta;
                rt.anchorMin = srt.anchorMin;
                rt.anchorMax = srt.anchorMax;
                rt.pivot = srt.pivot;
            }
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src.transform] = go.transform;
            foreach (var c in src.Components)
            {
                if (c is Transform || !Object.IsAlive(c))
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.Components.Add(copy);
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).SetEnabledQuiet(b.enabled);
                }
                map[c] = copy;
            }
            foreach (var child in src.transform.Children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        /// <summary>
        /// As Unity's serializer does for a new component: serialized strings, arrays, lists and
        /// [Serializable] objects start empty rather than null.
        /// </summary>
        internal static void InitSerializedDefaults(object target, int depth = 0)
        {
            for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                if (IsEngineType(t) && target is Component)
                {
                    break;
                }
                foreach (var f in t.GetFields(Fields))
                {
                    if (!IsSerialized(f) || f.GetValue(target) != null)
                    {
                        continue;
                    }
                    var ft = f.FieldType;
                    object value = null;
                    if (ft == typeof(string))
                    {
                        value = "";
                    }
                    else if (ft.IsArray)
                    {
                        value = Array.CreateInstance(ft.GetElementType(), 0);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        value = Activator.CreateInstance(ft);
                    }
                    else if (depth < 7 && ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract
                        && ft.Assembly == typeof(ObjectCloner).Assembly && ft.IsDefined(typeof(SerializableAttribute), false)
                        && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        value = Activator.CreateInstance(ft);
                        InitSerializedDefaults(value, depth + 1);
                    }
                    if (value != null)
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        private static bool IsEngineType(Type t)
        {
            var ns = t.Namespace ?? "";
            return ns == "UnityEngine" || ns.StartsWith("UnityEngine.") || ns == "TMPro";
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)))
            {
                return false;
            }
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))
            {
                return false;
            }
            return !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (var f in t.GetFields(Fields))
                {
                    if (engine ? f.IsStatic || f.IsLiteral : !IsSerialized(f))
                    {
                        continue;
                    }
                    var v = CopyValue(f.GetValue(src), map, engine);
                    if (v != Skip)
                    {
                        f.SetValue(dst, v);
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, bool engine)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            }
            var type = value.GetType();
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    var v = CopyValue(arr.GetValue(i), map, engine);
                    copy.SetValue(v == Skip ? null : v, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    var v = CopyValue(item, map, engine);
                    list.Add(v == Skip ? null : v);
                }
                return list;
            }
            // A UnityEvent comes back new and empty here, so the copy loses its persistent
            // listeners; Unity serializes and copies them.
            if (value is Events.UnityEventBase)
            {
                return Activator.CreateInstance(type);
            }
            if (type.IsValueType)
            {
                return value;
            }
            if (type.Assembly == typeof(ObjectCloner).Assembly && type.IsDefined(typeof(SerializableAttribute), false)
                && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(type);
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(Fields))
                    {
                        var v = IsSerialized(f) ? CopyValue(f.GetValue(value), map, engine) : Skip;
                        if (v != Skip)
                        {
                            f.SetValue(copy, v);
                        }
                    }
                }
                return copy;
            }
            return engine ? value : Skip;
        }
    }
}
