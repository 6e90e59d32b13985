/*
 * Runs the big-win pop-up. ShowBigWinContent stages the entry sound, content, a counting amount
 * and the collect button on chained LeanTween delays. ShowTextBigWinAmount then tweens the shown
 * number from the initial to the target value, switching to the mega-win animation part-way when
 * the spin's win clears the mega threshold. The count ends when it finishes or when
 * PressBigWinButton cancels it and jumps to the final value. Both paths run HideBigWinContent,
 * which clears the big-win flags, fires the winning event and restores the mode's music.
 */
namespace ValbeTia.SlotMachine.CustomBigWin
{
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using ValbeTia.SlotMachine;
    using ValbeTia.SlotMachine.Controller;
    using ValbeTia.SlotMachine.Sound;
    using ValbeTia.Utils;

    public class Room3901CustomBigWin : BaseBigWin, ILanguageManager, ICustomBigWin
    {
        [SerializeField]
        protected GameObject bigWinContent;
        [SerializeField]
        protected GameObject textBigWinAmount;

        [Space(10)]
        public float bigWinDelayTime;
        public float bigWinDuration = 12f;
        public float megaWinDuration = 12f;
        public float coinCounterDelay;
        public float buttonShowDelay;
        public float enterBigWinSoundDelay = 0.2f;
        public AudioClip enterBigWinSfx;
        public AudioClip coinSfx;
        public GameObject bigWinContinueBtn;

        /// <summary>
        /// Target of the current count, kept so a button press can show the exact final figure and
        /// test it against the mega threshold.
        /// </summary>
        private long bigWinFinalValue;
        /// <summary>
        /// Holds the id of whichever tween owns the count: first the 0.2 s start delay from
        /// BigWinTextAnimation, then the value tween from ShowTextBigWinAmount. A single cancel in
        /// PressBigWinButton therefore stops either one.
        /// </summary>
        private int _bigwinAmountTween;
        private LTDescr bigwinAmountTween;
        private tk2dUIItem bigWinButton;
        private Button collectButton;
        private GameAudioManager audioManager;

        private Action finishOnCompleteAction;

        /// <summary>
        /// Set once the delayed mega animation has played, so a later press doesn't restart it;
        /// reset at the start of every show.
        /// </summary>
        bool megaWinIsShow;

        private LTDescr megaWinSoundDelayTween;
        private int _megaWinSoundDelayTween;

        [Header("Customization")]
        public ParticleSystem backCoinParticle;

        public string MegaWinAnimationName;

        private PlayControllerManagerV5 playController;
        private FreeSpinControllerV4 freeController;
        private SlotMachineCore currentSlotMachine;
        private ReelSpinManagerV3 spinManagerv3;

        protected override void Awake()
        {
            base.Awake();
            this.playController = FindObjectOfType<PlayControllerManagerV5>();
            this.freeController = FindObjectOfType<FreeSpinControllerV4>();
            this.currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            this.spinManagerv3 = FindObjectOfType<ReelSpinManagerV3>();
            this.audioManager = FindObjectOfType<GameAudioManager>();
            base.transform.localPosition = Vector3.zero;
            if (this.bigWinContinueBtn != null)
            {
                this.bigWinButton = this.bigWinContinueBtn.GetComponent<tk2dUIItem>();
            }
            if (base.gameObject.GetComponentInChildren<Button>() != null)
            {
                this.collectButton = base.gameObject.GetComponentInChildren<Button>();
            }
            if (this.bigWinContinueBtn != null)
            {
                this.bigWinContinueBtn.SetActive(false);
            }
        }

        private void Start()
        {
            LanguageManager.Register(this);
            this.DisableBigWinContent();
        }

        private void OnEnable()
        {
            if (this.bigWinButton != null)
            {
                this.bigWinButton.OnClick += this.PressBigWinButton;
            }

            if (collectButton != null)
            {
                collectButton.onClick.AddListener(PressBigWinButton);
            }
        }

        private void OnDisable()
        {
            if (this.bigWinButton != null)
            {
                this.bigWinButton.OnClick -= this.PressBigWinButton;
            }

            if (collectButton != null)
            {
                // RemoveAllListeners drops every runtime listener on the button, not only
                // PressBigWinButton, so OnEnable's AddListener never stacks across enable cycles.
                collectButton.onClick.RemoveAllListeners();
            }
        }

