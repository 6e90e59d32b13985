// Stand-in for BestHTTP (Pro) SignalR: Connection/Hub over a plain JSON-over-WebSocket hub protocol (below), events on the engine's main thread.
//
// Wire protocol (spoken by the stand-in mini-game hub server in stubs/GameServer):
//   The client opens a WebSocket to the connection's URI with its scheme turned to ws/wss and "/connect" appended to the
//   path, plus the query "?hubs=<hub1>,<hub2>" (for example http://127.0.0.1:5000/signalr -> ws://127.0.0.1:5000/signalr/connect?hubs=centralHub).
//   Every message is one UTF-8 JSON text frame.
//   client -> server, a hub method call:      {"H":"<hub>","M":"<method>","A":[<args>...],"I":"<call id>"}
//   server -> client, the call's result:      {"I":"<call id>","R":<result>}
//   server -> client, the call failed:        {"I":"<call id>","E":"<error message>"}
//   server -> client, a call of a client hub method (broadcast):  {"H":"<hub>","M":"<method>","A":[<args>...]}
//   Call ids are decimal numbers counting from 0 per connection. Hub and method names compare case-insensitively.
//   JSON values arrive as MiniJSON gives them: objects as Dictionary<string, object>, arrays as List<object>, strings,
//   long or double numbers, bools and null.
//   If the socket drops without Close(), the client raises OnReconnecting and dials again every 2 s, up to 5 times
//   (OnReconnected on success, OnError then OnClosed when all fail).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;
using MiniJSON;

