/*
 * Drives one mini-game thumbnail. It shows whether the game's prefab is playable, queued,
 * downloading, or needs an update or a download, and it instantiates that prefab once it is
 * available. Init binds the game data and runs the first state check. Download start, complete and
 * abort events, plus a FixedUpdate poll, keep the state and the progress fill current. A click
 * refreshes the state, then either requests the prefab or removes a queued download, and refreshes
 * the state again; CheckAvailability sets the gameAssetState that the click handler reads.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex;
using BriveMex.Game;
using BriveMex.Game.MiniGame;

namespace BriveMex.Game.MiniGame
{
    public class MiniGameRoomDownloader : MonoBehaviour
    {
        [Header("Ui reference")]
        [SerializeField]
        private CanvasGroup     gameTitleContainer      = null;
        [SerializeField]
        private CanvasGroup     cancelIconContainer     = null;

        [SerializeField]
        private CanvasGroup     updateIconContainer     = null;
        [SerializeField]
        private CanvasGroup     downloadIconContainer   = null;
        [SerializeField]
        private Image           imgDownloadProgressFiller   = null;        
        [SerializeField]
        private Image           imgDefaultThumbnail     = null;

        private Button          thisButton              = null;

        private BaseGameListController  parentContainer = null;
        private GameData        gameData                = null;
        /// <summary>
        /// Count of finished bundles, weighted into the progress fill. In this class it is only
        /// reset, in Cleanup.
        /// </summary>
        private int             totalBundleDownloaded   = 0;
        private bool            isDownloading           = false;
        /// <summary>
        /// Makes sure the received prefab is instantiated only once per thumbnail, even though
        /// ShowPlayable requests it again on every availability check.
        /// </summary>
        private bool            isInstantiated          = false;
        private GameAssetState  gameAssetState          = GameAssetState.None;

        /// <summary>
        /// Returns an empty string until Init supplies game data, so GetRoom cannot match an
        /// uninitialised thumbnail to a non-empty id.
        /// </summary>
        public string RoomId
        {
            get
            {
                return gameData != null ? gameData.gameId : string.Empty;
            }

            private set
            {
            }
        }

        /// <summary>
        /// Each subscription here is paired with a removal in OnDestroy, so the content manager
        /// keeps no callbacks to a destroyed object.
        /// </summary>
        private void Start()
        {
            ValbeTiaGameManager.mStreamedContentManager.AddDownloadStartListener(RequestAssetType.scene, OnDownloadStart);
            ValbeTiaGameManager.mStreamedContentManager.AddDownloadCompleteListener(RequestAssetType.scene, OnDownloadComplete);
            ValbeTiaGameManager.mStreamedContentManager.AddDownloadAbortListener(RequestAssetType.scene, OnDownloadAbort);
        }

        private void Update()
        {
            // Resets the world rotation every frame, which keeps the thumbnail upright however its
            // parents rotate.
            transform.rotation = Quaternion.identity;
        }

        /// <summary>
        /// Polls the manager on each physics step, because the progress value has to be read rather
        /// than being pushed. Nothing is checked before Init sets gameData.
        /// </summary>
        private void FixedUpdate()
        {
            if (gameData != null)
            {
                isDownloading   = ValbeTiaGameManager.mStreamedContentManager.GetIsDownloading(RequestAssetType.prefab, gameData.gameId);
            }

            if (isDownloading)
            {
                ShowDownloading(ValbeTiaGameManager.mStreamedContentManager.GetDownloadProgress(RequestAssetType.prefab));
            }
        }

        private void OnDestroy()
        {
            
            ValbeTiaGameManager.mStreamedContentManager.RemoveDownloadStartListener(RequestAssetType.scene, OnDownloadStart);
            ValbeTiaGameManager.mStreamedContentManager.RemoveDownloadCompleteListener(RequestAssetType.scene, OnDownloadComplete);
            ValbeTiaGameManager.mStreamedContentManager.RemoveDownloadAbortListener(RequestAssetType.scene, OnDownloadAbort);
        }

        /// <summary>
        /// Must run once after instantiation. The title and the download icon start hidden until
        /// CheckAvailability chooses a state.
        /// </summary>
        public void Init(BaseGameListController _parentContainer, GameData _data)
        {
            parentContainer     = _parentContainer;
            gameData            = _data;

            thisButton          = GetComponent<Button>();
            thisButton.onClick.AddListener(OnClick);
            gameTitleContainer.GetComponentInChildren<Text>().text  = gameData.TitleLocalized;
            downloadIconContainer.alpha         = 0;
            gameTitleContainer.alpha            = 0;

            CheckAvailability();
        }

        public void ShowDefaultThumbnail(bool _value)
        {
            imgDefaultThumbnail.canvasRenderer.SetAlpha(_value ? 1f : 0f);
        }
        
        private void OnClick()
        {
            // Coming-soon and offline games ignore clicks entirely.
            if (gameData.isComingSoon || !gameData.isOnline)
            {
                return;
            }

            // Refreshing first makes the switch act on the current state. The final call then
            // shows the state that the action produced.
            CheckAvailability();
            DoGameRoomClicked();

            switch (gameAssetState)
            {
                case GameAssetState.Playable:
                    {
                        
                    }
                    break;

                case GameAssetState.NeedUpdate:
                case GameAssetState.NeedDownload:
                    {
                        ValbeTiaGameManager.mStreamedContentManager.CreateAssetContentRequest(gameData.gameId, RequestType.miniGamePrefab, OnGamePrefabReceived);
                    }
                    break;

                case GameAssetState.Downloading:
                    {

                    }
                    break;

                case GameAssetState.PendingDownload:
                    {
                        // Clicking a queued game cancels its download.
                        OnCancelDownload();
                    }
                    break;
            }
            
            CheckAvailability();
        }

        private void CheckAvailability()
        {            
            // The order of checks matters. A playable game wins over every other check, and an
            // active download is tested before the queue, so a running item shows progress rather
            // than the cancel icon.
            if (gameData == null)
            {
                return;
            }

            if (!ValbeTiaGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.miniGamePrefab, gameData.gameId)) // check availability in device
            {
                ShowPlayable();
                return;
            }
            else if (ValbeTiaGameManager.mStreamedContentManager.GetIsDownloading(RequestAssetType.prefab, gameData.gameId))
            {
                cancelIconContainer.alpha = 0;
                updateIconContainer.alpha = 0;

                // The fill is drawn here only on the change into downloading; after that,
                // FixedUpdate keeps it moving.
                if (!isDownloading)
                {
                    isDownloading = true;
                    ShowDownloading(ValbeTiaGameManager.mStreamedContentManager.GetDownloadProgress(RequestAssetType.prefab));
                }
                return;
            }
            else if (ValbeTiaGameManager.mStreamedContentManager.GetIsInDownloadQueue(RequestType.miniGamePrefab, gameData.gameId))
            {
                ShowPendingDownload();
                return;
            }
            else if (ValbeTiaGameManager.mStreamedContentManager.GetIsRequiredUpdate(RequestType.miniGamePrefab, gameData.gameId))
            {
                ShowUpdateRequired();
                return;
            }

            ShowDownloadRequired();
        }

        private void ShowUpdateRequired()
        {
            gameAssetState = GameAssetState.NeedUpdate;
            updateIconContainer.alpha   = 1;
        }

        private void ShowPlayable()
        {
            gameAssetState = GameAssetState.Playable;
            downloadIconContainer.alpha         = 0;
            imgDownloadProgressFiller.fillAmount = 0;
            // Each playable check requests the prefab again, and isInstantiated stops the result
            // from being spawned twice.
            ValbeTiaGameManager.mStreamedContentManager.CreateAssetContentRequest(gameData.gameId, RequestType.miniGamePrefab, OnGamePrefabReceived);            
        }

        /// <summary>
        /// The fill runs from 1 down to 0 as bundles arrive, with each bundle counted as 100. For
        /// example, two bundles with none finished and progress 40 give 1 - 40/200 = 0.8.
        /// </summary>
        private void ShowDownloading(int _progress)
        {
            gameAssetState          = GameAssetState.Downloading;
            float totalBundle       = gameData.platformBundles.Length * 100;
            float bundleDownloaded  = totalBundleDownloaded * 100;
            imgDownloadProgressFiller.fillAmount = 1f - ((_progress + bundleDownloaded) / totalBundle);            
            downloadIconContainer.alpha         = 0;
        }

        private void ShowPendingDownload()
        {
            gameAssetState = GameAssetState.PendingDownload;
            cancelIconContainer.alpha           = 1;
            updateIconContainer.alpha           = 0;
            downloadIconContainer.alpha         = 0;
        }

        private void ShowDownloadRequired()
        {
            gameAssetState = GameAssetState.NeedDownload;
            downloadIconContainer.alpha         = 1;
        }

        private void DoGameRoomClicked()
        {
        }

        /// <summary>
        /// Hides the cancel icon and drops the queued request. The closing CheckAvailability in
        /// OnClick then picks the new state.
        /// </summary>
        private void OnCancelDownload()
        {
            cancelIconContainer.alpha   = 0;
            ValbeTiaGameManager.mStreamedContentManager.RemoveDownloadFromQueue(RequestType.miniGamePrefab, gameData.gameId);
        }

        private void OnDownloadStart()
        {
            CheckAvailability();
        }
        
        private void OnDownloadAbort()
        {
            isDownloading   = false;
            CheckAvailability();
        }

        /// <summary>
        /// Clearing isDownloading before the check lets CheckAvailability redraw the fill if the
        /// manager still reports a download for this game.
        /// </summary>
        private void OnDownloadComplete()
        {
            isDownloading   = false;
            CheckAvailability();
        }

        private void Cleanup()
        {
            parentContainer                     = null;
            gameData                            = null;
            isDownloading                       = false;
            totalBundleDownloaded               = 0;
            imgDownloadProgressFiller.fillAmount = 0;
            cancelIconContainer.alpha           = 0;
            updateIconContainer.alpha           = 0;

            if (thisButton != null)
            {
                thisButton.onClick.RemoveAllListeners();
            }
        }

        private void ShowMiniGameObj(GameObject _obj)
        {
           GameObject go    = Instantiate(_obj);
        }

        /// <summary>
        /// Converts the request data to a prefab and instantiates it, without a parent, at most
        /// once.
        /// </summary>
        private void OnGamePrefabReceived(string _id, StreamedContentManager.RequestData _data)
        {
            GameObject obj  = StreamedContentManager.HandleRequestPrefabData(_data);

            if (!isInstantiated)
            {
                isInstantiated  = true;
                Instantiate(obj);
            }            
        }
    }
}
