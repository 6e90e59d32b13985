/*
 * Drives a compact tile for an upcoming tournament. InsertData fills the start time and the player
 * cap, then loads the game's thumbnail for the current locale. It reads the thumbnail from a local
 * file when that file exists and otherwise downloads it. The thumbnail is loaded again when the
 * locale changes. A click on the thumbnail only plays a lock animation and a sound, so the tile
 * cannot be entered.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using BriveMex.Game;
using BriveMex.Network;

namespace BriveMex.Tournament
{
    public class TournamentDataViewSummary : MonoBehaviour
    {
        private TournamentData mData;

        [Space(5f)]
        [Header("UI info references")]
        [SerializeField]
        private RawImage imgThumbnail;
        [SerializeField]
        private Button btnThumbnail;
        [SerializeField]
        private Text txtStartTime;
        [SerializeField]
        private Text txtMaxPlayers;
        [SerializeField]
        private CanvasGroup cgThumbnailDownloadIndicator;

        [Space(5f)]
        [Header("Animation")]
        [SerializeField]
        private Animation animLock;

        [Space(5f)]
        [Header("Audio")]
        [SerializeField]
        private AudioSource audioSourceLocked;

        /// <summary>
        /// Game whose thumbnail was last requested. An unchanged game skips the request unless the
        /// locale changed.
        /// </summary>
        private string gameId = string.Empty;
        private string thumbnailBaseUrl = string.Empty;

        private int localeId = -1;

        private void Start()
        {
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.localeChanged, OnLocaleChanged);

            btnThumbnail.onClick.AddListener(OnButtonThumbnailClicked);
        }

        public void InsertData(TournamentData _data)
        {
            mData = _data;
            localeId = TournamentGameManager.mLobbyLocalizationManagerHandler.CurrentLocaleId;
            thumbnailBaseUrl = TournamentGameManager.mLobbyServiceManagerHandler.GetUrlWithServiceType(LobbyServiceAPI.grabThumbnail);

            SetupTournamentSummaryData();
            SetupThumbnail(false);
        }

        private void SetupTournamentSummaryData()
        {
            // For example, "9:00 AM" is shown as "9:00am".
            txtStartTime.text = mData.NextStartTime.ToLower().Replace(" ", "");
            txtMaxPlayers.text = mData.MaxPlayerAllowed.ToString();
        }

        private void OnLocaleChanged()
        {
            localeId = TournamentGameManager.mLobbyLocalizationManagerHandler.CurrentLocaleId;
            SetupThumbnail(true);
        }

        private void SetupThumbnail(bool _localeChanged = false)
        {
            if (gameId != mData.GameId || _localeChanged)
            {
                gameId = mData.GameId;

                ThumbnailData data = new ThumbnailData();
                data.fullPathFileName = GrabThumbnailService.GetThumbnailFullPathFileName(gameId, false, localeId);

                // Both URIs are built every time, and the existence check below decides which of
                // them the service loads from.
                data.thumbnailLocalUri = new Uri("file://" + data.fullPathFileName);
                data.thumbnailDownloadUri = new Uri(thumbnailBaseUrl + GrabThumbnailService.GetThumbnailFileName(gameId, false, localeId));
                data.isLocalExist = File.Exists(data.fullPathFileName);

                cgThumbnailDownloadIndicator.alpha = 1f;

                // The service receives OnThumbnailReceived as its callback. The instance itself is
                // not kept.
                var service = new GrabThumbnailService(gameId, data.isLocalExist ? data.thumbnailLocalUri : data.thumbnailDownloadUri, OnThumbnailReceived, true);
            }
        }

        private void OnThumbnailReceived(string _id, Texture2D _texture)
        {
            // The download indicator stays visible unless a texture arrived and the image still
            // exists.
            if (imgThumbnail != null && _texture != null)
            {
                cgThumbnailDownloadIndicator.alpha = 0f;
                imgThumbnail.texture = _texture;
            }
        }

        private void OnButtonThumbnailClicked()
        {
            animLock.Play();
            audioSourceLocked.Play();
        }
    }
}
