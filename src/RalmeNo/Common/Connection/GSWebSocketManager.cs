/*
 * Runs a client's connection sequence: an HTTP version check, then a login POST that returns a
 * session token, then a secure WebSocket. Once the session reaches ReadyToPlay, its traffic is
 * AES-encrypted with that token. A finite state machine built in InitFsm tracks the phase. Most
 * callbacks check the current state before applying a transition, and each outcome is reported to
 * the DataManager given to the constructor. The expected order is CheckVersion (or
 * SkipVersionChangeState), then ConnectHttp. ConnectResponse then opens the socket, and the first
 * decrypted server message completes verification.
 */
using BestHTTP;
using BestHTTP.WebSocket;
using Common.Fsm;
using RalmeNo.Common.Data;
using RalmeNo.Common.Security;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using WebSocketSharp;
using WebSocket = BestHTTP.WebSocket.WebSocket;

namespace RalmeNo.Common.Connection
{
    public class GSWebSocketManager
    {
        /// <summary>
        /// Connection phases held by the state machine; curState casts the machine's current value
        /// back to this enum.
        /// </summary>
        protected enum States
        {
            Init,
            CheckingVersion,
            ReadyLogin,
            Logining,
            Logined,
            ConnectingSocket,
            Verifying,
            ReadyToPlay,
            ReadyReconnect,
            Reconnecting
        }

        /// <summary>
        /// Events fed to the state machine; InitFsm decides which of them are defined for each
        /// state, and Fail leads to a different state depending on where it is applied.
        /// </summary>
        protected enum Transitions
        {
            StartCheckVersion,
            StartLogin,
            ConnectSocket,
            StartReconnect,
            Suspend,
            ForceOut,
            Success,
            Fail
        }

        private const int READ_BUFFER_SIZE = 8142;
        private byte[] readBuffer = new byte[READ_BUFFER_SIZE];
        private TcpClient client;
        private string res = string.Empty;

        public bool isLogin;
        private bool isConnect;
        /// <summary>
        /// Reason from the last server control message or Disconnect call; OnClosed and OnError
        /// read it to choose between forcing the user out and asking for a retry, and OnClosed
        /// resets it to NONE afterwards.
        /// </summary>
        private GSConnectionErrorType previousConnectionError = GSConnectionErrorType.NONE;
        /// <summary>
        /// Set by Disconnect when called with NONE and cleared by ConnectHttp; while true, a close
        /// from ReadyReconnect always takes the ForceOut path whatever the stored error is.
        /// </summary>
        protected bool isUserRequestedDisconnect = false;

        /// <summary>
        /// Login token from ConnectResponse; OnOpen sends it as the first socket message, and it is
        /// the AES key for SendData in ReadyToPlay and for decryption in ProcessCommand.
        /// </summary>
        private string sessionToken = string.Empty;

        [Header("Properties")]
        public bool isDemo = true;

        private string remainderMessage = string.Empty;

        private DataManager dataManager = null;
        private FiniteStateMachine fsm;

        /// <summary>
        /// Only valid once InitFsm has created the machine, which the constructor does first.
        /// </summary>
        protected States curState { get { return (States)fsm.GetCurrentState(); } }


        private WebSocket webSocket;
        private int count = 0;

        /// <summary>
        /// Moves Init to CheckingVersion and then to ReadyLogin without sending a request; InitFsm
        /// defines StartCheckVersion only from Init.
        /// </summary>
        public void SkipVersionChangeState()
        {
            fsm.ApplyTransition(Transitions.StartCheckVersion);
            fsm.ApplyTransition(Transitions.Success);
        }

        /// <summary>
        /// Closes the socket created by the latest ConnectSocket call.
        /// </summary>
        public void CleanUp()
        {
            webSocket.Close();
        }

        /// <summary>
        /// StartReconnect is defined only from ReadyReconnect, so this follows a suspend.
        /// ConnectResponse and the socket callbacks check for Reconnecting so they report reconnect
        /// results instead of login results. A null nickname makes ConnectHttp send its default
        /// body.
        /// </summary>
        public void ReconnectToGame(string url, string username, string password)
        {
            fsm.ApplyTransition(Transitions.StartReconnect);
            dataManager.OnReconnecting();
            ConnectHttp(url, username, password, null);
        }