namespace BestHTTP.SignalR
{
    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Connecting,
        Connected,
        Reconnecting,
        Closed,
    }

    public enum ProtocolVersions : byte
    {
        Protocol_2_0,
        Protocol_2_1,
        Protocol_2_2,
    }

    public delegate void OnConnectedDelegate(Connection connection);
    public delegate void OnClosedDelegate(Connection connection);
    public delegate void OnErrorDelegate(Connection connection, string error);
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);

    public class Connection
    {
        public Uri Uri { get; private set; }
        public ConnectionStates State { get; private set; }
        public Hub[] Hubs { get; private set; }
        public ProtocolVersions Protocol { get; private set; }
        public TimeSpan ReconnectDelay { get; set; }
        public int MaxReconnectAttempts { get; set; }

        public event OnConnectedDelegate OnConnected;
        public event OnClosedDelegate OnClosed;
        public event OnErrorDelegate OnError;
        public event OnConnectedDelegate OnReconnecting;
        public event OnConnectedDelegate OnReconnected;
        public event OnStateChanged OnStateChanged;
        public event OnNonHubMessageDelegate OnNonHubMessage;

        WebSocket.WebSocket socket;
        int callIdx;
        int reconnectAttempts;
        bool closeRequested;
        readonly Dictionary<long, ClientMessage> pending = new Dictionary<long, ClientMessage>();

        public Connection(Uri serverUri, params Hub[] hubs)
        {
            Uri = serverUri;
            Hubs = hubs ?? new Hub[0];
            foreach (Hub h in Hubs) h.Connection = this;
            State = ConnectionStates.Initial;
            Protocol = ProtocolVersions.Protocol_2_2;
            ReconnectDelay = TimeSpan.FromSeconds(2);
            MaxReconnectAttempts = 5;
        }

        public Connection(Uri serverUri, params string[] hubNames) : this(serverUri, Array.ConvertAll(hubNames ?? new string[0], n => new Hub(n))) { }

        public Hub this[string hubName]
        {
            get
            {
                foreach (Hub h in Hubs)
                {
                    if (string.Equals(h.Name, hubName, StringComparison.OrdinalIgnoreCase)) return h;
                }
                return null;
            }
        }

        public Hub this[int index] { get { return Hubs[index]; } }

        Uri SocketUri()
        {
            UriBuilder b = new UriBuilder(Uri);
            b.Scheme = Uri.Scheme == "https" || Uri.Scheme == "wss" ? "wss" : "ws";
            string path = b.Path.TrimEnd('/');
            b.Path = path + "/connect";
            string[] names = new string[Hubs.Length];
            for (int i = 0; i < Hubs.Length; i++) names[i] = Uri.EscapeDataString(Hubs[i].Name);
            b.Query = "hubs=" + string.Join(",", names);
            return b.Uri;
        }

        void SetState(ConnectionStates s)
        {
            ConnectionStates old = State;
            if (old == s) return;
            State = s;
            if (OnStateChanged != null) OnStateChanged(this, old, s);
        }

        public void Open()
        {
            // Open goes straight from Initial or Closed to Connecting and dials the WebSocket.
            // This stub has no HTTP negotiate step and no authenticator, so the Authenticating and
            // Negotiating states are never entered, unlike the library, which negotiates with the
            // server before it connects.
            if (State != ConnectionStates.Initial && State != ConnectionStates.Closed) return;
            closeRequested = false;
            reconnectAttempts = 0;
            SetState(ConnectionStates.Connecting);
            Dial();
        }

        void Dial()
        {
            socket = new WebSocket.WebSocket(SocketUri());
            WebSocket.WebSocket ws = socket;
            ws.OnOpen = w => { if (w == socket) Opened(); };
            ws.OnMessage = (w, text) => { if (w == socket) Received(text); };
            ws.OnClosed = (w, code, reason) => { if (w == socket) Dropped(null); };
            ws.OnError = (w, ex) => { if (w == socket) Dropped(ex == null ? "error" : ex.Message); };
            ws.Open();
        }

        void Opened()
        {
            if (State == ConnectionStates.Reconnecting)
            {
                reconnectAttempts = 0;
                SetState(ConnectionStates.Connected);
                if (OnReconnected != null) OnReconnected(this);
                return;
            }
            SetState(ConnectionStates.Connected);
            if (OnConnected != null) OnConnected(this);
        }

        void Dropped(string error)
        {
            if (closeRequested || State == ConnectionStates.Closed)
            {
                Closed();
                return;
            }
            if (State == ConnectionStates.Connecting)
            {
                // The first connect failed.
                if (OnError != null) OnError(this, error ?? "connection refused");
                Closed();
                return;
            }
            if (reconnectAttempts >= MaxReconnectAttempts)
            {
                if (OnError != null) OnError(this, error ?? "reconnect failed");
                Closed();
                return;
            }
            if (State != ConnectionStates.Reconnecting)
            {
                SetState(ConnectionStates.Reconnecting);
                if (OnReconnecting != null) OnReconnecting(this);
            }
            reconnectAttempts++;
            WebSocket.WebSocket dropped = socket;
            System.Threading.Tasks.Task.Delay(ReconnectDelay).ContinueWith(_ => MainThread.Post(() =>
            {
                if (socket == dropped && State == ConnectionStates.Reconnecting && !closeRequested) Dial();
            }));
        }

        void Closed()
        {
            if (State == ConnectionStates.Closed) return;
            pending.Clear();
            SetState(ConnectionStates.Closed);
            if (OnClosed != null) OnClosed(this);
        }

        public void Close()
        {
            if (State == ConnectionStates.Closed || State == ConnectionStates.Initial) return;
            closeRequested = true;
            if (socket != null && socket.IsOpen)
            {
                socket.Close();
                // OnClosed follows when the socket has closed.
                return;
            }
            Closed();
        }

        public void Reconnect()
        {
            if (socket != null) socket.Close();
        }

        public bool Send(object arg)
        {
            if (State != ConnectionStates.Connected) return false;
            socket.Send(Json.Serialize(arg));
            return true;
        }

        internal bool SendCall(ClientMessage msg)
        {
            if (State != ConnectionStates.Connected) return false;
            long id = callIdx++;
            msg.CallIdx = id;
            pending[id] = msg;
            Dictionary<string, object> call = new Dictionary<string, object>();
            call["H"] = msg.Hub.Name;
            call["M"] = msg.Method;
            call["A"] = new List<object>(msg.Args ?? new object[0]);
            call["I"] = id.ToString(CultureInfo.InvariantCulture);
            socket.Send(Json.Serialize(call));
            return true;
        }

        void Received(string text)
        {
            Dictionary<string, object> msg = Json.Deserialize(text) as Dictionary<string, object>;
            if (msg == null)
            {
                if (OnNonHubMessage != null) OnNonHubMessage(this, text);
                return;
            }
            object id;
            if (msg.TryGetValue("I", out id) && id != null && !msg.ContainsKey("M"))
            {
                long idx;
                if (!long.TryParse(Convert.ToString(id, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out idx)) return;
                ClientMessage original;
                if (!pending.TryGetValue(idx, out original)) return;
                pending.Remove(idx);
                object error;
                if (msg.TryGetValue("E", out error) && error != null)
                {
                    FailureMessage failure = new FailureMessage(idx, error.ToString());
                    if (original.ResultErrorCallback != null) original.ResultErrorCallback(original.Hub, original, failure);
                    else UnityEngine.Debug.LogError("SignalR call " + original.Method + " failed: " + failure.ErrorMessage);
                    return;
                }
                object result;
                msg.TryGetValue("R", out result);
                if (original.ResultCallback != null) original.ResultCallback(original.Hub, original, new ResultMessage(idx, result));
                return;
            }
            object hubName, method, args;
            if (msg.TryGetValue("H", out hubName) && msg.TryGetValue("M", out method) && hubName != null && method != null)
            {
                Hub hub = this[hubName.ToString()];
                msg.TryGetValue("A", out args);
                List<object> list = args as List<object>;
                MethodCallMessage call = new MethodCallMessage(hubName.ToString(), method.ToString(), list == null ? new object[0] : list.ToArray());
                if (hub != null) hub.OnMethod(call);
                return;
            }
            if (OnNonHubMessage != null) OnNonHubMessage(this, msg);
        }
    }
}

