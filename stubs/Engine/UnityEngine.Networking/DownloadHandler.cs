// Stand-in for UnityEngine.Networking's download handlers (the Unity engine is not here): they keep the reply body.
using System;
using System.Text;
using UnityEngine;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private byte[] m_Data;

        public byte[] data { get { return m_Data; } }
        public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }

        // Called once with the whole body when the request finishes.
        internal virtual void Receive(byte[] body) { m_Data = body; }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D m_Texture;

        public Texture2D texture { get { return m_Texture ??= Decode(data); } }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            DownloadHandlerTexture h = www.downloadHandler as DownloadHandlerTexture;
            if (h == null) throw new InvalidOperationException("The UnityWebRequest's download handler is not a DownloadHandlerTexture");
            return h.texture;
        }

        // A blank texture sized from a PNG header; other data gives Unity's 8x8 "could not decode" size.
        internal static Texture2D Decode(byte[] bytes)
        {
            if (bytes != null && bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == (byte)'P' && bytes[12] == (byte)'I' && bytes[15] == (byte)'R')
                return new Texture2D(ReadInt(bytes, 16), ReadInt(bytes, 20));
            return new Texture2D(8, 8);
        }

        private static int ReadInt(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }
    }
}
