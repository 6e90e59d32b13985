/*
 * Free-spin controller that counts the current spin's win and the running total up over a fixed 2
 * s, plays coin sounds, and on cancel jumps both texts to their final values. It also swaps button
 * and panel sprites for CN versus all other locales, and allows instant stop only in the _STAY
 * sub-feature. counterForCoinCollectedSfx links UnityCoinWin and CancelCoinLoopTween. It is set
 * when the looping coin sound starts in free-spin mode, and the next completion or cancel plays
 * coinCollectedSfx once and clears it.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using Random = UnityEngine.Random;

namespace ValbeTia.SlotMachine.Controller
{
    public class FreeSpinControllerV4 : SM_FreeSpinControllerManagerV3
    {
        protected bool counterForCoinCollectedSfx;
        public AudioClip coinCollectedSfx;
        /// <summary>
        /// When true, StopSpinInstantly returns without stopping anything.
        /// </summary>
        public bool disableInstantStop;

        public tk2dUIItem spinBtn1;
        public GameObject SpinBtnText;
        public GameObject SpinBtnText1;
        public GameObject StopBtnText;
        /// <summary>
        /// Base sprite name for the second spin text. The CN branch appends "_CN".
        /// </summary>
        string spinTxt = "SpinBtn_text";


        private LocaleCode currentLanguage;

        protected override void UpdateCoinWin()
        {

            float coinLoopTime = 0;
            // CoinLoopTime is fixed at 2 s in this class.
            coinLoopTime = (this.CoinLoopTime());

            #region PlaySfx
            // With a dedicated coin source, the looping coin sound plays only in free-spin mode.
            // Without one, a one-shot coin sound plays on the multi source.
            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    if (spinManager.enterFreeSpinMode)
                    {
                        counterForCoinCollectedSfx = true;
                        audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);


                    }
                }
                else
                {
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, false);
                }
            }
            #endregion

            // Tweens a 0 to 1 fraction and multiplies it by totalWin. For example, with totalWin
            // 5000 the text shows "2,500" halfway through.
            coinWinTween = LeanTween.value(textFreeSpinWin, 0, 1, coinLoopTime)
                .setOnUpdate((amount) =>
                {
                    textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = ((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
                })
                .setOnComplete(() =>
                {

                    if (audioManager != null)
                    {
                        if (audioManager.asCoinSfx != null)
                        {
                            // On completion, a pending loop in free-spin mode ends with the
                            // collected sound. Otherwise, the coin source is stopped, but only
                            // while still in free-spin mode.
                            if (counterForCoinCollectedSfx && spinManager.enterFreeSpinMode)
                            {
                                if (spinManager.enterFreeSpinMode)
                                {
                                    audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
                                    counterForCoinCollectedSfx = false;
                                }

                            }
                            else
                            {
                                if (spinManager.enterFreeSpinMode)
                                {
                                    audioManager.StopCoinSourceSfx();
                                }
                            }


                        }
                        else
                        {
                            audioManager.StopMultiSourceSfx();
                        }
                    }
                }).id;

            // The total counts up from store_previousAmount by the same fraction of totalWin. For
            // example, with 10000 previous and 5000 won, it shows 12,500 halfway. On completion
            // the text is set to freeSpinsTotalCoinsWin.
            totalCoinWinTween = LeanTween.value(textFreeSpinTotalWin, 0, 1, coinLoopTime)
                .setOnUpdate((modifier) =>
                {
                    textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + ((double)modifier * spinManager.slotdata.totalWin)).ToString("###,###,###,##0");
                })
                .setOnComplete(() =>
                {
                    textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (freeSpinsTotalCoinsWin).ToString("###,###,###,##0");
                }).id;
        }



        /// <summary>
        /// Stops both count tweens and settles the coin sound. The collected sound plays only if
        /// there was a win and a loop was pending; otherwise the sound stops. The method then fades
        /// win BGM where the machine uses it and writes the final win and slotdata total straight
        /// into the texts.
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
                    // Without a dedicated coin source, all SFX are stopped through SoundManager.
                    SoundManager.StopSFX();
                }


                // Relies on audioManager being a WinBgmGameAudioManager whenever IsWinBgm() is
                // true. Otherwise the as-cast yields null.
                if (currentSlotMachine.IsWinBgm())
                {
                    (audioManager as WinBgmGameAudioManager).WinBgmFadeInOut(false);
                }
            }

            textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = (spinManager.slotdata.totalWin).ToString("###,###,###,##0");
            textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (spinManager.slotdata.freeSpinsTotalCoinsWin).ToString("###,###,###,##0");

        }

        public override float CoinLoopTime()
        {
            return 2f;
        }

        /// <summary>
        /// The CN and other-locale branches differ only in which panel sprite array they use and in
        /// the "_CN" suffix. The spin and stop button sprites are the same in both. Each language
        /// array needs an entry for every freeSpinPanelObject and at least 7 entries, since indices
        /// 5 and 6 hold the spin and stop texts. The base handler runs last.
        /// </summary>
        public override void ChangeLanguage(LanguageData data)
        {
            if (data.localeCode == ValbeTia.Utils.LocaleCode.CN)
            {
                if (spinBtn != null)
                {
                    spinBtn.transform.GetComponent<tk2dSprite>().SetSprite("SpinBtn");
                }

                for (int i = 0, x = freeSpinPanelObject.Length; i < x; i++)
                {
                    freeSpinPanelObject[i].SetSprite(freeSpinPanelLangCN[i]);
                }

                if (stopSpin != null)
                {
                    // stopSpin must have a child named StopButton.
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite("StopBtn");
                }

                if (SpinBtnText != null)
                {
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[5]);
                }

                if (SpinBtnText1 != null)
                {
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite(spinTxt + "_CN");
                }


                if (StopBtnText != null)
                {
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[6]);
                }
                

            }

            else
            {
                if (spinBtn != null)
                {
                    spinBtn.transform.GetComponent<tk2dSprite>().SetSprite("SpinBtn");
                }

                for (int i = 0, x = freeSpinPanelObject.Length; i < x; i++)
                {
                    freeSpinPanelObject[i].SetSprite(freeSpinPanelLangEN[i]);
                }

                if (stopSpin != null)
                {
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite("StopBtn");
                }

                if (SpinBtnText != null)
                {
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[5]);
                }

                if (SpinBtnText1 != null)
                {
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite(spinTxt);
                }

                if (StopBtnText != null)
                {
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[6]);
                }

            }

            base.ChangeLanguage(data);
        }

        /// <summary>
        /// Instant stop proceeds only when disableInstantStop is false and the sub-feature type is
        /// _STAY. The cast assumes spinManager is a ReelSpinManagerV3.
        /// </summary>
        protected override void StopSpinInstantly()
        {
            if (disableInstantStop)
            {
                return;
            }

            if (((ReelSpinManagerV3)spinManager).GetSubFeatureType() != SMConstants.FEATURES_SUB_TYPE._STAY)
            {
                return;
            }

            base.StopSpinInstantly();
        }
    }
}
