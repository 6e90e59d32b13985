/*
 * Runs the lobby screen. OnPopulateLobby fills a fixed array of tiles, new games first and then
 * the rest, and marks any leftover tiles as coming soon. CheckCacheRoom then sets each filled
 * tile's badge and whether it is playable, needs an update or needs a download. If nothing is
 * playable, it queues the first tile for download. A tile tap goes through the popup manager to
 * RunSelectedRoom, which either plays the game or queues a download. Arrow buttons and drag
 * releases both go through NavigateTo to ScrollToPage, which snaps the content to a page position.
 * Server responses are passed on to DataManager and to the top, bottom and statement panels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Lobby.Model;
using JackpotData = BriveMex.JackpotData;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using TMPro;
using GameRoomState = BriveMex.Game.GameAssetState;

namespace ValbeTia.Lobby
{
    public class SMGameLobbyManager : LobbyManager
    {
        #region Items
        /// <summary>
        /// Tiles are filled in array order, so indices 0 to filledRoomCount-1 hold games.
        /// </summary>
        public GameObject[] roomButton;
        #endregion

        #region Components
        [Header("Parts")]
        public LobbyBottomManager lobbyBottomPanelManager;
        [Header("Scroll")]
        public float lobbyScrollValue;

        public GameObject scrollContentObject;

        public tk2dUIScrollableArea scrollArea;
        public tk2dUIItem navigateLeft;
        public tk2dUIItem navigateRight;

        [Header("Page Positions")]
        public float[] positionXforPages;
        #endregion

        #region MonoBehaviour
        private static SMGameLobbyManager instance;
		protected LobbyAudioManager audioManager;
        private LobbyStatementManager statementManager;

        /// <summary>
        /// Cleared by PrepareLobbyScreen; ValidateBeforeEnteringRoomSelection returns its negation.
        /// </summary>
        public bool inPopUp;
        public bool inGamePopUp;

        #endregion

        #region GET POST
        private string postGetBalanceData;
        #endregion

        #region data only (not auto assigned from code)
        #region coin
        private long totalCoins;
        #endregion

        #region free spin 
        private int currentMode;
        private int totalFreeSpins;
        private int currentFreeSpins;
        #endregion

        #region coin and line
        private int betValue;
        private int lineBet;
        private int totalLines;
        #endregion

        #region bonus
        private int bonusAmount;
        #endregion

        #region specific only
        private int reSpin;
        #endregion

        private int totalBonusCount;
        #endregion

        #region constant
        public const int DIRECTION_LEFT = -1;
        public const int DIRECTION_RIGHT = +1;
        #endregion

        #region next feature
        private Vector3 previousScrollContentPosition;
        /// <summary>
        /// Number of tiles holding real game data; set by PopulateGameRooms and used as the loop
        /// bound in CheckCacheRoom.
        /// </summary>
        private int filledRoomCount;
        #endregion

        #region get post set
        public static SMGameLobbyManager Instance
        {
            get
            {
                // The scene is searched only while nothing is cached; the result is null if the
                // scene has no such object.
                if (instance == null && instance == null)
                {
                    instance = FindObjectOfType(typeof(SMGameLobbyManager)) as SMGameLobbyManager;
                }
                return instance;
            }
        }
        #endregion

        private void OnEnable()
        {
            // Press and release on the scroll background record and then compare the content
            // position.
            scrollArea.backgroundUIItem.OnDown += SaveScrollContentPosition;
            scrollArea.backgroundUIItem.OnRelease += CalculateScrollDirection;
        }

        protected override void Awake()
        {
            base.Awake();
            SetupScrollingView();

            navigateLeft.OnClick += delegate
            {
                NavigateTo(DIRECTION_LEFT);
            };

            navigateRight.OnClick += delegate
            {
                NavigateTo(DIRECTION_RIGHT);
            };

            audioManager = FindObjectOfType<LobbyAudioManager>();
            statementManager = FindObjectOfType<LobbyStatementManager>();
        }

        void SaveScrollContentPosition()
        {
            previousScrollContentPosition = scrollContentObject.transform.localPosition;
        }

        void CalculateScrollDirection()
        {
            Vector3 currentScrollContentPosition = scrollContentObject.transform.localPosition;
            // The sign is flipped, so content moving left counts as going right. For example,
            // going from -100 to -250 gives 150, so the view goes right. Drags play no click
            // sound.
            float xDifference = -(currentScrollContentPosition.x - previousScrollContentPosition.x);
            if(xDifference > 0f)
            {
                NavigateTo(DIRECTION_RIGHT, false);
            }
            else if(xDifference < 0f)
            {
                NavigateTo(DIRECTION_LEFT, false);
            }
        }        

        #region special inherits
        protected override void OnPopulateLobby(GameData[] roomInfo)
        {
            Resources.UnloadUnusedAssets();
            PopulateGameRooms(roomInfo);
            ResetGameLobbyStatus();
        }

        private void SetupScrollingView()
        {
            if (lobbyScrollValue <= 0)
            {
                // For example, a visible length of 1024 and a content length of 3072 give 1 -
                // 0.333 = 0.667, which rounds to 0.7.
                lobbyScrollValue = 1f - (scrollArea.VisibleAreaLength / scrollArea.ContentLength);
                lobbyScrollValue = Mathf.Round(lobbyScrollValue * 10) / 10f;
            }
        }

        private void ResetGameLobbyStatus()
        {
            // Assumes the main camera has a BlurOptimized component; this turns off the popup
            // blur.
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = false;
            inGamePopUp = false;
        }

        public void RunSelectedRoom(SlotGameRoom gameRoom)
        {
            // The game id is recorded before branching, so it is also set when the room is only
            // queued for download.
            DataManager.Instance.gameId = gameRoom.gameData.id;
            if (gameRoom.state == GameRoomState.Playable)
            {
                Debug.Log("isPlayable");
                PlayGame(gameRoom.gameData);
            }
            else
            {
                // On the download path, the popup flag and camera blur are cleared before the room
                // is queued.
                inGamePopUp = false;
                Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = false;
                DownloadManager.AddToDownload(gameRoom);
            }
        }

        private bool ValidateBeforeEnteringRoomSelection()
        {
            return !inPopUp;
        }

        private string CheckAppendSeparatorToServerPath(string url)
        {
            // Null or empty values are returned unchanged, "abc" becomes "abc/", and "abc/" stays
            // as it is.
            if (string.IsNullOrEmpty(url)) return url;
            if (url.EndsWith("/", StringComparison.Ordinal)) return url;
            return url + "/";
        }

        #region Setup Process
        private void CheckCacheRoom()
        {
            int playableRoomCount = 0;
            OnLoading(true);
            for (int i = 0; i < filledRoomCount; i++)
            {
                GameObject roomObject = roomButton[i];
                SlotGameRoom roomMgr = roomObject.GetComponent<SlotGameRoom>();

                // The priority here is special, then new, then hot, unlike the special, hot, new
                // order in SlotGameRoom.Start. Badges are only switched on here, never off.
                if (roomMgr.gameData.isSpecial)
                {
                    roomMgr.MarkAsSpecial(true);
                }
                else if(roomMgr.gameData.isNew)
                {
                    roomMgr.MarkAsNew(true);
                }
                else if(roomMgr.gameData.isHot)
                {
                    roomMgr.MarkAsHot(true);
                }
                
                if (roomMgr.IsDownloadedPlayable)
                {
                    roomMgr.ShowAsPlayable();
                    playableRoomCount++;
                }
                else
                {
                    // This is reached only for rooms that are not downloaded and playable.
                    if (isUpdateAvailable(roomMgr))
                    {
                        roomMgr.ShowUpdateAvailable();
                    }
                    else
                    {
                        roomMgr.ShowDownloadRequired();
                    }
                }
            }
            Debug.Log("<color=orange>there are " + playableRoomCount + " game(s) available to play</color>");
            PrepareLobbyScreen();

            // When nothing is playable, the first tile is queued for download automatically.
            // isFirstDownloaded is always true, so this always happens when the count is zero and a game is present.
            if (playableRoomCount <= 0 && filledRoomCount > 0)
            {
                bool isFirstDownloaded = true;
                if (isFirstDownloaded)
                {
                    DownloadManager.AddToDownload(roomButton[0].GetComponent<SlotGameRoom>());
                }
            }
        }

        /// <summary>
        /// trigger sequence to show lobby screen ready to load, should be triggered near the end of setup loading process
        /// </summary>
        private void PrepareLobbyScreen()
        {
            OnLoading(false);
            inPopUp = false;
        }

        private bool isUpdateAvailable(SlotGameRoom roomMgr)
        {
            // Versions are stored in PlayerPrefs keyed by the bundle URL. The default of -1 means
            // no version was stored, so the room counts as needing a download, not an update. If
            // the stored version is 3, a game version of 5 means an update is available and 3
            // means none.
            int currentVersion = PlayerPrefs.GetInt(roomMgr.gameData.GetBundleUrl(), -1);
            if (currentVersion <= -1)
            {
                return false;
            }

            return roomMgr.gameData.version > currentVersion;
        }
        #endregion

        private void PopulateGameRooms(GameData[] allRoomInfo)
        {
            OnLoading(true);
            try
            {
                // Two passes keep isNew games at the front while keeping input order within each
                // group. For example, with [A old, B new, C old] and two tiles, the result is B
                // then A, and C is dropped.
                int singleRoomInfoLength = allRoomInfo.Length;
                int availableRoomLength = roomButton.Length;
                int setupIndex = 0;
                for (int i = 0; i < singleRoomInfoLength; i++)
                {
                    if (setupIndex >= availableRoomLength)
                    {
                        break;
                    }

                    if (allRoomInfo[i].isNew)
                    {
                        roomButton[setupIndex].GetComponent<SlotGameRoom>().SetGameData(allRoomInfo[i]);
                        setupIndex++;
                    }
                }

                for (int i = 0; i < singleRoomInfoLength; i++)
                {
                    if (setupIndex >= availableRoomLength)
                    {
                        break;
                    }

                    if (!allRoomInfo[i].isNew)
                    {
                        roomButton[setupIndex].GetComponent<SlotGameRoom>().SetGameData(allRoomInfo[i]);
                        setupIndex++;
                    }
                }

                Debug.Log("setting up the remaining empty room as 'coming soon', starts from: " + setupIndex + " to: " + roomButton.Length);
                // Any tiles left over after both passes become disabled coming soon tiles.
                for (int i = setupIndex; i < roomButton.Length; i++)
                {
                    roomButton[i].GetComponent<SlotGameRoom>().ShowComingSoon();
                }

                filledRoomCount = setupIndex;
                // CheckCacheRoom runs inside the try, so a NullReferenceException thrown there is
                // also reported through OnError.
                CheckCacheRoom();
            }
            catch (System.NullReferenceException)
            {
                string room_ol_error = "Room Online length is unknown here, thus <color=red>we reload the SPLASH scene</color>";
                OnError(room_ol_error);
            }
        }
        #endregion

        #region Loading State
        /// <summary>
        /// Calls are not counted: PopulateGameRooms and CheckCacheRoom both show the indicator, and
        /// one hide in PrepareLobbyScreen removes it.
        /// </summary>
        protected override void OnLoading(bool isRunning = true)
        {
            if (isRunning)
            {
                LoadingIndicatorManager.Show();
            }
            else
            {
                LoadingIndicatorManager.Hide();
            }
        }
        #endregion

        #region Scroll
        void NavigateTo(int direction, bool isPlayNavigationSound = true)
        {
            if(isPlayNavigationSound)
            {
                audioManager.PlaySfx(audioManager.clipClick);
            }
            
            ScrollToPage(direction);
        }
        void ScrollGalleryFor(float value)
        {
            // The input is clamped to 0 to 1. With a content length of 3072 and a visible length
            // of 1024, 0.5 moves the content to -1024. The scroll area's Value is set only after
            // the tween finishes.
            float localValue = Mathf.Clamp01(value);
            // we need to know current local value which is in terms of %, into pixel length
            float targetValue = (scrollArea.ContentLength - scrollArea.VisibleAreaLength) * localValue;
            Debug.Log("target value, we're moving to? " + targetValue);
            LeanTween.moveLocalX(scrollArea.contentContainer, targetValue * -1, 0.2f).setOnComplete(delegate 
            {
                scrollArea.Value = localValue;
            });
        }

        void ScrollToPage(int direction)
        {
            // With pages [0, -1000, -2000] and content at -1200, going right snaps to -2000 and
            // going left snaps to -1000. If no page qualifies, the content does not move.
            Vector3 newPosition = scrollContentObject.transform.localPosition;
            if (direction == DIRECTION_LEFT)
            {
                for (int arrayIndex = positionXforPages.Length - 1; arrayIndex >= 0; arrayIndex--)
                {
                    if (Math.Abs(newPosition.x) > Math.Abs(positionXforPages[arrayIndex]))
                    {
                        LeanTween.moveLocalX(scrollArea.contentContainer, positionXforPages[arrayIndex], 0.2f);
                        break;
                    }
                }
            }
            else if (direction == DIRECTION_RIGHT)
            {
                for (int arrayIndex = 0; arrayIndex < positionXforPages.Length; arrayIndex++)
                {
                    if (Math.Abs(newPosition.x) < Math.Abs(positionXforPages[arrayIndex]))
                    {
                        LeanTween.moveLocalX(scrollArea.contentContainer, positionXforPages[arrayIndex], 0.2f);
                        break;
                    }
                }
            }
        }
        #endregion

        #region Response processor
        protected override void OnReceivedUserData(PlayerData playerData)
        {
            // The coin balance is cast to long before it is stored.
            DataManager.Instance.totalCoins = (long)playerData.CoinBalance;
            DataManager.Instance.currencyBalance = playerData.CurrencyBalance;
            LobbyTopManager.Instance.SetData(playerData.Username, playerData.CoinBalance, playerData.CurrencyBalance);

        }
        protected override void OnReceivedJackpotData(Dictionary<string, JackpotData> allJackpotDataDictionary)
        {
            lobbyBottomPanelManager.SetAllJackpotData(allJackpotDataDictionary);
        }
        /// <summary>
        /// The announcement, balance, balance error, logout and casino selector responses are
        /// ignored in this lobby.
        /// </summary>
        protected override void OnReceivedAnnouncement(AnnouncementData announcement)
        {
            
        }
        protected override void OnReceivedUserBalance(PlayerData playerData)
        {
            
        }
        protected override void OnUserBalanceRequestError(string response)
        {
            
        }
        protected override void OnReceivedStatement(List<StatementData> statementDataList)
        {
            statementManager.PopuplateStatement(statementDataList);
        }
        protected override void OnReceivedLogout(bool isSuccess)
        {
            
        }
        protected override void OnLaunchingCasinoSelector()
        {
            
        }
        #endregion        
    }
}
