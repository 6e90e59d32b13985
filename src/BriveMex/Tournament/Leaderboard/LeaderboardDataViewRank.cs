/*
 * Fills one leaderboard row with a player's rank, avatar, name, won amount and action badges.
 * InsertData writes the values at once, while InsertDataWithTransition turns the content edge-on
 * around Y, swaps the data at that midpoint and turns it back. Avatars are requested from the
 * streamed content manager, and the callback applies a texture only if its id matches the entry
 * last requested. ResetData hides the content and badges and cancels the flip tweens. isSimplify
 * switches between compact and full formatting.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex.Tournament.Utils;

namespace BriveMex.Tournament.Leaderboard
{
	public class LeaderboardDataViewRank : MonoBehaviour
	{
		[Header("Rank UI references")]
		[SerializeField] private CanvasGroup cgCanvasGroup;
		[SerializeField] private Text txtRank;

		[Header("Content UI references")]
		[SerializeField] private CanvasGroup cgContentCanvasGroup;
		[SerializeField] private CanvasGroup cgThumbnailBase;
		[SerializeField] private RawImage imgThumbnail;
		[SerializeField] private Text txtName;
		[SerializeField] private Text txtWonAmount;

		[Header("Action UI references")]
		[SerializeField] private CanvasGroup cgActionCanvasGroup;
		[SerializeField] private Image imgBetUp;
		[SerializeField] private Image imgBetDown;
		[SerializeField] private Image imgRankUp;
		[SerializeField] private Image imgRankDown;
		[SerializeField] private CanvasGroup cgActionWinCanvasGroup;
		[SerializeField] private Image imgBigWin;
		[SerializeField] private Image imgBonus;
		[SerializeField] private Image imgFreeSpin;
		[SerializeField] private Image imgMegaWin;
		[SerializeField] private Image imgSuperWin;
		[SerializeField] private Image imgUltraWin;

		/// <summary>
		/// Texture set on the thumbnail in the scene, captured in Start and put back whenever an
		/// entry has no avatar URL.
		/// </summary>
		private Texture defaultAvatarTex;

		/// <summary>
		/// Id of the avatar request made for the data currently shown, or null when none.
		/// </summary>
		private string currentAvatarId;

		/// <summary>
		/// Compact mode shows the plain rank number, cuts names to 8 characters instead of 20,
		/// shortens amounts through ConvertToHundredThousand, and lets a win badge hide the name
		/// and amount.
		/// </summary>
		[SerializeField] private bool isSimplify = true;

		/// <summary>
		/// LeanTween unique ids of the two halves of the flip, -1 until one starts; ResetTween
		/// cancels whichever is still running.
		/// </summary>
		private int tweenInId = -1;
		private int tweenOutId = -1;


		/// <summary>
		/// Placeholder text "-" and "0" keeps the row readable as an empty entry until data
		/// arrives.
		/// </summary>
		private void Start()
		{
			if (imgThumbnail != null)
			{
				defaultAvatarTex = imgThumbnail.texture;
			}
			if (txtRank != null)
			{
				txtRank.canvasRenderer.SetAlpha(1f);
			}
			if (txtName != null)
			{
				txtName.text = "-";
			}
			if (txtWonAmount != null)
			{
				txtWonAmount.text = "0";
			}
			if (cgCanvasGroup != null)
			{
				cgCanvasGroup.EnableCanvasGroup(true);
			}
		}

		/// <summary>
		/// Null data leaves the row unchanged. Text is only written, never cleared, so visibility
		/// is restored with alpha 1 after ResetData set it to 0.
		/// </summary>
		public void InsertData(TournamentData.PlayerData _data)
		{
			if (_data == null)
			{
				return;
			}

			if (imgThumbnail != null)
			{
				if (cgThumbnailBase != null)
				{
					cgThumbnailBase.EnableCanvasGroup(true);
				}
				imgThumbnail.canvasRenderer.SetAlpha(_data == null ? 0f : 1f);
				if (!string.IsNullOrEmpty(_data.AvatarUrl))
				{
					// The avatar URL is used both as the request id and as the path appended to
					// the base URL. The texture arrives later through OnAvatarTextureReceived.
					UpdateProfilePictureFromServer(_data.AvatarUrl, _data.AvatarUrl);
				}
				else
				{
					// Clearing the id makes a still-pending avatar response for an earlier entry
					// be ignored.
					currentAvatarId = null;
					imgThumbnail.texture = defaultAvatarTex;
				}
			}
			if (txtRank != null)
			{
				txtRank.canvasRenderer.SetAlpha(1f);
				txtRank.text = isSimplify ? _data.PlayerRank.ToString() : WelroRio.TournamentHelpers.GetRankString(_data.PlayerRank);
			}
			if (txtName != null)
			{
				txtName.canvasRenderer.SetAlpha(1f);
				txtName.text = isSimplify ? WelroRio.TournamentHelpers.GetSimplifiedString(_data.DisplayName, 8) : WelroRio.TournamentHelpers.GetSimplifiedString(_data.DisplayName, 20);
			}
			if (txtWonAmount != null)
			{
				txtWonAmount.canvasRenderer.SetAlpha(1f);
				txtWonAmount.text = isSimplify ? WelroRio.TournamentHelpers.ConvertToHundredThousand(_data.WonAmountInteger, "#,###,###,##0") : WelroRio.TournamentHelpers.ConvertToFormat(_data.WonAmountInteger, "#,###,###,##0");
			}
			// Badges come last so that, in compact mode, a win badge can hide the name and amount
			// that were just made visible.
			ShowPlayerAction(_data.PlayerActionType);
		}

		/// <summary>
		/// _transitionSpeed is the duration in seconds of each half. For example, a delay of 0.5
		/// and a speed of 0.2 show the new data after 0.7 s and finish at 0.9 s.
		/// </summary>
		public void InsertDataWithTransition(TournamentData.PlayerData _data, float _delay, float _transitionSpeed)
		{
			if (_data == null)
			{
				return;
			}
			// With no content group there is nothing to rotate, so the data is inserted without
			// animation.
			if (cgContentCanvasGroup == null)
			{
				InsertData(_data);
				return;
			}

			// At 90 degrees the content is edge-on and cannot be seen, so the swap in the
			// completion callback is not visible.
			tweenInId = LeanTween.rotateLocal(cgContentCanvasGroup.gameObject, Vector3.up * 90f, _transitionSpeed)
				.setOnComplete(() =>
				{
					StopAllCoroutines();
					InsertData(_data);
					tweenOutId = LeanTween.rotateLocal(cgContentCanvasGroup.gameObject, Vector3.zero, _transitionSpeed)
						.setEaseInOutCubic()
						.uniqueId;
				})
				.setDelay(_delay)
				.setEaseInOutCubic()
				.uniqueId;
		}

		/// <summary>
		/// Shows or hides the rank and the content together.
		/// </summary>
		public void ShowFullRankDetail(bool _show)
		{
			if (cgCanvasGroup != null)
			{
				cgCanvasGroup.EnableCanvasGroup(_show);
			}
			if (cgContentCanvasGroup != null)
			{
				cgContentCanvasGroup.EnableCanvasGroup(_show);
			}
		}

		/// <summary>
		/// Toggles only the content, so the rank stays visible. With the default argument the text
		/// reads "-1".
		/// </summary>
		public void ShowEmptyRank(bool _show, int _rank = -1)
		{
			if (cgContentCanvasGroup != null)
			{
				cgContentCanvasGroup.EnableCanvasGroup(_show);
			}

			if (txtRank != null)
			{
				txtRank.text = _rank.ToString();
			}
		}

		/// <summary>
		/// Nothing in this class sets the colour back.
		/// </summary>
		public void DimTextRank()
		{
			if (txtRank != null)
			{
				txtRank.color = Color.grey;
			}
		}

		/// <summary>
		/// Also stops a flip in progress through ResetTween.
		/// </summary>
		public void ResetData()
		{
			if (cgThumbnailBase != null)
			{
				cgThumbnailBase.EnableCanvasGroup(false);
			}
			if (imgThumbnail != null)
			{
				imgThumbnail.canvasRenderer.SetAlpha(0f);
			}
			if (txtName != null)
			{
				txtName.canvasRenderer.SetAlpha(0f);
			}
			if (txtWonAmount != null)
			{
				txtWonAmount.canvasRenderer.SetAlpha(0f);
			}
			ResetAction();
			ResetTween();
		}

		/// <summary>
		/// Each group shows at most one image. Win flags are checked in the order BigWin, MegaWin,
		/// SuperWin, UltraWin, Bonus, FreeSpin, so BigWin|Bonus shows only BigWin. Each group grows
		/// from the zero scale set by ResetAction to full size over 0.25 s.
		/// </summary>
		private void ShowPlayerAction(TournamentPlayerActionType _actionType)
		{
			ResetAction();

			TournamentPlayerActionType playerAction = _actionType;
			if (cgActionCanvasGroup != null)
			{
				bool actionWinDone = false;
				LeanTween.alphaCanvas(cgActionCanvasGroup, 1f, 0.25f);
				LeanTween.scale(cgActionCanvasGroup.gameObject, Vector3.one, 0.25f).setEaseOutBack();
				if (HasFlag(playerAction, TournamentPlayerActionType.BigWin))
				{
					imgBigWin.canvasRenderer.SetAlpha(1f);
					actionWinDone = true;
				}
				else if (HasFlag(playerAction, TournamentPlayerActionType.MegaWin))
				{
					imgMegaWin.canvasRenderer.SetAlpha(1f);
					actionWinDone = true;
				}
				else if (HasFlag(playerAction, TournamentPlayerActionType.SuperWin))
				{
					imgSuperWin.canvasRenderer.SetAlpha(1f);
					actionWinDone = true;
				}
				else if (HasFlag(playerAction, TournamentPlayerActionType.UltraWin))
				{
					imgUltraWin.canvasRenderer.SetAlpha(1f);
					actionWinDone = true;
				}
				else if (HasFlag(playerAction, TournamentPlayerActionType.Bonus))
				{
					imgBonus.canvasRenderer.SetAlpha(1f);
					actionWinDone = true;
				}
				else if (HasFlag(playerAction, TournamentPlayerActionType.FreeSpin))
				{
					imgFreeSpin.canvasRenderer.SetAlpha(1f);
					actionWinDone = true;
				}

				// In compact mode the win badge takes the place of the name and amount.
				if (actionWinDone && isSimplify)
				{
					if (txtName != null)
					{
						txtName.canvasRenderer.SetAlpha(0f);	
					}

					if (txtWonAmount != null)
					{
						txtWonAmount.canvasRenderer.SetAlpha(0f);
					}
				}
			}
			// Movement and bet flags use the same first-match order: MovedUp, MovedDown, BetUp,
			// BetDown.
			if (cgActionWinCanvasGroup != null)
			{
				LeanTween.alphaCanvas(cgActionWinCanvasGroup, 1f, 0.25f);
				LeanTween.scale(cgActionWinCanvasGroup.gameObject, Vector3.one, 0.25f).setEaseOutBack();
				if (HasFlag(playerAction, TournamentPlayerActionType.MovedUp))
				{
					imgRankUp.canvasRenderer.SetAlpha(1f);
				}
				else if (HasFlag(playerAction, TournamentPlayerActionType.MovedDown))
				{
					imgRankDown.canvasRenderer.SetAlpha(1f);
				}

				else if (HasFlag(playerAction, TournamentPlayerActionType.BetUp))
				{
					imgBetUp.canvasRenderer.SetAlpha(1f);
				}
				else if (HasFlag(playerAction, TournamentPlayerActionType.BetDown))
				{
					imgBetDown.canvasRenderer.SetAlpha(1f);
				}
			}
		}

		/// <summary>
		/// Hides every badge, then scales both groups to zero and disables them. The scale tweens
		/// in ShowPlayerAction depend on this zero scale to grow the groups into view.
		/// </summary>
		private void ResetAction()
		{
			if (imgBigWin != null)
			{
				imgBigWin.canvasRenderer.SetAlpha(0f);
			}
			if (imgMegaWin != null)
			{
				imgMegaWin.canvasRenderer.SetAlpha(0f);
			}
			if (imgSuperWin != null)
			{
				imgSuperWin.canvasRenderer.SetAlpha(0f);
			}
			if (imgUltraWin != null)
			{
				imgUltraWin.canvasRenderer.SetAlpha(0f);
			}
			
			if (imgBonus != null)
			{
				imgBonus.canvasRenderer.SetAlpha(0f);
			}
			if (imgFreeSpin != null)
			{
				imgFreeSpin.canvasRenderer.SetAlpha(0f);
			}
			if (cgActionWinCanvasGroup != null)
			{
				cgActionWinCanvasGroup.transform.localScale = Vector3.zero;
				cgActionWinCanvasGroup.EnableCanvasGroup(false);
			}

			if (imgBetUp != null)
			{
				imgBetUp.canvasRenderer.SetAlpha(0f);
			}
			if (imgBetDown != null)
			{
				imgBetDown.canvasRenderer.SetAlpha(0f);
			}
			if (imgRankUp != null)
			{
				imgRankUp.canvasRenderer.SetAlpha(0f);
			}
			if (imgRankDown != null)
			{
				imgRankDown.canvasRenderer.SetAlpha(0f);
			}
			if (cgActionCanvasGroup != null)
			{
				cgActionCanvasGroup.transform.localScale = Vector3.zero;
				cgActionCanvasGroup.EnableCanvasGroup(false);
			}
		}

		/// <summary>
		/// Only running tweens are cancelled; a -1 or finished id is skipped.
		/// </summary>
		private void ResetTween()
		{
			if (LeanTween.isTweening(tweenInId))
			{
				LeanTween.cancel(tweenInId);
			}
			if (LeanTween.isTweening(tweenOutId))
			{
				LeanTween.cancel(tweenOutId);
			}
		}

		/// <summary>
		/// An empty content entry is registered first, then a profile-avatar request keyed by the
		/// same id is created. currentAvatarId is set before the request so the callback can match
		/// against it.
		/// </summary>
		private void UpdateProfilePictureFromServer(string _id, string _url)
		{
			string finalUrl = Singleton<TournamentGameManager>.Instance.AvatarBaseUrl + _url;
			PlayerData player = new PlayerData();
			player.playerId = _id;
			player.profileImgUrl = finalUrl;
			currentAvatarId = _id;

			TournamentGameManager.mStreamedContentManager.AddEmptyRequestContent(player);
			TournamentGameManager.mStreamedContentManager.CreateAssetContentRequest(player.playerId, RequestType.profileAvatar, OnAvatarTextureReceived);
		}

		/// <summary>
		/// _gameId carries the player id given to CreateAssetContentRequest.
		/// </summary>
		private void OnAvatarTextureReceived(string _gameId, StreamedContentManager.RequestData _data)
		{
			Texture2D avatarTexture = StreamedContentManager.HandleRequestTextureData(_data);

			// The received texture replaces the thumbnail only if it belongs to the data shown.
			if (imgThumbnail != null && _gameId == currentAvatarId)
			{
				imgThumbnail.texture = avatarTexture;
			}
		}

		/// <summary>
		/// True only when every bit of _targetAction is set in _playerAction, so combined values
		/// test for all of their bits.
		/// </summary>
		private bool HasFlag(TournamentPlayerActionType _playerAction, TournamentPlayerActionType _targetAction)
		{
			return (_playerAction & _targetAction) == _targetAction;
		}
	}
}
