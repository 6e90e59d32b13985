/*
 * Handles the lobby's logout and cash-out actions, each behind a confirm popup, and resolves the
 * service responses for both. Start wires only one button, chosen by whether the configuration
 * supports cash out. A cash-out sends a POST, shows a loading popup and records the start time.
 * OnDataReceived parses its response, and a coroutine shows the result while holding the loading
 * state for at least minLoadingTime. Confirming a successful cash-out opens the logout
 * confirmation, and a completed logout sends the app back to its start.
 */
using System.Collections;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;
using BriveMex.Language;
using BriveMex.Network;

namespace BriveMex
{
    public class LogoutController : MonoBehaviour, LobbyServiceManager.IServiceDataResolver
    {
        [SerializeField]
        private LobbyLocaleDependentBehaviour lobbyLocale;

        [SerializeField]
        private Button btnActiveLogout;

        [SerializeField]
        private Button btnActiveCashOut;

        /// <summary>
        /// Least time, in seconds, the cash-out loading popup stays up before the result popup
        /// replaces it.
        /// </summary>
        [SerializeField]
        private float minLoadingTime;

        private float startRequestTime;

        /// <summary>
        /// Set when a cash-out is sent and cleared once its result is shown.
        /// </summary>
        private bool hasRequestSent;

        // Start is called before the first frame update
        private void Start()
        {
            var isCashOutSupported = Configuration.SupportCashOut;
            if (isCashOutSupported)
            {
                if (btnActiveCashOut != null)
                {
                    // Only the button for the supported mode is activated and wired; the other
                    // button's active state is left as it is in the scene.
                    btnActiveCashOut.gameObject.SetActive(isCashOutSupported);
                    btnActiveCashOut.onClick.AddListener(TriggerDoCashOut);
                }
            }
            else
            {
                if (btnActiveLogout != null)
                {
                    btnActiveLogout.gameObject.SetActive(!isCashOutSupported);
                    btnActiveLogout.onClick.AddListener(TriggerDoLogout);
                }
            }
        }

        /// <summary>
        /// Called with each service response. _resolveResult is true only for a cash-out whose
        /// details.status is 200, and false for logout and for any other API.
        /// </summary>
        public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            switch (_serviceType)
            {
            case LobbyServiceAPI.logout:
                _resolveResult = false;
                // Logout dispatches the lobby logout event and clears the auto-login flag before
                // returning to app start.
                ValbeTiaGameManager.mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.logout);
                Singleton<ValbeTiaGameManager>.Instance.IsAvailableForAutoLogin = false;
                Singleton<ValbeTiaGameManager>.Instance.GoToAppStart();
                break;
            case LobbyServiceAPI.cashOut:
                // The cash-out response is read as a JSON string. The status comes from
                // details.status, and the whole node is passed on for the result popup.
                var data = SimpleJSON.JSON.Parse((string)_response);
                var status = data["details"]["status"].AsInt;
                _resolveResult = status == 200;
                StartCoroutine(ExecuteRequest(status, data));
                break;
            default:
                _resolveResult = false;
                break;
            }
        }

        private void TriggerDoLogout()
        {
            ValbeTiaGameManager.mPopupManagerHandler.ShowPopup(lobbyLocale.TitleLogout.GetString(),
                lobbyLocale.TitleOkay.GetString(),
                () =>
                {
                    var _data = new RequestLogout();
                    // The request carries the lobby token stored from the last player data
                    // response, the operator id, and the client platform's numeric value as text.
                    _data.token = Singleton<ValbeTiaGameManager>.Instance.lobbyServiceToken;
                    _data.opId = Singleton<ValbeTiaGameManager>.Instance.loginData.operatorId;
                    _data.clientType = ((int)Configuration.ClientPlatform).ToString();

                    ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(
                        LobbyServiceAPI.logout,
                        HTTPMethods.Get,
                        this,
                        true,
                        _data);
                },
                lobbyLocale.TitleCancel.GetString(), null);
        }

        private void TriggerDoCashOut()
        {
            ValbeTiaGameManager.mPopupManagerHandler.ShowPopup(lobbyLocale.LobbyCashOutConfirmation.GetString(),
                lobbyLocale.TitleOkay.GetString(),
                () =>
                {
                    // trigger request cashout
                    var _data = new RequestCashout();
                    _data.token = Singleton<ValbeTiaGameManager>.Instance.lobbyServiceToken;
                    _data.opId = Singleton<ValbeTiaGameManager>.Instance.loginData.operatorId;
                    _data.clientType = ((int)Configuration.ClientPlatform).ToString();
                    ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.cashOut, HTTPMethods.Post,
                        this, true, _data);
                    // The start time is taken right after the request is queued; ExecuteRequest
                    // measures the response delay from it.
                    startRequestTime = Time.realtimeSinceStartup;
                    hasRequestSent = true;
                    ValbeTiaGameManager.mPopupManagerHandler.ShowPopupWithLoading(lobbyLocale.LobbyCashOutLoading.GetString());
                },
                lobbyLocale.TitleCancel.GetString(), null);
        }

        private IEnumerator ExecuteRequest(int _status, SimpleJSON.JSONNode _response)
        {
            var respondTime = Time.realtimeSinceStartup - startRequestTime;
            // following elapsed + minloadingtime
            if (respondTime < minLoadingTime)
            {
                // Pads the wait so the loading popup stays up for at least minLoadingTime. With a
                // 2 s minimum and a reply after 0.5 s, it waits 1.5 s more; a slower reply shows
                // its result at once.
                yield return new WaitForSeconds(minLoadingTime - respondTime);
            }

            ExecuteRequestSuccess(_status, _response);
            yield return null;
        }

        private void ExecuteRequestSuccess(int _status, SimpleJSON.JSONNode _response)
        {
            // get player cashout
            var _playerBalance = _response["player"]["balance"].AsDouble;
            // Both balances are read before the status check, but only the currency balance is
            // shown.
            var _playerBalanceInCoins = _response["player"]["balanceInCoins"].AsDouble;

            if (_status == 200)
            {
                ValbeTiaGameManager.mPopupManagerHandler.ShowPopup(
                    lobbyLocale.LobbyCashOutSuccess.GetString() + "\n" + Singleton<ValbeTiaGameManager>.Instance.loginData.currency + " " + _playerBalance,
                    lobbyLocale.LobbyCashOutConfirm.GetString(),
                    SuccessConfirmButtonClicked);
            }
            else
            {
                // On failure, the popup shows the localized failure text, the status code and the
                // server's description.
                var _description = (string)_response["details"]["description"];
                ValbeTiaGameManager.mPopupManagerHandler.ShowPopup(
                    $"{lobbyLocale.LobbyCashOutFailed.GetString()} : {_status}, {_description}",
                    lobbyLocale.LobbyCashOutConfirm.GetString(),
                    FailedConfirmButtonClicked);
            }

            hasRequestSent = false;
        }

        private void ExecuteRequestFailed(int code, string message)
        {
            hasRequestSent = false;
        }

        private void SuccessConfirmButtonClicked()
        {
            // After a successful cash-out, the player is taken to the logout confirmation.
            TriggerDoLogout();
        }

        private void FailedConfirmButtonClicked()
        {
        }
    }
}
