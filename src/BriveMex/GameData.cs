/*
 * Holds one serialized game entry: localized titles, lobby flags, bundle names, game-mode timing
 * and category. Helper properties pick a title or a coming-soon text for the current locale and
 * fall back when an entry is missing. Through IStreamableAsset it tells the streaming layer which
 * asset kinds to fetch (GetRequestType) and, for each kind, a version string and download URLs
 * (GetRequestAssetDetails). Those URLs are built from the lobby service's download and room paths.
 */
using System; using System.Collections; using System.Collections.Generic; using UnityEngine; using ValbeTia.Utils; 

namespace BriveMex {
	[Serializable]
	public class GameData : IStreamableAsset {
		#region references
		public int version;
		public int thumbnailVersion = -1;
		public string originalTitle;
		public string customValue;
		public string[] title;
		public string[] platformBundles;
		#endregion

		public string gameId = string.Empty;
		/// <summary>
		/// GameRoom compares this with the current server timestamp to decide whether game-mode
		/// content is still shown.
		/// </summary>
		public long gameModeEndTime = -1L;

		#region specialFlag
		public bool isSpecial;
		public bool isOnline;
		public bool isHot;
		public bool isNew;
		public bool isDevMode;
		public bool isFavouriteAllowed;
		public bool isComingSoon;
		public bool IsHideMiniGame;
		public bool isTour;
		public bool isVertical;
		/// <summary>
		/// Filled only through the ComingSoonText setter, one entry per locale.
		/// </summary>
		private string[] textComingSoon;

		public string ComingSoonText {
			get {
				string result = string.Empty;
				// Falls back to the shared locale text when the array is missing or too short for
				// the current locale id.
				if(textComingSoon != null && textComingSoon.Length > LanguageManager.CurrentLocaleId) {
					result = textComingSoon[LanguageManager.CurrentLocaleId];
				}
				else {
					result = LanguageManager.CurrentLocaleData().lobbyComingSoon;
				}
				return result;
			}

			// Splits on commas and trims whitespace around them; for example, "Soon , Later"
			// becomes ["Soon", "Later"].
			set => textComingSoon = ProcessDelimiterString(value);
		}
		#endregion

		#region animated thumb
		public bool isThumbnailAnimated;
		[Header("Animated Thumbnail Data")]
		public AnimatedThumbnail animatedThumbnailData = new AnimatedThumbnail();
		public bool isLobbyGameMode;
		#endregion

		#region game content
		public Type type;
		[SerializeField] private string scene;
		[SerializeField] private string prefab;
		#endregion

		//Misc Data
		public WebContentHandling webContentHandle;
		public GameContentHandling gameContentHandle;
		public CustomData customData = new CustomData();

		[Header("Meta Data")]
		public GameMode gameMode = GameMode.NONE;
		/// <summary>
		/// -99 is the default that GameRoom and SetGameMode treat as no game mode being set.
		/// </summary>
		public int gameModeIndex = -99;
		public Category category = GameData.Category.NONE;

		public string Prefab {
			get => prefab;
			set => prefab = value;
		}

		public string Scene {
			get {
				// Returns only the text before the first comma; for example, "Main,extra" gives
				// "Main", and an empty scene gives an empty string.
				string[] tmp = scene.Split(new char[] { ',' });
				string value = tmp[0];
				return value;
			}

			set => scene = value;
		}

		public string TitleLocalized {
			get {
				string value = string.Empty;
				try {
					// A null entry for the current locale falls back to the first title; a null
					// array or a locale id past its end throws, and the catch turns that into
					// null.
					if(title[LanguageManager.CurrentLocaleId] == null) {
						value = title[0];
					}
					else {
						value = title[LanguageManager.CurrentLocaleId];
					}
				}
				catch {
					value = null;
				}
				// For example, with locale id 2 and a single-entry title array, the lookup throws
				// and the value becomes originalTitle.
				if(string.IsNullOrEmpty(value)) {
					if(LanguageManager.CurrentLocaleId == 0) {
						value = originalTitle;
					}
					else if(LanguageManager.CurrentLocaleId == 1) {
						value = "{" + originalTitle + ".CN}";
					}
					else {
						value = originalTitle;
					}

					// The last resort, used when originalTitle is also null or empty.
					if(string.IsNullOrEmpty(value)) {
						value = "NO DATA?";
					}
				}
				return value;
			}
			private set { }
		}

		public GameData() {
			gameId = "-1";
			version = -1;
			isOnline = false;
			// Gives scene a non-null value, which the Scene getter needs for its Split call.
			Scene = string.Empty;
			isNew = false;
			isDevMode = false;
		}

		public void SetGameMode(int mode) {
			// -99 is ignored, so an unset mode never switches on isLobbyGameMode.
			if(mode == -99) {
				return;
			}
			gameModeIndex = mode;
			isLobbyGameMode = true;
		}

		public void SetCategory(int id) {
			switch(id) {
				case 0: {
						category = GameData.Category.SLOT;
					}
					break;

				case 1: {
						category = GameData.Category.ARCADE;
					}
					break;

				case 2: {
						category = GameData.Category.TABLE;
					}
					break;

				case 3: {
						category = GameData.Category.CASINO_SELECTOR;
					}
					break;

				case 4: {
						category = GameData.Category.LIVE_CASINO;
					}
					break;

				case 5: {
						category = GameData.Category.MINI_GAME;
					}
					break;

				case 7: {
						category = GameData.Category.TOURNAMENT_SELECTOR;
					}
					break;

				case 8: {
						category = GameData.Category.TOURNAMENT;
					}
					break;

				case 9: {
						category = GameData.Category.FUN_GAME;
					}
					break;

				// Id 6 (EVENT) has no case, so it maps to NONE like any other unknown id.
				default: {
						category = GameData.Category.NONE;
					}
					break;
			}
		}

