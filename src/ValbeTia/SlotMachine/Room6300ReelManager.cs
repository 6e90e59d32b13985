/*
 * Chooses each reel's stop sound from the symbols on that reel and eases the reel back into place
 * after it stops. Static counters count how many stopped reels so far showed symbols 5, 2 or 3;
 * that count picks the clip, and every reel manager instance shares it. When the last reel
 * finishes its bounce, the spin is marked finished, the background music fades if nothing was won,
 * and the counters are cleared.
 */
using UnityEngine;
using System.Collections;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room6300ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Static, so all instances share these counts; each reel that stops showing the symbol
        /// adds one, and ResetStats clears them after the last reel.
        /// </summary>
        public static int scatterCounter = 0;

        public static int jackpotCounter;
        public static int bonusCounter;
        public static int wildCounter;

        /// <summary>
        /// Later checks override earlier ones: the default stop clip, then the wild clip if the
        /// reel holds icon 1, then symbol 5, else 2, else 3. For the jackpot case, the third such
        /// reel uses reelJackpotSFX[2]. Symbol 3 also takes its clip from reelScatterSFX.
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip clipToPlay = audioManager.clip.reelStopSfx[reelNumber];

            if (IsReelContains(1) && audioManager.clip.reelWildSFX.Length != 0)
            {
                clipToPlay = audioManager.clip.reelWildSFX[reelNumber];
            }

            if (IsReelContains(5))
            {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_135))
                {
                    clipToPlay = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(2))
            {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345))
                {
                    clipToPlay = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }
            else if (IsReelContains(3))
            {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_12345))
                {
                    clipToPlay = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }

            // final check
            if (clipToPlay != null)
            {
                audioManager.PlaySfx(clipToPlay, audioManager.asReels[reelNumber]);
            }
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
            float bounceBackTime = (stopReelParams.isImmediately) ? bounceBackTime_Immediate : bounceBackTime_Auto;

            float timer = 0;
            while (timer < bounceBackTime)
            {
                // Offset is overSpinDeltaY × (1 − curve(t)): with a delta of 20 and a curve value
                // of 0.5, the reel sits 10 below its original y.
                transform.localPosition = new Vector3(transform.localPosition.x,
                    originalReelsPosition - (reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime))),
                    transform.localPosition.z);

                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // Snaps to the exact resting height, since the loop can end before the curve reaches
            // its end value.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

            // Lastly this function is called
            DelegateThisReelStop();

            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");

                if (audioManager != null)
                {
                    // Fades the background music after a 2-second delay, and only when the spin
                    // paid nothing.
                    if (spinManager.slotdata.totalWin == 0)
                    {
                        fadeOutBGMTween = LeanTween
                        .delayedCall(gameObject, 2, AudioMixerFadeOutBGM).id;
                    }
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                }

                spinManager.inSpinning = false;
                ResetStats();
            }
        }
    }
}
