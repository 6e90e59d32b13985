/*
 * Desktop lobby that fills the LobbyManager callbacks by routing data to its UI panels. The game
 * list goes to contentManager, player and jackpot data go to the top and bottom panels, and
 * statements and settings go through popUpManager. Room clicks from the content or pop-up managers
 * pass through ActionButtonClicked to LaunchGame, and logout ends by loading scene 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValbeTia.Utils;
using ValbeTia.Lobby.Model;
using JackpotData = BriveMex.JackpotData;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.Lobby {
    public class GameLobbyManager : LobbyManager {
        // UI Components
        public LobbyContentManager contentManager;
        public LobbyTopPanelManager topPanelManager;
        public LobbyPopUpManager popUpManager;
        public LobbySideMenuManager sideMenuManager;
        public LobbyBottomPanelManager bottomManager;

       public enum SideMenuButton {
            Statement,
            Setting,
            About,
            Logout
        }

        public enum SettingKey {
            MusicSetting,
            SfxSetting,
            QuickSpinSetting,
            FullScreenSetting
        }

        /// <summary>
        /// Shown together with the loading indicator in OnLoading and hidden with it.
        /// </summary>
        public GameObject raycastBlocker;

        private NewLobbyAudioManager audioManager;
        private PlayerProfile playerProfile;

        /// <summary>
        /// Both lookups may return null. playerProfile is checked before use, but the click and
        /// setting handlers call audioManager directly, so one must be in the scene.
        /// </summary>
        protected override void Awake () {
            base.Awake ();

            audioManager = FindObjectOfType<NewLobbyAudioManager> ();
            playerProfile = FindObjectOfType<PlayerProfile> ();
        }

        protected override void Start () {
            base.Start ();

            Configuration.SwitchToPortrait = false;
        }

        /// <summary>
        /// Copies every entry unchanged into a new list before handing it to contentManager.
        /// Handlers are added with +=, so each further call of this method adds another
        /// subscription of each.
        /// </summary>
        protected override void OnPopulateLobby (GameData[] data) {
            List<GameData> gameDataList = new List<GameData> (data);
            List<GameData> clearNonDevList = new List<GameData> ();

            foreach (var gameData in gameDataList) {
                clearNonDevList.Add (gameData);
            }

            contentManager.SetGameData (clearNonDevList);

            contentManager.onClickGameRoom += ActionButtonClicked;

            popUpManager.onClickActionButton += ActionButtonClicked;
            popUpManager.onSettingChanged += SettingChannged;
            popUpManager.onLogout += LogoutClicked;

            sideMenuManager.onSideMenuButtonClicked += popUpManager.ShowSideMenuPopUp;

            contentManager.AdjustLastPositionX ();
        }

        protected override void OnReceivedUserData (PlayerData playerData) {
            topPanelManager.SetupUserData (playerData);

            if (playerProfile) {
                playerProfile.Setup (playerData);
            }
        }

        protected override void OnReceivedUserBalance (PlayerData playerData) {
        }

        protected override void OnLoading (bool isRunning = true) {
            raycastBlocker.SetActive (isRunning);
            if (isRunning)
                LoadingIndicatorManager.Show ();
            else
                LoadingIndicatorManager.Hide ();
        }

        protected override void OnReceivedJackpotData (Dictionary<string, JackpotData> allJackpotDataDictionary) {
            topPanelManager.SetupJackpotData (allJackpotDataDictionary);
            bottomManager.SetupJackpotData (allJackpotDataDictionary);
        }

        protected override void OnReceivedAnnouncement (AnnouncementData announcement) {}

        protected override void OnUserBalanceRequestError (string response) {}

        protected override void OnReceivedStatement (List<StatementData> statementDataList) {
            popUpManager.SetupStatement (statementDataList);
        }

        /// <summary>
        /// Finds LobbyContentManager by search rather than through the contentManager field, then
        /// narrows the shown list to LIVE_CASINO games.
        /// </summary>
        protected override void OnLaunchingCasinoSelector () {
            var lcm = FindObjectOfType<LobbyContentManager> ();

            lcm.FilterGameDataList (GameData.Category.LIVE_CASINO);
        }

        void ActionButtonClicked (GameRoom gameRoom) {
            audioManager.PlaySfx (audioManager.clipAction);
            LaunchGame (gameRoom);
        }

        /// <summary>
        /// QuickSpinSetting is accepted but changes nothing. FullScreenSetting both stores the
        /// value and switches the screen mode at once.
        /// </summary>
        public void SettingChannged (GameLobbyManager.SettingKey settingKey, bool settingValue) {
            audioManager.PlaySfx (audioManager.generalClick);
            if (settingKey == SettingKey.MusicSetting) {
                ValbeTia.SlotMachine.DataManager.Sound.HasMusic = settingValue;
                Debug.Log ("Has Music Setting " + ValbeTia.SlotMachine.DataManager.Sound.HasMusic);
            } else if (settingKey == SettingKey.SfxSetting) {
                ValbeTia.SlotMachine.DataManager.Sound.HasSfx = settingValue;
            } else if (settingKey == SettingKey.QuickSpinSetting) {
                // not use
            } else if (settingKey == SettingKey.FullScreenSetting) {
                ValbeTia.SlotMachine.DataManager.Setting.IsFullScreen = settingValue;
                DesktopFullScreen.DoScreenSwitch (ValbeTia.SlotMachine.DataManager.Setting.IsFullScreen);
            }
        }

        public void LogoutClicked () {
            RequestLogout ();
        }

        /// <summary>
        /// isSuccess is not checked: auto login is turned off and scene 0 loads in every case.
        /// </summary>
        protected override void OnReceivedLogout (bool isSuccess) {
            ValbeTia.SlotMachine.DataManager.isReadyAutoLogin = false;
            SceneManager.LoadSceneAsync (0);
        }

        /// <summary>
        /// Puts a test integration entry at index 0 of the given list so it is listed first. With
        /// platformBundles null and type DEFAULT, GameRoom.IsDownloadedPlayable counts zero needed
        /// bundles and reports it playable.
        /// </summary>
        void TestAddNewIntegrationGame (List<GameData> gameDataList) {
            GameData testNewGame = new GameData{
                title = new string[] { "SDK Scene", "SDK Scene"},
                Scene = "SDK_Scene",
                type = GameData.Type.DEFAULT,
                isForcedDisplayTitle = true,
                id = "999",
                category = GameData.Category.NONE,
                isDownloadable = false,
                isNew = true
            };


            Debug.Log ("<color=green>Test Game Data</color>");
            gameDataList.Insert (0, testNewGame);
        }
    }
}
