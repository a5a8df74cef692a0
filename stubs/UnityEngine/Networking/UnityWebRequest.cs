// Stand-in for UnityEngine.Networking (Unity engine): UnityWebRequest GETs, http(s) through HttpClient polled each frame,
// file URLs and absolute paths read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public sealed class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation { }

    public sealed class UnityWebRequest
    {
        /// <summary>
        /// HttpClient here gives up after 30 seconds with a "Request timeout" error, while Unity's
        /// UnityWebRequest has a timeout of 0 by default and waits without limit.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private static readonly List<UnityWebRequest> _pending = new List<UnityWebRequest>();
        private string _url;
        private Task<(byte[] data, string error)> _task;
        private UnityWebRequestAsyncOperation _operation;
        private bool _done;

        public DownloadHandler downloadHandler { get; private set; } = new DownloadHandler();

        public string error { get; private set; }

        public bool isDone { get { Poll(); return _done; } }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { _url = uri }; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            _operation = new UnityWebRequestAsyncOperation();
            _task = Fetch(_url);
            _pending.Add(this);
            Engine.UpdateTick -= PollAll;
            Engine.UpdateTick += PollAll;
            Poll();
            return _operation;
        }

        private static void PollAll()
        {
            foreach (var request in _pending.ToList()) request.Poll();
        }

        // Takes the answer on the main thread once the download has ended.
        private void Poll()
        {
            if (_done || _task == null || !_task.IsCompleted) return;
            var answer = _task.Result;
            downloadHandler.data = answer.data ?? new byte[0];
            error = answer.error;
            _done = true;
            _pending.Remove(this);
            _operation.Complete();
        }

        private static Task<(byte[], string)> Fetch(string url)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.IsFile)
            {
                try
                {
                    // A file URL is read whole and at once inside SendWebRequest, so the request
                    // is already done when SendWebRequest returns, whereas Unity reads it in the
                    // background and finishes it on a later frame.
                    return Task.FromResult((File.ReadAllBytes(uri.LocalPath), (string)null));
                }
                catch (Exception)
                {
                    return Task.FromResult(((byte[])null, "Cannot connect to destination host"));
                }
            }
            if (uri == null || (uri.Scheme != "http" && uri.Scheme != "https"))
                return Task.FromResult(((byte[])null, "Unsupported Protocol"));
            return Download(uri);
        }

        private static async Task<(byte[], string)> Download(Uri uri)
        {
            try
            {
                using (var response = await _client.GetAsync(uri))
                {
                    var data = await response.Content.ReadAsByteArrayAsync();
                    var code = (int)response.StatusCode;
                    return (data, code >= 400 ? "HTTP/1.1 " + code + " " + response.ReasonPhrase : null);
                }
            }
            catch (Exception e)
            {
                var failure = e is TaskCanceledException ? "Request timeout"
                    : (e as HttpRequestException)?.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host"
                    : "Cannot connect to destination host";
                return (null, failure);
            }
        }
    }
}
