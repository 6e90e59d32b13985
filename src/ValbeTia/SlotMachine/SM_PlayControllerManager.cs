// Project class (was missing): the play bar of the old slot framework (spin, stop, auto spin buttons and the win counter).
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;

/// <summary>
/// The play bar: the start button spins (SlotMachineCore.DoSpin), the stop button stops the
/// reels at once, the auto button starts an auto spin; the win counter shows the last win.
/// The spin flow switches the buttons through the static helpers.
/// </summary>
public class SM_PlayControllerManager : PanelController
{
    /// <summary>
    /// Set by the latest Awake and cleared only when that same object is destroyed; the static
    /// helpers do nothing while it is null.
    /// </summary>
    private static SM_PlayControllerManager instance;

    public static SM_PlayControllerManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// The texts of the play bar.
    /// </summary>
    [System.Serializable]
    public class ControlPanel
    {
        [Tooltip("Text, EasyFontTextMesh or tk2dTextMesh showing the last win")]
        public GameObject textTotalWin;
        [Tooltip("Text, EasyFontTextMesh or tk2dTextMesh showing the total bet")]
        public GameObject textTotalBet;
    }

    public ControlPanel controlPanel = new ControlPanel();
    public GameObject slotMachineStartButton;
    public GameObject slotMachineStopButton;
    public GameObject slotMachineAutoStartButton;
    public GameObject slotMachineAutoStopButton;
    /// <summary>
    /// Shown while ShowPanel(false) slides the bar away, and hidden again when it slides back.
    /// </summary>
    public GameObject blockingObject;
    /// <summary>
    /// Spin count passed to StartSpining by the auto start button.
    /// </summary>
    public int defaultAutoSpinCount = 10;
    [HideInInspector]
    public bool disableInstantStop;

    protected SlotMachineCore currentSlotMachine;
    protected SpinManager spinManager;
    protected GameAudioManager audioManager;
    /// <summary>
    /// Resting local Y captured in Awake; ShowPanel slides between it and 10 units below it.
    /// </summary>
    protected float defaultPositionY;
    /// <summary>
    /// The amount the counter last settled on; it is written here but not read in this class.
    /// </summary>
    protected long shownWin;
    /// <summary>
    /// LeanTween id of the running count-up, or -1 when none runs.
    /// </summary>
    protected int coinTween = -1;
    /// <summary>
    /// Set when the looping coin sound starts, so PlayCoinCollectedSfx plays the collected sound
    /// only after a counted win.
    /// </summary>
    protected bool counterForCoinCollectedSfx;

    /// <summary>
    /// Blocks the start and auto start buttons. Set by the input event and
    /// DoDisablePlayControlPanel; cleared by ShowSpinButtonAfter and
    /// DoDisablePlayControlPanel(false).
    /// </summary>
    private bool inputDisabled;
    /// <summary>
    /// The pending delayed ShowSpinButtonAfter, kept so a newer request or DisableSpinButton can
    /// stop it.
    /// </summary>
    private Coroutine showSpinButtonCo;

    protected override void Awake()
    {
        base.Awake();
        instance = this;
        defaultPositionY = transform.localPosition.y;
        if (controlPanel == null)
        {
            controlPanel = new ControlPanel();
        }
    }

    protected virtual void Start()
    {
        currentSlotMachine = FindObjectOfType<SlotMachineCore>();
        // Prefers the machine's own SpinManager and falls back to a scene search.
        spinManager = currentSlotMachine != null && currentSlotMachine.spinManager != null ? currentSlotMachine.spinManager : FindObjectOfType<SpinManager>();
        // audioManager stays null when audio is unavailable, and the coin sound code checks for
        // that.
        if (AudioManager.IsAvailable)
        {
            audioManager = FindObjectOfType<GameAudioManager>();
        }

        SlotUI.AddClick(slotMachineStartButton, OnStartButtonClicked);
        SlotUI.AddClick(slotMachineStopButton, OnStopButtonClicked);
        SlotUI.AddClick(slotMachineAutoStartButton, OnAutoStartButtonClicked);
        SlotUI.AddClick(slotMachineAutoStopButton, OnAutoStopButtonClicked);
        // Only the start and auto start buttons are visible at first.
        SetButton(slotMachineStopButton, false);
        SetButton(slotMachineAutoStopButton, false);
        if (blockingObject != null)
        {
            blockingObject.SetActive(false);
        }
    }

