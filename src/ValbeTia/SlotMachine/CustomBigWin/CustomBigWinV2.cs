/*
 * Runs a slot machine's big-win popup: a delayed show sequence, a counting win amount, an optional
 * mega-win stage and a collect button that can cut the popup short. ShowBigWinContent schedules
 * every step with LeanTween delayed calls on this object, and ShowTextBigWinAmount drives the
 * counter. Both the counter's completion and PressBigWinButton end in HideBigWinContent, which
 * after 1.5 seconds resets the shared spinManager flags and restores the current mode's music.
 * Tween ids kept in fields let the button path cancel pending steps. Audio calls are skipped when
 * Awake finds no GameAudioManager.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    /// <summary>
    /// Custom BigWin version 2.0
    /// </summary>
    public class CustomBigWinV2 : BaseBigWin, ILanguageManager, ICustomBigWin
    {
        [SerializeField]
        protected GameObject bigWinContent;
        [SerializeField]
        protected GameObject textBigWinAmount;
        [Space(10f)]
        public float bigWinDelayTime;
        /// <summary>
        /// This is how long the counter runs for a plain big win. A mega win counts for this plus
        /// megaWinDuration (12 + 12 = 24 seconds with the defaults) and switches to the mega
        /// animation once this much time has passed.
        /// </summary>
        public float bigWinDuration = 12f;
        public float megaWinDuration = 12f;
        public float coinCounterDelay;
        public float buttonShowDelay;
        public float enterBigWinSoundDelay = 0.2f;
        public AudioClip enterBigWinSfx;
        public AudioClip coinSfx;

        public GameObject bigWinContinueBtn;
        /// <summary>
        /// This is the amount being counted to. The collect button writes it straight into the text
        /// and tests it against the mega threshold.
        /// </summary>
        protected long bigWinFinalValue;
        protected int _bigwinAmountTween;
        LTDescr bigwinAmountTween;
        tk2dUIItem bigWinButton;
        UnityEngine.UI.Button collectButton;

        protected GameAudioManager audioManager;

        private Action finishOnCompleteAction = null;
        /// <summary>
        /// Set once the timed mega step has played, so pressing collect afterwards does not replay
        /// the mega animation. It is reset at the start of each show.
        /// </summary>
        private bool megaWinIsShow = false;

        LTDescr megaWinSoundDelayTween;

        /// <summary>
        /// Id of the timed mega step. ImmidiateCloseBigWin cancels it so the step cannot fire on a
        /// closed popup.
        /// </summary>
        protected int _megaWinSoundDelayTween;
        [Header("Customization")]
        public ParticleSystem backCoinParticle;
        public string MegaWinAnimationName;

        PlayControllerManagerV5 playController;
        FreeSpinControllerV4 freeController;
        SlotMachineCore currentSlotMachine;
        ReelSpinManagerV3 spinManagerv3;

        protected override void Awake()
        {
            base.Awake();
            playController = FindObjectOfType<PlayControllerManagerV5>();
            freeController = FindObjectOfType<FreeSpinControllerV4>();
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();

            spinManagerv3 = FindObjectOfType<ReelSpinManagerV3>();
            audioManager = FindObjectOfType<GameAudioManager>();

            transform.localPosition = Vector3.zero;


            // Both buttons are optional: a tk2d continue button and a uGUI Button found among the
            // children. Whichever exists is hooked up in OnEnable and shown or hidden together by
            // ActiveCollectButton.
            if (bigWinContinueBtn != null)
            {
                bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            }
            if (gameObject.GetComponentInChildren<UnityEngine.UI.Button>() != null)
            {
                collectButton = gameObject.GetComponentInChildren<UnityEngine.UI.Button>();
            }

            if (bigWinContinueBtn != null)
            {
                bigWinContinueBtn.SetActive(false);
            }
        }

        protected virtual void Start()
        {
            LanguageManager.Register(this);
            DisableBigWinContent();
        }

        protected virtual void OnEnable()
        {
            if (bigWinButton != null)
            {
                bigWinButton.OnClick += PressBigWinButton;
            }
            if (collectButton != null)
            {
                collectButton.onClick.AddListener(PressBigWinButton);
            }
        }

        protected virtual void OnDisable()
        {
            if (bigWinButton != null)
            {
                bigWinButton.OnClick -= PressBigWinButton;
            }
            if (collectButton != null)
            {
                // This removes every listener on the uGUI button, so the next OnEnable leaves
                // exactly one PressBigWinButton listener.
                collectButton.onClick.RemoveAllListeners();
            }
        }

        /// <summary>
        /// Closes the popup early. It stops the counter and shows the final amount at once. If the
        /// timed mega step has not run yet and the amount meets the threshold, it plays the mega
        /// animation. It then stops the particles and closes after 1.5 seconds.
        /// </summary>
        protected virtual void PressBigWinButton()
        {
            if (audioManager != null)
            {
                if (audioManager.clip.popUpBtnClick != null)
                {
                    audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
                }
            }

            Debug.Log("Big Win Closed");
            LeanTween.cancel(_bigwinAmountTween);
            // The format groups digits in threes and always shows at least one digit: under an
            // English culture, 1234567 gives 1,234,567 and 0 stays 0.
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");


            ActiveCollectButton(false);

            if (megaWinIsShow == false)
            {
                // The threshold is the total bet times IsMegaWinRatio. With a total bet of 100 and
                // a ratio of 20, any amount from 2000 up plays the mega animation here.
                if (bigWinFinalValue >= (spinManager.slotdata.totalBet * spinManagerv3.IsMegaWinRatio()))
                {
                    bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                }
            }
            StopParticle();
            LeanTween.delayedCall(gameObject, 1.5f, ImmidiateCloseBigWin);
        }

        protected void ActiveCollectButton(bool isActive = true)
        {
            

            if (collectButton != null)
            {
                collectButton.gameObject.SetActive(isActive);
            }
            if (bigWinContinueBtn != null)
            {
                bigWinContinueBtn.SetActive(isActive);
            }
        }

        /// <summary>
        /// Cancels the timed mega step first, so its animation and sound cannot start after hiding
        /// has begun.
        /// </summary>
        protected void ImmidiateCloseBigWin()
        {
            LeanTween.cancel(_megaWinSoundDelayTween);
            HideBigWinContent();
        }

        /// <summary>
        /// targetValue is where the counter ends and initialValue is where it starts. After this
        /// call the enter sound plays at enterBigWinSoundDelay and the content appears at
        /// bigWinDelayTime. The counter then starts coinCounterDelay later, and the buttons appear
        /// coinCounterDelay + buttonShowDelay after the content.
        /// </summary>
        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            megaWinIsShow = false;
            bigWinFinalValue = targetValue;
            // This stays true for the whole show and is cleared only in the delayed reset inside
            // HideBigWinContent.
            spinManager.inChecking = true;



            SM_TopUIBarManager.Instance.HideAllPopUp();
            if (audioManager != null)
            {
                LeanTween.delayedCall(gameObject, enterBigWinSoundDelay, () => { audioManager.PlaySfx(enterBigWinSfx); });
            }

            LeanTween.delayedCall(gameObject, bigWinDelayTime, () =>
            {
                bigWinContent.SetActive(true);

                StopParticle();
                ChangeLanguage(LanguageManager.CurrentLocaleData());

                LeanTween.delayedCall(gameObject, coinCounterDelay, () =>
                {
                    BigWinTextAnimation(targetValue, initialValue);
                    if (audioManager != null)
                    {
                        audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashSfx, true);
                    }
                });
                // Example: with bigWinDelayTime 1, coinCounterDelay 0.5 and buttonShowDelay 2, the
                // counter starts at 1.5 seconds and the buttons appear at 3.5 seconds.
                LeanTween.delayedCall(gameObject, coinCounterDelay + buttonShowDelay, ShowBigWinButton);
            });
        }

        protected void ShowBigWinButton()
        {
            ActiveCollectButton();
        }


        /// <summary>
        /// The CN locale puts the collect_CN sprite on the tk2d continue button and every other
        /// locale puts collect. The uGUI button is not touched.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                if (bigWinContinueBtn!=null)
                {
                    bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
                }
            }
            else
            {
                if (bigWinContinueBtn != null)
                {
                    bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect");
                }
            }
        }

        protected virtual void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();
            backCoinParticle.Play();
            LeanTween.delayedCall(gameObject, 0.2f, () =>
            {
                textBigWinAmount.SetActive(true);
                ShowTextBigWinAmount(targetValue, initialValue);
            });
        }

        protected void PlayBigWinSound()
        {
            if (audioManager != null)
            {
                if (audioManager.clip.bigWinSfx != null)
                {
                    audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
                }
            }
        }

        protected void PlayMegaWinSound()
        {
            if (audioManager != null)
            {
                if (audioManager.clip.megaWinSfx != null)
                {
                    audioManager.BigWinSfx(audioManager.clip.megaWinSfx);
                }
            }
        }

        public void EnableCommonAsset(bool active)
        {
            textBigWinAmount.SetActive(active);
        }


        /// <summary>
        /// This is an immediate reset used at startup. Unlike HideBigWinContent, it does not wait,
        /// change music or clear inChecking.
        /// </summary>
        protected virtual void DisableBigWinContent()
        {
            StopBigWinAnimation();
            textBigWinAmount.SetActive(false);
            bigWinContent.SetActive(false);
            spinManager.inBigWin = false;

            SlotMachineEvent.DoBigWinEvent(false);
            ActiveCollectButton(false);
        }

        protected void StopParticle()
        {
            backCoinParticle.Stop();
        }

        protected void StopBigWinAnimation()
        {
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
        }

        /// <summary>
        /// The test is strictly greater than the total bet times IsMegaWinRatio, and it reads
        /// slotdata.totalWin rather than the target passed to the show.
        /// </summary>
        protected bool IsMegaWin()
        {
            return ((spinManager.slotdata.totalWin > spinManager.slotdata.totalBet * spinManagerv3.IsMegaWinRatio()));
        }

        /// <summary>
        /// Returns the counter's length in seconds. For a mega win it also schedules the mega step
        /// at bigWinDuration, keeping that step's id.
        /// </summary>
        protected virtual float ShowTextBigWinAmount(long targetValue,
            long initialValue = 0)
        {
            float delayTimes = bigWinDuration;

            if (IsMegaWin())
            {
                delayTimes = bigWinDuration + megaWinDuration;
                _megaWinSoundDelayTween = LeanTween.delayedCall(gameObject, bigWinDuration, () =>
                {
                    bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                    megaWinIsShow = true;
                    PlayMegaWinSound();
                }).id;
            }

            double showingValue = 0;
            /* Show text winvalue */
            _bigwinAmountTween = LeanTween.value(bigWinContent, 0, 1, delayTimes)
                .setOnUpdate((modifier) =>
                {
                    // The value moves linearly from initialValue to targetValue as the tween runs
                    // from 0 to 1. For example, counting from 1000 to 5000, a modifier of 0.25
                    // shows 2000. The format shows no decimals.
                    showingValue = (targetValue - initialValue) * modifier + initialValue;
                    textBigWinAmount.GetComponent<tk2dTextMesh>().text = showingValue.ToString("###,###,###,##0");
                })
                .setOnComplete(() =>
                {
                    StopParticle();
                    ActiveCollectButton(false);
                    HideBigWinContent();
                }).id;

            return delayTimes;
        }

        /// <summary>
        /// Fades the big-win audio at once. After 1.5 seconds it resets the text, re-enables the
        /// top bar's buttons, clears inChecking and inBigWin, hides the content, fires the big-win
        /// event with false, and then runs the coin loop, the win display and the mode music.
        /// </summary>
        protected virtual void HideBigWinContent()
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
                PlayCoinLoop();
                DoDisplayUpdate();
                PlayCurrentModeBGM(spinManager.currentMode);
                ActiveCollectButton(false);
            });
        }

        protected virtual void DoDisplayUpdate()
        {
            SlotMachineEvent.DoWinning(spinManager.slotdata);
        }

        /// <summary>
        /// Runs only when the machine uses a win BGM. It calls BgmFadeInOutWith with true now and
        /// with false after the coin loop time, which comes from the free-spin controller in
        /// free-spin mode and from the play controller otherwise.
        /// </summary>
        protected virtual void PlayCoinLoop()
        {
            float delayTime = 0;
            if (currentSlotMachine.IsWinBgm())
            {
                WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
                delayTime = (spinManager.enterFreeSpinMode) ? freeController.CoinLoopTime() : playController.CoinLoopTime();
                LeanTween.delayedCall(gameObject, delayTime, () =>
                {
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
                });
            }
        }

        /// <summary>
        /// Mode 1 selects free-spin music and any other value selects the default. Without a
        /// GameAudioManager it falls back to SM_AudioManager.Instance and skips the win BGM change.
        /// </summary>
        private void PlayCurrentModeBGM(int mode)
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
