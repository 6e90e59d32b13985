/*
 * Drives the login screen. OnEnable wires the UI listeners, and Start restores remembered
 * credentials and may log in automatically. Login validates both fields, then sends a request
 * through a lazily created LoginConnector, and the result comes back through the IRequester
 * callbacks. A successful response is copied into DataManager and then either prompts for
 * secondary registration or loads scene 2. A failure shows the popup with a message. PlayerPrefs
 * holds the remember flag, username and password, which this class reads and writes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ValbeTia;
using ValbeTia.Lobby;
using ValbeTia.Utils;
using OneSDK.StarterPack.Net;
using System.Text.RegularExpressions;
using ValbeTia.SlotMachine;
using SimpleJSON;
using GameCenter = BriveMex.GameCenter;

public class LogonManager : MonoBehaviour, ILanguageManager, IRequester
{
	/// <summary>
	/// PlayerPrefs key for the saved password. A separate "RememberInfo" int flag decides whether
	/// it is written or restored.
	/// </summary>
	private const string KEY_PASSWORD = "smuserpwd";
	/// <summary>
	/// PlayerPrefs key for the saved login ID, which Start restores whether or not remembering is
	/// on.
	/// </summary>
	private const string KEY_USERNAME = "SMJSPID";

	/// <summary>
	/// The screen object. Used for blocking the screen when the login request is sent.
	/// </summary>
	public GameObject screenObject;

	/// <summary>
	/// The panel. Used as a parent for holding some of the UI assets.
	/// This is the parent of the username/password and auxillary buttons.
	/// </summary>
	public GameObject panel;

	[SerializeField]
	private SecondaryIdRegistrationHandler secondaryRegistrationHandler;

	/// <summary>
	/// The login button UI object.
	/// </summary>
	public GameObject loginButton;

	/// <summary>
	/// The save UI object. This is used for toggling the caching the username/password
	/// </summary>
	public GameObject saveUI;

	/// <summary>
	/// The locale flag buttons.
	/// </summary>
	[Header("Locale")]

	[SerializeField]
	private Button[] localeFlags;

	/// <summary>
	/// The player login ID input field.
	/// </summary>
	[Header("Input")]
	public InputField playerIdInput;

	/// <summary>
	/// The player password input field. Password used for the player account.
	/// </summary>
	public InputField playerPasswordInput;

	[Header("PopUp")]

	/// <summary>
	/// The pop up manager. For error-handling purpose, the Login Manager has its own pop up that can specify different message for its own purpose.
	/// </summary>
	public GameObject popUpManager;

	/// <summary>
	/// Server error descriptions from the last failed login, indexed by the integer value of the
	/// locale code, so ChangeLanguage can switch the popup text later.
	/// </summary>
	string[] localisedErrorMessages;

	/// <summary>
	/// The continue label for continuing once an error has occurred.
	/// </summary>
	public Text continueLabel;

	/// <summary>
	/// The error message display for the popup. This is the text field that'll show translated text.
	/// </summary>
	public Text popUpMessage;

	/// <summary>
	/// The btn continue. Used for resuming the game after error has occured.
	/// </summary>
	[SerializeField]
	private Button btnContinue;

	[Header("Labels")]
	/// <summary>
	/// The title player identifier label
	/// </summary>
	public GameObject titlePlayerId;

	/// <summary>
	/// The title password label
	/// </summary>
	public GameObject titlePassword;

	/// <summary>
	/// The title remember information label
	/// </summary>
	public GameObject titleRememberInfo;

	/// <summary>
	/// The title submit label
	/// </summary>
	public GameObject titleSubmit;


	[Header("SoundManagement")]
	/// <summary>
	/// The audio source. This is given the other sounds so it can trigger them for the login manager.
	/// </summary>
	public AudioSource audioSource;

	/// <summary>
	/// The menu sound. This is used for some of the buttons.
	/// </summary>
	public AudioClip menuSound;
	
	/// <summary>
	/// The login sound. This is triggered when the user triggers the login.
	/// </summary>
	public AudioClip login;

	/// <summary>
	/// The reset. This is what's triggered it the login reset is selected.
	/// </summary>
	public AudioClip reset;

	/// <summary>
	/// The remember. This is when the user has decided whether or not they want to use auto login or not.
	/// </summary>
	public AudioClip remember;

	/// <summary>
	/// The save information toggle button, this is used to save the current login userID/Password into PlayerPrefs.
	/// </summary>
	Toggle saveInfoToggleButton;

	/// <summary>
	/// The tk2d continue button.
	/// </summary>
	private tk2dUIItem tk2dContinueButton;

	/// <summary>
	/// The button object for the login UI
	/// </summary>
	Button buttonLogin;

	/// <summary>
	/// The login connector, this is used to connect to the web-based login
	/// </summary>
	private LoginConnector _loginConnector;

	/// <summary>
	/// Input field that is currently shaking, used to stop a second shake starting on the same
	/// field.
	/// </summary>
	private GameObject shakingInputObject;

	/// <summary>
	/// Set from the login response when the player must still create a short login.
	/// </summary>
	private bool isRequiredASecondaryLogin = false;
	
	// Awake
	private void Awake ()
	{
		if(DataManager.Instance.isMaintenance)
		{
			ShowPopUp(true);
			popUpMessage.text = LanguageManager.CurrentLocaleData().titleMaintenance;
		}

		// Components are cached here because OnEnable, which runs after Awake, attaches listeners
		// to them.
		buttonLogin = loginButton.GetComponent<Button>();

		saveInfoToggleButton = saveUI.GetComponent<Toggle>();

		BriveMex.Game.BaseGameListController.ResetCacheGameFilter();
	}
	
	void Update ()
	{
	}
	
	private void OnEnable ()
	{
		saveInfoToggleButton.onValueChanged.AddListener(ToggleRememberLogin);

		buttonLogin.onClick.AddListener(DoLogin);

		btnContinue.onClick.AddListener(ClosePopUp);

		// These are anonymous lambdas that cannot be removed by reference, which is why OnDisable
		// clears all listeners on the flag buttons.
		localeFlags[(int)LocaleCode.EN].onClick.AddListener(() => { OnLanguageClick(LocaleCode.EN);});
		localeFlags[(int)LocaleCode.CN].onClick.AddListener(() => { OnLanguageClick(LocaleCode.CN);});
	}
	
	private void OnDisable ()
	{
		saveInfoToggleButton.onValueChanged.RemoveListener(ToggleRememberLogin);

		buttonLogin.onClick.RemoveListener(DoLogin);
		
		btnContinue.onClick.RemoveListener(ClosePopUp);

		localeFlags[(int)LocaleCode.EN].onClick.RemoveAllListeners();
		localeFlags[(int)LocaleCode.CN].onClick.RemoveAllListeners();

	}
	
	///
	/// -----------------
	/// -- Local Methods
	/// -----------------
	/// 
	private void Start ()
	{
		// CleanUp hides the popup that Awake may have shown for maintenance, so the maintenance
		// check below shows it again.
		CleanUp();

		if(DataManager.Instance.isMaintenance)
		{
			ShowPopUp(true);
		}
		
		LanguageManager.Register(this);

		playerIdInput.text = PlayerPrefs.GetString(KEY_USERNAME, string.Empty);

		// Seeds the remember flag as off on first run so later reads have a stored value.
		if (!PlayerPrefs.HasKey("RememberInfo"))
		{
			PlayerPrefs.SetInt("RememberInfo", 0);
			PlayerPrefs.Save();
		}

		if (PlayerPrefs.GetInt("RememberInfo", 0) == 1)
		{
			// Setting isOn fires onValueChanged when the value changes, so ToggleRememberLogin can
			// run here through the listener added in OnEnable.
			saveInfoToggleButton.isOn = true;
			playerPasswordInput.text = PlayerPrefs.GetString(KEY_PASSWORD, string.Empty);
		}
		else
		{
			saveInfoToggleButton.isOn = false;
		}

		RunAutomaticLogin();
	}

	/// <summary>
	/// Cleans up all of the data we no longer need, as well as clearing out the memory so we don't have any memory leaks
	/// </summary>
	private void CleanUp()
	{
		// Destroys only the SoundManager component but the whole DownloadManager GameObject, then
		// unloads assets no longer referenced.
		var soundManager = FindObjectOfType<SoundManager>();
		if(soundManager != null)
		{
			GameObject.Destroy(soundManager);
		}
		
		var downloadManager = FindObjectOfType<DownloadManager>();
		if (downloadManager != null)
		{
			GameObject.Destroy(downloadManager.gameObject);
			downloadManager = null;
		}
		
		Resources.UnloadUnusedAssets();

		popUpManager.SetActive(false);
	}
	
	/// <summary>
	/// Shows the pop up error handler. This default pop up can only handle the error message assigned.
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	private void ShowPopUp(bool isShow = true)
	{
		popUpManager.SetActive (isShow);
	}
	
	/// <summary>
	/// Plays the button sound effect.
	/// </summary>
	private void PlayBtnSfx()
	{
		PlayAudioClip(this.menuSound);
	}
	
	/// <summary>
	/// Runs the automatic login.
	/// </summary>
	public void RunAutomaticLogin()
	{
		// Auto-login needs both a saved ID and password. Without them the session is marked as a
		// fresh login. With them, DoLogin runs only while DataManager.isReadyAutoLogin is true,
		// and DoLogin clears that flag.
		string id = PlayerPrefs.GetString(KEY_USERNAME, null);
		string pw = PlayerPrefs.GetString(KEY_PASSWORD, null);

		if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(pw))// if there ids or password are null, we open the login form for the player to use
		{
			DataManager.Instance.isFreshLogin = true;
		}
		else
		{
			if (DataManager.isReadyAutoLogin)
			{
				DoLogin();
			}
		}
	}
	
	/// <summary>
	/// Toggles the remember login information
	/// </summary>
	/// <param name="isOn">If set to <c>true</c> is on.</param>
	private void ToggleRememberLogin(bool isOn)
	{
		PlayAudioClip(remember);
		// With an ID entered, turning the toggle on only sets the flag (credentials are written
		// later in DoLogin), and turning it off deletes everything saved. With no ID, the device
		// vibrates and the field shakes, and prefs are left untouched.
		if(playerIdInput.text.Length != 0)
		{
			if(isOn)
			{
				PlayerPrefs.SetInt("RememberInfo", 1);
			}
			else
			{
				ClearSavedLoginData();
			}
		}
		else if(playerIdInput.text.Length == 0 || playerIdInput.text == "Player ID")
		{
			Handheld.Vibrate();
			ShakeInputField(playerIdInput.gameObject);
		}
	}

	#region InputField Animation

	/// <summary>
	/// Moves the field 5 units right over 0.05 s, repeated 10 times with loop clamp so each repeat
	/// restarts from the left, about half a second in all. The completion callback restores the
	/// exact start position and releases the guard.
	/// </summary>
	private void ShakeInputField(GameObject inputFieldObject)
	{
		if (inputFieldObject == shakingInputObject)
		{
			return;
		}

		shakingInputObject = inputFieldObject;
		var defaultPosition = inputFieldObject.transform.localPosition;
		var newPositionX = defaultPosition.x + 5f;
		LeanTween.moveLocalX(inputFieldObject, newPositionX, 0.05f).setRepeat(10).setLoopClamp().
			setOnComplete(()=>
		                     {
				inputFieldObject.transform.localPosition = defaultPosition;
				shakingInputObject = null;
			});
	}

	#endregion


	/// <summary>
	/// Drops the text after the last '@'. For "a@b@op" the split gives ["a","b","op"], the loop
	/// runs only for i=1, and the result is "a@b". "name@op" gives "name", and an ID without '@' is
	/// returned unchanged.
	/// </summary>
	public static string getUserNameWithoutOperator(string playerID)
	{
		if(Regex.IsMatch(playerID, "@", RegexOptions.IgnoreCase))
		{
			var usernameWithOperator = playerID.Split('@');
			//there should be only two fields that were split
			//the zeroth is the username
			//the first is the operator name
			var username = usernameWithOperator[0];
			
			for(int i = 1; i < usernameWithOperator.Length - 1; i++)
			{
				username = username + "@" + usernameWithOperator[i];
			}
			
			return username;
		}
		return playerID;
	}

	/// <summary>
	/// Checks the player ID.
	/// </summary>
	/// <returns><c>true</c>, if player I was checked, <c>false</c> otherwise.</returns>
	private bool CheckPlayerID()
	{
		var result = true;
		
		if(string.IsNullOrEmpty(playerIdInput.text) || playerIdInput.text == "Player ID")
		{
			Handheld.Vibrate();
			ShakeInputField(playerIdInput.gameObject);
			result = false;
		} 
		
		return result;
	}
	
	/// <summary>
	/// Checks the player password.
	/// </summary>
	/// <returns><c>true</c>, if player password was checked, <c>false</c> otherwise.</returns>
	private bool CheckPlayerPassword()
	{
		var result = false;

		if (playerPasswordInput.GetComponent<InputField>().text.Length == 0)
		{
			if (!DataManager.Instance.isMaintenance)
			{
				Handheld.Vibrate();
				ShakeInputField(playerPasswordInput.gameObject);
			}
		}
		else
		{
			DataManager.Instance.password = playerPasswordInput.GetComponent<InputField>().text;
			result = true;
		}
		
		return result;
	}
	
	/// <summary>
	/// Logs in.
	/// </summary>
	private void DoLogin()
	{
		DataManager.isReadyAutoLogin = false;
		PlayAudioClip(login);
		
		// The && short-circuits, so when the ID fails the password is neither checked nor shaken.
		if (CheckPlayerID() && CheckPlayerPassword())
		{
			// Inputs stay hidden while the request is in flight. HideLoading or ClosePopUp
			// re-enable them.
			ActivateLobbyUIComponent(false);
			
			// This is the only place credentials are written, and only while the remember flag is
			// on.
			if (PlayerPrefs.GetInt("RememberInfo") == 1)
			{
				PlayerPrefs.SetString(KEY_USERNAME, playerIdInput.text);
				PlayerPrefs.SetString(KEY_PASSWORD, playerPasswordInput.GetComponent<InputField>().text);
				PlayerPrefs.Save();
			}
			
			ShowLoading();
			
			var param = new LoginConnector.PlayerLoginRequest();
			// The lobby host must be set before Connect runs.
			BaseConnector.SetLobbyServiceHost(DataManager.Instance.serviceManager.lobbyServiceUrl);
			param.playerLoginId = playerIdInput.text;
			param.playerPassword = playerPasswordInput.text;
			param.appKey = Configuration.CurrentAppKeyString;
			
			loginConnector.SetParam(param);

			if (string.IsNullOrEmpty(DataManager.Instance.serviceManager.lobbyServiceUrl))
			{
				Debug.LogWarning("We're skipping this loginConnector as lobbyServiceUrl is null. If this is Editor mode, please start from first scene.");
				HideLoading();
			}
			else
			{
				// The coroutine reports back through OnRequestSuccess or OnRequestFailed, matched
				// by connector Id.
				StartCoroutine(loginConnector.Connect());
			}
		}
	}
	
	/// <summary>
	/// Resets the information.
	/// </summary>
	private void ResetInfo()
	{
		PlayAudioClip (reset);

		playerIdInput.DeactivateInputField();
		playerIdInput.text = string.Empty;
		playerPasswordInput.DeactivateInputField();
		playerPasswordInput.text = string.Empty;

		ClearSavedLoginData();

		saveInfoToggleButton.isOn = false;
	}

	/// <summary>
	/// Turns the remember flag off and removes both saved credentials, then saves immediately.
	/// </summary>
	public static void ClearSavedLoginData()
	{
		PlayerPrefs.SetInt("RememberInfo", 0);
		PlayerPrefs.DeleteKey(KEY_PASSWORD);
		PlayerPrefs.DeleteKey(KEY_USERNAME);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Created on first use and registered with this object as its requester, so the callbacks
	/// below receive its results. Its Id is what the callbacks compare against.
	/// </summary>
	private LoginConnector loginConnector
	{
		get 
		{
			if (_loginConnector == null)
			{
				_loginConnector = new LoginConnector();
				_loginConnector.SetRequester(this);
			}
			return _loginConnector;
		}
	}
	#region Language area
	
	private void OnLanguageClick(LocaleCode languageType)
	{
		LanguageManager.Locale = languageType;
		LanguageManager.Instance.ApplyChanges();
	}
	#endregion
	#region Requester's Callback
	
	public void OnRequestSuccess(string response, string connectorId)
	{
		if (connectorId == loginConnector.Id)
		{
			ProcessLogin(response);
		}
	}
	
	public void OnRequestFailed(int code, string message, string connectorId)
	{
		// Replaces the two-character sequence backslash-n in the localized timeout text with a
		// space.
		var unknownError = LanguageManager.CurrentLocaleData().titleWWWTimeOut;
		unknownError = unknownError.Replace("\\n", " ");

		// A failure from the login connector shows the server message, or the timeout text when it
		// is empty. Unticking the toggle fires ToggleRememberLogin(false), which clears saved
		// credentials when an ID is present.
		if(connectorId ==loginConnector.Id)
		{
			if (string.IsNullOrEmpty(message))
			{
				message = unknownError;
			}

			HideLoading();
			ShowPopUp(true);
			this.popUpMessage.text = message;
			this.saveInfoToggleButton.isOn = false;
		}
		else
		{
			HideLoading();
			ShowPopUp(true);
			this.popUpMessage.text = unknownError;
		}
	}
	
	private void ProcessLogin(string response)
	{
		// The status code is read from details.status, and only 200 counts as success.
		var node = JSON.Parse(response);
		var statusId = node["details"]["status"].AsInt;

		if(statusId == 200)
		{
			var hasCreatedShortLogin = node["player"]["hasCreatedShortLogin"];
			// Secondary login is required only when the node is non-null and its value is false.
			isRequiredASecondaryLogin = hasCreatedShortLogin != null && !hasCreatedShortLogin.AsBool;

			DataManager.Instance.playerName = (string)node["player"]["displayName"];
			DataManager.Instance.playerId = (string)node["player"]["playerId"];
			DataManager.Instance.lobbyToken = (string)node["details"]["token"];
			DataManager.Instance.currencyRate = node["player"]["coinsRate"].AsFloat;
			DataManager.Instance.currencyBalance = node["player"]["fundBalance"].AsDouble;

			DataManager.Instance.currencyName = (string)node["player"]["currency"];
			DataManager.Instance.operatorId = (string)node["player"]["operatorId"];

			var result = true;

			if (isRequiredASecondaryLogin)
			{
				// Seamless always prompts for the short name. Other game centers prompt unless
				// secondary-login maintenance is on, in which case login continues.
				if (Configuration.CurrentGameCenter == GameCenter.Seamless)
				{
					LoadingIndicatorManager.Hide();
					Debug.Log("prompt the short player name creation");
					secondaryRegistrationHandler.Prompt();
					result = false;
				}
				else
				{
					if (!DataManager.Instance.isMaintenanceForSecondaryLogin)
					{
						LoadingIndicatorManager.Hide();
						Debug.Log("prompt the short player name creation");
						secondaryRegistrationHandler.Prompt();
						result = false;
					}
					else
					{
						result = true;
					}
				}
			}

			if (result)
			{
				// Stops every running tween, including any input shake, before leaving the scene.
				LeanTween.cancelAll();
				SceneManager.LoadSceneAsync(2);
				return;
			}
		}
		else
		{
			// Both descriptions are kept so a later language change can swap them. Routing through
			// OnRequestFailed with the login connector's Id takes the same popup path and also
			// unticks the remember toggle.
			var localeIndex = (int)LanguageManager.CurrentLocaleData().localeCode;
			localisedErrorMessages = new string[] { (string)node["details"]["description"], (string)node["details"]["description_cn"] };
			OnRequestFailed(statusId, localisedErrorMessages[localeIndex], loginConnector.Id);
		}
	}
	
	#endregion
	#region Only used for CheckServer Area
	
	/// <summary>
	/// Changes the language.
	/// </summary>
	/// <param name="data">Data.</param>
	public void ChangeLanguage(LanguageData data)
	{
		titlePlayerId.GetComponent<Text>().text = data.titlePlayerId;
		titlePassword.GetComponent<Text>().text = data.titlePassword;
		titleRememberInfo.GetComponent<Text>().text = data.titleRememberInfo;
		titleSubmit.GetComponent<Text>().text = data.titleLogin;
		
		continueLabel.text = data.titleContinue;

		if (this.localisedErrorMessages != null && this.localisedErrorMessages.Length > 0)
		{
			this.popUpMessage.text = localisedErrorMessages[(int)data.localeCode];
		}
	}
	
	/// <summary>
	/// Closes the pop up.
	/// </summary>
	private void ClosePopUp ()
	{
		PlayBtnSfx();

		if((CheckPlayerID() == false) || (CheckPlayerPassword() == false))
		{
			ShowPopUp(false);
		}
		else
		{
			ShowPopUp(false);
			ActivateLobbyUIComponent(true);
		}
	}
	#endregion

	/// <summary>
	/// Shows the loading screen, by deactivating all the needed game objects.
	/// </summary>
	private void ShowLoading()
	{
		// Turns off screenObject and shows the shared loading indicator. HideLoading reverses both
		// and also re-enables the inputs.
		screenObject.SetActive(false);
		LoadingIndicatorManager.Show();
	}
	
	/// <summary>
	/// Hides the loading screen, by enabling back all the game objects that were deactivated in Show.
	/// </summary>
	private void HideLoading()
	{
		ActivateLobbyUIComponent(true);

		screenObject.SetActive(true);
		LoadingIndicatorManager.Hide();
	}

	/// <summary>
	/// Do whatever based on the condition whether show or not of the lobby's UI
	/// </summary>
	/// <param name="condition">If set to <c>true</c>, will show the UI, false otherwise.</param>
	private void ActivateLobbyUIComponent(bool condition)
	{
		// The button and toggle only lose their enabled flag, while the input fields' GameObjects
		// are hidden entirely.
		buttonLogin.enabled				= condition;
		saveInfoToggleButton.enabled	= condition;
		playerIdInput.gameObject.SetActive (condition);
		playerPasswordInput.gameObject.SetActive (condition);
	}
	
	/// <summary>
	/// Plays the audio clip, which is up to probably the button.
	/// </summary>
	/// <param name="clip">Clip.</param>
	private void PlayAudioClip(AudioClip clip)
	{
		// Only play the sound effect when the user preferences allow it.
		if(DataManager.Sound.HasSfx)
		{
			// PlayOneShot lets clips overlap instead of replacing the one already playing.
			audioSource.PlayOneShot(clip);
		}
	}
}
