// Stand-in for the Unity engine (UnityEngine.Networking, UnityWebRequestModule; and WWW): real HTTP through HttpClient.
// Every https://host/path that the code names is sent to the server stand-in as {GAME_SERVER_URL}/host/path, so no
// request leaves this machine; with no server set, a request fails as a network error. The frame loop waits for a
// request in flight before its next frame, so a reply arrives one frame after it was sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string text => m_Data == null ? null : Encoding.UTF8.GetString(m_Data);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string contentType { get; set; }
        public void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { m_Data = data; } }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbDELETE = "DELETE", kHttpVerbHEAD = "HEAD";
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        static readonly HttpClient s_Client = new HttpClient();
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
        UnityWebRequestAsyncOperation m_Operation;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public bool chunkedTransfer { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone => m_Operation != null && m_Operation.isDone;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        /// <summary>
        /// Both progress values stay at 0 until the request is done and then jump to 1 in this
        /// stub, whereas Unity reports the fraction transferred so far while the request is in
        /// flight.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;
        public float uploadProgress => isDone ? 1f : 0f;
        public ulong downloadedBytes => (ulong)(downloadHandler?.data?.Length ?? 0);

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));
        public static UnityWebRequest Put(string uri, byte[] bodyData)
            => new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData) { contentType = "application/octet-stream" });
        public static UnityWebRequest Post(string uri, string postData)
            => new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = "application/x-www-form-urlencoded" });
        public static UnityWebRequest Post(string uri, WWWForm form)
            => new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(form.data) { contentType = "application/x-www-form-urlencoded" });
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s ?? "");

        public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }
        public string GetRequestHeader(string name) => m_Headers.TryGetValue(name, out var v) ? v : null;
        public string GetResponseHeader(string name) => m_ResponseHeaders.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
        public Dictionary<string, string> GetResponseHeaders() => m_ResponseHeaders;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent.");
            m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
            var task = Transfer();
            EngineLoop.AddPendingTask(task);
            return m_Operation;
        }

        /// <summary>The address on the server stand-in that answers for a URL the code names, or null without a server.</summary>
        public static string MapUrl(string url)
        {
            if (string.IsNullOrEmpty(EngineSettings.ServerUrl) || url == null) return null;
            var uri = new Uri(url);
            return EngineSettings.ServerUrl.TrimEnd('/') + "/" + uri.Host + uri.PathAndQuery;
        }

        async Task Transfer()
        {
            try
            {
                var mapped = MapUrl(url);
                if (mapped == null) throw new HttpRequestException("Cannot resolve destination host");
                var msg = new HttpRequestMessage(new HttpMethod(method), mapped);
                if (uploadHandler?.data != null)
                {
                    msg.Content = new ByteArrayContent(uploadHandler.data);
                    var ct = m_Headers.TryGetValue("Content-Type", out var h) ? h : uploadHandler.contentType;
                    if (!string.IsNullOrEmpty(ct)) msg.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
                }
                foreach (var p in m_Headers)
                    if (!string.Equals(p.Key, "Content-Type", StringComparison.OrdinalIgnoreCase) && !msg.Headers.TryAddWithoutValidation(p.Key, p.Value))
                        msg.Content?.Headers.TryAddWithoutValidation(p.Key, p.Value);
                // A timeout of 0, which is the default, gives 30 seconds here; in Unity a timeout
                // of 0 means the request never times out. A positive value is taken as seconds in
                // both.
                using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 30)))
                using (var response = await s_Client.SendAsync(msg, cts.Token).ConfigureAwait(false))
                {
                    var bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    responseCode = (long)response.StatusCode;
                    m_ResponseHeaders = response.Headers.Concat(response.Content.Headers).ToDictionary(p => p.Key, p => string.Join(",", p.Value));
                    if (downloadHandler != null) { downloadHandler.m_Data = bytes; downloadHandler.isDone = true; }
                    if (responseCode >= 400) { result = Result.ProtocolError; error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase; }
                    else result = Result.Success;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is UriFormatException || e is OperationCanceledException)
            {
                result = Result.ConnectionError;
                error = e is HttpRequestException ? e.Message : "Request timeout";
                responseCode = 0;
            }
            finally
            {
                EngineLoop.RunOnMainThread(() => m_Operation.Complete());
            }
        }

        /// <summary>
        /// Abort does nothing in this stub, so a request already sent still runs to its end and
        /// sets its result. In Unity, Abort stops a request in flight, which then finishes with an
        /// error.
        /// </summary>
        public void Abort() { }
        /// <summary>
        /// Dispose frees nothing here, and disposeDownloadHandlerOnDispose has no effect. Unity's
        /// Dispose releases the request and, with that flag set, its download handler.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly List<string> m_Fields = new List<string>();
        public void AddField(string fieldName, string value) { m_Fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", m_Fields));
        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
    }
}
