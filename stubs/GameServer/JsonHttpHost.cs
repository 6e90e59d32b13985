// Stand-in servers' HTTP plumbing: an HttpListener on 127.0.0.1 at a free port, each request's body read as text and
// answered with the JSON text and HTTP status its handler returns (or with the bytes of an optional raw handler: files, pages). Any stand-in server can host its routes with it.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class JsonHttpHost
    {
        /// <summary>Answers one request: (method, path, query, body) gives the reply JSON; httpStatus defaults to 200.</summary>
        public delegate string Handler(string method, string path, System.Collections.Specialized.NameValueCollection query, string body, out int httpStatus);

        readonly Handler handler;
        readonly Func<Exception, string> errorReply;
        readonly string name;
        HttpListener listener;

        public string BaseUrl { get; private set; }
        public int Port { get; private set; }

        /// <summary>Optional: told "METHOD /path?query" of each request before it is answered.</summary>
        public Action<string> OnRequest;

        /// <summary>Answers a request with raw bytes (files, pages) instead of JSON; returns false to leave it to the JSON handler.</summary>
        public delegate bool RawHandler(string method, string path, System.Collections.Specialized.NameValueCollection query, out byte[] body, out string contentType, out int httpStatus);

        /// <summary>Optional: asked first for each request.</summary>
        public RawHandler OnRaw;

        public JsonHttpHost(string _name, Handler _handler, Func<Exception, string> _errorReply)
        {
            name = _name;
            handler = _handler;
            errorReply = _errorReply;
        }

        /// <summary>Starts listening on 127.0.0.1 and returns the base URL, e.g. "http://127.0.0.1:40123".</summary>
        public string Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseUrl = "http://127.0.0.1:" + Port;
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = name }.Start();
            return BaseUrl;
        }

        public void Stop()
        {
            if (listener == null) return;
            try { listener.Stop(); listener.Close(); } catch (Exception) { }
            listener = null;
        }

        void Serve()
        {
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            int httpStatus;
            string reply;
            byte[] bytes = null;
            string contentType = "application/json; charset=utf-8";
            try
            {
                string body = string.Empty;
                if (ctx.Request.HasEntityBody)
                {
                    using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                }
                if (OnRequest != null) OnRequest(ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery);
                reply = null;
                httpStatus = 200;
                if (OnRaw == null || !OnRaw(ctx.Request.HttpMethod, ctx.Request.Url.AbsolutePath, ctx.Request.QueryString, out bytes, out contentType, out httpStatus))
                {
                    bytes = null;
                    contentType = "application/json; charset=utf-8";
                    reply = handler(ctx.Request.HttpMethod, ctx.Request.Url.AbsolutePath, ctx.Request.QueryString, body, out httpStatus);
                }
            }
            catch (Exception e)
            {
                httpStatus = 500;
                reply = errorReply(e);
                bytes = null;
                contentType = "application/json; charset=utf-8";
            }
            if (bytes == null) bytes = Encoding.UTF8.GetBytes(reply);
            try
            {
                ctx.Response.StatusCode = httpStatus;
                ctx.Response.ContentType = contentType;
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.OutputStream.Close();
            }
            catch (Exception) { }
        }
    }
}
