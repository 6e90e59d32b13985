/*
 * Drives this room's free-spin win counters. UpdateCoinWin starts two LeanTween value tweens of
 * equal length. One counts the current spin win up on textFreeSpinWin, and the other counts the
 * running free-spin total up on textFreeSpinTotalWin, while a coin sound starts. The tweens'
 * completion callbacks and CancelCoinLoopTween share the counterForCoinCollectedSfx flag, so the
 * collected-coin clip follows the coin loop at most once per count-up. CancelCoinLoopTween is the
 * early-exit path: it stops both tweens by the ids kept in coinWinTween and totalCoinWinTween,
 * then writes the final figures directly.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room3300FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        /// <summary>
        /// Armed when the coin loop starts on the dedicated coin source. Whichever runs first,
        /// tween completion or cancellation, consumes it to play coinCollectedSfx and then clears
        /// it.
        /// </summary>
        private bool counterForCoinCollectedSfx = false;

        /// <summary>
        /// Played on asCoinSfx in place of the coin loop when a count-up finishes or is cut short
        /// while the flag is armed.
        /// </summary>
        public AudioClip coinCollectedSfx;

        public override void ShowPanel(bool boolean)
        {
            base.ShowPanel(boolean);
        }

        protected override void UpdateCoinWin()
        {
            float delayedCall = 0f;
            // Both tweens use this one duration so they finish together; here it is the fixed 2
            // seconds returned by CoinLoopTime.
            delayedCall = CoinLoopTime();
            if (audioManager != null)
            {

                // With a dedicated coin source, the loop plays there and the flag is armed.
                // Otherwise the shared multi source is used and the flag stays false, so the loop
                // is simply stopped at the end.
                if (audioManager.asCoinSfx != null)
                {
                    counterForCoinCollectedSfx = true;
                    audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx);
                }
                else
                {
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource);
                }
            }

            // The tween value runs from 0 to 1 and scales totalWin. For example, totalWin 12500 at
            // amount 0.4 shows 5,000, and the format prints 0 rather than an empty string for
            // zero.
            coinWinTween = LeanTween.value(textFreeSpinWin, 0, 1, delayedCall).setOnUpdate((float amount) =>
            {
                textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text =
                ((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                if (audioManager != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
                        // If cancellation already consumed the flag, the coin source is only
                        // stopped.
                        if (counterForCoinCollectedSfx)
                        {
                            audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
                            counterForCoinCollectedSfx = false;
                        }
                        else
                            audioManager.StopCoinSourceSfx();
                    }
                    else
                    {
                        audioManager.StopMultiSourceSfx();
                    }
                }
            }).id;

            // Starts from store_previousAmount and adds the scaled spin win. On completion it
            // snaps to freeSpinsTotalCoinsWin, so the last shown total comes from that field
            // rather than from the interpolated sum.
            totalCoinWinTween = LeanTween.value(textFreeSpinTotalWin, 0, 1, delayedCall).setOnUpdate((float modifier) =>
            {
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text =
                (store_previousAmount + ((double)modifier * spinManager.slotdata.totalWin)).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text =
                freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }).id;
        }

        public override float CoinLoopTime()
        {
            return 2;
        }

        public override void CancelCoinLoopTween()
        {
            LeanTween.cancel(coinWinTween);
            LeanTween.cancel(totalCoinWinTween);
            if (audioManager != null)
            {

                if (audioManager.asCoinSfx != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
                        // On skip, the collected clip plays only if the spin actually won and the
                        // loop flag is still armed; otherwise the coin loop is stopped.
                        if (spinManager.slotdata.totalWin > 0 && counterForCoinCollectedSfx)
                        {
                            audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
                            counterForCoinCollectedSfx = false;
                        }
                        else
                            audioManager.StopCoinSourceSfx();
                    }
                    else
                    {
                        audioManager.StopMultiSourceSfx();
                    }
                }
                else
                {
                    SoundManager.StopSFX();
                }

                // Cancelled tweens never reach their completion callbacks, so the final values are
                // written here. These writes run only when audioManager is set.
                textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text =
                spinManager.slotdata.totalWin.ToString("###,###,###,##0");
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text =
                spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }
        }
    }
}
