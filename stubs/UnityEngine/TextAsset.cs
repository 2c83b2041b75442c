// Stand-in for Unity's UnityEngine.TextAsset: the text (and bytes) of a data file.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        /// <summary>
        /// This constructor is not Unity API; Resources uses it to build the assets it loads.
        /// </summary>
        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            _bytes = bytes ?? new byte[0];
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF'); }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
