/*
 * Runs this room's big-win popup. ShowBigWinContent works in stages: it opens the content, counts
 * the amount up with a LeanTween value tween and later shows a collect button. Partway through the
 * count it switches to the mega-win animation when the win passes the mega-win ratio of the total
 * bet. The popup closes either when the count tween completes or when the player presses collect,
 * which jumps the text to the final value. Both paths reach HideBigWinContent, which clears the
 * spinManager flags, raises the win event and restores the current mode's BGM. Tween ids are kept
 * in fields so the press path can cancel the count and the pending mega-win switch.
 */
using System;
using UnityEngine;

using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom4200 : BaseBigWin, ILanguageManager, ICustomBigWin
    {
        [SerializeField]
        protected GameObject bigWinContent;

        [SerializeField]
        protected GameObject textBigWinAmount;

        [Space(10)]
        public float bigWinDelayTime;
        public float coinCounterDelay;
        public float buttonShowDelay;

        public float bigWinDuration = 12.0f;
        public float megaWinDuration = 12.0f;
        public float enterBigWinSoundDelay = 0.2f;

        public AudioClip enterBigWinSfx;
        public AudioClip coinSfx;

        public GameObject bigWinContinueBtn;

        /// <summary>
        /// Target amount of the current popup, kept so a collect press can write the exact final
        /// figure after cancelling the count.
        /// </summary>
        private long bigWinFinalValue;
        /// <summary>
        /// Id of the count-up tween, which PressBigWinButton cancels.
        /// </summary>
        private int _bigwinAmountTween;
        private LTDescr bigwinAmountTween;

        private tk2dUIItem bigWinButton;

        private GameAudioManager audioManager;

        private Action finishOnCompleteAction;
        /// <summary>
        /// Set when the delayed mega-win switch has fired, so a collect press does not start the
        /// mega-win animation a second time; reset at the start of each popup.
        /// </summary>
        private bool megaWinIsShow;

        private LTDescr megaWinSoundDelayTween;
        /// <summary>
        /// Id of the delayed mega-win switch; it is only assigned when IsMegaWin holds, and
        /// ImmidiateCloseBigWin cancels it.
        /// </summary>
        private int _megaWinSoundDelayTween;

        [Header("Customization")]
        public ParticleSystem backCoinParticle;

        /// <summary>
        /// Animator state played on bigWinContent when the win reaches mega level.
        /// </summary>
        public string MegaWinAnimationName;

        private PlayControllerManagerV5 playController;
        private FreeSpinControllerV4 freeController;
        private SlotMachineCore currentSlotMachine;


        private ReelSpinManagerV3 spinManagerv3;

        /// <summary>
        /// Looks up the scene's controllers and audio manager once, recentres the popup and hides
        /// the collect button; bigWinButton is resolved here because OnEnable reads it to attach
        /// the click handler.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            playController = FindObjectOfType<PlayControllerManagerV5>();
            freeController = FindObjectOfType<FreeSpinControllerV4>();
            spinManagerv3 = FindObjectOfType<ReelSpinManagerV3>();
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            audioManager = FindObjectOfType<GameAudioManager>();

            transform.localPosition = Vector3.zero;

            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);
        }

        // Use this for initialization
        void Start()
        {
            LanguageManager.Register(this);
            // Starts with the popup hidden, which also clears inBigWin and raises a false big-win
            // event.
            DisableBigWinContent();
        }

        void OnEnable()
        {
            // The handler is added on enable and removed on disable, so repeated activation does
            // not stack subscriptions.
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
        /// Collect press: stops the count and writes the exact amount, e.g. 1234567 as "1,234,567"
        /// (a value of 0 still shows "0"). It then hides the button, starts the mega-win animation
        /// if it is due but has not yet played, and closes after 1.5 s.
        /// </summary>
        void PressBigWinButton()
        {
            if (audioManager != null && audioManager.clip.popUpBtnClick != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            }

            Debug.Log("Big Win Closed");

            LeanTween.cancel(_bigwinAmountTween);
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");

            bigWinContinueBtn.SetActive(false);


            // Example: with a total bet of 100 and a ratio of 20, a final value of 2,000 or more
            // plays the mega-win animation here.
            if (megaWinIsShow == false && bigWinFinalValue >= (spinManager.slotdata.totalBet * spinManagerv3.IsMegaWinRatio()))
            {
                bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
            }

            StopParticle();
            // The 1.5 s pause keeps the final figure on screen; HideBigWinContent then waits a
            // further 1.5 s before tearing down.
            LeanTween.delayedCall(gameObject, 1.5f, ImmidiateCloseBigWin);
        }

        /// <summary>
        /// Cancels the pending mega-win switch so it cannot fire once closing has begun, then runs
        /// the shared hide sequence.
        /// </summary>
        void ImmidiateCloseBigWin()
        {
            LeanTween.cancel(_megaWinSoundDelayTween);
            HideBigWinContent();
        }

        /// <summary>
        /// Timeline from the call: the entry sound plays at enterBigWinSoundDelay and the content
        /// appears at bigWinDelayTime. The count starts coinCounterDelay later, plus 0.2 s in
        /// BigWinTextAnimation, and the button appears buttonShowDelay after that. Example: delays
        /// of 1, 0.5 and 2 give content at 1 s, text at 1.7 s and the button at 3.5 s.
        /// </summary>
        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            megaWinIsShow = false;

            bigWinFinalValue = targetValue;

            // Stays true for the whole popup; only the delayed part of HideBigWinContent clears
            // it.
            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();

            if (audioManager != null)
            {
                LeanTween.delayedCall(gameObject, enterBigWinSoundDelay, () =>
                {
                    audioManager.PlaySfx(enterBigWinSfx);
                });
            }

            LeanTween.delayedCall(gameObject, bigWinDelayTime, () =>
            {
                bigWinContent.SetActive(true);

                // Coin particles stay off until BigWinTextAnimation starts them with the count.
                StopParticle();
                // Refreshes the collect button sprite for the current locale before the button is
                // shown.
                ChangeLanguage(LanguageManager.CurrentLocaleData());

                LeanTween.delayedCall(this.gameObject, coinCounterDelay, () =>
                {
                    BigWinTextAnimation(targetValue, initialValue);
                    if (audioManager != null)
                    {
                        audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashSfx, true);
                    }
                });

                // Measured from the moment the content appears, not from the call to
                // ShowBigWinContent.
                LeanTween.delayedCall(this.gameObject, coinCounterDelay + buttonShowDelay, ShowBigWinButton);

            });
        }

        void ShowBigWinButton()
        {
            bigWinContinueBtn.SetActive(true);
        }

        /// <summary>
        /// The Chinese locale gets collect_CN; every other locale gets the default collect sprite.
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
        /// Starts the big-win sound and back coins at once, then reveals the amount text and starts
        /// the count 0.2 s later.
        /// </summary>
        void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();
            backCoinParticle.Play();

            LeanTween.delayedCall(gameObject, 0.2f, () =>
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

        /// <summary>
        /// Hides everything immediately, with no delay, audio change or BGM restore; Start uses it
        /// for the initial state.
        /// </summary>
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
            // Resets the text to "0" so a reopened popup does not show the previous amount before
            // the count's first update.
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
        }

        /// <summary>
        /// Strict comparison of the round's totalWin: with a bet of 100 and a ratio of 20, 2,000 is
        /// not mega but 2,001 is.
        /// </summary>
        bool IsMegaWin()
        {
            return (spinManager.slotdata.totalWin > spinManager.slotdata.totalBet * (spinManagerv3.IsMegaWinRatio()));
        }

        /// <summary>
        /// Counts from initialValue to targetValue over bigWinDuration, or over bigWinDuration +
        /// megaWinDuration for a mega win; the defaults give 24 s, with the mega-win switch at 12
        /// s. Returns the duration it chose.
        /// </summary>
        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            float animationDuration = bigWinDuration;

            if (IsMegaWin())
            {
                animationDuration = bigWinDuration + megaWinDuration;
                _megaWinSoundDelayTween = LeanTween.delayedCall(gameObject, bigWinDuration, () =>
                {
                    bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                    megaWinIsShow = true;
                    PlayMegaWinSound();
                }).id;
            }

            double showingValue = 0;

            _bigwinAmountTween = LeanTween
                .value(bigWinContent, 0, 1, animationDuration)
                .setOnUpdate(
                                (float modifier) =>
                                {
                                    // Linear interpolation in double: with initial 1,000, target
                                    // 5,000 and modifier 0.5, the text shows 3,000.
                                    showingValue = (double)(targetValue - initialValue) * modifier + initialValue;

                                    textBigWinAmount.GetComponent<tk2dTextMesh>().text = showingValue.ToString("###,###,###,##0");
                                }
                )
                .setOnComplete(() =>
                {
                    // Custom fade off
                    StopParticle();
                    // Natural end of the count: same teardown as a press, but without the 1.5 s
                    // pause or the cancel of the mega-win switch, which has already fired by then.
                    bigWinContinueBtn.SetActive(false);
                    HideBigWinContent();
                })
                .id;
            return animationDuration;

        }
        /// <summary>
        /// Fades the big-win audio at once. After 1.5 s it hides the popup, clears inChecking and
        /// inBigWin, re-enables the setting and help buttons, raises DoBigWinEvent(false) and
        /// DoWinning, and restores the BGM for currentMode.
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

                // With a win BGM, it is faded in for the coin loop length of the active controller
                // (free-spin or normal) and then faded back out.
                if (currentSlotMachine.IsWinBgm())
                {
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);

                    float coinAnimationTime = spinManager.enterFreeSpinMode ? freeController.CoinLoopTime() : playController.CoinLoopTime();

                    LeanTween.delayedCall(gameObject, coinAnimationTime, () =>
                    {

                        WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
                    });
                }

                SlotMachineEvent.DoWinning(spinManager.slotdata);

                PlayCurrentModeBGM(spinManager.currentMode);

                bigWinContinueBtn.SetActive(false);
            });
        }

        /// <summary>
        /// Mode 1 enters free-spin BGM and any other mode enters default BGM. Without a
        /// GameAudioManager it falls back to SM_AudioManager.Instance, and no win BGM change is
        /// made.
        /// </summary>
        void PlayCurrentModeBGM(int mode)
        {
            if (audioManager != null)
            {
                if (mode != 1)
                {
                    audioManager.EnterDefault();

                    if (currentSlotMachine.IsWinBgm())
                    {
                        WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.normalWinBgm, true);
                    }
                }
                else
                {
                    audioManager.EnterFreeSpin();
                    if (currentSlotMachine.IsWinBgm())
                    {
                        WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.freeWinBgm, true);
                    }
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
