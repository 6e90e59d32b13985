/*
 * Drives the free-spin screen of room 2400. It counts the round win and the running free-spin
 * total up on screen over a fixed two-second tween, plays and stops the coin sound, and swaps
 * locale-specific sprites on the start, spin and stop buttons. UpdateCoinWin starts two parallel
 * LeanTween value tweens whose ids CancelCoinLoopTween later cancels. Both paths share
 * counterForCoinCollectedSfx to decide whether the collected clip plays once. The button handlers
 * read the locale that ChangeLanguage stores, so they change nothing until it has run.
 */
using UnityEngine;

using ValbeTia.Utils;

using LocalizationManager = ValbeTia.Localization.LocalizationManager;
using ValbeTia.SlotMachine.UI.TopBar;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room2400FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        /// <summary>
        /// Set when the looping coin clip starts on the dedicated coin source. Whichever comes
        /// first, tween completion or cancel, plays coinCollectedSfx once and clears the flag, so
        /// the other path only stops the source.
        /// </summary>
        private bool counterForCoinCollectedSfx = false;
        public AudioClip coinCollectedSfx;

        /// <summary>
        /// Written only by ChangeLanguage; until then it holds the enum's default value, and only
        /// EN and CN change any sprite in the handlers below.
        /// </summary>
        private LocaleCode currentLanguage;

        /// <summary>
        /// Found once in Start; CancelCoinLoopTween calls it without a null check, so a
        /// SlotRoom2400Leopard must be in the scene.
        /// </summary>
        private SlotRoom2400Leopard panthera;
        // Start is called before the first frame update
        protected override void Start()
        {
            base.Start();
            panthera = FindObjectOfType<SlotRoom2400Leopard>();
        }

        protected override void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable keeps one StopButtonUp handler
            // attached across enable cycles. stopSpin must have a child named StopButton that
            // carries a tk2dUIItem.
            if (stopSpin != null)
            {
                stopSpin.transform.Find("StopButton").GetComponent<tk2dUIItem>().OnUp += StopButtonUp;
            }
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            if (stopSpin != null)
            {
                stopSpin.transform.Find("StopButton").GetComponent<tk2dUIItem>().OnUp -= StopButtonUp;
            }
            base.OnDisable();
        }

        protected override void UpdateCoinWin()
        {
            float coinWinTweenTime = 0f;

            coinWinTweenTime = CoinLoopTime();
            
            // With a dedicated coin source the coin clip loops until the tween ends or is
            // cancelled. Otherwise it plays once on the shared multi source and is stopped at
            // completion.
            if (audioManager != null)
            {
                if(audioManager.asCoinSfx != null)
                {
                    counterForCoinCollectedSfx = true;
                    audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                }
                else
                {
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, false);
                }  
            }

            // Round win counts from 0 to slotdata.totalWin: with totalWin 10000 and amount 0.5 the
            // text reads 5,000. The trailing 0 in the format makes zero show as 0.
            coinWinTween = LeanTween.value(textFreeSpinWin, 0, 1, coinWinTweenTime)
                .setOnUpdate((float amount) =>
                {
                    textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = ((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
                }).setOnComplete(() =>
                {
                    if (audioManager != null)
                    {
                        if(audioManager.asCoinSfx != null)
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

            // Total counts up from store_previousAmount by this round's win: previous 3000, win
            // 1000 and modifier 0.5 give 3,500. On completion it is set to freeSpinsTotalCoinsWin
            // rather than the last tweened value.
            totalCoinWinTween = LeanTween.value(textFreeSpinTotalWin, 0, 1, coinWinTweenTime)
                .setOnUpdate((float modifier) =>
                {
                    textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + (double)modifier * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
                }).setOnComplete(() =>
                {
                    textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
                }).id;
        }

        /// <summary>
        /// Fixed length, in seconds, of both count-up tweens, whatever the size of the win.
        /// </summary>
        public override float CoinLoopTime()
        {
            return 2.0f;
        }

        /// <summary>
        /// Skips the count-up. It stops both tweens by id, stops the room's coin music, fades the
        /// win music, settles the coin sound, then writes the final round and total values
        /// directly.
        /// </summary>
        public override void CancelCoinLoopTween()
        {
            LeanTween.cancel(coinWinTween);
            LeanTween.cancel(totalCoinWinTween);
            panthera.CancelCoinBgm();

            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);

            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
                        // The collected clip plays only if something was won and the completion
                        // handler has not already played it.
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
                    // Without a dedicated coin source the coin clip went to the multi source, so
                    // sound effects are stopped through SoundManager instead.
                    SoundManager.StopSFX();
                }
                

                textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.totalWin.ToString("###,###,###,##0");
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }
        }

        /// <summary>
        /// Stores the locale before the base class applies it, so the sprite handlers can pick EN
        /// or CN names.
        /// </summary>
        public override void ChangeLanguage(LanguageData data)
        {
            currentLanguage = data.localeCode;

            base.ChangeLanguage(data);
        }

        /// <summary>
        /// Swaps the FreeSpinStartImg child between its pressed (_down) and normal sprite. CN uses
        /// the _CN variants, and any other locale leaves the sprite unchanged.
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
        /// Same pressed/normal swap for spinBtn's sprite, keyed by the stored locale.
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
        /// Bound to the stop button's OnUp in OnEnable; restores the unpressed stop sprite on
        /// release, and does nothing for locales other than EN and CN.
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
