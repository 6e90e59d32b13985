/*
 * Plays a timed big-win popup for a slot room. It opens a panel, counts a label up to the win
 * amount, adds a mega-win stage for large wins, and then restores normal UI and music.
 * ShowBigWinContent chains LeanTween delayed calls: a delayed entry sound, the panel opening, the
 * count-up through BigWinTextAnimation and ShowTextBigWinAmount, and the continue button. Closing
 * runs through HideBigWinContent, reached when the count-up tween completes or 1.5 seconds after
 * the button is pressed. The count-up and mega timings come from the inspector fields
 * bigWinDuration and megaWinDuration.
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
    public class CustomBigWinRoom3500 : BaseBigWin, ILanguageManager, ICustomBigWin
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
        
        Room3500PlayController playController;
        Room3500FreeSpinController freeController;
        
        [Header("Customization")]
        public ParticleSystem backCoinParticle;
        public ParticleSystem burstCoinParticle;
        public string MegaWinAnimationName;
        /// <summary>
        /// bigWinDuration is the count-up length for a normal big win and also the point at which
        /// the mega stage fires. megaWinDuration is added on top only for mega wins.
        /// </summary>
        public float bigWinDuration = 12;
        public float megaWinDuration = 12;
        public float enterBigWinSoundDelay = 0.2f;
        
        bool megaWinIsShow;                                         // is MegaWin
        LTDescr megaWinSoundDelayTween;                            // Reference tween for ending megawin sound when button pressed
        
        int _megaWinSoundDelayTween;                              // Tween Id for using gameobject.cancelTween to cancel sound
        
        /// <summary>
        /// Caches the room controllers and audio manager that the close sequence and sound calls
        /// depend on, and centers the popup on its parent.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            playController = FindObjectOfType<Room3500PlayController>();
            freeController = FindObjectOfType<Room3500FreeSpinController>();
            audioManager = FindObjectOfType<GameAudioManager>();

            transform.localPosition = Vector3.zero;

            // Caches the button's tk2dUIItem before OnEnable subscribes to it. The button stays
            // hidden until the count-up has run for buttonShowDelay.
            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);
        }

        /// <summary>
        /// Registers for locale changes and puts the popup in its closed state: label "0", panel
        /// and button hidden, inBigWin cleared and a big-win-ended event raised.
        /// </summary>
        void Start()
        {
            LanguageManager.Register(this);
            DisableBigWinContent();
        }

        void OnEnable()
        {
            if (bigWinButton != null)
            {
                bigWinButton.OnClick += PressBigWinButton;
            }
        }

        /// <summary>
        /// Unsubscribes so a disabled popup ignores clicks and a re-enable does not attach the
        /// handler twice.
        /// </summary>
        void OnDisable()
        {
            if (bigWinButton != null)
            {
                bigWinButton.OnClick -= PressBigWinButton;
            }
        }

        /// <summary>
        /// Skips the count-up. The amount tween is cancelled, so its completion does not close the
        /// popup a second time, and the label shows the stored final value.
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
            
            // The mega animation is forced on skip when its stage has not run and the final value
            // reaches 20 times the bet. With a bet of 100, the threshold is 2,000.
            if(!megaWinIsShow && bigWinFinalValue >= spinManager.slotdata.totalBet * 20)
            {
                bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
            }
            StopParticle();
            // The 1.5 second wait keeps the final amount on screen before closing.
            LeanTween.delayedCall(gameObject, 1.5f, ImmidiateCloseBigWin);
        }

        /// <summary>
        /// Cancels the pending mega stage so it cannot play after the close has begun.
        /// </summary>
        void ImmidiateCloseBigWin()
        {
            //Cancel Sound Tween when this function trigger
            LeanTween.cancel(_megaWinSoundDelayTween);
            HideBigWinContent();
        }
        
        /// <summary>
        /// Resets the mega flag and stores the target for skips. It then sets inChecking and hides
        /// other popups before scheduling the sequence.
        /// </summary>
        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            megaWinIsShow = false;
            bigWinFinalValue = targetValue;

            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();

            // The entry sound is scheduled only when an audio manager exists. It plays after
            // enterBigWinSoundDelay, which is 0.2 s by default.
            if (audioManager != null)
            {
                LeanTween.delayedCall(gameObject, enterBigWinSoundDelay, ()=>
                {
                    audioManager.PlaySfx(enterBigWinSfx, null);
                });
            }

            // Example with bigWinDelayTime 1, coinCounterDelay 0.5 and buttonShowDelay 2. The
            // panel opens at 1 s and the count-up starts at 1.5 s, with the label at 1.7 s. The
            // button appears at 3.5 s, since both inner delays count from the panel opening.
            LeanTween.delayedCall(gameObject, bigWinDelayTime, ()=> 
            {
                bigWinContent.SetActive(true);

                StopParticle();

                ChangeLanguage(LanguageManager.CurrentLocaleData());

                LeanTween.delayedCall(this.gameObject, coinCounterDelay, () =>
                {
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
        /// Chooses the Chinese or default continue sprite. It runs on open and on every locale
        /// change from the language manager.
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
        /// Starts the big-win sound and background coins, then waits 0.2 seconds before revealing
        /// the label and its tween.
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
        /// A mega win needs a total win strictly above 20 times the total bet.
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
            // With the defaults of 12 and 12, a normal win counts for 12 s and a mega win for 24
            // s.
            float tweenTime = bigWinDuration;
            // For a mega win, the mega stage fires at bigWinDuration. Its id is stored so
            // ImmidiateCloseBigWin can cancel it, and it sets megaWinIsShow to block a replay on
            // skip.
            if (IsMegaWin())
            {
                tweenTime = bigWinDuration + megaWinDuration;
                // Set Sound Tween id to play Mega win sound. (will cancel this tween when user press button to skip)
                _megaWinSoundDelayTween = LeanTween.delayedCall(gameObject, bigWinDuration, () =>
                {
                    bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                    burstCoinParticle.Play();
                    megaWinIsShow = true;
                    PlayMegaWinSound();
                }).id;;
            }
            double showingValue = 0;
            // Here, I'm using a temporary place holder game object 
            // as a target to manage the tween lifecycle.
            // This is to avoid creating garbage collection from an anonymous object.
            this._bigwinAmountTween = LeanTween.value(bigWinContent, 0f, 1f, tweenTime).setOnUpdate((float modifier) =>
            {
                // Interpolates linearly. From 1,000 to 5,000, a modifier of 0.25 gives 2,000,
                // shown as "2,000".
                showingValue = (double)(targetValue - initialValue) * modifier + initialValue;
                textBigWinAmount.GetComponent<tk2dTextMesh>().text = showingValue.ToString("###,###,###,##0");
            }).setOnComplete(()=> {
                // When the tween ends naturally, it closes the popup without a button press.
                StopParticle();
                bigWinContinueBtn.SetActive(false);
                HideBigWinContent();
            })
            .id;

            return tweenTime;
        }
        
        /// <summary>
        /// Fades the big-win and coin-splash sounds and then raises the winning event right away.
        /// The event is raised again inside the delayed close 1.5 seconds later.
        /// </summary>
        void HideBigWinContent()
        {
            if (audioManager != null)
            {
                audioManager.FadeOutBigWinSfx();
                audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashFadeSfx, false);
            }
            SlotMachineEvent.DoWinning(spinManager.slotdata);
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

                // Calls BgmFadeInOutWith with true now and with false after the coin loop time.
                // The free-spin controller supplies that time when enterFreeSpinMode is set, and
                // the play controller otherwise.
                float playingTime = spinManager.enterFreeSpinMode? freeController.CoinLoopTime(): playController.CoinLoopTime();
                
                LeanTween.delayedCall(gameObject, playingTime, ()=>
                {
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
                });
                
                SlotMachineEvent.DoWinning(spinManager.slotdata);
                PlayCurrentModeBGM(spinManager.currentMode);
                bigWinContinueBtn.SetActive(false);
            });
        }

        /// <summary>
        /// Mode 1 switches to free-spin music and win track, and any other mode to the default
        /// ones. Without an audio manager nothing is switched.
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
        }
    }
}