        /// <summary>
        /// Normal path: Init, CheckingVersion, ReadyLogin, Logining, Logined, ConnectingSocket,
        /// Verifying, ReadyToPlay. Failures after the version check return to ReadyLogin.
        /// ReadyToPlay suspends into ReadyReconnect, which either forces out to ReadyLogin or
        /// starts Reconnecting.
        /// </summary>
        private void InitFsm()
        {
            fsm = new FiniteStateMachine();
            fsm.AddAllStates(typeof(States));

            fsm.AddStateTransition(States.Init, States.CheckingVersion, Transitions.StartCheckVersion);

            fsm.AddStateTransition(States.CheckingVersion, States.Init, Transitions.Fail);
            fsm.AddStateTransition(States.CheckingVersion, States.ReadyLogin, Transitions.Success);

            fsm.AddStateTransition(States.ReadyLogin, States.Logining, Transitions.StartLogin);


            fsm.AddStateTransition(States.Logining, States.ReadyLogin, Transitions.Fail);
            fsm.AddStateTransition(States.Logining, States.Logined, Transitions.Success);


            fsm.AddStateTransition(States.Logined, States.ConnectingSocket, Transitions.ConnectSocket);

            fsm.AddStateTransition(States.ConnectingSocket, States.ReadyLogin, Transitions.Fail);
            fsm.AddStateTransition(States.ConnectingSocket, States.Verifying, Transitions.Success);



            fsm.AddStateTransition(States.Verifying, States.ReadyLogin, Transitions.Fail);
            fsm.AddStateTransition(States.Verifying, States.ReadyToPlay, Transitions.Success);


            fsm.AddStateTransition(States.ReadyToPlay, States.ReadyReconnect, Transitions.Suspend);

            fsm.AddStateTransition(States.ReadyReconnect, States.ReadyLogin, Transitions.ForceOut);
            fsm.AddStateTransition(States.ReadyReconnect, States.Reconnecting, Transitions.StartReconnect);

            fsm.AddStateTransition(States.Reconnecting, States.ReadyToPlay, Transitions.Success);
            fsm.AddStateTransition(States.Reconnecting, States.ReadyLogin, Transitions.Fail);

            fsm.SetCurrentState(States.Init);
            // The handler is empty, so state changes have no side effects beyond the callers' own
            // calls to dataManager.
            fsm.onStateChange = OnStateChange;
        }

        public GSWebSocketManager(DataManager dataManager)
        {
            InitFsm();
            this.dataManager = dataManager;
        }

        /// <summary>
        /// Used for the negative token codes in ConnectResponse; from Logining the Fail transition
        /// returns to ReadyLogin before the failure is reported.
        /// </summary>
        private void LoginFail(GSConnectionErrorType errorType)
        {
            fsm.ApplyTransition(Transitions.Fail);
            dataManager.OnLoginFailed(errorType);
        }

        /// <summary>
        /// Handles server control messages. Verifying and Reconnecting fail at once; in any other
        /// state, no transition is applied here. The error is stored before closing so the close
        /// handler can read it. Example: in ReadyToPlay, "netty::-2" stores SESSION_EXPIRED, and
        /// the close then suspends and takes ForceOut with OnDisconnect(SESSION_EXPIRED), while
        /// TIME_OUT would lead to OnRetryLogin instead.
        /// </summary>
        private void ReceiveNettyMsg(GSConnectionErrorType errorType)
        {
            Debug.LogWarning("Receive Netty Msg : " + errorType);

            if (curState == States.Verifying)
            {
                fsm.ApplyTransition(Transitions.Fail);
                dataManager.OnVerifyFailed();
            }
            else if (curState == States.Reconnecting)
            {
                fsm.ApplyTransition(Transitions.Fail);
                dataManager.OnReconnectFail();
            }

            previousConnectionError = errorType;
            webSocket.Close();
        }

        private void OnStateChange(int fromState, int toState, int transition)
        {
        }

