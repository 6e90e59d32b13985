/*
 * Drives one rank slot of a tournament panel. The slot shows either the reward badge for its
 * tournament type or a player's name, winnings and avatar. UpdatePlayerInfo stores the player, or
 * null for none, and must come before ApplyPlayerRankInfo, ShowRewardInfo or RefreshPlayerInfo,
 * because all three read that stored value. RefreshPlayerInfo flips the slot edge-on, swaps in the
 * player info, and flips it back.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex.Network;

namespace BriveMex.Tournament
{
    public class TournamentDataViewRank : MonoBehaviour
    {
        private TournamentData.PlayerData mPlayerData;

        [SerializeField]
        private int rank;

        [Header("Reward references")]
        [SerializeField]
        private CanvasGroup cgRewardPremier;
        [SerializeField]
        private CanvasGroup cgRewardOrdinary;
        [SerializeField]
        private CanvasGroup cgRewardUserInfo;

        [Header("Player info references")]
        [SerializeField]
        private CanvasGroup cgThumbnail;
        [SerializeField]
        private RawImage imgThumbnail;
        [SerializeField]
        private Text txtName;
        [SerializeField]
        private Text txtWonAmount;

        /// <summary>
        /// Captured from the image's first texture on the first UpdatePlayerInfo, so a slot without
        /// an avatar can go back to it later.
        /// </summary>
        private Texture defaultAvatarTex;
        
        public void UpdatePlayerInfo(TournamentData.PlayerData _data)
        {
            mPlayerData = _data;

            if (defaultAvatarTex == null)
            {
                defaultAvatarTex = imgThumbnail.texture;
            }
        }

        public void ShowPlayerInfo()
        {
            Reset();
            cgRewardUserInfo.EnableCanvasGroup(true, true);
        }

        public void ShowRewardInfo(TournamentType _type)
        {
            Reset();

            switch (_type)
            {
                case TournamentType.Heroic:
                    
                    // The reward shows only when no player holds this slot. Types other than
                    // Heroic and Classic leave all groups hidden after Reset.
                    cgRewardPremier.EnableCanvasGroup(mPlayerData == null ? true : false, true);  

                    break;
                case TournamentType.Classic:
                    
                    cgRewardOrdinary.EnableCanvasGroup(mPlayerData == null ? true : false, true);

                    break;
            }
        }

        public void RefreshPlayerInfo(float _delay, float _transitionSpeed)
        {
            if (mPlayerData == null)
            {
                return;
            }

            // Rotates to 90 degrees on X (edge-on) after _delay, swaps the content while the slot
            // is edge-on, then rotates back to zero.
            LeanTween.rotateLocal(gameObject, Vector3.right * 90f, _transitionSpeed).setOnComplete(() =>
            {
                Reset();
                ApplyPlayerRankInfo();
                ShowPlayerInfo();

                LeanTween.rotateLocal(gameObject, Vector3.zero, _transitionSpeed).setEaseOutBack();
            }).setDelay(_delay).setEaseInBack();
        }

        public void ApplyPlayerRankInfo()
        {
            txtName.text = mPlayerData == null ? "-" : mPlayerData.DisplayName;
            // Group separators follow the current culture, so 1234567 gives "1,234,567" under
            // en-US, and a win of 0 still shows "0".
            txtWonAmount.text = mPlayerData == null ? "0" : mPlayerData.WonAmountInteger.ToString("###,###,##0");

            cgThumbnail.EnableCanvasGroup(mPlayerData == null ? false : true, true);

            if (mPlayerData != null && !string.IsNullOrEmpty(mPlayerData.AvatarUrl))
            {
                // The avatar URL serves as both the request id and the path that is appended to
                // AvatarBaseUrl.
                UpdateProfilePictureFromServer(mPlayerData.AvatarUrl, mPlayerData.AvatarUrl);
            }
            else
            {
                imgThumbnail.texture = defaultAvatarTex;
            }
        }

        private void Reset()
        {
            StopAllCoroutines();

            cgRewardPremier.EnableCanvasGroup(false, false);
            cgRewardOrdinary.EnableCanvasGroup(false, false);
            cgRewardUserInfo.EnableCanvasGroup(false, false);
        }

        private void UpdateProfilePictureFromServer(string _id, string _url)
        {
            var newData = new PlayerData();
            newData.playerId = _id;
            newData.profileImgUrl = Singleton<TournamentGameManager>.Instance.AvatarBaseUrl + _url;

            TournamentGameManager.mStreamedContentManager.AddEmptyRequestContent(newData, 0);
            TournamentGameManager.mStreamedContentManager.CreateAssetContentRequest(newData.playerId, RequestType.profileAvatar, OnAvatarTextureReceived, 0f, false, false, false, false);
        }

        private void OnAvatarTextureReceived(string _gameId, StreamedContentManager.RequestData _data)
        {
            var texture = StreamedContentManager.HandleRequestTextureData(_data);

            // Assigns the texture even when it is null, which replaces the default avatar.
            if (imgThumbnail != null)
            {
                imgThumbnail.texture = texture;
            }
        }
    }
}
