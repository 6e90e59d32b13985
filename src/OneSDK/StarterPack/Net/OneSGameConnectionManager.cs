/*
 * Runs the account flow before a game starts: a version request, a player login, and then a game
 * login or a fake operator login. Each step has its own connector, and every connector calls back
 * into this object as IRequester. Every Do method starts the connector's Connect coroutine on the
 * given MonoBehaviour, so results come back later through OnRequestSuccess. That method matches
 * the connector id, checks the status in the reply and passes the outcome to the responder. A
 * reply whose status is not 200 is turned into a failure and goes through OnRequestFailed, just
 * like a transport failure. The version reply also copies the lobby service URL into
 * BaseConnector.
 */
using OneSDK.Net;
using System;
using UnityEngine;
using ValbeTia;
using ValbeTia.Net;
using ValbeTia.Net.MobileService;
using ValbeTia.SlotMachine;

namespace OneSDK.StarterPack.Net
{
    public class OneSGameConnectionManager : IRequester
    {
        private VersionConnector versionConnector;
        private LoginConnector loginConnector;
        private GameLoginConnector gameLoginConnector;
        private FakeOpLoginConnector fakeOpLoginConnector;

        private MonoBehaviour mono;
        /// <summary>
        /// Passed to the version connector in Init; the other connectors do not receive it.
        /// </summary>
        private ValbeTia.Configuration.Environment environment;

        public enum AppKey { OneSGames, Calmebex };

        public interface IResponder
        {
            void OnVersionInfoSuccess(string response);
            void OnLoginSuccess(string token, string operatorId);
            void OnGameLoginSuccess(string gameToken, string gameServerUrl);
            void OnFailed(int code, string message);
        }

        private IResponder responder;

        public OneSGameConnectionManager(MonoBehaviour mono, ValbeTia.Configuration.Environment environment)
        {
            this.mono = mono;
            this.environment = environment;
            Init();
        }

        private void Init()
        {
            Debug.Log("<color=cyan>OneSGameConnectionManager initialized env:</color>" + environment);
            BaseConnector.AllowConnectionLog = ValbeTia.Configuration.isDEVorUAT;

            versionConnector = new VersionConnector();
            versionConnector.SetRequester(this);

            loginConnector = new LoginConnector();
            loginConnector.SetRequester(this);

            gameLoginConnector = new GameLoginConnector();
            gameLoginConnector.SetRequester(this);

            fakeOpLoginConnector = new FakeOpLoginConnector();
            fakeOpLoginConnector.SetRequester(this);

            // Set once here, so DoVersionInfo relies on it already being in place.
            versionConnector.SetEnvironment(environment);
        }

        public void DoVersionInfo()
        {
            // Set on every call, just before connecting.
            versionConnector.RequestLobbyInfo = true;
            mono.StartCoroutine(versionConnector.Connect());
        }

        /// <summary>
        /// _appKey is sent exactly as given; GetAppKey maps the AppKey enum to strings of this
        /// kind.
        /// </summary>
        public void DoLogin(string _username, string _password, string _appKey)
        {
            Debug.Log("initiate login");
            LoginConnector.PlayerLoginRequest request = new LoginConnector.PlayerLoginRequest();
            request.playerLoginId = _username;
            request.playerPassword = _password;
            request.appKey = _appKey;
            loginConnector.SetParam(request);
            mono.StartCoroutine(loginConnector.Connect());
        }

        public void DoGameLogin(string _gameId, int clientId, string operatorId, string lobbyToken)
        {
            Debug.Log("initiate game login");
            // The lobby token from a player login, the game id, the operator id and the client id
            // are handed to the connector together before it connects.
            gameLoginConnector.SetGameData(lobbyToken, _gameId, operatorId, clientId);
            mono.StartCoroutine(gameLoginConnector.Connect());
        }

