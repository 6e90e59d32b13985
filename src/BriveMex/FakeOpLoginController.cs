/*
 * Runs a login chain that replaces the normal user authentication, and the environment code read
 * from the game manager chooses which chain runs. DEV and SIMULATOR send one request through
 * DoConnectionFakeOpLogin and finish when its response is resolved. UAT and PROD send version,
 * then login, then gamelogin when hasGameLogin is set, and each request is sent from
 * OnDataReceived while it handles the previous response. Each resolver writes parsed fields into
 * shared state on ValbeTiaGameManager and the lobby service manager, and the next request reads
 * that state. The completion callback gets the outcome when the last step resolves or an earlier
 * step fails; an unrecognized environment only logs and never calls it.
 */
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;
using BestHTTP;
using BriveMex.Network;

namespace BriveMex
{
	public class FakeOpLoginController : LobbyServiceManager.IServiceDataResolver
	{
		/// <summary>
		/// Filled by JsonUtility by matching public field names to JSON keys; only Status and
		/// SessionId are read here.
		/// </summary>
		[System.Serializable]
		public class OpLoginResponse //for non TRIM only (e.g. DEV)
		{
			public string ProtocolVersion;
			public string SessionId;
			public int Status;
			public string StatusDescription;
			public string GameServerUrl;
		}

		/// <summary>
		/// Set by DoFakeLogin and called where the chain ends; it may be null, so each call is
		/// guarded.
		/// </summary>
		private System.Action<bool> OnLoginProcessCompleted;


		/// <summary>
		/// Cast from the game manager's environment code in DoFakeLogin and decides which chain
		/// starts.
		/// </summary>
		private Configuration.Environment currentEnv = Configuration.Environment.UNASSIGNED;
		/// <summary>
		/// When false, a successful UAT/PROD login completes the chain without sending gamelogin.
		/// </summary>
		private bool hasGameLogin = true;

		/// <summary>
		/// Perform Fake Login, that will replace original User Authentication Flow (used for direct client device access)
		/// </summary>
		public FakeOpLoginController(string _gameServiceUrl, string _protocolVersion, string _gameId, string _clientPlatform, string _username, string _opId, bool _hasGameLogin, System.Action<bool> _onLoginProcessCompleted)
		{
			// Requests go out from inside the constructor, and this instance is passed as the
			// resolver, so every response comes back to OnDataReceived.
			DoFakeLogin(_gameServiceUrl, _protocolVersion, _gameId, _clientPlatform, _username, _opId, _hasGameLogin, _onLoginProcessCompleted);
		}

		public FakeOpLoginController(string _gameServiceUrl, string _protocolVersion, string _gameId, string _clientPlatform, string _username, string _opId, System.Action<bool> _onLoginProcessCompleted)
		{
			// Same as the other constructor, with the gamelogin step turned on.
			DoFakeLogin(_gameServiceUrl, _protocolVersion, _gameId, _clientPlatform, _username, _opId, true, _onLoginProcessCompleted);			
		}

