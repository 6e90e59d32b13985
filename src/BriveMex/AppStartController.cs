/*
 * Runs the startup handshake with the lobby service and decides whether the app continues to
 * login. Awake resets the shared game manager and configuration flags. Start sends a version
 * request when the device has network access. The version response fills the shared service data
 * with URLs, endpoint paths, update flags, gifts and patch notes, then sends a status request. The
 * status response sets the maintenance flags, then one ordered check ends in a blocking error, an
 * update popup, a maintenance window or the move to app login. Both responses arrive through
 * OnDataReceived, because this object is passed as the resolver for each request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using BriveMex.Network;
using SimpleJSON;
using BriveMex.Language;

namespace BriveMex
{
    /// <summary>
    /// This class is handed to DoConnection as the resolver for the version and status requests, so
    /// both responses come back through OnDataReceived on this instance.
    /// </summary>
    public class AppStartController : MonoBehaviour, LobbyServiceManager.IServiceDataResolver
    {
        [Space(10)]
        [Header("UI Reference")]
        [SerializeField] private GameObject maintenanceWin;
        [SerializeField] private Text maintenanceMsg;
        [SerializeField] private LobbyLocaleDependentBehaviour lobbyLocale;

        /// <summary>
        /// Found in Awake and used only when an update popup is shown. The update popup needs it to
        /// hold the link and to open it when the player confirms.
        /// </summary>
        UpdateVersionManager versionUpdater;

        /// <summary>
        /// Awake runs before Start, so the shared manager is reset and flagged as loading from the
        /// lobby before any request is sent. Announcement and promotion are marked as not yet
        /// shown, so the app can show them again.
        /// </summary>
        private void Awake()
		{
            // just force every single setup
            ValbeTiaGameManager.Instance.ResetGameManager();
            ValbeTiaGameManager.Instance.AssignEnvironmentCode(Configuration.CurrentEnvironment);
            ValbeTiaGameManager.Instance.IsLoadFromLobby = true;
            ValbeTiaGameManager.Instance.IsShownAnnouncement = false;
            ValbeTiaGameManager.Instance.IsShownPromotion = false;
            // just force final setup
			Configuration.CurrentAppKey = Configuration.CurrentAppKey;
            Configuration.SwitchToPortrait = false;
            versionUpdater = FindObjectOfType<UpdateVersionManager>();
		}

        private void Start()
		{
			// With no network, error -1 is raised with the back-to-app-start action and no request
			// is made, so no response will reach OnDataReceived.
			if(Application.internetReachability == NetworkReachability.NotReachable) {
                ValbeTiaGameManager.Instance.NotifyConnectionError(-1, "Please check your internet connection", ValbeTiaGameManager.ErrorAction.BackToAppStart);
				return;
			}
			// This request starts the chain. Its response goes to ResolveVersionData, which may
			// send the status request in turn.
			ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.version, BestHTTP.HTTPMethods.Get, this);
		}

		#region LobbyServiceManager.IServiceDataResolver methods

        /// <summary>
        /// Each resolver's result is passed out through _resolveResult. Any service type other than
        /// version or status is reported as unresolved.
        /// </summary>
        public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
		{
            switch (_serviceType)
			{
                case LobbyServiceAPI.version:
                    _resolveResult = ResolveVersionData(_response);
                    break;

                case LobbyServiceAPI.status:
                    _resolveResult = ResolveServiceStatusData(_response);
                    break;

				default:
                    _resolveResult = false;
                    break;
            }
		}

        #endregion

        #region private methods

        private bool ResolveVersionData(object _response)
        {
            // The response is cast to string before parsing. A non-string response would throw
            // here instead of returning false.
            var _dataDict = JSON.Parse((string)_response);

            // A response without a version block raises error 503 and returns false before any
            // shared state is written.
            if (_dataDict["version"] == null)
			{
                ValbeTiaGameManager.Instance.NotifyConnectionError(503, string.Empty, ValbeTiaGameManager.ErrorAction.BackToAppStart);
                return false;
			}

            // Theme and event ids come from the meta block. Every entry of the event array becomes
            // one string in the list.
            ValbeTiaGameManager.Instance.CurrentThemeId = _dataDict["meta"]["theme"];
            ValbeTiaGameManager.Instance.specialEventIds = ReadAllCode(_dataDict["meta"]["event"].AsArray);
           
            // manage download URL's
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.downloadUrl = WWW.UnEscapeURL(_dataDict["version"]["downloadUrl"]);
            // Each URL is unescaped before it is stored, so later code that joins URLs, such as
            // the update link, works on plain text.
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.downloadAppUrl = WWW.UnEscapeURL(_dataDict["version"]["downloadAppUrl"]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.appUrl = WWW.UnEscapeURL(_dataDict["version"]["appUrl"]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.roomUrl = WWW.UnEscapeURL(_dataDict["version"]["roomUrl"]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.giftUrl = WWW.UnEscapeURL(_dataDict["version"]["giftUrl"]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.loadingUrl = WWW.UnEscapeURL(_dataDict["version"]["loadingUrl"]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.iosPlistAPI = WWW.UnEscapeURL(_dataDict["api"]["iosPlist"]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.assetAPI = WWW.UnEscapeURL(_dataDict["api"]["asset"]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceUrl = WWW.UnEscapeURL(_dataDict["lobby"]["serviceUrl"]);

            // The vnapi block is optional. When it is absent, the register, wallet, statement and
            // mini-game fields and flags are not written here.
            if (_dataDict["vnapi"] != null)
            {
                ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.registerUrl = WWW.UnEscapeURL(_dataDict["vnapi"]["reg"]);
                ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.walletUrl = WWW.UnEscapeURL(_dataDict["vnapi"]["agent"]);
				ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.fbUrl = WWW.UnEscapeURL(_dataDict["vnapi"]["fb"]);
				ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.statementUrl = WWW.UnEscapeURL(_dataDict["vnapi"]["statementPath"]);

				ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.miniGameHubUrl = WWW.UnEscapeURL(_dataDict["vnapi"]["miniGameHubUrl"]);
				ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.miniGameHubName = _dataDict["vnapi"]["miniGameHubName"];

				ValbeTiaGameManager.Instance.IsStatementAvailable = _dataDict["vnapi"]["statement"].AsBool;
				ValbeTiaGameManager.Instance.IsMiniGameAvailable = _dataDict["vnapi"]["hasMiniGame"].AsBool;
            }

			// The brand-specific URLs are read only when the customApi block exists and has an
			// entry under the lower-cased brand name.
			if (_dataDict["customApi"] != null && _dataDict["customApi"][Configuration.CurrentBrandNameString.ToLower()] != null)
			{
				Debug.Log(Configuration.CurrentBrandNameString);
				ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.liveSupportUrl = WWW.UnEscapeURL(_dataDict["customApi"][Configuration.CurrentAppKeyString]["liveSupportUrl"]);
				ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.liveShowUrl = WWW.UnEscapeURL(_dataDict["customApi"][Configuration.CurrentAppKeyString]["liveShowUrl"]);
				ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.tourReplayUrl = WWW.UnEscapeURL(_dataDict["customApi"][Configuration.CurrentAppKeyString]["tourReplayUrl"]);
				ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.freeGiftUrl = WWW.UnEscapeURL(_dataDict["customApi"][Configuration.CurrentAppKeyString]["freeGiftUrl"]);
			}

            // manage player login and the other service API
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Clear();
            // The Clear just above lets this run again on a repeated version response, because
            // Dictionary.Add throws on a key that is already present. Each endpoint is looked up
            // in the lobby block under its enum member's name.
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.login, _dataDict["lobby"][LobbyServiceAPI.login.ToString()]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.logout, _dataDict["lobby"][LobbyServiceAPI.logout.ToString()]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.status, _dataDict["lobby"][LobbyServiceAPI.status.ToString()]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.statement, _dataDict["lobby"][LobbyServiceAPI.statement.ToString()]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.jackpot, _dataDict["lobby"][LobbyServiceAPI.jackpot.ToString()]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.gamelist, _dataDict["lobby"][LobbyServiceAPI.gamelist.ToString()]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.gamelogin, _dataDict["lobby"][LobbyServiceAPI.gamelogin.ToString()]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.playerinfo, _dataDict["lobby"][LobbyServiceAPI.playerinfo.ToString()]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.jCasinoForward, _dataDict["lobby"][LobbyServiceAPI.jCasinoForward.ToString()]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.cashOut, _dataDict["lobby"][LobbyServiceAPI.cashOut.ToString()]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.uploadProfileImg, _dataDict["lobby"][LobbyServiceAPI.uploadProfileImg.ToString()]);
            ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.lobbyServiceApiDict.Add(LobbyServiceAPI.updatePlayerProfile, _dataDict["lobby"][LobbyServiceAPI.updatePlayerProfile.ToString()]);

            // manage version update
            ValbeTiaGameManager.Instance.IsUpdateNeeded = _dataDict["version"]["needUpdate"].AsBool;
            // isOffline decides below whether the status request is sent at all.
            ValbeTiaGameManager.Instance.IsMobileServiceOffline = _dataDict["version"]["isOffline"].AsBool;
            // These build and locale numbers are read as ints. The locale version is passed on to
            // InitLanguage.
            ValbeTiaGameManager.Instance.ServerLatestVersion = _dataDict["version"]["latestBuildNumber"].AsInt;
            ValbeTiaGameManager.Instance.ServerLocaleVersion = _dataDict["version"]["versionLocale"].AsInt;
            ValbeTiaGameManager.Instance.ServerAppIdentifier = _dataDict["meta"]["appIdentifier"];

            // manage asset gift
            ValbeTiaGameManager.Instance.GiftVersions = ReadAllGift(_dataDict["meta"]["gifts"].AsArray);

            // manage patch notes
            ValbeTiaGameManager.Instance.PatchNotes = ReadPatchNotes(_dataDict["meta"]["patchNote"]["details"]);
            // Both patch-note arrays are indexed like Configuration.CurrentSupportedLanguage, so a
            // given slot holds the same language in each array.
            ValbeTiaGameManager.Instance.BrandPatchNotes = ReadBrandSpecificPatchNotes(_dataDict["meta"]["patchNote"]["detailsByBrand"]);

            // sort out and filter all resource data
            ValbeTiaGameManager.mStreamedContentManager.Initialize();

			// Language setup and the custom-loading check run before the status request, so they
			// are done by the time the status checks can move on to login.
			if (!ValbeTiaGameManager.Instance.IsMobileServiceOffline)
            {
                // initialize language
                ValbeTiaGameManager.mLocalizationManagerHandler.InitLanguage(ValbeTiaGameManager.Instance.ServerLocaleVersion);

                ValbeTiaGameManager.mPopupManagerHandler.CheckCustomLoadingStatus();

				ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.status, BestHTTP.HTTPMethods.Get, this);
			}
			else
			{
				// When the service is offline, error 503 is raised and no status request is made,
				// so the status checks never run.
				ValbeTiaGameManager.Instance.NotifyConnectionError(503, string.Empty, ValbeTiaGameManager.ErrorAction.BackToAppStart);
			}

			// True is returned even in the offline case, because the response itself was parsed
			// and consumed.
			return true;
        }

        private bool ResolveServiceStatusData(object _response)
        {
			// The status response is read with JsonUtility into ResponseServiceStatus, unlike the
			// version response, which uses SimpleJSON.
			var json = JsonUtility.FromJson<ResponseServiceStatus>((string)_response);

			// Only the first maintenance entry is read, so the array must hold at least one
			// element.
			ValbeTiaGameManager.Instance.IsMaintenance = json.maintenance[0].isMaintenance;
			ValbeTiaGameManager.Instance.IsMaintenanceForSecondaryLogin = json.maintenance[0].secondaryNameMaintenance;

			// The system-status checks run only after the maintenance flags are set, because the
			// maintenance branch reads IsMaintenance.
			StartProcessSystemStatusChecking();

			return true;
        }

        /// <summary>
        /// Each node is converted to its string value. An empty array yields an empty list.
        /// </summary>
        private List<string> ReadAllCode(JSONArray jsonArray)
        {
            List<string> events = new List<string>();
            foreach(JSONNode item in jsonArray)
            {
                events.Add(item);
            }
            return events;
        }

        /// <summary>
        /// Maps each gift id to its version hash. Two entries with the same id make Dictionary.Add
        /// throw, which aborts the rest of ResolveVersionData.
        /// </summary>
        private Dictionary<string, string> ReadAllGift(JSONArray jsonArray)
        {
            Dictionary<string, string> versionDict = new Dictionary<string, string>();
            foreach(JSONNode item in jsonArray)
            {
                versionDict.Add(item["id"], item["versionHash"]);
            }
            return versionDict;
        }

        /// <summary>
        /// Builds one slot per supported language. For example, with a two-language table, slot 0
        /// takes the node under the first language code and slot 1 the node under the second. A
        /// language missing from the node leaves its slot as whatever the missing-key lookup
        /// converts to.
        /// </summary>
        private string[] ReadPatchNotes(JSONNode jsonNode)
        {
            string[] langTable = Configuration.CurrentSupportedLanguage;
            string[] patchNotes;

            patchNotes = new string[langTable.Length];
            for (int i = 0; i < langTable.Length; i++)
            {
                patchNotes[i] = jsonNode[langTable[i]];
            }

            return patchNotes;
        }

        private string[] ReadBrandSpecificPatchNotes(JSONNode jsonNode)
        {
            string brand = Configuration.CurrentAppKeyString;
            string[] langTable = Configuration.CurrentSupportedLanguage;
            string[] patchNotes;

            patchNotes = new string[langTable.Length];
            // When the app key has no entry, the array keeps its full length but every slot stays
            // null.
            if (jsonNode[brand] != null)
            {
                for (int i = 0; i < langTable.Length; i++)
                {
                    patchNotes[i] = jsonNode[brand][langTable[i]];
                }
            }

            return patchNotes;
        }

        /// <summary>
        /// The checks run in a fixed order, and each branch ends the flow: offline returns
        /// silently, an iOS identity mismatch blocks everything, a needed update wins over
        /// maintenance, and login is reached only when none apply.
        /// </summary>
        private void StartProcessSystemStatusChecking()
        {
			if (ValbeTiaGameManager.Instance.IsMobileServiceOffline)
				return;

            // The identity check is skipped when the server sends no app identifier. A mismatch
            // raises error 9999 with BlockEverything and stops before the update and maintenance
            // checks.
            if (Configuration.ClientPlatform == GameClientPlatform.iOS && !string.IsNullOrEmpty(ValbeTiaGameManager.Instance.ServerAppIdentifier))
			{
                if (ValbeTiaGameManager.Instance.ServerAppIdentifier != Configuration.AppId)
                {
                    ValbeTiaGameManager.Instance.NotifyConnectionError(9999, string.Empty, ValbeTiaGameManager.ErrorAction.BlockEverything);
                    return;
                }
			}

            if (ValbeTiaGameManager.Instance.GetIsUpdateNeeded())
            {
                // The link is a plain concatenation. For example, a downloadAppUrl of "a/" and an
                // appUrl of "b" give "a/b". On iOS the plist API path replaces appUrl.
                string updateLink = ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.downloadAppUrl + ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.appUrl;
                if (Configuration.ClientPlatform == GameClientPlatform.iOS)
                {
                    updateLink = LobbyServiceManager.Instance.serviceData.downloadAppUrl + ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.iosPlistAPI;
                }

                ShowUpdatePopup(updateLink, ValbeTiaGameManager.Instance.ServerLatestVersion);
            }
            else
            {
                // Maintenance only matters when no update is needed. Otherwise control goes to app
                // login.
                if (ValbeTiaGameManager.Instance.IsMaintenance)
                {
                    ShowMaintenancePopup();
                }
                else
                {
                    ValbeTiaGameManager.Instance.GoToAppLogin();
                }
            }
        }
		#endregion

		#region My Implementation

		/// <summary>
		/// Fills the window with the localized maintenance title and activates it. Nothing here
		/// leads on to login.
		/// </summary>
		void ShowMaintenancePopup()
		{
            string msg = lobbyLocale.TitleMaintainence.GetString();
            maintenanceMsg.text = msg;
            maintenanceWin.SetActive(true);
		}

        /// <summary>
        /// The updater is given the URL and version before the popup appears, so OpenUpdate, the
        /// popup's confirm callback, has the link. The version is also placed into {0} of the
        /// localized description.
        /// </summary>
        void ShowUpdatePopup(string _url, int _version)
        {
            versionUpdater.ShowUpdatePopup(_url,  _version);
            ValbeTiaGameManager.mPopupManagerHandler.ShowPopup(string.Format(lobbyLocale.TitleUpdateDescription.GetString(), _version), lobbyLocale.TitleUpdate.GetString(), versionUpdater.OpenUpdate);
        }
		#endregion
    }
}
