// Stand-in for Unity's UnityEngine.Networking.DownloadHandler: keeps the body of a response.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        private byte[] _data;

        public byte[] data
        {
            get { return GetData(); }
        }

        public string text
        {
            get { return GetText(); }
        }

        protected virtual byte[] GetData()
        {
            return _data;
        }

        protected virtual string GetText()
        {
            var bytes = GetData();
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        internal virtual void ReceiveData(byte[] body)
        {
            _data = body ?? new byte[0];
        }

        public virtual void Dispose()
        {
        }
    }
}