        /// <summary>
        /// Coroutine. With no network it reports failure without any transition, so the state stays
        /// Init. Otherwise it POSTs the body "Test" and waits for the reply. An error returns the
        /// machine to Init, and a success passes the raw response text on as version data and moves
        /// to ReadyLogin.
        /// </summary>
        public IEnumerator CheckVersion(string url, Action onComplete = null)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                dataManager.OnCheckVersionFailed();
            }
            else
            {
                fsm.ApplyTransition(Transitions.StartCheckVersion);

                Debug.Log(curState + " " + url);
                string version = string.Empty;


                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("Content-Type", "Application/json");
                WWW www = new WWW(url, Encoding.UTF8.GetBytes("Test"), headers);
                yield return www;

                Debug.Log("www.text" + www.error + " : " + www.text);

                if (www.error != null)
                {
                    fsm.ApplyTransition(Transitions.Fail);
                    dataManager.OnCheckVersionFailed();
                }
                else
                {
                    version = www.text;

                    fsm.ApplyTransition(Transitions.Success);
                    dataManager.OnReceiveVersionData(version);

                }
            }
        }

        #region HTTP Connection
        /// <summary>
        /// Appends the query parameters directly, so url must already end in "?" or "&amp;". For
        /// example, ".../login?" becomes
        /// ".../login?username=&lt;encoded&gt;&amp;password=&lt;encoded&gt;". With a nickname, the
        /// POST body becomes the encoded nickname and "&amp;nickname=1" is appended; otherwise the
        /// body is "Test". The reply arrives asynchronously in ConnectResponse.
        /// </summary>
        public void ConnectHttp(string url, string username, string password, string nickname, Action onComplete = null)
        {
            fsm.ApplyTransition(Transitions.StartLogin);

            isUserRequestedDisconnect = false;

            url = url + "username=" + username.UrlEncode() + "&password=" + password.UrlEncode();

            byte[] data = Encoding.UTF8.GetBytes("Test");

            if (nickname != null)
            {
                nickname = nickname.UrlEncode();
                Debug.Log(nickname);
                data = Encoding.UTF8.GetBytes(nickname.ToCharArray());

                url += "&nickname=1";
            }

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "Application/json");


            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(url);
            url = Encoding.UTF8.GetString(bytes);

            HTTPRequest request = new HTTPRequest(new Uri(url), BestHTTP.HTTPMethods.Post, ConnectResponse);
            request.RawData = data;
            request.AddHeader("Content-Type", "Application/json");
            request.Send();
        }

        /// <summary>
        /// A status message other than "OK" fails the request. Otherwise the body is checked twice
        /// against the codes "-1" to "-6", first as a quote-stripped string and then as element 0
        /// of a JSON array. Example: a body of "-4" in quotes maps to ERROR_SUSPENDED. A body of
        /// ["abc","0",3] fails the first check, then parses to the token "abc". A body that is not
        /// a JSON array throws and lands in the catch below.
        /// </summary>
        public void ConnectResponse(HTTPRequest request, HTTPResponse response)
        {
            try
            {
                Debug.LogWarning("Login Response " + response.DataAsText);


                if (response.Message != "OK")
                {
                    if (curState == GSWebSocketManager.States.Reconnecting)
                    {
                        dataManager.OnReconnectFail();
                    }
                    else
                    {
                        dataManager.OnLoginFailed(GSConnectionErrorType.ERROR_LOGIN_LINK);
                    }

                    fsm.ApplyTransition(Transitions.Fail);
                }
                else
                {
                    sessionToken = Encoding.UTF8.GetString(response.Data);
                    Debug.Log("MyToken received");
                    sessionToken = sessionToken.Replace("\"", string.Empty);

                    if (sessionToken == "-1")
                    {
                        LoginFail(GSConnectionErrorType.ERROR_LOGIN_VERI);
                    }
                    else if (sessionToken == "-2")
                    {
                        LoginFail(GSConnectionErrorType.ERROR_REQUIRE_NICKNAME);
                    }
                    else if (sessionToken == "-3")
                    {
                        LoginFail(GSConnectionErrorType.ERROR_CREATE_NICKNAME);
                    }
                    else if (sessionToken == "-4")
                    {
                        LoginFail(GSConnectionErrorType.ERROR_SUSPENDED);
                    }
                    else if (sessionToken == "-5")
                    {
                        LoginFail(GSConnectionErrorType.ERROR_NO_PERMISSION);
                    }
                    else if (sessionToken == "-6")
                    {
                        LoginFail(GSConnectionErrorType.ERROR_SPECIAL_FIRST_LOGIN);
                    }
                    else
                    {
                        Debug.Log("Response -> " + Encoding.UTF8.GetString(response.Data) + " success and we passed the token to the next connect socket");
                        JSONNode data = JSON.Parse(Encoding.UTF8.GetString(response.Data));
                        JSONArray arrayData = data.AsArray;

                        // JSONNode converts implicitly to string, replacing the quote-stripped
                        // body with the array's first element, which is the value used from here
                        // on as the token and AES key.
                        sessionToken = arrayData[0];
                        if (sessionToken == "-1")
                        {
                            LoginFail(GSConnectionErrorType.ERROR_LOGIN_VERI);
                        }
                        else if (sessionToken == "-2")
                        {
                            LoginFail(GSConnectionErrorType.ERROR_REQUIRE_NICKNAME);
                        }
                        else if (sessionToken == "-3")
                        {
                            LoginFail(GSConnectionErrorType.ERROR_CREATE_NICKNAME);
                        }
                        else if (sessionToken == "-4")
                        {
                            LoginFail(GSConnectionErrorType.ERROR_SUSPENDED);
                        }
                        else if (sessionToken == "-5")
                        {
                            LoginFail(GSConnectionErrorType.ERROR_NO_PERMISSION);
                        }
                        else if (sessionToken == "-6")
                        {
                            LoginFail(GSConnectionErrorType.ERROR_SPECIAL_FIRST_LOGIN);
                        }
                        else
                        {
                            Debug.LogWarning(curState);
                            // Only Logining applies Success here; in Reconnecting the state is
                            // left alone until the first decrypted socket message completes the
                            // reconnect.
                            if (GSWebSocketManager.States.Logining == curState)
                            {
                                dataManager.LoginSuccess();
                                fsm.ApplyTransition(Transitions.Success);
                            }


                            string isFirstLogin = arrayData[1];
                            int areaIndex = arrayData[2].AsInt;

                            // Runs whether or not the state moved to Logined, so a reconnect also
                            // opens a new socket.
                            ConnectSocket("203.0.113.10", 9090);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message + "  " + e.StackTrace);

                // Any exception, including a malformed JSON body or missing array elements, is
                // reported as a reconnect failure or as ERROR_LOGIN_VERI, then Fail is applied.
                if (curState == GSWebSocketManager.States.Reconnecting)
                {
                    dataManager.OnReconnectFail();
                }
                else
                {
                    dataManager.OnLoginFailed(GSConnectionErrorType.ERROR_LOGIN_VERI);
                }

                fsm.ApplyTransition(Transitions.Fail);
            }
        }
        #endregion


        #region Socket Wrapper
        /// <summary>
        /// Only moves to ConnectingSocket from Logined; in Reconnecting the state is kept, so
        /// OnOpen skips its transition and the reconnect is completed later in
        /// ProcessIncomingMessage. Each call creates a new socket, and the handlers are attached
        /// before Open so no event is missed.
        /// </summary>
        private void ConnectSocket(string ip, int port)
        {
            if (curState == States.Logined)
            {
                fsm.ApplyTransition(Transitions.ConnectSocket);
                dataManager.OnConnectingSocket();
            }

            string url = "wss://" + ip + ":" + port.ToString() + "/websocket";
            Debug.LogWarning(url);

            webSocket = new WebSocket(new Uri(url));

            // Subscribe to the WS events
            webSocket.OnOpen += OnOpen;
            webSocket.OnMessage += OnMessageReceived;
            webSocket.OnClosed += OnClosed;
            webSocket.OnError += OnError;

            webSocket.Open();
        }

        /// <summary>
        /// Moves ConnectingSocket to Verifying, then sends the token. Because the state is not
        /// ReadyToPlay, SendData sends it unencrypted.
        /// </summary>
        void OnOpen(WebSocket ws)
        {
            Debug.Log("On Web Socket Connect " + curState.ToString());
            if (curState == States.ConnectingSocket)
            {
                fsm.ApplyTransition(Transitions.Success);
                dataManager.OnConnectSocketSuccess();
            }

            SendData(sessionToken);
        }

        /// <summary>
        /// Each text frame goes through ProcessCommand, which checks for raw control messages
        /// before decrypting.
        /// </summary>
        void OnMessageReceived(WebSocket ws, string message)
        {
            Debug.Log("<color=green>Reveive Data : </color>" + message);
            ProcessCommand(message);
        }

        /// <summary>
        /// First suspends a ReadyToPlay session, then decides from ReadyReconnect. DIS_SERVER,
        /// NONE, SESSION_EXPIRED, FORCE_OUT or a user request force the user out to ReadyLogin.
        /// Other errors such as ERROR_GS_DUP or TIME_OUT call OnRetryLogin and leave the state at
        /// ReadyReconnect, ready for ReconnectToGame.
        /// </summary>
        void OnClosed(WebSocket ws, UInt16 code, string message)
        {
            if (curState == States.ReadyToPlay)
            {
                fsm.ApplyTransition(Transitions.Suspend);
            }

            Debug.Log("<color=red>Disconnected : </color>" + previousConnectionError + " CurState : " + curState);
            if (curState == States.ReadyReconnect)
            {
                if (previousConnectionError == GSConnectionErrorType.DIS_SERVER || previousConnectionError == GSConnectionErrorType.NONE || previousConnectionError == GSConnectionErrorType.SESSION_EXPIRED
                    || previousConnectionError == GSConnectionErrorType.FORCE_OUT || isUserRequestedDisconnect)
                {
                    fsm.ApplyTransition(Transitions.ForceOut);
                    dataManager.OnDisconnect(previousConnectionError);
                }
                else
                {
                    dataManager.OnRetryLogin();
                }
            }

            // Cleared so the next close starts from NONE unless a new error is recorded first.
            previousConnectionError = GSConnectionErrorType.NONE;
        }

        /// <summary>
        /// Handles errors per state: ReadyToPlay suspends, ConnectingSocket fails back to
        /// ReadyLogin, and Verifying or Reconnecting fail and also close the socket.
        /// </summary>
        void OnError(WebSocket ws, Exception ex)
        {
            Debug.LogError("Web Socket Error : " + ex.Message + " " + ex.StackTrace);
            if (curState == States.ReadyToPlay)
            {
                fsm.ApplyTransition(Transitions.Suspend);
            }
            else if (curState == States.ConnectingSocket)
            {
                fsm.ApplyTransition(Transitions.Fail);

                dataManager.OnConnectSocketFailed();
            }
            else if (curState == States.Verifying)
            {
                fsm.ApplyTransition(Transitions.Fail);
                webSocket.Close();
                dataManager.OnVerifyFailed();
            }
            else if (curState == States.Reconnecting)
            {
                fsm.ApplyTransition(Transitions.Fail);
                webSocket.Close();
                dataManager.OnReconnectFail();
            }

            // Applies the same force-out or retry decision as OnClosed once the suspend above has
            // reached ReadyReconnect; unlike OnClosed, it leaves previousConnectionError as it is.
            if (curState == States.ReadyReconnect)
            {
                if (previousConnectionError == GSConnectionErrorType.DIS_SERVER || previousConnectionError == GSConnectionErrorType.NONE || previousConnectionError == GSConnectionErrorType.SESSION_EXPIRED
                    || previousConnectionError == GSConnectionErrorType.FORCE_OUT || isUserRequestedDisconnect)
                {
                    fsm.ApplyTransition(Transitions.ForceOut);
                    dataManager.OnDisconnect(previousConnectionError);
                }
                else
                {
                    dataManager.OnRetryLogin();
                }


            }
        }

        /// <summary>
        /// Only in ReadyToPlay is the payload encrypted with the token as key, converted to a
        /// string and wrapped in square brackets. Earlier states, such as the token sent by OnOpen,
        /// go out as plain text. Exceptions are swallowed and logged only when they carry a
        /// message.
        /// </summary>
        public void SendData(string data)
        {
            try
            {
                Debug.Log("<color=orange>Send Data : " + curState + " </color>" + data);
                if (curState == States.ReadyToPlay)
                {
                    data = AESEncryption.ByteArrayToString(AESEncryption.AES_Encrypt(data, sessionToken));
                    data = "[" + data + "]";
                }

                webSocket.Send(data);
            }
            catch (Exception e)
            {
                if (!string.IsNullOrEmpty(e.Message))
                {
                    Debug.LogError("Send Data Error : " + e.Message + " " + e.StackTrace);
                }
            }
        }

        /// <summary>
        /// The two control strings are compared on the raw frame before decryption. Any other frame
        /// is converted to bytes and decrypted with the token. Frames that fail conversion or
        /// decryption are logged and dropped without any state change.
        /// </summary>
        private void ProcessCommand(string data)
        {
            if (data == "netty::0")
            {
                ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_DUP);
                return;
            }
            else if (data == "netty::-1")
            {
                ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_VERI);
                return;
            }

            try
            {
                byte[] b = AESEncryption.StringToByteArray(data);

                string msg = AESEncryption.AES_Decrypt(b, sessionToken);
                ProcessIncomingMessage(msg);
            }
            catch (Exception e)
            {
                Debug.LogError("are we getting rubbish data ? : " + data);
                Debug.LogError("something happened:" + e.Message + "\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// The decrypted text is checked for control messages first; this set adds -2, -3 and -4.
        /// It is then split on the actionId prefix so several JSON objects in one frame are
        /// delivered separately, with the prefix added back to each piece. Example: two objects
        /// back to back split into an empty string and two pieces; the empty first piece is skipped
        /// and two messages are delivered.
        /// </summary>
        private void ProcessIncomingMessage(string data)
        {
            Debug.Log("Entering Process Incoming with data: " + data + ":: time: ");
            if (data == "netty::0")
            {
                Debug.Log("Entering Process Incoming with data: " + data + ":: time: ");
                ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_DUP);
                return;
            }
            else if (data == "netty::-1")
            {
                Debug.Log("Entering Process Incoming with data: " + data + ":: time: ");
                ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_VERI);
                return;
            }
            else if (data == "netty::-2")
            {
                ReceiveNettyMsg(GSConnectionErrorType.SESSION_EXPIRED);
                return;
            }
            else if (data == "netty::-3")
            {
                ReceiveNettyMsg(GSConnectionErrorType.FORCE_OUT);
                return;
            }
            else if (data == "netty::-4")
            {
                ReceiveNettyMsg(GSConnectionErrorType.TIME_OUT);
                return;
            }

            string[] split = data.Split(new string[] { "{\"actionId\":" }, StringSplitOptions.None);

            foreach (string item in split)
            {
                if (item.Length > 0)
                {
                    if (item == "netty::0")
                    {
                        Debug.Log("Entering Process Incoming with data: " + data + ":: time: ");
                        ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_DUP);
                        return;
                    }
                    else if (item == "netty::-1")
                    {
                        Debug.Log("Entering Process Incoming with data: " + data + ":: time: ");
                        ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_VERI);
                        return;
                    }

                    // The first delivered piece completes Verifying or Reconnecting, moving the
                    // machine to ReadyToPlay, and from then on SendData encrypts.
                    if (curState == States.Verifying)
                    {
                        fsm.ApplyTransition(Transitions.Success);
                        dataManager.OnVerifySuccess();
                    }
                    else if (curState == States.Reconnecting)
                    {
                        fsm.ApplyTransition(Transitions.Success);
                        dataManager.OnReconnectSuccess();
                    }

                    string msg = "{\"actionId\":" + item;

                    dataManager.OnReceiveConnectionMessage(msg);
                }
            }
            return;
        }

        #endregion

        /// <summary>
        /// Disconnect the connection.
        /// </summary>
        public void Disconnect(GSConnectionErrorType type = GSConnectionErrorType.NONE)
        {

            // Only acts in ReadyToPlay. It suspends first so the close handler finds
            // ReadyReconnect rather than suspending again. A NONE type marks a user request, which
            // always forces the user out; any other type is stored, so passing TIME_OUT leads to
            // OnRetryLogin.
            if (curState == States.ReadyToPlay)
            {
                fsm.ApplyTransition(Transitions.Suspend);

                if (type == GSConnectionErrorType.NONE)
                {
                    isUserRequestedDisconnect = true;
                }

                if (type != GSConnectionErrorType.NONE)
                {
                    previousConnectionError = type;
                }

                webSocket.Close();
            }
        }
    }
}
