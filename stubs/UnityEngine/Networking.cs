// Stand-in for Unity's engine (UnityEngine.Networking and WWW): web requests over .NET's HttpClient,
// which takes its proxy from the http_proxy setting, so that the code's fixed web hosts reach the
// stand-in web server. A request runs on a task; it completes in the frame loop once the response
// is in. file:// addresses and plain paths read the file. An asset bundle request gives a bundle
// named after the address's last part; with a hash it goes through the bundle cache (Caching).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string text => m_Data == null ? null : System.Text.Encoding.UTF8.GetString(m_Data);
        internal virtual void Receive(UnityWebRequest request, byte[] bytes) { m_Data = bytes; }
        /// <summary>
        /// Empty in this stub, while Unity frees the handler's native memory here.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly string m_BundleName;
        internal readonly Hash128? m_Hash;
        /// <summary>
        /// The crc given to GetAssetBundle never reaches the handler, so no CRC check is made,
        /// unlike Unity, which fails a download whose CRC does not match.
        /// </summary>
        internal DownloadHandlerAssetBundle(string url, Hash128? hash) { m_BundleName = Caching.BundleName(url); m_Hash = hash; }

        bool m_Received, m_Opened;
        AssetBundle m_Bundle;

        /// <summary>The bundle is opened when it is first asked for; null when the download failed.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (m_Received && !m_Opened) { m_Opened = true; m_Bundle = AssetBundle.Open(m_BundleName, m_Data); }
                return m_Bundle;
            }
        }

        internal override void Receive(UnityWebRequest request, byte[] bytes)
        {
            base.Receive(request, bytes);
            if (request.isNetworkError || request.isHttpError) return;
            if (m_Hash.HasValue && !request.m_FromCache) Caching.Store(m_BundleName, m_Hash.Value, bytes);
            m_Received = true;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest m_Request;
        internal override void Poll()
        {
            if (m_Request.Finish()) Complete();
        }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        Task<(long code, string reason, Dictionary<string, string> headers, byte[] body)> m_Task;
        Dictionary<string, string> m_Headers;
        UnityWebRequestAsyncOperation m_Operation;
        internal bool m_FromCache;
        bool m_Done;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public bool isDone => Finish();
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public string error { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, "HEAD");
        public static UnityWebRequest GetAssetBundle(string uri)
            => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAssetBundle(uri, null) };
        /// <summary>Takes the bundle from the cache when that version is there; otherwise downloads
        /// it and keeps it in the cache.</summary>
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
            => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAssetBundle(uri, hash) };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call returns the same operation here, unlike Unity, which throws because
            // the request was already sent.
            if (m_Operation != null) return m_Operation;
            m_Operation = new UnityWebRequestAsyncOperation { m_Request = this };
            string cached = null;
            if (downloadHandler is DownloadHandlerAssetBundle dab && dab.m_Hash.HasValue && Caching.IsVersionCached(url, dab.m_Hash.Value))
                cached = Caching.FilePath(Caching.BundleName(url), dab.m_Hash.Value);
            m_FromCache = cached != null;
            m_Task = m_FromCache ? Task.FromResult(FileResponse(cached)) : Fetch(url, method, timeout);
            StandIn.AddPending(m_Operation);
            return m_Operation;
        }

        /// <summary>Takes the response once it is in; true when the request is done.</summary>
        internal bool Finish()
        {
            if (m_Done) return true;
            if (m_Task == null || !m_Task.IsCompleted) return false;
            m_Done = true;
            if (m_Task.IsFaulted || m_Task.IsCanceled)
            {
                isNetworkError = true;
                var e = m_Task.Exception?.GetBaseException();
                error = m_Task.IsCanceled || e is TaskCanceledException || e is TimeoutException ? "Request timeout"
                      : m_Task.Exception?.InnerException is HttpRequestException he && he.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host"
                      : "Cannot connect to destination host";
                m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                downloadHandler?.Receive(this, new byte[0]);
                return true;
            }
            var r = m_Task.Result;
            responseCode = r.code;
            m_Headers = r.headers;
            if (isHttpError) error = $"HTTP/1.1 {r.code} {r.reason}";
            downloadHandler?.Receive(this, r.body);
            return true;
        }

        public string GetResponseHeader(string name) => m_Headers != null && m_Headers.TryGetValue(name, out var v) ? v : null;

        public void Dispose() => downloadHandler?.Dispose();

        static (long, string, Dictionary<string, string>, byte[]) FileResponse(string path)
        {
            var body = File.ReadAllBytes(path);
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["Content-Length"] = body.Length.ToString() };
            return (200L, "OK", headers, body);
        }

        static async Task<(long, string, Dictionary<string, string>, byte[])> Fetch(string url, string method, int timeout)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || Path.IsPathRooted(url))
            {
                string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
                return await Task.Run(() => FileResponse(path));
            }
            using var cts = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            using var request = new HttpRequestMessage(new HttpMethod(method), url);
            using var response = await s_Client.SendAsync(request, cts.Token);
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var h in response.Headers.Concat(response.Content.Headers)) headers[h.Key] = string.Join(", ", h.Value);
            var body = await response.Content.ReadAsByteArrayAsync(cts.Token);
            return ((long)response.StatusCode, response.ReasonPhrase, headers, body);
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    /// <summary>A GET request, started when it is made.</summary>
    public class WWW : IDisposable
    {
        readonly UnityWebRequest m_Request;
        readonly UnityWebRequestAsyncOperation m_Operation;

        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Operation = m_Request.SendWebRequest();
        }

        public bool isDone => m_Operation.isDone;
        public byte[] bytes => isDone ? m_Request.downloadHandler.data ?? new byte[0] : new byte[0];
        public void Dispose() => m_Request.Dispose();
    }
}