		public string[] GetBundleUrls() {
			// The download path and the room path are joined as they are, and a slash is then
			// added before each bundle name if missing.
			string serverBase = ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.downloadUrl + ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.roomUrl;

			string[] tmpTargetPlatform = platformBundles;
			// Returns one URL per platform bundle; for example, base "cdn/rooms" with bundle
			// "a.bundle" gives "cdn/rooms/a.bundle". Returns null when no bundles are set.
			if(tmpTargetPlatform != null) {
				string[] _retData = new string[tmpTargetPlatform.Length];
				for(int i = 0; i < tmpTargetPlatform.Length; i++) {
					_retData[i] = CheckAppendSeparatorToServerPath(serverBase) + tmpTargetPlatform[i];
				}

				return _retData;
			}
			return null;
		}

		public string GetBundleUrl(int index = 0) {
			string serverBase = ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.downloadUrl + ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.roomUrl;
			// The index must be within platformBundles; there is no range check.
			string tmpTargetPlatform = platformBundles[index];

			string _retData = CheckAppendSeparatorToServerPath(serverBase) + tmpTargetPlatform;
			return _retData;
		}

		public int GetCasinoProviderCode() {
			int result = -999;
			// Parses the text after the first "=", or the whole string when there is none; for
			// example, "code=12" gives 12. On failure TryParse writes 0, so the -999 start value
			// is not returned.
			int.TryParse(customValue.Substring(customValue.IndexOf("=") + 1), out result);
			return result;
		}

		private string[] ProcessDelimiterString(string data) {
			if(data == null) {
				return null;
			}
			return System.Text.RegularExpressions.Regex.Split(data, @"\s*,\s*");
		}

		private string CheckAppendSeparatorToServerPath(string url) {
			if(string.IsNullOrEmpty(url)) {
				return url;
			}
			// An empty or null URL is returned unchanged, and a trailing slash is never doubled.
			if(url.EndsWith("/", StringComparison.Ordinal)) {
				return url;
			}
			return url + "/";
		}

		public string GetId() {
			return gameId;
		}

		public RequestType GetRequestType() {

			RequestType flag;
			switch(type) {
				case GameData.Type.MINIGAME: {
						flag = RequestType.miniGamePrefab;
					}
					break;

				default: {
						// The request kinds are combined as flags; for example, an animated HTML5
						// non-tournament game gets large texture, small texture and animated
						// prefab, but no scene.
						flag = RequestType.thumbnailTextureLarge | RequestType.thumbnailTextureSmall;
						if(type != Type.HTML5) {
							flag |= RequestType.scene;
						}

						//if it is Tournament, then add scene to the request
						if(type == Type.HTML5 && isTour) {
							flag |= RequestType.scene;
						}

						if(isThumbnailAnimated) {
							flag |= RequestType.thumbnailAnimatedPrefab;
						}
					}
					break;
			}
			return flag;
		}

		public RequestDetails GetRequestAssetDetails(RequestType _type) {
			switch(_type) {
				case RequestType.thumbnailAnimatedPrefab: {
						// The animated prefab is versioned by its hash, with no URL.
						return new RequestDetails(animatedThumbnailData.versionHash.ToString(), string.Empty);
					}

				case RequestType.scene: {
						return new RequestDetails(version.ToString(), GetBundleUrls());
					}

				case RequestType.miniGamePrefab: {
						return new RequestDetails(version.ToString(), GetBundleUrls());
					}

				case RequestType.thumbnailTextureLarge:
				case RequestType.thumbnailTextureSmall:
				default: {
						// Both thumbnail sizes, and any other kind, use thumbnailVersion, with no
						// URL.
						return new RequestDetails(thumbnailVersion.ToString(), string.Empty);
					}
			}
		}

		public class AnimatedThumbnail {
			public string versionHash;
			public string gameId;

			/// <summary>
			/// For example, a gameId of "42" gives "at_42.unity3d".
			/// </summary>
			public string DownloadFileName => "at_" + gameId + ".unity3d";
		}

		public class CustomData {
			public string serviceUrl;
			public string externalUrl;
			public bool isLoginRequired = true;
		}

		public enum Category {
			/// <summary>
			/// The numeric values match the ids accepted by SetCategory.
			/// </summary>
			SLOT = 0,
			ARCADE = 1,
			TABLE = 2,
			CASINO_SELECTOR = 3,
			LIVE_CASINO = 4,
			MINI_GAME = 5,
			EVENT = 6,
			TOURNAMENT_SELECTOR = 7,
			TOURNAMENT = 8,
			FUN_GAME = 9,
			NONE = -99
		}

		public enum Type {
			DEFAULT = 0,
			HTML5 = 3,
			MINIGAME = 4,
			TOURNAMENT = 5
		}

		public enum GameContentHandling {
			LoadScene = 0,
			LoadPrefab = 1
		}

		public enum WebContentHandling {
			NotApplicable = 0,
			OpenInApp = 1,
			OpenExternal = 2
		}

		public enum GameMode {
			HighRtp = 1,
			SpecialWild = 2,
			FullScreen = 3,
			NONE = -99
		}
	}
}