        private void PressBigWinButton()
        {
            if (audioManager != null && audioManager.clip.popUpBtnClick != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            }
            Debug.Log("Big Win Closed");
            // Cancelling by id stops whichever count stage is running. The text is then forced
            // visible with the final value, which covers a press made during the 0.2 s before the
            // text appears.
            LeanTween.cancel(this._bigwinAmountTween);
            textBigWinAmount.SetActive(true);
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");
            ActiveCollectButton(false);
            // A press that reaches the mega threshold (final value at least totalBet ×
            // IsMegaWinRatio()) before the delayed mega call has fired plays the mega animation
            // now. megaWinIsShow prevents a replay if it already ran.
            if (!megaWinIsShow && bigWinFinalValue >= spinManager.slotdata.totalBet * spinManagerv3.IsMegaWinRatio())
            {
                this.bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
            }
            this.StopParticle();
            LeanTween.delayedCall(base.gameObject, 0.1f, new Action(this.ImmidiateCloseBigWin));
        }

        private void ActiveCollectButton(bool isActive = true)
        {
            if (this.collectButton != null)
            {
                this.collectButton.gameObject.SetActive(isActive);
            }
            if (this.bigWinContinueBtn != null)
            {
                this.bigWinContinueBtn.SetActive(isActive);
            }
        }

