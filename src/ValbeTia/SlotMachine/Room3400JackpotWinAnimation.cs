/*
 * Shows a jackpot win popup. ActivateJackpotAnimation enables the object and passes to AnimateWIn,
 * which schedules delayed calls: the background fades at once, music and coin particles start at 1
 * s, the amount counts up from 0 at 2 s, and the collect button appears at 6 s. The count-up ends
 * in one of two ways. It completes after displayCoinLoopTime, and the popup fades 6 s later. Or
 * the collect button cancels it, shows the final amount and hides the popup 1.5 s later. Both
 * routes refresh the total-win text and end in FadeOutJackpot, which resets the popup through
 * ExitJackpotWinAnimation before calling the finish callback. LanguageManager registration keeps
 * the collect sprite in step with the locale.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine {

    public class Room3400JackpotWinAnimation : MonoBehaviour, ILanguageManager, IJackpotWinAnimation {

        [SerializeField] public GameObject[] jackpotTitleBlink;
        public float displayCoinLoopTime = 35f;
        public GameObject jackpotWinTxt;
        public GameObject jackpotTitle;
        public GameObject jackpotAmountTxt;
        public GameObject closeButtonObject;
        public GameObject jackpotFadeBG;
        public ParticleSystem backCoinParticle;
        public ParticleSystem frontCoinParticle;
        public AudioClip coinLoopSfx;
        public AudioClip jackpotEndCountSfx;
        public AudioClip jackpotExitSfx;

        private Action callBackOnExit;
        private long finalJackpotWinAmount;
        private int jackpotWinAmountTween;
        private Action onFinishAnimateAction;

        protected GameAudioManager audioManager;
        private SpinManager spinManager;

        private void Awake() {
            audioManager = FindObjectOfType<GameAudioManager>();
            spinManager  = FindObjectOfType<SpinManager>();
            // Starts the popup hidden and reset; this also runs the exit callback if one is
            // already set.
            ExitJackpotWinAnimation();
            closeButtonObject.SetActive(false);
            LanguageManager.Register(this);
        }
        private void OnEnable() {
            // Subscribing on enable and unsubscribing on disable keeps one click handler attached
            // only while the popup is active.
            closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
        }

        private void OnDisable() {
            closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
        }

        private void SpeedUpJackpotWinAnimation() {
            Debug.Log("Button clicked!!!!!!!!! ");
            if (audioManager != null && audioManager.clip.popUpBtnClick != null) {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            }

            // The count-up is cancelled by the id saved in AnimateWIn, so its completion path with
            // its own 6 s fade doesn't also run.
            LeanTween.cancel(jackpotWinAmountTween);
            closeButtonObject.SetActive(false);
            // The custom format groups digits and always shows at least one: 1234567 becomes
            // "1,234,567" under a comma-grouping culture, and 0 becomes "0".
            jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");

            audioManager.StopAudioSourceSFX();
            StopBurstParticle();
            // The final amount stays visible for 1.5 s before the popup hides.
            LeanTween.delayedCall(gameObject, 1.5f, DoHideJackpot);
        }

        private void DoHideJackpot() {
            if (jackpotExitSfx != null) {
                audioManager.PlaySfx(jackpotExitSfx);
            }

            // Refreshes the total-win text from the spin data, as the timed path does, before
            // fading.
            SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
            FadeOutJackpot(onFinishAnimateAction);
        }

        private void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null) {
            //Set Variables
            onFinishAnimateAction = onFinishedAction;
            // onFinishAnimateAction serves the click path, while the timed path uses the captured
            // parameter; both hold the same action.
            finalJackpotWinAmount = totalBonusAmount;
            // The jackpot type is ignored here, so every jackpot counts for displayCoinLoopTime
            // (35 s by default).
            var displayJackpotAnimationTime = this.DisplayTime(jackpotType);

            //Set Animation
            this.SwitchJackpotSpriteAsset(jackpotType);
            // Dims the background to half alpha over 0.5 s.
            LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);

            LeanTween.delayedCall(gameObject, 1f, () => {
                this.audioManager.PlayJackpotWinAnimationBGM();
                this.backCoinParticle.Play();
                this.frontCoinParticle.Play();
            });

            LeanTween.delayedCall(gameObject, 2f, () => {
                audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);
                this.jackpotAmountTxt.SetActive(true);
                // The tween runs a modifier from 0 to 1 that scales the total, so a total of
                // 2,000,000 at 0.25 shows 500,000. Casting to double keeps the product in double
                // precision rather than float for large amounts.
                this.jackpotWinAmountTween = LeanTween.value(this.jackpotAmountTxt, 0, 1, displayJackpotAnimationTime).setOnUpdate((float modifier) => {
                    this.jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((double) modifier * totalBonusAmount).ToString("###,###,###,##0");
                }).setOnComplete(() => {
                    this.StopBurstParticle();
                    audioManager.StopAudioSourceSFX();
                    // Natural completion hides the collect button, then waits 6 s with the full
                    // amount shown before fading out.
                    this.closeButtonObject.SetActive(false);
                    Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
                    LeanTween.delayedCall(gameObject, 6.0f, () => {
                        // Update amount from server
                        SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                        this.FadeOutJackpot(onFinishedAction);
                    });
                }).id;
            });

            //Callback
            LeanTween.delayedCall(gameObject, 6f, this.ShowJackpotWinButton);
        }

        private void StopBurstParticle() {
            // Stops both coin particle systems together; used at activation, click and count-up
            // completion.
            backCoinParticle.Stop();
            frontCoinParticle.Stop();
        }

        private void ShowTotalAmount(float value) {
            jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
        }

        private void PlayCoinLoopSfx() {
            audioManager.PlaySfx(coinLoopSfx);
        }

        private float DisplayTime(int jackpotType) {
            // Returns the serialized duration whatever jackpotType is passed.
            return displayCoinLoopTime;
        }

        #region Public Interface

        /// <summary>
        /// Entry point: stops particles left over from an earlier run, vibrates the device and
        /// hides top-bar pop-ups before the animation is scheduled.
        /// </summary>
        public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, System.Action onFinishedAction = null) {
            gameObject.SetActive(true);
            StopBurstParticle();
            Handheld.Vibrate();
            SM_TopUIBarManager.Instance.HideAllPopUp();
            AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
        }

        private void FadeOutJackpot(System.Action onFinishedAction = null) {
            // The background alpha goes back to 0 while the popup slides down to world y = -3 over
            // 0.5 s.
            LeanTween.alpha(jackpotFadeBG, 0.0f, 0.5f);
            LeanTween.moveY(gameObject, -3f, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() => {
                // When the slide ends, the jackpot event is raised with false. If AudioManager is
                // available, the normal music returns and the amount text resets to "0". The popup
                // is then reset, and only after that does the caller's callback run, so it sees
                // the popup hidden.
                SlotMachineEvent.DoJackpotEvent(false);
                Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");
                if (AudioManager.IsAvailable) {
                    audioManager.StopAudioSourceBGM();
                    audioManager.EnterDefault();
                    Debug.Log("<color=red>Play Back Normal BGM</color>");
                    jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = "0";
                }

                ExitJackpotWinAnimation();
                if (onFinishedAction != null) {
                    onFinishedAction();
                }
            });
        }

        public void SetCallBackOnExit(Action callBackAction) {
            callBackOnExit = callBackAction;
        }

        private void ExitJackpotWinAnimation() {
            // Deactivates the popup and moves it back to local (0, 0, -3), undoing the slide from
            // FadeOutJackpot so the next showing starts from there. It also clears the background
            // and re-enables the settings and help buttons.
            gameObject.SetActive(false);
            this.jackpotAmountTxt.SetActive(false);
            gameObject.transform.localPosition = new Vector3(0, 0, -3);
            LeanTween.alpha(jackpotFadeBG, 0.0f, 0.1f);
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            if (callBackOnExit != null) {
                callBackOnExit.Invoke();
            }
            closeButtonObject.SetActive(false);
        }

        #endregion

        private void ShowJackpotWinButton() {
            closeButtonObject.SetActive(true);
        }

        public void ChangeLanguage(LanguageData data) {
            // The CN locale gets the "collect_CN" sprite; any other locale gets "collect".
            if (data.localeCode == LocaleCode.CN) {
                closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            }
            else {
                closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect");
            }
        }

        //Set Sprite
        private void SwitchJackpotSpriteAsset(int jackpotType) {
            Debug.Log("languageType: " + LanguageManager.Locale);
            // Types 0 to 3 turn on exactly the matching title-blink object and turn off the other
            // three; type 2, for example, shows only index 2. The array needs at least four
            // entries. Any other type returns before any sprite is set, leaving the title sprites
            // as they were.
            switch (jackpotType) {
                case 0: //Grand
                    this.jackpotTitleBlink[0].SetActive(true);
                    this.jackpotTitleBlink[1].SetActive(false);
                    this.jackpotTitleBlink[2].SetActive(false);
                    this.jackpotTitleBlink[3].SetActive(false);
                    break;
                case 1: //Major
                    this.jackpotTitleBlink[0].SetActive(false);
                    this.jackpotTitleBlink[1].SetActive(true);
                    this.jackpotTitleBlink[2].SetActive(false);
                    this.jackpotTitleBlink[3].SetActive(false);
                    break;
                case 2: //Minor
                    this.jackpotTitleBlink[0].SetActive(false);
                    this.jackpotTitleBlink[1].SetActive(false);
                    this.jackpotTitleBlink[2].SetActive(true);
                    this.jackpotTitleBlink[3].SetActive(false);
                    break;
                case 3: //Mini
                    this.jackpotTitleBlink[0].SetActive(false);
                    this.jackpotTitleBlink[1].SetActive(false);
                    this.jackpotTitleBlink[2].SetActive(false);
                    this.jackpotTitleBlink[3].SetActive(true);
                    break;
                default:
                    return;
            }

            // EN uses the base sprite names, and any other locale uses the CN variants.
            // ChangeLanguage tests for CN instead, so a third locale gets CN titles but the non-CN
            // collect sprite.
            if (LanguageManager.Locale == ValbeTia.Utils.LocaleCode.EN) {
                jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin");

                switch (jackpotType) {
                    case 0: //Grand
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Grand");
                        break;
                    case 1: //Major
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Major");
                        break;
                    case 2: //Minor
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Minor");
                        break;
                    case 3: //Mini
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Mini");
                        break;
                };
            }
            else {
                jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwinCN");

                switch (jackpotType) {
                    case 0: //Grand
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("GrandCN");
                        break;
                    case 1: //Major
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MajorCN");
                        break;
                    case 2: //Minor
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MinorCN");
                        break;
                    case 3: //Mini
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MiniCN");
                        break;
                };
            }
        }
    }

}
