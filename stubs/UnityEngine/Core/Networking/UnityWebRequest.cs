// Stand-in for the Unity engine: UnityEngine.Networking (UnityWebRequest and handlers) over HttpClient, completed on the main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public abstract class CertificateHandler : IDisposable
    {
        protected internal virtual bool ValidateCertificate(byte[] certificateData) { return false; }
        public void Dispose() { }
    }

    public abstract class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
        public string contentType { get; set; }
        public float progress { get { return 1f; } }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public abstract class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        internal bool m_IsDone;
        protected DownloadHandler() { }
        public bool isDone { get { return m_IsDone; } }
        public byte[] data { get { return GetData(); } }
        public string text { get { return GetText(); } }
        public string error { get; internal set; }
        protected virtual byte[] GetData() { return m_Data; }
        protected virtual string GetText()
        {
            byte[] d = GetData();
            return d == null ? null : Encoding.UTF8.GetString(d);
        }
        protected virtual bool ReceiveData(byte[] data, int dataLength) { return true; }
        protected virtual void CompleteContent() { }
        protected virtual float GetProgress() { return m_IsDone ? 1f : 0f; }
        internal virtual void Receive(byte[] bytes, string url)
        {
            m_Data = bytes;
            if (bytes != null) ReceiveData(bytes, bytes.Length);
            m_IsDone = true;
            CompleteContent();
        }
        public virtual void Dispose() { }

        internal static T GetCheckedDownloader<T>(UnityWebRequest www) where T : DownloadHandler
        {
            if (www == null) throw new NullReferenceException("Cannot get content from a null UnityWebRequest object");
            if (!www.isDone) throw new InvalidOperationException("Cannot get content from an unfinished UnityWebRequest object");
            if (www.isNetworkError) throw new InvalidOperationException(www.error);
            return (T)www.downloadHandler;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer() { }
        public static string GetContent(UnityWebRequest www) { return GetCheckedDownloader<DownloadHandlerBuffer>(www).text; }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>
        /// The readable flag is stored but never applied to the texture, unlike Unity, where a
        /// handler built as non-readable gives a texture whose isReadable is false.
        /// </summary>
        readonly bool m_Readable = true;
        Texture2D m_Texture;
        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { m_Readable = readable; }
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    if (m_Data != null) m_Texture.LoadImage(m_Data);
                }
                return m_Texture;
            }
        }
        public static Texture2D GetContent(UnityWebRequest www) { return GetCheckedDownloader<DownloadHandlerTexture>(www).texture; }
    }

    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string m_Path;
        public bool removeFileOnAbort { get; set; }
        public DownloadHandlerFile(string path) { m_Path = path; }
        /// <summary>
        /// The append argument is ignored and Receive always overwrites the whole file, unlike
        /// Unity, which appends to an existing file when append is true.
        /// </summary>
        public DownloadHandlerFile(string path, bool append) { m_Path = path; }
        internal override void Receive(byte[] bytes, string url)
        {
            try
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(m_Path));
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                File.WriteAllBytes(m_Path, bytes ?? new byte[0]);
            }
            catch (Exception e) { error = e.Message; }
            m_IsDone = true;
        }
        protected override byte[] GetData() { throw new NotSupportedException("Raw data access is not supported"); }
        protected override string GetText() { throw new NotSupportedException("String access is not supported"); }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly string m_Url;
        readonly Hash128 m_Hash;
        readonly bool m_Cached;
        AssetBundle m_Bundle;
        /// <summary>
        /// The crc argument is ignored in every constructor here, so a nonzero CRC is never
        /// checked, unlike Unity, which fails the request when the downloaded bundle's CRC does not
        /// match.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) { m_Url = url; }
        public DownloadHandlerAssetBundle(string url, uint version, uint crc) { m_Url = url; m_Hash = new Hash128(0, 0, 0, version); m_Cached = true; }
        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { m_Url = url; m_Hash = hash; m_Cached = true; }
        public DownloadHandlerAssetBundle(string url, CachedAssetBundle cachedBundle, uint crc) { m_Url = url; m_Hash = cachedBundle.hash; m_Cached = true; }
        internal override void Receive(byte[] bytes, string url)
        {
            m_Data = bytes;
            if (m_Cached && bytes != null) Caching.Store(m_Url ?? url, m_Hash, bytes);
            m_Bundle = AssetBundle.FromBytes(bytes, Caching.BundleName(m_Url ?? url), m_Url ?? url);
            m_IsDone = true;
        }
        public AssetBundle assetBundle { get { return m_Bundle; } }
        public bool autoLoadAssetBundle { get; set; } = true;
        public static AssetBundle GetContent(UnityWebRequest www) { return GetCheckedDownloader<DownloadHandlerAssetBundle>(www).assetBundle; }
        protected override byte[] GetData() { throw new NotSupportedException("Raw data access is not supported for asset bundles"); }
        protected override string GetText() { throw new NotSupportedException("String access is not supported for asset bundles"); }
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly string m_Url;
        AudioClip m_Clip;
        public DownloadHandlerAudioClip(string url, int audioType) { m_Url = url; }
        public DownloadHandlerAudioClip(Uri uri, int audioType) { m_Url = uri.ToString(); }
        public AudioClip audioClip
        {
            get
            {
                // The downloaded bytes and the audioType are ignored, and the clip is always a new
                // mono clip of 44100 samples at 44100 Hz. Unity instead decodes the received data
                // into the clip.
                if (m_Clip == null) { m_Clip = AudioClip.Create(Path.GetFileNameWithoutExtension(m_Url ?? "clip"), 44100, 1, 44100, false); }
                return m_Clip;
            }
        }
        public bool streamAudio { get; set; }
        public bool compressed { get; set; }
        public static AudioClip GetContent(UnityWebRequest www) { return GetCheckedDownloader<DownloadHandlerAudioClip>(www).audioClip; }
    }

    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        public MultipartFormDataSection(string name, string data) { sectionName = name; sectionData = Encoding.UTF8.GetBytes(data ?? ""); }
        public MultipartFormDataSection(string data) : this(null, data) { }
        public MultipartFormDataSection(string name, byte[] data) { sectionName = name; sectionData = data; }
        public string sectionName { get; private set; }
        public byte[] sectionData { get; private set; }
        public string fileName { get { return null; } }
        public string contentType { get { return null; } }
    }

    public class MultipartFormFileSection : IMultipartFormSection
    {
        public MultipartFormFileSection(string name, byte[] data, string fileName, string contentType)
        {
            sectionName = name; sectionData = data; this.fileName = fileName; this.contentType = contentType ?? "application/octet-stream";
        }
        public MultipartFormFileSection(byte[] data) : this("file", data, "file.dat", null) { }
        public string sectionName { get; private set; }
        public byte[] sectionData { get; private set; }
        public string fileName { get; private set; }
        public string contentType { get; private set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbCREATE = "CREATE";
        public const string kHttpVerbDELETE = "DELETE";

        readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> m_ResponseHeaders;
        UnityWebRequestAsyncOperation m_Op;
        CancellationTokenSource m_Cancel;
        volatile bool m_IsDone;
        bool m_Sent;

        public UnityWebRequest() { method = kHttpVerbGET; }
        public UnityWebRequest(string url) : this() { this.url = url; }
        public UnityWebRequest(Uri uri) : this() { url = uri.ToString(); }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(Uri uri, string method) { url = uri.ToString(); this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }
        public UnityWebRequest(Uri uri, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
            : this(uri.ToString(), method, downloadHandler, uploadHandler) { }

        public string url { get; set; }
        public Uri uri { get { return new Uri(url); } set { url = value.ToString(); } }
        public string method { get; set; }
        public int timeout { get; set; }
        /// <summary>
        /// redirectLimit, chunkedTransfer and useHttpContinue are stored but never read when
        /// sending. Redirects follow the HttpClient's own automatic handling, unlike Unity, which
        /// honours redirectLimit.
        /// </summary>
        public int redirectLimit { get; set; } = 32;
        public bool chunkedTransfer { get; set; }
        public bool useHttpContinue { get; set; } = true;
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool disposeCertificateHandlerOnDispose { get; set; } = true;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        /// <summary>
        /// The certificate handler is kept but never consulted when a request is sent, unlike
        /// Unity, which calls ValidateCertificate during an HTTPS handshake.
        /// </summary>
        public CertificateHandler certificateHandler { get; set; }
        public bool isDone { get { return m_IsDone; } }
        public bool isModifiable { get { return !m_Sent; } }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        /// <summary>
        /// While a request is in flight, progress is fixed at 0.5, unlike Unity, which reports the
        /// fraction of bytes transferred so far.
        /// </summary>
        public float downloadProgress { get { return m_IsDone ? 1f : (m_Sent ? 0.5f : -1f); } }
        public float uploadProgress { get { return m_IsDone ? 1f : (m_Sent ? 0.5f : -1f); } }
        public ulong downloadedBytes { get; private set; }
        public ulong uploadedBytes { get; private set; }

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            if (value == null) throw new ArgumentException("Cannot set a Request header with a null");
            m_RequestHeaders[name] = value;
        }
        public string GetRequestHeader(string name) { string v; return m_RequestHeaders.TryGetValue(name, out v) ? v : null; }
        public string GetResponseHeader(string name)
        {
            if (m_ResponseHeaders == null) return null;
            string v;
            return m_ResponseHeaders.TryGetValue(name, out v) ? v : null;
        }
        public Dictionary<string, string> GetResponseHeaders() { return m_ResponseHeaders; }

        [Obsolete("use SendWebRequest")]
        public AsyncOperation Send() { return SendWebRequest(); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            m_Sent = true;
            m_Op = new UnityWebRequestAsyncOperation();
            m_Op.webRequest = this;
            m_Cancel = new CancellationTokenSource();
            if (timeout > 0) m_Cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            string reqUrl = url;
            string reqMethod = string.IsNullOrEmpty(method) ? kHttpVerbGET : method;
            byte[] body = uploadHandler != null ? uploadHandler.data : null;
            string contentType = uploadHandler != null ? uploadHandler.contentType : null;
            Dictionary<string, string> headers = new Dictionary<string, string>(m_RequestHeaders, StringComparer.OrdinalIgnoreCase);
            CancellationToken token = m_Cancel.Token;
            Task.Run(async () =>
            {
                HttpOutcome o = await HttpTransport.Send(reqUrl, reqMethod, headers, body, contentType, token);
                Engine.RunOnMainThread(() => Complete(o));
            });
            return m_Op;
        }

        void Complete(HttpOutcome o)
        {
            if (m_IsDone) return;
            responseCode = o.status;
            m_ResponseHeaders = o.headers;
            downloadedBytes = o.body != null ? (ulong)o.body.Length : 0;
            uploadedBytes = uploadHandler != null && uploadHandler.data != null ? (ulong)uploadHandler.data.Length : 0;
            if (o.networkError != null)
            {
                error = o.networkError;
                result = Result.ConnectionError;
            }
            else
            {
                bool failed = o.status >= 400;
                if (downloadHandler != null && method != kHttpVerbHEAD && !(failed && downloadHandler is DownloadHandlerAssetBundle))
                    downloadHandler.Receive(o.body, url);
                if (o.status >= 400)
                {
                    error = "HTTP/1.1 " + o.status + " " + o.reason;
                    result = Result.ProtocolError;
                }
                else if (downloadHandler != null && downloadHandler.error != null)
                {
                    error = downloadHandler.error;
                    result = Result.DataProcessingError;
                }
                else result = Result.Success;
            }
            m_IsDone = true;
            m_Op.SetDone();
        }

        public void Abort()
        {
            if (m_IsDone) return;
            if (m_Cancel != null) m_Cancel.Cancel();
            error = "Request aborted";
            result = Result.ConnectionError;
            m_IsDone = true;
            if (m_Op != null) m_Op.SetDone();
        }

        public void Dispose()
        {
            if (!m_IsDone && m_Cancel != null) m_Cancel.Cancel();
            // Only the download handler is disposed here. disposeUploadHandlerOnDispose and
            // disposeCertificateHandlerOnDispose are ignored, unlike Unity, which also disposes
            // those handlers when their flags are true.
            if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
        }

        // ---- factories ----
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Get(Uri uri) { return Get(uri.ToString()); }
        public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE); }
        public static UnityWebRequest Delete(Uri uri) { return Delete(uri.ToString()); }
        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, kHttpVerbHEAD); }
        public static UnityWebRequest Head(Uri uri) { return Head(uri.ToString()); }
        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            UploadHandlerRaw up = new UploadHandlerRaw(bodyData);
            up.contentType = "application/octet-stream";
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), up);
        }
        public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? "")); }
        public static UnityWebRequest Put(Uri uri, byte[] bodyData) { return Put(uri.ToString(), bodyData); }
        public static UnityWebRequest Put(Uri uri, string bodyData) { return Put(uri.ToString(), bodyData); }
        public static UnityWebRequest Post(string uri, string postData)
        {
            UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (!string.IsNullOrEmpty(postData))
            {
                UploadHandlerRaw up = new UploadHandlerRaw(Encoding.UTF8.GetBytes(WWWTranscoder.URLEncode(postData)));
                up.contentType = "application/x-www-form-urlencoded";
                r.uploadHandler = up;
            }
            return r;
        }
        public static UnityWebRequest Post(Uri uri, string postData) { return Post(uri.ToString(), postData); }
        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            UploadHandlerRaw up = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? ""));
            up.contentType = contentType;
            r.uploadHandler = up;
            return r;
        }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (formData != null)
            {
                byte[] data = formData.data;
                if (data.Length > 0)
                {
                    UploadHandlerRaw up = new UploadHandlerRaw(data);
                    r.uploadHandler = up;
                    foreach (var kv in formData.headers)
                    {
                        if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) up.contentType = kv.Value;
                        else r.SetRequestHeader(kv.Key, kv.Value);
                    }
                }
            }
            return r;
        }
        public static UnityWebRequest Post(Uri uri, WWWForm formData) { return Post(uri.ToString(), formData); }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            WWWForm f = new WWWForm();
            if (formFields != null) foreach (var kv in formFields) f.AddField(kv.Key, kv.Value);
            return Post(uri, f);
        }
        public static UnityWebRequest Post(Uri uri, Dictionary<string, string> formFields) { return Post(uri.ToString(), formFields); }
        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            WWWForm f = new WWWForm();
            foreach (IMultipartFormSection s in multipartFormSections)
            {
                if (s.fileName != null) f.AddBinaryData(s.sectionName, s.sectionData, s.fileName, s.contentType);
                else f.AddField(s.sectionName, Encoding.UTF8.GetString(s.sectionData ?? new byte[0]));
            }
            return Post(uri, f);
        }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s == "") return "";
            if (e == null) return null;
            return WWWTranscoder.URLEncode(s, e);
        }
        public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
        public static string UnEscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s.IndexOf('%') == -1 && s.IndexOf('+') == -1) return s;
            return WWWTranscoder.URLDecode(s, e);
        }
        public static byte[] SerializeSimpleForm(Dictionary<string, string> formFields)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var kv in formFields)
            {
                if (sb.Length > 0) sb.Append('&');
                sb.Append(WWWTranscoder.DataEncode(kv.Key)).Append('=').Append(WWWTranscoder.DataEncode(kv.Value));
            }
            return Encoding.UTF8.GetBytes(sb.ToString());
        }
        public static byte[] GenerateBoundary() { return Encoding.ASCII.GetBytes(Guid.NewGuid().ToString("N").Substring(0, 20)); }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return GetTexture(uri, false); }
        public static UnityWebRequest GetTexture(Uri uri) { return GetTexture(uri.ToString(), false); }
        public static UnityWebRequest GetTexture(string uri, bool nonReadable)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(!nonReadable), null);
        }
        public static UnityWebRequest GetTexture(Uri uri, bool nonReadable) { return GetTexture(uri.ToString(), nonReadable); }
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) { return GetAssetBundle(uri, 0u); }
        public static UnityWebRequest GetAssetBundle(Uri uri) { return GetAssetBundle(uri.ToString(), 0u); }
        public static UnityWebRequest GetAssetBundle(string uri, uint crc)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null);
        }
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
        {
            return CachedOrDownload(uri, new Hash128(0, 0, 0, version), new DownloadHandlerAssetBundle(uri, version, crc));
        }
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            return CachedOrDownload(uri, hash, new DownloadHandlerAssetBundle(uri, hash, crc));
        }
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash) { return GetAssetBundle(uri, hash, 0u); }
        public static UnityWebRequest GetAssetBundle(string uri, CachedAssetBundle cachedAssetBundle, uint crc)
        {
            return CachedOrDownload(uri, cachedAssetBundle.hash, new DownloadHandlerAssetBundle(uri, cachedAssetBundle, crc));
        }
        static UnityWebRequest CachedOrDownload(string uri, Hash128 hash, DownloadHandlerAssetBundle handler)
        {
            string file = Caching.CachedFile(uri, hash);
            string target = file != null ? "file://" + file : uri;
            return new UnityWebRequest(target, UnityWebRequest.kHttpVerbGET, handler, null);
        }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, int audioType)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null);
        }
    }
}

