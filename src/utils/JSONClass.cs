/*
 * Keyed JSON object backed by an OrderedDictionary, so Write emits members in insertion order and
 * keys repeated in parsed text collapse to the last value.
 */
using System.Collections.Generic;
using System.Text;

namespace utils
{
    /// <summary>A JSON object. Keys keep the order they were first added in.</summary>
    public class JSONClass : JSONNode
    {
        private readonly OrderedDictionary<string, JSONNode> _items = new OrderedDictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                // A missing key reads as JSONData.Null instead of throwing, so chained lookups
                // such as node["a"]["b"] never throw on a missing level.
                return _items.TryGetValue(key, out node) ? node : JSONData.Null;
            }
            // A null value is stored as JSONData.Null, so Write never meets a null.
            set { _items[key] = value ?? JSONData.Null; }
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override void Add(string key, JSONNode item)
        {
            this[key] = item;
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            var first = true;
            foreach (var item in _items)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                // Keys go through WriteString, so quotes and control characters in them are
                // escaped.
                WriteString(sb, item.Key);
                sb.Append(':');
                item.Value.Write(sb);
            }
            sb.Append('}');
        }
    }
}
