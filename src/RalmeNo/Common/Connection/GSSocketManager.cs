/*
 * Runs a game-server login and a persistent socket session for a DataManager, with one finite
 * state machine gating every step. Login goes Init → CheckingVersion → ReadyLogin → Logining →
 * Logined → ConnectingSocket → Verifying → ReadyToPlay. CheckVersion or SkipVersionChangeState
 * comes first, then ConnectHttp posts credentials; its callback ConnectResponse extracts a session
 * token and socket endpoint and opens the socket. On connect the token is sent, and the first
 * action message received moves Verifying to ReadyToPlay. The token also serves as the AES key for
 * all later traffic. Socket callbacks, "netty::" control strings and Disconnect record an error
 * type, which OnDisconnect reads to choose between a forced logout and a reconnect retry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Net.Sockets;
using WebSocketSharp;
using RalmeNo.Common.Security;
using RalmeNo.Common.Data;
using RalmeNo.Common.Connection;
using Common.Fsm;
using SimpleJSON;
using BestHTTP;
using System.Text;

namespace RalmeNo.Common.Connection
{
	public class GSSocketManager
	{
		private const int READ_BUFFER_SIZE = 8142;	
		private byte[] readBuffer = new byte[READ_BUFFER_SIZE];
		private TcpClient client;
		/// <summary>
		/// Holds the login result: first the raw HTTP body, then the first JSON array element. It
		/// is the AES key in SendData and ProcessCommand, and incoming data is dropped while it is
		/// empty.
		/// </summary>
		private string res = string.Empty;
		/// <summary>
		/// Set by ReceiveNettyMsg, Disconnect or a decrypted "netty::0". OnDisconnect reads it
		/// once, then resets it to NONE.
		/// </summary>
		private GSConnectionErrorType previousConnectionError = GSConnectionErrorType.NONE;
		private string sessionToken = string.Empty;

		/// <summary>
		/// Set only by Disconnect with type NONE and cleared by ConnectHttp. While set,
		/// OnDisconnect forces a logout instead of a retry.
		/// </summary>
		protected bool isUserRequestedDisconnect;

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
		protected enum Transitions
		{
			StartCheckVersion,
			StartLogin,
			ConnectSocket,		
			StartReconnect,            
			Suspend,
			ForceOut,
			Success,
			Fail,
		}

		[Header("Properties")]
		public bool isDemo = true;
 
		private DataManager dataManager;
		private SocketClient socketClient;
		private FiniteStateMachine fsm;

		/// <summary>
		/// The FSM is built before the socket handlers are registered, so every callback can read
		/// curState.
		/// </summary>
		public GSSocketManager(DataManager dataManager)
		{
			this.dataManager = dataManager;
		    this.InitFsm();
			socketClient = new SocketClient();
			socketClient.AddEventDelegate(SocketEvent.ON_CONNECT, this.OnConnect);
			socketClient.AddEventDelegate(SocketEvent.ON_MESSAGE, this.OnMessage);
			socketClient.AddEventDelegate(SocketEvent.ON_ERROR, this.OnError);
			socketClient.AddEventDelegate(SocketEvent.ON_DISCONNECT, this.OnDisconnect);
		}

		protected States curState
		{
		    get { return (States)fsm.GetCurrentState(); }
		}

		/// <summary>
		/// Applies two transitions, Init → CheckingVersion → ReadyLogin. This only moves the state
		/// while the FSM is in Init.
		/// </summary>
		public void SkipVersionChangeState()
		{
			fsm.ApplyTransition(Transitions.StartCheckVersion);
			fsm.ApplyTransition(Transitions.Success);
		}
		/// <summary>
		/// Socket events reach OnConnect, OnMessage, OnError and OnDisconnect through this call.
		/// Exceptions are logged here and not rethrown.
		/// </summary>
		public void ProcessEvent()
		{
			try
			{
				socketClient.ProcessEvent();
			}
			catch (Exception e)
			{
				Debug.Log("Process Event Exception: "+e.Message +" "+ e.StackTrace);
			}
		}

		public void CleanUp()
		{
			socketClient.CleanUp();
		}
        
		/// <summary>
		/// Only acts from ReadyReconnect, the state OnDisconnect leaves behind after a retryable
		/// error. The HTTP login is then repeated while the FSM is in Reconnecting.
		/// </summary>
		public void ReconnectToGame(string url, string username, string password)
		{
            Debug.LogWarning("Reconnect Now : " + curState);
			if (curState == States.ReadyReconnect)
			{
				fsm.ApplyTransition(Transitions.StartReconnect);
				dataManager.OnReconnecting();
				this.ConnectHttp( url, username, password, null, null);	
			}
		}

		private void OnConnect(SocketBaseEvent evt)
		{
			Debug.Log("On Socket Connect " + this.curState.ToString());
			// After Success the state is Verifying, so SendData sends the token unencrypted.
			// Encryption applies only in ReadyToPlay.
			if (curState == States.ConnectingSocket)
			{
				fsm.ApplyTransition(Transitions.Success);
				dataManager.OnConnectSocketSuccess();
			}
			this.SendData(sessionToken);
		}

		private void OnMessage(SocketBaseEvent evt)
		{
			// Messages arriving in any other state are discarded without processing.
			if (curState == States.Verifying ||curState == States.ReadyToPlay || curState == States.Reconnecting)
			{
				this.ProcessCommand((string)evt.Params["message"]);
			}
		}

		private void OnError(SocketBaseEvent evt)
		{
			Debug.LogError("\n\nSocket Error : " + (string)evt.Params["errorMessage"]);
			// Each failing phase is reported to its own DataManager callback. In any other state
			// the error is only logged.
			if (curState == States.ConnectingSocket)
			{
				fsm.ApplyTransition(Transitions.Fail);
				dataManager.OnConnectSocketFailed();
			}
			else if (curState == States.Verifying)
			{
				dataManager.OnVerifyFailed();
				fsm.ApplyTransition(Transitions.Fail);
			}
			else if (curState == States.Reconnecting)
			{
				fsm.ApplyTransition(Transitions.Fail);
				dataManager.OnReconnectFail();
			}
		}

		private void OnDisconnect(SocketBaseEvent evt)
		{
			// Suspend must run first so the check below sees ReadyReconnect.
			if (curState == States.ReadyToPlay)
			{
				fsm.ApplyTransition(Transitions.Suspend);
			}

			Debug.Log("<color=red>Disconnected : </color>" + previousConnectionError+  " CurState : " + this.curState);
			if (curState == States.ReadyReconnect)
			{
                // Server disconnects, no recorded error, expired sessions, forced logouts and
                // user-requested disconnects all end in ForceOut back to ReadyLogin. Any other
                // recorded error, e.g. TIME_OUT, leaves the state in ReadyReconnect and asks
                // DataManager to retry.
                if (previousConnectionError == GSConnectionErrorType.DIS_SERVER ||
                    previousConnectionError == GSConnectionErrorType.NONE ||
                    previousConnectionError == GSConnectionErrorType.SESSION_EXPIRED ||
                    previousConnectionError == GSConnectionErrorType.FORCE_OUT ||
                    isUserRequestedDisconnect)
                {
                    fsm.ApplyTransition(Transitions.ForceOut);
                    dataManager.OnDisconnect(previousConnectionError);
                }
                else
                {
                    dataManager.OnRetryLogin();
                }
            }
            // Cleared so a recorded error affects only this one disconnect.
            previousConnectionError = GSConnectionErrorType.NONE;
		}
			
		private void InitFsm()
		{
			fsm = new FiniteStateMachine();
			fsm.AddAllStates(typeof(States));

			// Every failure after login returns to ReadyLogin, except a failed version check,
			// which returns to Init. Suspend is defined only from ReadyToPlay.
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
			fsm.onStateChange = this.OnStateChange;
		}

		private void LoginFail(GSConnectionErrorType errorType)
		{
			fsm.ApplyTransition(Transitions.Fail);
			dataManager.OnLoginFailed(errorType);
		}

		/// <summary>
		/// The error is stored before CleanUp so a later OnDisconnect can classify it.
		/// </summary>
		private void ReceiveNettyMsg(GSConnectionErrorType errorType, string gameType = "")
		{
			Debug.LogWarning("Receive Netty Msg ::: " + errorType);
			if (curState == States.Verifying)
			{
				fsm.ApplyTransition(Transitions.Fail);
				dataManager.OnVerifyFailed();
				// For GAME_LOCK, gameType is the whole "netty::-5…" message. The first 11
				// characters are dropped, i.e. the 9-character prefix plus two more, and the
				// remainder goes to OnGameLock. The length guard keeps Substring from throwing.
				if (errorType == GSConnectionErrorType.GAME_LOCK && gameType.Length >= 11)
				{
					dataManager.OnGameLock(gameType.Substring(11));
				}
			}
			else if (curState == States.Reconnecting)
			{
				fsm.ApplyTransition(Transitions.Fail);
				dataManager.OnReconnectFail();
			}
			previousConnectionError = errorType;
			CleanUp();
		}           
        

		private void OnStateChange(int fromState, int toState, int transition)
		{
		}

		/// <summary>
		/// Must be run as a coroutine. With no network it reports failure without touching the FSM.
		/// Otherwise it posts the body "Test" and treats the whole response text as the version
		/// string.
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
		        string version = string.Empty;
			
		        Dictionary<string, string> headers = new Dictionary<string, string>();
		        headers.Add("Content-Type", "Application/json");
			
		        WWW www = new WWW(url, System.Text.Encoding.UTF8.GetBytes("Test"), headers);  // headers
		        yield return www;
			
		        Debug.Log("www.text  " + www.error + " : " + www.text);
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
            
		/// <summary>
		/// The given url must already end where a query parameter can start, since "username=" is
		/// appended directly. The POST body is "Test", or the URL-encoded nickname's bytes when one
		/// is given. In that case the query only carries nickname=1.
		/// </summary>
		public void ConnectHttp(string url, string username, string password, string nickname, Action onComplete = null)
		{                   
			fsm.ApplyTransition(Transitions.StartLogin);
			this.isUserRequestedDisconnect = false;
            
			url = url + "username=" + username.UrlEncode() + "&password=" + password.UrlEncode();
			byte[] bowser = System.Text.Encoding.UTF8.GetBytes("Test");

			if (nickname != null)
			{
				nickname = nickname.UrlEncode();
				bowser = System.Text.Encoding.UTF8.GetBytes(nickname.ToCharArray());
				url += "&nickname=" + "1";
			}

			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "Application/json");

			byte[] escapedURLBytes = System.Text.Encoding.UTF8.GetBytes(url);
			url = System.Text.Encoding.UTF8.GetString(escapedURLBytes);
			HTTPRequest request = new HTTPRequest(new Uri(url), BestHTTP.HTTPMethods.Post, ConnectResponse);
			request.RawData = bowser;
			request.AddHeader("Content-Type", "Application/json");
			request.Send();
		}

		/// <summary>
		/// Status other than "OK" fails the login, or the reconnect while Reconnecting. The body,
		/// with quotes stripped, may be a bare code from "-1" to "-6", each mapped to its login
		/// error. Otherwise it is parsed as an array such as ["tok","host",9000]: element 0 becomes
		/// the token and is checked against the same codes, then elements 1 and 2 are the socket
		/// host and port.
		/// </summary>
		public void ConnectResponse(BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response)
		{
			try
			{

				if (response.Message != "OK")
				{

					Debug.Log(response.Message);
					if (curState == States.Reconnecting)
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
					sessionToken = System.Text.Encoding.UTF8.GetString(response.Data);

					sessionToken = sessionToken.Replace("\"", System.String.Empty);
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
						JSONNode jsonData = JSON.Parse(System.Text.Encoding.UTF8.GetString(response.Data));
						JSONArray jsonDataArray = jsonData.AsArray;

						sessionToken = jsonDataArray[0];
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
							// Success is applied only from Logining. On a reconnect the state
							// stays Reconnecting and ConnectSocket skips its transition.
							if (curState == States.Logining)
							{
								dataManager.LoginSuccess();
								fsm.ApplyTransition(Transitions.Success);
							}
							string ip = jsonDataArray[1];
							int port = jsonDataArray[2].AsInt;
							ConnectSocket(ip, port);
						}         
					}
				}
			}          
			catch (Exception e)
			{
				// Any exception while reading the response, including JSON parsing or array
				// indexing, counts as a verification or reconnect failure.
				if (curState == States.Reconnecting)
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

		/// <summary>
		/// Used when the token and endpoint are obtained without ConnectHttp. From Init the FSM is
		/// set straight to Logined without any transition, so ConnectSocket can then apply its
		/// ConnectSocket transition.
		/// </summary>
		public void ConnectSocket(string ip, int port, string token)
		{
			sessionToken = token;

			if (curState == States.Init)
			{
				fsm.SetCurrentState(States.Logined);
			}

			Debug.Log("Connect Socket Success");
			ConnectSocket(ip, port);	
		}
								
		/// <summary>
		/// After StartReconnect the state is forced to Logined, so this path reaches ReadyToPlay
		/// through ConnectingSocket and Verifying rather than through Reconnecting's Success.
		/// </summary>
		public void ReconnectSocket(string ip, int port, string token)
		{
			if (curState == States.ReadyReconnect)
			{
				fsm.ApplyTransition(Transitions.StartReconnect);
				dataManager.OnReconnecting();
				sessionToken = token;
				fsm.SetCurrentState(States.Logined);
				Debug.Log("Connect Socket");
				ConnectSocket(ip, port);	
			}
		}

		public void ConnectSocket(string ip, int port)
		{
			// Outside Logined the socket is still opened, but no state change or DataManager
			// notice happens.
			if (curState == States.Logined)
			{
				fsm.ApplyTransition(Transitions.ConnectSocket);	
				dataManager.OnConnectingSocket();
			}

			Debug.Log("Connect To Socket: " + ip + " port: " + port);
			socketClient.ConnectSocket(ip, port);
		}

		public void SendData(string data)
		{
			// In ReadyToPlay the payload is AES-encrypted with the session token and wrapped in
			// brackets. In Verifying it goes out as is. In every other state nothing is sent.
			if (curState == States.ReadyToPlay)
			{
				data = AESEncryption.ByteArrayToString(AESEncryption.AES_Encrypt(data, sessionToken));
				data = "[" + data + "]";
			}

			if (curState == States.ReadyToPlay || curState == States.Verifying)
			{
				socketClient.Send(data);
			}
		}

		private void ProcessCommand(string data)
		{
			// These two control strings are recognised in plain text before decryption is tried.
			if (data == "netty::0")
			{             
				ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_DUP, string.Empty);
				return;
			}
			else if (data == "netty::-1")
			{
				ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_VERI, string.Empty);
				return;
			}

			try
			{                
				// Other data is decrypted with the session token, and a failure to convert or
				// decrypt is only logged. While the token is empty, as after Disconnect, the data
				// is ignored.
				if (sessionToken != string.Empty)
				{
					byte[] clientCipher = AESEncryption.StringToByteArray(data);
					string s = AESEncryption.AES_Decrypt(clientCipher, sessionToken);
					ProcessIncomingMessage(s);
				}
			}
			catch (Exception e)
			{
				Debug.LogError("are we getting rubbish data ? : " + data);
				Debug.LogError("something happened:" + e.Message + "\n" + e.StackTrace);
			}
		}

		private void ProcessIncomingMessage(string data)
		{
			if (data == "netty::0")
			{
				Debug.Log("Entering Process Incoming with data: " + data + ":: time: ");
				// Only records the error, with no state change or CleanUp. It takes effect at the
				// next OnDisconnect.
				previousConnectionError = GSConnectionErrorType.ERROR_GS_DUP;
				return;
			}
			else if (data == "netty::-1")
			{
				Debug.Log("Entering Process Incoming with data: " + data + ":: time: ");
				ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_DUP, string.Empty);
				return;
			}
			else if (data == "netty::-2")
			{
				ReceiveNettyMsg(GSConnectionErrorType.SESSION_EXPIRED, string.Empty);
				return;
			}
			else if(data == "netty::-3")
			{
				ReceiveNettyMsg(GSConnectionErrorType.FORCE_OUT, string.Empty);
				return;
			}
			else if(data == "netty::-4")
			{
				ReceiveNettyMsg(GSConnectionErrorType.TIME_OUT, string.Empty);
				return;
			}
			else if(data.StartsWith("netty::-5", StringComparison.Ordinal))
			{
				Debug.Log("This is netty 5 message : " + data);
				ReceiveNettyMsg(GSConnectionErrorType.GAME_LOCK,data);
				return;
			}


			// A frame may hold several JSON actions back to back. Splitting on the {"actionId":
			// prefix and re-adding it turns {"actionId":1,…}{"actionId":2,…} into two messages.
			// Any leading text before the first prefix also becomes an entry and gets the prefix
			// added.
			string []split = data.Split(new string[]{"{\"actionId\":"}, StringSplitOptions.RemoveEmptyEntries);

			foreach(var actionMsg in split)
			{
				if (actionMsg.Length > 0)
				{

					if (actionMsg == "netty::0")
					{
						Debug.Log("Entering Process Incoming with data: " + data + ":: time: ");
						ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_DUP, string.Empty);
						return;
					}
					else if (actionMsg == "netty::-1")
					{
						Debug.Log("Entering Process Incoming with data: " + data + ":: time: ");
						ReceiveNettyMsg(GSConnectionErrorType.ERROR_GS_VERI, string.Empty);
						return;
					}

					// Only the first action changes state: Verifying or Reconnecting becomes
					// ReadyToPlay, and later actions in the same frame pass straight through.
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
					string response = "{\"actionId\":" + actionMsg;
					dataManager.OnReceiveConnectionMessage(response);
				
				}
			}

			return;
		}

		/// <summary>
		/// Acts only in ReadyToPlay or Verifying. A type of NONE marks the disconnect as
		/// user-requested; any other type is kept for OnDisconnect. The token is cleared so any
		/// further incoming data is ignored.
		/// </summary>
		public void Disconnect(GSConnectionErrorType type = GSConnectionErrorType.NONE)
		{
		    if (curState == States.ReadyToPlay || this.curState == States.Verifying)
		    {
                this.fsm.ApplyTransition(Transitions.Suspend);
		        this.CleanUp();
		        if (type == GSConnectionErrorType.NONE)
		        {
		            this.isUserRequestedDisconnect = true;
		        }
		        if (type != GSConnectionErrorType.NONE)
		        {
		            this.previousConnectionError = type;
		        }
		        this.sessionToken = string.Empty;
		    }
		}
	}
}
