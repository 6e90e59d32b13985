/*
 * Drives the coin-mining icon, which shows the remaining prize count, the days left and a Spine
 * animation. The idle animation differs for qualified and unqualified bets. Hit and trigger play
 * once without looping, and when an animation completes the looping idle for the last qualified
 * state returns. Clicks are forwarded to the action given in Setup.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.CoinMining;
using UnityEngine.UI;
using Spine.Unity;
using Spine;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {
	public class CoinMiningIcon : MonoBehaviour {

		public void Setup(SlotMachineController smc, System.Action onButtonClickedAction) {
			this.smc = smc;
			this.onButtonClickedAction = onButtonClickedAction;
		}

		public void PostLoginInit() {

		}

		public void SetRemainingCount(int count) {
			remainingPrizeText.text = count.ToString();
		}

		public void PostCMLoginInit(LoginResponseData data) {
			// RemainingTimeTs is in seconds and the division drops the remainder, e.g. 200000 s
			// shows 2 days.
			int days = Mathf.FloorToInt(data.RemainingTimeTs / 86400);
			remainingDaysText.text = days.ToString();
			remainingPrizeText.text = data.RemainingPrize.ToString();
		}

		public void ApplyQualified(bool qualified) {
			qualifiedFlag = qualified;
			if (qualified) {
				spineComponent.AnimationName = "Idle";
			} else {
				spineComponent.AnimationName = "Idle3_below_qualify";
			}
		}

		public void OnButtonClicked() {
			if (onButtonClickedAction == null) {
				return;
			}
			onButtonClickedAction();
		}

		public void ApplyHit() {
			spineComponent.loop = false;
			spineComponent.AnimationName = "Idle2";
			// The Complete handler is subscribed only once, on the first hit or trigger.
			if (hitAnimationTracker == null) {
				hitAnimationTracker = spineComponent.AnimationState;
				hitAnimationTracker.Complete += HandleHitCompleted;
			}
		}

		public void ApplyTrigger() {
			spineComponent.loop = false;
			spineComponent.AnimationName = "Trigger";
			if (hitAnimationTracker == null) {
				hitAnimationTracker = spineComponent.AnimationState;
				hitAnimationTracker.Complete += HandleHitCompleted;
			}
		}

		private void HandleHitCompleted(TrackEntry trackEntry) {
			// Restores looping and the idle that matches the stored qualified state.
			spineComponent.loop = true;
			ApplyQualified(qualifiedFlag);
		}

		[SerializeField] private Text remainingPrizeText;
		[SerializeField] private Text remainingDaysText;

		[SerializeField] private SkeletonAnimation spineComponent;

		private SlotMachineController smc;

		private System.Action onButtonClickedAction;

		private bool qualifiedFlag;

		private Spine.AnimationState hitAnimationTracker;

	}

}
