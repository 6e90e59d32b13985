/*
 * Re-runs the login sequence for a game by posting requests through the lobby service manager and
 * collecting their responses in OnDataReceived. Constructing an instance starts the process: in
 * the UAT and PROD environments it posts a game login straight away. A login response arriving at
 * OnDataReceived is resolved and, when game login is wanted, followed by the game login post. Each
 * resolver copies response fields into the ValbeTiaGameManager singleton and reports failures
 * through the error notification. The caller gets the outcome as true or false through the
 * completion callback.
 */
namespace BriveMex
{
    using UnityEngine;
    using BriveMex.Network;

    public class ReconnectLoginController : LobbyServiceManager.IServiceDataResolver
    {
        /// <summary>
        /// Receives the final result of the sequence. Every branch that ends the sequence invokes
        /// it, and the null-conditional calls allow it to be absent.
        /// </summary>
        private System.Action<bool> OnLoginProcessCompleted;
        private Configuration.Environment currentEnv = Configuration.Environment.UNASSIGNED;
        /// <summary>
        /// When false, a successful login ends the sequence without sending the game login request.
        /// </summary>
        private bool hasGameLogin = true;
        /// <summary>
        /// Handling the reconnection login process for the game
        /// </summary>
        /// <param name="_gameServiceUrl">Game server url</param>
        /// <param name="_gameId">Game ID</param>
        /// <param name="_clientPlatform">Running client platform</param>
        /// <param name="_username">Username of your operator</param>
        /// <param name="_opId">Operator ID</param>
        /// <param name="_onLoginProcessCompleted">Callback for reconnection login completed</param>
        public ReconnectLoginController(string _gameServiceUrl, string _gameId, string _clientPlatform, string _username, string _opId, bool _hasGameLogin, System.Action<bool> _onLoginProcessCompleted)
        {
            // Both constructors start network work immediately, so the callback may fire at any
            // time after construction.
            ReconnectLogin(_gameServiceUrl, _gameId, _clientPlatform, _username, _opId, _hasGameLogin, _onLoginProcessCompleted);
        }
        public ReconnectLoginController(string _gameServiceUrl, string _gameId, string _clientPlatform, string _username, string _opId, System.Action<bool> _onLoginProcessCompleted)
        {
            // Defaults to the full login followed by a game login.
            ReconnectLogin(_gameServiceUrl, _gameId, _clientPlatform, _username, _opId, _hasGameLogin:true, _onLoginProcessCompleted);
        }
        public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            switch (_serviceType)
            {
                case LobbyServiceAPI.login:
                    // ResolveLoginData stores the lobby token on the manager, and the game login
                    // request below reads that token, so this call must run first.
                    _resolveResult = ResolveLoginData(_response);
                    Debug.LogFormat("<color=green>Fake login {0} response received, sending out {1} request.</color>", _serviceType.ToString().ToUpper(), LobbyServiceAPI.gamelogin.ToString().ToUpper());
                    // A failed login ends the sequence with false and skips the game login.
                    if (_resolveResult)
                    {
                        if (hasGameLogin)
                        {
                            RequestGameLogin _request = new RequestGameLogin();
                            _request.token = ValbeTiaGameManager.Instance.lobbyServiceToken;
                            _request.clientType = (int)Configuration.ClientPlatform;
                            _request.gameId = ValbeTiaGameManager.Instance.CurrentGameId;
                            _request.opId = ValbeTiaGameManager.Instance.loginData.operatorId;
                            // Passing this as the resolver routes the game login response back
                            // into the gamelogin case of this method.
                            ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.gamelogin, BestHTTP.HTTPMethods.Post, this, _isSecure: true, _postData: _request);
                        }
                        else
                        {
                            OnLoginProcessCompleted?.Invoke(_resolveResult);
                        }
                    }
                    else
                        OnLoginProcessCompleted?.Invoke(false);
                    break;
                case LobbyServiceAPI.gamelogin:
                    // The game login result is what the caller finally receives, whether the
                    // sequence started in the constructor or in the login case.
                    _resolveResult = ResolveGameLoginData(_response);
                    Debug.LogFormat("<color=green>Fake login {0} response received, env {1} fake login success.</color>", _serviceType.ToString().ToUpper(), Configuration.CurrentEnvironment);
                    OnLoginProcessCompleted?.Invoke(_resolveResult);
                    break;
                default:
                    Debug.LogFormat("<color=red>Service {0} not a valid fake login process.</color>", _serviceType);
                    // Any other service is not part of this sequence and is reported as
                    // unresolved; the completion callback is not called for it.
                    _resolveResult = false;
                    break;
            }
        }

        private void ReconnectLogin(string _gameServiceUrl, string _gameId, string _clientPlatform, string _username, string _opId, bool _hasGameLogin, System.Action<bool> _onLoginProcessCompleted)
        {
            hasGameLogin = _hasGameLogin;
            OnLoginProcessCompleted = _onLoginProcessCompleted;
            // The environment arrives from the manager as a code and is cast to the enum, so an
            // unknown code lands in the default branch.
            currentEnv = (Configuration.Environment)ValbeTiaGameManager.Instance.EnvironmentCode();
            switch (currentEnv)
            {
                // Different environment executes different login
                case Configuration.Environment.DEV:
                // DEV and SIMULATOR send nothing here, so this class invokes the completion
                // callback only if a response is delivered to OnDataReceived.
                case Configuration.Environment.SIMULATOR:
                    break;
                case Configuration.Environment.UAT:
                case Configuration.Environment.PROD:
                    // Currently this login is same to get all info required.
                    Debug.LogFormat("<color=green>Fake login started, sending out {0} request.</color>", LobbyServiceAPI.version.ToString().ToUpper());
                    // Builds the game login from state already held by the manager: the lobby
                    // token, the client platform, the current game id and the operator id from
                    // earlier login data.
                    RequestGameLogin _request = new RequestGameLogin();
                    _request.token = ValbeTiaGameManager.Instance.lobbyServiceToken;
                    _request.clientType = (int)Configuration.ClientPlatform;
                    _request.gameId = ValbeTiaGameManager.Instance.CurrentGameId;
                    _request.opId = ValbeTiaGameManager.Instance.loginData.operatorId;
                    ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.gamelogin, BestHTTP.HTTPMethods.Post, this, _isSecure: true, _postData: _request);
                    break;
                default:
                    Debug.Log("<color=red>Invalid Enviroment to run fake login</color>");
                    break;
            }
        }

        #region ====================== Process Fake Login =====================
        [System.Serializable]
        public class OpLoginResponse
        {
            public string ProtocolVersion;
            public string SessionId;
            public int Status;
            public string StatusDescription;
            public string GameServerUrl;
        }
        private bool ResolveFakeLoginData(object _response)
        {
            var _result = JsonUtility.FromJson<OpLoginResponse>((string)_response);
            if (_result.Status == 200)
            {
                ValbeTiaGameManager.Instance.loginGameToken = _result.SessionId;
            }
            else
            {
                return false;
            }
            return true;
        }

        private bool ResolveVersionData(object _response)
        {
            var _jsonResult = SimpleJSON.JSON.Parse((string)_response);
            if (_jsonResult["version"] == null)
            {
                NotifyConnectionError(503, string.Empty, ValbeTiaGameManager.ErrorAction.BackToAppStart);
                return false;
            }

            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.downloadUrl = WWW.UnEscapeURL(_jsonResult["version"]["downloadUrl"]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.appUrl = WWW.UnEscapeURL(_jsonResult["version"]["appUrl"]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.roomUrl = WWW.UnEscapeURL(_jsonResult["version"]["roomUrl"]);

            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.iosPlistAPI = WWW.UnEscapeURL(_jsonResult["api"]["iosPlist"]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.assetAPI = WWW.UnEscapeURL(_jsonResult["api"]["asset"]);

            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceUrl = WWW.UnEscapeURL(_jsonResult["lobby"]["serviceUrl"]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Clear();
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.login, _jsonResult["lobby"][LobbyServiceAPI.login.ToString()]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.gamelogin, _jsonResult["lobby"][LobbyServiceAPI.gamelogin.ToString()]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.gamelist, _jsonResult["lobby"][LobbyServiceAPI.gamelist.ToString()]);

            ValbeTiaGameManager.mStreamedContentManager.Initialize();
            if (ValbeTiaGameManager.Instance.IsMobileServiceOffline)
            {
                NotifyConnectionError(503, string.Empty);
            }
            return true;
        }
        private bool ResolveLoginData(object _response)
        {
            // JsonUtility maps fields by name into ResponsePlayerInfo. A null result returns false
            // without any error notice.
            var _result = JsonUtility.FromJson<ResponsePlayerInfo>((string)_response);
            if (_result != null && _result.details.status == 200)
            {
                // Data processing
                ValbeTiaGameManager.Instance.loginData.playerName = _result.player.displayName;
                ValbeTiaGameManager.Instance.loginData.playerId = _result.player.playerId;
                // The token from this response replaces the lobby token used by later requests,
                // including the game login that follows.
                ValbeTiaGameManager.Instance.lobbyServiceToken = _result.details.token;

                ValbeTiaGameManager.Instance.loginData.coinRate = _result.player.coinsRate;
                ValbeTiaGameManager.Instance.loginData.fundBalance = _result.player.fundBalance;
                ValbeTiaGameManager.Instance.loginData.coinBalance = _result.player.coinsBalance;
                ValbeTiaGameManager.Instance.loginData.currency = _result.player.currency;
                ValbeTiaGameManager.Instance.loginData.operatorId = _result.player.operatorId;

                ValbeTiaGameManager.Instance.IsAgentLogin = _result.player.isAgent;

                return true;
            }
            else
            {
                if (_result == null)
                {
                    return false;
                }

                // The current locale id picks the message: 0 takes description and 1 takes
                // description_cn.
                int _dynamicDescription = ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocaleId;

                string[] description = new[] { _result.details.description, _result.details.description_cn };

                NotifyConnectionError(_result.details.status, description[_dynamicDescription]);
            }
            return false;
        }
        private bool ResolveGameLoginData(object _response)
        {
            var _result = SimpleJSON.JSON.Parse((string)_response);
            var _status = _result["details"]["status"].AsInt;
            // Only status 200 counts as success. Any other value shows the server description
            // through the error notice and returns false.
            if (_status == 200)
            {
                // On success the lobby token is overwritten with the one returned by the game
                // login, and the same gameToken is stored as both the game token and the
                // tournament token.
                ValbeTiaGameManager.Instance.lobbyServiceToken = _result["details"]["token"];
                ValbeTiaGameManager.Instance.loginGameToken = _result["gameLogin"]["gameToken"];
                ValbeTiaGameManager.Instance.loginTournamentToken = _result["gameLogin"]["gameToken"];
                string _gameUrl = _result["gameLogin"]["url"];
                ValbeTiaGameManager.Instance.CurrentHTMLType = HTMLType.Game;
                ValbeTiaGameManager.Instance.LoginHtmlUrl = _gameUrl;
                // The raw URL is kept for the HTML login, while the game URL is unescaped only
                // when it contains a percent sign. An address holding %2F gets / in its place, and
                // one without % is used as given.
                ValbeTiaGameManager.Instance.LoginGameUrl = _gameUrl.Contains("%") ? WWW.UnEscapeURL(_gameUrl) : _gameUrl;
                ValbeTiaGameManager.Instance.loginData.playerId = _result["gameLogin"]["playerId"];
                ValbeTiaGameManager.Instance.loginData.coinBalance = _result["gameLogin"]["coinsBalance"].AsDouble;
                ValbeTiaGameManager.Instance.loginData.fundBalance = _result["gameLogin"]["balance"].AsDouble;
                return true;
            }
            else
            {
                string _message = _result["details"]["description"];
                NotifyConnectionError(_status, _message);
            }
            return false;
        }
        #endregion

        public void NotifyConnectionError(int _code, string _message, ValbeTiaGameManager.ErrorAction _action = ValbeTiaGameManager.ErrorAction.DoNothing, System.Action _dismissAction = null)
        {
            // All error display is handed to the manager; by default the dialog takes no action
            // when dismissed.
            ValbeTiaGameManager.Instance.NotifyConnectionError(_code, _message, _action, _dismissAction);
        }
    }
}
