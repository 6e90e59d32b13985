/*
 * Renders one past tournament room as a row: a title built from the room type and end time, the
 * participant count, the top three players and the game thumbnail. Initialize must run once before
 * UpdateData, because it captures the locale id and thumbnail base URL that SetupThumbnail uses
 * and prepares the three rank slots. UpdateData can be called again with new data, but the
 * thumbnail is requested only when the game id or the locale changes. The more-info button narrows
 * the manager's previous rooms to this row's session and drives two navigators toward that
 * session's leaderboard.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using BriveMex;
using Object = UnityEngine.Object;

namespace WelroRio
{
    [RequireComponent(typeof(CanvasGroup))]
    public class PreviousGameList : MonoBehaviour
    {
        #region SerializedFields & Private Fields

        [SerializeField] private Button btnMoreInfo = null;
        [SerializeField] private PreviousGameListPlayerRank playerFirst = null, playerSecond = null, playerThird = null;

        [Header("Image References")]
        [SerializeField] private RawImage imgThumbnail = null;
        
        [Header("Text References")]
        [SerializeField] private Text txtTitle = null;
        [SerializeField] private Text txtParticipants = null;

        private CanvasGroup _thisCanvasGroup;
        private TournamentRoomData _tournamentData;
        /// <summary>
        /// Locale used to build thumbnail file names; it is refreshed on each localeChanged event.
        /// </summary>
        private int localeId = -1;
        /// <summary>
        /// Game id whose thumbnail was last requested. It starts empty so that the first UpdateData
        /// always requests a thumbnail.
        /// </summary>
        private string gameId = string.Empty;
        private string thumbnailBaseUrl = string.Empty;
        private Texture defaultAvatarTex;
        #endregion

        private void Awake()
        {
            
        }

        public void Initialize()
        {
            // The listener stays registered for the row's lifetime, so a locale switch fetches the
            // thumbnail again for the new locale.
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.localeChanged, OnLocaleChanged);
            localeId = TournamentGameManager.mLobbyLocalizationManagerHandler.CurrentLocaleId;
            thumbnailBaseUrl = TournamentGameManager.mLobbyServiceManagerHandler.GetUrlWithServiceType(BriveMex.Network.LobbyServiceAPI.grabThumbnail);

            btnMoreInfo.onClick.AddListener(OnMoreInfoClicked);
            
            playerFirst.Initialize();
            playerSecond.Initialize();
            playerThird.Initialize();

            _thisCanvasGroup = transform.GetComponent<CanvasGroup>();
            // Makes the row fully visible and clickable whatever state the prefab's CanvasGroup
            // was saved in.
            _thisCanvasGroup.alpha = 1;
            _thisCanvasGroup.interactable = true;
            _thisCanvasGroup.blocksRaycasts = true;
        }

        public void UpdateData(TournamentRoomData _data)
        {
            _tournamentData = _data;
            
            if (txtTitle != null)
            {
                string typeName = TournamentUtils.GetRoomStrFromType(_tournamentData.mTournamentType);
                string tourneyEnded = TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_ended");
                string date = _tournamentData.EndDate;
                string time = _tournamentData.EndTime;

                // Produces "<type> - <ended text> <date> <time>", with the ended text taken from
                // the current locale table and the date and time read as strings from the room
                // data.
                txtTitle.text = string.Format("{0} - {1} {2} {3}", typeName, tourneyEnded, date, time);
            }

            if (txtParticipants != null)
            {
                txtParticipants.text = _tournamentData.ParticipatedPlayers;
            }

            // Slots are filled in list order, so PlayerList is treated as already ranked. With
            // fewer than three players, the unused slots keep what they last showed, which for a
            // new row are Initialize's "-" and "0".
            if (_tournamentData.PlayerList.Count >= 1)
            {
                playerFirst.UpdatePlayerAvatar(_tournamentData.PlayerList[0].AvatarUrl);
                playerFirst.UpdatePlayerName(_tournamentData.PlayerList[0].DisplayName);
                playerFirst.UpdatePlayerAmount(_tournamentData.PlayerList[0].WonAmountInteger);
            }
            if (_tournamentData.PlayerList.Count >= 2)
            {
                playerSecond.UpdatePlayerAvatar(_tournamentData.PlayerList[1].AvatarUrl);
                playerSecond.UpdatePlayerName(_tournamentData.PlayerList[1].DisplayName);
                playerSecond.UpdatePlayerAmount(_tournamentData.PlayerList[1].WonAmountInteger);
            }
            if (_tournamentData.PlayerList.Count >= 3)
            {
                playerThird.UpdatePlayerAvatar(_tournamentData.PlayerList[2].AvatarUrl);
                playerThird.UpdatePlayerName(_tournamentData.PlayerList[2].DisplayName);
                playerThird.UpdatePlayerAmount(_tournamentData.PlayerList[2].WonAmountInteger);
            }
            
            SetupThumbnail();
        }

        private void OnMoreInfoClicked ()
        {
            // Every previous room that shares this row's session goes into the set that each
            // leaderboard view searches for its own room type when it opens.
            TournamentGameManager.Instance.currentShowingRoomDataArray = TournamentGameManager.Instance.resolvedPreviousRoomData.tournamentRoomArr.Where( r => r.SessionId == _tournamentData.SessionId ).ToArray();
            // Moves the landing navigator to page 4. It then calls AllowOnceNavigateSamePage
            // before sending the leaderboard navigator to the page whose index is the room type's
            // numeric value.
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_PREVIOUS).NavigateTo(4);
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_PREVIOUS_LEADERBOARD).AllowOnceNavigateSamePage();
            BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_PREVIOUS_LEADERBOARD).NavigateTo((int) _tournamentData.mTournamentType);
        }

        private void OnLocaleChanged ()
        {
            localeId = TournamentGameManager.mLobbyLocalizationManagerHandler.CurrentLocaleId;
            SetupThumbnail(true);
        }
        
        #region Image Setup
        private void SetupThumbnail (bool _localeChanged = false)
        {
            // Skips the request when the same game is shown again, for example when a row is
            // updated with another room of the same game. A locale change forces the request
            // because the file name depends on localeId.
            if (gameId != _tournamentData.GameId || _localeChanged)
            {
                gameId = _tournamentData.GameId;
                BriveMex.Game.ThumbnailData thumbnailData = new BriveMex.Game.ThumbnailData ();
                thumbnailData.fullPathFileName = GrabThumbnailService.GetThumbnailFullPathFileName(gameId, false, localeId);
                thumbnailData.thumbnailLocalUri = new Uri ("file://" + thumbnailData.fullPathFileName);
                thumbnailData.thumbnailDownloadUri = new Uri (thumbnailBaseUrl + GrabThumbnailService.GetThumbnailFileName(gameId, false, localeId));
                // A file already on disk is preferred; otherwise the image is fetched from the
                // base service URL plus the file name.
                thumbnailData.isLocalExist = File.Exists (thumbnailData.fullPathFileName);
			
                GrabThumbnailService grabThumbnail = new GrabThumbnailService (gameId, thumbnailData.isLocalExist ? thumbnailData.thumbnailLocalUri : thumbnailData.thumbnailDownloadUri, OnThumbnailReceived, true);
            }
        }

        private void OnThumbnailReceived (string _id, Texture2D _texture)
        {
            // A null texture leaves the current thumbnail in place.
            if (imgThumbnail != null && _texture != null)
                imgThumbnail.texture = _texture;
        }
        #endregion
    }
}
