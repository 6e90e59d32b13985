/*
 * Runs the slot game's top bar: player name and credit text, music and sound-effect toggles, and
 * three panels (settings, jackpot winner, paytable info), of which TogglePanel keeps at most one
 * open. Awake loads the stored volumes into the toggles and applies the jackpot flag. Start finds
 * the game and paytable objects in the scene and wires the toggles and the transparent close
 * button. OnEnable and OnDisable add and remove the panel-button listeners, and every panel click
 * ends in TogglePanel. Credit is held here: set from login data, then raised by each reported win.
 */
using Fenrivia.Slot;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValbeTia;
using BriveMex;
using ValbeTia.Lobby.Model;
using OneSDK;
using OneSDK.StarterPack;

public class BaseTopPanelMainView : SlotGameBehaviour
{
	[SerializeField]
	private GameObject playerNameObj;

	[SerializeField]
	private GameObject playerCreditObj;

	[SerializeField]
	private GameObject settingBtn, settingObj;

	[SerializeField]
	private GameObject jackpotWinBtn, jackpotEmptyObj, jackpotWinnerPanel, jackpotTotalPanel;

	[SerializeField]
	private GameObject infoBtn;

	[SerializeField]
	private GameObject transparentBtn;

	/// <summary>
	/// Found in Start and may stay null; then the info button is hidden and EnablePaytable does
	/// nothing.
	/// </summary>
	private BasePaytableController paytableObj;

	private IGameHelper gameHelper;

	[SerializeField]
	private Toggle musicToggle, sfxToggle;

	[SerializeField]
	private GameObject topBar;

    /// <summary>
    /// Public so it can be set in the inspector; Awake applies its starting value and
    /// OnJackpotStatus replaces it.
    /// </summary>
    public bool hasJackpot = false;

    public delegate void ClickAction(bool hasMusic, bool hasSfx);

    /// <summary>
    /// Static, so every subscriber hears changes from any instance; raised with both toggle states
    /// whenever either toggle changes.
    /// </summary>
    public static event ClickAction OnSoundSettingChanged;

    bool IsSettingPanelShown
    {
        get { return settingObj.activeSelf; }
        set { settingObj.SetActive(value); }
    }

    /// <summary>
    /// Hides by alpha and raycast blocking rather than SetActive, so the panel stays active; a
    /// hidden panel is invisible and lets clicks pass through. The panel needs a CanvasGroup.
    /// </summary>
    bool IsJackpotWinnerPanelShown
    {
        get { return jackpotWinnerPanel.GetComponent<CanvasGroup>().alpha > 0; }
        set { jackpotWinnerPanel.GetComponent<CanvasGroup>().alpha = value ? 1 : 0;
            jackpotWinnerPanel.GetComponent<CanvasGroup>().blocksRaycasts = value; }
    }

    /// <summary>
    /// Only this flag records whether this view opened the paytable; the paytable controller does
    /// the actual showing.
    /// </summary>
    private bool isInfoPanelShown = false;

    Fenrivia.Slot.GameImpl gameImpl;

    /// <summary>
    /// Running balance: replaced by UpdatePlayerDetail, increased by UpdatePlayerCredit.
    /// </summary>
    private double credit = 0;

	// Use this for initialization
	void Awake ()
	{
		gameHelper = ValbeTiaGameManager.Instance;
		// Any positive stored volume counts as on. Listeners are added only in Start, so setting
		// isOn here triggers no MusicChanged or SfxChanged call.
		musicToggle.isOn = gameHelper.GetMusicVolume() > 0;
		sfxToggle.isOn = gameHelper.GetSfxVolume() > 0;
        transparentBtn.SetActive(false);
        UpdateJackpotAvailability(hasJackpot);
	}

	void Start()
	{
        // FindObjectOfType returns null when no such object is in the scene; BackToLobby and
        // EnablePaytable check for that.
        gameImpl = FindObjectOfType<GameImpl>();
        paytableObj = FindObjectOfType<BasePaytableController>();

		musicToggle.onValueChanged.AddListener(MusicChanged);
		sfxToggle.onValueChanged.AddListener(SfxChanged);

		// Must follow the paytable lookup above, since it decides visibility from paytableObj.
		UpdateInfoAvailability();
		// "close" matches none of the named cases, so it takes the branch that closes every panel.
		transparentBtn.GetComponent<Button>().onClick.AddListener(() => TogglePanel("close"));
        IsSettingPanelShown = false;
        IsJackpotWinnerPanelShown = false;
	}

	void OnEnable()
	{
		// Unity calls OnEnable before Start on first activation and again on each reactivation;
		// OnDisable clears these so clicks don't stack repeated TogglePanel calls.
		settingBtn.GetComponent<Button>().onClick.AddListener(() => TogglePanel("setting"));
		infoBtn.GetComponent<Button>().onClick.AddListener(() => TogglePanel("info"));
		jackpotWinBtn.GetComponent<Button>().onClick.AddListener(() => TogglePanel("jackpot"));
		SetTopBarInteraction(true);
	}

