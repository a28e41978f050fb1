// Stand-in for Unity's web requests: UnityEngine.Networking (UnityWebRequest, its upload and download handlers, the
// async operation a coroutine yields) and UnityEngine.WWW. Real HTTP through HttpClient on a background task; the
// results are read on the main thread once the task is done. While a request is in flight, a frame that checks it
// waits up to one frame's time for it, so the simulated clock does not outrun the network.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        Task task;
        bool disposed;
        internal long received, total = -1;

        public string url;
        public string method;
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        /// <summary>Seconds; 0 = no limit.</summary>
        public int timeout;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string url)
        {
            return new UnityWebRequest(url, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public bool isDone
        {
            get
            {
                if (task == null) return false;
                if (!task.IsCompleted) task.Wait(TimeSpan.FromSeconds(PlayerLoop.FrameTime));
                return task.IsCompleted;
            }
        }

        /// <summary>
        /// A second call on the same object starts another request and a new operation. Unity
        /// throws InvalidOperationException once a request has been sent.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            task = Task.Run(Run);
            return new UnityWebRequestAsyncOperation(this);
        }

        async Task Run()
        {
            try
            {
                using (HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (uploadHandler != null)
                    {
                        msg.Content = new ByteArrayContent(uploadHandler.data);
                        msg.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    }
                    using (HttpResponseMessage resp = await client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                    {
                        total = resp.Content.Headers.ContentLength ?? -1;
                        MemoryStream body = new MemoryStream();
                        using (Stream s = await resp.Content.ReadAsStreamAsync(cancel.Token))
                        {
                            byte[] buf = new byte[16384];
                            int n;
                            while ((n = await s.ReadAsync(buf, 0, buf.Length, cancel.Token)) > 0) { body.Write(buf, 0, n); received += n; }
                        }
                        if (downloadHandler != null) downloadHandler.data = body.ToArray();
                        responseCode = (long)resp.StatusCode;
                        if (responseCode >= 400)
                        {
                            isHttpError = true;
                            error = "HTTP/" + resp.Version.ToString(2) + " " + responseCode + " " + resp.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is OperationCanceledException ? (timeout > 0 && !disposed ? "Request timeout" : "Request aborted") : (e.InnerException ?? e).Message;
            }
        }

        public void Dispose()
        {
            disposed = true;
            cancel.Cancel();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { this.request = request; }

        public override bool isDone { get { return request.isDone; } }

        public override float progress
        {
            get { return request.isDone ? 1f : request.total > 0 ? (float)request.received / request.total : 0f; }
        }
    }

    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }
}

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;
        readonly UnityWebRequestAsyncOperation op;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            op = request.SendWebRequest();
        }

        public override bool keepWaiting { get { return !request.isDone; } }
        public bool isDone { get { return request.isDone; } }
        public float progress { get { return op.progress; } }
        public string error { get { return request.isDone ? request.error : null; } }
        public byte[] bytes { get { return request.isDone ? request.downloadHandler.data : null; } }
        public void Dispose() { request.Dispose(); }
    }
}
