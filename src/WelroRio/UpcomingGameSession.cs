/*
 * One row in the upcoming list. It shows a tournament's game name, start time, player cap and
 * thumbnail, and plays a lock animation and sound when the thumbnail is clicked. Initialize must
 * run once before UpdateData: it subscribes to locale changes, which reload the thumbnail for the
 * new locale, and caches the thumbnail base URL and locale id. The thumbnail is fetched only when
 * the game id or the locale changes, from the local file if one exists and otherwise from the
 * download URL.
 */
using BriveMex;
using UnityEngine;
using UnityEngine.UI;

namespace WelroRio
{
    public class UpcomingGameSession : MonoBehaviour
    {
        #region Other References
        [Header ("Other References")]
        [SerializeField]
        private CanvasGroup thisCanvasGroup;
        #endregion

        #region Image References
        [Header ("Image References")]
        [SerializeField]
        private RawImage imgThumbnail;
        [SerializeField]
        private Button btnThumbnail;
        [SerializeField]
        private Image imgLock;
        #endregion
        
        #region Text References
        [Header ("Text References")]
        [SerializeField]
        private Text txtGameName;
        [SerializeField]
        private Text txtStartTime;
        [SerializeField]
        private Text txtMaxParticipants;
        #endregion

        private TournamentRoomData _tournamentData;
        private GameData _gameData;        

        #region Animation
        [Space (5)]
        [Header ("Animation")]
        [SerializeField]
        private Animation animLock;        
        #endregion

        #region Audio
        [Space (5)]
        [Header ("Audio")]
        [SerializeField]
        private AudioSource audioSourceLocked;         
        #endregion
        
        /// <summary>
        /// Game id of the last thumbnail request; SetupThumbnail compares against it to skip repeat
        /// requests.
        /// </summary>
        private string gameId = string.Empty;
        private string thumbnailBaseUrl = string.Empty;        
        /// <summary>
        /// Index into the game's title array; it stays -1 until Initialize sets it.
        /// </summary>
        private int localeId = -1;        

        public void Initialize()
        {            
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.localeChanged, OnLocaleChanged);
            btnThumbnail.onClick.AddListener(OnButtonThumbnailClicked);

            UpdateLocaleID();
            thumbnailBaseUrl = TournamentGameManager.mLobbyServiceManagerHandler.GetUrlWithServiceType(BriveMex.Network.LobbyServiceAPI.grabThumbnail);
        }

        public void UpdateData(TournamentRoomData _data)
        {
            this._tournamentData = _data;
            this._gameData = Singleton<TournamentGameManager>.Instance.GetGameDataById(this._tournamentData.GameId);
            // Falls back to the raw game id when no game data is found, and to originalTitle when
            // the title for this locale is null.
            this.txtGameName.text = _gameData == null ? _tournamentData.GameId : (_gameData.title[localeId] == null ? _gameData.originalTitle : _gameData.title[localeId]);
            // Lowercased with spaces removed: "10:30 PM" becomes "10:30pm".
            this.txtStartTime.text = _data.NextStartTime.ToLower().Replace (" ", string.Empty);
            this.txtMaxParticipants.text = _data.MaxPlayerAllowed.ToString();

            SetupThumbnail();
        }

        /// <summary>
        /// Show and Hide change only the canvas group alpha; the group's interactable and raycast
        /// settings stay as they are.
        /// </summary>
        public void Show()
        {
            this.thisCanvasGroup.alpha = 1f;
        }

        public void Hide()
        {
            this.thisCanvasGroup.alpha = 0f;
        }

        void OnLocaleChanged()
        {
            UpdateLocaleID();
            SetupThumbnail(true);
        }

        /// <summary>
        /// Any locale id above 1 maps to 0, so only ids 0 and 1 index the title array directly.
        /// </summary>
        private void UpdateLocaleID()
        {
            localeId = TournamentGameManager.mLobbyLocalizationManagerHandler.CurrentLocaleId;
            if (localeId > 1)
            {
                localeId = 0;
            }
        }

        /// <summary>
        /// Builds the local file path and URI, and the download URI from the base URL plus this
        /// game's file name for the locale, then prefers the local file when it exists. The
        /// GrabThumbnailService instance is not kept; results arrive through OnThumbnailReceived.
        /// </summary>
        private void SetupThumbnail(bool _localeChanged = false)
        {
            if (gameId != _tournamentData.GameId || _localeChanged)
            {
                gameId = _tournamentData.GameId;
                BriveMex.Game.ThumbnailData thumbData = new BriveMex.Game.ThumbnailData();
                thumbData.fullPathFileName = GrabThumbnailService.GetThumbnailFullPathFileName(gameId, false, localeId);
                thumbData.thumbnailLocalUri = new System.Uri("file://" + thumbData.fullPathFileName);
        		thumbData.thumbnailDownloadUri = new System.Uri (this.thumbnailBaseUrl + GrabThumbnailService.GetThumbnailFileName(gameId, false, localeId));
                thumbData.isLocalExist = System.IO.File.Exists (thumbData.fullPathFileName);
                GrabThumbnailService grabThumbnailService = new GrabThumbnailService (gameId, (thumbData.isLocalExist ? thumbData.thumbnailLocalUri : thumbData.thumbnailDownloadUri), OnThumbnailReceived, true); 
            }
        }

        private void OnThumbnailReceived(string _id, Texture2D _texture)
        {
            // A null texture leaves the current thumbnail in place.
            if (this.imgThumbnail != null && _texture != null)
            {
                this.imgThumbnail.texture = _texture;
            }
        }       

        void OnButtonThumbnailClicked()
        {            
            animLock.Play();
            audioSourceLocked.Play();
        }        
    }
}
