/*
 * Counts the free-spin win and the running total up from zero over a fixed time and plays coin
 * sounds while counting. counterForCoinCollectedSfx marks that the coin loop started on the
 * dedicated coin source. Whichever comes first, tween completion or CancelCoinLoopTween, then
 * plays the collected sound once and clears the flag. Cancelling stops both tweens by id and
 * writes the final amounts directly.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room2500FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        bool counterForCoinCollectedSfx = false;
        public AudioClip coinCollectedSfx;

        protected override void UpdateCoinWin()
        {
            float loopTime = 0;
            loopTime = CoinLoopTime();
            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    counterForCoinCollectedSfx = true;
                    audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx);
                }
                else
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource);
            }
            // The tween runs from 0 to 1 and scales totalWin, so 5000 at 0.5 shows 2,500. The
            // format adds thousands separators and always shows at least one digit, so zero reads
            // "0".
            coinWinTween = LeanTween.value(textFreeSpinWin, 0, 1, loopTime).setOnUpdate((float amount) =>
            {
                textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = (amount * (double)spinManager.slotdata.totalWin).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                if (audioManager != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
                        if(counterForCoinCollectedSfx)
                        {
                            audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
                            counterForCoinCollectedSfx = false;
                        }
                        else
                            audioManager.StopCoinSourceSfx();
                    }
                    else
                        audioManager.StopMultiSourceSfx();
                }
            }).id;

            // Adds the scaled win to store_previousAmount, then on completion snaps to
            // freeSpinsTotalCoinsWin so the final text equals the stored total.
            totalCoinWinTween = LeanTween.value(textFreeSpinTotalWin, 0, 1, loopTime).setOnUpdate((float modifier) =>
            {
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + (modifier * (double)spinManager.slotdata.totalWin)).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }).id;
        }

        /// <summary>
        /// Both branches return 2 seconds, so the count lasts the same in free-spin bonus and in
        /// normal play.
        /// </summary>
        public override float CoinLoopTime()
        {
            if (spinManager.inFreespinBonus)
            {
                return 2f;
            }
            else
            {
                return 2f;
            }
        }

        /// <summary>
        /// The collected sound plays only if there was a win and the coin loop is still flagged;
        /// otherwise the coin source is stopped. With no coin source, SoundManager.StopSFX is
        /// called instead.
        /// </summary>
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
                        if (spinManager.slotdata.totalWin > 0 && counterForCoinCollectedSfx)
                        {
                            audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
                            counterForCoinCollectedSfx = false;
                        }
                        else
                            audioManager.StopCoinSourceSfx();
                    }
                    else
                        audioManager.StopMultiSourceSfx();
                }
                else
                    SoundManager.StopSFX();
            }

            textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.totalWin.ToString("###,###,###,##0");
            textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
        }
    }
}
