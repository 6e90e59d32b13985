/*
 * Runs a popup where the player picks a display name and sends it to the lobby service as a
 * profile update. Start wires the buttons and the input field, hides both result panels and queues
 * the popup only when the login data says a display name is still pending. A finished edit is
 * checked against a name pattern and kept in a field. The register button then disables itself and
 * posts the kept name, and the reply comes back through OnDataReceived to open the success or fail
 * panel. Closing the success panel re-enables the button, raises OnPlayerNickNameUpdated with the
 * name and hides the popup.
 */
using UnityEngine;
using static BriveMex.Network.LobbyServiceManager;
using UnityEngine.UI;
using BriveMex.Network;
using BriveMex;
using ValbeTia.Utils;
using BriveMex.Language;
using UnityEngine.Events;
using System.Text.RegularExpressions;

namespace PelveRix
{
    public class NicknameController : PopupPanelBehaviour, ILanguageManager, IServiceDataResolver, ILocaleUpdated
    {

        [SerializeField] private InputField ifPlayerNickname;
        [SerializeField] private Text txtEnterText;
        [SerializeField] private Button btnRegister;
        [SerializeField] private Button btnSuccessOk;
        [SerializeField] private Button btnFailOk;
        [SerializeField] private Text txtNotifyFail;
        [SerializeField] private CanvasGroup cgSuccess;
        [SerializeField] private CanvasGroup cgFail;

        /// <summary>
        /// Holds the last parsed profile-update reply; each answer replaces it.
        /// </summary>
        protected ResponseUpdatePlayerProfile updatePlayerProfile;

        /// <summary>
        /// Sent as updAction with each request. SetupInput sets it to DisplayName when the input
        /// field exists, and a successful reply sets it back to undefined.
        /// </summary>
        private LobbyProfileDataController.UpdateActionType updateAction;

        private LocaleDataAdapter localeDataAdapter;

        public UnityEvent OnNickNameStart = new UnityEvent();

        public class UnityStringEvent : UnityEvent<string> { }

        /// <summary>
        /// Raised with the kept name only when the player closes the success panel, not when the
        /// server replies.
        /// </summary>
        public UnityStringEvent OnPlayerNickNameUpdated = new UnityStringEvent();

        /// <summary>
        /// The name holder keeps the last value that ended an edit. The status holder is never
        /// assigned here, so each request sends it empty as pMsg.
        /// </summary>
        private string tempPlayerNameStrHolder = string.Empty, tempPlayerStatusStrHolder = string.Empty;

        /// <summary>
        /// Case-insensitive. It accepts runs of letters from any script or digits 0-9, joined by at
        /// most one space or hyphen, with none at either end. "Ann Lee" and "Ann-Lee2" pass; "Ann
        /// Lee", "-Ann" and an empty string fail.
        /// </summary>
        private Regex regex = new Regex(@"(?i)^[a-z0-9\p{L}]+(?:[ -]?[a-z0-9\p{L}]+)*$");

        private bool hasModified = false;

        public LocalizationManager mLobbyLocalizationManagerHandler { get; internal set; }
        private bool listenersRemoved = false;

        /// <summary>
        /// Adds back the listeners that OnDisable removed, since Start does not run again.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            // The first OnEnable runs before Start and finds the flag false, so Start alone adds
            // the listeners and no handler is registered twice.
            if (!listenersRemoved)
            {
                return;
            }
            listenersRemoved = false;

            AddButtonListeners();
            if (ifPlayerNickname != null)
            {
                ifPlayerNickname.onEndEdit.AddListener(OnEditedPlayerNickname);
            }
        }

        /// <summary>
        /// Removes the listeners that Start added; OnEnable adds them back after a re-enable.
        /// </summary>
        protected override void OnDisable()
        {
            // Set first so the next OnEnable knows it must add the listeners again.
            listenersRemoved = true;
            if (btnRegister != null)
            {
                btnRegister.onClick.RemoveListener(RegisterNickname);
            }

            if (btnFailOk != null)
            {
                btnFailOk.onClick.RemoveListener(HideFailPopUp);
            }

            if (btnSuccessOk != null)
            {
                btnSuccessOk.onClick.RemoveListener(HideSuccessPopUp);
            }

            if (ifPlayerNickname != null)
            {
                ifPlayerNickname.onEndEdit.RemoveListener(OnEditedPlayerNickname);
            }
        }

        protected override void Start()
        {
            // Set before any listener is added, so handlers that reach SetFailMessage can already
            // look up locale strings.
            mLobbyLocalizationManagerHandler = ValbeTiaGameManager.mLocalizationManagerHandler;
            // Starts undefined; SetupInput, two steps below, switches it to DisplayName only if
            // the input field is assigned.
            updateAction = LobbyProfileDataController.UpdateActionType.undefined;
            mLobbyLocalizationManagerHandler.RegisterListener(this);

            AddButtonListeners();

            SetupInput();

            Debug.LogWarning("isPendingDisplayName: " + Singleton<ValbeTiaGameManager>.Instance.loginData.isPendingDisplayName);

            txtEnterText.text = mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("taixiu_chat_enter_txt");
            // Both result panels start hidden, whatever state they had in the scene.
            Reset();

            // The popup is queued on the game manager only while a display name is pending.
            if (Singleton<ValbeTiaGameManager>.Instance.loginData.isPendingDisplayName)
            {
                Singleton<ValbeTiaGameManager>.Instance.AddPopup(this);
            }
        }

        /// <summary>
        /// Resolver callback for replies this panel requested. Only updatePlayerProfile is handled;
        /// any other service reports false.
        /// </summary>
        public void OnDataReceived(LobbyServiceAPI _serviceType, dynamic _response, out bool _resolveResult)
        {

            if (_serviceType == LobbyServiceAPI.updatePlayerProfile)
            {
                _resolveResult = ResolveNicknameData(_response);
            }
            else
            {
                _resolveResult = false;
            }
        }

