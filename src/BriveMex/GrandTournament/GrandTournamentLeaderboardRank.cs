/*
 * Renders one leaderboard row. Awake finds three texts and eight action-icon renderers by fixed
 * child names under "obj-txt" and "obj-event", and Reset blanks the row and hides every icon.
 * InsertRankData stores a PlayerData and, after an optional delay, writes the amount, plays the
 * row animations, cross-fades the name and reveals up to two icons chosen from the player's action
 * flags. Reset runs in Start and on every insert and dereferences those components directly, so
 * the child names must exist.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils.UI;
using BriveMex.Tournament.Utils;

namespace BriveMex.GrandTournament {
	public class GrandTournamentLeaderboardRank : MonoBehaviour {

		/// <summary>
		/// The last inserted data; the delayed callback and both update methods read it when they
		/// run, not when the insert was queued.
		/// </summary>
		GrandTournamentData.PlayerData playerData = null;

		[Header("Value")]
		[SerializeField] private int thisRank;

		[Header("UI Reference")]
		[SerializeField] private Animator animatorRank = null;
		[SerializeField] private Animation textDataAnimation = null;

		[Header("Effect Referance")]
		[SerializeField] private ParticleSystem particleRankMoveUp = null;
		[SerializeField] private ParticleSystem particleRankBackground = null;

		// action
		private UITransitionHandler mUITransitionHandler01;
		/// <summary>
		/// Holds the transition handler of whichever icon was picked most recently, for the first
		/// and second icon slot respectively; they keep their values between inserts.
		/// </summary>
		private UITransitionHandler mUITransitionHandler02;

		private Transform tParentText;
		private Transform tParentActionType;

		private Text txtPlayerName;
		private Text txtNewPlayerName;
		private Text txtAmount;

		private CanvasRenderer crActionBigWin;
		private CanvasRenderer crActionMegaWin;
		private CanvasRenderer crActionBonus;
		private CanvasRenderer crActionFreeSpin;
		private CanvasRenderer crActionRankUp;
		private CanvasRenderer crActionRankDown;
		private CanvasRenderer crActionBetUp;
		private CanvasRenderer crActionBetDown;

		#region Monobehaviour Functions
		/// <summary>
		/// Transform.Find returns null for a missing child, and calling GetComponent on that result
		/// throws, so every named child is required once its parent exists.
		/// </summary>
		private void Awake () {
			tParentText = transform.Find("obj-txt");

			if(tParentText != null) {
				txtPlayerName = tParentText.Find("name").GetComponent<Text>();
				txtNewPlayerName = tParentText.Find("newName").GetComponent<Text>();
				txtAmount = tParentText.Find("amount").GetComponent<Text>();
			}

			tParentActionType = transform.Find("obj-event");

			if(tParentActionType != null) {
				crActionBigWin = tParentActionType.Find("win-bigwin").GetComponent<CanvasRenderer>();
				crActionMegaWin = tParentActionType.Find("win-megawin").GetComponent<CanvasRenderer>();
				crActionBonus = tParentActionType.Find("win-bonus").GetComponent<CanvasRenderer>();
				crActionFreeSpin = tParentActionType.Find("win-freespin").GetComponent<CanvasRenderer>();
				crActionRankUp = tParentActionType.Find("rank-up").GetComponent<CanvasRenderer>();
				crActionRankDown = tParentActionType.Find("rank-down").GetComponent<CanvasRenderer>();
				crActionBetUp = tParentActionType.Find("bet-up").GetComponent<CanvasRenderer>();
				crActionBetDown = tParentActionType.Find("bet-down").GetComponent<CanvasRenderer>();
			}
		}

		private void Start () {
			if(animatorRank != null) {
				// Passes the Inspector rank value to the animator before the row is blanked.
				animatorRank.SetInteger("setRank", thisRank);
			}

			Reset();
		}
		#endregion

		/// <summary>
		/// Reset runs first so the previous name and icons are cleared at once. The displayed
		/// values are applied only after _delay, and they come from whatever playerData holds at
		/// that moment. The background particle starts immediately and only if it is not already
		/// playing.
		/// </summary>
		public void InsertRankData(GrandTournamentData.PlayerData _data, float _delay = 0f) {
			Reset();
			playerData = _data;

			LeanTween.delayedCall(_delay, () => {
				// For example, 1234567 shows as "1,234,567" and 0 shows as "0".
				txtAmount.text = playerData.WonAmountInteger.ToString("###,###,##0");

				// trigger animator
				if(animatorRank != null) {
					animatorRank.SetTrigger("triggerAnimation");
				}

				// trigger animation
				if(textDataAnimation != null) {
					textDataAnimation.Play();
				}

				UpdatePlayerName();
				UpdatePlayerAction();
			});
			

			if(particleRankBackground != null && !particleRankBackground.isPlaying) {
				particleRankBackground.Play();
			}
		}

		/// <summary>
		/// Sets placeholders and makes the incoming-name text invisible at twice its size at once
		/// (duration 0), ready for UpdatePlayerName to shrink it in.
		/// </summary>
		public void Reset() {
			txtPlayerName.text = "-";
			txtNewPlayerName.text = "-";
			txtAmount.text = 0.ToString("###,###,##0");

			LeanTween.alphaCanvas(txtNewPlayerName.GetComponent<CanvasGroup>(), 0, 0);
			LeanTween.scale(txtNewPlayerName.GetComponent<RectTransform>(), new Vector3(2f, 2f, 1f), 0);

			ResetAction();

			if(particleRankMoveUp != null) {
				particleRankMoveUp.Stop();
			}
		}

		/// <summary>
		/// Sets alpha to 0 and scale to zero on all eight icons, so none is visible until
		/// UpdatePlayerAction picks one.
		/// </summary>
		public void ResetAction() {
			crActionBigWin.SetAlpha(0);
			crActionBigWin.transform.localScale = Vector3.zero;

			crActionMegaWin.SetAlpha(0);
			crActionMegaWin.transform.localScale = Vector3.zero;

			crActionBonus.SetAlpha(0);
			crActionBonus.transform.localScale = Vector3.zero;

			crActionFreeSpin.SetAlpha(0);
			crActionFreeSpin.transform.localScale = Vector3.zero;

			crActionRankUp.SetAlpha(0);
			crActionRankUp.transform.localScale = Vector3.zero;

			crActionRankDown.SetAlpha(0);
			crActionRankDown.transform.localScale = Vector3.zero;

			crActionBetUp.SetAlpha(0);
			crActionBetUp.transform.localScale = Vector3.zero;

			crActionBetDown.SetAlpha(0);
			crActionBetDown.transform.localScale = Vector3.zero;
		}

		/// <summary>
		/// Cross-fades the name. The current name fades out and grows to 2x over 0.2 s, while the
		/// incoming name, shortened with a limit of 9, fades in over 0.35 s and shrinks from 2x to
		/// 1x after a 0.1 s delay. On completion, the text is copied to the main label, which is
		/// restored instantly, and the incoming label returns to the hidden state that Reset sets.
		/// </summary>
		private void UpdatePlayerName() {
			if(playerData == null) {
				return;
			}

			LeanTween.alphaCanvas(txtPlayerName.GetComponent<CanvasGroup>(), 0, 0.2f);
			LeanTween.scale(txtPlayerName.GetComponent<RectTransform>(), new Vector3(2f, 2f, 1f), 0.2f);

			txtNewPlayerName.text = TournamentStaticUtilities.GetSimplifiedString(playerData.DisplayName, 9);
			LeanTween.alphaCanvas(txtNewPlayerName.GetComponent<CanvasGroup>(), 1f, 0.35f);
			LeanTween.scale(txtNewPlayerName.GetComponent<RectTransform>(), new Vector3(1,1,1), 0.35f).setDelay(0.1f).setOnComplete(()=>{
				txtPlayerName.text = txtNewPlayerName.text;

				LeanTween.alphaCanvas(txtPlayerName.GetComponent<CanvasGroup>(), 1f, 0);
				LeanTween.scale(txtPlayerName.GetComponent<RectTransform>(), new Vector3(1,1,1), 0);
			
				LeanTween.alphaCanvas(txtNewPlayerName.GetComponent<CanvasGroup>(), 0, 0);
				LeanTween.scale(txtNewPlayerName.GetComponent<RectTransform>(), new Vector3(2f, 2f, 1f), 0);
			});
		}

		/// <summary>
		/// There are two independent icon slots, and each shows only its first matching flag: wins
		/// in the order BigWin, MegaWin, Bonus, FreeSpin, and movement in the order MovedUp,
		/// MovedDown, BetUp, BetDown. For example, BigWin|Bonus|MovedDown shows the big-win and
		/// rank-down icons.
		/// </summary>
		private void UpdatePlayerAction () {
			if(playerData == null) {
				return;
			}

			CanvasRenderer currAction01Type = null;
			CanvasRenderer currAction02Type = null;

			if(HasFlag(playerData.PlayerActionType, TournamentPlayerActionType.BigWin)) {
				currAction01Type = crActionBigWin;
				mUITransitionHandler01 = crActionBigWin.GetComponent<UITransitionHandler>();
			} else if(HasFlag(playerData.PlayerActionType, TournamentPlayerActionType.MegaWin)) {
				currAction01Type = crActionMegaWin;
				mUITransitionHandler01 = crActionMegaWin.GetComponent<UITransitionHandler>();
			} else if(HasFlag(playerData.PlayerActionType, TournamentPlayerActionType.Bonus)) {
				currAction01Type = crActionBonus;
				mUITransitionHandler01 = crActionBonus.GetComponent<UITransitionHandler>();
			} else if(HasFlag(playerData.PlayerActionType, TournamentPlayerActionType.FreeSpin)) {
				currAction01Type = crActionFreeSpin;
				mUITransitionHandler01 = crActionFreeSpin.GetComponent<UITransitionHandler>();
			}

			if(currAction01Type != null) {
				// Only alpha is tweened here, from 0 to 1 over 0.25 s; the scale that ResetAction
				// zeroed is not changed in this class.
				LeanTween.value(gameObject, 0f, 1f, 0.25f).setOnUpdate((float value) => {
					currAction01Type.SetAlpha(value);
				});

				// GetComponent returns null when the icon has no handler, so Show is skipped in
				// that case.
				if(mUITransitionHandler01 != null) {
					mUITransitionHandler01.Show();
				}
			}

			if(HasFlag(playerData.PlayerActionType, TournamentPlayerActionType.MovedUp)) {
				// The move-up particle plays only for MovedUp; Reset stops it.
				if(particleRankMoveUp != null) {
					particleRankMoveUp.Play();
				}

				currAction02Type = crActionRankUp;
				mUITransitionHandler02 = crActionRankUp.GetComponent<UITransitionHandler>();
			} else if(HasFlag(playerData.PlayerActionType, TournamentPlayerActionType.MovedDown)) {
				currAction02Type = crActionRankDown;
				mUITransitionHandler02 = crActionRankDown.GetComponent<UITransitionHandler>();
			} else if(HasFlag(playerData.PlayerActionType, TournamentPlayerActionType.BetUp)) {
				currAction02Type = crActionBetUp;
				mUITransitionHandler02 = crActionBetUp.GetComponent<UITransitionHandler>();
			} else if(HasFlag(playerData.PlayerActionType, TournamentPlayerActionType.BetDown)) {
				currAction02Type = crActionBetDown;
				mUITransitionHandler02 = crActionBetDown.GetComponent<UITransitionHandler>();
			}

			if(currAction02Type != null) {
				LeanTween.value(gameObject, 0f, 1f, 0.25f).setOnUpdate((float value) => {
					currAction02Type.SetAlpha(value);
				});

				if(mUITransitionHandler02 != null) {
					mUITransitionHandler02.Show();
				}
			}
		}

		/// <summary>
		/// True only when every bit of _targetAction is set in _playerAction; for example,
		/// (BigWin|Bonus) &amp; Bonus equals Bonus.
		/// </summary>
		private bool HasFlag (TournamentPlayerActionType _playerAction, TournamentPlayerActionType _targetAction) {
            return (_playerAction & _targetAction) == _targetAction;
        }
	}
}
