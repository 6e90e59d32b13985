/*
 * Controls one reel of this room. A blur object shows only while the reel spins. Each reel stop
 * picks a sound that rises with the count of reels holding a special icon. A bounce-back coroutine
 * eases the reel to its rest position. The four counters are static, so every reel in the room
 * adds to the same totals. The last reel's bounce-back calls ResetStats to clear them before the
 * next spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
using static ValbeTia.SlotMachine.Sound.GameAudioManager;

namespace ValbeTia.SlotMachine
{
    public class Room5800ReelManager : ReelManagerV3
    {

        public GameObject reelBlurObject;
        /// <summary>
        /// Static fields are shared by every instance, so the counts cover all the reels.
        /// ResetStats is the only shown place that sets them back to 0.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;


        protected override void Start()
        {
            reelBlurObject.SetActive(false);

            base.Start();
        }

        public override void StartReelAnimation(string label = null)
        {
            reelBlurObject.SetActive(true);
            base.StartReelAnimation(label);
        }

        public override void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true)
        {
            reelBlurObject.SetActive(false);
            base.StopSpinningReel(reelNumber, isImmediately, isLastReel, playStopReelSfx);
        }

        /// <summary>
        /// Starts with the plain stop clip. A reel holding icon 5 raises jackpotCounter; the first
        /// such reel picks clip index 0, the second index 1, and so on, but only if
        /// CheckCanPlaySoundScheme allows it for this reel. Because of the else-if, a reel holding
        /// both icons 5 and 3 counts only toward the jackpot.
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip audioClip = audioManager.clip.reelStopSfx[0];

            if(IsReelContains(5))
            {
                jackpotCounter += 1;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_135))
                {
                    audioClip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(3))
            {
                bonusCounter += 1;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234))
                {
                    audioClip = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }

            if (audioClip != null)
            {
                audioManager.PlaySfx(audioClip, audioManager.asReels[reelNumber]);
            }

        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;

            reelBlurObject.SetActive(false);

        }

        /// <summary>
        /// Moves y from originalReelsPosition - overSpinDeltaY toward rest, following the curve: a
        /// curve value of 0 leaves the full overshoot and 1 reaches rest. After the loop it snaps
        /// exactly to rest, because the timer steps can end short of the curve's end.
        /// </summary>
        protected override IEnumerator ReelBounceBack()
        {
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
            float timer = 0f;
            while (timer < bounceBackTime)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1f - bounceBackCurve.Evaluate(timer / bounceBackTime)), transform.localPosition.z);
                timer += Time.deltaTime;

                yield return new WaitForEndOfFrame();
            }
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);
            DelegateThisReelStop();
            // Only the last reel ends the spin. With no win, the BGM fade-out is scheduled 2 s
            // later. It then clears inSpinning and resets the shared counters.
            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");

                if (audioManager != null)
                {
                    if (spinManager.slotdata.totalWin == 0)
                    {
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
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