        public void ChangeLanguage(ValbeTia.Utils.LanguageData _data)
        {        
        }


        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
            localeDataAdapter = _localeData;
        }

        /// <summary>
        /// Parses the reply text into ResponseUpdatePlayerProfile and reads details.status. OK
        /// opens the success panel and returns true; any other code goes to SetFailMessage and
        /// returns false. Either way the register button stays disabled until a panel is closed.
        /// </summary>
        bool ResolveNicknameData(dynamic response)
        {
            int _status = -1; ;
            updatePlayerProfile = JsonUtility.FromJson<ResponseUpdatePlayerProfile>(response);
            _status = updatePlayerProfile.details.status;


            if (_status == (int)HTTPResCode.OK)
            {
                updateAction = LobbyProfileDataController.UpdateActionType.undefined;
                cgSuccess.EnableCanvasGroup(true, false);
                return true;
            }
            else
            {
                SetFailMessage(_status);
                return false;
            }

        }

        /// <summary>
        /// Maps three server codes to locale texts. For any other code the fail label keeps
        /// whatever text it had, but the fail panel still opens.
        /// </summary>
        void SetFailMessage(int _errorCode)
        {
            switch (_errorCode)
            {
                case (int)HTTPResCode.UNAVAILABLE:
                    txtNotifyFail.text = mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("lobby_nameTaken") + "\n" + mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("lobby_nameAnother");
                    break;
                case (int)HTTPResCode.FOBIDEN:
                    txtNotifyFail.text = mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("lobby_nameInappropriate");
                    break;

                case (int)HTTPResCode.INVALID_NAME:
                    txtNotifyFail.text = mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("lobby_nameRestrict");
                    break;

            }

            cgFail.EnableCanvasGroup(true, false);
        }

        private void Hide()
        {
            HidePopup();
        }

        /// <summary>
        /// Closing the success panel is the only path here that hides the popup and announces the
        /// new name; the event fires before HidePopup.
        /// </summary>
        private void HideSuccessPopUp()
        {
            cgSuccess.EnableCanvasGroup(false, false);
            btnRegister.interactable = true;
            OnPlayerNickNameUpdated.Invoke(tempPlayerNameStrHolder);

            Hide();
        }

        /// <summary>
        /// Lets the player try again: the button comes back while the popup stays open.
        /// </summary>
        private void HideFailPopUp()
        {
            btnRegister.interactable = true;
            cgFail.EnableCanvasGroup(false, false);
        }

        private void RegisterNickname()
        {
            // Stays disabled until a result panel is closed, so no further click can send while a
            // reply is pending.
            btnRegister.interactable = false;
            CreateUpdatePlayerProfileRequest((int)updateAction, tempPlayerNameStrHolder, tempPlayerStatusStrHolder);
        }

        private void OnEditedPlayerNickname(string _value)
        {
            // Ending an edit without a change does nothing. Clearing a field that held a name does
            // reach the check, where the empty string fails and the fail panel opens.
            if (string.Compare(_value, tempPlayerNameStrHolder) != 0)
            {
                tempPlayerNameStrHolder = _value;

                if (regex.Match(tempPlayerNameStrHolder).Success)
                {
                    hasModified = true;
                    if (!string.IsNullOrEmpty(tempPlayerNameStrHolder))
                    {
                        ifPlayerNickname.text = tempPlayerNameStrHolder;
                    }
                }
                else
                {
                    // A rejected name opens the fail panel with the restriction text at once,
                    // without sending any request.
                    SetFailMessage((int)HTTPResCode.INVALID_NAME);
                }
            }

        }

        /// <summary>
        /// Builds the request from the lobby token, operator id, platform, action, name and status.
        /// It posts the request with this panel as the resolver, so the reply returns through
        /// OnDataReceived.
        /// </summary>
        private void CreateUpdatePlayerProfileRequest(int _action, string _name, string _status)
        {
            RequestUpdatePlayerProfile request = new RequestUpdatePlayerProfile();
            request.token = Singleton<ValbeTiaGameManager>.Instance.lobbyServiceToken;
            request.opId = Singleton<ValbeTiaGameManager>.Instance.loginData.operatorId;
            // Sends the platform enum's numeric value as text, not its name.
            request.clientType = ((int)Configuration.ClientPlatform).ToString();
            request.updAction = _action;
            request.displayName = _name;
            request.pMsg = _status;
            ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.updatePlayerProfile, BestHTTP.HTTPMethods.Post, this, true, request);
        }

        private void AddButtonListeners()
        {
            if (btnRegister != null)
            {
                btnRegister.onClick.AddListener(RegisterNickname);
            }
            if (btnSuccessOk != null)
            {
                btnSuccessOk.onClick.AddListener(HideSuccessPopUp);
            }
            if (btnFailOk != null)
            {
                btnFailOk.onClick.AddListener(HideFailPopUp);
            }
        }

        /// <summary>
        /// Adds the end-edit listener and sets the action; without an input field the action stays
        /// undefined.
        /// </summary>
        private void SetupInput()
        {

            if (ifPlayerNickname != null)
            {
                ifPlayerNickname.onEndEdit.AddListener(OnEditedPlayerNickname);
                updateAction = LobbyProfileDataController.UpdateActionType.DisplayName;
            }
        }

        /// <summary>
        /// Hides both result panels; Start calls it after the listeners are in place.
        /// </summary>
        void Reset()
        {
            cgFail.EnableCanvasGroup(false, false);
            cgSuccess.EnableCanvasGroup(false, false);
        }
    }
}
