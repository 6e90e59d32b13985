/*
 * Runs this room's free-spin win count-up and swaps its button sprites by locale. OnEnable and
 * OnDisable subscribe and unsubscribe named handlers on the free-spin, spin and stop buttons. Each
 * handler forwards a pressed or released flag to StartButtonDown, SpinButtonDown or StopButtonUp,
 * which choose an EN or CN sprite name. ChangeLanguage stores the locale that those methods and
 * StopSpinInstantly read. UpdateCoinWin and CancelCoinLoopTween share a two-second tween pair and
 * the counterForCoinCollectedSfx flag, so the collected clip plays once, either when the count-up
 * completes or when it is cancelled.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room2200FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        /// <summary>
        /// Set when the coin loop starts on asCoinSfx and cleared right after coinCollectedSfx
        /// plays, which limits that clip to one play per count-up.
        /// </summary>
        bool counterForCoinCollectedSfx = false;

        public AudioClip coinCollectedSfx;

        /// <summary>
        /// Written only by ChangeLanguage; until that runs it holds the enum's default, and any
        /// locale other than EN or CN leaves every sprite unchanged.
        /// </summary>
        LocaleCode currentLanguage;

        protected override void OnEnable()
        {
            if (stopSpin != null)
            {
                // The stop button's release restores its normal sprite; StopSpinInstantly sets the
                // pressed sprite.
                stopSpin.transform.Find("StopButton").GetComponent<tk2dUIItem>().OnUp += StopButtonUp;
            }
            slotMachineFreeSpinButton.OnDown += StartButtonPressed;
            slotMachineFreeSpinButton.OnUp += StartButtonReleased;
            spinBtn.OnDown += SpinButtonPressed;
            spinBtn.OnUp += SpinButtonReleased;
            // The handlers are attached before the base enable logic runs.
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            if (stopSpin != null)
            {
                // A missing stopSpin is skipped here, matching the check in OnEnable.
                stopSpin.transform.Find("StopButton").GetComponent<tk2dUIItem>().OnUp -= StopButtonUp;
            }
            // The same named handlers added in OnEnable are removed here.
            slotMachineFreeSpinButton.OnDown -= StartButtonPressed;
            slotMachineFreeSpinButton.OnUp -= StartButtonReleased;
            spinBtn.OnDown -= SpinButtonPressed;
            spinBtn.OnUp -= SpinButtonReleased;
            base.OnDisable();
        }

        /// <summary>
        /// Each of these four wrappers passes true for press and false for release, so one method
        /// covers both states of a button.
        /// </summary>
        private void StartButtonPressed()
        {
            StartButtonDown(true);
        }

        private void StartButtonReleased()
        {
            StartButtonDown(false);
        }

        private void SpinButtonPressed()
        {
            SpinButtonDown(true);
        }

        private void SpinButtonReleased()
        {
            SpinButtonDown(false);
        }

        protected override void UpdateCoinWin()
        {
            // Add here	features since it contains the method used to update coinWin when spinned.
            float loopTime = 0;
            // Resolves to the override below, so both tweens last 2 seconds.
            loopTime = CoinLoopTime();

            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    // Marks that the loop is on the dedicated coin source, so the completion or
                    // cancel path knows to play the collected clip.
                    counterForCoinCollectedSfx = true;
                    audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                }
                else
                {
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, false);
                }
            }

            // The id is kept so CancelCoinLoopTween can stop this tween. At 0.25 of a 4000 win the
            // label reads "1,000".
            coinWinTween = LeanTween.value(this.textFreeSpinWin, 0.0f, 1.0f, loopTime).setOnUpdate((float amount) =>
            {
                this.textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = (((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0"));
            }).setOnComplete(() =>
            {
                if (audioManager != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
                        // True only if this count-up set the flag and cancel has not already
                        // played the clip.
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
            // At 0.25 with 6000 stored and a 4000 win, the total label shows "7,000".
            totalCoinWinTween = LeanTween.value(this.textFreeSpinTotalWin, 0.0f, 1.0f, loopTime).setOnUpdate((float modifier) =>
            {
                this.textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + ((double)modifier * spinManager.slotdata.totalWin)).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                // The final text comes from the freeSpinsTotalCoinsWin field rather than the last
                // tweened value.
                this.textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }).id;
        }

        /// <summary>
        /// The value is a duration in seconds for both count-up tweens.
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
                        // A zero win or a cleared flag only stops the coin source.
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
                // These writes sit inside the audioManager check; they replace any part-counted
                // values left by the cancelled tweens.
                this.textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0"));
            }
        }

        public override void ChangeLanguage(LanguageData data)
        {
            // The locale is stored before the base call, so anything the base triggers already
            // sees the new value.
            currentLanguage = data.localeCode;
            base.ChangeLanguage(data);
        }

        protected override void StopSpinInstantly()
        {
            // The pressed sprite is set before the base stop runs; StopButtonUp puts back the
            // normal sprite when the button is released.
            if (currentLanguage == LocaleCode.EN)
            {
                stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite("StopBtn_down");
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite("StopBtn_CN_down");
            }
            base.StopSpinInstantly();
        }

        /// <summary>
        /// Sets the child "FreeSpinStartImg" on freeSpinPressButton, while the events that call it
        /// come from slotMachineFreeSpinButton; the CN names carry "_CN" before the "_down" suffix.
        /// </summary>
        public void StartButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    freeSpinPressButton.transform.Find("FreeSpinStartImg").GetComponent<tk2dSprite>().SetSprite("FreeSpinStart_down");
                }
                else
                {
                    freeSpinPressButton.transform.Find("FreeSpinStartImg").GetComponent<tk2dSprite>().SetSprite("FreeSpinStart");
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    freeSpinPressButton.transform.Find("FreeSpinStartImg").GetComponent<tk2dSprite>().SetSprite("FreeSpinStart_CN_down");
                }
                else
                {
                    freeSpinPressButton.transform.Find("FreeSpinStartImg").GetComponent<tk2dSprite>().SetSprite("FreeSpinStart_CN");
                }
            }
        }

        /// <summary>
        /// Sets the sprite on spinBtn itself: "SpinBtn" or "SpinBtn_CN", with "_down" added while
        /// the button is held.
        /// </summary>
        public void SpinButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    spinBtn.GetComponent<tk2dSprite>().SetSprite("SpinBtn_down");
                }
                else
                {
                    spinBtn.GetComponent<tk2dSprite>().SetSprite("SpinBtn");
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    spinBtn.GetComponent<tk2dSprite>().SetSprite("SpinBtn_CN_down");
                }
                else
                {
                    spinBtn.GetComponent<tk2dSprite>().SetSprite("SpinBtn_CN");
                }
            }
        }

        /// <summary>
        /// Called on release of the stop button; it returns the sprite to the normal name for the
        /// current locale.
        /// </summary>
        public void StopButtonUp()
        {
            if (currentLanguage == LocaleCode.EN)
            {
                stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite("StopBtn");
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite("StopBtn_CN");
            }
        }
    }
}
