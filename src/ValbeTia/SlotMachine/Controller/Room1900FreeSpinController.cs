/*
 * Counts up the free-spin win labels and plays the matching coin sounds for this room.
 * UpdateCoinWin starts the coin sound and two LeanTween value tweens of equal length: one counts
 * the spin-win label from 0 to the spin's totalWin, and the other counts the running total up from
 * store_previousAmount. CancelCoinLoopTween stops both tweens by their stored ids and writes the
 * end figures directly. The counterForCoinCollectedSfx flag is shared between the tween's
 * completion and the cancel path, so whichever one ends the count-up plays the collected clip
 * once.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room1900FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        /// <summary>
        /// Set when a count-up starts the loop on asCoinSfx, and cleared as soon as
        /// coinCollectedSfx has played, so that clip plays at most once per count-up.
        /// </summary>
        bool counterForCoinCollectedSfx = false;

        public AudioClip coinCollectedSfx;

        protected override void UpdateCoinWin()
        {
            // Add here	features since it contains the method used to update coinWin when spinned.
            float loopTime = 0;
            // CoinLoopTime is not overridden in this class, so the inherited duration is used;
            // both tweens take this one value, so the two labels finish together.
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
                    // On the multi-source path the flag is left false, so completion only calls
                    // StopMultiSourceSfx.
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, false);
                }
            }

            // The id is kept so CancelCoinLoopTween can stop this tween. The value runs from 0 to
            // 1 and scales totalWin, e.g. at 0.25 with a win of 8000 the label reads "2,000".
            coinWinTween = LeanTween.value(this.textFreeSpinWin, 0.0f, 1.0f, loopTime).setOnUpdate((float amount) =>
            {
                this.textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = (((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0"));
            }).setOnComplete(() =>
            {
                if (audioManager != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
                        // True only if this count-up started the loop on asCoinSfx and the cancel
                        // path has not already played the clip.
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
                // At 0.25 with store_previousAmount 10000 and a win of 8000, this shows 10000 +
                // 2000 = "12,000".
                this.textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + ((double)modifier * spinManager.slotdata.totalWin)).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                // The final text comes from the freeSpinsTotalCoinsWin field, not from the last
                // tweened value.
                this.textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }).id;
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
                        // A zero win or a cleared flag only stops the coin source, so no collected
                        // clip plays for an empty spin.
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
            }

            // Setting the totalWin directly without LeanTweening it.
            this.textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = (spinManager.slotdata.totalWin.ToString("###,###,###,##0"));
            // These writes replace whatever part-counted values the cancelled tweens left on
            // screen; the total is taken from slotdata.freeSpinsTotalCoinsWin.
            this.textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0"));
        }
    }
}
