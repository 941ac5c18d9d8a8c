// Plain stand-in for part of the Unity engine: WWW, a real HTTP request through HttpClient (which follows http_proxy).
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<string> task;
        public WWW(string url) { task = Task.Run(() => Get(url)); }
        static async Task<string> Get(string url)
        {
            try
            {
                using var resp = await client.GetAsync(url);
                // Only the status is kept and the body is dropped, unlike Unity's WWW, whose text
                // and bytes hold the response.
                return resp.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e) { return e.GetBaseException().Message; }
        }
        public bool isDone => task.IsCompleted;
        public override bool keepWaiting => !isDone;
        public string error => isDone ? task.Result : null;
        public void Dispose() { }
    }
}
