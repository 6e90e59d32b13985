/*
 * Picks each reel's stop sound from how many jackpot or scatter reels have landed so far, using
 * static counters shared by all instances until ResetStats clears them.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class LemonReelManager : ReelManagerV2
    {
        public static int scatterCounter = 0;
        public static int bonusCounter = 0;
        public static int jackpotCounter = 0;

        /// <summary>
        /// A reel holding icon 5 counts as jackpot and is never counted as scatter; the second
        /// jackpot reel gets the special sound only at reel 2 or earlier, since 2 ≤ (2−1)×2, and
        /// the second scatter reel at reel 3 does because 2 &gt; 1.
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip scatterSfx = audioManager.clip.reelStopSfx[0];

            // JP SCHEME //
            if (IsReelContains(5))
            {
                jackpotCounter++;
                if (reelNumber <= (jackpotCounter - 1) * 2)
                {
                    scatterSfx = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            // FS SCHEME //
            else if (IsReelContains(2))
            {
                scatterCounter++;
                if (reelNumber < 3 || scatterCounter > (reelNumber - 2))
                {
                    scatterSfx = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }

            audioManager.PlaySfx(scatterSfx, audioManager.asReels[reelNumber]);
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
        }
    }
}
