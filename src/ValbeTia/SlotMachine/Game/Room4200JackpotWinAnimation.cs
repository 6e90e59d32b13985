/*
 * Full-screen jackpot win popup for this room. ActivateJackpotAnimation enables the object and
 * runs AnimateWIn: the background fades to half alpha, and at 1 s the jackpot BGM and coin
 * particles start. At 2 s the amount counts from 0 over displayCoinLoopTime, and at 6 s the
 * collect button appears. The popup leaves 6 s after the count ends, or 1.5 s after collect is
 * pressed; both paths end in FadeOutJackpot, which slides the object down, restores BGM, resets
 * the object and then calls the finish action. The locale stored by ChangeLanguage picks the
 * normal and pressed button sprites.
 */
using System;
using UnityEngine;

using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room4200JackpotWinAnimation : MonoBehaviour, ILanguageManager, IJackpotWinAnimation
    {

        [SerializeField]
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

        /// <summary>
        /// Count duration used for every jackpot type; the default is 35 s.
        /// </summary>
        public float displayCoinLoopTime = 35f;
        /// <summary>
        /// Run by ExitJackpotWinAnimation on every reset, once it is set.
        /// </summary>
        private Action callBackOnExit;

        private long finalJackpotWinAmount;
        private int jackpotWinAmountTween;
        /// <summary>
        /// Kept so the collect path can pass the same finish action to FadeOutJackpot that the
        /// count's completion uses.
        /// </summary>
        private Action onFinishAnimateAction;

        protected GameAudioManager audioManager;
        /// <summary>
        /// Set only by ChangeLanguage and read by CloseButtonDown for the pressed sprites.
        /// </summary>
        protected LocaleCode currentLanguage;

        private SpinManager spinManager;

        // Use this for initialization
        void Awake()
        {
            // Resets and deactivates the popup straight away, so it starts hidden, and registers
            // for locale changes afterwards.
            audioManager = FindObjectOfType<GameAudioManager>();
            spinManager = FindObjectOfType<SpinManager>();
            ExitJackpotWinAnimation();
            closeButtonObject.SetActive(false);
            LanguageManager.Register(this);
        }

        private void OnEnable()
        {
            // The three button handlers are added here and removed in OnDisable, so each
            // activation subscribes once.
            closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
            closeButtonObject.GetComponent<tk2dUIItem>().OnDown += CloseButtonPressed;
            closeButtonObject.GetComponent<tk2dUIItem>().OnUp += CloseButtonReleased;
        }

        private void OnDisable()
        {
            closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
            closeButtonObject.GetComponent<tk2dUIItem>().OnDown -= CloseButtonPressed;
            closeButtonObject.GetComponent<tk2dUIItem>().OnUp -= CloseButtonReleased;
        }

        private void CloseButtonPressed() { CloseButtonDown(true); }
        private void CloseButtonReleased() { CloseButtonDown(false); }

        /// <summary>
        /// Swaps to the pressed or the normal collect sprite for EN or CN; under any other locale
        /// the sprite is left unchanged.
        /// </summary>
        public void CloseButtonDown(bool pressDown)
        {
            if(currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_down");
                }
                else
                {
                    closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect");
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN_down");
                }
                else
                {
                    closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN");
                }
            }
        }

        /// <summary>
        /// Collect press: stops the count where it is, writes the exact total, stops coin audio and
        /// particles, and starts the hide after 1.5 s.
        /// </summary>
        private void SpeedUpJackpotWinAnimation()
        {
            Debug.Log("Button clicked!!!!!!!!! ");
            if (audioManager != null && audioManager.clip.popUpBtnClick != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            }
            LeanTween.cancel(jackpotWinAmountTween);
            closeButtonObject.SetActive(false);
            jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");
            

            audioManager.StopAudioSourceSFX();
            StopBurstParticle();

          
            LeanTween.delayedCall(gameObject, 1.5f, DoHideJackpot);
        }

        /// <summary>
        /// Pushes the slot data's totalWin to the play controller's total-win text before the popup
        /// slides out.
        /// </summary>
        void DoHideJackpot()
        {
            if (jackpotExitSfx != null)
            {
                audioManager.PlaySfx(jackpotExitSfx);
            }

            SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
            FadeOutJackpot(onFinishAnimateAction);
        }

        /// <summary>
        /// jackpotType only picks the title sprites and is passed to DisplayTime. totalBonusAmount
        /// becomes both the count target and the figure that a collect press writes.
        /// </summary>
        void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
        {
            onFinishAnimateAction = onFinishedAction;

            finalJackpotWinAmount = totalBonusAmount;
            float displayJackpotAnimationTime = DisplayTime(jackpotType);


            SwitchJackpotSpriteAsset(jackpotType);

            // Fades the background to 0.5 alpha over 0.5 s; FadeOutJackpot and
            // ExitJackpotWinAnimation take it back to 0.
            LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);

            LeanTween.delayedCall(gameObject, 1f, () =>
            {
                audioManager.PlayJackpotWinAnimationBGM();
                backCoinParticle.Play();
                frontCoinParticle.Play();
            });

            LeanTween.delayedCall(gameObject, 2f, () =>
                {
                    audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);
                    jackpotAmountTxt.SetActive(true);

                    // The value runs from 0 to 1 and each update multiplies it by the total in
                    // double, e.g. a modifier of 0.25 on 400,000 shows 100,000.
                    jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0, 1, displayJackpotAnimationTime)
                        .setOnUpdate(
                            (float modifier) =>
                            {
                                jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((double)modifier * totalBonusAmount).ToString("###,###,###,##0");
                            }
                        ).setOnComplete(
                            () =>
                            {
                                // Natural end: stops particles and audio, hides the button, then
                                // waits 6 s before the same update and fade that a collect press
                                // uses.
                                StopBurstParticle();
                                audioManager.StopAudioSourceSFX();
                                closeButtonObject.SetActive(false);
                                Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");

                                LeanTween.delayedCall(this.gameObject, 6f, () =>
                                    {
                                        SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                                        FadeOutJackpot(onFinishedAction);
                                    });
                            }
                        ).id;
                });

            // The button appears 4 s into the count; with the default 35 s count it stays
            // available for most of the run.
            LeanTween.delayedCall(gameObject, 6f, ShowJackpotWinButton);
            

            
        }

        void StopBurstParticle()
        {
            backCoinParticle.Stop();
            frontCoinParticle.Stop();
        }

        void ShowTotalAmount(float value)
        {
            jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
        }

        void PlayCoinLoopSfx()
        {
            audioManager.PlaySfx(coinLoopSfx);
        }

        /// <summary>
        /// Returns displayCoinLoopTime whatever the jackpot type.
        /// </summary>
        float DisplayTime(int jackpotType)
        {
            float animationDuration = displayCoinLoopTime;
            return animationDuration;
        }

        /// <summary>
        /// Entry point. Enabling the object first runs OnEnable, which subscribes the button
        /// handlers. It then vibrates the device, closes other popups and starts the animation.
        /// </summary>
        public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
        {
            gameObject.SetActive(true);

            StopBurstParticle();
            Handheld.Vibrate();

            SM_TopUIBarManager.Instance.HideAllPopUp();
            AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
        }

        /// <summary>
        /// Fades the background and eases the object down to y = -3 over 0.5 s. On completion it
        /// raises the jackpot event as false, restores default BGM only if
        /// AudioManager.IsAvailable, and resets the object. The finish action is called last.
        /// </summary>
        void FadeOutJackpot(Action onFinishedAction = null)
        {
            LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);
            LeanTween.moveY(gameObject, -3, 0.5f)
                .setEase(LeanTweenType.easeInBack)
                .setOnComplete(
                    () =>
                    {
                        SlotMachineEvent.DoJackpotEvent(false);

                        Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");

                        if (AudioManager.IsAvailable)
                        {
                            audioManager.StopAudioSourceBGM();
                            audioManager.EnterDefault();
                            Debug.Log("<color=red>Play Back Normal BGM</color>");
                        }


                        ExitJackpotWinAnimation();
                        if (onFinishedAction != null)
                        {
                            onFinishedAction();
                        }
                    }
                );
        }

        public void SetCallBackOnExit(Action callBackAction)
        {
            callBackOnExit = callBackAction;
        }

        /// <summary>
        /// Returns to the hidden state: deactivating the object also runs OnDisable, which removes
        /// the button handlers. It hides the amount text and sets the background alpha to 0.
        /// </summary>
        void ExitJackpotWinAnimation()
        {
            gameObject.SetActive(false);
            jackpotAmountTxt.SetActive(false);
            // Puts the object back at (0, 0, -3), so the next slide-down starts from the same
            // place.
            gameObject.transform.localPosition = new Vector3(0, 0, -3);
            LeanTween.alpha(jackpotFadeBG, 0f, 0.1f);

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            if (callBackOnExit != null)
            {
                callBackOnExit();
            }

            closeButtonObject.SetActive(false);

        }

        void ShowJackpotWinButton()
        {
            closeButtonObject.SetActive(true);
        }

        /// <summary>
        /// Stores the locale for CloseButtonDown; CN gets collect_CN and every other locale gets
        /// collect.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            currentLanguage = data.localeCode;

            if (data.localeCode == LocaleCode.CN)
            {
                closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            }
            else
            {
                closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect");
            }
        }

        /// <summary>
        /// Reads LanguageManager.Locale directly: EN uses the plain sprite names and any other
        /// locale the CN ones. Types 0 to 3 map to Grand, Major, Minor and Mini; any other value
        /// leaves the previous title sprite.
        /// </summary>
        private void SwitchJackpotSpriteAsset(int jackpotType)
        {
            Debug.Log("languageType: " + LanguageManager.Locale);
            if (LanguageManager.Locale == LocaleCode.EN)
            {
                jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin");
                switch (jackpotType)
                {
                    case 0:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Grand");
                        break;
                    case 1:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Major");
                        break;
                    case 2:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Minor");
                        break;
                    case 3:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Mini");
                        break;
                }
            }
            else
            {
                jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwinCN");
                switch (jackpotType)
                {
                    case 0:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("GrandCN");
                        break;
                    case 1:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MajorCN");
                        break;
                    case 2:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MinorCN");
                        break;
                    case 3:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MiniCN");
                        break;
                }
            }
        } 
    }
}
