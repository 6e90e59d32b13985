/*
 * Settings panel for music, sound effects and language. Awake wires the buttons. Open shows the
 * panel and reads the current state from MusicManager, SoundManager and GameImpl, so the on/off
 * icons and the highlighted language match, and caches the music and sound state in two flags. The
 * click handlers toggle those flags, switch the managers and icons, and for language also set the
 * localization string and save the choice through GameImpl.SetLanguage. Every lookup uses
 * FindObjectOfType, so those components must be in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Dino
{
	public class Dino_LobbySetting : MonoBehaviour {

		public Button musicButton;
		public GameObject musicOn;
		public GameObject musicOff;

		public Button soundButton;
		public GameObject soundOn;
		public GameObject soundOff;

		public Button englishButton;
		public Button chineseButton;
		public GameObject englishOnButton;
		public GameObject chineseOnButton;

		public Button settingBackground;

		public Sound buttonClick;

		/// <summary>
		/// Cached on/off state set in Open. The toggle handlers trust it rather than asking the
		/// managers, so Open must run before the first music or sound click.
		/// </summary>
		private bool musicStatus;
		private bool soundStatus;

		// Use this for initialization
		void Awake () {

			// Tapping the background behind the panel closes it.
			settingBackground.onClick.AddListener(Close);

			musicButton.onClick.AddListener (OnMusicClick);
			soundButton.onClick.AddListener (OnSoundClick);

			englishButton.onClick.AddListener (OnEnglishClick);
			chineseButton.onClick.AddListener (OnChineseClick);

		}

		public void Open ()
		{
			// Sound
			SoundManager soundManagr = FindObjectOfType<SoundManager> ();
			// The click sound plays before the panel is activated.
			soundManagr.PlayOnce (buttonClick.clip, 1f, 1f);
			// Sound

			this.gameObject.SetActive (true);

			MusicManager musicManager = FindObjectOfType<MusicManager> ();

			if (musicManager.MusicCondition () == true) {
				musicOn.SetActive (true);
				musicOff.SetActive (false);

				musicStatus = true;
			} else {
				musicOn.SetActive (false);
				musicOff.SetActive (true);

				musicStatus = false;
			}

			if (soundManagr.SoundCondition () == true) {
				soundOn.SetActive (true);
				soundOff.SetActive (false);

				soundStatus = true;
			} else {
				soundOn.SetActive (false);
				soundOff.SetActive (true);

				soundStatus = false;
			}

			GameImpl gameImpl = FindObjectOfType<GameImpl> ();
			int language = gameImpl.languageCode;

			// Code 0 is English and 1 is Chinese, matching the values the click handlers pass to
			// SetLanguage; any other code shows English as selected.
			if (language == 0) {
				// For the active language the plain button is hidden and its highlighted twin is
				// shown, so the current language cannot be clicked again.
				englishOnButton.SetActive (true);
				englishButton.gameObject.SetActive (false);

				chineseOnButton.SetActive (false);
				chineseButton.gameObject.SetActive (true);
			} else if (language == 1) {
				englishOnButton.SetActive (false);
				englishButton.gameObject.SetActive (true);

				chineseOnButton.SetActive (true);
				chineseButton.gameObject.SetActive (false);
			} else {
				englishOnButton.SetActive (true);
				englishButton.gameObject.SetActive (false);

				chineseOnButton.SetActive (false);
				chineseButton.gameObject.SetActive (true);
			}

		}

		public void Close ()
		{
			this.gameObject.SetActive (false);
		}

		public void OnMusicClick ()
		{
			// Sound
			SoundManager soundManagr = FindObjectOfType<SoundManager> ();
			soundManagr.PlayOnce (buttonClick.clip, 1f, 1f);
			// Sound


			MusicManager musicManager = FindObjectOfType<MusicManager> ();

			// Toggles from the cached flag, not from MusicManager. For example, a flag of true
			// turns music off, shows the off icon and sets the flag to false.
			if (musicStatus == true) {
				musicManager.PlayOff ();
				musicOn.SetActive (false);
				musicOff.SetActive (true);

				musicStatus = false;
			} 
			else {
				musicManager.PlayOn ();
				musicOn.SetActive (true);
				musicOff.SetActive (false);

				musicStatus = true;
			}
		}

		public void OnSoundClick ()
		{

			// Sound
			SoundManager soundManagr = FindObjectOfType<SoundManager> ();
			// The click sound plays before the toggle, so turning sound off still plays this
			// click.
			soundManagr.PlayOnce (buttonClick.clip, 1f, 1f);
			// Sound

			if (soundStatus == true) {
				soundManagr.PlayOff ();
				soundOn.SetActive (false);
				soundOff.SetActive (true);

				soundStatus = false;
			} 
			else {
				soundManagr.PlayOn ();
				soundOn.SetActive (true);
				soundOff.SetActive (false);

				soundStatus = true;
			}
		}

		public void OnEnglishClick ()
		{

			// Sound
			SoundManager soundManagr = FindObjectOfType<SoundManager> ();
			soundManagr.PlayOnce (buttonClick.clip, 1f, 1f);
			// Sound

			WelleNia.Localization.Localization.language = "En";

			englishOnButton.SetActive (true);
			englishButton.gameObject.SetActive (false);

			chineseOnButton.SetActive (false);
			chineseButton.gameObject.SetActive (true);


			GameImpl gameImpl = FindObjectOfType<GameImpl> ();
			// Saves 0 through GameImpl, which routes it to the SDK helper or to PlayerPrefs;
			// OnChineseClick mirrors this with Cn and 1.
			gameImpl.SetLanguage (0);
		}

		public void OnChineseClick ()
		{
			// Sound
			SoundManager soundManagr = FindObjectOfType<SoundManager> ();
			soundManagr.PlayOnce (buttonClick.clip, 1f, 1f);
			// Sound

			WelleNia.Localization.Localization.language = "Cn";

			englishOnButton.SetActive (false);
			englishButton.gameObject.SetActive (true);

			chineseOnButton.SetActive (true);
			chineseButton.gameObject.SetActive (false);


			GameImpl gameImpl = FindObjectOfType<GameImpl> ();
			gameImpl.SetLanguage (1);
		}
	}
}
