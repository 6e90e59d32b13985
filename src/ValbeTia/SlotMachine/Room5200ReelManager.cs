/*
 * Chooses each reel's stop sound from the symbols it holds and animates the reel settling after it
 * stops. The symbol counters are static, so every reel instance shares them. Each counter tallies
 * how many stopped reels so far held its symbol and selects an escalating clip, and the last reel
 * to settle resets all of them for the next spin.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine {
    public class Room5200ReelManager : ReelManagerV3 {
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        //reels stop playing sfx

        public override void PlayReelStopSoundScheme(int reelNumber) { 

            AudioClip curReelStop = audioManager.clip.reelStopSfx[0]; //initial with regular reel stop
            // A wild only swaps the base clip; a jackpot, scatter or bonus clip chosen below
            // replaces it.
            if(IsReelContains(1) && audioManager.clip.reelWildSFX.Length >0) {
                curReelStop=audioManager.clip.reelWildSFX[0];
            }
            // The else-if chain gives jackpot precedence over scatter and scatter over bonus, and
            // only the chosen symbol's counter increments. The counter picks the clip, so the
            // second reel holding a jackpot gets reelJackpotSFX[1].
            if (IsReelContains(5)) {//contain jackpot
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 2, ReelPattern.R5_15)) { 
                    curReelStop = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            } else if (IsReelContains(25)) { //Scatter
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345)) { 
                    curReelStop = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }else if (IsReelContains(3)) { //Bonus
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234)) { 
                    // Bonus reels draw from the scatter clip array, indexed by the bonus count.
                    curReelStop = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }


            if (curReelStop != null) {
                audioManager.PlaySfx(curReelStop, audioManager.asReels[reelNumber]);
            }
        }

        public override void ResetStats() {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        protected override IEnumerator ReelBounceBack() {
            float bounceBackTime = stopReelParams.isImmediately ? this.bounceBackTime_Immediate : this.bounceBackTime_Auto;
            float timer = 0;
            while (timer < bounceBackTime) {
                // Each frame the reel sits overSpinDeltaY × (1 − curve value) below its rest
                // height. With a delta of 20 and a curve value of 0.75 it is 5 units low, and it
                // reaches rest as the curve reaches 1.
                transform.localPosition =
                    new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime)), transform.localPosition.z);

                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // Snaps to the exact rest position, since the loop ends on whichever frame first
            // reaches the full time.
            transform.localPosition = 
                new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

            DelegateThisReelStop();

            if (stopReelParams.isLastReel) {
                Debug.Log("this is the last reel.");
                //fade out bgm           
                if (audioManager != null) {
                    // The BGM fade is scheduled two seconds out only for spins with no win;
                    // without an audio manager, the shared SM_AudioManager fades instead.
                    if (spinManager.slotdata.totalWin == 0) {
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                    }
                }
                else {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1, 2);
                }
                spinManager.inSpinning = false;

                // Clearing the static counters here readies the stop-sound scheme for the next
                // spin.
                ResetStats();
            }

        }
    }
}
