/*
 * Shows a currency notice popup with a close button and three localized labels. Awake caches the
 * button's tk2dUIItem, and OnEnable and OnDisable attach and detach ClosePopUp, which plays a
 * click sound and asks LobbyTopManager to close every popup. Once Start registers it,
 * ChangeLanguage fills the labels and adds the DataManager currency name and rate to the last one.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class LobbyCurrencyManager : MonoBehaviour, ILanguageManager
{
	public GameObject closeButton;
	public GameObject titleCurrencyNotice;
	public GameObject titleCurrencyContent01;
	public GameObject titleCurrencyContent02;

	private tk2dUIItem closeBtn;

    void Awake()
    {
		// Must be cached here because OnEnable, which Unity runs after Awake, subscribes to it.
		closeBtn = closeButton.GetComponent<tk2dUIItem>();
    }

	void Start ()
	{
		LanguageManager.Register(this);
	}

	void OnEnable()
	{
		closeBtn.OnClick += ClosePopUp;
	}

	void OnDisable()
	{
		closeBtn.OnClick -= ClosePopUp;
	}

	void ClosePopUp()
	{
		AudioClipExtension.PlaySfx(UtilityBox.Singleton<SoundBox>.Instance.lobbySound.btn04, null, SoundDuckingSetting.DoNotDuck);
		LobbyTopManager.Instance.CloseAllPopUp();
	}

	public void ChangeLanguage (LanguageData manager)
	{
		string currencyName = DataManager.Instance.currencyName;
		// The rate is rounded to two decimals and then formatted with grouping, e.g. 1234.567
		// becomes 1234.57 and shows as "1,234.57"; the "0.00" tail keeps a leading zero, so 0.5
		// shows as "0.50".
		string currencyRate = (Mathf.Round(DataManager.Instance.currencyRate * 100) / 100).ToString("###,###,###,##0.00");

		if (titleCurrencyNotice != null)
		{
			titleCurrencyNotice.GetComponent <EasyFontTextMesh>().Text = manager.titleCurrencyNotice;
		}

		if (titleCurrencyContent01 != null)
		{
			titleCurrencyContent01.GetComponent <EasyFontTextMesh>().Text = manager.titleCurrencyContent01;
		}

		if (titleCurrencyContent02 != null)
		{
			titleCurrencyContent02.GetComponent <EasyFontTextMesh>().Text = manager.titleCurrencyContent02 + " " + currencyName + " " + currencyRate;
		}
	}
}
