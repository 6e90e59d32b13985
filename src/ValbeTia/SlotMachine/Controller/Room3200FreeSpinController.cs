/*
 * Animates the free-spin win counters over a fixed coin-loop time while a coin sound plays.
 * textFreeSpinWin counts up from 0 to the spin's totalWin, and textFreeSpinTotalWin counts up from
 * store_previousAmount by the same amount. counterForCoinCollectedSfx is set only when the
 * dedicated coin source is used. Whichever finishes first, tween completion or
 * CancelCoinLoopTween, plays coinCollectedSfx once and clears the flag, and any later call only
 * stops the coin source. CancelCoinLoopTween cancels both stored tween ids and writes the final
 * figures directly.
 */
using UnityEngine;


namespace ValbeTia.SlotMachine.Controller
{
    public class Room3200FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        private bool counterForCoinCollectedSfx;
        public AudioClip coinCollectedSfx;


        protected override void UpdateCoinWin()
        {
            float delay = 0f;
            // CoinLoopTime returns 2 here, so both counter tweens run for two seconds.
            delay = CoinLoopTime();
            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    // Marks that the coin-source loop started, so one completion path can later
                    // play the collected clip in its place.
                    this.counterForCoinCollectedSfx = true;
                    this.audioManager.PlayCoinSfx(this.audioManager.clip.coinSfx, this.audioManager.asCoinSfx, true);
                }
                else
                {
                    this.audioManager.PlayMultiSfx(this.audioManager.clip.coinSfx, this.audioManager.asMultiSource);
                }
            }
            coinWinTween = LeanTween.value(textFreeSpinWin, 0f, 1f, delay)
                .setOnUpdate((float amount) =>
                {
                    // The tween value 0..1 scales totalWin; with totalWin 5000 and amount 0.5 the
                    // text shows "2,500". The format groups thousands and still prints "0" for
                    // zero.
                    textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = ((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
                }).setOnComplete(() =>
                {
                    if (audioManager != null)
                    {
                        if (audioManager.asCoinSfx != null)
                        {
                            // The flag is cleared after the first collected clip, so a cancel that
                            // follows completion only stops the source.
                            if (counterForCoinCollectedSfx)
                            {
                                audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx);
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
                })
                .id;

            totalCoinWinTween = LeanTween.value(textFreeSpinTotalWin, 0f, 1f, delay).setOnUpdate((float modifier) =>
            {
                // The counter is offset by the previous running total: with store_previousAmount
                // 10000, totalWin 5000 and modifier 0.5 it shows "12,500".
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + ((double)modifier * spinManager.slotdata.totalWin)).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                // On completion the text jumps to freeSpinsTotalCoinsWin rather than keeping the
                // interpolated end value.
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
            // Cancels the two tween ids stored by UpdateCoinWin, so neither completion callback
            // runs after this.
            LeanTween.cancel(coinWinTween);
            LeanTween.cancel(totalCoinWinTween);
            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
                        // The collected clip plays only if something was won and the coin loop is
                        // still flagged as running; otherwise the coin source is just stopped.
                        if (spinManager.slotdata.totalWin > 0 && counterForCoinCollectedSfx)
                        {
                            audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx);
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

                // The final win and total texts are written only inside the audioManager null
                // check, so without an audio manager the counters keep whatever value the
                // cancelled tweens reached.
                textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text =
                    spinManager.slotdata.totalWin.ToString("###,###,###,##0");
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text =
                    spinManager.slotdata.freeSpinsTotalCoinsWin.ToString(
                        "###,###,###,##0");
            }
        }

    }
}
