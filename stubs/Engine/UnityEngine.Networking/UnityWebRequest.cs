// Stand-in for UnityEngine.Networking's UnityWebRequest (the Unity engine is not here): real HTTP through one shared HttpClient.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// The shared client's default timeout of 100 seconds caps every request; Unity's own
        /// timeout property, absent here, defaults to no limit.
        /// </summary>
        internal static readonly HttpClient Client = new HttpClient();

        private readonly string m_Url;
        private readonly string m_Method;
        private readonly WWWForm m_Form;
        private CancellationTokenSource m_Cts;
        private Task<(int code, string reason, byte[] body)> m_Task;
        private UnityWebRequestAsyncOperation m_Operation;

        private UnityWebRequest(string url, string method, WWWForm form)
        {
            m_Url = url;
            m_Method = method;
            m_Form = form;
            downloadHandler = new DownloadHandlerBuffer();
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", null); }
        public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest(uri, "POST", formData); }

        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public bool isDone { get; private set; }

        // Starts the real HTTP call; the next frame waits for its reply (up to the client's timeout) and finishes it.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            m_Operation = new UnityWebRequestAsyncOperation(this);
            HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(m_Method), m_Url);
            if (m_Form != null)
            {
                msg.Content = new ByteArrayContent(m_Form.data);
                msg.Content.Headers.TryAddWithoutValidation("Content-Type", m_Form.headers["Content-Type"]);
            }
            m_Cts = new CancellationTokenSource();
            CancellationToken ct = m_Cts.Token;
            m_Task = Task.Run(async () =>
            {
                using (HttpResponseMessage r = await Client.SendAsync(msg, ct))
                    return ((int)r.StatusCode, r.ReasonPhrase, await r.Content.ReadAsByteArrayAsync(ct));
            });
            EngineLoop.Ticking += Finish;
            return m_Operation;
        }

        private void Finish()
        {
            EngineLoop.Ticking -= Finish;
            // This wait blocks the tick until the reply or a failure arrives, so a request always
            // finishes on the first frame after sending; in Unity it runs in the background and
            // finishes on whichever frame the reply comes.
            try { m_Task.Wait(); } catch (Exception) { }
            byte[] body = Array.Empty<byte>();
            if (m_Task.IsCompletedSuccessfully)
            {
                responseCode = m_Task.Result.code;
                body = m_Task.Result.body;
                if (isHttpError) error = "HTTP/1.1 " + responseCode + " " + m_Task.Result.reason;
            }
            else
            {
                // No reply: as Unity, a connection error without a response code.
                isNetworkError = true;
                error = m_Cts.IsCancellationRequested ? "Request aborted" : "Cannot connect to destination host";
            }
            downloadHandler?.Receive(body);
            isDone = true;
            m_Operation.progress = 1f;
            m_Operation.isDone = true;
        }

        // As Unity: disposing a request still in flight aborts it.
        public void Dispose()
        {
            if (m_Cts != null && !isDone) m_Cts.Cancel();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

        public UnityWebRequest webRequest { get; private set; }
    }
}
