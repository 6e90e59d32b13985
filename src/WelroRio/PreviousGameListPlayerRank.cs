/*
 * Shows one of a past room's top three players: avatar, shortened name and winnings. Initialize
 * finds the child widgets by fixed paths, stores the prefab's avatar texture as the fallback and
 * sets placeholder text, so it must run before any Update method. Avatars are requested
 * asynchronously from the streamed content manager and applied when the callback arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex;
using Object = UnityEngine.Object;

namespace WelroRio
{
    [RequireComponent(typeof(CanvasGroup))]
    public class PreviousGameListPlayerRank : MonoBehaviour
    {
        private CanvasGroup cgThisCanvasGroup;
        private RawImage imgPlayerAvatar;
        private Text txtRank, txtName, txtAmount;
        private Texture defaultAvatarTex;

        public void Initialize()
        {
            cgThisCanvasGroup = GetComponent<CanvasGroup>();
            
            txtRank = transform.Find("parent-rank/txtRank").GetComponent<Text>();
            imgPlayerAvatar = transform.Find("parent-avatar/maskAvatar/imgAvatar").GetComponent<RawImage>();
            txtName = transform.Find("txtPlayerName").GetComponent<Text>();
            txtAmount = transform.Find("txtAmountWon").GetComponent<Text>();

            if (imgPlayerAvatar != null)
            {
                // Stored before any download so that an empty avatar URL can restore the prefab
                // image.
                defaultAvatarTex = imgPlayerAvatar.texture;
            }
            if (txtName != null)
            {
                txtName.text = "-";
            }
            if (txtAmount != null)
            {
                txtAmount.text = "0";
            }
        }

        public void UpdatePlayerRank (int _rank)
        {
            if (txtRank != null)
            {
                txtRank.text = TournamentHelpers.GetRankString(_rank);
            }
        }

        public void UpdatePlayerName (string _name)
        {
            if (txtName != null)
            {
                // Passes a fixed limit of 8 to the helper, unlike the leaderboard row, which
                // derives its limit from the field width.
                txtName.text = TournamentHelpers.GetSimplifiedString(_name, 8);
            }
        }

        public void UpdatePlayerAmount (ulong _winAmount)
        {
            if (txtAmount != null)
            {
                // Read as a .NET custom numeric format, this pattern groups digits by thousands
                // and keeps one digit for zero, so 1234567 gives "1,234,567" and 0 gives "0".
                txtAmount.text = TournamentHelpers.ConvertToFormat(_winAmount, "#,###,###,##0");
            }
        }

        public void UpdatePlayerAvatar (string _url)
        {
            if (imgPlayerAvatar != null)
            {
                if (!string.IsNullOrEmpty(_url))
                {
                    // The avatar path serves as the request id and also as the suffix appended to
                    // the login data's avatar base URL.
                    UpdateProfilePictureFromServer(_url, _url);
                }
                else
                {
                    imgPlayerAvatar.texture = defaultAvatarTex;
                }
            }
        }

        private void UpdateProfilePictureFromServer (string _id, string _url)
        {
            BriveMex.PlayerData playerData = new BriveMex.PlayerData ();
            playerData.playerId = _id;
            playerData.profileImgUrl = TournamentGameManager.Instance.resolvedLoginData.avatarBaseUrl + _url;

            // The player entry is registered before the request that refers to it by playerId.
            TournamentGameManager.mStreamedContentManager.AddEmptyRequestContent(playerData);
            TournamentGameManager.mStreamedContentManager.CreateAssetContentRequest(playerData.playerId, RequestType.profileAvatar, OnAvatarTextureReceived);
        }

        private void OnAvatarTextureReceived (string _gameId, StreamedContentManager.RequestData _data )
        {
            Texture2D newTexture = StreamedContentManager.HandleRequestTextureData( _data );
            if (imgPlayerAvatar != null) 
                imgPlayerAvatar.texture = newTexture;
        }
    }
}
