using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

namespace utils
{
    /// <summary>
    /// Base of the JSON tree. A missing key, an index past the end and a JSON null all read as a
    /// node that compares equal to null and whose typed getters return their defaults.
    /// </summary>
    public abstract class JSONNode
    {
        public virtual JSONNode this[string key]
        {
            get { return JSONData.Null; }
            set { throw new InvalidOperationException("JSON: only an object takes a key, not " + GetType().Name); }
        }

        public virtual JSONNode this[int index]
        {
            get { return JSONData.Null; }
            set { throw new InvalidOperationException("JSON: only an array takes an index, not " + GetType().Name); }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        /// <summary>Text of a string, number or bool; empty for null, objects and arrays.</summary>
        public virtual string Value
        {
            get { return string.Empty; }
        }

        /// <summary>Sets the key, replacing an earlier value. Only objects take keys.</summary>
        public virtual void Add(string key, JSONNode item)
        {
            throw new InvalidOperationException("JSON: only an object takes a key, not " + GetType().Name);
        }

        /// <summary>A null string is stored as JSON null.</summary>
        public void Add(string key, string value)
        {
            Add(key, new JSONData(value));
        }

        public void Add(string key, int value)
        {
            Add(key, new JSONData(value));
        }

        public void Add(string key, bool value)
        {
            Add(key, new JSONData(value));
        }

        /// <summary>A string, number or bool as text; an object or array as its JSON text.</summary>
        public string GetKey(string key, string def = "")
        {
            var node = this[key];
            if (node == null)
            {
                return def;
            }
            return node is JSONData ? node.Value : node.ToString();
        }

        public int GetInt(string key, int def = 0)
        {
            double d;
            int i;
            var s = this[key].Value;
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
            {
                return i;
            }
            return TryNumber(s, out d) && d >= int.MinValue && d <= int.MaxValue ? (int)d : def;
        }

        public long GetLong(string key, long def = 0L)
        {
            double d;
            long l;
            var s = this[key].Value;
            if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
            {
                return l;
            }
            return TryNumber(s, out d) && d >= long.MinValue && d <= long.MaxValue ? (long)d : def;
        }

        public float GetFloat(string key, float def = 0f)
        {
            return ToFloat(this[key], def);
        }

        /// <summary>true/false in any case, or a number (non-zero is true).</summary>
        public bool GetBool(string key, bool def = false)
        {
            bool b;
            double d;
            var s = this[key].Value;
            if (bool.TryParse(s, out b))
            {
                return b;
            }
            return TryNumber(s, out d) ? d != 0 : def;
        }

        /// <summary>The enum from its name (any case) or its number.</summary>
        public T GetEnum<T>(string key, T def) where T : struct, Enum
        {
            T e;
            var node = this[key];
            return node is JSONData && Enum.TryParse(node.Value, true, out e) ? e : def;
        }

        /// <summary>
        /// Reads [x, y] or [x, y, z], or {"x": .., "y": .., "z": ..}; a component that is not there
        /// keeps the value of def.
        /// </summary>
        public Vector3 GetVector(string key, Vector3 def)
        {
            var node = this[key];
            if (node is JSONArray)
            {
                return new Vector3(ToFloat(node[0], def.x), ToFloat(node[1], def.y), ToFloat(node[2], def.z));
            }
            if (node is JSONClass)
            {
                return new Vector3(node.GetFloat("x", def.x), node.GetFloat("y", def.y), node.GetFloat("z", def.z));
            }
            return def;
        }

        /// <summary>The array under key, or a new empty array if there is none.</summary>
        public JSONArray GetArray(string key)
        {
            return this[key] as JSONArray ?? new JSONArray();
        }

        /// <summary>Compact JSON text that JSON.Parse reads back.</summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        /// <summary>The text of a string, number or bool; null for a null node.</summary>
        public static implicit operator string(JSONNode node)
        {
            return node == null ? null : node.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            var aNull = ReferenceEquals(a, null) || a.IsNull;
            var bNull = b == null || (b is JSONNode && ((JSONNode)b).IsNull);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return IsNull ? 0 : RuntimeHelpers.GetHashCode(this);
        }

        internal virtual bool IsNull
        {
            get { return false; }
        }

        internal abstract void Write(StringBuilder sb);

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (var c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }

        private static float ToFloat(JSONNode node, float def)
        {
            double d;
            return TryNumber(node.Value, out d) ? (float)d : def;
        }

        private static bool TryNumber(string s, out double d)
        {
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }
    }
}