		/// <summary>
		/// The main custom callback method that need to be defined per service type
		/// </summary>
		public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
		{
			// _resolveResult is an out parameter, so each case, including default, assigns it.
			switch(_serviceType)
			{
				case LobbyServiceAPI.fakeOpLogin:
					// Ends the DEV/SIMULATOR chain: the fake login result goes straight to the
					// callback.
					_resolveResult = ResolveFakeLoginData(_response);
					//spill out back to ValbeTiaGameManager
					if(OnLoginProcessCompleted != null)
					{
						OnLoginProcessCompleted(_resolveResult);
					}
					break;
				case LobbyServiceAPI.version:
					// First UAT/PROD step; on success it sends login, and on failure it reports
					// false and stops.
					_resolveResult = ResolveVersionData(_response);
					Debug.LogFormat("<color=green>Fake login {0} response received, sending out {1} request.</color>", LobbyServiceAPI.version.ToString().ToUpper(), LobbyServiceAPI.login.ToString().ToUpper());

					if (_resolveResult)
					{
						//additional filfilment and requestType assignment
						RequestPlayerLogin loginData = new RequestPlayerLogin();
						// The credentials come from loginData already held by the game manager;
						// this controller does not set them.
						loginData.playerLoginId = ValbeTiaGameManager.Instance.loginData.playerId;
						loginData.playerPassword = ValbeTiaGameManager.Instance.loginData.playerPassword;
						loginData.appKey = Configuration.CurrentAppKeyString;

						// ResolveVersionData has just refilled serviceData, including the login
						// entry in lobbyServiceApiDict, before this request is sent.
						ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.login, HTTPMethods.Post, this, true, loginData);
					}
					else
					{
						if(OnLoginProcessCompleted != null)
						{
							OnLoginProcessCompleted(false);
						}
					}
					break;
				case LobbyServiceAPI.login:
					_resolveResult = ResolveLoginData(_response);
					Debug.LogFormat("<color=green>Fake login {0} response received, sending out {1} request.</color>", LobbyServiceAPI.login.ToString().ToUpper(), LobbyServiceAPI.gamelogin.ToString().ToUpper());

					if (_resolveResult)
					{
						//additional filfilment and requestType assignment
						if (hasGameLogin)
						{
							RequestGameLogin gameLoginData = new RequestGameLogin();
							// The token and operatorId were stored by ResolveLoginData moments
							// before, so gamelogin depends on the login step having succeeded.
							gameLoginData.token = ValbeTiaGameManager.Instance.lobbyServiceToken;
							gameLoginData.clientType = (int)(Configuration.ClientPlatform);
							gameLoginData.gameId = ValbeTiaGameManager.Instance.CurrentGameId;
							gameLoginData.opId = ValbeTiaGameManager.Instance.loginData.operatorId;
							ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.gamelogin, HTTPMethods.Post, this, true, gameLoginData);
						}
						else
						{
							// Without the gamelogin step, a successful login is the end of the
							// chain.
							if(OnLoginProcessCompleted != null)
							{
								OnLoginProcessCompleted(_resolveResult);
							}
						}
					}
					else
					{
						if(OnLoginProcessCompleted != null)
						{
							OnLoginProcessCompleted(false);
						}
					}
					break;
				case LobbyServiceAPI.gamelogin:
					// Last UAT/PROD step; its result is passed to the callback, whether it
					// succeeded or failed.
					_resolveResult = ResolveGameLoginData(_response);
					Debug.LogFormat("<color=green>Fake login {0} response received, env {1} fake login success.</color>", LobbyServiceAPI.gamelogin.ToString().ToUpper(), Configuration.CurrentEnvironment);

