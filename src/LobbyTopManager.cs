/*
 * Runs the lobby top bar: player name and balances, a drop-down menu, four popups (currency,
 * statement, setting, about) and logout. A popup is shown by moving it near the camera and hidden
 * by parking it at (0, 2, -1). The in* flags record which popup is open, with at most one set at a
 * time, and SMGameLobbyManager.inPopUp records whether any is open. Opening a popup turns off the
 * lobby scroll area and turns on camera blur. CloseAllPopUp undoes all of this and is also called
 * by LobbyCurrencyManager, and a full-screen transparent mask closes everything when clicked.
 */
using UnityEngine;
using ValbeTia.Lobby;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class LobbyTopManager : MonoBehaviour, ILanguageManager {

	public GameObject textPlayerName;
	public GameObject textBalance;
	public GameObject textCurrencyBalance;
	public GameObject topMenuButton;
	public GameObject topMenuContent;
	public GameObject topMenuCurrencyButton;
	public GameObject topMenuStatementButton;
	public GameObject topMenuSettingButton;
	public GameObject topMenuAboutButton;
	public GameObject topMenuQuitGameButton;
	public GameObject popUpCurrency;
	public GameObject popUpStatement;
	public GameObject popUpSetting;
	public GameObject popUpAbout;
	public GameObject scrollView;
	public GameObject titleCurrency;
	public GameObject titleStatement;
	public GameObject titleSetting;
	public GameObject titleAbout;
	public GameObject titleLogout;


	private tk2dUIItem menuButton;
	private tk2dUIItem currencyButton;
	private tk2dUIItem statementButton;
	private tk2dUIItem settingButton;
	private tk2dUIItem aboutButton;
	private tk2dUIItem logoutButton;

	public GameObject btnAnnouncement;
	private tk2dUIItem buttonAnnouncement;
	public GameObject buttonCurrency;
	private bool inMenu;
	private bool inCurrency;
	private bool inStatement;
	private bool inSetting;
	private bool inAbout;

	public GameObject transparentMask;

	private LobbyStatementManager statementManager;

	private static LobbyTopManager instance;

	public static LobbyTopManager Instance
	{
		get
		{
			// Unity's bool test is also false for a destroyed object, so the scene is searched
			// again after the cached manager is destroyed; the result is null if none exists.
			if (!instance)
			{
				instance = FindObjectOfType<LobbyTopManager>();
			}
			return instance;
		}
	}

    /// <summary>
    /// CloseAllPopUp already hides the mask; the extra SetActive repeats it.
    /// </summary>
    void transparentMaskClicked()
    {
        this.CloseAllPopUp();
		transparentMask.SetActive(false);
    }

    void Awake()
	{
		// Looked up across the scene; StatementGame calls it, so a LobbyStatementManager must be
		// present.
		statementManager = FindObjectOfType<LobbyStatementManager> ();
		menuButton = topMenuButton.GetComponent <tk2dUIItem>();
		currencyButton = topMenuCurrencyButton.GetComponent <tk2dUIItem>();
		statementButton = topMenuStatementButton.GetComponent <tk2dUIItem>();
		settingButton = topMenuSettingButton.GetComponent <tk2dUIItem>();
		aboutButton = topMenuAboutButton.GetComponent <tk2dUIItem>();
		logoutButton = topMenuQuitGameButton.GetComponent <tk2dUIItem>();
		buttonAnnouncement = btnAnnouncement.GetComponent<tk2dUIItem>();
		// Attached once here rather than in OnEnable, so this handler is not removed when the
		// component is disabled.
		transparentMask.GetComponent<tk2dUIItem>().OnClick += this.transparentMaskClicked;
		ValidateManager();
	}

	void OnEnable()
	{
		menuButton.OnClick += TopMenuSelection;
		currencyButton.OnClick += CurrencyGame;
		statementButton.OnClick += StatementGame;
		settingButton.OnClick += SettingGame;
		aboutButton.OnClick += AboutGame;
		logoutButton.OnClick += LogoutGame;
		buttonAnnouncement.OnClick += AnnouncementClicked;
		// This button acts on press (OnDown), not on release, and toggles the same currency popup
		// as the menu entry.
		buttonCurrency.GetComponent<tk2dUIItem>().OnDown += CurrencyGame;
	}

	void OnDisable()
	{
		menuButton.OnClick -= TopMenuSelection;
		currencyButton.OnClick -= CurrencyGame;
		statementButton.OnClick -= StatementGame;
		settingButton.OnClick -= SettingGame;
		aboutButton.OnClick -= AboutGame;
		logoutButton.OnClick -= LogoutGame;
		buttonAnnouncement.OnClick -= AnnouncementClicked;
		buttonCurrency.GetComponent<tk2dUIItem>().OnDown -= CurrencyGame;
		buttonCurrency.GetComponent<tk2dUIItem>().OnUp -= CloseAllPopUp;
	}

	void Start()
	{
		// EnableBlur uses this field, so it depends on Start having run and on the main camera
		// carrying BlurOptimized.
		mainCameraBlur = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>();
		SetData(DataManager.Instance.playerName, DataManager.Instance.totalCoins, (float)DataManager.Instance.currencyBalance);
		LanguageManager.Register(this);

		// The menu and mask start hidden whatever their state in the scene.
		topMenuContent.SetActive(false);
		transparentMask.SetActive(false);
	}

	void EnableBlur(bool blur)
	{
		mainCameraBlur.enabled=blur;
	}

	void AnnouncementClicked()
	{
		Debug.Log("btnAnnouncementClicked");
		SM_GamePopUpManager.Instance.playGeneralSound ();
		CloseAllPopUp();
	}

	/// <summary>
	/// A null or empty username is stored in DataManager as "-", but the label shows the name as
	/// passed. Coins show as whole numbers with grouping, e.g. 1234567 shows as "1,234,567"; the
	/// currency balance gets two decimals after the currency name, e.g. 1234.5 shows as "1,234.50".
	/// </summary>
	public void SetData(string username, double coinBalance, double currencyBalance)
	{		
		string currencyName = DataManager.Instance.currencyName;
		DataManager.Instance.playerName = string.IsNullOrEmpty(username) ? "-" : username;
		textPlayerName.GetComponent<EasyFontTextMesh>().Text = username;
		textBalance.GetComponent<EasyFontTextMesh>().Text = coinBalance.ToString("###,###,###,##0");
		textCurrencyBalance.GetComponent<EasyFontTextMesh>().Text = (currencyName + " " + currencyBalance.ToString("###,###,###,##0.00"));
	}

	private void TopMenuSelection()
	{
		SM_GamePopUpManager.Instance.playGeneralSound ();
		// Read before inPopUp is cleared below. With no in-game popup, a closed menu opens and an
		// open one closes through CloseAllPopUp. With an in-game popup, everything closes and the
		// menu is hidden.
		bool didOpeningMenu=SMGameLobbyManager.Instance.inGamePopUp;

		if (SMGameLobbyManager.Instance.inPopUp) {
			CloseAllPopUp();
			SMGameLobbyManager.Instance.inPopUp = false;
		}

		if (!didOpeningMenu && !inMenu) {
			ShowMenu (true);
		} else if (!didOpeningMenu && inMenu) {
			((UnityEngine.Behaviour)scrollView.GetComponent<tk2dUIScrollableArea>()).enabled=true;
			transparentMask.SetActive(false);
			CloseAllPopUp();
		} else {
			CloseAllPopUp();
	
			topMenuContent.SetActive(false);
			inMenu = false;
		}

	}

	/// <summary>
	/// The mask is switched on even when isShown is false. The popup openers rely on this to keep
	/// the mask behind the popup, and CloseAllPopUp hides it again right after.
	/// </summary>
	private void ShowMenu(bool isShown = true)
	{
		EnableBlur(isShown);
		topMenuContent.SetActive(isShown);
		transparentMask.SetActive(true);
		inMenu = isShown;

	}


	private void CurrencyGame()
	{	
		// ShowMenu(false) turns blur off first; the open branch turns it back on.
		ShowMenu (false);
		SM_GamePopUpManager.Instance.playGeneralSound ();
		// Toggle: the first call opens the currency popup and parks the others, and the second
		// closes everything.
		if (!inCurrency) {
			inCurrency=true;
			((UnityEngine.Behaviour)scrollView.GetComponent<tk2dUIScrollableArea>()).enabled=false;
			ShowCurrencyRatePopup ();
			popUpStatement.transform.position = new Vector3(0, 2, -1);
			popUpSetting.transform.position = new Vector3(0, 2, -1);
			popUpAbout.transform.position = new Vector3(0, 2, -1);
			inSetting=false;
			inAbout=false;
			inStatement=false;
			SMGameLobbyManager.Instance.inPopUp = true;
			EnableBlur (true);
		} 

		else if (inCurrency) {
			inCurrency=false;
			transparentMask.SetActive(false);
			((UnityEngine.Behaviour)scrollView.GetComponent<tk2dUIScrollableArea>()).enabled=true;
			CloseAllPopUp ();
		}
	}

	/// <summary>
	/// true puts the popup at y -0.08; false parks it at the same hidden spot as the others.
	/// </summary>
	private void ShowCurrencyRatePopup(bool show = true)
	{
		if (show)
		{
			popUpCurrency.transform.position = new Vector3(0, -0.08f, -1);
		}
		else
		{
			popUpCurrency.transform.position = new Vector3(0, 2, -1);
		}
	}

	/// <summary>
	/// Same toggle as CurrencyGame; opening also calls ShowStatement so the rows appear with
	/// whatever data was last stored.
	/// </summary>
	private void StatementGame()
	{		
		ShowMenu (false);
		SM_GamePopUpManager.Instance.playGeneralSound ();
		if (!inStatement) {
			inStatement=true;
			((UnityEngine.Behaviour)scrollView.GetComponent<tk2dUIScrollableArea>()).enabled=false;
			popUpStatement.transform.position = new Vector3(0, 0.06f, -1);
			ShowCurrencyRatePopup(false);
			popUpSetting.transform.position = new Vector3(0, 2, -1);
			popUpAbout.transform.position = new Vector3(0, 2, -1);
			inCurrency=false;
			inSetting=false;
			inAbout=false;
			SMGameLobbyManager.Instance.inPopUp = true;
			statementManager.ShowStatement ();
			EnableBlur(true);
		} 
		else if (inStatement) {
			inStatement=false;
			((UnityEngine.Behaviour)scrollView.GetComponent<tk2dUIScrollableArea>()).enabled=true;
			CloseAllPopUp ();
		}
	}

	/// <summary>
	/// Same toggle pattern for the settings popup, shown at y 0.06.
	/// </summary>
	private void SettingGame()
	{		
		ShowMenu (false);
		SM_GamePopUpManager.Instance.playGeneralSound ();
		if (!inSetting) {
			inSetting=true;
			((UnityEngine.Behaviour)scrollView.GetComponent<tk2dUIScrollableArea>()).enabled=false;
			popUpSetting.transform.position = new Vector3(0, 0.06f, -1);
			ShowCurrencyRatePopup(false);
			popUpStatement.transform.position = new Vector3(0, 2, -1);
			popUpAbout.transform.position = new Vector3(0, 2, -1);
			inCurrency=false;
			inStatement=false;
			inAbout=false;
			SMGameLobbyManager.Instance.inPopUp = true;
			EnableBlur(true);
		} 
		else if (inSetting) {
			inSetting=false;
			((UnityEngine.Behaviour)scrollView.GetComponent<tk2dUIScrollableArea>()).enabled=true;
			CloseAllPopUp ();
		}
	}

	private void AboutGame()
	{		
		ShowMenu (false);
		SM_GamePopUpManager.Instance.playGeneralSound ();
		if (!inAbout) {
			inAbout=true;
			((UnityEngine.Behaviour)scrollView.GetComponent<tk2dUIScrollableArea>()).enabled=false;
			popUpAbout.transform.position = new Vector3(0, 0.06f, -1);
			ShowCurrencyRatePopup(false);
			popUpSetting.transform.position = new Vector3(0, 2, -1);
			popUpStatement.transform.position = new Vector3(0, 2, -1);
			inCurrency=false;
			inStatement=false;
			inSetting=false;
			SMGameLobbyManager.Instance.inPopUp = true;
			EnableBlur(true);
		} 
		else if (inAbout) {
			inAbout=false;
			((UnityEngine.Behaviour)scrollView.GetComponent<tk2dUIScrollableArea>()).enabled=true;
			// CloseAllPopUp also turns blur off through ShowMenu(false), so this call repeats it.
			EnableBlur(false);
			CloseAllPopUp ();
		}
	}

	/// <summary>
	/// Plays the quit sound and shows the exit message with the localized logout title, then closes
	/// the menu and popups; nothing else happens here.
	/// </summary>
	private void LogoutGame()
	{
		ShowMenu (false);
		AudioClipExtension.PlaySfx(UtilityBox.Singleton<SoundBox>.Instance.lobbySound.quitSfx, null, SoundDuckingSetting.DoNotDuck);
		UtilityBox.Singleton<ErrorMessageManager>.Instance.ShowExitMessage (LanguageManager.CurrentLocaleData ().titleLogout);
		CloseAllPopUp ();
	}
		

	/// <summary>
	/// Can be called with nothing open. It hides the menu and blur, clears inPopUp, hides the mask,
	/// turns scrolling back on, parks all four popups and clears every flag.
	/// </summary>
	public void CloseAllPopUp()
	{
		ShowMenu (false);

		SMGameLobbyManager.Instance.inPopUp = false;
		transparentMask.SetActive(false);
		((UnityEngine.Behaviour)scrollView.GetComponent<tk2dUIScrollableArea>()).enabled=true;
		ShowCurrencyRatePopup(false);
		popUpSetting.transform.position = new Vector3(0, 2, -1);
		popUpStatement.transform.position = new Vector3(0, 2, -1);
		popUpAbout.transform.position = new Vector3(0, 2, -1);
		inCurrency=false;
		inStatement=false;
		inSetting=false;
		inAbout=false;
	}

	/// <summary>
	/// A title left unset in the Inspector is skipped.
	/// </summary>
	public void ChangeLanguage (LanguageData manager)
	{
		if (titleCurrency != null)
		{
			titleCurrency.GetComponent <EasyFontTextMesh>().Text = manager.titleCurrency;
		}

		if (titleStatement != null)
		{
			titleStatement.GetComponent <EasyFontTextMesh>().Text = manager.titleStatement;
		}

		if (titleSetting != null)
		{
			titleSetting.GetComponent <EasyFontTextMesh>().Text = manager.titleSettings;
		}

		if (titleAbout != null)
		{
			titleAbout.GetComponent <EasyFontTextMesh>().Text = manager.titleAbout;
		}

		if (titleLogout != null)
		{
			titleLogout.GetComponent <EasyFontTextMesh>().Text = manager.titleMenuLogout;
		}
	}

	private void ValidateManager()
	{
	}

	/// <summary>
	/// Assigned in Start from the main camera; only EnableBlur reads it.
	/// </summary>
	private UnityStandardAssets.ImageEffects.BlurOptimized mainCameraBlur;
}
