// Stand-in for Unity's UnityEngine.WWW and UnityEngine.Networking (UnityWebRequest and its handlers) over HttpClient and file reads (headless).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityStandIn
{
    /// <summary>One finished fetch: what a request hands back to WWW or UnityWebRequest.</summary>
    internal sealed class WebReply
    {
        public long code;
        public byte[] body = new byte[0];
        public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string error;
        public UnityWebRequest.Result result = UnityWebRequest.Result.Success;
    }

    /// <summary>
    /// Runs fetches: http(s) on HttpClient in the background; file:// at once, by reading the file,
    /// so that local loads take the same frames on every run.
    /// </summary>
    internal static class WebFetch
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        static int s_pending;

        /// <summary>Network fetches still running; while there are any, frames keep pace with real time (Engine.RunFrame).</summary>
        internal static int Pending { get { return Volatile.Read(ref s_pending); } }

        /// <summary>s_receiving, when given, gets the body as it arrives (written under its lock).</summary>
        public static Task<WebReply> Start(string s_method, string s_url, byte[] s_body, string s_contentType, int s_timeoutSec, CancellationToken s_cancel, MemoryStream s_receiving = null)
        {
            if (s_url != null && s_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return Task.FromResult(ReadFile(s_method, s_url));
            Interlocked.Increment(ref s_pending);
            return Task.Run(() => Fetch(s_method, s_url, s_body, s_contentType, s_timeoutSec, s_cancel, s_receiving ?? new MemoryStream()))
                .ContinueWith(t => { Interlocked.Decrement(ref s_pending); return t.Result; });
        }

        /// <summary>The path of a file:// URL, %-escapes decoded.</summary>
        internal static string FilePath(string s_url)
        {
            return Uri.UnescapeDataString(s_url.Substring("file://".Length));
        }

        static WebReply ReadFile(string s_method, string s_url)
        {
            WebReply t_reply = new WebReply();
            string t_path = FilePath(s_url);
            try
            {
                byte[] t_bytes = File.ReadAllBytes(t_path);
                t_reply.code = 200;
                t_reply.headers["Content-Length"] = t_bytes.Length.ToString();
                if (s_method != "HEAD") t_reply.body = t_bytes;
            }
            catch (Exception e)
            {
                t_reply.result = UnityWebRequest.Result.ConnectionError;
                t_reply.error = "Cannot read file: " + t_path + " (" + e.Message + ")";
            }
            return t_reply;
        }

        static async Task<WebReply> Fetch(string s_method, string s_url, byte[] s_body, string s_contentType, int s_timeoutSec, CancellationToken s_cancel, MemoryStream s_receiving)
        {
            WebReply t_reply = new WebReply();
            using (CancellationTokenSource t_cts = CancellationTokenSource.CreateLinkedTokenSource(s_cancel))
            {
                if (s_timeoutSec > 0) t_cts.CancelAfter(TimeSpan.FromSeconds(s_timeoutSec));
                try
                {
                    HttpRequestMessage t_req = new HttpRequestMessage(new HttpMethod(s_method), s_url);
                    if (s_body != null)
                    {
                        t_req.Content = new ByteArrayContent(s_body);
                        if (!string.IsNullOrEmpty(s_contentType)) t_req.Content.Headers.TryAddWithoutValidation("Content-Type", s_contentType);
                    }
                    using (HttpResponseMessage t_res = await client.SendAsync(t_req, HttpCompletionOption.ResponseHeadersRead, t_cts.Token))
                    {
                        t_reply.code = (long)t_res.StatusCode;
                        foreach (var h in t_res.Headers) t_reply.headers[h.Key] = string.Join(", ", h.Value);
                        foreach (var h in t_res.Content.Headers) t_reply.headers[h.Key] = string.Join(", ", h.Value);
                        using (Stream t_in = await t_res.Content.ReadAsStreamAsync(t_cts.Token))
                        {
                            byte[] t_chunk = new byte[16384];
                            int t_len;
                            while ((t_len = await t_in.ReadAsync(t_chunk, 0, t_chunk.Length, t_cts.Token)) > 0)
                                lock (s_receiving) s_receiving.Write(t_chunk, 0, t_len);
                            lock (s_receiving) t_reply.body = s_receiving.ToArray();
                        }
                        if (t_reply.code >= 400)
                        {
                            t_reply.result = UnityWebRequest.Result.ProtocolError;
                            t_reply.error = "HTTP/1.1 " + t_reply.code + " " + t_res.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    t_reply.result = UnityWebRequest.Result.ConnectionError;
                    t_reply.error = s_cancel.IsCancellationRequested ? "Request aborted" : (t_cts.IsCancellationRequested ? "Request timeout" : "Cannot connect to destination host (" + e.Message + ")");
                }
            }
            return t_reply;
        }
    }
}

namespace UnityEngine
{
    /// <summary>The legacy downloader: a yield instruction that waits until the fetch is done.</summary>
    public class WWW : CustomYieldInstruction
    {
        readonly string crntUrl;
        readonly Task<UnityStandIn.WebReply> fetch;

        public WWW(string url)
        {
            crntUrl = url;
            fetch = UnityStandIn.WebFetch.Start("GET", url, null, null, 0, CancellationToken.None);
        }

        public string url { get { return crntUrl; } }
        public bool isDone { get { return fetch.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }

        /// <summary>The body (an empty array until done or when nothing came back).</summary>
        public byte[] bytes { get { return isDone ? fetch.Result.body : new byte[0]; } }

        /// <summary>A new texture of the body's image, sized by Texture2D.LoadImage.</summary>
        public Texture2D texture { get { Texture2D t_tex = new Texture2D(2, 2); t_tex.LoadImage(bytes); return t_tex; } }

        /// <summary>null when the fetch succeeded, else what went wrong.</summary>
        public string error { get { return isDone ? fetch.Result.error : null; } }

        /// <summary>A clip of the body: real samples for a WAV, a nominal length for mp3/ogg.</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            string t_path = crntUrl.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? UnityStandIn.WebFetch.FilePath(crntUrl) : new Uri(crntUrl).AbsolutePath;
            string t_name = Path.GetFileNameWithoutExtension(t_path);
            return AudioClip.FromBytes(t_name, bytes);
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbPOST = "POST";

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        UnityStandIn.WebReply reply;
        UnityWebRequestAsyncOperation operation;
        volatile bool finished;

        public string url { get; set; }
        public string method { get; set; } = "GET";
        /// <summary>Seconds before the request fails; 0 waits for ever.</summary>
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Head(string uri)
        {
            return new UnityWebRequest(uri) { method = "HEAD" };
        }

        /// <summary>A multipart/form-data POST of the sections.</summary>
        public static UnityWebRequest Post(Uri uri, List<IMultipartFormSection> multipartFormSections)
        {
            MultipartFormDataContent t_form = new MultipartFormDataContent();
            foreach (IMultipartFormSection t_sec in multipartFormSections)
            {
                ByteArrayContent t_part = new ByteArrayContent(t_sec.sectionData ?? new byte[0]);
                if (!string.IsNullOrEmpty(t_sec.contentType)) t_part.Headers.TryAddWithoutValidation("Content-Type", t_sec.contentType);
                if (t_sec.fileName != null) t_form.Add(t_part, t_sec.sectionName, t_sec.fileName);
                else t_form.Add(t_part, t_sec.sectionName);
            }
            UploadHandlerRaw t_upload = new UploadHandlerRaw(t_form.ReadAsByteArrayAsync().Result);
            t_upload.contentType = t_form.Headers.ContentType.ToString();
            return new UnityWebRequest(uri.AbsoluteUri) { method = kHttpVerbPOST, uploadHandler = t_upload, downloadHandler = new DownloadHandlerBuffer() };
        }

        public bool isDone { get { return finished; } }
        public Result result { get { return finished ? reply.result : Result.InProgress; } }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        public ulong downloadedBytes { get { return finished ? (ulong)reply.body.Length : 0UL; } }

        public string GetResponseHeader(string name)
        {
            string t_value;
            return finished && reply.headers.TryGetValue(name, out t_value) ? t_value : null;
        }

        /// <summary>Starts the request in the background; the operation's isDone turns true when it ends.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            byte[] t_body = uploadHandler != null ? uploadHandler.data : null;
            string t_type = uploadHandler != null ? uploadHandler.contentType : null;
            if (downloadHandler != null) downloadHandler.m_receiving = new MemoryStream();
            Task<UnityStandIn.WebReply> t_fetch = UnityStandIn.WebFetch.Start(method, url, t_body, t_type, timeout, cancel.Token, downloadHandler?.m_receiving);
            if (t_fetch.IsCompleted) Finish(t_fetch.Result);
            else t_fetch.ContinueWith(t => Finish(t.Result));
            return operation;
        }

        void Finish(UnityStandIn.WebReply s_reply)
        {
            if (finished) return;
            reply = s_reply;
            if (downloadHandler != null) downloadHandler.data = reply.body;
            finished = true;
            operation.isDone = true;
        }

        /// <summary>Cancels a running request (it ends as a ConnectionError); a finished one is left as it is.</summary>
        public void Abort()
        {
            if (!finished && operation != null) cancel.Cancel();
        }

        public void Dispose()
        {
            Abort();
        }
    }

    public class DownloadHandler
    {
        byte[] m_data;
        internal MemoryStream m_receiving;

        /// <summary>The body received: while the request runs, a copy of what has arrived so far (so callers can show progress).</summary>
        public byte[] data
        {
            get
            {
                if (m_data != null || m_receiving == null) return m_data;
                lock (m_receiving) return m_receiving.ToArray();
            }
            internal set { m_data = value; }
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    public class MultipartFormFileSection : IMultipartFormSection
    {
        public string sectionName { get; private set; }
        public byte[] sectionData { get; private set; }
        public string fileName { get; private set; }
        public string contentType { get; private set; }

        /// <summary>A file part; a null content type is sent as application/octet-stream, as in Unity.</summary>
        public MultipartFormFileSection(string name, byte[] data, string fileName, string contentType)
        {
            sectionName = name;
            sectionData = data;
            this.fileName = fileName;
            this.contentType = contentType ?? "application/octet-stream";
        }
    }
}
