// Stand-in for UnityEngine's WWW and WWWForm (the Unity engine is not here): a GET on UnityWebRequest, a url-encoded form.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly StringBuilder m_Body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (m_Body.Length > 0) m_Body.Append('&');
            m_Body.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
        }

        // A text-only form is sent as application/x-www-form-urlencoded, as Unity does.
        public byte[] data { get { return Encoding.UTF8.GetBytes(m_Body.ToString()); } }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest m_Request;

        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }

        public override bool keepWaiting { get { return !m_Request.isDone; } }

        // Null while loading or on success; an HTTP error status counts as an error, as Unity's WWW does.
        public string error { get { return m_Request.isDone && (m_Request.isNetworkError || m_Request.isHttpError) ? m_Request.error : null; } }
        public byte[] bytes { get { return m_Request.isDone ? m_Request.downloadHandler.data : Array.Empty<byte>(); } }
        // A new texture on each read, as Unity's WWW does.
        public Texture2D texture { get { return DownloadHandlerTexture.Decode(bytes); } }

        public void Dispose() { m_Request.Dispose(); }
    }
}