					if(OnLoginProcessCompleted != null)
					{
						OnLoginProcessCompleted(_resolveResult);
					}
					break;
				default:
					// Any other service type is not part of this chain; it is logged and reported
					// as unresolved, and the callback is not called.
					Debug.LogFormat("<color=red>Service {0} not a valid fake login process.</color>", _serviceType);
					_resolveResult = false;
					break;
			}
		}

		/// <summary>
		/// Perform Fake Login DEV/UAT/PROD, will do the following fake login sequence for:-
		/// 1) DEV/SIMULATOR : fakeOpLogin process > gamelogin
		/// 2) UAT/PROD : version > login > gamelogin
		/// </summary>
		private void DoFakeLogin(string _gameServiceUrl, string _protocolVersion, string _gameId, string _clientPlatform, string _username, string _opId, bool _hasGameLogin, System.Action<bool> _onLoginProcessCompleted)
		{
			hasGameLogin = _hasGameLogin;
			OnLoginProcessCompleted = _onLoginProcessCompleted;

			// The integer code is cast to the enum; any value other than the four listed falls to
			// default.
			currentEnv = (Configuration.Environment)(ValbeTiaGameManager.Instance.EnvironmentCode());

			switch (currentEnv)
			{
				case Configuration.Environment.DEV:
				case Configuration.Environment.SIMULATOR:
					//start fake login for logType = 1

					RequestFakeOpLogin fakeLoginData = new RequestFakeOpLogin();
					fakeLoginData.ProtocolVersion = _protocolVersion;
					fakeLoginData.SlotId = _gameId;
					// int.Parse throws FormatException on a non-numeric client platform or
					// operator id, and this happens before any request is sent.
					fakeLoginData.Client = int.Parse(_clientPlatform);
					fakeLoginData.LoginId = _username;
					fakeLoginData.OPId = int.Parse(_opId);
					ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnectionFakeOpLogin(_gameServiceUrl, this, fakeLoginData);
					break;
				case Configuration.Environment.UAT:
				case Configuration.Environment.PROD:
					//start fake login for logType = 2
					Debug.LogFormat("<color=green>Fake login started, sending out {0} request.</color>", LobbyServiceAPI.version.ToString().ToUpper());
					ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.version, HTTPMethods.Get, this, true);
					break;
				default:
					Debug.Log("<color=red>Invalid Enviroment to run fake login</color>");
					break;
			}
		}

		/// <summary>
		/// Resolve Fake Login Data for retrieve Session ID for Game Server Login
		/// </summary>
		private bool ResolveFakeLoginData(object _response)
		{
			// The response is expected to be a JSON string; a missing Status stays 0 and so counts
			// as failure.
			OpLoginResponse data = JsonUtility.FromJson<OpLoginResponse>((string)_response);

			if (data.Status == 200)
			{
				// The session id is stored as the game token for the game server.
				ValbeTiaGameManager.Instance.loginGameToken = data.SessionId;

				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Resolve Service response - version checking process
		/// If App Version is up to date, retrieve AssetBundle URL & LobbyService URL
		/// </summary>
		private bool ResolveVersionData(object _response)
		{
			//data process
			JSONNode buffData = JSON.Parse((string)_response);

			// Without a version node the chain stops with a 503 notice whose action returns to app
			// start.
			if (buffData["version"] == null)
			{
				NotifyConnectionError(503, string.Empty
					, ValbeTiaGameManager.ErrorAction.BackToAppStart);

				return false;
			}

			// Each URL is read from a nested node and unescaped before it is stored in
			// serviceData.
			ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.downloadUrl = WWW.UnEscapeURL(buffData["version"]["downloadUrl"]);
			ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.appUrl       = WWW.UnEscapeURL(buffData["version"]["appUrl"]);
			ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.roomUrl      = WWW.UnEscapeURL(buffData["version"]["roomUrl"]);
			ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.iosPlistAPI  = WWW.UnEscapeURL(buffData["api"]["iosPlist"]);
			ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.assetAPI     = WWW.UnEscapeURL(buffData["api"]["asset"]);

			ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceUrl = WWW.UnEscapeURL(buffData["lobby"]["serviceUrl"]);
			// Cleared first so the three entries below replace any left by an earlier version
			// response instead of sitting beside them.
			ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Clear();
			ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.login, buffData["lobby"][LobbyServiceAPI.login.ToString()]);
			ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.gamelogin, buffData["lobby"][LobbyServiceAPI.gamelogin.ToString()]);
			ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.gamelist, buffData["lobby"][LobbyServiceAPI.gamelist.ToString()]);

			// Runs after the URLs above have been stored in serviceData.
			ValbeTiaGameManager.mStreamedContentManager.Initialize();
          
			// When offline, a 503 notice is shown with the default DoNothing action, yet true is
			// still returned, so the login request still goes out.
			if (ValbeTiaGameManager.Instance.IsMobileServiceOffline)
			{
				NotifyConnectionError(503, string.Empty);
			}

			return true;
		}

		/// <summary>
		/// Resolve Service response - Login process 
		/// If success, retrive User Display Name , User Login Id , LobbyService Token & Account Balance
		/// </summary>
		/// <returns>The login data.</returns>
		/// <param name="_response">Response.</param>
		private bool ResolveLoginData(object _response)
		{
			ResponsePlayerInfo playerInfo = JsonUtility.FromJson<ResponsePlayerInfo>((string)_response);

			// The null check comes before details is touched; only status 200 counts as success.
			if ((playerInfo != null) && (playerInfo.details.status == 200))
			{ 
				ValbeTiaGameManager.Instance.loginData.playerName      = playerInfo.player.displayName;
				ValbeTiaGameManager.Instance.loginData.playerId        = playerInfo.player.playerId;
				ValbeTiaGameManager.Instance.lobbyServiceToken         = playerInfo.details.token;
				ValbeTiaGameManager.Instance.loginData.coinRate        = playerInfo.player.coinsRate;
				ValbeTiaGameManager.Instance.loginData.fundBalance     = playerInfo.player.fundBalance;
				ValbeTiaGameManager.Instance.loginData.coinBalance     = playerInfo.player.coinsBalance;
				ValbeTiaGameManager.Instance.loginData.currency        = playerInfo.player.currency;
				ValbeTiaGameManager.Instance.loginData.operatorId      = playerInfo.player.operatorId;
				ValbeTiaGameManager.Instance.IsAgentLogin              =  playerInfo.player.isAgent;
				return true;
			}
			else if(playerInfo != null)
			{
				// LocaleId picks the message: 0 gives description and 1 gives description_cn.
				int LocaleId = ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocaleId;
				string[] errMsg = { playerInfo.details.description , playerInfo.details.description_cn};
				NotifyConnectionError(playerInfo.details.status, errMsg[LocaleId]);
				return false;
			}
			// A null parse result fails silently, without an error notice.
			return false;
		}

		/// <summary>
		/// Resolve Service response - GameLogin process 
		/// If success, retrieve GameLogin Token, GameLogin UrL & GameLogin PlayerId
		/// </summary>
		private bool ResolveGameLoginData(object _response)
		{
			JSONNode buffData = JSON.Parse((string)_response);

			// The status inside details alone decides success; any value but 200 shows
			// details.description as the error.
			int buffStatusCode = buffData["details"]["status"].AsInt;

			if (buffStatusCode == 200)
			{
				// The lobby token from login is replaced by the one returned by gamelogin.
				ValbeTiaGameManager.Instance.lobbyServiceToken     = buffData["details"]["token"];
				ValbeTiaGameManager.Instance.loginGameToken        = buffData["gameLogin"]["gameToken"];
				// The same gameToken is stored as both the game token and the tournament token.
				ValbeTiaGameManager.Instance.loginTournamentToken  = buffData["gameLogin"]["gameToken"];
				
				string unescaped_url = buffData["gameLogin"]["url"];
				ValbeTiaGameManager.Instance.CurrentHTMLType       = HTMLType.Game;
				ValbeTiaGameManager.Instance.LoginHtmlUrl          = unescaped_url;
				// LoginHtmlUrl keeps the raw string; LoginGameUrl is unescaped only when it
				// contains '%', so "a%2Fb" becomes "a/b" and a string without '%' is kept as is.
				ValbeTiaGameManager.Instance.LoginGameUrl          = unescaped_url.Contains("%") ? WWW.UnEscapeURL(unescaped_url) : unescaped_url;

				ValbeTiaGameManager.Instance.loginData.playerId    = buffData["gameLogin"]["playerId"];
				// Balances are read as doubles from the gameLogin node, overwriting the values
				// written by ResolveLoginData.
				ValbeTiaGameManager.Instance.loginData.coinBalance = buffData["gameLogin"]["coinsBalance"].AsDouble;
				ValbeTiaGameManager.Instance.loginData.fundBalance = buffData["gameLogin"]["balance"].AsDouble;

				return true;
			}
			else
			{
				string errMsg = buffData["details"]["description"];
				NotifyConnectionError(buffStatusCode, errMsg);

				return false;
			}
		}

		/// <summary>
		/// Passes straight to the game manager; by default the notice takes no action and has no
		/// dismiss callback.
		/// </summary>
		public void NotifyConnectionError(int _code, string _message, ValbeTiaGameManager.ErrorAction _action = ValbeTiaGameManager.ErrorAction.DoNothing,System.Action _dismissAction = null)
		{
			ValbeTiaGameManager.Instance.NotifyConnectionError(_code, _message, _action,_dismissAction);
		}
	}
}//end of BriveMex
