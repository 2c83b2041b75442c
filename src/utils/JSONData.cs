using System.Globalization;
using System.Text;

namespace utils
{
    /// <summary>
    /// A string, number, bool or null. The value is kept as its text, so numbers are written back
    /// exactly as they were read.
    /// </summary>
    public class JSONData : JSONNode
    {
        /// <summary>JSON null, also what a missing key reads as.</summary>
        internal static readonly JSONData Null = new JSONData(null, false);

        private readonly string _text;
        private readonly bool _isString;

        internal JSONData(string value) : this(value, value != null)
        {
        }

        internal JSONData(int value) : this(value.ToString(CultureInfo.InvariantCulture), false)
        {
        }

        internal JSONData(bool value) : this(value ? "true" : "false", false)
        {
        }

        /// <summary>A value with the given text; unquoted text must be a JSON number or true/false.</summary>
        internal JSONData(string text, bool isString)
        {
            _text = text;
            _isString = isString;
        }

        public override string Value
        {
            get { return _text ?? string.Empty; }
        }

        internal override bool IsNull
        {
            get { return _text == null; }
        }

        internal override void Write(StringBuilder sb)
        {
            if (_isString)
            {
                WriteString(sb, _text);
            }
            else
            {
                sb.Append(_text ?? "null");
            }
        }
    }
}
