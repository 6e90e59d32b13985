/*
 * Runs a big-win overlay as a timed sequence: it shows the panel, counts the amount up on a text
 * mesh, can switch to a mega-win animation partway through, then tears down and restores normal
 * play audio. ShowBigWinContent is the entry point and chains LeanTween delayed calls that reveal
 * the content, start the counter and show the continue button. Both the counter tween's completion
 * and a button press lead to HideBigWinContent. Tween ids are kept in fields so a button press can
 * cancel the running counter and the pending mega-win switch. The spin manager's inChecking and
 * inBigWin flags are shared state that this class clears on close.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom3900 : BaseBigWin, ILanguageManager, ICustomBigWin
    {
        [SerializeField]
        protected GameObject bigWinContent;
        [SerializeField]
        protected GameObject textBigWinAmount;
        [Header("Customization")]
        public ParticleSystem backCoinParticle;
        public string MegaWinAnimationName;
        [Space(10)]
        public float bigWinDelayTime;
        public float coinCounterDelay;
        public float buttonShowDelay;

        public AudioClip enterBigWinSfx;
        public AudioClip coinSfx;

        public GameObject bigWinContinueBtn;
        /// <summary>
        /// Target amount of the current big win. A button press uses it to jump the counter
        /// straight to the end and to decide whether the mega-win animation still needs to play.
        /// </summary>
        private long bigWinFinalValue;
        /// <summary>
        /// Seconds the counter runs for a normal big win. A mega win runs for bigWinDuration +
        /// megaWinDuration, which is 12 + 12 = 24 seconds with the defaults.
        /// </summary>
        public float bigWinDuration = 12f;
        public float megaWinDuration = 12f;
        public float enterBigWinSoundDelay = 0.2f;

        /// <summary>
        /// Id of the counting tween; PressBigWinButton uses it to cancel the count.
        /// </summary>
        private int _bigwinAmountTween;
        private LTDescr bigwinAmountTween;

        private tk2dUIItem bigWinButton;

        private Room3900PlayController playController;
        private Room3900FreeSpinController freeController;
        private GameAudioManager audioManager;

        private System.Action finishOnCompleteAction;

        /// <summary>
        /// Set once the mega-win animation has played for the current win, so a button press does
        /// not play it a second time; ShowBigWinContent resets it.
        /// </summary>
        private bool megaWinIsShow;
        private LTDescr megaWinSoundDelayTween;
        /// <summary>
        /// Id of the delayed mega-win switch, cancelled on close so it cannot fire after the panel
        /// hides.
        /// </summary>
        private int _megaWinSoundDelayTween;

        /// <summary>
        /// Looks up the controllers and audio manager once. It also caches the continue button's
        /// tk2dUIItem here, before OnEnable subscribes to its click, and hides the button.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            playController = FindObjectOfType<Room3900PlayController>();
            freeController = FindObjectOfType<Room3900FreeSpinController>();
            audioManager = FindObjectOfType<GameAudioManager>();
            this.transform.localPosition = Vector3.zero;
            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);
        }


        private void Start()
        {
            LanguageManager.Register(this);
            // Starts hidden with the counter text reset to "0". It also clears the spin manager's
            // inBigWin flag and raises the big-win event with false.
            DisableBigWinContent();
        }

        /// <summary>
        /// Paired with OnDisable, so the click handler is attached only while the object is active;
        /// the null check covers a button without a tk2dUIItem.
        /// </summary>
        private void OnEnable()
        {
            if (bigWinButton != null)
                bigWinButton.OnClick += this.PressBigWinButton;
        }

        private void OnDisable()
        {
            if (bigWinButton != null)
                bigWinButton.OnClick -= this.PressBigWinButton;
        }

        /// <summary>
        /// Early-close path: stops the counting tween, writes the final amount at once and hides
        /// the button before closing.
        /// </summary>
        private void PressBigWinButton()
        {
            if (audioManager != null && audioManager.clip.popUpBtnClick != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            }

            Debug.Log("Big Win Closed");
            LeanTween.cancel(_bigwinAmountTween);
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");
            bigWinContinueBtn.SetActive(false);

            // Plays the mega-win animation when the count was cut short before it appeared and the
            // win is at least 20 times the total bet; with a total bet of 100, a win of 2,000 or
            // more qualifies.
            if (!megaWinIsShow && bigWinFinalValue >= spinManager.slotdata.totalBet * 20)
            {
                bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
            }

            StopParticle();
            // After 1.5 seconds, ImmidiateCloseBigWin cancels any pending mega-win switch and runs
            // the normal hide sequence, which waits another 1.5 seconds before its cleanup.
            LeanTween.delayedCall(this.gameObject, 1.5f, ImmidiateCloseBigWin);
        }


        private void ImmidiateCloseBigWin()
        {
            LeanTween.cancel(_megaWinSoundDelayTween);
            HideBigWinContent();
        }

        /// <summary>
        /// Timeline from the call: the entry sound plays at enterBigWinSoundDelay and the content
        /// appears at bigWinDelayTime. The counter and coin sound start at bigWinDelayTime +
        /// coinCounterDelay, and the continue button appears coinCounterDelay + buttonShowDelay
        /// after the content. inChecking stays true until HideBigWinContent's delayed cleanup
        /// resets it.
        /// </summary>
        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            megaWinIsShow = false;
            this.bigWinFinalValue = targetValue;
            spinManager.inChecking = true;

            SM_TopUIBarManager.Instance.HideAllPopUp();

            if (audioManager != null)
            {
                LeanTween.delayedCall(this.gameObject, enterBigWinSoundDelay, () => audioManager.PlaySfx(enterBigWinSfx));
            }

            LeanTween.delayedCall(this.gameObject, bigWinDelayTime, () =>
            {
                bigWinContent.SetActive(true);
                StopParticle();
                // Refreshes the button sprite for the current locale every time the content
                // appears.
                ChangeLanguage(LanguageManager.CurrentLocaleData());

                LeanTween.delayedCall(this.gameObject, coinCounterDelay, () =>
                {
                    this.BigWinTextAnimation(targetValue, initialValue);
                    if (audioManager != null)
                    {
                        audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashSfx, true);
                    }
                });
                LeanTween.delayedCall(this.gameObject, coinCounterDelay + buttonShowDelay, this.ShowBigWinButton);
            });
        }

        private void ShowBigWinButton()
        {
            bigWinContinueBtn.SetActive(true);
        }

        /// <summary>
        /// Only the CN locale gets the "collect_CN" sprite; every other locale uses "collect".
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
        /// Starts the big-win sound and coin particles now and reveals the amount text 0.2 seconds
        /// later, which is also when the counting tween starts.
        /// </summary>
        private void BigWinTextAnimation(long targetValue, long initialValue)
        {
            this.PlayBigWinSound();
            backCoinParticle.Play();

            LeanTween.delayedCall(this.gameObject, 0.2f, () =>
            {
                textBigWinAmount.SetActive(true);
                this.ShowTextBigWinAmount(targetValue, initialValue);
            });
        }

        private void PlayBigWinSound()
        {
            if (audioManager != null)
            {
                audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
            }
        }

        private void PlayMegaWinSound()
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

        private void DisableBigWinContent()
        {
            StopBigWinAnimation();
            textBigWinAmount.SetActive(false);
            bigWinContent.SetActive(false);
            spinManager.inBigWin = false;
            SlotMachineEvent.DoBigWinEvent(false);
            bigWinContinueBtn.SetActive(false);
        }

        private void StopParticle()
        {
            backCoinParticle.Stop();
        }

        private void StopBigWinAnimation()
        {
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
        }

        /// <summary>
        /// True only when the total win is strictly greater than 20 times the total bet, both read
        /// from the spin manager's slot data rather than from the target passed in.
        /// </summary>
        private bool IsMegaWin()
        {
            return spinManager.slotdata.totalWin > spinManager.slotdata.totalBet * 20;
        }


        /// <summary>
        /// Counts from initialValue to targetValue by mapping the tween's 0 to 1 progress linearly.
        /// For example, counting from 0 to 50,000 shows 25,000 at progress 0.5. The format groups
        /// thousands with commas and shows "0" for zero. Returns the counter's duration.
        /// </summary>
        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            float tweenDuration = bigWinDuration;

            if (IsMegaWin())
            {
                tweenDuration = bigWinDuration + megaWinDuration;

                // For a mega win, the animation switch fires after bigWinDuration, which is
                // partway through the longer count.
                _megaWinSoundDelayTween = LeanTween.delayedCall(this.gameObject, bigWinDuration, () =>
                {
                    bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                    megaWinIsShow = true;
                    PlayMegaWinSound();
                }).id;
            }

            double showingValue = 0d;
            _bigwinAmountTween = LeanTween.value(bigWinContent, 0, 1f, tweenDuration)
            .setOnUpdate((float modifier) =>
            {
                showingValue = (double)(targetValue - initialValue) * modifier + initialValue;
                textBigWinAmount.GetComponent<tk2dTextMesh>().text = showingValue.ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                StopParticle();
                bigWinContinueBtn.SetActive(false);
                HideBigWinContent();
            }).id;

            return tweenDuration;
        }

        /// <summary>
        /// The big-win audio fades out at once; the actual teardown and flag reset run 1.5 seconds
        /// later.
        /// </summary>
        private void HideBigWinContent()
        {
            if (audioManager != null)
            {
                audioManager.FadeOutBigWinSfx();
                audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashFadeSfx, false);
            }

            LeanTween.delayedCall(this.gameObject, 1.5f, () =>
            {
                this.StopBigWinAnimation();
                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
                spinManager.inChecking = false;
                bigWinContent.SetActive(false);
                SlotMachineEvent.DoBigWinEvent(false);
                EnableCommonAsset(false);
                spinManager.inBigWin = false;
                WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);

                // The background music stays faded for the active controller's coin loop time and
                // then fades back. The free-spin controller supplies that time in free-spin mode
                // and the play controller does otherwise.
                float coinLoopTime = spinManager.enterFreeSpinMode ? freeController.CoinLoopTime() : playController.CoinLoopTime();
                LeanTween.delayedCall(this.gameObject, coinLoopTime, () =>
                {
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
                });

                // The winning event is raised with the slot data only after the big win is
                // cleared, and the music for the current mode is restored afterwards.
                SlotMachineEvent.DoWinning(spinManager.slotdata);
                this.PlayCurrentModeBGM(spinManager.currentMode);
                
                
                bigWinContinueBtn.SetActive(false);
            });
        }

        /// <summary>
        /// Mode 1 selects the free-spin music and any other value selects the default music.
        /// Without a game audio manager it falls back to the shared SM_AudioManager instance, which
        /// only switches the mode and sets no win BGM.
        /// </summary>
        private void PlayCurrentModeBGM(int mode)
        {
            if (audioManager != null)
            {
                if (mode != 1)
                {
                    audioManager.EnterDefault();
                    WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.normalWinBgm, true);
                }
                else
                {
                    audioManager.EnterFreeSpin();
                    WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.freeWinBgm, true);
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
