/*
 * Handles the stop of one reel for this room. It picks a landing sound from the symbol codes on
 * the reel, halts the reel either at once or by letting it run down onto the result queue, then
 * eases it back from an overshoot along a curve. StopSpinningReel either completes at once or, for
 * smooth stops, shifts the strip and sets isSetStopSpining. ReelCompleteSpinning lays out the
 * final symbols and starts ReelBounceBack. The static counters are shared by all reel instances,
 * and the last reel's bounce-back clears them.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5500ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Static, so counts build up across every reel of one spin until ResetStats clears them.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        /// <summary>
        /// Code 1 selects the first wild clip if there is one. After that, only the first of codes
        /// 5, 25 and 3 found is counted, and a clip it selects replaces the wild clip. The counter
        /// serves as a 1-based clip index whenever CheckCanPlaySoundScheme allows it. Example: if
        /// two reels show code 25, the second stop has scatterCounter 2 and, when allowed, plays
        /// reelScatterSFX[1]. Code 3 also indexes reelScatterSFX, by bonusCounter.
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip reelDescendingSfx = null;

            if (IsReelContains(1))
            {
                if(audioManager.clip.reelWildSFX.Length > 0)
                    reelDescendingSfx = audioManager.clip.reelWildSFX[0];
            }
            if (IsReelContains(5))
            {
                jackpotCounter++;
            
                if(CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 2, ReelPattern.R5_15))
                {
                    reelDescendingSfx = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(25))
            {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345))
                {
                    reelDescendingSfx = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if(IsReelContains(3))
            {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234))
                {
                    reelDescendingSfx = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }

            // Plays on this reel's own audio source, asReels[reelNumber].
            if (reelDescendingSfx != null)
                audioManager.PlaySfx(reelDescendingSfx, audioManager.asReels[reelNumber]);
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        protected override IEnumerator ReelBounceBack()
        {
            // Over bounceBackTime, y moves from originalReelsPosition minus overSpinDeltaY toward
            // originalReelsPosition as the curve value rises. Example: an overshoot of 0.3 with
            // the curve at 0.5 gives original minus 0.15.
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
            float timer = 0;
            while (timer < bounceBackTime)
            {
                transform.localPosition = new Vector3(
                    transform.localPosition.x,
                    originalReelsPosition - reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime)),
                    transform.localPosition.z
                );

                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // Snaps exactly to rest, since the last frame can end short of the full curve.
            transform.localPosition = new Vector3(
                    transform.localPosition.x,
                    originalReelsPosition,
                    transform.localPosition.z
                );

            // Reports the stop, and only on the last reel clears the shared counters for the next
            // spin.
            DelegateThisReelStop();
            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
                ResetStats();
            }
        }

        /// <summary>
        /// With an audio manager, schedules AudioMixerFadeOutBGM after 2 s only when the spin won
        /// nothing, and stores the tween id. Without one, it calls SM_AudioManager's fade with 1
        /// and 2.
        /// </summary>
        public void FadeOutBgm()
        {
            if (audioManager != null)
            {
                if (spinManager.slotdata.totalWin == 0)
                {
                    fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2.0f, AudioMixerFadeOutBGM).id;
                }
            }
            else
            {
                SM_AudioManager.Instance.PlayBGMFadeOut(1, 2);
            }
        }

        // --- Immediate Stop ---
        public override void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true)
        {
            if (!_isSpinning)
                return;

            // A repeat request after a smooth stop is armed. With smooth immediate stop it resets
            // the speed to the immediate target; otherwise it completes at once.
            if (isSetStopSpining)
            {
                if (useSmoothStop_Immediate)
                {
                    // A zero or negative smoothStopSpeed_Immediate falls back to maxSpeed.
                    targetMaxSpeed = smoothStopSpeed_Immediate <= 0 ? maxSpeed : smoothStopSpeed_Immediate;
                    reelOption.reelSpeed = targetMaxSpeed * speedMultiplier;
                }
                else
                {
                    ReelCompleteSpinning();
                }
                return;
            }

            // A mismatched number is logged and then adopted, so the stop still goes ahead.
            if (this.reelNumber != reelNumber)
            {
                Debug.LogWarning("Reel number does not match. Make sure the reel number is set correctly.\n<color=cyan>Target: " + gameObject.name + "</color> " +
                "<color=magenta>SetNumber: " + this.reelNumber + "</color> " +
                "<color=yellow>ReceiveNumber: " + reelNumber + "</color>");
                this.reelNumber = reelNumber;
            }

            stopReelParams = new StopSpinningReelParams();
            stopReelParams.reelNumber = reelNumber;
            stopReelParams.isImmediately = isImmediately;
            stopReelParams.isLastReel = isLastReel;
            stopReelParams.playStopReelSfx = playStopReelSfx;

            // Only immediate-smooth and auto-smooth stops go on past here; plain stops complete at
            // once. Auto-smooth keeps its current speed.
            if (stopReelParams.isImmediately)
            {
                if (useSmoothStop_Immediate)
                {
                    targetMaxSpeed = smoothStopSpeed_Immediate <= 0 ? maxSpeed : smoothStopSpeed_Immediate;
                    reelOption.reelSpeed = targetMaxSpeed * speedMultiplier;
                }
                else
                {
                    ReelCompleteSpinning();
                    return;
                }
            }
            else if (useSmoothStop_Auto)
            {
            }
            else
            {
                ReelCompleteSpinning();
                return;
            }

            // Counts the whole symbols travelled from rest. Example: an offset of 2.7 with
            // symbolYDistance 1 gives 2. The reel is then shifted by 2 symbol heights, and
            // CopyPartToBeginSection receives 2 and Rows()+1.
            int deltaIndex = (int)(Mathf.Abs(transform.localPosition.y - originalReelsPosition) / symbolYDistance);
            transform.localPosition += new Vector3(0, deltaIndex * symbolYDistance, 0);
            CopyPartToBeginSection(deltaIndex, currentSlotMachine.Rows() + 1);

            // Loads the result icons from the queue starting at Rows()+slotResultSpacing, then
            // marks the stop as armed.
            SetAllIconsFromTheQueue(currentSlotMachine.Rows() + slotResultSpacing);

            isSetStopSpining = true;
        }

        /// <summary>
        /// Clears the spin flags and speed, lays out the final symbols by stop mode, and sets the
        /// reel overSpinDeltaY below rest. It then restarts the bounce-back, stopping any earlier
        /// run first.
        /// </summary>
        protected override void ReelCompleteSpinning()
        {
            _isSpinning = false;
            isSetStopSpining = false;
            reelOption.reelSpeed = 0;
            if (isReelBlur) SetReelBlur(false);

            if (stopReelParams.isImmediately)
            {
                if (useSmoothStop_Immediate)
                {
                    SetIconOnRow(currentSlotMachine.Rows(), symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing].Icon); // set the first symbol of bottom part
                }
                SetAllIconsFromTheQueue();
            }
            else if (useSmoothStop_Auto)
            {
                // Auto-smooth copies the part after Rows()+slotResultSpacing to the start of the
                // strip instead of loading from the queue.
                CopyPartToBeginSection(currentSlotMachine.Rows() + slotResultSpacing, symbolArray.Length - currentSlotMachine.Rows() - slotResultSpacing);
            }
            else
            {
                SetAllIconsFromTheQueue();
            }

            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY, transform.localPosition.z);

            RepositionHighSymbol(repositionSymbolArray, coverFromUp);

            if (bounceBackCo != null)
                StopCoroutine(bounceBackCo);
            bounceBackCo = ReelBounceBack();
            StartCoroutine(bounceBackCo);
        }
    }
}
