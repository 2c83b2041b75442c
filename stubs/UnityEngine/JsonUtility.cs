// Stand-in for Unity's UnityEngine.JsonUtility, done by Newtonsoft.Json under Unity's rules: the
// public and [SerializeField] fields of the object and of nested [Serializable] types, arrays and
// List<T>, enums as numbers; properties, dictionaries, [NonSerialized] fields and engine object
// references are left out. As Unity writes them, a null string is "", a null array or list is []
// and a null nested object is one with default values; fields missing from the JSON keep the
// object's own values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            DateParseHandling = DateParseHandling.None,
            FloatParseHandling = FloatParseHandling.Double,
            Culture = CultureInfo.InvariantCulture,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            MaxDepth = 128
        };

        /// <summary>True while ToJson runs on this thread: only then are nulls written as Unity writes them.</summary>
        [ThreadStatic]
        private static bool _writing;

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            if (obj is Object && !(obj is MonoBehaviour || obj is ScriptableObject))
            {
                throw new ArgumentException("JsonUtility.ToJson does not support engine types.");
            }
            var type = obj.GetType();
            if (!UnityContractResolver.IsPlainObjectType(type) && !(obj is Object))
            {
                return "{}";
            }
            var serializer = JsonSerializer.Create(Settings);
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            bool outer = !_writing;
            _writing = true;
            try
            {
                using (var writer = new JsonTextWriter(sw))
                {
                    writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                    writer.Indentation = 4;
                    serializer.Serialize(writer, obj, type);
                }
            }
            finally
            {
                if (outer)
                {
                    _writing = false;
                }
            }
            return sw.ToString();
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            if (type.IsAbstract || type.IsInterface || typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            var target = UnityContractResolver.CreateInstance(type);
            Populate(json, target);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            if (objectToOverwrite is Object && !(objectToOverwrite is MonoBehaviour || objectToOverwrite is ScriptableObject))
            {
                throw new ArgumentException("Engine object types cannot be overwritten from JSON.");
            }
            Populate(json, objectToOverwrite);
        }

        private static void Populate(string json, object target)
        {
            if (!json.TrimStart('\uFEFF', ' ', '\t', '\r', '\n').StartsWith("{", StringComparison.Ordinal))
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)))
                {
                    JsonSerializer.Create(Settings).Populate(reader, target);
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        /// <summary>Unity's serialization rules as a Newtonsoft contract resolver.</summary>
        private sealed class UnityContractResolver : DefaultContractResolver
        {
            private static readonly Dictionary<Type, bool> _recursive = new Dictionary<Type, bool>();

            public UnityContractResolver()
            {
                IgnoreSerializableInterface = true;
                IgnoreSerializableAttribute = true;
                IgnoreIsSpecifiedMembers = true;
                IgnoreShouldSerializeMembers = true;
            }

            /// <summary>A class or struct whose fields are written (not a primitive, string, collection or engine object).</summary>
            internal static bool IsPlainObjectType(Type t)
            {
                return !t.IsPrimitive && !t.IsEnum && !t.IsArray && !t.IsInterface && !t.IsPointer && t != typeof(string)
                    && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                    && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
            }

            /// <summary>Unity's rule for the type of a serialized field.</summary>
            private static bool IsSerializableFieldType(Type t, bool asElement)
            {
                if (t.IsPrimitive)
                {
                    return t != typeof(IntPtr) && t != typeof(UIntPtr);
                }
                if (t.IsEnum || t == typeof(string))
                {
                    return true;
                }
                var element = ElementType(t);
                if (element != null)
                {
                    return !asElement && IsSerializableFieldType(element, true);
                }
                return IsSerializableObjectType(t);
            }

            private static bool IsSerializableObjectType(Type t)
            {
                return IsPlainObjectType(t) && !t.IsAbstract && !t.ContainsGenericParameters
                    && t.IsDefined(typeof(SerializableAttribute), false);
            }

            /// <summary>The element type of T[] (rank one) or List&lt;T&gt;, else null.</summary>
            private static Type ElementType(Type t)
            {
                if (t.IsArray)
                {
                    return t.GetArrayRank() == 1 ? t.GetElementType() : null;
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return t.GetGenericArguments()[0];
                }
                return null;
            }

            internal static object CreateInstance(Type type)
            {
                if (type.IsValueType)
                {
                    return Activator.CreateInstance(type);
                }
                var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                contract.OverrideCreator = null;
                contract.CreatorParameters.Clear();
                if (!objectType.IsValueType && !objectType.IsAbstract && !objectType.IsInterface)
                {
                    contract.DefaultCreator = () => CreateInstance(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType)
                    && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                var properties = new List<JsonProperty>();
                var names = new HashSet<string>();
                foreach (var t in chain)
                {
                    var fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .OrderBy(f => f.MetadataToken);
                    foreach (var f in fields)
                    {
                        // A field whose name an earlier field in the chain (a base class's field)
                        // already took is skipped silently, so the base field wins. Unity instead
                        // reports a field name serialized more than once as an error.
                        if (!ObjectCloner.IsSerialized(f) || !IsSerializableFieldType(f.FieldType, false) || !names.Add(f.Name))
                        {
                            continue;
                        }
                        var p = base.CreateProperty(f, memberSerialization);
                        p.PropertyName = f.Name;
                        p.Readable = true;
                        p.Writable = true;
                        p.Ignored = false;
                        p.ValueProvider = new UnityValueProvider(p.ValueProvider, f.FieldType);
                        if (ElementType(f.FieldType) != null)
                        {
                            p.ObjectCreationHandling = ObjectCreationHandling.Replace;
                        }
                        properties.Add(p);
                    }
                }
                return properties;
            }

            /// <summary>The value Unity writes in place of null: "", an empty collection or a default object.</summary>
            internal static object Substitute(Type t)
            {
                if (t == typeof(string))
                {
                    return "";
                }
                var element = ElementType(t);
                if (element != null)
                {
                    return t.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(t);
                }
                if (!t.IsValueType && IsSerializableObjectType(t) && !IsRecursive(t))
                {
                    return CreateInstance(t);
                }
                return null;
            }

            /// <summary>A collection with its null elements replaced as Unity writes them (the original is not changed).</summary>
            internal static object FillElements(object collection, Type t)
            {
                var element = ElementType(t);
                if (element == null || element.IsValueType)
                {
                    return collection;
                }
                var list = (IList)collection;
                bool hasNull = false;
                foreach (var item in list)
                {
                    if (item == null)
                    {
                        hasNull = true;
                        break;
                    }
                }
                if (!hasNull)
                {
                    return collection;
                }
                var copy = t.IsArray ? (IList)Array.CreateInstance(element, list.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < list.Count; i++)
                {
                    var item = list[i] ?? Substitute(element);
                    if (t.IsArray)
                    {
                        copy[i] = item;
                    }
                    else
                    {
                        copy.Add(item);
                    }
                }
                return copy;
            }

            /// <summary>Whether the type reaches itself through its serialized fields (Unity cuts those at a depth limit; here they stay null).</summary>
            private static bool IsRecursive(Type root)
            {
                lock (_recursive)
                {
                    if (_recursive.TryGetValue(root, out var known))
                    {
                        return known;
                    }
                    var seen = new HashSet<Type>();
                    var stack = new Stack<Type>();
                    stack.Push(root);
                    bool found = false;
                    while (stack.Count > 0 && !found)
                    {
                        var t = stack.Pop();
                        for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                        {
                            foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            {
                                if (!ObjectCloner.IsSerialized(f) || !IsSerializableFieldType(f.FieldType, false))
                                {
                                    continue;
                                }
                                var ft = ElementType(f.FieldType) ?? f.FieldType;
                                if (ft == root)
                                {
                                    found = true;
                                }
                                else if (IsSerializableObjectType(ft) && seen.Add(ft))
                                {
                                    stack.Push(ft);
                                }
                            }
                        }
                    }
                    _recursive[root] = found;
                    return found;
                }
            }
        }

        /// <summary>While writing, gives a field as Unity writes it (nulls replaced); otherwise the field itself.</summary>
        private sealed class UnityValueProvider : IValueProvider
        {
            private readonly IValueProvider _inner;
            private readonly Type _type;

            public UnityValueProvider(IValueProvider inner, Type type)
            {
                _inner = inner;
                _type = type;
            }

            public object GetValue(object target)
            {
                var value = _inner.GetValue(target);
                if (!_writing)
                {
                    return value;
                }
                if (value == null)
                {
                    return UnityContractResolver.Substitute(_type);
                }
                return UnityContractResolver.FillElements(value, _type);
            }

            public void SetValue(object target, object value)
            {
                _inner.SetValue(target, value);
            }
        }
    }
}
