/*
 * Runs the startup checks before login. It resets shared data, shows an animated connection
 * message, asks the version service, and, if that service is online, asks the player status
 * service. Both answers arrive through OnRequestSuccess and are told apart by connector Id. An
 * offline or maintenance state shows the localized maintenance window; otherwise the version
 * answer decides between an update popup and LoginProcess. Failed requests and malformed status
 * answers are reported through the game helper.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ValbeTia.Net.MobileService;
using SimpleJSON;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Component;
using OneSDK.StarterPack.Net;
using OneSDK.StarterPack;
using ValbeTia.Net.LobbyService;

namespace ValbeTia
{
    public class AppStartManager : MonoBehaviour, ILanguageManager, IRequester
    {
        private string defaultTitleConnectionMessage;
        public AnimateDots animateDot;
        public Text targetText;
        private VersionConnector versionCon;
        private PlayerServiceStatusConnector statusCon;

        [SerializeField]
        private bool debugPlayThisSceneOnly;

        [Space(5)]
        public GameObject logoObj;
        public GameObject maintenanceWin;
        public Text maintenanceMsg;
        /// <summary>
        /// Set from the version answer and kept for the status step, where it is combined into
        /// DataManager.Instance.isMaintenance.
        /// </summary>
        private bool isMobileServiceOffline;
        /// <summary>
        /// The raw version answer is saved for IsUpdateNeeded, which runs only after the status
        /// answer has arrived.
        /// </summary>
        private string versionResponse;
        private UpdateVersionManager updater;
        private AGameHelper gameHelper;

        void Awake()
        {
            DataManager.Instance.Reset();
            DataManager.Instance.AssignEnvironmentCode(Configuration.CurrentEnvironment);
            Configuration.CurrentAppKey = Configuration.CurrentAppKey;
            updater = FindObjectOfType<UpdateVersionManager>();
            animateDot.targetTextMesh = targetText;
            Configuration.SwitchToPortrait = false;
            gameHelper = AGameHelper.FindGameHelper() as AGameHelper;
        }

        void Start()
        {
            ValbeTia.Utils.LanguageManager.Register(this);
            animateDot.Init(defaultTitleConnectionMessage);
            ValbeTia.Utils.LanguageManager.Instance.ApplyChanges();
            maintenanceWin.SetActive(false);

            //Connect to version API..
            versionCon = new VersionConnector();
            versionCon.SetRequester(this);

            //Connect to maintenance status...
            versionCon.RequestLobbyInfo = true;
            statusCon = new PlayerServiceStatusConnector();
            statusCon.SetRequester(this);

            // Only the version request starts here. The status request starts from
            // OnRequestSuccess, so the two are chained and never run at the same time.
            StartCoroutine(versionCon.Connect());
        }

        public void ChangeLanguage(ValbeTia.Utils.LanguageData data)
        {
            defaultTitleConnectionMessage = data.titleConnection;
            targetText.text = defaultTitleConnectionMessage;
        }

        #region IRequester Implementation
        public void OnRequestSuccess(string response, string connectorId)
        {
            JSONNode v = JSON.Parse(response);

            // Dispatches on connector Id because both connectors report to this same object.
            if (connectorId == versionCon.Id)
            {
                versionResponse = response;

                // When isOffline is true the flow stops at the maintenance window and the status
                // service is never asked.
                isMobileServiceOffline = v["version"]["isOffline"].AsBool;
                if (isMobileServiceOffline)
                {
                    ShowMaintenanceScreen();
                }
                else
                {
                    StartCoroutine(statusCon.Connect());
                }
            }
            else if (connectorId == statusCon.Id)
            {
                JSONNode maintenanceStatusNode;
                bool maintenanceStatus;
                try
                {
                    maintenanceStatusNode = v["maintenance"][0]["isMaintenance"];
                    // A missing isMaintenance flag counts as maintenance, so an incomplete answer
                    // keeps the app at the maintenance window.
                    maintenanceStatus = (maintenanceStatusNode == null) ? true : maintenanceStatusNode.AsBool;
                    DataManager.Instance.isMaintenanceForSecondaryLogin = v["maintenance"][0]["secondaryNameMaintenance"].AsBool;
                    DataManager.Instance.isMaintenance = maintenanceStatus || isMobileServiceOffline;
                    // A false value goes on to the update check and login; a true value shows the
                    // maintenance window.
                    ShowMaintenanceScreen(DataManager.Instance.isMaintenance);
                }
                catch (System.Exception e)
                {
                    Debug.LogError("Server returns unexpected response\n" + e.Message);
                    maintenanceStatus = true;
                    DataManager.Instance.isMaintenance = true;
                    OnRequestFailed(500, "Lobby Middleware return invalid response! \nPlease report to customer service.", statusCon.Id);
                }
            }
        }

        public void OnRequestFailed(int code, string message, string connectorId)
        {
            // The failure text is inserted into the locale's connection-failure template; the "-1"
            // passed to ReportError is the same for every failure reported here.
            string msg = string.Format(ValbeTia.Utils.LanguageManager.CurrentLocaleData().errorM801_Connection_Failure, message);
            gameHelper.ReportError(code, msg, "-1");
        }
        #endregion

        #region MaintenanceFeature
        private void ShowMaintenanceScreen(bool show = true)
        {
            if (show)
            {
                logoObj.SetActive(false);
                // Removes every two-character backslash-n sequence from the localized text, so a
                // stored A\nB displays as AB.
                string messages = ValbeTia.Utils.LanguageManager.CurrentLocaleData().titleMaintenance.Replace("\\n", string.Empty);
                maintenanceMsg.text = messages;
                maintenanceWin.SetActive(true);
            }
            else
            {
                // LoginProcess is handed to IsUpdateNeeded as a callback; when an update is
                // needed, the popup gets the service's update URL and latest version.
                if (versionCon.IsUpdateNeeded(versionResponse, LoginProcess))
                {
                    updater.ShowUpdatePopup(versionCon.UpdateUrl, versionCon.LatestVersion);
                }
            }
        }

        private void LoginProcess()
        {
            // When debugPlayThisSceneOnly is set the app stays on this scene; otherwise build
            // index 1 is loaded.
            if (!debugPlayThisSceneOnly)
            {
                SceneManager.LoadScene(1);
            }
        }
        #endregion

        /// <summary>
        /// Adds a cycling dot suffix to a Text on a repeating LeanTween timer. From Init onward the
        /// ticks show two, then three, then one, two, three and four dots, repeating that last
        /// group of four indefinitely.
        /// </summary>
        [System.Serializable]
        public class AnimateDots
        {
            string dots = string.Empty;
            public float repeatRate = 0.1f;
            private int dotCounts;
            private string defaultText;
            [HideInInspector]
            public Text targetTextMesh;
            private int tween;

            public void Init(string defaultText)
            {
                this.defaultText = defaultText;

                // Cancels the previous timer by its id, so calling Init again does not leave two
                // repeating ticks running.
                LeanTween.cancel(tween);
                tween = LeanTween.delayedCall(targetTextMesh.gameObject, repeatRate, () =>
                {
                    AnimateDotsMessage();
                }).setRepeat(-1).id;
            }

            private void AnimateDotsMessage()
            {
                // dotCounts cycles 1, 2, 3, 0. On 3 the suffix is cleared, otherwise one dot is
                // added, and the text always gets one extra leading dot, giving ".", "..", "...",
                // "...." in turn.
                dotCounts = (++dotCounts) % 4;
                if ((dotCounts) == 3)
                {
                    dots = string.Empty;
                }
                else
                {
                    dots += ".";
                }
                // Skips the write if the Text is missing or destroyed.
                if (targetTextMesh != null)
                {
                    targetTextMesh.text = defaultText + "." + dots;
                }
            }
        }
    }
}
