/*
 * Shows a full-screen jackpot win popup with a count-up of the won amount, coin particles and
 * music, then slides it away and hands control back to the caller. ActivateJackpotAnimation opens
 * the popup and starts AnimateWIn, which schedules timed LeanTween steps on this gameObject. The
 * count-up either runs to its end, or the collect button cuts it short through
 * SpeedUpJackpotWinAnimation and DoHideJackpot. Both paths end in FadeOutJackpot and then
 * ExitJackpotWinAnimation. The amount, the tween id and the finish callback are stored in fields
 * so the button path can finish the same run the timeline started.
 */
using UnityEngine;
using System;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;

public class Room4000JackpotWinAnimation : MonoBehaviour, ILanguageManager, IJackpotWinAnimation
{
    #region Fields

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

    #endregion

    #region Private Properties

    private Action callBackOnExit;

    /// <summary>
    /// The full prize amount, kept so a button press can jump the counter straight to the final
    /// figure.
    /// </summary>
    private long finalJackpotWinAmount = 0;

    /// <summary>
    /// LeanTween id of the running count-up, used to cancel it when the collect button is pressed.
    /// </summary>
    private int jackpotWinAmountTween;

    /// <summary>
    /// Set from each AnimateWIn call, so only the latest run's callback is invoked after a
    /// button-driven exit.
    /// </summary>
    private Action onFinishAnimateAction; // this action will excute once finished all animate action

    /// <summary>
    /// The handlers are held in fields so OnDisable can remove the same delegate instances that
    /// OnEnable added; new lambdas would not match and would stay subscribed.
    /// </summary>
    private Action closeButtonDownHandler;

    private Action closeButtonUpHandler;

    protected GameAudioManager audioManager;

    private SpinManager spinManager;

    public GameObject lightning_1, lightning_2;

    public Sprite lightningImgEN, lightningImgCN;

    /// <summary>
    /// Set only by ChangeLanguage and read by CloseButtonDown to pick the pressed or released
    /// sprite.
    /// </summary>
    protected LocaleCode currentLanguage;

    /// <summary>
    /// Length in seconds of the amount count-up, which DisplayTime returns for every jackpot type.
    /// </summary>
    public float displayCoinLoopTime = 35f;

    #endregion

    #region Unity Method
    /// <summary>
    /// Hides the popup and resets its position at startup, so it first appears when
    /// ActivateJackpotAnimation activates it.
    /// </summary>
    void Awake()
    {
        audioManager = FindObjectOfType<GameAudioManager>();

        spinManager = FindObjectOfType<SpinManager>();

        ExitJackpotWinAnimation();

        closeButtonObject.SetActive(false);

        LanguageManager.Register(this);
    }

    void OnEnable()
    {
        closeButtonDownHandler = delegate { CloseButtonDown(true); };
        closeButtonUpHandler = delegate { CloseButtonDown(false); };

        closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
        closeButtonObject.GetComponent<tk2dUIItem>().OnDown += closeButtonDownHandler;
        closeButtonObject.GetComponent<tk2dUIItem>().OnUp += closeButtonUpHandler;
    }

    void OnDisable()
    {
        closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
        closeButtonObject.GetComponent<tk2dUIItem>().OnDown -= closeButtonDownHandler;
        closeButtonObject.GetComponent<tk2dUIItem>().OnUp -= closeButtonUpHandler;
    }
    #endregion

    #region Event

    /// <summary>
    /// Swaps the collect button between its pressed and released sprites for EN or CN; any other
    /// locale leaves the sprite unchanged.
    /// </summary>
    public void CloseButtonDown(bool pressDown)
    {
        if (currentLanguage == LocaleCode.EN)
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
    /// Collect-button path: cancelling the tween by id skips its onComplete, so this method stops
    /// the sound and particles itself and shows the exact final amount before scheduling the hide
    /// 1.5 s later.
    /// </summary>
    private void SpeedUpJackpotWinAnimation()
    {
        Debug.Log("Button clicked!!!!!!!!! ");

        if (audioManager != null && audioManager.clip.popUpBtnClick != null)
            audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);

        LeanTween.cancel(jackpotWinAmountTween);

        closeButtonObject.SetActive(false);

        // The format adds thousands separators and keeps at least one digit, e.g. 1234567 becomes
        // "1,234,567" and 0 becomes "0".
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");

        audioManager.StopAudioSourceSFX();

        StopBurstParticle();

        LeanTween.delayedCall(gameObject, 1.5f, DoHideJackpot);
    }

