/*
 * Picks and plays the stop sound for each reel and fills the hidden reel positions. Static
 * counters, shared by every instance, tally how many stopped reels held certain symbol ids. The
 * tallies index the clip arrays and keep growing until ResetStats zeroes them.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room2700ReelManager : ReelManagerV3
    {
        public static int scatterCounter = 0;
        public static int jackpotCounter;
        public static int bonusCounter;
        public static int wildCounter;

        /// <summary>
        /// Starts from the plain stop clip. Symbol 5 takes precedence over symbol 3, and symbol
        /// 80161 overrides either.
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip stopSfx = audioManager.clip.reelStopSfx[0];

            // Jackpot and bonus clips are chosen only while no reel is locked.
            if (((Room2700SpinManager)spinManager).GetLockedReelCounter() == 0)
            {
                if (IsReelContains(5))
                {
                    jackpotCounter += 1;

                    if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_234, false))
                    {
                        // The counter was just incremented, so the third reel holding symbol 5
                        // gives index 2.
                        stopSfx = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                    }
                }
                else if (IsReelContains(3))
                {
                    bonusCounter += 1;

                    if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234, false))
                    {
                        stopSfx = audioManager.clip.reelBonusSFX[bonusCounter - 1];
                    }
                }
            }

            if (IsReelContains(80161))
            {
                wildCounter += 1;

                // With an empty wild clip array, the clip chosen earlier is kept.
                if (audioManager.clip.reelWildSFX.Length != 0)
                {
                    stopSfx = audioManager.clip.reelWildSFX[0];
                }
            }
            
            audioManager.PlaySfx(stopSfx, audioManager.asReels[reelNumber], false);
        }

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        protected override void RandomizeNonVisibleIcons()
        {
            // The outer reels keep the base fill, and the inner reels draw from the stacked symbol
            // list.
            if (reelNumber == 0 || reelNumber == 4)
            {
                base.RandomizeNonVisibleIcons();
            }
            else
            {
                int[] symbols = { 101, 102, 103, 104, 105, 106, 107, 201 };

                StackedSymbol(symbols, 3, 4);
            }
        }

    }
}
