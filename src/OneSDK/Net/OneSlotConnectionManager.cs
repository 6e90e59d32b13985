/*
 * Drives one slot game's server calls. The constructor stores the server URL, protocol version,
 * session id and game id, then creates connectors that all report back to this object through
 * IRequester. DoServerInfo, DoLogin and DoSpin fill a request from the stored values and start the
 * connector's Connect coroutine on the given MonoBehaviour, so results arrive later through
 * OnRequestSuccess or OnRequestFailed. A successful login replaces the stored session id, and
 * later spin requests then carry it. Results reach the outside only through the subscriber set
 * with SetSubscriber.
 */
using System.Collections.Generic;
using UnityEngine;
using OneSDK.Slot;
using OneSDK.StarterPack.Net;
using ValbeTia;
using ValbeTia.Lobby.Model;
using JackpotData = BriveMex.JackpotData;
using ValbeTia.Net;

namespace OneSDK.Net
{
    public class OneSlotConnectionManager : IRequester
    {
        /// <summary>
        /// Hosts the coroutines; every request is started on it, so it has to stay active for
        /// replies to arrive.
        /// </summary>
        private MonoBehaviour mono;
        private string serverUrl;
        private string protocolVersion;
        /// <summary>
        /// Sent with every login and spin; replaced by UpdateSessionId after a successful login.
        /// </summary>
        private string sessionId;
        /// <summary>
        /// Kept as a string: login sends it as is, while DoSpin parses it to an int.
        /// </summary>
        private string gameId;

        private FakeOpLoginConnector fakeOpLoginConnector;
        private SlotServerInfoConnector serverInfoConnector;
        private SlotLoginConnector loginConnector;
        private SlotSpinConnector spinConnector;

        public interface ISubsriber
        {
            void OnLoginSuccess(string username, double balance, string response);
            void OnJackpotStatusReceived(
                JackpotData jackpotData,
                List<JackpotWinnerData> grandWinnerList,
                List<JackpotWinnerData> majorWinnerList,
                List<JackpotWinnerData> minorWinnerList,
                List<JackpotWinnerData> miniWinnerList
                );
            void OnFailed(int code, string message, string connectorId);
        }

        private ISubsriber subscriber;

        public OneSlotConnectionManager(MonoBehaviour mono, string serverUrl, string protocolVersion, string sessionId, string gameId)
        {
            this.mono = mono;
            this.serverUrl = serverUrl;
            this.protocolVersion = protocolVersion;
            this.sessionId = sessionId;
            this.gameId = gameId;

            Init();
        }

        private void Init()
        {
            // AllowConnectionLog and GameServiceUrl are set through the BaseConnector type, so
            // they are shared by every connector, not only the ones made here. They are assigned
            // before any of these connectors is created.
            BaseConnector.AllowConnectionLog = ValbeTia.Configuration.isDEVorUAT;
            BaseConnector.GameServiceUrl = serverUrl;
            fakeOpLoginConnector = new FakeOpLoginConnector();
            // Registers this manager as the target of the connector's success and failure
            // callbacks; the same is done for each connector below.
            fakeOpLoginConnector.SetRequester(this);

            serverInfoConnector = new SlotServerInfoConnector();
            serverInfoConnector.SetRequester(this);

            loginConnector = new SlotLoginConnector();
            loginConnector.SetRequester(this);

            spinConnector = new SlotSpinConnector();
            spinConnector.SetRequester(this);
        }

        public void DoServerInfo()
        {
            mono.StartCoroutine(serverInfoConnector.Connect());
        }

        public void DoLogin()
        {
            SlotLoginConnector.LoginRequest request = new SlotLoginConnector.LoginRequest();
            request.ProtocolVersion = protocolVersion;
            request.SlotId = gameId;
            request.Client = (int)ValbeTia.Configuration.ClientPlatform;
            request.SessionId = sessionId;

            loginConnector.SetParam(request);
            mono.StartCoroutine(loginConnector.Connect());
        }

        public void DoJackpotStatus()
        {
        }

        public void DoSpin(int betValue, int lineBet, int totalLines)
        {
            SlotSpinConnector.SpinRequest request = new SlotSpinConnector.SpinRequest();
            request.ProtocolVersion = protocolVersion;
            request.SessionId = sessionId;
            request.Client = (int)ValbeTia.Configuration.ClientPlatform;
            // int.Parse throws a FormatException if gameId is not a plain integer string; for
            // example "12" becomes 12, but "slot12" fails before any request is started.
            request.SlotId = int.Parse(gameId);
            request.BetValue = betValue;
            request.LineBet = lineBet;
            request.TotalLines = totalLines;
            spinConnector.SetParam(request);
            mono.StartCoroutine(spinConnector.Connect());
        }

        public void SetSubscriber(ISubsriber subscriber)
        {
            this.subscriber = subscriber;
        }

        /// <summary>
        /// Ignores null, empty and "-1" and keeps the previous id, so a reply without a usable
        /// session does not wipe the one already held.
        /// </summary>
        private void UpdateSessionId(string sId)
        {
            if (!string.IsNullOrEmpty(sId) && sId != "-1")
            {
                sessionId = sId;
            }
        }

        public void OnRequestSuccess(string response, string connectorId)
        {
            // Connector ids tell the replies apart; only the login reply is handled here.
            if (connectorId == loginConnector.Id)
            {
                // This local sessionId hides the field; UpdateSessionId decides whether the field
                // changes.
                string sessionId = loginConnector.Resolve(response).SessionId;
                string username = loginConnector.Resolve(response).Username;
                double balance = loginConnector.Resolve(response).TotalCoins;

                UpdateSessionId(sessionId);
                // With no subscriber the session id is still updated, but nothing is reported.
                if (subscriber != null)
                {
                    subscriber.OnLoginSuccess(username, balance, response);
                }
            }
            else
            {
                // Replies from any other connector, such as the spin connector, are only logged,
                // and no subscriber method is called.
                Debug.Log("unknown request:" + connectorId);
            }
        }

        public void OnRequestFailed(int code, string message, string connectorId)
        {
            // Failures from every connector go to the subscriber together with the connector id,
            // or are dropped if no subscriber is set.
            if (subscriber != null)
            {
                subscriber.OnFailed(code, message, connectorId);
            }
        }
    }
}
