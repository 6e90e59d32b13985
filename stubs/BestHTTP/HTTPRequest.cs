// Stand-in for BestHTTP (Pro) core: HTTPRequest/HTTPResponse over HttpClient (file addresses read from the file), with callbacks delivered on the engine's main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods : byte
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch,
        Merge,
        Options,
    }

    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut,
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public static class HTTPManager
    {
        static byte maxConnectionPerServer = 4;
        static readonly Dictionary<string, SemaphoreSlim> perServer = new Dictionary<string, SemaphoreSlim>();
        static readonly Dictionary<double, HttpClient> clients = new Dictionary<double, HttpClient>();

        public static byte MaxConnectionPerServer
        {
            get { return maxConnectionPerServer; }
            set
            {
                if (value == 0) throw new ArgumentOutOfRangeException("MaxConnectionPerServer");
                lock (perServer)
                {
                    maxConnectionPerServer = value;
                    perServer.Clear();
                }
            }
        }

        public static TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);
        public static TimeSpan RequestTimeout = TimeSpan.FromSeconds(60);
        /// <summary>
        /// Nothing in this stub reads IsCachingDisabled and no response is ever stored, so caching
        /// is off whatever this is set to; in the library this switch turns its response cache on
        /// or off.
        /// </summary>
        public static bool IsCachingDisabled = true;

        internal static SemaphoreSlim ServerSlots(Uri uri)
        {
            string key = uri.Scheme + "://" + uri.Host + ":" + uri.Port;
            lock (perServer)
            {
                SemaphoreSlim s;
                if (!perServer.TryGetValue(key, out s))
                {
                    s = new SemaphoreSlim(maxConnectionPerServer, maxConnectionPerServer);
                    perServer[key] = s;
                }
                return s;
            }
        }

        internal static HttpClient Client(TimeSpan connectTimeout)
        {
            lock (clients)
            {
                HttpClient c;
                if (!clients.TryGetValue(connectTimeout.TotalMilliseconds, out c))
                {
                    SocketsHttpHandler handler = new SocketsHttpHandler();
                    handler.ConnectTimeout = connectTimeout;
                    handler.AllowAutoRedirect = true;
                    handler.UseCookies = false;
                    c = new HttpClient(handler);
                    c.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
                    clients[connectTimeout.TotalMilliseconds] = c;
                }
                return c;
            }
        }
    }

    // Hands work to the engine's main thread (the engine runs queued actions once a frame).
    internal static class MainThread
    {
        public static void Post(Action action)
        {
            UnityEngine.StandIn.Engine.RunOnMainThread(action);
        }
    }

    public class HTTPResponse
    {
        public int VersionMajor { get; internal set; }
        public int VersionMinor { get; internal set; }
        public int StatusCode { get; internal set; }
        public string Message { get; internal set; }
        public byte[] Data { get; internal set; }
        public Dictionary<string, List<string>> Headers { get; internal set; }
        /// <summary>
        /// Always false here because this stub keeps no cache, unlike the library, which can answer
        /// a request from its cache and then reports true.
        /// </summary>
        public bool IsFromCache { get { return false; } }

        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }

        string dataAsText;
        Texture2D texture;

        public string DataAsText
        {
            get
            {
                if (Data == null) return string.Empty;
                if (dataAsText == null) dataAsText = Encoding.UTF8.GetString(Data);
                return dataAsText;
            }
        }

        public Texture2D DataAsTexture2D
        {
            get
            {
                if (Data == null) return null;
                if (texture == null)
                {
                    texture = new Texture2D(0, 0);
                    texture.LoadImage(Data);
                }
                return texture;
            }
        }

        public List<string> GetHeaderValues(string name)
        {
            if (Headers == null) return null;
            foreach (KeyValuePair<string, List<string>> kv in Headers)
            {
                if (string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase)) return kv.Value;
            }
            return null;
        }

        public string GetFirstHeaderValue(string name)
        {
            List<string> v = GetHeaderValues(name);
            return v == null || v.Count == 0 ? null : v[0];
        }
    }

    public class HTTPRequest
    {
        public Uri Uri { get; set; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public object Tag { get; set; }
        public TimeSpan Timeout { get; set; }
        public TimeSpan ConnectTimeout { get; set; }
        /// <summary>
        /// Priority, DisableCache and IsKeepAlive are stored but never read in this stub. Setting
        /// them changes nothing about how the request is queued or sent. In the library they order
        /// queued requests, bypass the cache and decide whether the connection stays open.
        /// </summary>
        public int Priority { get; set; }
        public byte[] RawData { get; set; }
        public bool DisableCache { get; set; }
        public HTTPRequestStates State { get; internal set; }
        public HTTPResponse Response { get; internal set; }
        public Exception Exception { get; internal set; }
        public bool IsKeepAlive { get; set; }

        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        List<KeyValuePair<string, string>> fields;
        CancellationTokenSource abort;

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { }
        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }
        public HTTPRequest(Uri uri, HTTPMethods methodType) : this(uri, methodType, null) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
            Timeout = HTTPManager.RequestTimeout;
            ConnectTimeout = HTTPManager.ConnectTimeout;
            IsKeepAlive = true;
            State = HTTPRequestStates.Initial;
        }

        public void AddHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public void SetHeader(string name, string value)
        {
            headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public bool RemoveHeader(string name)
        {
            return headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)) > 0;
        }

        public void AddField(string fieldName, string value)
        {
            if (fields == null) fields = new List<KeyValuePair<string, string>>();
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Queued;
            Response = null;
            Exception = null;
            abort = new CancellationTokenSource();
            CancellationToken token = abort.Token;
            Task.Run(() => Run(token));
            return this;
        }

        public void Abort()
        {
            if (abort == null) return;
            if (State == HTTPRequestStates.Finished || State == HTTPRequestStates.Error || State == HTTPRequestStates.Aborted
                || State == HTTPRequestStates.TimedOut || State == HTTPRequestStates.ConnectionTimedOut) return;
            State = HTTPRequestStates.Aborted;
            abort.Cancel();
        }

        HttpMethod Method()
        {
            switch (MethodType)
            {
                case HTTPMethods.Head: return HttpMethod.Head;
                case HTTPMethods.Post: return HttpMethod.Post;
                case HTTPMethods.Put: return HttpMethod.Put;
                case HTTPMethods.Delete: return HttpMethod.Delete;
                case HTTPMethods.Patch: return HttpMethod.Patch;
                case HTTPMethods.Merge: return new HttpMethod("MERGE");
                case HTTPMethods.Options: return HttpMethod.Options;
                default: return HttpMethod.Get;
            }
        }

        HttpRequestMessage Build()
        {
            HttpRequestMessage msg = new HttpRequestMessage(Method(), Uri);
            byte[] body = RawData;
            string contentType = null;
            if (body == null && fields != null)
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> f in fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value ?? ""));
                }
                body = Encoding.UTF8.GetBytes(sb.ToString());
                contentType = "application/x-www-form-urlencoded";
            }
            if (body != null) msg.Content = new ByteArrayContent(body);
            foreach (KeyValuePair<string, string> h in headers)
            {
                if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    contentType = h.Value;
                    continue;
                }
                if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                {
                    msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            if (contentType != null)
            {
                if (msg.Content == null) msg.Content = new ByteArrayContent(new byte[0]);
                msg.Content.Headers.Remove("Content-Type");
                msg.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            return msg;
        }

        async Task Run(CancellationToken token)
        {
            SemaphoreSlim slots = HTTPManager.ServerSlots(Uri);
            HTTPResponse response = null;
            HTTPRequestStates state;
            Exception error = null;
            bool gotSlot = false;
            DateTime started = DateTime.UtcNow;
            using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                try
                {
                    await slots.WaitAsync(token).ConfigureAwait(false);
                    gotSlot = true;
                    State = HTTPRequestStates.Processing;
                    started = DateTime.UtcNow;
                    if (Timeout > TimeSpan.Zero) timeout.CancelAfter(Timeout);
                    // A file address is answered from that file, as the library does.
                    if (Uri.IsFile)
                        response = new HTTPResponse { StatusCode = 200, Message = "OK", Data = await System.IO.File.ReadAllBytesAsync(Uri.LocalPath, timeout.Token).ConfigureAwait(false), Headers = new Dictionary<string, List<string>>() };
                    else
                    using (HttpRequestMessage msg = Build())
                    using (HttpResponseMessage res = await HTTPManager.Client(ConnectTimeout).SendAsync(msg, timeout.Token).ConfigureAwait(false))
                    {
                        byte[] data = await res.Content.ReadAsByteArrayAsync(timeout.Token).ConfigureAwait(false);
                        response = new HTTPResponse();
                        response.VersionMajor = res.Version.Major;
                        response.VersionMinor = res.Version.Minor;
                        response.StatusCode = (int)res.StatusCode;
                        response.Message = res.ReasonPhrase ?? "";
                        response.Data = data;
                        response.Headers = new Dictionary<string, List<string>>();
                        foreach (KeyValuePair<string, IEnumerable<string>> h in res.Headers) response.Headers[h.Key] = new List<string>(h.Value);
                        foreach (KeyValuePair<string, IEnumerable<string>> h in res.Content.Headers) response.Headers[h.Key] = new List<string>(h.Value);
                    }
                    state = HTTPRequestStates.Finished;
                }
                catch (OperationCanceledException e)
                {
                    if (token.IsCancellationRequested) state = HTTPRequestStates.Aborted;
                    else if (timeout.IsCancellationRequested) state = HTTPRequestStates.TimedOut;
                    else
                    {
                        // The handler's connect timeout.
                        state = HTTPRequestStates.ConnectionTimedOut;
                        error = e;
                    }
                }
                catch (Exception e)
                {
                    error = e;
                    state = HTTPRequestStates.Error;
                    if (e is HttpRequestException && e.InnerException is TimeoutException) state = HTTPRequestStates.ConnectionTimedOut;
                    if (token.IsCancellationRequested) state = HTTPRequestStates.Aborted;
                }
                finally
                {
                    if (gotSlot) slots.Release();
                }
            }
            MainThread.Post(() => Finish(state, response, error));
        }

        void Finish(HTTPRequestStates state, HTTPResponse response, Exception error)
        {
            State = state;
            Response = response;
            Exception = error;
            if (Callback != null) Callback(this, response);
        }
    }
}
