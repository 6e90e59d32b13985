/*
 * Fills one row of a player's ranking history with the date, time, rank, reward amounts by colour
 * and the game's thumbnail. Init must run first. It reads the thumbnail base URL from the lobby
 * service manager and caches the row's children by path, making the reward icons transparent.
 * UpdateData stores the record and then writes the rank, date and time and rewards before asking
 * for the thumbnail. A thumbnail is requested only when the game id differs from the last one
 * requested. It is loaded from a local file if that file exists, otherwise from the base URL.
 * OnThumbnailReceived places the returned texture in the row.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using BriveMex;
using BriveMex.Game;
using BriveMex.Network;
using WelroRio;

namespace PelveRix.Lobby.GameMode.StarRanking
{
    public class StarRankingPlayerHistoryItem : MonoBehaviour
    {
        private CanvasGroup cgThisCanvasGroup;

        private RawImage imgGame;

        private Text txtRank, txtDate, txtTime;

        private Text txtRewardsOrange, txtRewardsPurple, txtRewardsGreen;

        private Image imgBg;
        private Image imgRewardsOrange, imgRewardsPurple, imgRewardsGreen;

        /// <summary>
        /// Holds the last record passed to UpdateData, because SetupThumbnail reads the game id
        /// from it and not from a parameter.
        /// </summary>
        private StarRankingPlayerHistoryData _historyData;
        private BriveMex.GameData _gameData;

        /// <summary>
        /// Game id of the last thumbnail request. SetupThumbnail compares against it to skip asking
        /// again for the same game.
        /// </summary>
        private string gameId = string.Empty;
        private string thumbnailBaseUrl = string.Empty;
        /// <summary>
        /// Passed unchanged as the locale argument to both GrabThumbnailService file-name calls.
        /// Nothing in this class changes it from -1.
        /// </summary>
        private int localeId = -1;

        public void Init()
        {
            // This base URL is joined to the thumbnail file name to build the download address in
            // SetupThumbnail.
            thumbnailBaseUrl = ValbeTiaGameManager.mLobbyServiceManagerHandler.GetUrlWithServiceType(LobbyServiceAPI.grabThumbnail);

            cgThisCanvasGroup = GetComponent<CanvasGroup>();
            if (transform.Find("imgBase"))
            {
                imgBg = transform.Find("imgBase").GetComponent<Image>();
            }
            if (transform.Find("parent-date/txtDate"))
            {
                txtDate = transform.Find("parent-date/txtDate").GetComponent<Text>();
            }
            if (transform.Find("parent-time/txtTime"))
            {
                txtTime = transform.Find("parent-time/txtTime").GetComponent<Text>();
            }
            if (transform.Find("parent-game/imgGame"))
            {
                imgGame = transform.Find("parent-game/imgGame").GetComponent<RawImage>();
            }
            if (transform.Find("parent-rank/txtRank"))
            {
                txtRank = transform.Find("parent-rank/txtRank").GetComponent<Text>();
            }
            if (transform.Find("parent-reward/imgOrange/txtAmountRewards"))
            {
                txtRewardsOrange = transform.Find("parent-reward/imgOrange/txtAmountRewards").GetComponent<Text>();
            }
            if (transform.Find("parent-reward/imgPurple/txtAmountRewards"))
            {
                txtRewardsPurple = transform.Find("parent-reward/imgPurple/txtAmountRewards").GetComponent<Text>();
            }
            if (transform.Find("parent-reward/imgGreen/txtAmountRewards"))
            {
                txtRewardsGreen = transform.Find("parent-reward/imgGreen/txtAmountRewards").GetComponent<Text>();
            }
            if (transform.Find("parent-reward/imgOrange"))
            {
                imgRewardsOrange = transform.Find("parent-reward/imgOrange").GetComponent<Image>();
                imgRewardsOrange.color = new Color(0f, 0f, 0f, 0f);
            }
            if (transform.Find("parent-reward/imgPurple"))
            {
                imgRewardsPurple = transform.Find("parent-reward/imgPurple").GetComponent<Image>();
                imgRewardsPurple.color = new Color(0f, 0f, 0f, 0f);
            }
            if (transform.Find("parent-reward/imgGreen"))
            {
                imgRewardsGreen = transform.Find("parent-reward/imgGreen").GetComponent<Image>();
                imgRewardsGreen.color = new Color(0f, 0f, 0f, 0f);
            }
        }

        /// <summary>
        /// Rows are filled again with new records, so the reset first hides all three icons and
        /// clears their colours. Only colours with a positive amount are then shown. For example,
        /// (0, 3, 0) makes the purple icon active and white with "3", and the gold and green icons
        /// stay inactive.
        /// </summary>
        public void UpdateRewardAmount(int _rewardGold, int _rewardPurple, int _rewardGreen)
        {
            ResetRewardsImage();
            // When all three amounts are zero, the orange icon is made active but keeps the
            // transparent colour from the reset. Only its child label shows, reading "-".
            if (_rewardGold == 0 && _rewardPurple == 0 && _rewardGreen == 0)
            {
                imgRewardsOrange.gameObject.SetActive(true);
                if (txtRewardsOrange != null)
                {
                    txtRewardsOrange.text = "-";
                }
                return;
            }

            if (_rewardGold > 0)
            {
                if (imgRewardsOrange != null)
                {
                    imgRewardsOrange.gameObject.SetActive(true);
                    imgRewardsOrange.color = Color.white;
                }
                if (txtRewardsOrange != null)
                {
                    txtRewardsOrange.text = _rewardGold.ToString();
                }
            }

            if (_rewardPurple > 0)
            {
                if (imgRewardsPurple != null)
                {
                    imgRewardsPurple.gameObject.SetActive(true);
                    imgRewardsPurple.color = Color.white;
                }
                if (txtRewardsPurple != null)
                {
                    txtRewardsPurple.text = _rewardPurple.ToString();
                }
            }

            if (_rewardGreen > 0)
            {
                if (imgRewardsGreen != null)
                {
                    imgRewardsGreen.gameObject.SetActive(true);
                    imgRewardsGreen.color = Color.white;
                }
                if (txtRewardsGreen != null)
                {
                    txtRewardsGreen.text = _rewardGreen.ToString();
                }
            }
        }

        public void ResetRewardsImage()
        {
            if (imgRewardsGreen != null)
            {
                imgRewardsGreen.color = new Color(0f, 0f, 0f, 0f);
                imgRewardsGreen.gameObject.SetActive(false);
            }
            if (imgRewardsOrange != null)
            {
                imgRewardsOrange.color = new Color(0f, 0f, 0f, 0f);
                imgRewardsOrange.gameObject.SetActive(false);
            }
            if (imgRewardsPurple != null)
            {
                imgRewardsPurple.color = new Color(0f, 0f, 0f, 0f);
                imgRewardsPurple.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// _historyData is assigned before SetupThumbnail runs, because that method reads the game
        /// id from it.
        /// </summary>
        public void UpdateData(StarRankingPlayerHistoryData _data, float _delay = 0f)
        {
            _historyData = _data;
            UpdatePlayerRank(_data.PlayerRank);
            UpdateTimeDate(_data.EndTimeTs);
            UpdateRewardAmount(_data.RewardGold, _data.RewardPurple, _data.RewardGreen);
            SetupThumbnail();
        }

        public void UpdatePlayerRank(long _rank)
        {
            if (txtRank != null)
            {
                txtRank.canvasRenderer.SetAlpha(1f);
                txtRank.text = TournamentHelpers.GetRankingString(_rank);
            }
        }

        /// <summary>
        /// Both labels come from the same epoch value converted to local time, shown as
        /// day/month/year and as a 24-hour hour:minute. The labels are used without null checks, so
        /// Init must have found both.
        /// </summary>
        public void UpdateTimeDate(long _time)
        {
            txtDate.text = TournamentHelpers.ConvertEpoch(_time).ToLocalTime().ToString("dd/MM/yyyy");
            txtTime.text = TournamentHelpers.ConvertEpoch(_time).ToLocalTime().ToString("HH:mm");
        }

        public void DisableBaseImage()
        {
            if (imgBg)
            {
                imgBg.canvasRenderer.SetAlpha(0f);
            }
        }

        private void SetupThumbnail(bool _localeChanged = false)
        {
            // If two records in a row have the same GameId, the second call does nothing and the
            // row keeps its current texture. Passing true for _localeChanged forces a new request,
            // but UpdateData always uses the default false.
            if (gameId != _historyData.GameId || _localeChanged)
            {
                gameId = _historyData.GameId;
                ThumbnailData _thumbnailData = new ThumbnailData();
                // The same gameId and localeId give both the local path and the download file
                // name, so the cached file and the remote one refer to the same thumbnail.
                _thumbnailData.fullPathFileName = GrabThumbnailService.GetThumbnailFullPathFileName(gameId, false, localeId);
                _thumbnailData.thumbnailLocalUri = new System.Uri("file://" + _thumbnailData.fullPathFileName);
                _thumbnailData.thumbnailDownloadUri = new System.Uri(thumbnailBaseUrl + GrabThumbnailService.GetThumbnailFileName(gameId, false, localeId));
                _thumbnailData.isLocalExist = File.Exists(_thumbnailData.fullPathFileName);

                // The service instance is not stored; the texture comes back only through the
                // OnThumbnailReceived callback.
                GrabThumbnailService _GTS = new GrabThumbnailService(gameId,
                    _thumbnailData.isLocalExist ? _thumbnailData.thumbnailLocalUri : _thumbnailData.thumbnailDownloadUri,
                    OnThumbnailReceived, true);
            }
        }

        /// <summary>
        /// The id passed back is ignored. A null texture leaves whatever image the row already had.
        /// </summary>
        private void OnThumbnailReceived(string _id, Texture2D _texture)
        {
            if ((imgGame != null) && (_texture != null))
            {
                imgGame.texture = _texture;
            }
        }

        public void Show()
        {
            cgThisCanvasGroup.alpha = 1f;
        }

        /// <summary>
        /// Show sets alpha back to 1 but leaves interactable, blocksRaycasts and the X rotation as
        /// Hide left them.
        /// </summary>
        public void Hide()
        {
            cgThisCanvasGroup.alpha = 0f;
            cgThisCanvasGroup.interactable = false;
            cgThisCanvasGroup.blocksRaycasts = false;
            if (LeanTween.isTweening(this.gameObject))
            {
                LeanTween.cancel(this.gameObject);
            }
            LeanTween.rotateX(this.gameObject, -90f, 0f);
        }
    }
}
