/*
 * Handles reel stops for this room. The stop sound for each reel is chosen by the icons on it, and
 * static counters shared by every reel instance count how many reels so far showed icon 5, 25 or
 * 3. The sound scheme helper uses those counts to decide whether to escalate the clip. After the
 * last reel bounces back, the spin flag is cleared and the counters reset. A BGM fade is also
 * scheduled, only for a spin with no win when an audio manager is present.
 */
using System.Collections;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room4900ReelManager : ReelManagerV3
    {
        /// <summary>
        /// Static, so all reels of the machine add to the same counts within one spin. ResetStats
        /// clears them on the last reel.
        /// </summary>
        public static int jackpotCounter;
        public static int bonusCounter = 0;
        public static int scatterCounter = 0;
        public static int wildCounter = 0;

        [SerializeField]
        private int count;

        protected override void Awake()
        {
            base.Awake();
        }

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // The stop clip is the default, replaced by the first reelWildSFX clip when the reel
            // holds icon 61 and that array is not empty.
            AudioClip clipToPlay = audioManager.clip.reelStopSfx[0];

            if (IsReelContains(61) && audioManager.clip.reelWildSFX.Length != 0)
            {
                clipToPlay = audioManager.clip.reelWildSFX[0];
            }

            // The else-if chain means only one counter goes up per reel, with icon 5 taking
            // priority over 25 and 25 over 3. counter-1 indexes the clip array, so the second reel
            // to show icon 5 plays reelJackpotSFX[1] when the scheme check passes.
            if (IsReelContains(5))
            {
                jackpotCounter++;

                if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_135))
                {
                    clipToPlay = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }

            //Scatter Sound
            else if (IsReelContains(25))
            {
                scatterCounter++;
                if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345))
                {
                    clipToPlay = audioManager.clip.reelScatterSFX[scatterCounter-1];
                }
            }

            //Bonus Sound
            else if (IsReelContains(3))
            {
                bonusCounter++;
                if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_135))
                {
                    clipToPlay = audioManager.clip.reelBonusSFX[bonusCounter-1];
                }
            }

            if (clipToPlay != null)
            {
                // Plays on that reel's own audio source, asReels[reelNumber].
                audioManager.PlaySfx(clipToPlay, audioManager.asReels[reelNumber]);
            }
        }

        #region utils

        public override void ResetStats()
        {
            scatterCounter = bonusCounter = jackpotCounter = wildCounter = 0;
        }

        protected override IEnumerator ReelBounceBack()
        {
            // Each frame sets y to the rest position minus overSpinDeltaY times (1 - curve(t/T)).
            // For example, with a 0.2 overshoot and a curve value of 0.5 halfway through, the reel
            // sits 0.1 below rest. The final assignment snaps to the exact rest position before
            // the stop is delegated.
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

            if(stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
                if(audioManager != null)
                {
                    // With an audio manager, BGM fades only after a losing spin, 2 s later, and
                    // the tween id is kept in fadeOutBGMTween. Without one, the SM_AudioManager
                    // fade runs whatever the win.
                    if (spinManager.slotdata.totalWin == 0)
                    {
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2.0f, AudioMixerFadeOutBGM).id;
                    }
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                }

                // Clearing inSpinning and the shared counters happens only on the last reel, so
                // every earlier reel's counts carry into the later reels' sound choices.
                spinManager.inSpinning = false;
                ResetStats();
            }
        }

        #endregion
    }
}
