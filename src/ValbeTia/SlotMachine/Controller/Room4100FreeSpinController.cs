/*
 * Drives the free-spin panel of one slot room: it swaps pressed and released sprites on two spin
 * buttons and the stop button by locale, and rolls up the win counters with sound. OnEnable and
 * OnDisable attach and detach the press handlers. UpdateCoinWin starts two tweens and stores their
 * ids, which CancelCoinLoopTween later cancels. The flag counterForCoinCollectedSfx is set when
 * the coin sound starts on its own source, so whichever comes first, tween completion or
 * cancellation, plays the collected clip once and clears it. ChangeLanguage picks sprite names
 * from the EN or CN panel arrays and then calls the base class.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room4100FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        /// <summary>
        /// Cleared the first time the collected clip plays, so a roll-up that completes and is then
        /// cancelled does not play that clip twice.
        /// </summary>
        private bool counterForCoinCollectedSfx = false;
        /// <summary>
        /// Played on asCoinSfx when a roll-up finishes, or is cancelled with a win, while the flag
        /// above is still set.
        /// </summary>
        public AudioClip coinCollectedSfx;

        public tk2dUIItem spinBtn1;
        /// <summary>
        /// Label sprites over the two spin buttons and the stop button; they switch with their
        /// buttons using panel entries 5 and 6.
        /// </summary>
        public GameObject SpinBtnText;
        public GameObject SpinBtnText1;
        public GameObject StopBtnText;

        private LocaleCode currentLanguage = LocaleCode.EN;
        
        protected override void OnEnable ()
        {
            base.OnEnable ();
            // Both buttons share the same handlers, so pressing either shows the pressed state on
            // both.
            spinBtn.OnDown += OnSpinDown;
			
            spinBtn1.OnDown += OnSpinDown;

            spinBtn.OnUp += OnSpinUp;

            spinBtn1.OnUp += OnSpinUp;
        }

        protected override void OnDisable ()
        {
            base.OnDisable ();
            spinBtn.OnDown -= OnSpinDown;

			spinBtn1.OnDown -= OnSpinDown;
			
            spinBtn.OnUp -= OnSpinUp;

            spinBtn1.OnUp -= OnSpinUp;
        }

        private void OnSpinDown() { SpinButtonDown(true); }
        private void OnSpinUp() { SpinButtonDown(false); }
		
		/// <summary>
		/// Entry 1 of the panel array is the spin button and entry 5 its label, with "_down"
		/// appended for the pressed look; e.g. if freeSpinPanelLangEN[1] were "Spin", pressing
		/// shows "Spin_down" on both buttons. Locales other than EN and CN leave every sprite
		/// unchanged.
		/// </summary>
		public void SpinButtonDown(bool pressDown)
		{
			if(LanguageManager.Locale == LocaleCode.EN)
			{
				if(pressDown)
				{
					spinBtn.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[1] + "_down");
					spinBtn1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[1] + "_down");
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[5] + "_down");
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[5] + "_down");
                }
				else
				{
					spinBtn.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[1]);
					spinBtn1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[1]);
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[5]);
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[5]);
                }
			}
			else if(LanguageManager.Locale == LocaleCode.CN)
			{
				if(pressDown)
				{
					spinBtn.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[1] + "_down");
					spinBtn1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[1] + "_down");
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[5] + "_down");
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[5] + "_down");
                }
				else
				{
					spinBtn.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[1]);
					spinBtn1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[1]);
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[5]);
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[5]);
                }
			}
		}
		
		protected override void StopSpinInstantly ()
		{
			// The stop button is shown pressed before the base class stops the reels.
			StopButtonDown(true);
			base.StopSpinInstantly ();
		}
		
		/// <summary>
		/// Entry 7 is the stop button, found as the child named "StopButton" under stopSpin, and
		/// entry 6 is its label, so the arrays need at least eight entries.
		/// </summary>
		public void StopButtonDown(bool pressDown)
		{
			if(LanguageManager.Locale == LocaleCode.EN)
			{
				if(pressDown)
				{
					stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[7] + "_down");
					StopBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[6] + "_down");
				}
				else
				{
					stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[7]);
					StopBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[6]);
				}
			}
			else if(LanguageManager.Locale == LocaleCode.CN)
			{
				if(pressDown)
				{
					stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[7] + "_down");
					StopBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[6] + "_down");
				}
				else
				{
					stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[7]);
					StopBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[6]);
				}
			}
		}

        protected override void UpdateCoinWin()
        {
            var time = 0f;
            // Both tweens use this duration, 2 seconds from CoinLoopTime.
            time = CoinLoopTime();
                // With a dedicated coin source the flag is set so the end of the roll-up plays the
                // collected clip; otherwise the coin sound goes through the shared multi source
                // and is only stopped at the end.
                if (audioManager != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
                        counterForCoinCollectedSfx = true;
                        audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                    }
                    else
                    {
                        audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, false);
                    }
                }

            // Tweens 0 to 1 and scales this spin's totalWin, so the text climbs linearly; e.g.
            // totalWin 12000 shows "6,000" halfway. The format prints "0" for zero.
            coinWinTween = LeanTween.value(
                                           textFreeSpinWin,
                                           0,
                                           1.0f,
                                           time
            ).setOnUpdate((float amount) => {
                textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = ((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
            }).setOnComplete(() => {
                // Plays the collected clip once if the flag is still set; otherwise it stops
                // whichever source was used.
                if (audioManager != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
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



            // Counts up from store_previousAmount by this spin's win; e.g. 50000 before and 12000
            // won shows "56,000" halfway. On completion the text is set to freeSpinsTotalCoinsWin.
            totalCoinWinTween = LeanTween.value(
                                                textFreeSpinTotalWin,
                                                0,
                                                1.0f,
                                                time
            ).setOnUpdate((float modifier) => {
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + (double)modifier * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
            }).setOnComplete(() => {
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = freeSpinsTotalCoinsWin.ToString ("###,###,###,##0");
            }).id;
        }

        

        public override float CoinLoopTime ()
        {
            return 2.0f;
        }

        public override void CancelCoinLoopTween ()
        {
            // Cancelling by id freezes both counters, so the texts are written with their final
            // values below.
            LeanTween.cancel(coinWinTween);
            LeanTween.cancel(totalCoinWinTween);

                if (audioManager != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
                        if (audioManager.asCoinSfx != null)
                        {
                            // The collected clip plays only when there was a win and the flag is
                            // still set; otherwise the coin source is stopped.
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
                        // Without a coin source, all sound effects are stopped through
                        // SoundManager.
                        SoundManager.StopSFX();
                    }

                    // The background-music fade call happens on cancel only; UpdateCoinWin does
                    // not make it.
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);

                    textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.totalWin.ToString("###,###,###,##0");
                    textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
                }
        }
        
        /// <summary>
        /// Any locale other than CN falls back to the EN sprites. Each freeSpinPanelObject entry
        /// takes the sprite at the same index in the language array, so both arrays must be at
        /// least as long as freeSpinPanelObject.
        /// </summary>
        public override void ChangeLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                if (spinBtn != null)
                    spinBtn.transform.GetComponent<tk2dSprite>().SetSprite("SpinBtn_CN");

                for (int index = 0; index < freeSpinPanelObject.Length; index++)
                {
                    freeSpinPanelObject[index].SetSprite(freeSpinPanelLangCN[index]);
                }

                if (stopSpin != null)
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite("StopBtn_CN");

                if (SpinBtnText != null)
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[5]);

                if (SpinBtnText1 != null)
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[5]);

                if (StopBtnText != null)
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[6]);

            }
            else
            {
                if (spinBtn != null)
                    spinBtn.transform.GetComponent<tk2dSprite>().SetSprite("SpinBtn");

                for (int index = 0; index < freeSpinPanelObject.Length; index++)
                {
                    freeSpinPanelObject[index].SetSprite(freeSpinPanelLangEN[index]);
                }

                if (stopSpin != null)
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite("StopBtn");

                if (SpinBtnText != null)
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[5]);

                if (SpinBtnText1 != null)
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[5]);

                if (StopBtnText != null)
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[6]);
            }

			base.ChangeLanguage (data);
        }
    }
}