        public void DoFakeOpLogin(string _username, string _gameId, int clientId, string protocolVersion)
        {
            Debug.Log("going to start lookup");
            // InitSettingWith runs before the game service URL and operator id are read from the
            // same GameProperties object, so both are read after the settings for this protocol
            // version have been applied.
            GameProperties gp = GameProperties.FindOrCreateIt();
            gp.InitSettingWith(protocolVersion);
            FakeOpLoginConnector.OpLoginRequest request = new FakeOpLoginConnector.OpLoginRequest();
            // The URL is set on the connector itself, not in the request body.
            fakeOpLoginConnector.GameServerUrl = gp.GetGameServiceUrl();
            request.SlotId = _gameId;
            request.Client = clientId;
            request.LoginId = _username;
            request.OPId = gp.OpId();
            request.ProtocolVersion = protocolVersion;
            fakeOpLoginConnector.SetParam(request);
            mono.StartCoroutine(fakeOpLoginConnector.Connect());
        }

        /// <summary>
        /// Maps OneSGames to "1sgames" and Calmebex to "calmebex"; any other value, such as an
        /// integer cast outside the enum, yields string.Empty.
        /// </summary>
        private string GetAppKey(AppKey _appKey)
        {
            switch (_appKey)
            {
                case AppKey.OneSGames:
                    return "1sgames";
                case AppKey.Calmebex:
                    return "calmebex";
            }

            return string.Empty;
        }

        public void OnRequestSuccess(string response, string connectorId)
        {
            if (connectorId == versionConnector.Id)
            {
                Debug.Log("version & server info data received");
                // The lobby service host is copied into BaseConnector here, so it is only set once
                // a version reply has arrived.
                BaseConnector.SetLobbyServiceHost(DataManager.Instance.serviceManager.lobbyServiceUrl);

                // responder receives version end point
                if (responder != null)
                {
                    responder.OnVersionInfoSuccess(response);
                }

            }
            else if (connectorId == loginConnector.Id)
            {
                // A reply that arrives but carries a status other than 200 is reported as a
                // failure, with that status as the code.
                if (loginConnector.ResponseData.status == 200)
                {
                    if (responder != null)
                    {
                        responder.OnLoginSuccess(loginConnector.ResponseData.token, loginConnector.ResponseData.operatorId);
                    }
                }
                else
                {
                    // Routing through OnRequestFailed logs a warning as well as informing the
                    // responder.
                    OnRequestFailed(loginConnector.ResponseData.status, loginConnector.ResponseData.message, loginConnector.Id);
                }
            }
            else if (connectorId == gameLoginConnector.Id)
            {
                if (gameLoginConnector.ResponseData.status == 200)
                {
                    if (responder != null)
                    {
                        responder.OnGameLoginSuccess(gameLoginConnector.ResponseData.gameTicket, gameLoginConnector.ResponseData.gameUrl);
                    }
                }
                else
                {
                    OnRequestFailed(gameLoginConnector.ResponseData.status, gameLoginConnector.ResponseData.message, gameLoginConnector.Id);
                }
            }
            else if (connectorId == fakeOpLoginConnector.Id)
            {
                FakeOpLoginConnector.OpLoginResponse resData = fakeOpLoginConnector.Resolve(response);
                if (resData.Status == 200)
                {
                    if (responder != null)
                    {
                        // Fake operator login reports through OnGameLoginSuccess, passing the
                        // session id where a game ticket would go, so the responder handles both
                        // logins the same way.
                        responder.OnGameLoginSuccess(resData.SessionId, resData.GameServerUrl);
                    }
                }
                else
                {
                    OnRequestFailed(resData.Status, resData.StatusDescription, fakeOpLoginConnector.Id);
                }
            }
            else
            {
                // Unknown ids are only logged, and no responder method is called.
                Debug.LogWarning(string.Format("There is a connectorId not recognized {0}", connectorId));
            }
        }

        public void OnRequestFailed(int code, string message, string connectorId)
        {
            // The log includes the connector id, but responder.OnFailed receives only the code and
            // message, so it cannot tell which request failed.
            string msg = string.Format("code:{0}, message:{1}, connectorId:{2}", code, message, connectorId);
            Debug.LogWarning(msg);
            if (responder != null)
            {
                responder.OnFailed(code, message);
            }
        }

        public void SetResponder(IResponder responder)
        {
            this.responder = responder;
        }
    }
}
