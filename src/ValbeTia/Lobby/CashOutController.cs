/*
 * Runs the lobby cash-out flow. RequestCashOut shows the loading panel with a localized
 * confirmation prompt. DoCashOut sends the request through CashOutConnector. The reply or failure
 * is then held back until the loading panel has been shown for at least minLoadingTime seconds.
 * The result appears on the confirmation panel, whose success button runs the callback given to
 * SetCallBack. All text comes from the languageData that LanguageManager delivers through
 * ChangeLanguage.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Net;
using ValbeTia.Net.LobbyService;
using ValbeTia.Utils;
using System;
using ValbeTia.SlotMachine;
using SimpleJSON;
using OneSDK.StarterPack;
using OneSDK.StarterPack.Net;

namespace ValbeTia.Lobby
{
    public class CashOutController : MonoBehaviour, OneSDK.StarterPack.Net.IRequester, ILanguageManager
    {
        /// <summary>
        /// The minimum number of seconds the loading panel stays up. At 0, results are shown as
        /// soon as they arrive.
        /// </summary>
        [SerializeField]
        private float minLoadingTime = 0f;
        [SerializeField]
        private LoadingPanel loadingPanel;
        [SerializeField]
        private ConfirmationPanel confirmationPanel;

        private CashOutConnector cashOutConnector;
        private AGameHelper gameHelper;

        private LanguageData languageData;

        private Action onRequestSuccess = null;

        /// <summary>
        /// Stays true from the moment a request is sent until ExecuteRequestSuccess or
        /// ExecuteRequestFailed resets it.
        /// </summary>
        private bool requestSent = false;
        private float startRequestTime = 0;

        #region methods
        void Awake()
        {
            gameHelper = AGameHelper.FindGameHelper();
            this.cashOutConnector = new CashOutConnector();
            this.cashOutConnector.SetRequester(this);

            // Registering makes LanguageManager call ChangeLanguage. Until that happens,
            // languageData is null and every panel setup below would fail.
            LanguageManager.Register(this);
        }

        public void SetCallBack(Action onRequestSuccess)
        {
            this.onRequestSuccess = onRequestSuccess;
        }

        public void RequestCashOut()
        {
            loadingPanel.ShowPanel();
            loadingPanel.ShowConfirmationPanel();
            loadingPanel.SetupConfirmationPanel(languageData.lobby_CashOutConfirmation, languageData.titleOkay, languageData.titleCancel);
        }

        public void DoCashOut()
        {
            // Repeated presses while a request is in flight are ignored.
            if (!this.requestSent)
            {
                loadingPanel.SetupPanel(languageData.lobby_CashOut_Loading);
                this.SendCashOutRequestToServer();
                this.requestSent = true;

                // realtimeSinceStartup ignores Time.timeScale, so a paused or slowed game does not
                // stretch the minimum loading time.
                this.startRequestTime = Time.realtimeSinceStartup;
            }
        }

        public void CancelCashOut()
        {
            loadingPanel.HidePanel();
        }

        private void SendCashOutRequestToServer()
        {
            CashOutConnector.Request request = new CashOutConnector.Request();
            // The session values come from the game helper found in Awake. The platform enum is
            // sent as its number in text form.
            request.token = this.gameHelper.lobbyToken;
            request.opId = this.gameHelper.operatorId;
            request.clientType = ((int)Configuration.ClientPlatform).ToString();

            cashOutConnector.SetParam(request);
            StartCoroutine(this.cashOutConnector.Connect());
        }
        #endregion

        #region ILanguageManager implementation
        public void ChangeLanguage(LanguageData languageData)
        {
            this.languageData = languageData;
        }
        #endregion

        #region IRequester implementation
        public void OnRequestSuccess(string response, string connectorId)
        {
            var jsonResponse = JSON.Parse(response);
            // The status is parsed before the Id check, so every reply must be JSON with a
            // "details" object.
            var status = jsonResponse["details"]["status"].AsInt;

            if (connectorId == cashOutConnector.Id)
            {
                // For example, with minLoadingTime 2 and a reply after 0.5 seconds, the result is
                // shown after another 1.5 seconds.
                var elapse = Time.realtimeSinceStartup - this.startRequestTime;
                if (elapse >= minLoadingTime)
                {
                    ExecuteRequestSuccess(status, jsonResponse);
                }
                else
                {
                    StartCoroutine(this.RequestSuccessCoroutine(
                        minLoadingTime - elapse, status, jsonResponse));
                }
            }
        }

        private IEnumerator RequestSuccessCoroutine(
            float delay, int status, JSONNode jsonResponse)
        {
            yield return new WaitForSeconds(delay);

            ExecuteRequestSuccess(status, jsonResponse);
        }

        private void ExecuteRequestSuccess(int status, JSONNode jsonResponse)
        {
            // Both balances are read even when the call failed. Only a 200 status passes
            // playerBalance to the panel, and failures pass 0.
            var playerBalance = jsonResponse["player"]["balance"].AsDouble;
            var playerBalanceInCoins = jsonResponse["player"]["balanceInCoins"].AsDouble;

            if (status == 200)
            {
                confirmationPanel.Setup(languageData.lobby_CashOut_Success,
                    languageData.lobby_CashOut_Confirm, SuccessConfirmButtonClicked, playerBalance);
            }
            else
            {
                var message = (string)jsonResponse["details"]["description"];

                // A failure reads as "<failed text> : <status>, <description>".
                confirmationPanel.Setup(string.Format("{0} : {1}, {2}",
                    languageData.lobby_CashOut_Failed, status, message),
                    languageData.lobby_CashOut_Confirm, FailedConfirmButtonClicked, 0);
            }
            // The result panel is shown before the loading panel is hidden. Clearing requestSent
            // lets DoCashOut send again.
            confirmationPanel.ShowPanel();
            loadingPanel.HidePanel();
            requestSent = false;
        }

        public void OnRequestFailed(int code, string message, string connectorId)
        {
            if (connectorId == cashOutConnector.Id)
            {
                if (code == -1)
                {
                    // Code -1 swaps the connector's message for the localized timeout text. Every
                    // other code keeps its own message.
                    message = string.Format(LanguageManager.CurrentLocaleData().titleWWWTimeOut);
                }

                var elapse = Time.realtimeSinceStartup - this.startRequestTime;
                if (elapse >= minLoadingTime)
                {
                    ExecuteRequestFailed(code, message);
                }
                else
                {
                    StartCoroutine(this.RequestFailedCoroutine(
                        minLoadingTime - elapse, code, message));
                }
            }
        }

        private IEnumerator RequestFailedCoroutine(
            float delay, int code, string message)
        {
            yield return new WaitForSeconds(delay);

            ExecuteRequestFailed(code, message);
        }

        private void ExecuteRequestFailed(int code, string message)
        {
            confirmationPanel.Setup(string.Format("{0} : {1}, {2}",
                languageData.lobby_CashOut_Failed, code, message),
                languageData.lobby_CashOut_Confirm, FailedConfirmButtonClicked, 0);

            confirmationPanel.ShowPanel();
            loadingPanel.HidePanel();
            requestSent = false;
        }
        #endregion

        #region externalCallbackMethods
        private void SuccessConfirmButtonClicked()
        {
            if (this.onRequestSuccess != null)
            {
                this.onRequestSuccess();
            }
        }

        /// <summary>
        /// Confirming a failure runs nothing here. onRequestSuccess fires only after a successful
        /// cash-out.
        /// </summary>
        private void FailedConfirmButtonClicked()
        {
        }
        #endregion
    }
}
