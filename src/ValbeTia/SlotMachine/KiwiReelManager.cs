/*
 * Picks a stop sound for each reel. A reel holding a jackpot, free-spin or bonus symbol, checked
 * in that order, increments its static counter, and the special clip replaces the plain stop clip
 * only while that counter keeps pace with reelNumber. The counters are shared by every instance
 * until ResetStats zeroes them.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Component;

namespace ValbeTia.SlotMachine
{
    public class KiwiReelManager : ReelManagerV2
    {
        public static int scatterCounter = 0;
        public static int jackpotCounter;
        public static int bonusCounter;
        [Header("Reel Stop Audio")]
        public AudioClip sfxReelStop;
        public AudioClip[] jackpotIconHitSfx;
        public AudioClip[] bonusIconHitSfx;
        public AudioClip[] freeSpinIconHitSfx;

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip clip = sfxReelStop;
            if (IsReelContains(ECps.CPS_JACKPOT))
            {
                jackpotCounter++;
                // Example: if the counter is 2 when reelNumber is 2, the test fails and the plain
                // stop clip plays.
                if (reelNumber < jackpotCounter)
                    clip = jackpotIconHitSfx[0];
            }

            else if (IsReelContains(ECps.CPS_FREESPIN))
            {
                scatterCounter++;
                // Reel numbers below 3 always qualify. After that the count must exceed reelNumber
                // - 2, so reelNumber 4 needs at least 3.
                if(reelNumber < 3 || scatterCounter > reelNumber - 2)
                    clip = freeSpinIconHitSfx[0];           
            }

            else if (IsReelContains(ECps.CPS_BONUS))
            {
                bonusCounter++;
                if (reelNumber < bonusCounter)
                    clip = bonusIconHitSfx[0];
            }
            SoundManager.PlaySFX(clip);
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
        }
    }
}
