/*
 * Draws one leaderboard row: the rank as a medal image or as text, the avatar, a name limited by
 * field width, the winnings and an optional divider. Initialize must run first. It finds the
 * required widgets by fixed child paths and the optional ones only if they are present, so one
 * component serves prefabs with or without rank text, medals or divider. UpdateData animates a
 * flip about the X axis and swaps the content while the row is edge-on. Hide snaps the row back to
 * edge-on, and Show only restores alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex;
using Object = UnityEngine.Object;

namespace WelroRio
{
    [RequireComponent(typeof(CanvasGroup))]
    public class PreviousLeaderboardViewPlayerRank : MonoBehaviour
    {
        #region SerializedFields & Private Fields
        [SerializeField] private bool shoterName = false;
        /// <summary>
        /// Divisor applied to the name field's width to get the character limit in
        /// UpdatePlayerName.
        /// </summary>
        [SerializeField] private int nameLength = 2;

        private CanvasGroup cgThisCanvasGroup;
        private RawImage imgPlayerAvatar;
        private Text txtRank, txtName, txtAmount;
        /// <summary>
        /// Optional parts; each stays null when its child is missing, and every use checks for
        /// that.
        /// </summary>
        private CanvasRenderer crFirst, crSecond, crThird, divider;
        private Texture defaultAvatarTex;
        #endregion

        public void Initialize()
        {
            cgThisCanvasGroup = GetComponent<CanvasGroup>();
            
            imgPlayerAvatar = transform.Find("parent-avatar/maskAvatar/imgAvatar").GetComponent<RawImage>();
            txtName = transform.Find("parent-details/txtName").GetComponent<Text>();
            txtAmount = transform.Find("parent-details/txtAmount").GetComponent<Text>();

            if (transform.Find("parent-rank/txtRank")) 
                txtRank = transform.Find("parent-rank/txtRank").GetComponent<Text>();
            if (transform.Find("parent-rank/imgFirst")) 
                crFirst = transform.Find("parent-rank/imgFirst").GetComponent<CanvasRenderer>();
            if (transform.Find("parent-rank/imgSecond")) 
                crSecond = transform.Find("parent-rank/imgSecond").GetComponent<CanvasRenderer>();
            if (transform.Find("parent-rank/imgThird")) 
                crThird = transform.Find("parent-rank/imgThird").GetComponent<CanvasRenderer>();

            if (transform.Find("imgDivider"))
                divider = transform.Find("imgDivider").GetComponent<CanvasRenderer>();

            if (imgPlayerAvatar != null)
            {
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

        public void UpdateData(PlayerData _data, float _delay = 0)
        {
            // Turns the row edge-on over 0.2 seconds after the given delay, writes the new values
            // at that point, then turns it flat again over 0.2 seconds, so a full update takes the
            // delay plus 0.4 seconds. The lambda captures _data, so it applies the values passed
            // in this call.
            LeanTween.rotateX(gameObject, -90, 0.2f)
                .setDelay(_delay)
                .setOnComplete(() =>
                {
                    UpdatePlayerRank(_data.PlayerRank);
                    UpdatePlayerAvatar(_data.AvatarUrl);
                    UpdatePlayerName(_data.DisplayName);
                    UpdatePlayerAmount(_data.WonAmountInteger);
                    LeanTween.rotateX(gameObject, 0, 0.2f);
                });
        }

        public void EnableDivider (bool _enable)
        {
            if (divider)
            {
                divider.SetAlpha(_enable ? 1 : 0);
            }
        }

        public void Show()
        {
            // Only alpha is restored; interactable and blocksRaycasts stay as Hide left them.
            cgThisCanvasGroup.alpha = 1;
        }

        public void Hide ()
        {
            // Hide also cancels any running flip, which drops a pending content swap from
            // UpdateData. It then sets the rotation to -90 at once, so the row stays edge-on until
            // the next flip.
            cgThisCanvasGroup.alpha = 0;
            cgThisCanvasGroup.interactable = false;
            cgThisCanvasGroup.blocksRaycasts = false;
            if (LeanTween.isTweening(gameObject))
                LeanTween.cancel(gameObject);
            LeanTween.rotateX(gameObject, -90, 0);
        }

        public void UpdatePlayerRank (int _rank)
        {
            // Ranks 1 to 3 show the matching medal and hide the text, so rank 2 lights only the
            // second image. A rank of 0 or below also lands here and hides the text and all three
            // medals.
            if (_rank <= 3)
            {
                if (txtRank != null)
                {
                    txtRank.canvasRenderer.SetAlpha(0);
                }
                if (crFirst != null)
                {
                    crFirst.SetAlpha(_rank == 1 ? 1 : 0);
                }
                if (crSecond != null)
                {
                    crSecond.SetAlpha(_rank == 2 ? 1 : 0);
                }
                if (crThird != null)
                {
                    crThird.SetAlpha(_rank == 3 ? 1 : 0);
                }
            }
            else
            {
                if (crFirst != null)
                {
                    crFirst.SetAlpha(0);
                }
                if (crSecond != null)
                {
                    crSecond.SetAlpha(0);
                }
                if (crThird != null)
                {
                    crThird.SetAlpha(0);
                }
                // From rank 4 on, the medals are hidden and the helper's rank string is shown.
                if (txtRank != null)
                {
                    txtRank.canvasRenderer.SetAlpha(1);
                    txtRank.text = TournamentHelpers.GetRankString(_rank);
                }
            }
        }

        public void UpdatePlayerName (string _name)
        {
            // The character limit comes from the field width: a width of 161 with nameLength 2
            // gives 80.5, which the cast truncates to 80.
            int length = (int) (txtName.rectTransform.rect.width / nameLength);
            if (txtName != null)
            {
                txtName.text = TournamentHelpers.GetSimplifiedString(_name, length);
            }
        }

        public void UpdatePlayerAmount (ulong _winAmount)
        {
            if (txtAmount != null)
            {
                txtAmount.text = TournamentHelpers.ConvertToFormat(_winAmount, "#,###,###,##0");
            }
        }

        public void UpdatePlayerAvatar (string _url)
        {
            if (imgPlayerAvatar != null)
            {
                if (!string.IsNullOrEmpty(_url))
                {
                    // Same request path as the top-three rows: the avatar path is both the request
                    // id and the suffix on the avatar base URL.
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
            {
                imgPlayerAvatar.texture = newTexture;
            }
        }
    }
}
