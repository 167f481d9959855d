// Stand-in for Unity's WWW, WWWForm and UnityEngine.Networking.UnityWebRequest: real HTTP through
// HttpClient. The environment variable GAME_SERVER_URL (for example http://127.0.0.1:8080) replaces
// the scheme, host and port of every URL, so runs and tests reach a server on this machine and never
// the hosts the code names; without it every request fails at once.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class WebStandIn
    {
        public const string Setting = "GAME_SERVER_URL";
        /// <summary>Real time a request may take before its first check gives up waiting.</summary>
        public static int waitMilliseconds = 2000;
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        /// <summary>Every URL asked for, as the code named it.</summary>
        public static readonly List<string> requested = new List<string>();

        internal static Task<HttpResponseMessage> Send(string method, string url, HttpContent body)
        {
            requested.Add(url);
            string server = Environment.GetEnvironmentVariable(Setting);
            if (string.IsNullOrEmpty(server))
                return Task.FromException<HttpResponseMessage>(new HttpRequestException("Cannot resolve destination host"));
            var uri = new Uri(url);
            var target = new Uri(new Uri(server), uri.PathAndQuery);
            var message = new HttpRequestMessage(new HttpMethod(method), target) { Content = body };
            return client.SendAsync(message);
        }

        /// <summary>As in Unity, a request is never done in the frame it was sent. The first check one
        /// frame or more after sending waits (a bounded real time) for the answer, so a request to this
        /// machine finishes in a known frame; later checks only look.</summary>
        internal static bool Done(Task task, int sentFrame, ref bool waited)
        {
            if (Engine.frameCount <= sentFrame) return false;
            if (!waited)
            {
                waited = true;
                try { task.Wait(waitMilliseconds); } catch (AggregateException) { }
            }
            return task.IsCompleted;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<HttpResponseMessage> task;
        readonly int sentFrame = Engine.frameCount;
        bool waited, read;
        byte[] data = new byte[0];
        string failure;

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = WebStandIn.Send(form == null ? "GET" : "POST", url, form?.Content());
        }

        public string url { get; private set; }
        public bool isDone { get { return WebStandIn.Done(task, sentFrame, ref waited); } }
        public override bool keepWaiting { get { return !isDone; } }
        /// <summary>
        /// Progress is only 0 or 1 here; Unity reports values in between while the download runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { Read(); return failure; } }
        public byte[] bytes { get { Read(); return data; } }
        public string text { get { Read(); return System.Text.Encoding.UTF8.GetString(data); } }
        public AssetBundle assetBundle { get { Read(); return failure == null ? AssetBundle.LoadFromMemory(data) : null; } }

        void Read()
        {
            if (read || !isDone) return;
            read = true;
            if (task.IsFaulted || task.IsCanceled) { failure = task.Exception?.GetBaseException().Message ?? "Request timeout"; return; }
            HttpResponseMessage r = task.Result;
            if (!r.IsSuccessStatusCode) { failure = (int)r.StatusCode + " " + r.ReasonPhrase; return; }
            data = r.Content.ReadAsByteArrayAsync().Result;
        }

        /// <summary>
        /// Empty here; Unity's Dispose stops the request and frees it.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<(string field, byte[] data, string name, string type)> files = new List<(string, byte[], string, string)>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { files.Add((fieldName, contents, fileName, mimeType)); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }

        internal HttpContent Content()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields);
            var multi = new MultipartFormDataContent();
            foreach (var f in fields) multi.Add(new StringContent(f.Value), f.Key);
            // The MIME type given to AddBinaryData is not sent; Unity sets it as the content type
            // of that part.
            foreach (var f in files) multi.Add(new ByteArrayContent(f.data), f.field, f.name);
            return multi;
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes = new byte[0];
        public byte[] data { get { return bytes; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest request;
        public UnityWebRequestAsyncOperation() { }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly WWWForm form;
        Task<HttpResponseMessage> task;
        int sentFrame;
        bool waited, read;
        string failure;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        UnityWebRequest(string url, string method, WWWForm form) : this(url, method) { this.form = form; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }
        public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest(uri, "POST", formData ?? new WWWForm()); }

        public string url { get; set; }
        public string method { get; set; }
        /// <summary>
        /// Every request gets a download handler here, even one made with the plain constructor,
        /// which in Unity leaves downloadHandler null.
        /// </summary>
        DownloadHandler handler = new DownloadHandler();
        long code;
        public DownloadHandler downloadHandler { get { Read(); return handler; } set { handler = value; } }
        public long responseCode { get { Read(); return code; } }

        public AsyncOperation Send() { return SendWebRequest(); }
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (task != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            sentFrame = Engine.frameCount;
            task = WebStandIn.Send(method, url, form?.Content());
            return new Operation(this);
        }

        public bool isDone { get { return task != null && WebStandIn.Done(task, sentFrame, ref waited); } }
        public string error { get { Read(); return failure; } }

        void Read()
        {
            if (read || !isDone) return;
            read = true;
            if (task.IsFaulted || task.IsCanceled) { failure = task.Exception?.GetBaseException().Message ?? "Request timeout"; return; }
            HttpResponseMessage r = task.Result;
            code = (int)r.StatusCode;
            handler.bytes = r.Content.ReadAsByteArrayAsync().Result;
            if (!r.IsSuccessStatusCode) failure = "HTTP/1.1 " + code + " " + r.ReasonPhrase;
        }

        /// <summary>
        /// Empty here; Unity aborts a running request and frees its handlers.
        /// </summary>
        public void Dispose() { }

        class Operation : UnityWebRequestAsyncOperation
        {
            public Operation(UnityWebRequest r) { request = r; }
            public override bool isDone { get { return request.isDone; } }
            /// <summary>
            /// Progress is only 0 or 1, where Unity's moves through the range as data arrives.
            /// </summary>
            public override float progress { get { return request.isDone ? 1f : 0f; } }
        }
    }
}
