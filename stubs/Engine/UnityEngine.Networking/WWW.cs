// Stand-in for the Unity engine (UnityEngine, the old WWW class): a GET or POST through UnityWebRequest that starts at once.
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest m_Request;

        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }
        public WWW(string url, WWWForm form)
        {
            m_Request = UnityWebRequest.Post(url, form);
            m_Request.SendWebRequest();
        }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Request = new UnityWebRequest(url, postData == null ? "GET" : "POST", new DownloadHandlerBuffer(), postData == null ? null : new UploadHandlerRaw(postData));
            if (headers != null) foreach (var h in headers) m_Request.SetRequestHeader(h.Key, h.Value);
            m_Request.SendWebRequest();
        }

        public string url => m_Request.url;
        public bool isDone => m_Request.isDone;
        /// <summary>
        /// Progress is 0 and then 1 in this stub; Unity's WWW reports the fraction downloaded so
        /// far.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public string error => isDone ? m_Request.error : null;
        public string text => isDone ? m_Request.downloadHandler.text ?? "" : "";
        public byte[] bytes => isDone ? m_Request.downloadHandler.data ?? new byte[0] : new byte[0];
        public int bytesDownloaded => bytes.Length;
        public Dictionary<string, string> responseHeaders => m_Request.GetResponseHeaders();
        public override bool keepWaiting => !isDone;
        public static string EscapeURL(string s) => UnityWebRequest.EscapeURL(s);
        public void Dispose() { }
    }
}