namespace BestHTTP.SignalR.Hubs
{
    public delegate void OnMethodCallDelegate(Hub hub, string method, params object[] args);
    public delegate void OnMethodCallCallbackDelegate(Hub hub, MethodCallMessage methodCall);
    public delegate void OnMethodResultDelegate(Hub hub, ClientMessage originalMessage, ResultMessage result);
    public delegate void OnMethodFailedDelegate(Hub hub, ClientMessage originalMessage, FailureMessage error);

    public class Hub
    {
        public string Name { get; private set; }
        public Connection Connection { get; internal set; }

        public event OnMethodCallDelegate OnMethodCall;

        readonly Dictionary<string, OnMethodCallCallbackDelegate> methods = new Dictionary<string, OnMethodCallCallbackDelegate>(StringComparer.OrdinalIgnoreCase);

        public Hub(string name) { Name = name; }

        public Hub(string name, Connection manager) { Name = name; Connection = manager; }

        public void On(string method, OnMethodCallCallbackDelegate callback) { methods[method] = callback; }

        public void Off(string method) { methods.Remove(method); }

        public bool Call(string method, params object[] args) { return Call(method, null, null, args); }

        public bool Call(string method, OnMethodResultDelegate onResult, params object[] args) { return Call(method, onResult, null, args); }

        public bool Call(string method, OnMethodResultDelegate onResult, OnMethodFailedDelegate onResultError, params object[] args)
        {
            if (Connection == null) return false;
            ClientMessage msg = new ClientMessage(this, method, args, onResult, onResultError);
            return Connection.SendCall(msg);
        }

        internal void OnMethod(MethodCallMessage msg)
        {
            OnMethodCallCallbackDelegate cb;
            if (methods.TryGetValue(msg.Method, out cb) && cb != null) cb(this, msg);
            if (OnMethodCall != null) OnMethodCall(this, msg.Method, msg.Arguments);
        }
    }
}

namespace BestHTTP.SignalR.Messages
{
    public enum MessageTypes
    {
        KeepAlive,
        Data,
        Multiple,
        Result,
        Failure,
        MethodCall,
        Progress,
    }

    public interface IServerMessage
    {
        MessageTypes Type { get; }
    }

    public interface IHubMessage
    {
        long InvocationId { get; }
    }

    public class ClientMessage
    {
        public readonly Hub Hub;
        public readonly string Method;
        public readonly object[] Args;
        public long CallIdx;
        public readonly OnMethodResultDelegate ResultCallback;
        public readonly OnMethodFailedDelegate ResultErrorCallback;

        public ClientMessage(Hub hub, string method, object[] args, OnMethodResultDelegate resultCallback, OnMethodFailedDelegate resultErrorCallback)
        {
            Hub = hub;
            Method = method;
            Args = args;
            ResultCallback = resultCallback;
            ResultErrorCallback = resultErrorCallback;
        }
    }

    public class MethodCallMessage : IServerMessage
    {
        public MessageTypes Type { get { return MessageTypes.MethodCall; } }
        public string Hub { get; private set; }
        public string Method { get; private set; }
        public object[] Arguments { get; private set; }
        /// <summary>
        /// This State is never assigned in this stub and stays null, and so do ResultMessage.State
        /// and FailureMessage's AdditionalData and StackTrace. The library fills these from the
        /// matching fields of the server's message.
        /// </summary>
        public IDictionary<string, object> State { get; private set; }

        public MethodCallMessage(string hub, string method, object[] arguments)
        {
            Hub = hub;
            Method = method;
            Arguments = arguments;
        }
    }

    public class ResultMessage : IServerMessage, IHubMessage
    {
        public MessageTypes Type { get { return MessageTypes.Result; } }
        public long InvocationId { get; private set; }
        public object ReturnValue { get; private set; }
        public IDictionary<string, object> State { get; private set; }

        public ResultMessage(long invocationId, object returnValue)
        {
            InvocationId = invocationId;
            ReturnValue = returnValue;
        }
    }

    public class FailureMessage : IServerMessage, IHubMessage
    {
        public MessageTypes Type { get { return MessageTypes.Failure; } }
        public long InvocationId { get; private set; }
        /// <summary>
        /// Always true in this stub, because the wire protocol here carries only an error string.
        /// The library takes this flag from the server's failure reply.
        /// </summary>
        public bool IsHubError { get { return true; } }
        public string ErrorMessage { get; private set; }
        public IDictionary AdditionalData { get; private set; }
        public string StackTrace { get; private set; }

        public FailureMessage(long invocationId, string errorMessage)
        {
            InvocationId = invocationId;
            ErrorMessage = errorMessage;
        }
    }
}
