/*
 * Counts up the free-spin win labels over a fixed two-second loop and plays the coin sounds for
 * this room. UpdateCoinWin starts the coin sound and two LeanTween value tweens of equal length.
 * One tween counts the spin win from zero, and the other adds the growing win to
 * store_previousAmount. CancelCoinLoopTween cancels both tweens by their stored ids, settles the
 * sound and writes the final figures. The counterForCoinCollectedSfx flag, set when the loop
 * starts on asCoinSfx, lets either the tween's completion or the cancel path play the collected
 * clip once.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room2300FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        /// <summary>
        /// Cleared right after coinCollectedSfx plays, so a later completion or cancel in the same
        /// count-up only stops the coin source.
        /// </summary>
        bool counterForCoinCollectedSfx = false;

        public AudioClip coinCollectedSfx;

        protected override void UpdateCoinWin()
        {
            // Add here	features since it contains the method used to update coinWin when spinned.
            float loopTime = 0;
            // Resolves to the override below, so both tweens last 2 seconds whatever the bet.
            loopTime = CoinLoopTime();

            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    counterForCoinCollectedSfx = true;
                    audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                }
                else
                {
                    // On the multi-source path the flag stays false; completion then calls
                    // StopMultiSourceSfx.
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, false);
                }
            }

            // The value goes from 0 to 1 over loopTime and multiplies totalWin; at 0.75 of a 1200
            // win the label reads "900".
            coinWinTween = LeanTween.value(this.textFreeSpinWin, 0.0f, 1.0f, loopTime).setOnUpdate((float amount) =>
            {
                this.textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = (((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0"));
            }).setOnComplete(() =>
            {
                if (audioManager != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
                        // The collected clip is played only if this count-up set the flag and
                        // cancel has not used it first.
                        if (counterForCoinCollectedSfx)
                        {
                            audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
                            counterForCoinCollectedSfx = false;
                        }
                        else
                        {
                            audioManager.StopCoinSourceSfx();
                        }
                    }
                    else
                    {
                        audioManager.StopMultiSourceSfx();
                    }
                }
            }).id;
            totalCoinWinTween = LeanTween.value(this.textFreeSpinTotalWin, 0.0f, 1.0f, loopTime).setOnUpdate((float modifier) =>
            {
                // At 0.75 with 3000 stored and a win of 1200, this shows "3,900".
                this.textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + ((double)modifier * spinManager.slotdata.totalWin)).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                // The final text comes from the freeSpinsTotalCoinsWin field, not from the last
                // tweened value.
                this.textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }).id;
        }

        /// <summary>
        /// The return value is a LeanTween duration in seconds; it is fixed at 2 instead of being
        /// derived from the bet.
        /// </summary>
        public override float CoinLoopTime()
        {
            // You can overridethis and return the amount of time you want the coin loop to last instead of the BetAmount being used 
            float loopTime = 2;
            return loopTime;
        }

        public override void CancelCoinLoopTween()
        {
            // This is use for setting Total Amount Win if you cancel the Coloop.

            // Cancelling the LeanTween
            LeanTween.cancel(coinWinTween);
            LeanTween.cancel(totalCoinWinTween);

            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
                        // Plays the collected clip only for a positive win that still has the flag
                        // set; otherwise it just stops the coin source.
                        if (spinManager.slotdata.totalWin > 0 && counterForCoinCollectedSfx)
                        {
                            audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
                            counterForCoinCollectedSfx = false;
                        }
                        else
                        {
                            audioManager.StopCoinSourceSfx();
                        }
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

                // Setting the totalWin directly without LeanTweening it.
                this.textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = (spinManager.slotdata.totalWin.ToString("###,###,###,##0"));
                // These direct writes sit inside the audioManager check, so they run only when an
                // audio manager is present; they replace any part-counted values left by the
                // cancelled tweens.
                this.textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0"));
            }
        }
    }
}
