/*
 * Bridges the game to a host SDK through its IGame callbacks and keeps the shared music, sound and
 * language settings. There are two start paths. InitGame finds the tagged metadata object and
 * hands this instance to the SDK helper, and OnInitialize later supplies the settings and server
 * details for the data manager. StandaloneInitGame reads the settings from PlayerPrefs instead.
 * The loadFromOnes flag records which path ran and decides whether setting changes go to the
 * helper or to PlayerPrefs.
 */
using UnityEngine;

namespace MinoDex.Dino {
	public class GameImpl : MonoBehaviour, OneSDK.StarterPack.IGame {

		Dino_DataManager dataManager;

		public int port;

		public string url = string.Empty;

		OneSDK.StarterPack.IGameHelper gameHelper;

		public float musicVolume {
			get;
			private set;
		}

		public float sfxVolume {
			get;
			private set;
		}

		public int languageCode {
			get;
			private set;
		}

		/// <summary>
		/// True after InitGame found the helper and false after StandaloneInitGame; it gates
		/// BackToOneS and the three setters.
		/// </summary>
		bool loadFromOnes;

		public void OnInitialize (int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
		{
			this.musicVolume = musicVolume;
			this.sfxVolume = sfxVolume;
			this.languageCode = languageCode;

			// Unity keeps this component's GameObject across scene loads.
			DontDestroyOnLoad (this);

			// Environments 2 and 1 each pick their own host and port; any other value falls back
			// to the last pair.
			if (environment == 2) {
				url = "game-server.example";
				port = 8800;
			} else if (environment == 1) {
				url = "203.0.113.10";
				port = 9800;
			} else {
				url = "172.18.9.7";
				port = 8800;
			}

			string standInServer = System.Environment.GetEnvironmentVariable("FISH_SERVER"); // stand-in setting: the fish server (host:port) for every environment
			// The text before the first colon becomes the host and the text after it must be a
			// whole number for the port.
			if (!string.IsNullOrEmpty(standInServer)) { url = standInServer.Split(':')[0]; port = int.Parse(standInServer.Split(':')[1]); }
			// Relies on dataManager having been set earlier by InitGame.
			dataManager.InitGame (url, port, ticket);

			// Codes other than 0 and 1 leave the localization language unchanged.
			if (this.languageCode == 0) {
				WelleNia.Localization.Localization.language = "En";
			}

			if (this.languageCode == 1) {
				WelleNia.Localization.Localization.language = "Cn";

			}

			// Background music starts only if a map selection object is in the current scene.
			Dino_Lobby_MapSelection dm = FindObjectOfType<Dino_Lobby_MapSelection> ();

			if (dm != null) {
				dm.StartBgmMusic ();
			}

		}

		public void OnNewTicketArrived (int code, string ticket)
		{
			Debug.Log ("New Ticket Arrive : " + ticket);

			// Reconnects with the host and port chosen in OnInitialize and the fresh ticket.
			dataManager.ReconnectToGame (url, port, ticket);
		}

		public void OnCleanup ()
		{
			dataManager.CleanUp ();
			// Destroying the GameObject also removes the object kept across scenes by
			// DontDestroyOnLoad.
			Destroy (this.gameObject);
			Debug.Log ("Game Helper Clean Up");
		}

		public void InitGame (Dino_DataManager dataManager)
		{
			Debug.Log ("InitGame");
			this.dataManager = dataManager;

			GameObject metaObj = GameObject.FindWithTag ("GameMetadata");
			// Without the tagged object the method logs and returns, leaving gameHelper null and
			// loadFromOnes false.
			if (metaObj == null) {
				Debug.LogError ("missing gameHelper object in this scene");
				return;
			}

			gameHelper = metaObj.GetComponent<OneSDK.StarterPack.IGameHelper> ();
			loadFromOnes = true;

			// Passing this registers this instance as the IGame that the helper calls back.
			gameHelper.Init (gameHelper.GetGameIdFromLobby (), this);
		}


		public void StandaloneInitGame (Dino_DataManager dataManager)
		{
			this.dataManager = dataManager;

			// Defaults are written only when a key is missing: music and sound on (1) and language
			// English (0). Later runs read the saved values.
			if (!PlayerPrefs.HasKey ("DinoM")) {
				PlayerPrefs.SetInt ("DinoM", 1); // 1 = On , 0 = Off
				PlayerPrefs.Save ();
			}

			if (!PlayerPrefs.HasKey ("DinoS")) {
				PlayerPrefs.SetInt ("DinoS", 1);
				PlayerPrefs.Save ();
			}

			if (!PlayerPrefs.HasKey ("DinoL")) {
				PlayerPrefs.SetInt ("DinoL", 0);
				PlayerPrefs.Save ();
			}


			// The saved ints are read back into the float volume properties.
			musicVolume = PlayerPrefs.GetInt ("DinoM");
			sfxVolume = PlayerPrefs.GetInt ("DinoS");
			languageCode = PlayerPrefs.GetInt ("DinoL");

			loadFromOnes = false;

			DontDestroyOnLoad (this);

			if (this.languageCode == 0) {
				WelleNia.Localization.Localization.language = "En";
			}

			if (this.languageCode == 1) {
				WelleNia.Localization.Localization.language = "Cn";
			}


			Dino_Lobby_MapSelection dm = FindObjectOfType<Dino_Lobby_MapSelection> ();

			if (dm != null) {
				dm.StartBgmMusic ();
			}

		}

		public void OnError (int code, string message)
		{
			Debug.LogError ("Game Impl Receive Error : " + message);
		}

		public void Disconnect ()
		{
			// Requests a new game ticket from the helper; a new ticket that reaches
			// OnNewTicketArrived triggers a reconnect.
			gameHelper.RequestGameTicket ();
		}

		public void BackToOneS ()
		{
			// Does nothing when the game was started standalone.
			if (loadFromOnes) {
				gameHelper.BackToLobby ();
			}
		}

		public void SetMusicValume (float value)
		{
			if (loadFromOnes) {
				gameHelper.SetMusicVolume (value);
				this.musicVolume = value;
			} else {
				// The value is stored as an int, so a standalone volume of 0.5 is saved as 0, even
				// though musicVolume holds 0.5 until the next start.
				PlayerPrefs.SetInt ("DinoM", (int)value);
				PlayerPrefs.Save ();
				this.musicVolume = value;
			}
		}

		public void SetSfxValume (float value)
		{
			if (loadFromOnes) {
				gameHelper.SetSfxVolume (value);
				this.sfxVolume = value;
			} else {
				PlayerPrefs.SetInt ("DinoS", (int)value);
				PlayerPrefs.Save ();
				this.sfxVolume = value;
			}
		}

		public void SetLanguage (int value)
		{
			if (loadFromOnes) {
				gameHelper.ChangeLanguage (value);
				this.languageCode = value;

			} else {
				// The choice is saved under DinoL, which StandaloneInitGame reads on the next
				// start.
				PlayerPrefs.SetInt ("DinoL", value);
				PlayerPrefs.Save ();
				this.languageCode = value;
			}

		}

		public void RequestReconnect ()
		{
		}

		public void RequestReloadScene ()
		{
			gameHelper.ReloadScene ();
		}
	}

}
