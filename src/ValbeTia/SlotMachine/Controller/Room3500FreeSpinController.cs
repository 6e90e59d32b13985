/*
 * Replaces the free-spin coin count-up with a fixed 2-second version and a one-off "collected"
 * sound. UpdateCoinWin starts a looping coin sound and runs two tweens. The first counts the
 * spin's win from 0 to totalWin; the second counts the running free-spin total up from
 * store_previousAmount by the same win. The counterForCoinCollectedSfx flag is set only when the
 * loop plays on the dedicated coin source. Whichever comes first, the win tween's completion or
 * CancelCoinLoopTween, plays the collected sound once and clears the flag. CancelCoinLoopTween
 * also snaps both texts to their final values.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room3500FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        /// <summary>
        /// True only between starting the coin loop on asCoinSfx and the first place that swaps it
        /// for the collected sound, so that sound plays at most once per count.
        /// </summary>
        private bool counterForCoinCollectedSfx;
        public AudioClip coinCollectedSfx;

        protected override void UpdateCoinWin()
        {
            float loopTime = 0f;
            loopTime = CoinLoopTime();

            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    counterForCoinCollectedSfx = true;
                    // Loops on the dedicated coin source; the completion or cancel later replaces
                    // it with the collected clip.
                    audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                }
                else
                {
                    // Without a dedicated coin source, the coin clip goes to the shared multi
                    // source and the flag stays false.
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource);
                }
            }

            coinWinTween = LeanTween.value(textFreeSpinWin, 0f, 1f, loopTime).setOnUpdate((float amount) =>
                 {
                     // Shows the fraction of this spin's win, e.g. totalWin 800 at amount 0.5
                     // shows "400".
                     textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = ((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
                 }).setOnComplete(() =>
                 {
                     if(audioManager != null) {
                        if (audioManager.asCoinSfx != null)
                        {
                            if (counterForCoinCollectedSfx)
                            {
                                audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
                                counterForCoinCollectedSfx = false;
                            }
                            else
                            {
                                // When the flag is already cleared, the loop is simply stopped.
                                audioManager.StopCoinSourceSfx();
                            }
                        }
                        else
                        {
                            audioManager.StopMultiSourceSfx();
                        }
                     }
                 }).id;

            totalCoinWinTween = LeanTween.value(textFreeSpinTotalWin, 0f, 1f, loopTime).setOnUpdate((float modifier) =>
            {
                // Adds the growing share of this spin's win to the total from before the spin,
                // e.g. 1,000 + 0.5 × 800 shows "1,400".
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + (modifier * (double)spinManager.slotdata.totalWin)).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                // Ends on freeSpinsTotalCoinsWin itself, so a rounding difference in the tweened
                // sum does not stay on screen.
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }).id;

        }

        /// <summary>
        /// Every count-up in this room takes 2 seconds, whatever the win size.
        /// </summary>
        public override float CoinLoopTime()
        {
            return 2.0F;
        }

        /// <summary>
        /// Stops both count tweens early, settles the coin sound, fades the win music and writes
        /// the final figures.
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
                        // The collected sound plays only when the spin actually won something and
                        // the loop was started; otherwise the coin source is stopped.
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
                    // With no dedicated coin source, all sound effects are stopped through
                    // SoundManager.
                    SoundManager.StopSFX();
                }

                WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
                // Both texts are snapped to their final values here, inside the audio-manager
                // check.
                textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = (spinManager.slotdata.totalWin).ToString("###,###,###,##0");
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }
        }
    }
}
