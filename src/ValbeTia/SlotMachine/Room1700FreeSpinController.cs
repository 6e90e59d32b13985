/*
 * Free-spin controller whose coin win counts up over 2 seconds.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room1700FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        /// <summary>
        /// Starts the coin sound on the dedicated coin source if one exists, or else on the multi
        /// source. It then runs two LeanTween value tweens from 0 to 1 over CoinLoopTime that drive
        /// the win texts, and keeps their ids. The coin sound is stopped on the matching source
        /// when the spin-win tween completes.
        /// </summary>
        protected override void UpdateCoinWin()
        {
            float coinLoopTime = 0;

            coinLoopTime = CoinLoopTime();

            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx);                    
                }
                else
                {
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource);
                }
            }
            
            coinWinTween = LeanTween.value(textFreeSpinWin, 0f, 1f, coinLoopTime).setOnUpdate((amount) =>
            {
                // Shows the fraction of this spin's win: with totalWin 1000, an amount of 0.5
                // displays "500".
                textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text =
                    ((double) amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                if (audioManager != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
                        audioManager.StopCoinSourceSfx();
                    }
                    else
                    {
                        audioManager.StopMultiSourceSfx();
                    }

                }

            }).id;
        
            totalCoinWinTween = LeanTween.value(textFreeSpinTotalWin, 0f, 1f, coinLoopTime).setOnUpdate((modifier) =>
            {
                // Counts up from the previous total: with store_previousAmount 2000 and totalWin
                // 1000, halfway displays "2,500".
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + ((double) modifier *
                                                                                       spinManager.slotdata
                                                                                           .totalWin)).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                // When the tween ends, the text is set to freeSpinsTotalCoinsWin, replacing the
                // last interpolated value.
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text =
                    freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }).id;
            
        }

        public override float CoinLoopTime()
        {
            return 2;
        }
    }
}
