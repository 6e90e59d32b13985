/*
 * Adds this room's reel stop sounds and sticky symbol handling on top of ReelManagerV3. The
 * counters are static, so every instance shares them, and the jackpot and bonus counts build up
 * across reels until ResetStats zeroes them. When a reel stops, the sticky overlay is hidden for
 * each of its rows. When icons load from the queue, a PW1 outside reel 2 is shown as W1 unless a
 * sticky symbol is already showing at that spot. stickySymbol is found in Start, so these calls
 * depend on Start having run.
 */
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room2900ReelManager : ReelManagerV3
    {

        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;
        public static int scatterCounter = 0;

        private Room2900StickySymbol stickySymbol;

        protected override void Start()
        {
            base.Start();

            stickySymbol = FindObjectOfType<Room2900StickySymbol>();
        }

        /// <summary>
        /// Plaies the reel stop sound scheme.
        /// </summary>
        /// <param name="reelNumber">Reel number.</param>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            AudioClip clip = audioManager.clip.reelStopSfx[0];

            // On an immediate stop only reel 2 keeps the default clip. Other reels drop it and can
            // only make a sound if a jackpot or bonus clip is chosen below.
            if (stopReelParams.isImmediately && reelNumber != 2)
            {
                clip = null;
            }

            // Swaps the scheme numbers of reels 2 and 4, so reel 2 uses scheme 4 and reel 4 uses
            // scheme 2; other reels keep their own number.
            int soundScheme = reelNumber == 2 ? 4 : reelNumber == 4 ? 2 : reelNumber;

            if (IsReelContains(SlotSymbol.S1))
            {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(soundScheme, jackpotCounter, 3, ReelPattern.R5_135))
                {
                    // counter - 1 indexes the clip, so the first reel counted with S1 uses element
                    // 0.
                    clip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(SlotSymbol.H1))
            {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(soundScheme, bonusCounter, 3, ReelPattern.R5_135))
                {
                    clip = audioManager.clip.reelBonusSFX[bonusCounter - 1];
                }
            }

            audioManager.PlaySfx(clip, audioManager.asReels[reelNumber]);
        }

        /// <summary>
        /// Completes the spinning.
        /// </summary>
        protected override void ReelCompleteSpinning()
        {
            base.ReelCompleteSpinning();
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                stickySymbol.ShowSymbol(reelNumber, i, false);
            }
        }


        /// <summary>
        /// Sets all icons from the queue.
        /// </summary>
        /// <param name="reelStartingIndex">Reel starting index.</param>
        protected override void SetAllIconsFromTheQueue(int reelStartingIndex)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                // The queue is read back to front: with 3 rows, row 0 takes index 2 and row 2
                // takes index 0.
                int icon = queueIconResult[currentSlotMachine.Rows() - 1 - i];
                if (reelNumber != 2 && icon == (int)VirtualSymbol.PW1 && !stickySymbol.isShow(reelNumber, i))
                {
                    SetIconOnRow(reelStartingIndex + i, SlotSymbol.W1);
                }
                else
                {
                    SetIconOnRow(reelStartingIndex + i, icon);
                }
            }
        }

        /// <summary>
        /// Resets the stats.
        /// </summary>
        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }
    }
}
