/*
 * A single leaderboard row that shows one player's rank, avatar, name, won amount, rank and bet
 * movement markers, and a top-three crown pulse, plus a cheer button with a timed effect.
 * Initialize must run first: it finds every child by a fixed path, keeps the avatar's starting
 * texture as the fallback and writes placeholder texts. UpdateData turns the row edge-on, writes
 * all fields while it is invisible, then turns it back. Avatars are requested by URL through the
 * streamed content manager, and the texture arrives later in a callback. Hide cancels any running
 * flip and leaves the row edge-on, ready for the next UpdateData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BriveMex;

namespace WelroRio
{
	#region Public Methods

	[RequireComponent(typeof(CanvasGroup))]
	public class CurrentLeaderboardViewPlayerRank : MonoBehaviour
	{
		/// <summary>
		/// Pixels of name-label width per allowed character. A 240-pixel-wide label with the
		/// default of 2 allows 120 characters.
		/// </summary>
		[SerializeField] private int nameLength = 2;

		/// <summary>
		/// These hold the last name this row showed at ranks 1, 2 and 3. CheckRanking compares
		/// against them to decide whether a crown pulses.
		/// </summary>
		private string firstName = string.Empty;
		private string secName = string.Empty;
		private string thirdName = string.Empty;
		/// <summary>
		/// Peak uniform scale that a crown reaches during its pulse.
		/// </summary>
		private float scaleSize = 1.2f;

		private CanvasGroup cgThisCanvasGroup = default;
		private RawImage imgPlayerAvatar = default;
		private Text txtRank = default;
		private Text txtName = default;
		private Text txtAmount = default;
		private Text txtSpinAmount = default;
		private Button btnCheer = default;
		private Animator animatorCheer = default;

		private CanvasRenderer divider = default;
		private Texture defaultAvatarTex = default;
		private Image imgGlow = default;
		private Image betDown = default;
		private Image betUp = default;
		private Image rankDown = default;
		private Image rankUp = default;
		private Image crownFirst = default;
		private Image crownSecond = default;
		private Image crownThird = default;

		/// <summary>
		/// Handle of the running cheer coroutine, kept so that a new press can stop it first.
		/// </summary>
		private Coroutine coPlayerCheer = default;

		/// <summary>
		/// The children found before the crown checks must exist under this transform, because
		/// GetComponent is called on each Find result with no null check. The crowns, rank text and
		/// divider are optional.
		/// </summary>
		public void Initialize()
		{
			cgThisCanvasGroup	= GetComponent<CanvasGroup>();
			imgPlayerAvatar		= transform.Find("parent-avatar/maskAvatar/imgAvatar").GetComponent<RawImage>();
			txtName				= transform.Find("parent-details/txtName").GetComponent<Text>();
			txtAmount			= transform.Find("parent-details/txtAmount").GetComponent<Text>();
			txtSpinAmount		= transform.Find("parent-details/txtSpinLeft").GetComponent<Text>();
			btnCheer			= transform.Find("parent-details/btnCheer").GetComponent<Button>();
			animatorCheer		= transform.Find("parent-details/btnCheer/cheer_effect").GetComponent<Animator>();
			imgGlow				= transform.Find("parent-glow/imgGlow").GetComponent<Image>();
			betDown				= transform.Find("parent-details/parent-actions/bet-down").GetComponent<Image>();
			betUp				= transform.Find("parent-details/parent-actions/bet-up").GetComponent<Image>();
			rankUp				= transform.Find("parent-avatar/rank-up").GetComponent<Image>();
			rankDown			= transform.Find("parent-avatar/rank-down").GetComponent<Image>();

			// A row without a crown child keeps that field null, and AnimateCrown then skips that
			// index.
			if (transform.Find("parent-avatar/imgCrownFirst") != null)
			{
				crownFirst			= transform.Find("parent-avatar/imgCrownFirst").GetComponent<Image>();
				
			}
			if (transform.Find("parent-avatar/imgCrownSecond") != null)
			{
				crownSecond			= transform.Find("parent-avatar/imgCrownSecond").GetComponent<Image>();
				
			}
			if (transform.Find("parent-avatar/imgCrownThird") != null)
			{
				crownThird			= transform.Find("parent-avatar/imgCrownThird").GetComponent<Image>();
				
			}

			// The starting texture is captured before any server avatar replaces it, so
			// UpdatePlayerAvatar can restore it when a URL is empty.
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

			if (txtSpinAmount != null)
			{
				txtSpinAmount.text = "-";
			}

			// This uses Unity's implicit bool on the found Transform, which is false when the path
			// is missing.
			if(transform.Find("parent-rank/txtRank"))
			{
				txtRank = transform.Find("parent-rank/txtRank").GetComponent<Text>();
			}

			if(transform.Find("imgDivider"))
			{
				divider = transform.Find("imgDivider").GetComponent<CanvasRenderer>();
			}

			if (btnCheer != null)
			{
				btnCheer.onClick.AddListener(StartPlayCheer);
			}
		}

		/// <summary>
		/// Clears every listener on the cheer button, including the StartPlayCheer listener that
		/// Initialize added.
		/// </summary>
		private void OnDisable()
		{
			if (btnCheer != null)
			{
				btnCheer.onClick.RemoveAllListeners();
			}
		}

		/// <summary>
		/// Rotates to -90 degrees on X over 0.2 seconds after _delay, so the row is edge-on while
		/// its content changes. It then writes rank, avatar, name, amount, markers and the crown
		/// check, and rotates back to 0 over 0.2 seconds.
		/// </summary>
		public void UpdateData(PlayerData _data, float _delay = 0f)
		{
			LeanTween.rotateX(gameObject, -90f, 0.2f).setDelay(_delay).setOnComplete(()=> {
				UpdatePlayerRank(_data.PlayerRank);
				UpdatePlayerAvatar(_data.AvatarUrl);
				UpdatePlayerName(_data.DisplayName);
				UpdatePlayerAmount(_data.WonAmountInteger);
				UpdatePlayerActions(_data.PlayerActionType);
				// This runs on every update, so a new name at rank 1 to 3 pulses that crown even
				// when the rank itself is unchanged.
				CheckRanking(_data.PlayerRank,_data.DisplayName);

				LeanTween.rotateX(gameObject, 0, 0.2f);
			});
		}

		public void EnableDivider(bool _enable)
		{
			if(divider)
			{
				divider.SetAlpha(_enable ? 1 : 0);
			}
		}

		public void Show()
		{
			cgThisCanvasGroup.alpha = 1;
			cgThisCanvasGroup.interactable = true;
			cgThisCanvasGroup.blocksRaycasts = true;
		}

		/// <summary>
		/// Besides hiding and blocking input, this cancels a running flip on this object and snaps
		/// the rotation to -90. A later UpdateData therefore starts edge-on and turns into view.
		/// </summary>
		public void Hide()
		{
			cgThisCanvasGroup.alpha = 0;
			cgThisCanvasGroup.interactable = false;
			cgThisCanvasGroup.blocksRaycasts = false;
			if(LeanTween.isTweening(gameObject))
			{
				LeanTween.cancel(gameObject);
			}
			LeanTween.rotateX(gameObject, -90f, 0f);
		}

		public void UpdatePlayerRank(int _rank)
		{
			if (txtRank != null)
			{
				txtRank.text = TournamentHelpers.GetRankString(_rank);
			}
		}

		public void UpdatePlayerName(string _name)
		{
			// The cast truncates. A label 75 pixels wide with nameLength 2 gives 37.5, which
			// becomes a limit of 37.
			int charLimit = (int)(txtName.rectTransform.rect.width / nameLength);
			
			if (txtName != null)
			{
				txtName.text = TournamentHelpers.GetSimplifiedString(_name,charLimit);
			}
		}

		public void UpdatePlayerAmount(ulong _winAmount)
		{
			if (txtAmount != null)
			{
				// In .NET custom numeric format this pattern puts in group separators, and its
				// trailing 0 makes zero show as "0" rather than an empty string.
				txtAmount.text = TournamentHelpers.ConvertToFormat(_winAmount, "#,###,###,##0");
			}
		}

		public void UpdateSpinAmountLeft(string _value)
		{
			if(txtSpinAmount != null)
			{
				txtSpinAmount.text = _value;
			}
		}

		public void UpdatePlayerAvatar(string _url)
		{
			if (imgPlayerAvatar != null)
			{
				if (!string.IsNullOrEmpty(_url))
				{
					// The URL serves both as the request id and as the path that is appended to
					// the avatar base URL.
					UpdateProfilePictureFromServer(_url, _url);
				}
				else
				{
					imgPlayerAvatar.texture = defaultAvatarTex;
				}
			}
		}

		/// <summary>
		/// When a cheer is already running, it is stopped and its effect hidden, so a new press
		/// restarts the 1.5-second effect from the beginning instead of overlapping it.
		/// </summary>
		private void StartPlayCheer()
		{
			if(coPlayerCheer != null)
			{
				StopCoroutine(coPlayerCheer);
				if(animatorCheer.gameObject.activeInHierarchy)
				{
					animatorCheer.gameObject.SetActive(false);
				}
			}
			coPlayerCheer = StartCoroutine(PlayCheer());
			
		}

		/// <summary>
		/// The button stays non-interactable while the effect is visible, and both are restored
		/// after 1.5 seconds.
		/// </summary>
		private IEnumerator PlayCheer()
		{
			btnCheer.interactable = false;
			animatorCheer.transform.gameObject.SetActive(true);
			yield return new WaitForSeconds(1.5f);
			btnCheer.interactable = true;
			animatorCheer.transform.gameObject.SetActive(false);
		}

		/// <summary>
		/// An empty content entry is registered for the id before the asset request is made for
		/// that same id. The texture arrives later through OnAvatarTextureReceived.
		/// </summary>
		private void UpdateProfilePictureFromServer(string _id, string _url)
		{
			BriveMex.PlayerData playerData = new BriveMex.PlayerData();
			playerData.playerId = _id;
			playerData.profileImgUrl = TournamentGameManager.Instance.resolvedLoginData.avatarBaseUrl + _url;
			TournamentGameManager.mStreamedContentManager.AddEmptyRequestContent(playerData);
			TournamentGameManager.mStreamedContentManager.CreateAssetContentRequest(playerData.playerId, RequestType.profileAvatar, OnAvatarTextureReceived);
		}

		/// <summary>
		/// The texture is applied to whatever this row shows when the reply arrives.
		/// </summary>
		private void OnAvatarTextureReceived(string _gameId, StreamedContentManager.RequestData _data)
		{
			Texture2D textureData = StreamedContentManager.HandleRequestTextureData(_data);
			if (imgPlayerAvatar != null)
			{
				imgPlayerAvatar.texture = textureData;
			}
		}

		/// <summary>
		/// All five markers are set to zero alpha so that none carries over from the previous data.
		/// Only those set again stay visible.
		/// </summary>
		private void ResetPlayerActions()
		{
			betDown.canvasRenderer.SetAlpha(0f);
			betUp.canvasRenderer.SetAlpha(0f);
			rankUp.canvasRenderer.SetAlpha(0f);
			rankDown.canvasRenderer.SetAlpha(0f);
			imgGlow.canvasRenderer.SetAlpha(0f);
		}

		/// <summary>
		/// In each group, one marker at most is shown. MovedDown takes priority over MovedUp, and
		/// BetUp over BetDown. The glow only lights together with the move-up marker.
		/// </summary>
		private void UpdatePlayerActions(TournamentPlayerActionType _dataAction)
		{
			ResetPlayerActions();

			// Rank
			if(HasFlag(_dataAction,TournamentPlayerActionType.MovedDown))
			{
				rankDown.canvasRenderer.SetAlpha(1f);
			}
			else if (HasFlag(_dataAction, TournamentPlayerActionType.MovedUp))
			{
				imgGlow.canvasRenderer.SetAlpha(1f);
				rankUp.canvasRenderer.SetAlpha(1f);
			}

			// Bet
			if (HasFlag(_dataAction, TournamentPlayerActionType.BetUp))
			{
				betUp.canvasRenderer.SetAlpha(1f);
			}
			else if (HasFlag(_dataAction, TournamentPlayerActionType.BetDown))
			{
				betDown.canvasRenderer.SetAlpha(1f);
			}
		}

		/// <summary>
		/// The first name seen at a rank is only stored and starts no animation. When rank 1 shows
		/// "A" and then "B", the stored name becomes "B" and AnimateCrown(0) runs. Ranks outside 1
		/// to 3 are ignored.
		/// </summary>
		private void CheckRanking(int _rank, string _name)
		{
			if(_rank == 1)
			{
				if(string.IsNullOrEmpty(firstName))
				{
					firstName = _name;
				}

				if(firstName != _name)
				{
					firstName = _name;
					AnimateCrown(0);
				}
			}
			else if (_rank == 2)
			{
				if (string.IsNullOrEmpty(secName))
				{
					secName = _name;
				}

				if (secName != _name)
				{
					secName = _name;
					AnimateCrown(1);
				}
			}
			else if (_rank == 3)
			{
				if (string.IsNullOrEmpty(thirdName))
				{
					thirdName = _name;
				}

				if (thirdName != _name)
				{
					thirdName = _name;
					AnimateCrown(2);
				}
			}
		}

		/// <summary>
		/// Index is zero-based: 0 is first place. A missing crown for that index is skipped.
		/// </summary>
		private void AnimateCrown(int _rank)
		{
			GameObject tempCrown = null;
			switch (_rank)
			{
				case 0:
					if (crownFirst == null) break;
					tempCrown = crownFirst.gameObject;
					// A tween still running on this crown is cancelled so that a new pulse does
					// not stack on an old one.
					if(LeanTween.isTweening(tempCrown))
					{
						LeanTween.cancel(tempCrown);
					}
					// Scales up to scaleSize over 0.5 seconds and back with two ping-pong loops,
					// then the completion handler sets the scale back to exactly 1.
					LeanTween.scale(tempCrown, new Vector3(scaleSize, scaleSize, scaleSize), 0.5f).setOnComplete(() =>
					{
						tempCrown.transform.localScale = new Vector3(1f, 1f, 1f);
					}).setLoopPingPong(2);
					break;
				case 1:
					if (crownSecond == null) break;
					tempCrown = crownSecond.gameObject;
					if (LeanTween.isTweening(tempCrown))
					{
						LeanTween.cancel(tempCrown);
					}
					LeanTween.scale(tempCrown, new Vector3(scaleSize, scaleSize, scaleSize), 0.5f).setOnComplete(() =>
					{
						tempCrown.transform.localScale = new Vector3(1f, 1f, 1f);
					}).setLoopPingPong(2);
					break;
				case 2:
					if (crownThird == null) break;
					tempCrown = crownThird.gameObject;
					if (LeanTween.isTweening(tempCrown))
					{
						LeanTween.cancel(tempCrown);
					}
					LeanTween.scale(tempCrown, new Vector3(scaleSize, scaleSize, scaleSize), 0.5f).setOnComplete(() =>
					{
						tempCrown.transform.localScale = new Vector3(1f, 1f, 1f);
					}).setLoopPingPong(2);
					break;
				default:
					// CheckRanking only passes 0, 1 or 2, so this is reached only by another
					// caller.
					Debug.LogError("Unexpected result: " + _rank);
					break;
			}
		}

		private bool HasFlag(TournamentPlayerActionType _playerAction, TournamentPlayerActionType _targetAction)
		{
			// Every bit of the target must be set. With MovedUp and BetUp both set, checking
			// MovedUp is true and checking MovedDown is false. A target of zero always passes.
			return (_playerAction & _targetAction) == _targetAction;
		}
	}

	#endregion
}