    /// <summary>
    /// Button-path counterpart of the tween's onComplete: it plays the exit sound, refreshes the
    /// total-win text and fades out using the stored callback.
    /// </summary>
    private void DoHideJackpot()
    {
        if (jackpotExitSfx != null)
            audioManager.PlaySfx(jackpotExitSfx);

        SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
        FadeOutJackpot(onFinishAnimateAction);
    }
    /// <summary>
    /// Timeline from the call: the background fades to half alpha over 0.5 s, at 1 s the BGM and
    /// particles start, at 2 s the looping coin sound and count-up start, and at 6 s the collect
    /// button appears. If the count-up ends on its own, the popup fades out 6 s later.
    /// </summary>
    private void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        onFinishAnimateAction = onFinishedAction;

        finalJackpotWinAmount = totalBonusAmount;

        float displayJackpotAnimationTime = DisplayTime(jackpotType);

        SwitchJackpotSpriteAsset(jackpotType);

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

            // Tweens a 0-to-1 factor over displayCoinLoopTime and scales the prize by it, e.g.
            // factor 0.5 on 1,000,000 shows "500,000".
            jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0, 1f, displayJackpotAnimationTime).setOnUpdate(
                (float modifier) =>
                {
                    // The factor is widened to double before multiplying, so large long amounts
                    // are not rounded to float precision.
                    jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((((double)modifier) * totalBonusAmount).ToString("###,###,###,##0"));
                }).setOnComplete(() =>
                    {
                        StopBurstParticle();

                        audioManager.StopAudioSourceSFX();

                        closeButtonObject.SetActive(false);

                        Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");

                        LeanTween.delayedCall(gameObject, 6f, delegate
                        {
                            SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                            FadeOutJackpot(onFinishedAction);
                        });

                    }).id;
        });

        LeanTween.delayedCall(gameObject, 6f, ShowJackpotWinButton);
    }

    private void StopBurstParticle()
    {
        backCoinParticle.Stop();
        frontCoinParticle.Stop();
    }

    private void ShowTotalAmount(float value)
    {
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
    }

    private void PlayCoinLoopSfx()
    {
        audioManager.PlaySfx(coinLoopSfx, null);
    }

    private float DisplayTime(int jackpotType)
    {
        return displayCoinLoopTime;
    }
    #endregion Event


    #region Public Method
    /// <summary>
    /// Entry point: the object must be activated first, because the popup's delayed calls and
    /// tweens are tied to it.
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
    /// Fades the background and drops the popup to y = -3 with a back-ease over 0.5 s. Only after
    /// that move completes does it end the jackpot event, restore the normal BGM when audio is
    /// available, reset the popup and invoke the callback.
    /// </summary>
    private void FadeOutJackpot(Action onFinishedAction = null)
    {
        LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);

        LeanTween.moveY(gameObject, -3f, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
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
                onFinishedAction.Invoke();
        });
    }

    public void SetCallBackOnExit(Action callBackAction)
    {
        callBackOnExit = callBackAction;
    }
    #endregion Public Method

    #region Private Method
    /// <summary>
    /// Shared reset used at startup and after each fade-out: it deactivates the popup, moves it
    /// back from the faded-out y = -3 to y = 0, clears the background, re-enables the top bar
    /// buttons and runs the exit callback.
    /// </summary>
    private void ExitJackpotWinAnimation()
    {
        gameObject.SetActive(false);

        jackpotAmountTxt.SetActive(false);

        gameObject.transform.localPosition = new Vector3(0f, 0f, -3f);
        
        LeanTween.alpha(jackpotFadeBG, 0f, 0.1f);

        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

        if (callBackOnExit != null)
            callBackOnExit();

        closeButtonObject.SetActive(false);
    }

    private void ShowJackpotWinButton()
    {
        closeButtonObject.SetActive(true);
    }

    /// <summary>
    /// Any locale other than CN gets the EN collect sprite and lightning images.
    /// </summary>
    public void ChangeLanguage(LanguageData data)
    {
        currentLanguage = data.localeCode;

        if (data.localeCode == LocaleCode.CN)
        {
            closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            lightning_1.GetComponent<SpriteRenderer>().sprite = lightningImgCN;
            lightning_2.GetComponent<SpriteRenderer>().sprite = lightningImgCN;
        }
        else
        {
            closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect");
            lightning_1.GetComponent<SpriteRenderer>().sprite = lightningImgEN;
            lightning_2.GetComponent<SpriteRenderer>().sprite = lightningImgEN;
        }
    }

    /// <summary>
    /// Reads LanguageManager.Locale, so non-EN locales get the CN assets. Jackpot types 0 to 3
    /// select the title sprite; any other value returns after only the win text sprite is set,
    /// leaving the title and lightning sprites as they were.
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
                default:
                    return;
            }

            lightning_1.GetComponent<SpriteRenderer>().sprite = lightningImgEN;
            lightning_2.GetComponent<SpriteRenderer>().sprite = lightningImgEN;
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
                default:
                    return;
            }

            lightning_1.GetComponent<SpriteRenderer>().sprite = lightningImgCN;
            lightning_2.GetComponent<SpriteRenderer>().sprite = lightningImgCN;
        }
    }
    #endregion Private Method
}
