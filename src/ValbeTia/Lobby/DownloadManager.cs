/*
 * Keeps one queue of asset bundle downloads for game rooms and works through it one entry at a
 * time. AddToDownload queues one DownloadData per bundle URL of a room and starts the Download
 * coroutine when no transfer is running. Download takes the head entry and fetches it through
 * AssetBundleManager. It then saves the version in PlayerPrefs, refreshes the room and restarts
 * itself while entries remain. FixedUpdate polls the active WWW each physics step to push a
 * percentage to the room, and points entries at rooms found again in the lobby after their old
 * objects are gone. The static methods all work through Instance, so they act on whichever object
 * Instance returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UtilityBox;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValbeTia.Lobby.Model;
using ValbeTia.Utils;
using GameRoomState = BriveMex.Game.GameAssetState;

namespace ValbeTia.Lobby {
    public class DownloadManager : Singleton<DownloadManager> {
        /// <summary>
        /// One queued bundle transfer. A room with several bundles gets several entries that share
        /// the same id, and CancelDownload removes them together by that id.
        /// </summary>
        [Serializable]
        public class DownloadData {
            public string id;
            public string url;
            public string desc;
            public int version;

            /// <summary>
            /// May be null or a destroyed object; FixedUpdate looks the room up again by id while
            /// the lobby scene is active.
            /// </summary>
            public GameRoom targetGameRoom;

            public DownloadData (string id, string url, string desc, int version, GameRoom targetGameRoom) {
                this.id = id;
                this.url = url;
                this.desc = desc;
                this.version = version;

                this.targetGameRoom = targetGameRoom;
            }
        }

        [Header ("Active Status")]
        [SerializeField] bool isDownloading;
        [SerializeField] DownloadData currentDownloadingData;
        
        public const int NO_DOWNLOAD = -1;
        [SerializeField] private int currentDownloadPercentage = NO_DOWNLOAD;
        private Coroutine downloadCoroutine;

        [Header ("Queue List")]
        [SerializeField] List<DownloadData> downloadList = new List<DownloadData> ();

        /// <summary>
        /// Holds downloadGameWWW, the request in flight. FixedUpdate reads it for progress and
        /// Download checks it to decide whether the entry finished.
        /// </summary>
        private AssetBundleManager assetBundleManager = new AssetBundleManager ();

        public delegate void DownloadManagerDelegate ();
        /// <summary>
        /// Single callbacks set by AddDelegates; assignment there replaces whatever was set before.
        /// </summary>
        private DownloadManagerDelegate _onDownloadComplete;
        private DownloadManagerDelegate _onDownloadStart;

        private LobbyContentManager lobbyContentManager;
        private KioskLobbyManager kioskLobbyManager;

        /// <summary>
        /// When Instance already points to another GameObject, this copy's whole GameObject is
        /// destroyed. Otherwise this one is kept across scene loads, so the queue survives scene
        /// changes.
        /// </summary>
        private void Awake () {
            if (Instance && Instance.gameObject != this.gameObject) {
                Destroy (this.gameObject);
            } else {
                DontDestroyOnLoad (this.gameObject);
            }
        }

        /// <summary>
        /// While a transfer is active, progress is copied to the target room. If that room is null
        /// or destroyed, the room is looked up again by id, and after a hit every queued entry is
        /// rebound and shown as pending too. When idle, any leftover WWW is disposed.
        /// </summary>
        private void FixedUpdate () {
            if (isDownloading && currentDownloadingData != null) {
                if (assetBundleManager.downloadGameWWW != null) currentDownloadPercentage = (int) (assetBundleManager.downloadGameWWW.progress * 100);

                // Equals(null) is true for a destroyed Unity object, so a room destroyed by a
                // scene change falls through to the lookup.
                if (currentDownloadingData.targetGameRoom != null && !currentDownloadingData.targetGameRoom.Equals (null)) {
                    currentDownloadingData.targetGameRoom.SetDownloadProgress (currentDownloadPercentage);
                } else if (IsLobbyScene) {
                    // activated LOBBY
                    if (GetLobbyContentManager) {
                        // The standard lobby manager is tried first; the kiosk manager is searched
                        // only when no LobbyContentManager is found.
                        currentDownloadingData.targetGameRoom = lobbyContentManager.FindGameRoomWithId (currentDownloadingData.id);

                        if (currentDownloadingData.targetGameRoom != null) {
                            // see if we have more in pending download
                            Debug.Log ("<color=cyan>DownloadManager found the GameRoom for id:</color>" + currentDownloadingData.id);

                            // Each queued entry is reassigned even when the lookup returns null,
                            // so entries for rooms absent from this lobby drop their old
                            // reference.
                            foreach (var item in downloadList) {
                                item.targetGameRoom = lobbyContentManager.FindGameRoomWithId (item.id);
                                if (item.targetGameRoom) {
                                    item.targetGameRoom.ShowPendingDownload ();
                                }
                            }
                        }
                    } else if (GetKioskLobbyContentManager) {
                        currentDownloadingData.targetGameRoom = kioskLobbyManager.FindGameRoomWithId (currentDownloadingData.id);

                        if (currentDownloadingData.targetGameRoom != null) {
                            // see if we have more in pending download
                            Debug.Log ("<color=cyan>Kiosk DownloadManager found the GameRoom for id:</color>" + currentDownloadingData.id);

                            foreach (var item in downloadList) {
                                item.targetGameRoom = kioskLobbyManager.FindGameRoomWithId (item.id);
                                if (item.targetGameRoom) {
                                    item.targetGameRoom.ShowPendingDownload ();
                                }
                            }
                        }
                    }
                }
            } else {
                // The WWW is set to null after disposal, so this cleanup runs only on the first
                // idle step after a transfer.
                if (assetBundleManager.downloadGameWWW != null) {
                    assetBundleManager.downloadGameWWW.Dispose ();
                    assetBundleManager.downloadGameWWW = null;
                    currentDownloadPercentage = NO_DOWNLOAD;
                }
            }
        }

        /// <summary>
        /// Cached lookups: FindObjectOfType runs only while the cached field is null or destroyed,
        /// for example again after a scene change. GetLobbyContentManager works the same way.
        /// </summary>
        private KioskLobbyManager GetKioskLobbyContentManager {
            get {
                if (kioskLobbyManager) return kioskLobbyManager;

                kioskLobbyManager = FindObjectOfType<KioskLobbyManager> ();
                return kioskLobbyManager;
            }
        }

        private LobbyContentManager GetLobbyContentManager {
            get {
                if (lobbyContentManager) return lobbyContentManager;

                lobbyContentManager = FindObjectOfType<LobbyContentManager> ();
                return lobbyContentManager;
            }
        }

        /// <summary>
        /// Room lookups in FixedUpdate happen only while the scene at build index 2 is active.
        /// </summary>
        private bool IsLobbyScene {
            get {
                return SceneManager.GetActiveScene ().buildIndex == 2;
            }
        }

        /// <summary>
        /// This APIs controls the auto search download
        /// </summary>
        public static void AddToDownload (GameRoom targetGameRoom) {
            // targetGameRoom.gameData is dereferenced at once, so the room must not be null. A
            // room with two bundle URLs adds two entries with its id, and a worker starts only
            // when none is running.
            Debug.Log ("<color=yellow>room " + targetGameRoom.gameData.id + " added to download queue</color>");

            targetGameRoom.ShowPendingDownload ();

            GameData gameData = targetGameRoom.gameData;
            foreach (string url in gameData.GetBundleUrls ()) {
                Instance.downloadList.Add (new DownloadData (gameData.id, url, gameData.originalTitle, gameData.version, targetGameRoom));
            }

            if (!Instance.isDownloading) {
                Instance.StartCoroutine (Instance.Download ());
            }
        }

        /// <summary>
        /// Acts only while the room is not in the Downloading state; a room mid-transfer keeps all
        /// its queued bundles. Otherwise every entry with the room's id is removed and the room
        /// returns to its earlier look.
        /// </summary>
        public static void CancelDownload (GameRoom targetGameRoom) {
            Debug.Log ("clear pending download: " + targetGameRoom.gameData);

            if (targetGameRoom.state != GameRoomState.Downloading) {
                // not downloading yet, cancel all associated download data
                List<DownloadData> pending = Instance.downloadList.FindAll (x => x.id == targetGameRoom.gameData.id);
                foreach (var item in pending) {
                    Instance.downloadList.Remove (item);
                }

                pending.Clear ();
                pending = null;

                targetGameRoom.RestorePreviousState ();
            }
        }

        /// <summary>
        /// Counts the entry currently downloading too, since it stays at index 0 until it
        /// completes.
        /// </summary>
        public static bool HasDownloads {
            get {
                return Instance.downloadList.Count > 0;
            }
        }

        /// <summary>
        /// Empties the queue without stopping a running Download coroutine or changing any room's
        /// state.
        /// </summary>
        public static void ClearDownload () {
            Instance.downloadList.Clear ();
        }

        /// <summary>
        /// Assigns both callbacks, replacing any set earlier; passing null clears one.
        /// </summary>
        public static void AddDelegates (DownloadManagerDelegate downloadBegins, DownloadManagerDelegate downloadCompletes) {
            Instance._onDownloadStart = downloadBegins;
            Instance._onDownloadComplete = downloadCompletes;
        }

        /// <summary>
        /// This will load every resource in into the GameRoom GameObject
        /// </summary>
        public static IEnumerator LoadAssetBundleFor (GameData gameData, Action finishLoadingAssetBundle) {
            yield return new WaitUntil (() => Caching.ready);

            // Bundles load one after another in index order, each with gameData.version.
            // finishLoadingAssetBundle is called only after the last one.
            for (var i = 0; i < gameData.platformBundles.Length; i++) {
                yield return Instance.StartCoroutine (Instance.assetBundleManager.LoadOrDownloadAssetBundle (gameData.GetBundleUrl (i), gameData.version, AssetBundleManager.ActionType.load));
            }
            Debug.Log ("Retrieved AssetBundle is there == " + gameData.GetBundleUrl (0));

            finishLoadingAssetBundle.Invoke ();
        }

        /// <summary>
        /// The bundle URL is the PlayerPrefs key. GameRoom.IsUpdateAvailable reads this key for the
        /// room's first bundle URL and compares it with the current version.
        /// </summary>
        public static void SaveDownloadInfo (string url, int version) {
            PlayerPrefs.SetInt (url, version);
            PlayerPrefs.Save ();
        }

        /// <summary>
        /// This Coroutine is to process the doanloading indivisual download process
        /// </summary>
        private IEnumerator Download () {
            Debug.Log ("<color=yellow>Number of Download in queue == " + Instance.downloadList.Count + " </color>");

            // Expects a non-empty queue. Both callers only start this coroutine after adding an
            // entry or when Count > 0.
            // Set before waiting for the cache so that AddToDownload does not start a second worker
            // at the same time.
            isDownloading = true;
            // The head entry is read before waiting and stays in the list until its transfer
            // finishes, so HasDownloads still counts it.
            DownloadData downloadData = Instance.downloadList[0];
            while (!Caching.ready) {
                yield return new WaitForEndOfFrame ();
            }

            // Fires once per queued entry, so a room with three bundles triggers it three times.
            if (_onDownloadStart != null)
                _onDownloadStart ();

            currentDownloadingData = downloadData;

            // mark game room as downloading
            if (currentDownloadingData.targetGameRoom && !currentDownloadingData.targetGameRoom.Equals (null))
                currentDownloadingData.targetGameRoom.UpdateToDownloading ();

            downloadCoroutine = StartCoroutine (assetBundleManager.LoadOrDownloadAssetBundle (downloadData.url, downloadData.version, AssetBundleManager.ActionType.download));
            yield return downloadCoroutine;

            // A null WWW after the transfer leaves the entry at the head and isDownloading true.
            // The restart below then takes the same entry again.
            if (assetBundleManager.downloadGameWWW != null) {
                currentDownloadingData = null;
                isDownloading = false;
                SaveDownloadInfo (downloadData.url, downloadData.version);

                GameRoom gameRoom = downloadData.targetGameRoom;
                Debug.Log ("Completed Download for [" + downloadData.url + "] with gameRoom?" + downloadData.targetGameRoom);

                if (gameRoom && !gameRoom.Equals (null)) {
                    Debug.Log ("mark " + gameRoom.gameData.id + " as playable");
                    gameRoom.CheckAvailability ();
                }

                if (_onDownloadComplete != null) {
                    Debug.Log ("OnDownloadComplete");
                    _onDownloadComplete ();
                }

                // Removed only after the callbacks run, so _onDownloadComplete still sees the
                // finished entry in HasDownloads.
                downloadList.RemoveAt (0);
            }

            if (downloadList.Count > 0) {
                Debug.Log ("continue download");
                // StartCoroutine runs the new Download up to its first yield within this call.
                // isDownloading is therefore set again before any other code can see it false.
                StartCoroutine (Download ());
            } else {
                currentDownloadingData = null;
                downloadList.Clear ();
            }
        }
    }
}
