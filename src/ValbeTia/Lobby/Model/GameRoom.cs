/*
 * Base for a lobby tile that shows one game's availability and forwards clicks. CheckAvailability
 * uses the cache and PlayerPrefs to decide whether the game is playable, outdated, partly
 * downloaded or not downloaded. It calls the matching Show method and records the result as
 * previousState, which RestorePreviousState replays after a pending download is cancelled.
 * DownloadManager drives the tile during a transfer through ShowPendingDownload,
 * UpdateToDownloading and SetDownloadProgress, then calls CheckAvailability when a bundle
 * finishes.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;
using GameRoomState = BriveMex.Game.GameAssetState;

namespace ValbeTia.Lobby.Model {
    public abstract class GameRoom : MonoBehaviour, ILanguageManager {
        [Header("Game Data - Setting")]
        public GameData gameData;

        [Space (10)]
        public GameRoomState state;
        /// <summary>
        /// Set by CheckAvailability. RestorePreviousState acts on it only for NeedUpdate and
        /// NeedDownload.
        /// </summary>
        protected GameRoomState previousState;

        public event Action<GameRoom> onClickGameRoom;
        public Action<GameRoom, bool> onMarkFavourite;

        /// <summary>
        /// Recomputed as a side effect of reading IsDownloadedPlayable; IsPartiallyDownloaded reads
        /// the last count.
        /// </summary>
        [SerializeField] protected int totalBundleDownloaded = 0;

        [Header ("Labels")]
        [SerializeField] protected GameObject devLabel;
        [SerializeField] protected GameObject newLabel;
        [SerializeField] protected GameObject hotLabel;
        [SerializeField] protected GameObject specialLabel;

        /// <summary>
        /// All four label objects must be assigned, since each is deactivated unconditionally.
        /// </summary>
        private void Awake () {
            devLabel.SetActive (false);
            newLabel.SetActive (false);
            hotLabel.SetActive (false);
            specialLabel.SetActive (false);
        }

        public abstract void SetGameData (GameData data);
        public abstract void SetDownloadProgress (int percentage);

        public abstract void MarkAsNew (bool isNew = true);
        public abstract void MarkAsHot (bool isHot = true);
        public abstract void MarkAsSpecial (bool isHot = true);
        public abstract void MarkAsFavourite (bool isFavourite = true);
        public abstract void ShowComingSoon ();

        /// <summary>
        /// This method will check the states of the game and act accordingly 
        /// </summary>
        public void CheckAvailability () {
            if (gameData.isSpecial) {
                // specia has the highest priotiy
                // beyond new and hot
                MarkAsSpecial ();
            } else if (gameData.isNew) {
                MarkAsNew ();
            } else if (gameData.isHot) {
                MarkAsHot ();
            }

            // This shortcut returns before previousState is set, so previousState keeps its
            // earlier value.
            if (DataManager.Instance.IsLaunchEditorScene) {
                Debug.Log ("is to launch editor scene, made playable");
                ShowAsPlayable ();
                return;
            }

            // Reading IsDownloadedPlayable first refreshes totalBundleDownloaded, which
            // IsPartiallyDownloaded reads below. Example: with 3 bundles, 2 cached and no newer
            // saved version, the count becomes 2. Since 2/3 lies between 0 and 1, previousState
            // becomes Downloading and no Show method is called.
            if (IsDownloadedPlayable) {
                ShowAsPlayable ();
                previousState = GameRoomState.Playable;
            } else if (IsUpdateAvailable) {
                previousState = GameRoomState.NeedUpdate;
                ShowDownloadRequired ();
            } else if (IsPartiallyDownloaded) {
                previousState = GameRoomState.Downloading;
            } else {
                previousState = GameRoomState.NeedDownload;
                ShowDownloadRequired ();
            }
        }

        public abstract void ShowDownloadRequired ();
        public abstract void ShowAsPlayable ();
        public abstract void ShowPendingDownload ();
        public abstract void ShowUpdateAvailable ();

        public abstract void ChangeLanguage (LanguageData data);

        /// <summary>
        /// Non-DEFAULT games and the LIVE_CASINO and CASINO_SELECTOR categories need no bundles.
        /// Otherwise every bundle must be cached under its URL plus "?" plus the version, with that
        /// version. A null array counts as zero bundles and returns true.
        /// </summary>
        public bool IsDownloadedPlayable {
            get {
                if (gameData.type != GameData.Type.DEFAULT || 
                    gameData.category == GameData.Category.LIVE_CASINO ||
                    gameData.category == GameData.Category.CASINO_SELECTOR) {
                    return true;
                }

                int totalNeeded = gameData.platformBundles != null ? gameData.platformBundles.Length : 0;
                totalBundleDownloaded = 0;
                bool available = true;
                for (int i = 0; i < totalNeeded; i++) {
                    bool isVersionCached = Caching.IsVersionCached (gameData.GetBundleUrl (i) + "?" + gameData.version, gameData.version);
                    if (isVersionCached) {
                        totalBundleDownloaded++;
                    }
                    available = available && isVersionCached;
                }

                return available;
            }
        }

        bool IsPartiallyDownloaded {
            get {
                // The float cast avoids integer division, which would give 0 for 2 of 3. With zero
                // bundles, 0/0 is NaN and both tests fail.
                float percentDownloaded = (float) totalBundleDownloaded / gameData.platformBundles.Length;
                return percentDownloaded > 0 && percentDownloaded < 1;
            }
        }

        bool IsUpdateAvailable {
            get {
                // Only the first bundle URL's saved version is consulted. -1 means
                // SaveDownloadInfo never stored one, so a game that was never downloaded is not
                // reported as outdated.
                int cachedVersion = PlayerPrefs.GetInt (gameData.GetBundleUrl (), -1);
                if (cachedVersion <= -1) {
                    return false;
                } else {
                    // e.g cachedVersion == 2, gameData.version == 3, means user have outdated version
                    return (gameData.version > cachedVersion);
                }
            }
        }

        /// <summary>
        /// Does nothing unless something subscribed to onClickGameRoom. A pending room is taken out
        /// of the queue instead of launched, and a room in the Downloading state ignores the click.
        /// </summary>
        public void RoomClicked()
        {
            if (onClickGameRoom != null){
                if (gameData.isComingSoon) {
                    return;    
                } else if (state == GameRoomState.PendingDownload) {
                    DownloadManager.CancelDownload(this);
                    RestorePreviousState();
                } else if (state != GameRoomState.Downloading){
                    onClickGameRoom(this);
                }
            }
        }

        /// <summary>
        /// NeedUpdate and NeedDownload both show the download-required look; any other previous
        /// state leaves the tile as it is.
        /// </summary>
        public virtual void RestorePreviousState () {
            if (previousState == GameRoomState.NeedUpdate) {
                ShowDownloadRequired ();
            } else if (previousState == GameRoomState.NeedDownload) {
                ShowDownloadRequired ();
            }
        }

        /// <summary>
        /// Only the state changes here. Overrides that skip base need to set Downloading
        /// themselves, since RoomClicked and CancelDownload test for it.
        /// </summary>
        public virtual void UpdateToDownloading () {
            state = GameRoomState.Downloading;
        }
    }
}
