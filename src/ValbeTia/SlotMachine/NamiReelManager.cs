/*
 * Shows a reel blur while the reels spin and picks each reel's stop sound from static counts built
 * by IsReelContains(5) and IsReelContains(4). The blur gets a random image and is shown in
 * StartReelAnimation. It is hidden on Start, when any reel stops and in ResetStats, which also
 * zeroes the counters.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class NamiReelManager : ReelManagerV2
    {
        public static int scatterCounter = 0;
        public static int jackpotCounter;
        public static int bonusCounter;

        public GameObject reelBlurObject;
        public ReelBlurEffect reelBlur;


        protected override void Start()
        {
            reelBlurObject.SetActive(false);
            base.Start();
        }

        public override void StartReelAnimation(string label = null)
        {
            reelBlur.RandomImage();
            reelBlurObject.SetActive(true);

            base.StartReelAnimation(label);
        }

        public override void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true)
        {
            reelBlurObject.SetActive(false);
            base.StopSpinningReel(reelNumber, isImmediately, isLastReel, playStopReelSfx);
        }

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            var audioClip = audioManager.clip.reelStopSfx[0];
            if (IsReelContains(5))
            {
                jackpotCounter += 1;

                // The jackpot clip index is count - 1 and needs reelNumber <= (count - 1) * 2; a
                // second hit at reel 2 plays clip 1, but at reel 3 it plays the plain clip.
                if (reelNumber <= (jackpotCounter - 1) * 2)
                {
                    audioClip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }

            }

            else if (IsReelContains(4))
            {
                scatterCounter += 1;
                // Reels 0 to 3 pass with any count of 1 or more; reel 4 needs a count of 2.
                if (scatterCounter > reelNumber - 3)
                {

                    audioClip = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }

            audioManager.PlaySfx(audioClip, audioManager.asReels[reelNumber]);
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            reelBlurObject.SetActive(false);

        }
    }
}
