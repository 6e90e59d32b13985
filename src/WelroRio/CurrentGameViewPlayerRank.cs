/*
 * A leaderboard row that shows one player's rank, avatar, name and win amount. Initialize must run
 * before any other method, because it looks up the child widgets by path and stores the canvas
 * group that Show and Hide use. UpdateData uses LeanTween to turn the row edge-on around X, swaps
 * in the new values while it cannot be seen, then turns it back. The avatar is requested from the
 * tournament manager's streamed content manager and applied later in a callback; an empty URL
 * restores the texture the image held at Initialize. Hide cancels any running tween and leaves the
 * row at -90 degrees, so the next UpdateData turns it back into view.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex;

namespace WelroRio
{
    [RequireComponent(typeof(CanvasGroup))]
    public class CurrentGameViewPlayerRank : MonoBehaviour
    {
        private CanvasGroup cgThisCanvasGroup;
        private RawImage imgPlayerAvatar;
        private Text txtRank;
        private Text txtName;
        private Text txtAmount;
        private CanvasRenderer divider;

        /// <summary>
        /// Whatever texture the avatar image holds when Initialize runs; it is put back whenever a
        /// player has no avatar URL.
        /// </summary>
        private Texture defaultAvatarTex;

        public void Initialize()
        {
            cgThisCanvasGroup = GetComponent<CanvasGroup>();

            // Avatar, name and amount are required: if a path is missing, Find returns null and
            // GetComponent throws, so Initialize fails.
            imgPlayerAvatar = transform.Find("parent-avatar/maskAvatar/imgAvatar").GetComponent<RawImage>();
            txtName = transform.Find("parent-details/txtName").GetComponent<Text>();
            txtAmount = transform.Find("parent-details/txtAmount").GetComponent<Text>();

            // Rank text and divider are optional, so Find is checked first; rows without them
            // still initialize, and the rank and divider updates skip them.
            if(transform.Find("parent-rank/txtRank"))
            {
                txtRank = transform.Find("parent-rank/txtRank").GetComponent<Text>();
            }

            if(transform.Find("imgDivider"))
            {
                divider = transform.Find("imgDivider").GetComponent<CanvasRenderer>();
            }

            if(imgPlayerAvatar!=null)
            {
                defaultAvatarTex = imgPlayerAvatar.texture;
            }

            if(txtName!=null)
            {
				txtName.text = "-";
			}

            if(txtAmount!=null)
            {
				txtAmount.text = "0";
			}
		}

        /// <summary>
        /// The first tween waits _delay seconds, then turns the row to -90 degrees over 0.2s so it
        /// faces edge-on. Only then are the captured _data values written, and a second 0.2s tween
        /// turns the row back to 0. Callers stagger rows through _delay.
        /// </summary>
        public void UpdateData(PlayerData _data, float _delay = 0)
        {
            LeanTween.rotateX(gameObject, -90, 0.2f).setDelay(_delay).setOnComplete(()=>{
                UpdatePlayerRank(_data.PlayerRank);
                UpdatePlayerAvatar(_data.AvatarUrl);
                UpdatePlayerName(_data.DisplayName);
                UpdatePlayerAmount(_data.WonAmountInteger);
                LeanTween.rotateX(gameObject, 0, 0.2f);
            });
        }

        public void EnableDivider(bool _enable)
        {
            if(divider)
            {
                // Only the alpha changes, so the divider keeps its place in the layout.
                divider.SetAlpha(_enable ? 1 : 0);
			}
		}

        public void Show()
        {
			cgThisCanvasGroup.alpha = 1f;
		}

        public void Hide()
        {
			cgThisCanvasGroup.alpha = 0;
			cgThisCanvasGroup.interactable = false;
			cgThisCanvasGroup.blocksRaycasts = false;
            // Cancelling also drops a delayed UpdateData tween that has not finished, so its
            // completion cannot turn the row back into view after it is hidden.
            if(LeanTween.isTweening(gameObject))
            {
                LeanTween.cancel(gameObject);
            }
            // A zero-length tween snaps the row edge-on.
            LeanTween.rotateX(gameObject, -90, 0);
		}

        public void UpdatePlayerRank(int _rank)
        {
            if(txtRank!=null)
            {
                txtRank.text = TournamentHelpers.GetRankString(_rank);
            }
        }

        public void UpdatePlayerName(string _name)
        {
            if(txtName!=null)
            {
                txtName.text = TournamentHelpers.GetSimplifiedString(_name, 8);
            }
        }

        public void UpdatePlayerAmount(ulong _winAmount)
        {
            if(txtAmount!=null)
            {
                txtAmount.text = TournamentHelpers.ConvertToFormat(_winAmount, "#,###,###,##0");
            }
        }

        public void UpdatePlayerAvatar(string _url)
        {
            if(imgPlayerAvatar != null)
            {
                if(!string.IsNullOrEmpty(_url))
                {
                    // The same string is passed as both the request id and the relative URL.
                    UpdateProfilePictureFromServer(_url, _url);
                }
                else
                {
                    imgPlayerAvatar.texture = defaultAvatarTex;
                }
            }
        }

        /// <summary>
        /// An empty content entry keyed by the id is added first, then a profile-avatar request for
        /// that id is made. The texture arrives later in OnAvatarTextureReceived. The full URL is
        /// the login data's avatar base URL followed by _url.
        /// </summary>
        private void UpdateProfilePictureFromServer(string _id, string _url)
        {
            BriveMex.PlayerData _playerData = new BriveMex.PlayerData();
            _playerData.playerId = _id;
            _playerData.profileImgUrl = Singleton<TournamentGameManager>.Instance.resolvedLoginData.avatarBaseUrl + _url;
            TournamentGameManager.mStreamedContentManager.AddEmptyRequestContent(_playerData, 0);
            TournamentGameManager.mStreamedContentManager.CreateAssetContentRequest(_playerData.playerId, RequestType.profileAvatar, OnAvatarTextureReceived);
        }

        private void OnAvatarTextureReceived(string _gameId, StreamedContentManager.RequestData _data)
        {
            Texture2D _resultTex = StreamedContentManager.HandleRequestTextureData(_data);
            // The texture is applied as soon as it arrives, whatever row data is current at that
            // moment.
            if(imgPlayerAvatar!=null)
            {
                imgPlayerAvatar.texture = _resultTex;
            }
        }
    }
}
