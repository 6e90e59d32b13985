/*
 * Shows a single modal message popup with either one confirm button or a confirm and a cancel
 * button, and runs the callback tied to the pressed button. Each public Show*Message method does
 * nothing while inErrorMessage is set. Otherwise it hides other popups and the loading indicator,
 * sets the flag and calls Show with the callbacks that decide where the player goes next. Show
 * slides the content in and sets Time.timeScale to 0 once the tween ends, and a button press hides
 * the popup and runs its callback. Each callback restores Time.timeScale to 1 and clears
 * inErrorMessage so the next message can appear, while ErrorCode turns a numeric code into
 * localized text and shows it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using OneSDK.StarterPack;
using UtilityBox;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine;
using ValbeTia.Lobby;

public class ErrorMessageManager : Singleton<ErrorMessageManager>, ILanguageManager
{
    /// <summary>
    /// Callback run when a popup button is pressed; the Show*Message methods pass private methods
    /// of this class.
    /// </summary>
    public delegate void ButtonPressed();

    [Header("Component")]
    public GameObject button1;
    public GameObject button2;
    public GameObject button3;
    public GameObject text;
    public GameObject transparentBackground;
    public GameObject content;
    public GameObject errorObject;

    private IGameHelper m_gameHelper;

    /// <summary>
    /// Set while a popup is open. Every Show*Message method checks it, so a second message is
    /// dropped rather than replacing the first, and every button callback clears it.
    /// </summary>
    private bool inErrorMessage = false;
    /// <summary>
    /// Set by Show: button1 and button3 run btnOkPressed, and button2 runs btnCancelPressed.
    /// </summary>
    private ButtonPressed btnOkPressed;
    private ButtonPressed btnCancelPressed;

    /// <summary>
    /// Remembered from Show and passed to Hide when a button is pressed.
    /// </summary>
    private bool _withAnimation;
    /// <summary>
    /// Seconds the slide-in tween takes when Show is called with withAnimation true; without it the
    /// tween takes 0 seconds.
    /// </summary>
    private const float animationLength = 0.5f;

    /// <summary>
    /// Layout chosen by Show: ErrorTypeOne when a cancel callback is given (confirm and cancel
    /// buttons), ErrorTypeTwo otherwise (single confirm button).
    /// </summary>
    public enum ErrorType
    {
        ErrorTypeOne = 1,
        ErrorTypeTwo = 2
    }


    void Awake()
    {
        // If Instance already refers to a manager on another object, this duplicate object is
        // destroyed; otherwise the object is kept across scene loads.
        if (Instance && Instance.gameObject != this.gameObject)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
        }
        // Game helper used by the callbacks that return to the lobby.
        m_gameHelper = BriveMex.ValbeTiaGameManager.Instance;
    }

    void Start()
    {
        // Button1 is confirm and button2 is cancel in the two-button layout, and button3 is the
        // lone confirm in the one-button layout.
        tk2dUIItem tk2dOKButton = button1.GetComponent<tk2dUIItem>();
        tk2dOKButton.OnClick += button1Pressed;

        tk2dUIItem tk2dCancelButton = button2.GetComponent<tk2dUIItem>();
        tk2dCancelButton.OnClick += button2Pressed;

        tk2dUIItem tk2dConfirmButton = button3.GetComponent<tk2dUIItem>();
        tk2dConfirmButton.OnClick += button3Pressed;
        // Registers for ChangeLanguage calls so the button labels follow the locale.
        LanguageManager.Register(this);
    }

    public void ShowErrorMessage(string Message)
    {
        if (!inErrorMessage)
        {
            HideAllPopUp();
            this.inErrorMessage = true;
            // Confirm sends the player back to the lobby; no cancel button is shown.
            Show(Message, PromptErrorBackToLobby, null, true);
            
            this.StopAllPerformance();
        }
    }

    public void ShowWWWErrorMessage(string Message)
    {
        if (!inErrorMessage)
        {
            this.inErrorMessage = true;
            this.HideAllPopUp();
            // Confirm reloads scene 0 through ErrorAction.
            Show(Message, ErrorAction, null, true);
            this.StopAllPerformance();
        }
    }

    public void ShowOkMessage(string Message)
    {
        Debug.Log("ShowOKMessage");
        if (!inErrorMessage)
        {
            HideAllPopUp();
            this.inErrorMessage = true;
            // Confirm only closes the popup and restores normal speed.
            Show(Message, CancelBackAction, null, true);
            this.StopAllPerformance();
        }
    }

    public void ShowBackLobbyMessage(string Message)
    {
        Debug.Log("ShowBackLobbyMessage");
        if (!inErrorMessage)
        {
            HideAllPopUp();
            this.inErrorMessage = true;
            Debug.Log("ErrorHandlerManager     ShowBackLobbyMessage");
            // Two buttons: confirm returns to the lobby, and cancel only closes the popup.
            Show(Message, ConfirmBackAction, CancelBackAction, true);
            this.StopAllPerformance();
        }
    }

    public void ShowExitMessage(string Message)
    {
        Debug.Log("ShowExitMessage");
        if (!inErrorMessage)
        {
            HideAllPopUp();
            this.inErrorMessage = true;
            // Confirm logs out through ConfirmExitAction; cancel plays a click sound and closes.
            Show(Message, ConfirmExitAction, CancelExitAction, true);
            this.StopAllPerformance();
        }
    }

    public void ShowFixErrorMessage(string Message)
    {
        Debug.Log("ShowFixErrorMessage - calling the errorHandler");
        if (!inErrorMessage)
        {
            HideAllPopUp();
            this.inErrorMessage = true;
            // Confirm unloads unused assets, destroys this manager and reloads scene 0.
            Show(Message, ConfirmFixExitAction, null, true);
            this.StopAllPerformance();
        }
    }

    void StopAllPerformance()
    {

    }

    /// <summary>
    /// Clears inErrorMessage and sends the player to scene 0.
    /// </summary>
    void ErrorAction()
    {
        Time.timeScale = 1.0f; //reset back to normal speed (in case the user has jump out through the performance slider/skip performance) 
        ShowPopUp();
        inErrorMessage = false;
        Debug.Log("Returning to the splash screen");
        SceneManager.LoadSceneAsync(0);
    }

    /// <summary>
    /// Clears inErrorMessage and goes back to the lobby.
    /// </summary>
    void PromptErrorBackToLobby()
    {
        Time.timeScale = 1.0f;
        ShowPopUp();
        inErrorMessage = false;
        m_gameHelper.BackToLobby();
    }

    /// <summary>
    /// Restores speed, re-enables the top bar buttons and clears the flag without changing scene.
    /// </summary>
    void NotificationAction()
    {
        Time.timeScale = 1.0f; //reset back to normal speed (in case the user has jump out through the performance slider/skip performance) 
        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
        inErrorMessage = false;
    }


    void ConfirmBackAction()
    {
        Time.timeScale = 1.0f; //reset back to normal speed (in case the user has jump out through the performance slider/skip performance) 
        // Cancels all tweens in the app, including the popup's own background fade started by
        // Hide, so the fade is started again.
        LeanTween.cancelAll();
        FadeBackgroundShow(false);
        ShowPopUp();
        this.inErrorMessage = false;

        m_gameHelper.BackToLobby();
    }

    void CancelBackAction()
    {
        Time.timeScale = 1.0f;
        ShowPopUp();
        inErrorMessage = false;
    }

    void ConfirmExitAction()
    {
        Time.timeScale = 1.0f; //reset back to normal speed (in case the user has jump out through the performance slider/skip performance) 
        AudioClipExtension.PlaySfx(SoundBox.Instance.lobbySound.sound02);
        ShowPopUp();
        inErrorMessage = false;
        // The sound, top bar and flag are handled before logging out because LogoutGame loads a
        // new scene.
        LogoutGame();
    }

    void LogoutGame()
    {
        // Clears saved login data and downloads before synchronously loading scene 1.
        LogonManager.ClearSavedLoginData();
        DownloadManager.ClearDownload();
        SceneManager.LoadScene(1);
    }

    void CancelExitAction()
    {
        Time.timeScale = 1.0f;
        AudioClipExtension.PlaySfx(SoundBox.Instance.lobbySound.btn01);
        ShowPopUp();
        inErrorMessage = false;
    }

    void ConfirmFixExitAction()
    {
        Time.timeScale = 1.0f; //reset back to normal speed (in case the user has jump out through the performance slider/skip performance) 
        ShowPopUp();

        Resources.UnloadUnusedAssets();
        inErrorMessage = false;
        // Destroys this object, which was kept across loads, before scene 0 loads, so it does not
        // carry over into the reloaded scene.
        Destroy(this.gameObject);
        SceneManager.LoadSceneAsync(0);
    }

	/// <summary>
	/// Picks localized text for the code, appends a new line with "Error code: " and the code,
	/// shows it and returns the text. For 502, the text is error500_InternalServerError followed by
	/// "Error code: 502" and is shown with the back-to-lobby popup. Only 401 uses
	/// ShowFixErrorMessage, and any code not listed falls back to the 400 text. The text is
	/// returned even when the popup is suppressed because another message is open.
	/// </summary>
	public string ErrorCode (int code) {
        string msg = string.Empty;
        if (code == 400) {
            msg = LanguageManager.CurrentLocaleData().error400_BadRequest + "\nError code: " + code;
            ShowErrorMessage(msg);
        } else if (code == 401) {
            msg = LanguageManager.CurrentLocaleData().error401_Unauthorized + "\nError code: " + code;
            ShowFixErrorMessage(msg);
		} else if (code == 500 || code == 502 || code == 705 || code == 706) {
            msg = LanguageManager.CurrentLocaleData().error500_InternalServerError + "\nError code: " + code;
            ShowErrorMessage(msg);
		} else if (code == 505) {
            msg = LanguageManager.CurrentLocaleData().error505_ProtocolNotSupported + "\nError code: " + code;
            ShowErrorMessage(msg);
		} else if (code == 506) {
            msg = LanguageManager.CurrentLocaleData().error506_clientNotSupported + "\nError code: " + code;
            ShowErrorMessage(msg);
		} else if (code == 507) {
            msg = LanguageManager.CurrentLocaleData().error507_slotIdNotSupported + "\nError code: " + code;
            ShowErrorMessage(msg);
		} else if (code == 701) {
            msg = LanguageManager.CurrentLocaleData().error701_InvalidBetLine + "\nError code: " + code;
            ShowErrorMessage(msg);
		} else if (code == 702) {
            msg = LanguageManager.CurrentLocaleData().error702_InvalidBetValue + "\nError code: " + code;
            ShowErrorMessage(msg);
		} else if (code == 703) {
            msg = LanguageManager.CurrentLocaleData().error703_InsufficientCoin + "\nError code: " + code;
            ShowErrorMessage(msg);
		} else if (code == 704) {
            msg = LanguageManager.CurrentLocaleData().error704_InvalidLineValue + "\nError code: " + code;
            ShowErrorMessage(msg);
		}else {
            msg = LanguageManager.CurrentLocaleData().error400_BadRequest + "\nError code: " + code;
            ShowErrorMessage(msg);
		}

        return msg;
	}

    private void HideAllPopUp()
    {
        // Skipped when no top bar manager instance exists; the loading indicator is hidden in
        // either case.
        if (SM_TopUIBarManager.Instance != null)
        {
            SM_TopUIBarManager.Instance.HideAllPopUp();
        }
        LoadingIndicatorManager.Hide();
    }

    private void ShowPopUp()
    {
        // Called by every button callback to re-enable the top bar setting and help buttons after
        // a popup closes.
        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
    }

    #region New Popup
    /// <summary>
    /// Fades the background out, sets the content to y 0 and then moves it by (x, -3, z) with
    /// Translate before deactivating the content and the popup root.
    /// </summary>
    public void Hide(bool withAnimation = false)
    {
        FadeBackgroundShow(false);
        content.transform.position = new Vector3(content.transform.position.x, 0f, content.transform.position.z);
        var newPos = new Vector3(content.transform.position.x, -3f, content.transform.position.z);
        content.transform.Translate(newPos);
        SetGameObjectInactive();
    }

    void SetGameObjectInactive()
    {
        content.SetActive(false);
        errorObject.SetActive(false);
    }

    /// <summary>
    /// Activates the popup, fades in the background, sets the message, stores both callbacks and
    /// lays out the buttons. It then places the content at y -3 and tweens it to (0, 0, z) with an
    /// easeOutBack curve.
    /// </summary>
    public void Show(string textTitle, ButtonPressed btnOK = null, ButtonPressed btnCancel = null,  bool withAnimation = false)
    {
        _withAnimation = withAnimation;
        errorObject.SetActive(true);
        content.SetActive(true);
        FadeBackgroundShow(true);
        text.GetComponent<EasyFontTextMesh>().Text = textTitle;

        // ShowBackLobbyMessage passes a cancel callback and gets confirm and cancel buttons, while
        // ShowErrorMessage passes null and gets button3 alone.
        ErrorType errorType = btnCancel != null ? ErrorType.ErrorTypeOne : ErrorType.ErrorTypeTwo;

        btnOkPressed = btnOK;
        btnCancelPressed = btnCancel;
        switch (errorType)
        {
            default: // Error Type 1
                button1.SetActive(true);
                button2.SetActive(true);
                button3.SetActive(false);
                SetText(button1, LanguageManager.CurrentLocaleData().titleConfirm);
                SetText(button2, LanguageManager.CurrentLocaleData().titleCancel);
                break;
            case ErrorType.ErrorTypeTwo:
                button1.SetActive(false);
                button2.SetActive(false);
                button3.SetActive(true);
                SetText(button3, LanguageManager.CurrentLocaleData().titleConfirm);
                break;
        }
        content.transform.position = new Vector3(content.transform.position.x, -3f, content.transform.position.z);
        // With withAnimation false the move takes 0 seconds, so time is frozen right after the
        // tween completes.
        LeanTween.move(content, new Vector3(0f, 0f, content.transform.position.z), withAnimation ? animationLength : 0.0f)
        .setEase(LeanTweenType.easeOutBack)
        .setOnComplete(() => {
            // Pauses game time while the popup is up; every button callback sets it back to 1.
            Time.timeScale = 0;
        });
    }

    /// <summary>
    /// Relabels all three buttons, visible or not, so the labels are right whichever layout Show
    /// picks next.
    /// </summary>
    public void ChangeLanguage(LanguageData lang)
    {
        SetText(button1, lang.titleConfirm);
        SetText(button2, lang.titleCancel);
        SetText(button3, lang.titleConfirm);
    }

	private void SetText(GameObject go, string str)
    {
		// Expects each button to have a child named "Label" with an EasyFontTextMesh.
		go.transform.Find ("Label").GetComponent<EasyFontTextMesh> ().Text = str;
    }

	private void button1Pressed()
    {
        // Hides first, then runs the stored confirm callback if one was set.
        Hide(_withAnimation);
        if (btnOkPressed != null) {
            btnOkPressed();
        }
    }

    private void button2Pressed()
    {
        Hide(_withAnimation);
        // Button2 is only active in the two-button layout, which Show picks only when a cancel
        // callback was given, so btnCancelPressed is set whenever this runs.
        btnCancelPressed();
    }

    private void button3Pressed()
    {
        // The one-button layout's confirm behaves exactly like button1.
        button1Pressed();
    }

    private void FadeBackgroundShow(bool Condition)
    {
        if (Condition)
        {
            transparentBackground.SetActive(true);
            // Fades to half alpha over 0.5 s. Fading out deactivates the background only after its
            // own 0.5 s tween finishes.
            LeanTween.alpha(transparentBackground, 0.5f, 0.5f);
        }
        else
        {
            LeanTween.alpha(transparentBackground, 0.0f, 0.5f).setOnComplete(() => {
                transparentBackground.SetActive(false);
            });
        }
    }
    #endregion
}
