/*
 * Customises reel stopping for this machine on top of ReelManagerV3. StopSpinningReel either
 * completes the reel at once or snaps it to a whole-symbol position, queues the result icons and
 * lets it keep spinning until ReelCompleteSpinning runs. ReelCompleteSpinning places the result
 * icons, drops the reel by the overspin amount and starts a bounce back. The bounce back raises
 * the reel-stopped delegate and, on the last reel, clears the static counters.
 * PlayReelStopSoundScheme uses those counters, shared by every reel instance, to escalate stop
 * sounds as more reels show a given symbol.
 */
namespace ValbeTia.SlotMachine {

	using UnityEngine;
	using System.Collections;
	using ValbeTia.Utils;

	public class Room5900ReelManager : ReelManagerV3 {
		/// <summary>
		/// Static, so every reel in the spin adds to the same counts; ResetStats clears them after
		/// the last reel bounces back.
		/// </summary>
		public static int scatterCounter = 0;
		public static int jackpotCounter = 0;
		public static int bonusCounter = 0;
		public static int wildCounter = 0;

		public override void PlayReelStopSoundScheme (int reelNumber) {
            AudioClip reelStopClip = null;
            // The wild clip is only a default; a later match for 5, 25 or 3 that passes
            // CheckCanPlaySoundScheme replaces it.
            if (IsReelContains (1) && audioManager.clip.reelWildSFX.Length != 0) {
                reelStopClip = audioManager.clip.reelWildSFX[0];
            }

            if (IsReelContains(5)) {
                jackpotCounter++;
                // The counters are 1-based, so the first qualifying reel plays clip 0, the second
                // clip 1, and so on. Only one of 5, 25 and 3 is counted per reel, checked in that
                // order.
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 2, ReelPattern.R5_15)) {
                    reelStopClip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            } else if (IsReelContains(25)) {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345)) {
                    reelStopClip = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            } else if (IsReelContains(3)) {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234)) {
                    // Symbol 3 is counted with bonusCounter but takes its clip from
                    // reelScatterSFX.
                    reelStopClip = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }

            if (reelStopClip != null) {
                audioManager.PlaySfx(reelStopClip, audioManager.asReels[reelNumber]);
            }
		}

		public override void ResetStats() {
			scatterCounter = 0;
			bonusCounter = 0;
			jackpotCounter = 0;
			wildCounter = 0;
		}

		// custom reel stop bounce back
		protected override IEnumerator ReelBounceBack() {
            // Eases the reel from its overspin drop back to rest using y = original -
            // overSpinDeltaY * (1 - curve(t / T)). If the curve runs from 0 to 1, the reel starts
            // overSpinDeltaY below rest, where ReelCompleteSpinning left it, and ends at rest. The
            // assignment after the loop snaps it exactly there, because the last frame's t stays
            // below T.
            var bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
			float timer = 0.0f;
			while(timer < bounceBackTime) {
				transform.localPosition = new Vector3 (transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1.0f - bounceBackCurve.Evaluate (timer / bounceBackTime)), transform.localPosition.z);
				timer += Time.deltaTime;
				yield return new WaitForEndOfFrame ();
			}
			transform.localPosition = new Vector3 (transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

			// The reel reports its stop only after the bounce has settled.
			DelegateThisReelStop();

            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
				// Clearing the counters here means the next spin's sound scheme starts from zero.
				ResetStats();
            }
		}

		// custom fade out bgm
        public void FadeOutBgm()
        {
	        // With an audio manager, a fade delayed by 2 s is scheduled only for a spin with no
	        // win; a winning spin does nothing. Without one, the shared SM_AudioManager fades
	        // instead.
	        if (audioManager != null)
	        {
		        if (spinManager.slotdata.totalWin == 0L)
		        {
			        fadeOutBGMTween = 
			        	LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
		        }
	        }
	        else
	        {
		        SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
	        }
        }

		// custom stop spinning reel
		public override void StopSpinningReel (int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true) {
			// Calls for a reel that is not spinning are ignored.
			if(!_isSpinning) {
				return;
			}

			// A second stop call on a reel already set to stop either raises it to the smooth stop
			// speed (maxSpeed when that setting is 0 or less) or completes it at once.
			if(isSetStopSpining) {
				// the response based on SmoothStopSpeed
				if (useSmoothStop_Immediate)
				{
					targetMaxSpeed = (smoothStopSpeed_Immediate <= 0) ? maxSpeed : smoothStopSpeed_Immediate;
					reelOption.reelSpeed = targetMaxSpeed * speedMultiplier;
				}
				else
					ReelCompleteSpinning();
				return;
			}

			// A mismatched number is logged and the received number is adopted, so the rest of the
			// stop handling uses the caller's reel index.
			if(this.reelNumber != reelNumber) {
				Debug.LogWarning ("Reel number does not match. Make sure the reel number is set correctly.\n" +
									"<color=cyan>Target: " + gameObject.name + "</color> " + 
									"<color=magenta>SetNumber: " + this.reelNumber + "</color> " + 
									"<color=yellow>ReceiveNumber: " + reelNumber + "</color>");
				this.reelNumber = reelNumber;
			}

			stopReelParams = new StopSpinningReelParams ();
			stopReelParams.reelNumber = reelNumber;
			stopReelParams.isImmediately = isImmediately;
			stopReelParams.isLastReel = isLastReel;
			stopReelParams.playStopReelSfx = playStopReelSfx;

			// Immediate stops either switch to the smooth stop speed and carry on below, or finish
			// at once when smooth immediate stop is off; non-immediate stops without smooth auto
			// stop also finish at once.
			if(stopReelParams.isImmediately) {
				if (useSmoothStop_Immediate)
				{
					targetMaxSpeed = (smoothStopSpeed_Immediate <= 0) ? maxSpeed : smoothStopSpeed_Immediate;
					reelOption.reelSpeed = targetMaxSpeed * speedMultiplier;
				}else
				{
					ReelCompleteSpinning();
					return;
				}
			}

            // logic for stopping the spinning reel
            if (!(useSmoothStop_Auto || stopReelParams.isImmediately))
            {
                ReelCompleteSpinning();
                return;
            }
            
			// Moves the reel by the whole number of symbol heights it is from rest; a distance of
			// 250 with 100 per symbol gives dif 2 and a shift of 200, keeping symbols on their
			// grid before the result icons are queued.
			float posDifference = Mathf.Abs(transform.localPosition.y - originalReelsPosition);
	
       		int dif = (int) (posDifference/symbolYDistance);

			transform.localPosition = transform.localPosition + new Vector3(0, (dif * symbolYDistance), 0);

			// reposition the end part of section
			CopyPartToBeginSection(dif,currentSlotMachine.Rows()+1);
			// set the queued icons from current result symbol
			SetAllIconsFromTheQueue(currentSlotMachine.Rows() + slotResultSpacing);
			// set is set stop spining to true
			isSetStopSpining = true;
		}

		/// <summary>
		/// Both spinning flags are cleared first, so a later StopSpinningReel call returns at once.
		/// </summary>
		protected override void ReelCompleteSpinning () {
			_isSpinning = false;
			isSetStopSpining = false;
			
			reelOption.reelSpeed = 0f;
			if(isReelBlur)
				SetReelBlur(false);
			
			// Immediate smooth stops first copy the result icon at symbolArray index Rows * 2 +
			// slotResultSpacing into row Rows (with 3 rows and spacing 2, index 8), then fill the
			// rest from the queue.
			if(stopReelParams.isImmediately) {
				// if using immediate smooth stop then set the symbol of the row as the result icon 
                if (useSmoothStop_Immediate) {
					SetIconOnRow(currentSlotMachine.Rows(), symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing].Icon);                 
                }

				SetAllIconsFromTheQueue();

			} else if(useSmoothStop_Auto){
				CopyPartToBeginSection(currentSlotMachine.Rows() + slotResultSpacing, symbolArray.Length-(currentSlotMachine.Rows() + slotResultSpacing));
			} else {
				SetAllIconsFromTheQueue();
			}

			// reset reel position
			transform.localPosition = new Vector3(transform.localPosition.x, 
				(originalReelsPosition - reelOption.overSpinDeltaY), transform.localPosition.z);

			// set symbol and position
			RepositionHighSymbol(repositionSymbolArray, coverFromUp);

			//Bounce Back animation coroutine
			if(bounceBackCo != null) {
				// Stops an earlier bounce that may still be running, so it does not move the reel
				// alongside the new one.
				StopCoroutine(bounceBackCo);
			}

			// Just before this the reel is set overSpinDeltaY below rest, which is where
			// ReelBounceBack starts from.
			bounceBackCo = ReelBounceBack();
			StartCoroutine(bounceBackCo);
		}
	}
}
