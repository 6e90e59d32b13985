/*
 * Room-specific reel that picks its stop sound from the special symbols landed so far and eases
 * the reel back to rest after a stop. The counters are static, so every instance shares them as
 * the reels stop in turn; the last reel to finish its bounce resets them for the next spin.
 */
using UnityEngine;
using System.Collections.Generic;
using ValbeTia.Managers;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
	public class Room6000ReelManager : ReelManagerV3
	{
		/// <summary>
		/// Static, so shared across all reels; each counts the reels that contained that symbol
		/// during this spin.
		/// </summary>
		public static int jackpotCounter = 0, bonusCounter, wildCounter;
		public static int scatterCounter = 0;

		#region MonoBehaviours.

		protected override void Start()
		{
			base.Start();
		}

		#endregion // MonoBehaviours.

		public override void StartReelAnimation(string label = null)
		{
			base.StartReelAnimation(label);
		}

		public override void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true)
		{
			base.StopSpinningReel(reelNumber, isImmediately, isLastReel, playStopReelSfx);
		}

		public override void PlayReelStopSoundScheme(int reelNumber)
		{
			AudioClip stopSound = audioManager.clip.reelStopSfx[0];
			// Checked in the order jackpot, scatter, bonus, so a reel holding more than one of
			// them counts only toward the first match.
			if (IsReelContains(SlotSymbol.Jackpot))
			{
				jackpotCounter++;
				if(CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_135, false)){
					// The counter minus one picks the clip: the second jackpot reel plays
					// reelJackpotSFX[1].
					stopSound = audioManager.clip.reelJackpotSFX[jackpotCounter-1];
				}
			}

			else if(IsReelContains(SlotSymbol.Scatter)){
				scatterCounter++;
				if(CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 2, ReelPattern.R5_12345, false)){
					stopSound = audioManager.clip.reelScatterSFX[scatterCounter-1];
				}
			}
			else if (IsReelContains(SlotSymbol.Bonus)){
				bonusCounter++;
				if(CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234, false)){
					// Bonus reels draw from the scatter clip list.
					stopSound = audioManager.clip.reelScatterSFX[bonusCounter-1];
				}
			}
			if (stopSound != null) 
			{
				audioManager.PlaySfx (stopSound, audioManager.asReels[reelNumber], false);
			}
		}

		public override void ResetStats()
		{
			scatterCounter = 0;
			bonusCounter = 0;
			jackpotCounter = 0;
			wildCounter = 0;
		}

		protected override System.Collections.IEnumerator ReelBounceBack()
		{
			float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
			float timer = 0;
			while(timer < bounceBackTime)
			{
				// The offset is overSpinDeltaY scaled by one minus the curve at the elapsed
				// fraction; with a curve rising from 0 to 1, the reel starts overSpinDeltaY below
				// its rest position and ends on it.
				transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - (reelOption.overSpinDeltaY * (1f - bounceBackCurve.Evaluate(timer / bounceBackTime))), transform.localPosition.z);
				timer += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
			// Snaps to the exact rest position, since the last loop step rarely lands where timer
			// equals bounceBackTime.
			transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

			DelegateThisReelStop();

			if (stopReelParams.isLastReel)
			{
				Debug.Log("this is the last reel.");
				if (this.audioManager != null)
				{
					// Fades the background music two seconds later only when the spin won nothing.
					if (spinManager.slotdata.totalWin == 0)
						fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
				}
				else
				{
					SM_AudioManager.Instance.PlayBGMFadeOut(1f,2f);
				}
				spinManager.inSpinning = false;
				// Resetting the shared counters here readies them for the next spin's reels.
				ResetStats();
			}
		}
	}
}
