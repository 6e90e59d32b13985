/*
 * Lobby subclass of the player data controller that draws the player's name, coin balance, wallet,
 * coin rate and avatar from each parsed response. It then hands the same data to the gift
 * controller and notifies the profile controller. While a gift claim or the profile screen is
 * open, timed polling is stopped, and it restarts with an immediate refresh when they end. A
 * claimed gift's new coin balance is written straight into the stored player info and login data
 * and redrawn without a server round trip.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex.Lobby.Gift;

namespace BriveMex
{
    public class LobbyPlayerDataController : BasePlayerDataController
    {
        private const string PlayerPref_nickname = "profilePlayerNickname";

        [Header("Player info UI references")]
        [SerializeField] private Text txtPlayerName;
        [SerializeField] private Text txtPlayerPoints;
        [SerializeField] private Text txtPlayerWallets;
        [SerializeField] private Text txtConversionDetails;
        [SerializeField] private RawImage imagePlayerAvatar;

        [Header("Quest/Bonus Manager")]
        [SerializeField] private LobbyGiftController questManager;

        [SerializeField]
        private BriveMex.Lobby.Gift.LobbyGiftController giftController;

        [Header("Quest/Bonus Manager")]
        [SerializeField] private LobbyProfileDataController profileController;

        private Texture tempTexture;
        /// <summary>
        /// Last avatar URL seen. Because it starts empty, the first non-empty URL triggers a
        /// download.
        /// </summary>
        private string tempProfileUrl = string.Empty;
        [SerializeField]
        private int maxCountCharName = 16;
        [SerializeField]
        private int maxCountUpperCharName = 11;


        protected override void Start()
        {
            base.Start();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            tempTexture = null;
            // register for @claim gift action
            if (giftController != null)
            {
                // These subscriptions are removed one for one in OnDisable, so toggling the object
                // does not stack duplicate handlers.
                giftController.OnClaimGiftStarted.AddListener(StopRefreshPlayerData);
                giftController.OnClaimGiftEnded.AddListener(StartRefreshPlayerData);
                giftController.OnClaimGiftUpdateCoinBalance.AddListener(OnUpdateCoinBalance);
            }

            // register for @update profile
            if (profileController != null)
            {
                profileController.OnPlayerProfileStart.AddListener(StopRefreshPlayerData);
                profileController.OnPlayerAvatarUpdated.AddListener(OnUpdatePlayerAvatar);
                profileController.OnPlayerNickNameUpdated.AddListener(OnPlayerNickNameUpdated);
                profileController.OnPlayerProfileClose.AddListener(StartRefreshPlayerData);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // unregister for @claim gift action
            if (giftController != null)
            {
                giftController.OnClaimGiftStarted.RemoveListener(StopRefreshPlayerData);
                giftController.OnClaimGiftEnded.RemoveListener(StartRefreshPlayerData);
                giftController.OnClaimGiftUpdateCoinBalance.RemoveListener(OnUpdateCoinBalance);
            }

            // unregister for @update profile
            if (profileController != null)
            {
                profileController.OnPlayerProfileStart.RemoveListener(StopRefreshPlayerData);
                profileController.OnPlayerAvatarUpdated.RemoveListener(OnUpdatePlayerAvatar);
                profileController.OnPlayerNickNameUpdated.RemoveListener(OnPlayerNickNameUpdated);
                profileController.OnPlayerProfileClose.RemoveListener(StartRefreshPlayerData);
            }
        }

        protected override void Setup()
        {
            //update the player info data
            UpdatePlayerInfo();
            // update the quest data
            if (giftController != null)
            {
                // The gift controller gets the quest data only after the labels are drawn; with no
                // gift controller assigned, only the player info is shown.
                giftController.ResolveQuestData(playerInfo);
                giftController.Populate();
            }
        }

        private void UpdatePlayerInfo()
        {
            var playerNicknameKey = playerInfo.player.playerId + "-" + PlayerPref_nickname;
            UpdateProfilePictureFromServer(playerInfo.player.pImgUrl);

            if (txtPlayerName != null)
            {
                bool isValidDisplayName = !txtPlayerName.text.ToLower().Equals(txtPlayerName.text);
                txtPlayerName.text = playerInfo.player.displayName;
            }

            if (txtPlayerPoints != null)
            {
                // Groups digits with the current culture's separator and keeps at least one digit,
                // so 1234567 shows as 1,234,567 and 0 shows as 0.
                txtPlayerPoints.text = playerInfo.player.coinsBalance.ToString("###,###,###,##0");
            }

            if (txtPlayerWallets != null)
            {
                // Currency code, a space, then the fund balance with two decimals, so 1500.5
                // becomes 1,500.50.
                txtPlayerWallets.text = playerInfo.player.currency + " " + playerInfo.player.fundBalance.ToString("###,###,###,##0.00");
            }

            if (txtConversionDetails != null)
            {
                // The coin rate is rounded to two decimals first, so 1.2345 becomes 123.45, rounds
                // to 123 and shows as 1.23.
                txtConversionDetails.text = playerInfo.player.currency + " " + 
                    (Mathf.Round(playerInfo.player.coinsRate * 100f) / 100f).ToString("###,###,###,##0.00");
            }

            if (profileController != null)
            {
                profileController.NotifyPlayerInfoUpdated(playerInfo);
            }
        }

        private void OnUpdateCoinBalance(double _value)
        {
            // Changes the cached response so the next redraw and the game manager's login data
            // agree until the next server refresh replaces playerInfo.
            playerInfo.player.coinsBalance = _value;
            Singleton<ValbeTiaGameManager>.Instance.loginData.CopyFromResponseData(playerInfo);
            UpdatePlayerInfo();
        }

        private string GetSimplifiedString(string _target, int _maxChar)
        {
            // Names shorter than the cap pass unchanged; otherwise the first _maxChar characters
            // get an ellipsis. With a cap of 16, a 20-character name shows 16 characters plus
            // "...", and a 16-character name also gets the ellipsis.
            return _target.Length < _maxChar ? _target : _target.Substring(0, _maxChar) + "...";
        }

#region Profile Related
        private void OnUpdatePlayerAvatar(Texture2D _tex)
        {
            // Uses the texture the profile controller supplies directly, with no download.
            imagePlayerAvatar.texture = _tex;
        }

        private void OnPlayerNickNameUpdated(string _value)
        {
            // Unlike UpdatePlayerInfo, which shows displayName in full, a name changed in the
            // profile screen is shortened to maxCountCharName.
            txtPlayerName.text = GetSimplifiedString(_value, maxCountCharName);
        }

        private void UpdateProfilePictureFromServer(string _url)
        {
            if (tempProfileUrl != _url)
            {
                tempProfileUrl = _url;

                // The download is keyed by the login data's player id and the avatar request type;
                // the URL only decides whether to ask again.
                ValbeTiaGameManager.mStreamedContentManager.AddEmptyRequestContent(Singleton<ValbeTiaGameManager>.Instance.loginData, 0);
                ValbeTiaGameManager.mStreamedContentManager.CreateAssetContentRequest(
                    Singleton<ValbeTiaGameManager>.Instance.loginData.playerId,
                    RequestType.profileAvatar,
                    OnAvatarTextureReceived,
                    0f,
                    false,
                    false,
                    false,
                    false);
            }
        }

        private void OnAvatarTextureReceived(string _gameId, StreamedContentManager.RequestData _data)
        {
            // Converts the streamed response data to a texture and applies it when the avatar
            // image is assigned.
            var _tex = StreamedContentManager.HandleRequestTextureData(_data);
            if (imagePlayerAvatar != null)
            {
                imagePlayerAvatar.texture = _tex;
            }
        }
    }

#endregion
}
