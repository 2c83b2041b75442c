/*
 * Stores items in a list and writes them out as a compact JSON array.
 */
using System.Collections.Generic;
using System.Text;

namespace utils
{
    /// <summary>A JSON array. Reading past the end gives a null node.</summary>
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> _items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < _items.Count ? _items[index] : JSONData.Null; }
            // Setting needs an existing index, since the list throws ArgumentOutOfRangeException
            // past the end; use Add to grow the array.
            set { _items[index] = value ?? JSONData.Null; }
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public void Add(JSONNode item)
        {
            // Storing JSONData.Null instead of null lets Write call every item without a check.
            _items.Add(item ?? JSONData.Null);
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < _items.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                _items[i].Write(sb);
            }
            sb.Append(']');
        }
    }
}
