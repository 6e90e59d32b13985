// Project class (was missing): the jackpot win pop-up of the P-server rooms: shows the won tier, counts the amount up, and closes on collect or by itself.
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// ActivateJackpotAnimation opens the pop-up; AnimateWIn (per room) runs the count; the collect
    /// button skips to the final amount; FadeOutJackpot closes it, restores the game music and runs
    /// the callback (the jackpot game's onComplete).
    /// </summary>
    public class JackpotWinningPopUpAnimation : MonoBehaviour, ILanguageManager, IJackpotWinAnimation
    {
        public GameObject jackpotWinTxt;
        public GameObject jackpotTitle;
        public GameObject jackpotAmountTxt;
        public GameObject closeButtonObject;
        public GameObject jackpotFadeBG;

        public ParticleSystem backCoinParticle;
        public ParticleSystem frontCoinParticle;

        public AudioClip jackpotExitSfx;
        public float displayCoinLoopTime = 35f;

        protected long finalJackpotWinAmount;
        /// <summary>
        /// -1 means no count tween is running; SpeedUpJackpotWinAnimation cancels only when this
        /// holds an id of 0 or more.
        /// </summary>
        protected int jackpotWinAmountTween = -1;
        /// <summary>
        /// Kept so the collect path, which takes no parameter, can hand the same callback to
        /// FadeOutJackpot; cleared when the pop-up fades out.
        /// </summary>
        protected Action onFinishAnimateAction;
        protected GameAudioManager audioManager;
        protected SpinManager spinManager;
        protected LocaleCode currentLanguage;

        /// <summary>
        /// Unlike onFinishAnimateAction this is never cleared, so once set it runs on every later
        /// exit.
        /// </summary>
        private Action callBackOnExit;

        protected virtual void Awake()
        {
            audioManager = FindObjectOfType<GameAudioManager>();
            spinManager = FindObjectOfType<SpinManager>();
            if (closeButtonObject != null)
            {
                tk2dUIItem item = closeButtonObject.GetComponent<tk2dUIItem>();
                if (item != null)
                {
                    // Clicking the collect button goes straight to SpeedUpJackpotWinAnimation.
                    item.OnClick += SpeedUpJackpotWinAnimation;
                }
            }

            // Hides the pop-up and its collect button at load, so it stays hidden until
            // ActivateJackpotAnimation; this also runs callBackOnExit if one is already set.
            ExitJackpotWinAnimation();
            LanguageManager.Register(this);
        }

        protected virtual void OnDestroy()
        {
            LanguageManager.Unregister(this);
        }

        public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
        {
            gameObject.SetActive(true);
            // Coin particles still playing from an earlier showing are stopped before the new
            // count.
            StopBurstParticle();
            if (SM_TopUIBarManager.Instance != null)
            {
                SM_TopUIBarManager.Instance.HideAllPopUp();
            }

            AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
        }

        public void SetCallBackOnExit(Action callBackAction)
        {
            callBackOnExit = callBackAction;
        }

        /// <summary>
        /// Counts the amount up over DisplayTime, then closes after a pause.
        /// </summary>
        protected virtual void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
        {
            onFinishAnimateAction = onFinishedAction;
            finalJackpotWinAmount = totalBonusAmount;
            SwitchJackpotSpriteAsset(jackpotType);
            if (jackpotAmountTxt != null)
            {
                jackpotAmountTxt.SetActive(true);
            }

            // The tween drives a factor from 0 to 1, and each update shows factor times the total:
            // for 1,000,000 a factor of 0.25 shows 250,000. Its id is kept so collect can cancel
            // it.
            jackpotWinAmountTween = LeanTween.value(gameObject, 0f, 1f, DisplayTime(jackpotType)).setOnUpdate((float modifier) =>
            {
                ShowAmount((double)modifier * totalBonusAmount);
            }).setOnComplete(() =>
            {
                StopBurstParticle();
                ActiveCollectButton(false);
                LeanTween.delayedCall(gameObject, 2f, () => FadeOutJackpot(onFinishedAction));
            }).id;

            // The collect button appears only after 1 second, so the start of the count cannot be
            // skipped.
            LeanTween.delayedCall(gameObject, 1f, ShowJackpotWinButton);
        }

        protected float DisplayTime(int jackpotType)
        {
            // Every tier gets the same time; the tier argument is not read here.
            return displayCoinLoopTime;
        }

        protected void StopBurstParticle()
        {
            if (backCoinParticle != null)
            {
                backCoinParticle.Stop();
            }

            if (frontCoinParticle != null)
            {
                frontCoinParticle.Stop();
            }
        }

        protected void ShowJackpotWinButton()
        {
            ActiveCollectButton(true);
        }

        protected void ActiveCollectButton(bool active)
        {
            if (closeButtonObject != null)
            {
                closeButtonObject.SetActive(active);
            }
        }

        /// <summary>
        /// Collect: stops the count at the final amount and closes.
        /// </summary>
        private void SpeedUpJackpotWinAnimation()
        {
            if (jackpotWinAmountTween >= 0)
            {
                // Cancelling the count also drops its completion handler, so the automatic
                // 2-second close is not scheduled and only the close below runs.
                LeanTween.cancel(jackpotWinAmountTween);
                jackpotWinAmountTween = -1;
            }

            ActiveCollectButton(false);
            // The final amount replaces the partial count at once.
            ShowAmount(finalJackpotWinAmount);
            if (audioManager != null)
            {
                audioManager.StopAudioSourceSFX();
            }

            StopBurstParticle();
            // The exit sound and close wait 1.5 seconds so the final amount stays on screen.
            LeanTween.delayedCall(gameObject, 1.5f, () =>
            {
                if (jackpotExitSfx != null && audioManager != null)
                {
                    audioManager.PlaySfx(jackpotExitSfx);
                }

                FadeOutJackpot(onFinishAnimateAction);
            });
        }

        protected void FadeOutJackpot(Action onFinishedAction = null)
        {
            if (jackpotFadeBG != null)
            {
                LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);
            }

            // Signals through SlotMachineEvent that the jackpot has ended, then stops the game
            // music and calls EnterDefault on the audio manager.
            SlotMachineEvent.DoJackpotEvent(false);
            if (audioManager != null)
            {
                audioManager.StopAudioSourceBGM();
                audioManager.EnterDefault();
            }

            // Cleared before the callback runs, so a later collect cannot pass the stored callback
            // on a second time.
            onFinishAnimateAction = null;
            ExitJackpotWinAnimation();
            if (onFinishedAction != null)
            {
                onFinishedAction();
            }
        }

        private void ExitJackpotWinAnimation()
        {
            if (jackpotAmountTxt != null)
            {
                jackpotAmountTxt.SetActive(false);
            }

            ActiveCollectButton(false);
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            // The pop-up is hidden before callBackOnExit runs, so the callback sees it closed.
            gameObject.SetActive(false);
            if (callBackOnExit != null)
            {
                callBackOnExit();
            }
        }

        private void ShowAmount(double amount)
        {
            if (jackpotAmountTxt == null)
            {
                return;
            }

            tk2dTextMesh text = jackpotAmountTxt.GetComponent<tk2dTextMesh>();
            if (text != null)
            {
                // The custom format groups digits in threes with the current culture's group
                // separator and rounds away the fraction: 1234567.6 shows as 1,234,568, and 0
                // shows as 0.
                text.text = amount.ToString("###,###,###,##0");
            }
        }

        public virtual void ChangeLanguage(LanguageData data)
        {
            // Only the locale code is stored; SwitchJackpotSpriteAsset reads
            // LanguageManager.Locale instead.
            currentLanguage = data.localeCode;
        }

        /// <summary>
        /// The tier title (0 Grand, 1 Major, 2 Minor, 3 Mini) in the current language.
        /// </summary>
        protected void SwitchJackpotSpriteAsset(int jackpotType)
        {
            string[] tiers = { "Grand", "Major", "Minor", "Mini" };
            // English uses the plain sprite names and every other locale the CN ones: tier 1 in a
            // non-English locale selects MajorCN, and the win text JPwinCN.
            string suffix = LanguageManager.Locale == LocaleCode.EN ? string.Empty : "CN";
            if (jackpotWinTxt != null && jackpotWinTxt.GetComponent<tk2dSprite>() != null)
            {
                jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin" + suffix);
            }

            // A tier outside 0 to 3 leaves the title sprite as it was.
            if (jackpotType >= 0 && jackpotType < tiers.Length && jackpotTitle != null && jackpotTitle.GetComponent<tk2dSprite>() != null)
            {
                jackpotTitle.GetComponent<tk2dSprite>().SetSprite(tiers[jackpotType] + suffix);
            }
        }
    }
}
