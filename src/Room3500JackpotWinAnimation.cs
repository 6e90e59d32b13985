/*
 * Shows a jackpot win popup and counts the prize up on screen. ActivateJackpotAnimation enables
 * the object and hands off to AnimateWIn, which fades in the backdrop, starts the music and coin
 * particles after 1 s, and after 2 s tweens the amount text from 0 to the prize. A collect button
 * appears 6 s after activation. If the player presses it, the count is cancelled, the final figure
 * is shown, and the popup hides 1.5 s later. If the count finishes on its own, the popup holds for
 * 6 s and then hides. Either way FadeOutJackpot slides the popup away, restores normal music,
 * resets the object and only then runs the caller's finish callback.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class Room3500JackpotWinAnimation : MonoBehaviour, ILanguageManager,IJackpotWinAnimation
{
    
    [SerializeField]
    public GameObject playControllerAmountTxt;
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

    public float displayCoinLoopTime = 35f;

    private Action callBackOnExit;

    /// <summary>
    /// Kept so the collect button can write the exact prize without waiting for the tween to reach
    /// it.
    /// </summary>
    private long finalJackpotWinAmount;
    /// <summary>
    /// LeanTween id of the running count tween, used by the collect button to cancel it.
    /// </summary>
    private int jackpotWinAmountTween;

    /// <summary>
    /// Saved so the button path, DoHideJackpot, can pass the same finish callback to FadeOutJackpot
    /// as the natural path does.
    /// </summary>
    private Action onFinishAnimateAction;

    protected GameAudioManager audioManager;
    private SpinManager spinManager;



    void Awake()
    {
        // Both managers are looked up once here, so they must already exist in the scene when this
        // object wakes.
        spinManager = FindObjectOfType<SpinManager>();
        audioManager = FindObjectOfType<GameAudioManager>();
        // Resets and hides the popup at startup; it only appears again through
        // ActivateJackpotAnimation.
        ExitJackpotWinAnimation();
        closeButtonObject.SetActive(false);
        LanguageManager.Register(this);
    }

    void OnEnable()
    {
        // Subscribing on enable and unsubscribing on disable keeps exactly one click handler
        // attached for each time the popup is shown.
        closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
    }

    void OnDisable()
    {
        closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
    }

    private void SpeedUpJackpotWinAnimation()
    {
        Debug.Log("Button clicked!!!!!!!!! ");

        if(audioManager != null)
        {
            if(audioManager.clip.popUpBtnClick != null)
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
        }
        

        // Cancelling the count means its completion callback never runs, so it cannot schedule a
        // second fade-out; DoHideJackpot becomes the only exit.
        LeanTween.cancel(jackpotWinAmountTween);

        closeButtonObject.SetActive(false);
        // The format groups thousands and always keeps one digit, e.g. 1234567 gives "1,234,567"
        // and 0 gives "0".
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");

        audioManager.StopAudioSourceSFX();

        StopBurstParticle();
        // Leaves the final figure on screen for 1.5 s before the popup starts to hide.
        LeanTween.delayedCall(1.5f, DoHideJackpot);

    }
    
    private void DoHideJackpot () {
        if(jackpotExitSfx != null) {
            audioManager.PlaySfx(jackpotExitSfx);
        }
        // Pushes the spin's total win to the play tray before the fade, matching the
        // natural-finish path.
        SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
        FadeOutJackpot(onFinishAnimateAction);
    }

    private void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        onFinishAnimateAction = onFinishedAction;
        finalJackpotWinAmount = totalBonusAmount;

        // With the default displayCoinLoopTime of 35, the count takes 35 s whatever the jackpot
        // type.
        float displayJackpotAnimationTime = DisplayTime(jackpotType);

        SwitchJackpotSpriteAsset(jackpotType);

        // Fades the backdrop to half opacity over 0.5 s; FadeOutJackpot and the reset bring it
        // back to 0.
        LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);
        LeanTween.delayedCall(gameObject, 1f, () => {
            audioManager.PlayJackpotWinAnimationBGM();
            backCoinParticle.Play();
            frontCoinParticle.Play();
        });
        LeanTween.delayedCall(2f, () => {
            audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);

            jackpotAmountTxt.SetActive(true);

            // The tween runs a factor from 0 to 1 and multiplies it by the prize, e.g. 2,000,000
            // at factor 0.25 shows "500,000". Its id is stored so the collect button can cancel
            // it.
            jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0f, 1f, displayJackpotAnimationTime).setOnUpdate((float modifier) =>
            {
                jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((double)modifier * totalBonusAmount).ToString("###,###,###,##0");

            }).setOnComplete(() =>
            {
                StopBurstParticle();
                audioManager.StopAudioSourceSFX();
                // The button is hidden once counting ends, so the player cannot start the button
                // path during the 6 s hold.
                closeButtonObject.SetActive(false);
                Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
                // Holds the finished amount for 6 s, then updates the total win and fades out with
                // the original callback.
                LeanTween.delayedCall(6f, () =>
                {
                    SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                    FadeOutJackpot(onFinishedAction);
                });


            }).id;
        });
        // Counted from activation, not from the start of counting.
        LeanTween.delayedCall(6, ShowJackpotWinButton);

    }

    private void StopBurstParticle()
    {
        backCoinParticle.Stop();
        frontCoinParticle.Stop();
    }

    /// <summary>
    /// Shows the total amount.
    /// </summary>
    /// <param name="value">Value.</param>
    private void ShowTotalAmount(float value)
    {
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
    }

    private void PlayCoinLoopSfx()
    {

        audioManager.PlaySfx(coinLoopSfx);
    }

    /// <summary>
    /// Returns the same inspector duration for every jackpot type.
    /// </summary>
    private float DisplayTime(int jackpotType)
    {
        return displayCoinLoopTime;
    }

    public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        // The object is enabled before any tween is queued, and leftover particles are stopped so
        // the 1 s delayed Play starts cleanly.
        gameObject.SetActive(true);
        StopBurstParticle();
        Handheld.Vibrate();
        SM_TopUIBarManager.Instance.HideAllPopUp();
        AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
    }

    /// <summary>
    /// Fades the backdrop out while sliding the popup down to y = -3 over 0.5 s. All cleanup waits
    /// for the slide to finish.
    /// </summary>
    private void FadeOutJackpot(Action onFinishedAction = null)
    {
        LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);
        LeanTween.moveY(gameObject, -3f, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            // Reports that the jackpot has ended before the music is restored and the popup is
            // reset.
            SlotMachineEvent.DoJackpotEvent(false);
            Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");

            // The music is switched back to the default only when AudioManager reports it is
            // available.
            if (AudioManager.IsAvailable)
            {
                audioManager.StopAudioSourceBGM();
                
                audioManager.EnterDefault();
                Debug.Log("<color=red>Play Back Normal BGM</color>");
            }

            // The reset runs before the finish callback, so the callback always sees the popup
            // hidden and back at its start position.
            ExitJackpotWinAnimation();
            if (onFinishedAction != null)
                onFinishedAction();
        });

    }

    /// <summary>
    /// The stored action runs on every reset, including the ones at the end of each fade-out.
    /// </summary>
    public void SetCallBackOnExit(Action callBackAction)
    {
        callBackOnExit = callBackAction;
    }

    //reset animation for next time
    private void ExitJackpotWinAnimation()
    {
        gameObject.SetActive(false);
        jackpotAmountTxt.SetActive(false);
        // reset position
        gameObject.transform.localPosition = new Vector3(0f, 0f, -3f);
        // reset alpha
        LeanTween.alpha(jackpotFadeBG, 0f, 0.1f);

        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

        if (callBackOnExit != null)
            callBackOnExit();

        // reset play Tray Total text scale
        playControllerAmountTxt.transform.localScale = new Vector3(1.4f, 1.7f, 1f);

        closeButtonObject.SetActive(false);
    }

    private void ShowJackpotWinButton()
    {
        closeButtonObject.SetActive(true);
    }

    /// <summary>
    /// CN gets the collect_CN button sprite; every other locale gets collect.
    /// </summary>
    public void ChangeLanguage(LanguageData data )
    {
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
    /// EN uses the plain sprite names and any other locale uses the CN-suffixed ones. Types 0 to 3
    /// map to Grand, Major, Minor and Mini; any other type leaves the title sprite unchanged.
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

            switch (jackpotType) {
                case 0:
                    jackpotTitle.GetComponent<tk2dSprite> ().SetSprite ("GrandCN");
                    break;
                case 1:
                    jackpotTitle.GetComponent<tk2dSprite> ().SetSprite ("MajorCN");
                    break;
                case 2:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MinorCN");
                    break;
                case 3:
                    jackpotTitle.GetComponent<tk2dSprite> ().SetSprite ("MiniCN");
                    break;
            }
        }
    }

}
