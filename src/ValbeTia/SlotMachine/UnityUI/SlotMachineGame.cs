// Project class (was missing): the base of SlotMachineController: the room's link to the app (IGame) and its slot Login request.
using System;
using UnityEngine;
using SimpleJSON;
using BriveMex;
using OneSDK.StarterPack;
using OneSDK.StarterPack.Net;
using ValbeTia.Net;

namespace ValbeTia.SlotMachine.UnityUI
{
    /// <summary>
    /// Asks the app for a game ticket (IGameHelper.Init → IGame.OnInitialize), posts the slot Login with it and hands the
    /// reply to the controller. Spins and other game requests go through the controller's NetworkRequestHandler.
    /// </summary>
    public abstract class SlotMachineGame : MonoBehaviour, IGame, IRequester
    {
        /// <summary>
        /// Set in the Inspector, but InitializeGame replaces it with the lobby's game id whenever
        /// the app helper returns a non-empty one.
        /// </summary>
        [SerializeField]
        protected string slotId;

        /// <summary>
        /// Sent unchanged as the ProtocolVersion of every login request; a value set in the
        /// Inspector replaces this default.
        /// </summary>
        [SerializeField]
        protected string protocolVersion = "25.0.0";

        protected IGameHelper gameHelper;
        /// <summary>
        /// Keeps "-1" until OnInitialize stores the app ticket. A successful login reply replaces
        /// it only when that reply carries a SessionId other than "-1".
        /// </summary>
        protected string sessionId = "-1";
        protected string username;
        protected float musicVolume = 1f;
        protected float sfxVolume = 1f;
        protected int languageCode;
        /// <summary>
        /// Set only after a login reply with status 200. From then on OnNewTicketArrived no longer
        /// replaces sessionId.
        /// </summary>
        protected bool loggedIn;

        private SlotLoginConnector loginConnector;

        public string SlotId { get { return slotId; } }
        public string ProtocolVersion { get { return protocolVersion; } }
        public string SessionId { get { return sessionId; } }
        public string Username { get { return username; } }
        public IGameHelper GameHelper { get { return gameHelper; } }

        /// <summary>
        /// Starts the chain: the app helper checks the ticket (or logs in for a test run) and calls OnInitialize.
        /// </summary>
        protected void InitializeGame()
        {
            gameHelper = Singleton<ValbeTiaGameManager>.Instance;
            string lobbyGameId = gameHelper.GetGameIdFromLobby();
            if (!string.IsNullOrEmpty(lobbyGameId))
            {
                slotId = lobbyGameId;
            }
            // slotId must be final here, because the same value is later sent in the login
            // request.
            gameHelper.Init(slotId, this);
        }

        #region IGame
        /// <summary>
        /// The volumes and language are stored even when the code is a failure. Any code other than
        /// 200 goes to OnLoginFailed, and no login request is sent.
        /// </summary>
        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            this.musicVolume = musicVolume;
            this.sfxVolume = sfxVolume;
            this.languageCode = languageCode;
            if (code != 200)
            {
                OnLoginFailed(code);
                return;
            }
            string serviceUrl = gameHelper.GetGameServiceUrl();
            if (!string.IsNullOrEmpty(serviceUrl))
            {
                // Adds a trailing slash if it is missing, so "a/b" becomes "a/b/". An empty URL
                // leaves BaseConnector's current value in place.
                BaseConnector.GameServiceUrl = serviceUrl.EndsWith("/") ? serviceUrl : serviceUrl + "/";
            }
            sessionId = ticket;
            RequestLogin();
        }

        /// <summary>
        /// A ticket is taken only with code 200 and only before login has succeeded; after that the
        /// session comes from the login reply.
        /// </summary>
        public void OnNewTicketArrived(int code, string ticket)
        {
            if (code == 200 && !loggedIn)
            {
                sessionId = ticket;
            }
        }

        /// <summary>
        /// Every app error goes to OnLoginFailed, whatever stage the room has reached.
        /// </summary>
        public void OnError(int code, string message)
        {
            Debug.Log("SlotMachineGame -> OnError(" + code + ", " + message + ")");
            OnLoginFailed(code);
        }

        public void OnCleanup()
        {
            ExecuteCleanUp();
        }
        #endregion

        protected void RequestLogin()
        {
            // A new connector is made on every call. OnRequestSuccess and OnRequestFailed compare
            // against this connector's Id, so replies to an earlier attempt are ignored.
            loginConnector = new SlotLoginConnector();
            loginConnector.SetRequester(this);
            SlotLoginConnector.LoginRequest request = new SlotLoginConnector.LoginRequest();
            request.ProtocolVersion = protocolVersion;
            request.SlotId = slotId;
            request.Client = (int)BriveMex.Configuration.ClientPlatform;
            request.SessionId = sessionId;
            loginConnector.SetParam(request);
            // The request runs as a coroutine on this component, so the GameObject must be active.
            StartCoroutine(loginConnector.Connect());
        }

        #region IRequester (login only)
        public void OnRequestSuccess(string response, string connectorId)
        {
            // Replies from any connector other than the current login connector are dropped here.
            if (loginConnector == null || connectorId != loginConnector.Id)
            {
                return;
            }
            JSONNode node = JSON.Parse(response);
            int status = node["Status"];
            // A Status other than 200 is passed to OnLoginFailed as the failure code.
            if (status != 200)
            {
                OnLoginFailed(status);
                return;
            }
            if (node["SessionId"] != null && node["SessionId"] != "-1")
            {
                sessionId = node["SessionId"];
            }
            username = node["Username"];
            // loggedIn is set before OnLoggedIn, so the controller's handler already sees the room
            // as logged in.
            loggedIn = true;
            OnLoggedIn(node);
        }

        public void OnRequestFailed(int code, string message, string connectorId)
        {
            if (loginConnector != null && connectorId == loginConnector.Id)
            {
                Debug.Log("SlotMachineGame -> login failed: " + message);
                OnLoginFailed(code);
            }
        }
        #endregion

        /// <summary>
        /// The login reply (balance, bet data, last reels, free-spin state) for the controller to apply.
        /// </summary>
        protected abstract void OnLoggedIn(JSONNode loginResponse);

        /// <summary>
        /// Receives the app's init code, an app error code, the login reply's Status, or the
        /// connector's failure code.
        /// </summary>
        protected abstract void OnLoginFailed(int code);

        protected abstract void ExecuteCleanUp();

        public abstract void RequestSpin(NetworkRequestHandler.RequestType requestType, object parameter);

        public abstract void UpdateDispatcherEvent(SlotMachineEvent eventIdentifier, object[] parameters);
    }
}
