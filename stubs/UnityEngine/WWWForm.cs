// Stand-in for Unity's UnityEngine.WWWForm: fields sent URL-encoded, or as multipart/form-data
// once binary data is added, as Unity sends them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<string> _names = new List<string>();
        private readonly List<byte[]> _values = new List<byte[]>();
        private readonly List<string> _fileNames = new List<string>();
        private readonly List<string> _types = new List<string>();
        private readonly string _boundary = "stand-in-" + Guid.NewGuid().ToString("N");
        private bool _multipart;

        public void AddField(string fieldName, string value)
        {
            AddField(fieldName, value, Encoding.UTF8);
        }

        public void AddField(string fieldName, string value, Encoding e)
        {
            Add(fieldName, e.GetBytes(value ?? ""), null, "text/plain; charset=\"" + e.WebName + "\"");
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents)
        {
            AddBinaryData(fieldName, contents, null, null);
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            AddBinaryData(fieldName, contents, fileName, null);
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            _multipart = true;
            Add(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", _multipart ? "multipart/form-data; boundary=\"" + _boundary + "\"" : "application/x-www-form-urlencoded" }
                };
            }
        }

        public byte[] data
        {
            get { return _multipart ? Multipart() : UrlEncoded(); }
        }

        private void Add(string name, byte[] value, string fileName, string type)
        {
            _names.Add(name);
            _values.Add(value);
            _fileNames.Add(fileName);
            _types.Add(type);
        }

        private byte[] UrlEncoded()
        {
            var sb = new StringBuilder();
            for (int i = 0; i < _names.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append('&');
                }
                sb.Append(UrlEncode(Encoding.UTF8.GetBytes(_names[i]))).Append('=').Append(UrlEncode(_values[i]));
            }
            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        private byte[] Multipart()
        {
            var ms = new MemoryStream();
            void Write(string s)
            {
                var b = Encoding.UTF8.GetBytes(s);
                ms.Write(b, 0, b.Length);
            }
            for (int i = 0; i < _names.Count; i++)
            {
                Write("--" + _boundary + "\r\n");
                Write("Content-Type: " + _types[i] + "\r\n");
                Write("Content-disposition: form-data; name=\"" + _names[i] + "\"");
                if (_fileNames[i] != null)
                {
                    Write("; filename=\"" + _fileNames[i] + "\"");
                }
                Write("\r\n\r\n");
                ms.Write(_values[i], 0, _values[i].Length);
                Write("\r\n");
            }
            Write("--" + _boundary + "--\r\n");
            return ms.ToArray();
        }

        /// <summary>Unity's WWWTranscoder.URLEncode: spaces as '+', controls, non-ASCII and reserved characters as %XX.</summary>
        private static string UrlEncode(byte[] bytes)
        {
            const string forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
            var sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                if (b == (byte)' ')
                {
                    sb.Append('+');
                }
                else if (b < 32 || b > 126 || forbidden.IndexOf((char)b) >= 0)
                {
                    sb.Append('%').Append(b.ToString("X2"));
                }
                else
                {
                    sb.Append((char)b);
                }
            }
            return sb.ToString();
        }
    }
}
