// Stand-in for Unity's UnityEngine.WWW: real HTTP through UnityWebRequest. A coroutine that yields it
// waits until it is done (MoveNext is true while the download runs). Images are not decoded:
// texture is a blank texture of the PNG's size (8x8 otherwise) after a download, null after an error.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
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

        public WWW(string url, WWWForm form)
        {
            _request = UnityWebRequest.Post(url, form);
            _request.SendWebRequest();
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            _request = new UnityWebRequest(url, postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST,
                new DownloadHandlerBuffer(), postData == null ? null : new UploadHandlerRaw(postData));
            if (_request.uploadHandler != null)
            {
                _request.uploadHandler.contentType = "application/x-www-form-urlencoded";
            }
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    _request.SetRequestHeader(header.Key, header.Value);
                }
            }
            _request.SendWebRequest();
        }

        public string url
        {
            get { return _request.url; }
        }

        public bool isDone
        {
            get { return _request.isDone; }
        }

        public float progress
        {
            get { return _request.downloadProgress; }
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

        public string text
        {
            get { return _request.isDone ? Encoding.UTF8.GetString(bytes) : ""; }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return _request.GetResponseHeaders() ?? new Dictionary<string, string>(); }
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