namespace UnityEngine.StandIn
{
    internal sealed class HttpOutcome
    {
        public long status;
        public string reason = "";
        public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] body;
        public string networkError;
    }

    // The HTTP transport under UnityWebRequest and WWW. Only this machine is dialled unless the player allows more.
    public static class HttpTransport
    {
        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = true, UseCookies = false })
        {
            Timeout = System.Threading.Timeout.InfiniteTimeSpan
        };

        public static bool AllowRemoteHosts { get; set; }

        static bool IsLocal(Uri u)
        {
            if (u.IsLoopback) return true;
            IPAddress ip;
            if (IPAddress.TryParse(u.Host, out ip)) return IPAddress.IsLoopback(ip);
            return string.Equals(u.Host, "localhost", StringComparison.OrdinalIgnoreCase);
        }

        internal static async Task<HttpOutcome> Send(string url, string method, Dictionary<string, string> headers, byte[] body, string contentType, CancellationToken token)
        {
            HttpOutcome o = new HttpOutcome();
            Uri uri;
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                o.networkError = "Cannot resolve destination host";
                return o;
            }
            if (uri.IsFile)
            {
                try
                {
                    o.body = File.ReadAllBytes(uri.LocalPath);
                    o.status = 0;
                }
                catch (Exception)
                {
                    o.networkError = "Cannot connect to destination host";
                }
                return o;
            }
            // Unless AllowRemoteHosts is set, any host that is not loopback ends as a
            // ConnectionError with a logged warning, unlike Unity, which dials any reachable host.
            if (!AllowRemoteHosts && !IsLocal(uri))
            {
                Debug.LogWarning("[net] refused to dial " + uri.Host + " (only 127.0.0.1 is dialled): " + url);
                o.networkError = "Cannot resolve destination host";
                return o;
            }
            try
            {
                using (HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method), uri))
                {
                    if (body != null && method != "GET" && method != "HEAD")
                    {
                        req.Content = new ByteArrayContent(body);
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", string.IsNullOrEmpty(contentType) ? "application/octet-stream" : contentType);
                    }
                    foreach (var kv in headers)
                    {
                        if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase) || string.Equals(kv.Key, "Content-Length", StringComparison.OrdinalIgnoreCase))
                        {
                            if (req.Content == null && string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase) && body != null && method != "GET" && method != "HEAD")
                                req.Content = new ByteArrayContent(body);
                            if (req.Content != null && string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                            {
                                req.Content.Headers.Remove("Content-Type");
                                req.Content.Headers.TryAddWithoutValidation("Content-Type", kv.Value);
                            }
                            continue;
                        }
                        if (!req.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && req.Content != null)
                            req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    }
                    using (HttpResponseMessage resp = await s_Client.SendAsync(req, token).ConfigureAwait(false))
                    {
                        o.status = (long)resp.StatusCode;
                        o.reason = resp.ReasonPhrase ?? "";
                        foreach (var h in resp.Headers) o.headers[h.Key] = string.Join(", ", h.Value);
                        foreach (var h in resp.Content.Headers) o.headers[h.Key] = string.Join(", ", h.Value);
                        o.body = await resp.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                o.networkError = "Request timeout";
            }
            catch (HttpRequestException e)
            {
                o.networkError = e.InnerException is System.Net.Sockets.SocketException ? "Cannot connect to destination host" : "Generic/unknown HTTP error";
            }
            catch (Exception e)
            {
                o.networkError = e.Message;
            }
            return o;
        }
    }
}
