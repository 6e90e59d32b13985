/*
 * Plays the jackpot win popup: ActivateJackpotAnimation shows it, and AnimateWIn schedules a
 * background fade, coin particles and music, a count-up of the won amount and a collect button.
 * The popup closes either 6 s after the count ends or 1.5 s after the button is pressed. Both
 * paths refresh the total-win display and go through FadeOutJackpot, which slides the popup down,
 * signals the jackpot's end, restores normal music, resets the popup and runs the finish callback.
 * The count tween id is kept so the button can cancel it.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Utils;
using ValbeTia.Utils;

public class Room2400JackpotWinAnimation : MonoBehaviour, ILanguageManager, IJackpotWinAnimation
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
    /// Set through SetCallBackOnExit and invoked by ExitJackpotWinAnimation each time that runs,
    /// including the reset done in Awake.
    /// </summary>
    private System.Action callBackOnExit;
    private long finalJackpotWinAmount;
    /// <summary>
    /// LeanTween id of the count-up, stored so SpeedUpJackpotWinAnimation can cancel it.
    /// </summary>
    private int jackpotWinAmountTween;
    /// <summary>
    /// Finish callback of the current win, kept so the button path can hand it to FadeOutJackpot.
    /// </summary>
    private System.Action onFinishAnimateAction;

    protected GameAudioManager audioManager;
    private SpinManager spinManager;

    void Awake()
    {
        audioManager = FindObjectOfType<GameAudioManager>();
        spinManager = FindObjectOfType<SpinManager>();

        // Starts hidden: inactive, amount text off, background transparent and placed at local (0,
        // 0, -3).
        ExitJackpotWinAnimation();
        closeButtonObject.SetActive(false);
        LanguageManager.Register(this);
    }

    private void OnEnable()
    {
        closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
    }

    private void OnDisable()
    {
        closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
    }

    /// <summary>
    /// Button path: jumps the text straight to the final amount, silences the coin sound and
    /// particles, and starts the fade-out 1.5 s later.
    /// </summary>
    private void SpeedUpJackpotWinAnimation()
    {
        Debug.Log("Button clicked!!!!!!!!! ");

        if (audioManager != null && audioManager.clip.popUpBtnClick != null)
            audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);

        // Stopping the count tween keeps its complete handler from running, so the later 6 s fade
        // in that handler is skipped and only DoHideJackpot updates the total-win text and fades
        // out.
        LeanTween.cancel(jackpotWinAmountTween);
        closeButtonObject.SetActive(false);
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");
        audioManager.StopAudioSourceSFX();
        StopBurstParticle();
        LeanTween.delayedCall(1.5f, DoHideJackpot);
    }

    void DoHideJackpot()
    {
        if (jackpotExitSfx != null)
            audioManager.PlaySfx(jackpotExitSfx);
        SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
        FadeOutJackpot(onFinishAnimateAction);
    }

    private void AnimateWIn(int jackpotType, long totalBonusAmount, System.Action onFinishedAction = null)
    {
        onFinishAnimateAction = onFinishedAction;
        finalJackpotWinAmount = totalBonusAmount;
        // Count duration in seconds by type: 0 gives 35, 1 gives 25, 2 gives 20, 3 gives 15, and
        // anything else 10.
        float displayJackpotAnimationTime = DisplayTime(jackpotType);

        SwitchJackpotSpriteAsset(jackpotType);
        LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);

        // Timeline from this call: at 1 s music and particles start, at 2 s the count begins, at 6
        // s the collect button appears. With type 0 the count runs from 2 s to 37 s, and if
        // untouched the fade-out starts at 43 s.
        LeanTween.delayedCall(gameObject, 1f, () => { audioManager.PlayJackpotWinAnimationBGM(); backCoinParticle.Play(); frontCoinParticle.Play(); });
        LeanTween.delayedCall(2f, () =>
        {
            audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);
            jackpotAmountTxt.SetActive(true);
            jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0, 1, displayJackpotAnimationTime).setOnUpdate((float modifier) =>
            {
                // The tween runs from 0 to 1, and the shown amount is that fraction of the total,
                // e.g. 1,000,000 at 0.25 shows "250,000". The format groups thousands and prints 0
                // rather than an empty string.
                jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((double)modifier * totalBonusAmount).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                StopBurstParticle();
                audioManager.StopAudioSourceSFX();
                // At the natural end the button is hidden, so the 6 s timer below is the only way
                // out.
                closeButtonObject.SetActive(false);

                Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
                LeanTween.delayedCall(6f, () =>
                {
                    SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                    FadeOutJackpot(onFinishedAction);
                });
            }).id;
        });
        LeanTween.delayedCall(6f, ShowJackpotWinButton);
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

    private void PlayCoinLoopSfx()
    {
        audioManager.PlaySfx(coinLoopSfx);
    }

    private float DisplayTime(int jackpotType)
    {
        float t = 10;

        if (jackpotType == 0)
        {
            t = 35;
        }
        else if (jackpotType == 1)
        {
            t = 25;
        }
        else if (jackpotType == 2)
        {
            t = 20;
        }
        else if (jackpotType == 3)
        {
            t = 15;
        }

        else
        {
            t = 10;
        }

        Debug.Log("Jackpot type: " + jackpotType);

        return t;
    }

    /// <summary>
    /// Activates the object before anything is tweened on it, clears any particles still running,
    /// vibrates the device and hides the top bar's popups.
    /// </summary>
    public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, System.Action onFinishedAction = null)
    {
        gameObject.SetActive(true);
        StopBurstParticle();
        Handheld.Vibrate();
        SM_TopUIBarManager.Instance.HideAllPopUp();
        AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
    }

    void FadeOutJackpot(System.Action onFinishedAction = null)
    {
        LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);
        // The popup drops to y -3 with an ease-in-back over 0.5 s while the background fades. The
        // end-of-jackpot event, music restore, reset and callback all wait for this move to
        // finish.
        LeanTween.moveY(this.gameObject, -3f, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            SlotMachineEvent.DoJackpotEvent(false);
            Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");

            // Music is stopped and set back to the default only when AudioManager reports it is
            // available.
            if (AudioManager.IsAvailable)
            {
                audioManager.StopAudioSourceBGM();
                audioManager.EnterDefault();
                Debug.Log("<color=red>Play Back Normal BGM</color>");
            }

            ExitJackpotWinAnimation();
            if (onFinishedAction != null)
                onFinishedAction();
        });
    }

    public void SetCallBackOnExit(System.Action callBackAction)
    {
        callBackOnExit = callBackAction;
    }

    void ExitJackpotWinAnimation()
    {
        gameObject.SetActive(false);
        jackpotAmountTxt.SetActive(false);
        // Returns the popup to its start position, so the next moveY in FadeOutJackpot begins from
        // the same place.
        gameObject.transform.localPosition = new Vector3(0f, 0f, -3f);
        LeanTween.alpha(jackpotFadeBG, 0, 0.1f);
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

    public void ChangeLanguage(LanguageData data)
    {
        // The Chinese locale picks the "collect_CN" sprite, and every other locale gets "collect".
        if (data.localeCode == LocaleCode.CN)
        {
            closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN");
        }
        else
        {
            closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect");
        }
    }

    private void SwitchJackpotSpriteAsset(int jackpotType)
    {
        Debug.Log("languageType: " + LanguageManager.Locale);

        // English uses the plain sprite names, and any other locale uses the names ending in CN.
        // Types outside 0 to 3 leave the title sprite as it was.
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
                default:
                    break;
            }
        }
    }
}
