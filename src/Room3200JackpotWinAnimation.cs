/*
 * Shows a jackpot-win popup and runs it as a timeline of LeanTween delayed calls.
 * ActivateJackpotAnimation shows the object and hands off to AnimateWIn. AnimateWIn fades in a
 * background, starts the coin particles and music, and counts the amount text up from 0 to the
 * final value. The collect button appears after 6 seconds; clicking it snaps the text to the final
 * amount and hides the popup 1.5 seconds later. Both the natural end and the click lead into
 * FadeOutJackpot, which slides the popup away, restores the default music, resets the popup
 * through ExitJackpotWinAnimation and then runs the caller's finish action. finalJackpotWinAmount,
 * jackpotWinAmountTween and onFinishAnimateAction carry state from AnimateWIn to the click
 * handler, so AnimateWIn must have run before the button is used.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine;

public class Room3200JackpotWinAnimation : MonoBehaviour, ILanguageManager, IJackpotWinAnimation
{
    /// <summary>
    /// Its sprite is switched between "JPwin" and "JPwinCN" by SwitchJackpotSpriteAsset on each
    /// activation.
    /// </summary>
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
    /// Length in seconds of the count-up tween; DisplayTime returns it for every jackpot type.
    /// </summary>
    public float displayCoinLoopTime = 35f;
    /// <summary>
    /// Set through SetCallBackOnExit and invoked on every ExitJackpotWinAnimation, which also runs
    /// from Awake.
    /// </summary>
    private Action callBackOnExit;
    /// <summary>
    /// Kept so a click can write the exact final amount after the count-up is cancelled midway.
    /// </summary>
    private long finalJackpotWinAmount;
    /// <summary>
    /// LeanTween id of the count-up; it is only assigned 2 seconds into AnimateWIn, when that tween
    /// starts.
    /// </summary>
    private int jackpotWinAmountTween;
    /// <summary>
    /// The finish action saved for the click path; the natural-end path uses the captured parameter
    /// instead.
    /// </summary>
    private Action onFinishAnimateAction;
    protected ValbeTia.SlotMachine.Sound.GameAudioManager audioManager;

    private ValbeTia.SlotMachine.SpinManager spinManager;

    private void Awake()
    {
        this.audioManager = UnityEngine.Object.FindObjectOfType<ValbeTia.SlotMachine.Sound.GameAudioManager>();
        this.spinManager = UnityEngine.Object.FindObjectOfType<ValbeTia.SlotMachine.SpinManager>();
        // Hides the popup and resets its position and background at scene start; the managers are
        // looked up first because the later calls use them.
        this.ExitJackpotWinAnimation();
        this.closeButtonObject.SetActive(false);
        ValbeTia.Utils.LanguageManager.Register(this);
    }

    private void OnEnable()
    {
        // Subscribed only while the popup is active; OnDisable removes it again, which works
        // because delegates built from the same method compare equal.
        this.closeButtonObject.GetComponent<tk2dUIItem>().OnClick += new Action(this.SpeedUpJackpotWinAnimation);
    }

    private void OnDisable()
    {
        this.closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= new Action(this.SpeedUpJackpotWinAnimation);
    }

    private void SpeedUpJackpotWinAnimation()
    {
        UnityEngine.Debug.Log("Button clicked!!!!!!!!! ");
        if (this.audioManager != null && this.audioManager.clip.popUpBtnClick != null)
        {
            this.audioManager.UIButtonSfx(this.audioManager.clip.popUpBtnClick);
        }
        // Cancelling the count-up stops further per-frame text writes before the final amount is
        // written directly below.
        LeanTween.cancel(this.jackpotWinAmountTween);
        this.closeButtonObject.SetActive(false);
        // The format groups thousands and shows 0 as "0"; for example, 1234567 becomes "1,234,567"
        // under a culture that uses comma grouping.
        this.jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = this.finalJackpotWinAmount.ToString("###,###,###,##0");
        this.audioManager.StopAudioSourceSFX();
        this.StopBurstParticle();
        // Keeps the final amount on screen for 1.5 seconds before the popup starts to leave.
        LeanTween.delayedCall(base.gameObject, 1.5f, new Action(this.DoHideJackpot));
    }

    private void DoHideJackpot()
    {
        if (this.jackpotExitSfx != null)
        {
            this.audioManager.PlaySfx(this.jackpotExitSfx, null, false);
        }
        // Refreshes the total-win text from the spin data before the fade, the same as on the
        // natural-end path.
        SM_PlayControllerManager.Instance.UpdateTotalWinTxt(this.spinManager.slotdata.totalWin);
        this.FadeOutJackpot(this.onFinishAnimateAction);
    }

    private void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        this.onFinishAnimateAction = onFinishedAction;
        this.finalJackpotWinAmount = totalBonusAmount;
        // The jackpot type does not affect timing, so with the default this is 35 seconds.
        float displayJackpotAnimationTime = this.DisplayTime(jackpotType);
        this.SwitchJackpotSpriteAsset(jackpotType);
        // Timeline with defaults: background fades to alpha 0.5 at 0 s, music and particles start
        // at 1 s, and the count-up runs from 2 s to 37 s. The popup fades out 6 s after the
        // count-up ends, at 43 s, unless the button is used first.
        LeanTween.alpha(this.jackpotFadeBG, 0.5f, 0.5f);
        LeanTween.delayedCall(base.gameObject, 1f, delegate
        {
            this.audioManager.PlayJackpotWinAnimationBGM();
            this.backCoinParticle.Play();
            this.frontCoinParticle.Play();
        });
        LeanTween.delayedCall(base.gameObject, 2f, delegate
        {
            // The coin sound is played with the loop flag set, so it must be stopped explicitly
            // with StopAudioSourceSFX.
            this.audioManager.PlaySfx(this.audioManager.clip.coinSfx, null, true);
            this.jackpotAmountTxt.SetActive(true);
            this.jackpotWinAmountTween = LeanTween.value(this.jackpotAmountTxt, 0f, 1f, displayJackpotAnimationTime).setOnUpdate(delegate(float modifier)
            {
                // modifier goes from 0 to 1; for a total of 2,000,000 at modifier 0.25 the text
                // shows "500,000". The double product is rounded by the integer-only format.
                this.jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((double)modifier * totalBonusAmount).ToString("###,###,###,##0");
            }).setOnComplete(delegate
            {
                this.StopBurstParticle();
                this.audioManager.StopAudioSourceSFX();
                // Hides the collect button once counting ends, so only the 6-second delayed fade
                // closes the popup from here.
                this.closeButtonObject.SetActive(false);
                UnityEngine.Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
                LeanTween.delayedCall(base.gameObject, 6f, delegate
                {
                    SM_PlayControllerManager.Instance.UpdateTotalWinTxt(this.spinManager.slotdata.totalWin);
                    this.FadeOutJackpot(onFinishedAction);
                });
            }).id;
        });

        // The button appears at 6 s, which with default timing is 4 s into the count-up.
        LeanTween.delayedCall(base.gameObject, 6f, new Action(this.ShowJackpotWinButton));
    }

    private void StopBurstParticle()
    {
        this.backCoinParticle.Stop();
        this.frontCoinParticle.Stop();
    }

    private void ShowTotalAmount(float value)
    {
        this.jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
    }

    private void PlayCoinLoopSfx()
    {
        this.audioManager.PlaySfx(this.coinLoopSfx, null, false);
    }

    private float DisplayTime(int jackpotType)
    {
        return this.displayCoinLoopTime;
    }

    /// <summary>
    /// Public entry point. Activating the object runs OnEnable, which wires up the button. Any
    /// leftover particles are stopped before AnimateWIn starts them again at 1 s.
    /// </summary>
    public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        base.gameObject.SetActive(true);
        this.StopBurstParticle();
        Handheld.Vibrate();
        SM_TopUIBarManager.Instance.HideAllPopUp();
        this.AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
    }

    private void FadeOutJackpot(Action onFinishedAction = null)
    {
        // The background fade and the slide to y = -3 both take 0.5 s; all cleanup waits for the
        // slide's completion.
        LeanTween.alpha(this.jackpotFadeBG, 0f, 0.5f);
        LeanTween.moveY(base.gameObject, -3f, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(delegate
        {
            // Raises the jackpot event with false before audio and state are restored.
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoJackpotEvent(false);
            UnityEngine.Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");
            // The music restore and the reset of the amount text to "0" both happen only when
            // AudioManager.IsAvailable is true.
            if (ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable)
            {
                this.audioManager.StopAudioSourceBGM();
                this.audioManager.EnterDefault();
                UnityEngine.Debug.Log("<color=red>Play Back Normal BGM</color>");
                this.jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = "0";
            }
            // Runs before the finish action, so callBackOnExit fires and the popup is inactive by
            // the time onFinishedAction runs.
            this.ExitJackpotWinAnimation();
            if (onFinishedAction != null)
            {
                onFinishedAction();
            }

        });
    }

    public void SetCallBackOnExit(Action callBackAction)
    {
        this.callBackOnExit = callBackAction;
    }

    private void ExitJackpotWinAnimation()
    {
        // Deactivating triggers OnDisable, which unsubscribes the button click; localPosition is
        // then restored to undo the moveY from FadeOutJackpot.
        base.gameObject.SetActive(false);
        this.jackpotAmountTxt.SetActive(false);
        base.gameObject.transform.localPosition = new Vector3(0f, 0f, -3f);
        LeanTween.alpha(this.jackpotFadeBG, 0f, 0.1f);
        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
        if (this.callBackOnExit != null)
        {
            this.callBackOnExit();
        }
        this.closeButtonObject.SetActive(false);
    }

    private void ShowJackpotWinButton()
    {
        this.closeButtonObject.SetActive(true);
    }

    /// <summary>
    /// A CN locale gets the "collect_CN" button sprite, and every other locale gets "collect".
    /// </summary>
    public void ChangeLanguage(ValbeTia.Utils.LanguageData data)
    {
        if (data.localeCode == ValbeTia.Utils.LocaleCode.CN)
        {
            this.closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            return;
        }
        this.closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect");
    }

    /// <summary>
    /// EN uses the plain sprite names and every other locale uses the CN names. Types 0 to 3 map to
    /// Grand, Major, Minor and Mini. Any other type leaves the title sprite unchanged, after the
    /// win-text sprite has already been set.
    /// </summary>
    private void SwitchJackpotSpriteAsset(int jackpotType)
    {
        UnityEngine.Debug.Log("languageType: " + ValbeTia.Utils.LanguageManager.Locale);
        if (ValbeTia.Utils.LanguageManager.Locale == ValbeTia.Utils.LocaleCode.EN)
        {
            this.jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin");
            switch (jackpotType)
            {
                case 0:
                    this.jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Grand");
                    break;
                case 1:
                    this.jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Major");
                    break;
                case 2:
                    this.jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Minor");
                    break;
                case 3:
                    this.jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Mini");
                    break;
                default:
                    return;
            }
        }
        else
        {
            this.jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwinCN");
            switch (jackpotType)
            {
                case 0:
                    this.jackpotTitle.GetComponent<tk2dSprite>().SetSprite("GrandCN");
                    break;
                case 1:
                    this.jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MajorCN");
                    break;
                case 2:
                    this.jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MinorCN");
                    break;
                case 3:
                    this.jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MiniCN");
                    break;
                default:
                    return;
            }
        }
    }
}
