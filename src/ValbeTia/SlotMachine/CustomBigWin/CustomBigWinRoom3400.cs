/*
 * Plays a timed big-win popup for a slot room. It opens a panel, counts a label up to the win
 * amount, moves to a mega-win stage for large wins, and then restores the room's normal UI and
 * music. ShowBigWinContent chains LeanTween delayed calls that open the panel, start the count-up
 * through BigWinTextAnimation and ShowTextBigWinAmount, and reveal a continue button. The popup
 * closes through HideBigWinContent. That happens either when the count-up tween completes or 1.5
 * seconds after the button is pressed. Both paths share bigWinFinalValue, megaWinIsShow and the
 * stored tween ids, and spinManager flags are set on entry and cleared on close.
 */
using System;
using UnityEngine;
using TMPro;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom3400 : BaseBigWin, ILanguageManager, ICustomBigWin
    {
        [SerializeField]
        protected GameObject bigWinContent;
        [SerializeField]
        protected GameObject textBigWinAmount;

        [Space(10)]
        public float bigWinDelayTime;
        public float coinCounterDelay;
        public float buttonShowDelay;
        public AudioClip enterBigWinSfx;
        public AudioClip coinSfx;
        public GameObject bigWinContinueBtn;

        private long bigWinFinalValue;                               // Max win value
        private int _bigwinAmountTween;                             // Tween Id for using gameobject.cancelTween to reset tween value
        private LTDescr bigwinAmountTween;                          // Reference tween for ending tween when button pressed
        private tk2dUIItem bigWinButton;                            // Button reference
        private GameAudioManager audioManager;                      // Audio manager
        private Action finishOnCompleteAction;                      // Action on complete
        private bool megaWinIsShow;                                 // is MegaWin
        private LTDescr megaWinSoundDelayTween;                    // Reference tween for ending megawin sound when button pressed
        private int _megaWinSoundDelayTween;                      // Tween Id for using gameobject.cancelTween to cancel sound

        [Header("Customization")]
        public ParticleSystem backCoinParticle;
        public ParticleSystem burstCoinParticle;
        public string MegaWinAnimationName;

        Room3400PlayController playController;
        Room3400FreeSpinController freeController;
        /// <summary>
        /// Finds the room's play and free-spin controllers and the audio manager once.
        /// HideBigWinContent later asks a controller for its coin loop time, and most sound calls
        /// are skipped when no audio manager was found.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            playController = FindObjectOfType<Room3400PlayController>();
            freeController = FindObjectOfType<Room3400FreeSpinController>();

            audioManager = FindObjectOfType<GameAudioManager>();

            transform.localPosition = Vector3.zero;

            // The button's tk2dUIItem is cached here, before OnEnable runs, so OnEnable can attach
            // the click handler. The button stays hidden until ShowBigWinButton.
            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);
        }

        /// <summary>
        /// Puts the popup in its closed state at startup: label reset to "0", panel and button
        /// hidden, inBigWin cleared and a big-win-ended event raised.
        /// </summary>
        void Start()
        {
            LanguageManager.Register(this);
            DisableBigWinContent();
        }

        /// <summary>
        /// The handler is added on enable and removed on disable, so a disabled popup ignores
        /// clicks and the handler is never attached twice.
        /// </summary>
        void OnEnable()
        {
            if (bigWinButton != null)
            {
                bigWinButton.OnClick += PressBigWinButton;
            }
        }

        void OnDisable()
        {
            if (bigWinButton != null)
            {
                bigWinButton.OnClick -= PressBigWinButton;
            }
        }

        /// <summary>
        /// Skips the rest of the count-up. The amount tween is cancelled and the label jumps
        /// straight to the stored final value.
        /// </summary>
        void PressBigWinButton()
        {
            if (audioManager != null && audioManager.clip.popUpBtnClick != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            }
            Debug.Log("Big Win Closed");

            // End Tween Animation
            LeanTween.cancel(_bigwinAmountTween);

            // Set to final value without tween
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");
            bigWinContinueBtn.SetActive(false);

            // On a skip, the mega animation plays only if the delayed mega stage has not run yet
            // and the final value is at least 20 times the total bet. With a total bet of 100, a
            // win of 2,000 or more qualifies.
            if (!megaWinIsShow && bigWinFinalValue >= spinManager.slotdata.totalBet * 20)
            {
                bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
            }
            StopParticle();
            // The 1.5 second wait keeps the final amount and any mega animation visible before the
            // close starts.
            LeanTween.delayedCall(gameObject, 1.5f, ImmidiateCloseBigWin);
        }

        /// <summary>
        /// Cancels the pending mega stage so its animation and sound cannot fire once the popup is
        /// closing.
        /// </summary>
        void ImmidiateCloseBigWin()
        {
            //Cancel Sound Tween when this function trigger
            LeanTween.cancel(_megaWinSoundDelayTween);
            HideBigWinContent();
        }

        /// <summary>
        /// Resets the mega flag, stores the target for a later skip, marks spinManager as checking
        /// and hides other popups before the timed chain starts.
        /// </summary>
        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            megaWinIsShow = false;
            bigWinFinalValue = targetValue;
           
            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();

            if (audioManager != null)
            {
                audioManager.PlaySfx(enterBigWinSfx, null);
            }

            // Example timeline from this call, with bigWinDelayTime 1, coinCounterDelay 0.5 and
            // buttonShowDelay 2. The panel opens at 1 s and coins and count-up start at 1.5 s. The
            // label appears at 1.7 s and the button at 3.5 s, because both inner delays are
            // measured from the panel opening.
            LeanTween.delayedCall(gameObject, bigWinDelayTime, ()=>{
                bigWinContent.SetActive(true);

                StopParticle();

                ChangeLanguage(LanguageManager.CurrentLocaleData());

                LeanTween.delayedCall(this.gameObject, coinCounterDelay, () =>
                {
                    if (audioManager != null)
                    {
                        audioManager.PlayCoinSfx(coinSfx, audioManager.asCoinSfx);
                    }
                    BigWinTextAnimation(targetValue, initialValue);
                    if (audioManager != null)
                    {
                        audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashSfx, true);
                    }
                });

                LeanTween.delayedCall(this.gameObject, (coinCounterDelay + buttonShowDelay), () =>
                {
                    ShowBigWinButton();
                });
            });
        }

        void ShowBigWinButton()
        {
            bigWinContinueBtn.SetActive(true);
        }

        /// <summary>
        /// Picks the continue button sprite by locale. It runs on every open and whenever the
        /// language manager reports a change.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            }
            else
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect");
            }
        }

        /// <summary>
        /// Starts the big-win sound and background coins, then waits 0.2 seconds before showing the
        /// label and starting the count-up.
        /// </summary>
        void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();
            backCoinParticle.Play();
            LeanTween.delayedCall(this.gameObject, 0.2f, () =>
            {
                textBigWinAmount.SetActive(true);
                ShowTextBigWinAmount(targetValue, initialValue);
            });
        }

        void PlayBigWinSound()
        {
            if (audioManager != null)
            {
                audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
            }
        }

        void PlayMegaWinSound()
        {
            if (audioManager != null && audioManager.clip.megaWinSfx != null)
            {
                audioManager.BigWinSfx(audioManager.clip.megaWinSfx);
            }
        }


        public void EnableCommonAsset(bool active)
        {
            textBigWinAmount.SetActive(active);
        }

        void DisableBigWinContent()
        {
            StopBigWinAnimation();
            textBigWinAmount.SetActive(false);
            bigWinContent.SetActive(false);
            spinManager.inBigWin = false;
            SlotMachineEvent.DoBigWinEvent(false);

            bigWinContinueBtn.SetActive(false);
        }


        void StopParticle()
        {
            backCoinParticle.Stop();
        }

        void StopBigWinAnimation()
        {
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
        }

        /// <summary>
        /// A mega win means the total win is strictly greater than 20 times the total bet. With a
        /// bet of 50, a win of 1,001 qualifies and 1,000 does not.
        /// </summary>
        bool IsMegaWin()
        {
            return spinManager.slotdata.totalWin > spinManager.slotdata.totalBet * 20;
        }

        /// <summary>
        /// Tween the label to target value.
        /// </summary>
        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            // The count-up lasts 12 seconds, or 24 for a mega win.
            float tweenTime = 12;
            // The mega stage fires at 12 seconds. Its id is kept so ImmidiateCloseBigWin can
            // cancel it. Once it runs it sets megaWinIsShow, so a later skip does not replay the
            // animation.
            if (IsMegaWin())
            {
                tweenTime = 24;
                // Set Sound Tween id to play Mega win sound. (will cancel this tween when user press button to skip)
                _megaWinSoundDelayTween = LeanTween.delayedCall(gameObject, 12, () =>
                {
                    bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                    burstCoinParticle.Play();
                    megaWinIsShow = true;
                    PlayMegaWinSound();
                }).id; ;
            }
            double showingValue = 0;
            // Here, I'm using a temporary place holder game object 
            // as a target to manage the tween lifecycle.
            // This is to avoid creating garbage collection from an anonymous object.
            this._bigwinAmountTween = LeanTween.value(bigWinContent, 0f, 1f, tweenTime).setOnUpdate((float modifier) =>
            {
                // Linear interpolation from initialValue to targetValue as the modifier goes from
                // 0 to 1. From 0 to 10,000, a modifier of 0.5 shows "5,000", and zero shows "0".
                showingValue = (double)(targetValue - initialValue) * modifier + initialValue;
                textBigWinAmount.GetComponent<tk2dTextMesh>().text = showingValue.ToString("###,###,###,##0");
            }).setOnComplete(()=> {
                // When the count-up ends naturally, the popup closes without a press. Cancelling
                // _bigwinAmountTween in PressBigWinButton stops this tween before it gets here.
                StopParticle();
                bigWinContinueBtn.SetActive(false);
                HideBigWinContent();
            })
            .id;

            return tweenTime;
        }
        /// <summary>
        /// Fades the big-win and coin-splash sounds at once, then runs the close after 1.5 seconds.
        /// </summary>
        void HideBigWinContent()
        {
            if (audioManager != null)
            {
                audioManager.FadeOutBigWinSfx();
                audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashFadeSfx, false);
            }
            LeanTween.delayedCall(gameObject, 1.5f, () =>
            {
                StopBigWinAnimation();
                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
                spinManager.inChecking = false;
                bigWinContent.SetActive(false);
                SlotMachineEvent.DoBigWinEvent(false);
                EnableCommonAsset(false);
                spinManager.inBigWin = false;

                WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);

                // Calls BgmFadeInOutWith with true now and with false after the active
                // controller's coin loop time. The free-spin controller is used when
                // enterFreeSpinMode is set.
                float playingTime = spinManager.enterFreeSpinMode? freeController.CoinLoopTime(): playController.CoinLoopTime();
                LeanTween.delayedCall(gameObject, playingTime, () =>
                {
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
                });
                // The winning event fires only after the popup has closed, followed by the music
                // for the current mode.
                SlotMachineEvent.DoWinning(spinManager.slotdata);
                PlayCurrentModeBGM(spinManager.currentMode);
                bigWinContinueBtn.SetActive(false);
            });
        }

        /// <summary>
        /// Mode 1 selects the free-spin music and any other mode selects the default. Without an
        /// audio manager, only the shared SM_AudioManager mode is switched.
        /// </summary>
        void PlayCurrentModeBGM(int mode)
        {
            if (audioManager != null)
            {
                if (mode != 1)
                {
                    audioManager.EnterDefault();
                    WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.normalWinBgm);
                }
                else
                {
                    audioManager.EnterFreeSpin();
                    WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.freeWinBgm);
                }
            }
            else
            {
                if (mode != 1)
                {
                    SM_AudioManager.Instance.EnterDefault();
                }
                else
                {
                    SM_AudioManager.Instance.EnterFreeSpin();
                }
            }
        }
    }
}
