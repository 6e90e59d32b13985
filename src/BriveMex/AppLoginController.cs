/*
 * Runs the login scene. It wires the buttons, restores the remember toggle from PlayerPrefs and
 * may log in with saved credentials once, as allowed by a flag on the manager. DoLogin checks the
 * fields, saves or clears the stored credentials and posts the login request. The reply comes back
 * through OnDataReceived to ResolveLoginData. On success it fills the manager's login data and
 * goes either to the agent wallet page or to app loading; on failure it shows an error and resets
 * the form. The PlayerPrefs keys are the state shared by Start, DoLogin, DoAutomaticLogin and
 * ClearSavedLoginData.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ValbeTia.Utils;
using BriveMex.Game;
using BriveMex.Network;

namespace BriveMex
{
    public class AppLoginController : MonoBehaviour, LobbyServiceManager.IServiceDataResolver
    {
        /// <summary>
        /// PlayerPrefs keys; changing any of them leaves values stored under the old key out of
        /// reach.
        /// </summary>
        private const string KEY_REMEMBER = "poiosnkkhm";
        private const string KEY_USERNAME = "SMJSPID";
        private const string KEY_PASSWORD = "smuserpwd";

        [Space(10)]
        [Header("Login Panel")]
        [SerializeField] private RectTransform loginPanel = null;
        [SerializeField] private InputField playerIdInput = null;
        [SerializeField] private InputField playerPasswordInput = null;
        [SerializeField] private Toggle toggleRemember = null;
        [SerializeField] private Button btnLogin = null;
        [SerializeField] private Button btnRegister = null;
        [SerializeField] private Button btnLiveSupport = null;

        [Space(10)]
        [Header("Audio")]
        [SerializeField] private NewAppLoginSoundController soundController = null;

        /// <summary>
        /// The input field currently shaking, or null. A second shake of the same field is ignored
        /// until its tween completes.
        /// </summary>
        private GameObject shakingInputObject;

        /// <summary>
        /// Without a live ValbeTiaGameManager singleton, the start scene is loaded instead.
        /// </summary>
        private void Awake()
        {
            if (!Singleton<ValbeTiaGameManager>.IsAlive)
            {
                SceneManager.LoadScene("_newAppStart");
                return;
            }
        }

        private void Start()
        {
            Configuration.SwitchToPortrait = false;

            if (btnLogin != null)
                btnLogin.onClick.AddListener(DoLogin);

            if (btnRegister != null)
                btnRegister.onClick.AddListener(DoRegister);

            if (btnLiveSupport != null)
                btnLiveSupport.onClick.AddListener(DoLiveSupport);

            // On first run the remember key is created with 0, so the toggle always has a stored
            // value; only 1 turns it on.
            if (!PlayerPrefs.HasKey(KEY_REMEMBER))
            {
                PlayerPrefs.SetInt(KEY_REMEMBER, 0);
                PlayerPrefs.Save();
            }

            toggleRemember.isOn = (PlayerPrefs.GetInt(KEY_REMEMBER, 0) == 1) ? true : false;
            // The listener is added after isOn is restored, so restoring the toggle does not play
            // the remember sound.
            toggleRemember.onValueChanged.AddListener((bool _value) =>
            {
                soundController.PlayClipRemember();
            });

            // Runs last, so the inputs, toggle and listeners are ready before any automatic login.
            DoAutomaticLogin();
        }

        public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            switch (_serviceType)
            {
                case LobbyServiceAPI.login: _resolveResult = ResolveLoginData(_response); break;
                default: _resolveResult = false; break;
            }
        }

        /// <summary>
        /// JsonUtility parses the reply. A 200 status copies the player fields into the manager's
        /// login data and then calls OnLoginSuccess. A null result is reported as status 0 with an
        /// empty message. Otherwise the message is chosen by locale id: 0 gives description, 1
        /// gives description_cn, and a higher id such as 3 falls back to description.
        /// </summary>
        private bool ResolveLoginData(object _response)
        {
            ResponsePlayerInfo responseData = JsonUtility.FromJson<ResponsePlayerInfo>((string)_response);

            if (responseData != null && responseData.details.status == 200)
            {
                Singleton<ValbeTiaGameManager>.Instance.loginData.playerName = responseData.player.displayName;
                Singleton<ValbeTiaGameManager>.Instance.loginData.playerId = responseData.player.playerId;
                Singleton<ValbeTiaGameManager>.Instance.lobbyServiceToken = responseData.details.token;
                Singleton<ValbeTiaGameManager>.Instance.loginData.coinRate = responseData.player.coinsRate;
                Singleton<ValbeTiaGameManager>.Instance.loginData.fundBalance = responseData.player.fundBalance;
                Singleton<ValbeTiaGameManager>.Instance.loginData.coinBalance = responseData.player.coinsBalance;
                Singleton<ValbeTiaGameManager>.Instance.loginData.currency = responseData.player.currency;
                Singleton<ValbeTiaGameManager>.Instance.loginData.operatorId = responseData.player.operatorId;
                Singleton<ValbeTiaGameManager>.Instance.IsAgentLogin = responseData.player.isAgent;

                OnLoginSuccess();
                return true;
            }
            else
            {
                if (responseData == null)
                {
                    OnLoginFailed(0, string.Empty);
                    return false;
                }

                int langIndex = ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocaleId;
                string[] descriptions = { responseData.details.description, responseData.details.description_cn };
                langIndex = langIndex < descriptions.Length ? langIndex : 0;

                OnLoginFailed(responseData.details.status, descriptions[langIndex]);
                return false;
            }
        }

        /// <summary>
        /// The loginSuccess event is sent before routing. Agent accounts go to the wallet page; all
        /// others reset the cached game filter and then go to app loading.
        /// </summary>
        private void OnLoginSuccess()
        {
            ValbeTiaGameManager.mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.loginSuccess);

            if (Singleton<ValbeTiaGameManager>.Instance.IsAgentLogin)
            {
                DoAgentLogin();
            }
            else
            {
                BaseGameListController.ResetCacheGameFilter();
                Singleton<ValbeTiaGameManager>.Instance.GoToAppLoading();
            }
        }

        /// <summary>
        /// The error popup uses LoginFailedCallback as its dismiss action. For any status other
        /// than 900500, both fields and the saved credentials are cleared; for 900500 the typed
        /// values stay. Turning the toggle off fires its listener, so the remember sound plays if
        /// it was on.
        /// </summary>
        private void OnLoginFailed(int _status, string _msg)
        {
            ValbeTiaGameManager.mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.loginFailed);

            ValbeTiaGameManager.mPopupManagerHandler.HideLoading(1f);
            Singleton<ValbeTiaGameManager>.Instance.NotifyConnectionError(_status, _msg, ValbeTiaGameManager.ErrorAction.DoNothing, LoginFailedCallback);

            if (_status != 900500)
            {
                playerIdInput.text = string.Empty;
                playerPasswordInput.text = string.Empty;

                ClearSavedLoginData();
            }

            toggleRemember.isOn = false;
        }

        /// <summary>
        /// Both stored strings default to null and must be non-empty. When present they are always
        /// put back into the fields, but a login is sent only if IsAvailableForAutoLogin is set.
        /// The flag is cleared first, so only one automatic login happens until something sets it
        /// again.
        /// </summary>
        private void DoAutomaticLogin()
        {
            string playerId = PlayerPrefs.GetString(KEY_USERNAME, null);
            string playerPass = PlayerPrefs.GetString(KEY_PASSWORD, null);

            if (string.IsNullOrEmpty(playerId) || string.IsNullOrEmpty(playerPass))
            {
                ValbeTiaGameManager.mPopupManagerHandler.HideLoading(1f);
                return;
            }

            playerIdInput.text = playerId;
            playerPasswordInput.text = playerPass;

            if (Singleton<ValbeTiaGameManager>.Instance.IsAvailableForAutoLogin)
            {
                Singleton<ValbeTiaGameManager>.Instance.IsAvailableForAutoLogin = false;
                DoLogin();
            }
            else
            {
                ValbeTiaGameManager.mPopupManagerHandler.HideLoading(1f);
            }
        }

        private void DoLogin()
        {
            // The && short-circuits, so an empty id shakes only the id field, and the password is
            // checked only once the id is filled in.
            if (!CheckEmptyInputField(playerIdInput) && !CheckEmptyInputField(playerPasswordInput))
            {
                ValbeTiaGameManager.mPopupManagerHandler.ShowLoading(2);

                if (toggleRemember.isOn)
                {
                    // isOn is true inside this branch, so 1 is always stored.
                    PlayerPrefs.SetInt(KEY_REMEMBER, toggleRemember.isOn ? 1 : 0);
                    PlayerPrefs.SetString(KEY_USERNAME, playerIdInput.text);
                    PlayerPrefs.SetString(KEY_PASSWORD, playerPasswordInput.text);
                    PlayerPrefs.Save();
                }
                else
                {
                    ClearSavedLoginData();
                }

                RequestPlayerLogin data = new RequestPlayerLogin();
                data.playerLoginId = playerIdInput.text;
                data.playerPassword = playerPasswordInput.text;
                data.appKey = Configuration.CurrentAppKeyString;

                // The reply comes back through OnDataReceived to ResolveLoginData.
                ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.login, BestHTTP.HTTPMethods.Post, this, true, data);
            }
            else
            {
                soundController.PlayClipEmptyField();
            }
        }

        /// <summary>
        /// Sets the HTML type and URL on the manager before opening the HTML scene; the agent and
        /// live support paths follow the same pattern.
        /// </summary>
        void DoRegister()
        {
            Singleton<ValbeTiaGameManager>.Instance.CurrentHTMLType = HTMLType.Register;
            Singleton<ValbeTiaGameManager>.Instance.LoginHtmlUrl = ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.registerUrl;

            Singleton<ValbeTiaGameManager>.Instance.GoToHTMLScene();
        }

        void DoAgentLogin()
        {
            // Clearing the saved credentials means DoAutomaticLogin finds nothing for an agent
            // account the next time the scene starts.
            ClearSavedLoginData();

            Singleton<ValbeTiaGameManager>.Instance.CurrentHTMLType = HTMLType.Wallet;
            Singleton<ValbeTiaGameManager>.Instance.LoginHtmlUrl = ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.walletUrl;

            Singleton<ValbeTiaGameManager>.Instance.GoToHTMLScene();
        }

        void DoLiveSupport()
        {
            Singleton<ValbeTiaGameManager>.Instance.CurrentHTMLType = HTMLType.LiveSupport;
            Singleton<ValbeTiaGameManager>.Instance.LoginHtmlUrl = ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.liveSupportUrl;

            Singleton<ValbeTiaGameManager>.Instance.GoToHTMLScene();
        }

        /// <summary>
        /// Returns true for an empty field, after vibrating the device and shaking the field as
        /// feedback.
        /// </summary>
        private bool CheckEmptyInputField(InputField _input)
        {
            bool isInputFieldIsEmpty = false;

            if (string.IsNullOrEmpty(_input.text))
            {
                Handheld.Vibrate();
                ShakeInputField(_input.gameObject);
                isInputFieldIsEmpty = true;
            }

            return isInputFieldIsEmpty;
        }

        private void ShakeInputField(GameObject inputFieldObject)
        {
            if (inputFieldObject != shakingInputObject)
            {
                shakingInputObject = inputFieldObject;

                Vector3 defaultPosition = inputFieldObject.transform.localPosition;
                float targetPosition = defaultPosition.x + 5f;

                // Moves the field 5 units right over 0.05 seconds, ten times in a row. The clamp
                // loop restarts each repeat from the start position, so the shake lasts about half
                // a second. On completion the original position is restored and the guard is
                // cleared.
                LeanTween.moveLocalX(inputFieldObject, targetPosition, 0.05f).setRepeat(10).setLoopClamp().setOnComplete(() =>
                {
                    inputFieldObject.transform.localPosition = defaultPosition;
                    shakingInputObject = null;
                });
            }
        }

        /// <summary>
        /// Sets remember to 0 and removes the username and password keys, so DoAutomaticLogin
        /// returns early on the next start.
        /// </summary>
        private void ClearSavedLoginData()
        {
            PlayerPrefs.SetInt(KEY_REMEMBER, 0);
            PlayerPrefs.DeleteKey(KEY_PASSWORD);
            PlayerPrefs.DeleteKey(KEY_USERNAME);

            PlayerPrefs.Save();
        }

        /// <summary>
        /// Deactivating and reactivating the panel runs the OnDisable and OnEnable callbacks of its
        /// components.
        /// </summary>
        private void LoginFailedCallback()
        {
            loginPanel.gameObject.SetActive(false);
            loginPanel.gameObject.SetActive(true);
        }
    }
}
