// Stand-in for BestHTTP (Pro) WebSocket: a WebSocket client over System.Net.WebSockets.ClientWebSocket, events delivered on the engine's main thread.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    public enum WebSocketStates : byte
    {
        Connecting = 0,
        Open = 1,
        Closing = 2,
        Closed = 3,
        Unknown,
    }

    public class WebSocket
    {
        public Uri Uri { get; private set; }
        public WebSocketStates State { get; private set; }
        public bool IsOpen { get { return State == WebSocketStates.Open; } }

        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketBinaryDelegate OnBinary;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;

        public object Tag;

        ClientWebSocket socket;
        CancellationTokenSource cancel;
        BlockingCollection<Tuple<byte[], WebSocketMessageType>> outgoing = new BlockingCollection<Tuple<byte[], WebSocketMessageType>>();
        bool closeRequested;
        bool closedReported;

        public WebSocket(Uri uri)
        {
            Uri = uri;
            State = WebSocketStates.Unknown;
        }

        /// <summary>
        /// The origin and protocol arguments are ignored, so no Origin or Sec-WebSocket-Protocol
        /// header is sent. The library's constructor sends both in the handshake.
        /// </summary>
        public WebSocket(Uri uri, string origin, string protocol) : this(uri) { }

        public void Open()
        {
            if (State == WebSocketStates.Connecting || State == WebSocketStates.Open) return;
            State = WebSocketStates.Connecting;
            closeRequested = false;
            closedReported = false;
            socket = new ClientWebSocket();
            cancel = new CancellationTokenSource();
            outgoing = new BlockingCollection<Tuple<byte[], WebSocketMessageType>>();
            BlockingCollection<Tuple<byte[], WebSocketMessageType>> queue = outgoing;
            ClientWebSocket s = socket;
            CancellationToken token = cancel.Token;
            Task.Run(() => Run(s, queue, token));
        }

        public void Send(string message)
        {
            if (message == null || !IsOpen) return;
            outgoing.Add(Tuple.Create(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text));
        }

        public void Send(byte[] buffer)
        {
            if (buffer == null || !IsOpen) return;
            outgoing.Add(Tuple.Create(buffer, WebSocketMessageType.Binary));
        }

        public void Close() { Close(1000, "Bye!"); }

        public void Close(UInt16 code, string message)
        {
            if (socket == null || State == WebSocketStates.Closed || State == WebSocketStates.Closing) return;
            closeRequested = true;
            State = WebSocketStates.Closing;
            ClientWebSocket s = socket;
            CancellationTokenSource c = cancel;
            Task.Run(async () =>
            {
                try
                {
                    if (s.State == System.Net.WebSockets.WebSocketState.Open)
                    {
                        using (CancellationTokenSource t = new CancellationTokenSource(TimeSpan.FromSeconds(2)))
                        {
                            await s.CloseOutputAsync((WebSocketCloseStatus)code, message, t.Token).ConfigureAwait(false);
                        }
                    }
                }
                catch (Exception)
                {
                }
                // The receive loop ends when the server answers the close or the wait runs out.
                await Task.Delay(2000).ConfigureAwait(false);
                c.Cancel();
            });
        }

        async Task Run(ClientWebSocket s, BlockingCollection<Tuple<byte[], WebSocketMessageType>> queue, CancellationToken token)
        {
            try
            {
                await s.ConnectAsync(Uri, token).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Post(() =>
                {
                    State = WebSocketStates.Closed;
                    if (closeRequested) ReportClosed(1000, "Bye!");
                    else if (OnError != null) OnError(this, e);
                });
                return;
            }
            Post(() =>
            {
                if (State == WebSocketStates.Connecting) State = WebSocketStates.Open;
                if (OnOpen != null) OnOpen(this);
            });

            Task sender = Task.Run(() => SendLoop(s, queue, token));
            byte[] buffer = new byte[16 * 1024];
            MemoryStream frame = new MemoryStream();
            Exception failure = null;
            try
            {
                while (!token.IsCancellationRequested)
                {
                    WebSocketReceiveResult r = await s.ReceiveAsync(new ArraySegment<byte>(buffer), token).ConfigureAwait(false);
                    if (r.MessageType == WebSocketMessageType.Close) break;
                    frame.Write(buffer, 0, r.Count);
                    if (!r.EndOfMessage) continue;
                    byte[] data = frame.ToArray();
                    frame.SetLength(0);
                    if (r.MessageType == WebSocketMessageType.Text)
                    {
                        string text = Encoding.UTF8.GetString(data);
                        Post(() => { if (OnMessage != null) OnMessage(this, text); });
                    }
                    else
                    {
                        Post(() => { if (OnBinary != null) OnBinary(this, data); });
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                failure = e;
            }
            ushort code = (ushort)(s.CloseStatus.HasValue ? (int)s.CloseStatus.Value : 1000);
            string reason = s.CloseStatusDescription ?? "";
            try
            {
                if (s.State == System.Net.WebSockets.WebSocketState.CloseReceived)
                {
                    using (CancellationTokenSource t = new CancellationTokenSource(TimeSpan.FromSeconds(2)))
                    {
                        await s.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", t.Token).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception)
            {
            }
            queue.Add(null);
            Post(() =>
            {
                State = WebSocketStates.Closed;
                if (failure != null && !closeRequested)
                {
                    if (OnError != null) OnError(this, failure);
                }
                else
                {
                    ReportClosed(code, reason);
                }
            });
        }

        void ReportClosed(ushort code, string reason)
        {
            if (closedReported) return;
            closedReported = true;
            if (OnClosed != null) OnClosed(this, code, reason);
        }

        static async Task SendLoop(ClientWebSocket s, BlockingCollection<Tuple<byte[], WebSocketMessageType>> queue, CancellationToken token)
        {
            try
            {
                while (!token.IsCancellationRequested)
                {
                    Tuple<byte[], WebSocketMessageType> item = queue.Take(token);
                    if (item == null) return;
                    if (s.State != System.Net.WebSockets.WebSocketState.Open) continue;
                    await s.SendAsync(new ArraySegment<byte>(item.Item1), item.Item2, true, token).ConfigureAwait(false);
                }
            }
            catch (Exception)
            {
            }
        }

        static void Post(Action a)
        {
            MainThread.Post(a);
        }
    }
}