    protected virtual void OnEnable()
    {
        // Each subscription is removed in OnDisable, so a disabled bar receives no events.
        SlotMachineEvent.OnInputDisabledEvent += OnInputDisabled;
        SlotMachineEvent.OnAutoSpinCountChanged += OnAutoSpinCountChanged;
        SlotMachineEvent.UpdateDisplay += UpdateDisplay;
        SlotMachineEvent.OnWinningEvent += OnWinning;
        SlotMachineEvent.OnTotalBetChange += OnTotalBetChange;
    }

    protected virtual void OnDisable()
    {
        SlotMachineEvent.OnInputDisabledEvent -= OnInputDisabled;
        SlotMachineEvent.OnAutoSpinCountChanged -= OnAutoSpinCountChanged;
        SlotMachineEvent.UpdateDisplay -= UpdateDisplay;
        SlotMachineEvent.OnWinningEvent -= OnWinning;
        SlotMachineEvent.OnTotalBetChange -= OnTotalBetChange;
    }

    /// <summary>
    /// The bet changed (the bet buttons): the total bet is shown.
    /// </summary>
    private void OnTotalBetChange(double totalBet)
    {
        // "#,##0" groups thousands with no decimals, so 12345.6 shows as 12,346 with the current
        // culture's separator.
        SlotUI.SetText(controlPanel.textTotalBet, totalBet.ToString("#,##0"));
    }

    /// <summary>
    /// A spin's win is presented: the win counter counts it up.
    /// </summary>
    protected virtual void OnWinning(SlotData data)
    {
        UpdateTotalWinTxt(data.totalWin);
    }

