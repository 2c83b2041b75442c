// Stand-in for Unity's UnityEngine.Networking.UploadHandler: the body of a request.
using System;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] Payload;

        public byte[] data
        {
            get { return Payload; }
        }

        public string contentType { get; set; }

        public virtual void Dispose()
        {
        }
    }
}