	void OnDisable()
	{
		// Only the three panel buttons lose their listeners here; OnEnable adds them back.
		settingBtn.GetComponent<Button>().onClick.RemoveAllListeners();
		infoBtn.GetComponent<Button>().onClick.RemoveAllListeners();
		jackpotWinBtn.GetComponent<Button>().onClick.RemoveAllListeners();
	}

	/// <summary>
	/// Needs a CanvasGroup on topBar; false makes every control under it ignore input.
	/// </summary>
	public void SetTopBarInteraction(bool isInteractable)
	{
		topBar.GetComponent<CanvasGroup>().interactable = isInteractable;
	}

	public override void OnJackpotStatus(bool isAvailable, JackpotData jackpotData)
	{
		hasJackpot = isAvailable;
		UpdateJackpotAvailability(hasJackpot);
	}

	private void SfxChanged(bool isOn)
	{
        // Raised before the volume is stored, pairing the music toggle's current state with the
        // new effects state. Volume is stored only as 1 or 0.
        OnSoundSettingChanged(musicToggle.isOn, isOn);

        if (isOn) gameHelper.SetSfxVolume(1);
        else if (!isOn) gameHelper.SetSfxVolume(0);
	}

	private void MusicChanged(bool isOn)
	{
        OnSoundSettingChanged(isOn, sfxToggle.isOn);

		if (isOn) gameHelper.SetMusicVolume(1);
		else if (!isOn) gameHelper.SetMusicVolume(0);
	}

	/// <summary>
	/// true shows the win button and total panel and hides the empty placeholder; false does the
	/// reverse.
	/// </summary>
	private void UpdateJackpotAvailability(bool jp = false)
	{
		if (jp)
		{
			jackpotWinBtn.SetActive(jp);
			jackpotEmptyObj.SetActive(!jp);
			jackpotTotalPanel.SetActive(jp);
		}
		else if (!jp)
		{
			jackpotWinBtn.SetActive(jp);
			jackpotEmptyObj.SetActive(!jp);
			jackpotTotalPanel.SetActive(jp);
		}
	}

	private void UpdateInfoAvailability()
	{
		if (paytableObj == null) infoBtn.SetActive(false);
		else infoBtn.SetActive(true);
	}

	/// <summary>
	/// "setting" and "jackpot" toggle their panel, close the other two and show the transparent
	/// button to catch outside taps; "info" toggles the paytable, closes the other two and hides
	/// that button; any other string closes settings and jackpot and clears the info flag. Only the
	/// setting and jackpot branches turn the transparent button on, and both have already closed
	/// the paytable, so the close branch needs no EnablePaytable call.
	/// </summary>
	private void TogglePanel(string type)
	{
		if (type == "setting")
		{
			isInfoPanelShown = false;
			EnablePaytable(false);
			IsSettingPanelShown = !IsSettingPanelShown;
			IsJackpotWinnerPanelShown = false;
			transparentBtn.SetActive(true);
		}

		else if (type == "info")
		{
			IsSettingPanelShown = false;
            IsJackpotWinnerPanelShown = false;
            isInfoPanelShown = !isInfoPanelShown;

            if (isInfoPanelShown) EnablePaytable(isInfoPanelShown);
            else if (!isInfoPanelShown) EnablePaytable(isInfoPanelShown);

            transparentBtn.SetActive(false);
		}

		else if (type == "jackpot")
		{
			IsSettingPanelShown = false;
			isInfoPanelShown = false;
			EnablePaytable(false);
			IsJackpotWinnerPanelShown = !IsJackpotWinnerPanelShown;
			transparentBtn.SetActive(true);
		}

		else
		{
            isInfoPanelShown = false;
			IsSettingPanelShown = false;
			IsJackpotWinnerPanelShown = false;
			transparentBtn.SetActive(false);
		}
	}

	private void EnablePaytable(bool isEnable)
	{
		if (paytableObj != null)
		{
			paytableObj.ActivePayTable(isEnable);
		}
	}

	public bool IsInfoPanelShown()
	{
		return isInfoPanelShown;
	}

	/// <summary>
	/// A null name leaves the name text as it was, but the credit is stored even when the credit
	/// text object is missing. Default double formatting is used, so 1500.5 shows as "1500.5".
	/// </summary>
	public void UpdatePlayerDetail(string name, double _credit)
	{
		if (playerNameObj != null && name != null)
        {
            playerNameObj.GetComponent<TextMeshProUGUI>().text = name;
		}

        if (playerCreditObj != null)
		{
            playerCreditObj.GetComponent<TextMeshProUGUI>().text = _credit.ToString();
		}


        credit = _credit;
	}

    /// <summary>
    /// Adds the win to the stored credit: credit 100 and a win of 25.5 give 125.5. Before any
    /// UpdatePlayerDetail call the base is 0.
    /// </summary>
    public void UpdatePlayerCredit(double _totalWin)
    {
        credit = credit + _totalWin;

        if (playerCreditObj != null)
        {
            playerCreditObj.GetComponent<TextMeshProUGUI>().text = credit.ToString();
        }
    }

	public void BackToLobby()
    {
        if(gameImpl != null) gameImpl.BackToOneS();
	}

	public override void OnLoginInfoReady(string username, double balance)
	{
		UpdatePlayerDetail(username, balance);
	}
}
