/*
 * Picks the sound for each reel stop from counts that IsReelContains(5) and IsReelContains(2)
 * build up in static fields; the counts keep growing until ResetStats zeroes them.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class MachoReelManager : ReelManagerV2
    {
        [Header("Reel Stop Audio")]
        public AudioClip sfxReelStop;
        public AudioClip[] jackpotIconHitSfx;
        public AudioClip[] bonusIconHitSfx;
        public AudioClip[] freeSpinIconHitSfx;

        /// <summary>
        /// These are static, so every MachoReelManager instance shares the counts.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter;
        public static int bonusCounter;
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            var audioClip = audioManager.clip.reelStopSfx[0];

            // IsReelContains(5) wins over the scatter check, and the jackpot clip plays while
            // reelNumber < count. With reels 0 and 1 both matching, the counts are 1 and 2; if
            // reel 0 did not match, reel 1 gets count 1 and the plain clip.
            if (IsReelContains(5))
            {
                jackpotCounter += 1;

                if (reelNumber < jackpotCounter)
                {
                    audioClip = audioManager.clip.reelJackpotSFX[0];
                }
            }

            else if (IsReelContains(2))
            {
                scatterCounter += 1;
                Debug.Log("Scatter Counter : " + scatterCounter);

                // The scatter clip index is count - 1, so reelScatterSFX needs that many entries;
                // reel 3 with count 2 passes (2 > 1), but reel 4 with count 2 does not.
                if (reelNumber < 3 || (scatterCounter > reelNumber - 2))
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
        }
    }
}