        private void ImmidiateCloseBigWin()
        {
            // Cancelling the pending mega call keeps its animation and sound from firing during or
            // after the close.
            LeanTween.cancel(_megaWinSoundDelayTween);
            base.StartCoroutine(this.HideBigWinContent());
        }

        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            // Per-show state is reset first so a previous win's mega flag and final value don't
            // carry into this one.
            megaWinIsShow = false;
            bigWinFinalValue = targetValue;
            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();
            if (this.audioManager != null)
            {
                LeanTween.delayedCall(base.gameObject, this.enterBigWinSoundDelay, () =>
                {
                    audioManager.PlaySfx(enterBigWinSfx);
                });
            }
            // Timeline from this call: entry sound at enterBigWinSoundDelay, content at
            // bigWinDelayTime, count start at bigWinDelayTime + coinCounterDelay (text 0.2 s
            // later), and button at that sum + buttonShowDelay. Delays of 1, 0.5 and 2 put the
            // button up at 3.5 s.
            LeanTween.delayedCall(base.gameObject, this.bigWinDelayTime, delegate
            {
                bigWinContent.SetActive(true);
                StopParticle();
                // The current locale is applied on each show, so the collect sprite matches a
                // language changed since the last win.
                ChangeLanguage(LanguageManager.CurrentLocaleData());
                LeanTween.delayedCall(this.gameObject, coinCounterDelay, () =>
                {
                    BigWinTextAnimation(targetValue, initialValue);
                    if (audioManager != null)
                    {
                        audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashSfx, true);
                    }
                });
                LeanTween.delayedCall(this.gameObject, this.coinCounterDelay + this.buttonShowDelay, new Action(this.ShowBigWinButton));
            });
        }

        void ShowBigWinButton()
        {
            ActiveCollectButton(true);
        }

        public void ChangeLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                if (this.bigWinContinueBtn != null)
                {
                    this.bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
                }
            }
            else if (this.bigWinContinueBtn != null)
            {
                this.bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect");
            }
        }

        void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();
            backCoinParticle.Play();
            this._bigwinAmountTween = LeanTween.delayedCall(base.gameObject, 0.2f, delegate
            {
                textBigWinAmount.SetActive(true);
                ShowTextBigWinAmount(targetValue, initialValue);
            }).id;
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
            this.textBigWinAmount.SetActive(active);
        }

        /// <summary>
        /// Idle state used from Start: amount text reset to 0 and hidden, content and buttons
        /// hidden, inBigWin cleared and a big-win-ended event fired.
        /// </summary>
        private void DisableBigWinContent()
        {
            this.StopBigWinAnimation();
            this.textBigWinAmount.SetActive(false);
            this.bigWinContent.SetActive(false);
            spinManager.inBigWin = false;
            SlotMachineEvent.DoBigWinEvent(false);
            ActiveCollectButton(false);
        }

        private void StopParticle()
        {
            this.backCoinParticle.Stop();
        }

        private void StopBigWinAnimation()
        {
            this.textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
        }

        private bool IsMegaWin()
        {
            bool ret = false;
            // Strictly greater: with totalBet 100 and a ratio of 20, a totalWin of 2000 is not
            // mega but 2001 is.
            if (spinManager.slotdata.totalWin > spinManager.slotdata.totalBet * spinManagerv3.IsMegaWinRatio())
            {
                ret = true;
            }
            return ret;
        }

        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            float duration = this.bigWinDuration;

            // A mega win lengthens the count by megaWinDuration and schedules the mega animation
            // and sound at bigWinDuration. With the defaults of 12 + 12, the count runs 24 s and
            // turns mega at 12 s.
            if (IsMegaWin())
            {
                duration = this.bigWinDuration + this.megaWinDuration;
                _megaWinSoundDelayTween = LeanTween.delayedCall(base.gameObject, bigWinDuration, delegate
                {
                    bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                    megaWinIsShow = true;
                    PlayMegaWinSound();
                }).id;
            }

            double showingValue = 0;
            this._bigwinAmountTween = LeanTween.value(bigWinContent, 0, 1, duration).setOnUpdate(delegate (float modifier)
            {
                // Linear interpolation of the 0..1 progress: counting from 0 to 1,000,000, a
                // modifier of 0.25 shows 250,000. The format adds group separators and prints 0
                // for zero.
                showingValue = (double)(targetValue - initialValue) * modifier + initialValue;
                textBigWinAmount.GetComponent<tk2dTextMesh>().text = showingValue.ToString("###,###,###,##0");
            }).setOnComplete(delegate ()
            {
                this.StopParticle();
                ActiveCollectButton(false);
                StartCoroutine(this.HideBigWinContent());
            }).id;

            return duration;
        }

        IEnumerator HideBigWinContent()
        {
            // Pops the amount to 1.4× for 3 s, settles it back, then waits 2 s more, so the pop-up
            // stays about 5 s after the count ends.
            LeanTween.scale(textBigWinAmount, new Vector3(1.4f, 1.4f, 1.4f), 0.1f);
            // The cast below assumes the audio manager found in Awake is a Room3901AudioManager;
            // it throws if it is another GameAudioManager type.
            if (audioManager != null)
            {
                ((Room3901AudioManager)audioManager).PlayBigWinAmountZoomSfx();
            }
            yield return new WaitForSeconds(3);
            LeanTween.scale(textBigWinAmount, Vector3.one, 0.1f);
            if (audioManager != null)
            {
                audioManager.FadeOutBigWinSfx();
                audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashFadeSfx, false);
            }
            yield return new WaitForSeconds(2);

            // State is cleared only after the 5 s of waits, so inChecking and inBigWin stay set
            // while the pop-up is still on screen.
            StopBigWinAnimation();
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            spinManager.inChecking = false;
            this.bigWinContent.SetActive(false);

            SlotMachineEvent.DoBigWinEvent(false);
            EnableCommonAsset(false);
            spinManager.inBigWin = false;

            float fadeOutTime = 0;
            if (this.currentSlotMachine.IsWinBgm())
            {
                WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
                // The win music fades in now and back out after the active controller's coin-loop
                // time: the free-spin controller's while enterFreeSpinMode is set, otherwise the
                // play controller's.
                fadeOutTime = spinManager.enterFreeSpinMode ?
                    this.freeController.CoinLoopTime() :
                    this.playController.CoinLoopTime();

                LeanTween.delayedCall(this.gameObject, fadeOutTime, () =>
                {
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
                });
            }

            SlotMachineEvent.DoWinning(spinManager.slotdata);
            PlayCurrentModeBGM(spinManager.currentMode);

            ActiveCollectButton(false);
        }

        private void PlayCurrentModeBGM(int mode)
        {
            if (audioManager != null)
            {
                // Mode 1 selects the free-spin audio set and any other mode gets the default set,
                // each with its matching win music when the machine uses one.
                if (mode != 1)
                {
                    audioManager.EnterDefault();
                    if (currentSlotMachine.IsWinBgm())
                    {
                        WinBgmGameAudioManager.ChangeWinBgmWith(
                            audioManager, audioManager.clip.normalWinBgm, true);
                    }
                }
                else
                {
                    audioManager.EnterFreeSpin();
                    if (currentSlotMachine.IsWinBgm())
                    {
                        WinBgmGameAudioManager.ChangeWinBgmWith(
                            audioManager, audioManager.clip.freeWinBgm, true);
                    }
                }
            }
            else
            {
                // Without a GameAudioManager, SM_AudioManager.Instance handles the mode switch and
                // no win music changes.
                if (mode != 1)
                    SM_AudioManager.Instance.EnterDefault();
                else
                    SM_AudioManager.Instance.EnterFreeSpin();
            }
        }
    }
}
