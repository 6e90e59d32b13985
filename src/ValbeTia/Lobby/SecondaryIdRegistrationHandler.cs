/*
 * Runs the panel where a player registers a secondary login id or skips to the lobby. Awake hides
 * the panel and creates the connector with this object as its requester, and Prompt makes the
 * panel visible. Register opens a confirmation showing the entered id and locks the input; OK
 * sends the request through the connector's coroutine, while Cancel unlocks the input. The
 * connector answers through OnRequestSuccess, which loads scene 2 after five seconds on status 200
 * and otherwise passes the server's error to OnRequestFailed to display. Skipping loads the same
 * scene after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ValbeTia.Net.LobbyService;
using OneSDK.StarterPack.Net;
using ValbeTia.Utils;
using SimpleJSON;
using System;
using ValbeTia.Lobby;
using GameCenter = BriveMex.GameCenter;

namespace ValbeTia.Lobby
{

    /// <summary>
    /// This class handle the register of secondary log-in id
    /// </summary>
    public class SecondaryIdRegistrationHandler : MonoBehaviour, IRequester, ILanguageManager
    {
        [SerializeField]
        InputField txtPlayerId;
        [SerializeField]
        Button btnRegister,
        btnSkip;
        //confirmation popup
        [SerializeField]
        Button btnConfirmOk;
        [SerializeField]
        Button btnConfirmCancel;
        [SerializeField]
        //confirm registration popup
        GameObject confirmationWin;


        [SerializeField]
        Color colorSuccess,
        colorError;

        PlayerSecondaryLoginConnector playerShortLoginConnector;

        CanvasGroup thisCanvasGroup;

        [SerializeField]
        Text targetTextForDotsAnimation;

        [Header("Localization")]
        [SerializeField]
        Text placeHolderSecondaryLogin;
        [SerializeField]
        Text txtForButtonRegister;
        [SerializeField]
        Text txtForButtonSkip;
        [SerializeField]
        Text txtStatus;
        [SerializeField]
        Text txtInfo;
        [SerializeField]
        Text txtOkButton;
        [SerializeField]
        Text txtCancelButton;
        [SerializeField]
        Text txtInstruction;
        [SerializeField]
        Text txtConfirmation;
        [SerializeField]
        Text txtConfirmName;
        [SerializeField]
        Text txtConfirmDes;

        /// <summary>
        /// Holds the last error in English at index 0 and Chinese at index 1, indexed by locale
        /// code, so ChangeLanguage can show it again in a new language.
        /// </summary>
        string[] localisedErrorMessages;


        AnimateDots animateDots = new AnimateDots();
        string dotLoadingText = "loading";

        /// <summary>
        /// the response code from the PlayerShortLoginConnector
        /// </summary>
        int statusCode = -1;



        void Awake()
        {
            LanguageManager.Register(this);
            thisCanvasGroup = GetComponent<CanvasGroup>();
            // Reset uses thisCanvasGroup, so the canvas group is fetched first; the panel then
            // starts invisible and ignores input until Prompt.
            Reset();

            playerShortLoginConnector = new PlayerSecondaryLoginConnector();
            // The connector reports back through this object's OnRequestSuccess and
            // OnRequestFailed.
            playerShortLoginConnector.SetRequester(this);
            }

        void Start()
        {
            animateDots.Init(dotLoadingText);
            animateDots.targetTextMesh = targetTextForDotsAnimation;
        }


        void OnEnable()
        {
            // Every listener added here is removed in OnDisable, so enabling the panel again does
            // not register them twice.
            btnRegister.onClick.AddListener(RegisterPlayerShortLogin);
            btnSkip.onClick.AddListener(SkipCreateShortLogin);
            txtPlayerId.onValueChanged.AddListener(ResetStatus);

            btnConfirmCancel.onClick.AddListener(CancelRegister);
            btnConfirmOk.onClick.AddListener(ConfirmRegister);
        }

        void OnDisable()
        {
            btnRegister.onClick.RemoveAllListeners();
            btnSkip.onClick.RemoveAllListeners();
            btnConfirmCancel.onClick.RemoveAllListeners();
            btnConfirmOk.onClick.RemoveAllListeners();
            txtPlayerId.onValueChanged.RemoveAllListeners();
        }
                
        void Reset()
        {
            thisCanvasGroup.alpha = 0f;
            thisCanvasGroup.interactable = false;
            thisCanvasGroup.blocksRaycasts = false;
            txtStatus.color = colorError;
            btnRegister.enabled = true;
            ResetStatus(string.Empty);
        }

        void ResetStatus(string text)
        {
            // The parameter only matches InputField.onValueChanged; any edit of the id clears the
            // previous status message.
            txtStatus.text = string.Empty;
        }

        /// <summary>
        /// Registers the player's short log-in id by sending a request to Player Short Login Connector
        /// </summary>
        public void RegisterPlayerShortLogin()
        {
            // The id is shown padded with spaces in the confirmation. The input and register
            // button stay locked until Cancel, or until a response arrives after OK.
            txtConfirmName.text = string.Format(" {0} ", txtPlayerId.text);
            confirmationWin.SetActive(true);
            txtPlayerId.enabled = false;
            btnRegister.gameObject.SetActive(false);
        }


        private void SkipCreateShortLogin()
        {
            StartCoroutine(LoadLobbyScene(0.1f)); //delay 0.1 to prevent crash for some devices
        }

        /// <summary>
        /// when the player confirmed his wants to register the secondary log-in id
        /// </summary>
        void ConfirmRegister()
        {
            confirmationWin.SetActive(false);
            // The request carries the typed id as username, and SetRequest is called on the same
            // connector before each new Connect coroutine.
            PlayerSecondaryLoginConnector.RequestData requestData = new PlayerSecondaryLoginConnector.RequestData();
            requestData.username = txtPlayerId.text;
            playerShortLoginConnector.SetRequest(requestData);
            StartCoroutine(playerShortLoginConnector.Connect());
        }

        /// when the player cancels the registration of the secondary log-in id
        void CancelRegister()
        {
            confirmationWin.SetActive(false);
            txtPlayerId.enabled = true;
            btnRegister.gameObject.SetActive(true);
        }

        void ShowRegistrationSuccessful()
        {
        }

        public void Prompt()
        {
            thisCanvasGroup.alpha = 1f;
            thisCanvasGroup.interactable = true;
            thisCanvasGroup.blocksRaycasts = true;
        }

        /// <summary>
        /// Shows the player's status, success or unsuccessful. Based on the rows that are defined in the table from database
        /// </summary>
        /// <returns>The status message.</returns>
        /// <param name="code">Code.</param>
        string LocalizeStatusMessage(int code = 200)
        {
            var _rtextMessage = string.Empty;

            // The default 200 gives the success text; any other code, such as 409, gives "(409) "
            // followed by the generic error.
            if (code == 200)
            {
                _rtextMessage = LanguageManager.CurrentLocaleData().secondaryLoginSuccessful;
            }
            else
            {
                _rtextMessage = "(" + code + ") " + LanguageManager.CurrentLocaleData().secondaryLoginErrorGeneric;
            }

            return _rtextMessage;
        }

        /// <summary>
        /// If the success code is 200, then load the Lobby Scene, otherwise, error status.
        /// If it is failure, it will show the error message supplied from the failed response.
        /// </summary>
        /// <param name="response"></param>
        /// <param name="connectorId"></param>
        public void OnRequestSuccess(string response, string connectorId)
        {
            var parsedJson = JSON.Parse(response);
            // Reads details.status from the JSON body, so a response the connector delivers as
            // successful can still carry an error status here.
            statusCode = parsedJson["details"]["status"].AsInt;
            if (statusCode == 200)
            {
                Debug.Log("ready to load the lobby scene in x seconds.");
                txtStatus.color = colorSuccess;
                txtStatus.text = LocalizeStatusMessage();
                btnRegister.gameObject.SetActive(false);
                // The register button stays hidden and the input stays disabled during the
                // five-second wait before the lobby loads.
                StartCoroutine(LoadLobbyScene(5.0f));
            }
            else
            {
                // The array order has to match the locale code values: code 0 takes description
                // and code 1 takes description_cn.
                var localiseId = (int)LanguageManager.CurrentLocaleData().localeCode;
                localisedErrorMessages = new string[] { (string)parsedJson["details"]["description"], //english
                                                        (string)parsedJson["details"]["description_cn"] //chinese
                                                      };
                OnRequestFailed(statusCode, localisedErrorMessages[localiseId], playerShortLoginConnector.Id);
            }
        }

        public void OnRequestFailed(int code, string message, string connectorId)
        {
            // Stores the code and re-enables the input and register button so the player can try
            // another id.
            statusCode = code;
            txtStatus.color = colorError;
            txtStatus.text = message;
            Debug.Log("response::" + message);

            txtPlayerId.enabled = true;
            btnRegister.gameObject.SetActive(true);
        }

        IEnumerator LoadLobbyScene(float delay = 0f)
        {
            yield return new WaitForSeconds(delay);
            // Loads build index 2 asynchronously; both skipping and a successful registration end
            // here.
            SceneManager.LoadSceneAsync(2);

        }


        public void ChangeLanguage(LanguageData data)
        {
            GameCenter gameCenter = Configuration.CurrentGameCenter;
            // The Seamless game center gets its own placeholder, info and instruction strings;
            // every other center uses the general ones.
            switch(gameCenter)
            {
                case GameCenter.Seamless:
                    {
                        placeHolderSecondaryLogin.text = data.secondaryLogin_calmebex;
                        txtInfo.text = data.secondaryLoginInfo_calmebex;
                        txtInstruction.text = data.secondaryLoginInstruction_calmebex;
                        break;
                    }
                default:
                    {
                        placeHolderSecondaryLogin.text = data.secondaryLogin;
                        txtInfo.text = data.secondaryLoginInfo;
                        txtInstruction.text = data.secondaryLoginInstruction;
                        break;
                    }
            }
            txtForButtonRegister.text = data.secondaryLoginCreate;
            txtConfirmDes.text = data.secondaryLoginConfirmationDes;
            txtForButtonSkip.text = data.titleSkip;
            txtOkButton.text = data.titleOkay;
            txtCancelButton.text = data.titleCancel;
            dotLoadingText = data.titleLoading;
            txtConfirmation.text = data.secondaryLoginConfirmation;
            // Init restarts the dots animation with the new loading text and cancels the running
            // tween first, so repeated language changes do not stack tweens.
            animateDots.Init(dotLoadingText);
            if (localisedErrorMessages != null && localisedErrorMessages.Length > 0)
            {
                // A previously received error is shown again in the new language, indexed by
                // locale code as in OnRequestSuccess.
                txtStatus.text = localisedErrorMessages[(int)data.localeCode];
            }
        }

        [Serializable]
        public class AnimateDots
        {
            int dotCounts;
            public float repeatRate = 0.1f;
            string dots = string.Empty;
            string defaultText;

            [HideInInspector]
            public Text targetTextMesh;
            int tween;
            public void Init(string defaultText)
            {
                this.defaultText = defaultText;
                LeanTween.cancel(tween);
                // The delayed call repeats every repeatRate seconds with no end, and its id is
                // kept so the next Init can cancel it.
                tween = LeanTween.delayedCall(repeatRate, () => AnimateDotsMessage()).setRepeat(-1).id;
            }

            void AnimateDotsMessage()
            {
                // Increments, then wraps into 0 to 3. After the first pass the suffix written is
                // "..", "...", "....", "." and repeats, because dots grows by one until the count
                // reaches 3 and clears it.
                dotCounts = (dotCounts += 1) % 4;
                if (dotCounts == 3)
                {
                    dots = string.Empty;
                }
                else
                {
                    dots += ".";
                }
                if (targetTextMesh != null)
                {
                    targetTextMesh.text = defaultText + "." + dots;
                }
            }
        }
    }
}