    /// <summary>
    /// The machine's totals changed: the total bet is shown.
    /// </summary>
    public virtual void UpdateDisplay(SlotData data)
    {
        SlotUI.SetText(controlPanel.textTotalBet, data.totalBet.ToString("#,##0"));
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    protected static void SetButton(GameObject buttonObject, bool active)
    {
        if (buttonObject != null)
        {
            buttonObject.SetActive(active);
        }
    }

    #region Buttons

    protected virtual void OnStartButtonClicked()
    {
        // Ignored while input is disabled or when no machine was found.
        if (inputDisabled || currentSlotMachine == null)
        {
            return;
        }

        // The press effect runs alongside; the spin starts in the same call.
        StartCoroutine(TempPressEffect());
        currentSlotMachine.DoSpin();
    }

    protected virtual void OnStopButtonClicked()
    {
        // Acts only while the reels spin.
        if (spinManager == null || !spinManager.inSpinning || disableInstantStop)
        {
            return;
        }

        StopSpinInstantly();
    }

    protected virtual void StopSpinInstantly()
    {
        // Picks the free spin type while free spin mode is on.
        StopSpinInstantly(spinManager.enterFreeSpinMode ? SpinManager.Type.FreeSpin : SpinManager.Type.Spin);
    }

    public void StopSpinInstantly(SpinManager.Type spinType)
    {
        // Hides the stop button first, so it cannot be pressed twice for one spin.
        SetButton(slotMachineStopButton, false);
        spinManager.PrepareInstantStop(spinType);
    }

    protected virtual void OnAutoStartButtonClicked()
    {
        // An auto spin cannot start during a spin.
        if (inputDisabled || spinManager == null || spinManager.inSpinning)
        {
            return;
        }

        spinManager.StartSpining(defaultAutoSpinCount, true);
    }

    protected virtual void OnAutoStopButtonClicked()
    {
        if (spinManager != null)
        {
            spinManager.AutoSpinStopFunction();
        }
    }

    /// <summary>
    /// Space stops during a spin and starts otherwise; each path keeps its own checks.
    /// </summary>
    public override void SpaceBarTrigger()
    {
        if (spinManager != null && spinManager.inSpinning)
        {
            OnStopButtonClicked();
        }
        else
        {
            OnStartButtonClicked();
        }
    }

    protected virtual void OnInputDisabled(bool isDisabled)
    {
        inputDisabled = isDisabled;
    }

    protected virtual void OnAutoSpinCountChanged(int count)
    {
        // Any non-zero count counts as auto spinning and swaps in the auto stop button.
        bool auto = count != 0;
        SetButton(slotMachineAutoStopButton, auto);
        SetButton(slotMachineAutoStartButton, !auto);
    }

    /// <summary>
    /// Darkens the start button for a moment, as a press.
    /// </summary>
    public virtual IEnumerator TempPressEffect()
    {
        yield return StartCoroutine(PressEffect(slotMachineStartButton));
    }

    protected IEnumerator PressEffect(GameObject pressObject)
    {
        if (pressObject == null)
        {
            yield break;
        }

        // Only tk2dSprite buttons are darkened; others still wait 0.1 s.
        tk2dSprite sprite = pressObject.GetComponent<tk2dSprite>();
        if (sprite != null)
        {
            sprite.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        }

        yield return new WaitForSeconds(0.1f);
        if (sprite != null)
        {
            sprite.color = Color.white;
        }
    }

    /// <summary>
    /// Buttons back to their idle look (start shown, stop hidden).
    /// </summary>
    public virtual void NormalStateButton()
    {
        // Left unchanged during a spin, so the stop button stays available.
        if (spinManager != null && spinManager.inSpinning)
        {
            return;
        }

        SetButton(slotMachineStartButton, true);
        SetButton(slotMachineStopButton, false);
    }

    public virtual void DoDisablePlayControlPanel()
    {
        // Hides both start and stop; input stays blocked until DoDisablePlayControlPanel(false) or
        // ShowSpinButton.
        inputDisabled = true;
        SetButton(slotMachineStartButton, false);
        SetButton(slotMachineStopButton, false);
    }

    /// <summary>
    /// true disables the bar as above; false takes input again with the idle buttons.
    /// </summary>
    public virtual void DoDisablePlayControlPanel(bool isDisabled)
    {
        if (isDisabled)
        {
            DoDisablePlayControlPanel();
            return;
        }

        inputDisabled = false;
        NormalStateButton();
    }

    public override void ShowPanel(bool boolean)
    {
        // The bar slides out of view rather than being switched off, so its coroutines
        // (delayed spin button) keep running.
        SetCurrentActivePanelController(this, boolean);
        // Cancels any slide still running, so a quick hide then show does not tween against
        // itself.
        LeanTween.cancel(gameObject);
        LeanTween.moveLocalY(gameObject, boolean ? defaultPositionY : defaultPositionY - 10f, 0.5f)
            .setEase(boolean ? LeanTweenType.easeOutBack : LeanTweenType.easeInBack);

        if (blockingObject != null)
        {
            blockingObject.SetActive(!boolean);
        }
    }

    #endregion

    #region Static helpers

    public static void Show(bool show = true)
    {
        if (instance != null)
        {
            instance.ShowPanel(show);
        }
    }

    public static void ShowSpinButton(float delay)
    {
        if (instance == null)
        {
            return;
        }

        // A new request replaces the pending one, so only the latest delay counts.
        if (instance.showSpinButtonCo != null)
        {
            instance.StopCoroutine(instance.showSpinButtonCo);
        }

        instance.showSpinButtonCo = instance.StartCoroutine(instance.ShowSpinButtonAfter(delay));
    }

    private IEnumerator ShowSpinButtonAfter(float delay)
    {
        // With a zero or negative delay, the body runs at once inside StartCoroutine.
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        showSpinButtonCo = null;
        // Input comes back together with the start button, which is also made clickable again.
        inputDisabled = false;
        SetButton(slotMachineStopButton, false);
        SetButton(slotMachineStartButton, true);
        SlotUI.SetInteractable(slotMachineStartButton, true);
    }

    public static void DisableSpinButton()
    {
        if (instance == null)
        {
            return;
        }

        // Cancels any pending delayed show, so the button cannot reappear after being disabled.
        if (instance.showSpinButtonCo != null)
        {
            instance.StopCoroutine(instance.showSpinButtonCo);
            instance.showSpinButtonCo = null;
        }

        // The start button stays visible but cannot be clicked.
        SlotUI.SetInteractable(instance.slotMachineStartButton, false);
        SetButton(instance.slotMachineStopButton, false);
    }

    public static void OnlyShowSpinButton()
    {
        if (instance == null)
        {
            return;
        }

        // Shows the start button but leaves it not clickable, unlike ShowSpinButton.
        SetButton(instance.slotMachineStartButton, true);
        SlotUI.SetInteractable(instance.slotMachineStartButton, false);
        SetButton(instance.slotMachineStopButton, false);
    }

    public static void ShowStopButton()
    {
        if (instance == null || instance.disableInstantStop)
        {
            return;
        }

        // Swaps start for stop, unless instant stop is disabled.
        SetButton(instance.slotMachineStartButton, false);
        SetButton(instance.slotMachineStopButton, true);
    }

    public static void DisableAutoSpinButton()
    {
        if (instance != null)
        {
            // Only clickability changes; the auto start button stays visible.
            SlotUI.SetInteractable(instance.slotMachineAutoStartButton, false);
        }
    }

    #endregion

    #region Win counter

    /// <summary>
    /// Counts the win up from 0 over CoinLoopTime(), then shows the new balance.
    /// </summary>
    public virtual void UpdateTotalWinTxt(long totalWin)
    {
        // A new win cancels the previous count-up.
        if (coinTween >= 0)
        {
            LeanTween.cancel(coinTween);
        }

        // LeanTween needs a GameObject to tween on, so the bar itself is used when no win text is
        // assigned.
        GameObject target = controlPanel.textTotalWin != null ? controlPanel.textTotalWin : gameObject;
        if (audioManager != null && audioManager.clip != null && audioManager.clip.coinSfx != null && audioManager.asCoinSfx != null)
        {
            counterForCoinCollectedSfx = true;
            audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
        }

        // Example: totalWin 2500 over 1 s shows 1,000 at modifier 0.4. The cast to long truncates,
        // and completion writes the exact total.
        coinTween = LeanTween.value(target, 0f, 1f, CoinLoopTime())
            .setOnUpdate((float modifier) => SlotUI.SetText(controlPanel.textTotalWin, ((long)(modifier * totalWin)).ToString("#,##0")))
            .setOnComplete(() =>
            {
                coinTween = -1;
                shownWin = totalWin;
                SlotUI.SetText(controlPanel.textTotalWin, totalWin.ToString("#,##0"));
                PlayCoinCollectedSfx();
                UpdatePlayerBalance();
            }).id;
    }

    /// <summary>
    /// Plays the collected sound once after a counted win; otherwise it only stops the coin source.
    /// </summary>
    protected virtual void PlayCoinCollectedSfx()
    {
        if (audioManager == null)
        {
            return;
        }

        if (counterForCoinCollectedSfx && audioManager.clip != null && audioManager.clip.coinCollectedSfx != null && audioManager.asCoinSfx != null)
        {
            audioManager.PlayCoinSfx(audioManager.clip.coinCollectedSfx, audioManager.asCoinSfx, false);
        }
        else
        {
            audioManager.StopCoinSourceSfx();
        }

        // Reset, so a call without a new count-up only stops the sound.
        counterForCoinCollectedSfx = false;
    }

    /// <summary>
    /// The top bar shows the balance after the win.
    /// </summary>
    protected virtual void UpdatePlayerBalance()
    {
        if (SM_TopUIBarManager.Instance != null)
        {
            // Asks the top bar to refresh its current balance entry.
            SM_TopUIBarManager.Instance.TopInfoIntegration(null, SM_TopUIBarManager.CURRENT_BALANCE);
        }
    }

    /// <summary>
    /// Stops the counting up and shows the final amount.
    /// </summary>
    protected virtual void CancelCoinTween(long totalWin)
    {
        // Unlike the count-up's completion, no coin sound plays here.
        if (coinTween >= 0)
        {
            LeanTween.cancel(coinTween);
            coinTween = -1;
        }

        shownWin = totalWin;
        SlotUI.SetText(controlPanel.textTotalWin, totalWin.ToString("#,##0"));
        UpdatePlayerBalance();
    }

    public void CancelCoinTweenAnimation(long totalWin)
    {
        CancelCoinTween(totalWin);
    }

    public virtual float CoinLoopTime()
    {
        // Count-up duration in seconds.
        return 1f;
    }

    public virtual void ResetCoinTxtSize()
    {
        if (controlPanel.textTotalWin != null)
        {
            // Puts the win text back to unit scale.
            controlPanel.textTotalWin.transform.localScale = Vector3.one;
        }
    }

    #endregion
}
