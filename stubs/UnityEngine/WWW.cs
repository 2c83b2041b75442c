// Stand-in for Unity's UnityEngine.WWW: real HTTP through UnityWebRequest. A coroutine that yields it
// waits until it is done (MoveNext is true while the download runs). Images are not decoded:
// texture is a blank texture of the PNG's size (8x8 otherwise) after a download, null after an error.
using System;
using System.Collections;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : IEnumerator, IDisposable
    {
        private readonly UnityWebRequest _request;

        public WWW(string url)
        {
            _request = UnityWebRequest.Get(url);
            _request.SendWebRequest();
        }

        public bool isDone
        {
            get { return _request.isDone; }
        }

        /// <summary>Null on success; the network error, or the status line ("404 Not Found") of an HTTP error.</summary>
        public string error
        {
            get
            {
                if (!_request.isDone)
                {
                    return null;
                }
                if (_request.isHttpError)
                {
                    var status = _request.error;
                    int space = status.IndexOf(' ');
                    return space >= 0 ? status.Substring(space + 1) : status;
                }
                return _request.error;
            }
        }

        public byte[] bytes
        {
            get { return (_request.isDone ? _request.downloadHandler.data : null) ?? new byte[0]; }
        }

        public Texture2D texture
        {
            get
            {
                if (!_request.isDone || _request.isNetworkError || _request.isHttpError)
                {
                    return null;
                }
                var data = bytes;
                int width = 8, height = 8;
                if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
                {
                    width = ReadBigEndian(data, 16);
                    height = ReadBigEndian(data, 20);
                }
                return new Texture2D(width, height);
            }
        }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !isDone;
        }

        public void Reset()
        {
        }

        public void Dispose()
        {
            _request.Dispose();
        }

        private static int ReadBigEndian(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }
    }
}
