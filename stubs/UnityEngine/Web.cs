// Plain stand-in for part of the Unity engine: WWW and UnityEngine.Networking.UnityWebRequest, real HTTP requests through HttpClient (which follows http_proxy).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal static class Http
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        internal static Task<(long code, byte[] body, string error)> Send(string method, string url, byte[] data, string contentType)
        {
            async Task<(long, byte[], string)> Run()
            {
                try
                {
                    var req = new HttpRequestMessage(new HttpMethod(method), url);
                    if (data != null) { req.Content = new ByteArrayContent(data); req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded"); }
                    using var resp = await client.SendAsync(req);
                    var body = await resp.Content.ReadAsByteArrayAsync();
                    return ((long)resp.StatusCode, body, resp.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase);
                }
                catch (Exception e) { return (0, new byte[0], e.GetBaseException().Message); }
            }
            return Task.Run(Run);
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<(long code, byte[] body, string error)> task;
        public string url { get; }
        public WWW(string url) { this.url = url; task = Http.Send("GET", url, null, null); }
        public WWW(string url, byte[] postData) { this.url = url; task = Http.Send("POST", url, postData, null); }
        public bool isDone => task.IsCompleted;
        public override bool keepWaiting => !isDone;
        public string error => isDone ? task.Result.error : null;
        public byte[] bytes => isDone ? task.Result.body : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public float progress => isDone ? 1 : 0;
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] bytes_ = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes_);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }
    public class UploadHandler : IDisposable { internal byte[] payload; public void Dispose() { } }

    public class UnityWebRequestAsyncOperation : AsyncOperation { public UnityWebRequest webRequest { get; internal set; } }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandlerBuffer();
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public Result result { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        readonly System.Collections.Generic.Dictionary<string, string> headers = new System.Collections.Generic.Dictionary<string, string>();
        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            headers.TryGetValue("Content-Type", out var ct);
            Http.Send(method, url, uploadHandler?.payload, ct).ContinueWith(t =>
            {
                var (code, body, err) = t.Result;
                responseCode = code; error = err; downloadHandler.bytes_ = body; downloadHandler.isDone = true;
                result = err == null ? Result.Success : code == 0 ? Result.ConnectionError : Result.ProtocolError;
                isDone = true; op.progress = 1; op.done = true;
            });
            return op;
        }
        public void Dispose() { }
    }
}
