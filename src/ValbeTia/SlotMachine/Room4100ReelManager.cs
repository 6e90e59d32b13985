/*
 * Picks the sound for each reel stop from the symbols that reel shows. Static counters are shared
 * by every instance, so a tier's clip steps up as more reels carry its symbol. The stop bounce
 * coroutine settles the reel and reports the stop. After the last reel it may schedule a music
 * fade, then clears the spinning flag and resets the counters for the next spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine {
    public class Room4100ReelManager : ReelManagerV3 {
        #region declear variables 
        /// <summary>
        /// Static, so all reel managers add to the same counts until ResetStats clears them.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;
        #endregion

        #region public methods
        public override void PlayReelStopSoundScheme(int reelNumber) {
            AudioClip reelSfx = audioManager.clip.reelStopSfx[0];
            // The wild clip replaces the default when symbol 1 is present. Symbols 5, 25 and 3 are
            // then checked in that order, and only the first match counts and may override the
            // clip.
            if (IsReelContains(1) && audioManager.clip.reelWildSFX.Length > 0)
            {
                reelSfx = audioManager.clip.reelWildSFX[0];
            }
            if (IsReelContains(5))
            {
                // The counter is raised before the check, so the first matching reel uses clip
                // index 0. Each clip array needs an entry for every count that passes. The symbol
                // 3 branch also reads reelScatterSFX.
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 2, ReelPattern.R5_15))
                {
                    reelSfx = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(25))
            {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 2, ReelPattern.R5_15))
                {
                    reelSfx = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (IsReelContains(3))
            {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_12345))
                {
                    reelSfx = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }
            if (reelSfx != null) {
                audioManager.PlaySfx(reelSfx, audioManager.asReels[reelNumber]);
            }
        }
        public override void ResetStats() {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }
        #endregion

        #region private methods
        protected override IEnumerator ReelBounceBack() {
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
            float timer = 0f;
            while (timer < bounceBackTime) {
                // The offset is overSpinDeltaY times one minus the curve value. With
                // overSpinDeltaY 0.2 and a curve value of 0.5, the reel sits 0.1 below its rest
                // position.
                transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - (reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime))), transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // Snaps exactly to rest, because the last frame of the loop may stop short of it.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);
            DelegateThisReelStop();
            if (stopReelParams.isLastReel) {
                Debug.Log("this is the last reel.");
                if (audioManager != null) {
                    // With no win, the BGM fade is delayed two seconds and its tween id is kept.
                    if (spinManager.slotdata.totalWin == 0) {
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2, AudioMixerFadeOutBGM).id;
                    }
                }
                else {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1, 2);
                }
                spinManager.inSpinning = false;

                // Only the last reel clears the shared counters, so they accumulate across all
                // reels of one spin.
                ResetStats();
            }
        }
        #endregion
    }
}
