/*
 * Resolves per-build settings from the application identifier. The static constructor turns Unity
 * logging on only for DEV and UAT builds, then picks the brand record whose appId is a prefix of
 * Application.identifier; every feature flag, language, game-center and key accessor reads that
 * one record. The environment is worked out again on each read from the identifier's last
 * dot-separated segment. GetServerUrl combines that environment with the current key to look up a
 * server base address, unless the LOBBY_SERVER_URL process variable overrides it. The current key
 * can be replaced only once per process, and SwitchToPortrait swaps Unity's autorotation between
 * portrait-only and landscape-only.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveMex {
	public class Configuration {
		public class AppKeyConfig {
			public string appId;
			public string keycode;
			public GameCenter gameCenter;

			public AppKeyConfig() {}
		}

		/// <summary>
		/// UNASSIGNED is GetServerUrl's default argument and means "use CurrentEnvironment".
		/// CurrentEnvironment never returns SIMULATOR, and no server table row has an entry for it.
		/// </summary>
		public enum Environment
		{
			DEV = 0,
			UAT = 1,
			PROD = 2,
			UNASSIGNED = -99,
			SIMULATOR = 99,
		};

		public const string VERSION_STRING = "4.0"; //app version
    	public const int BUILD_NUMBER = 1004;//流水號,第二位數代表csharp的Scripts版本,第三位數代表extra.csv版本,第四位個位數代表localization.csv版本,第四位個位數代表localization.csv版本
		public const string APPLE_DEVELOPER_TEAM_ID = "YOUR_APPLE_TEAM_ID";
		public const string THUMBNAIL_FOLDER = "thumbnails";
		public const string AVATAR_FOLDER = "avatars";
		public const string THUMBNAIL_ANIMATED_ANDROID = "animated-android";
		public const string THUMBNAIL_ANIMATED_IOS = "animated-ios";

		private const string extraIdentifierStr = "a";
		/// <summary>
		/// Returns the text after the last "2", or the whole key when there is none because
		/// LastIndexOf gives -1. Keys without "calmebex" give an empty string.
		/// </summary>
		public static string ExtraIdentifier{get { return CurrentAppKeyString.Contains("calmebex") ? CurrentAppKeyString.Substring(CurrentAppKeyString.LastIndexOf("2") + 1) : String.Empty;}}

		public const int SCENE_START = 0;
		public const int SCENE_LOGIN = 1;
		public const int SCENE_LOADING = 2;
		public const int SCENE_LOBBY = 3;
		public const int SCENE_HTML = 4;
		public const int SCENE_HTML_TOURNAMENT = 5;

		/// <summary>
		/// Set once by the static constructor; every Support*, Current* and key accessor reads it.
		/// If no list entry matches the identifier it stays null, and those accessors then throw
		/// NullReferenceException.
		/// </summary>
		static AppLabelConfig currentAppLabelConfig;
		/// <summary>
		/// Outer key is the brand key, inner key the environment. Only DEV, UAT and PROD have
		/// entries, so looking up SIMULATOR, or a key with no row, makes the Dictionary indexer
		/// throw KeyNotFoundException.
		/// </summary>
		static Dictionary<AppKey, Dictionary<Environment, string>> serverUrlDictionary = new Dictionary<AppKey, Dictionary<Environment, string>>(){
			 {AppKey._melrorel ,new Dictionary<Environment, string>{{Environment.DEV,"https://dev.gameserver.example"},{Environment.UAT,"https://muat.gameserver.example"},{Environment.PROD,"https://nexus.gameserver.example"}}},
			 {AppKey._calmebex ,new Dictionary<Environment, string>{{Environment.DEV,"https://dev.gameserver.example"},{Environment.UAT,"https://muat.gameserver.example"},{Environment.PROD,"https://nexus.gameserver.example"}}},
			 {AppKey._live22a, new Dictionary<Environment, string>{{Environment.DEV,"https://dev.gameserver.example"},{Environment.UAT,"https://muat.gameserver.example"},{Environment.PROD,"https://nexus.gameserver.example"}}},
			 {AppKey._live22b,new Dictionary<Environment, string>{{Environment.DEV,"https://dev.gameserver.example"},{Environment.UAT,"https://muat.gameserver.example"},{Environment.PROD,"https://nexus.gameserver.example"}}},
			 {AppKey._live22c,new Dictionary<Environment, string>{{Environment.DEV,"https://dev.gameserver.example"},{Environment.UAT,"https://muat.gameserver.example"},{Environment.PROD,"https://nexus.gameserver.example"}}},
			 {AppKey._live22d,new Dictionary<Environment, string>{{Environment.DEV,"https://dev.gameserver.example"},{Environment.UAT,"https://muat.gameserver.example"},{Environment.PROD,"https://nexus.gameserver.example"}}},
			{AppKey._live22e,new Dictionary<Environment, string>{{Environment.DEV,"https://dev.gameserver.example"},{Environment.UAT,"https://muat.gameserver.example"},{Environment.PROD,"https://nexus.gameserver.example"}}},
			 {AppKey._vlive22,new Dictionary<Environment, string>{{Environment.DEV,"https://uat.appgate.example"},{Environment.UAT,"https://uat.appgate.example"},{Environment.PROD,"https://www.appgate.example"}}},
			 {AppKey._klive22,new Dictionary<Environment, string>{{Environment.DEV,"https://dev.gameserver.example"},{Environment.UAT,"https://muat.gameserver.example"},{Environment.PROD,"https://nexus.gameserver.example"}}},
			 {AppKey._talbevel,new Dictionary<Environment, string>{{Environment.DEV,"https://dev.gameserver.example"},{Environment.UAT,"https://muat.gameserver.example"},{Environment.PROD,"https://nexus.gameserver.example"}}},
			 {AppKey._gsoft,new Dictionary<Environment, string>{{Environment.DEV,"https://dev.gameserver.example"},{Environment.UAT,"https://muat.gameserver.example"},{Environment.PROD,"https://nexus.gameserver.example"}}},
			 {AppKey._telderen,new Dictionary<Environment, string>{{Environment.DEV,"https://dev.gameserver.example"},{Environment.UAT,"https://muat.gameserver.example"},{Environment.PROD,"https://nexus.gameserver.example"}}},
			 {AppKey._prilevo,new Dictionary<Environment, string>{{Environment.DEV,"https://dev.gameserver.example"},{Environment.UAT,"https://muat.gameserver.example"},{Environment.PROD,"https://nexus.gameserver.example"}}},
			};

		/// <summary>
		/// Searched in list order, and the first entry whose appId is a prefix of the identifier
		/// wins, so an appId that prefixes another must come after it. The last entry sets only its
		/// key and languages, so its flags are false and gameCenter holds the enum's default value.
		/// </summary>
		static List<AppLabelConfig> appLabelConfigList = new List<AppLabelConfig>(){
			new AppLabelConfig(){appId = "com.valbetia.sm",appKey = AppKey._melrorel,gameCenter = GameCenter.Cash,casinoFeature=false,enableGift=false,enableCashOut = false,enableAnnouncement = true,enablePromotion= true,enableSurvey=false,supportedLanguage = new string[3]{"en-us", "zh-cn", "th-th"},defaultLanguage = "en-us"},
			new AppLabelConfig(){appId = "com.calmebex.app",appKey = AppKey._calmebex,gameCenter = GameCenter.Seamless,casinoFeature=true,enableGift=true ,enableCashOut = false,enableAnnouncement = true,enablePromotion= true,enableSurvey=true,supportedLanguage = new string[]{"en-us", "zh-cn", "th-th"},defaultLanguage = "en-us"},
			new AppLabelConfig(){appId = "com.live22a.app",appKey = AppKey._live22a,gameCenter = GameCenter.Seamless,casinoFeature=true,enableGift=true,enableCashOut = false,enableAnnouncement = true,enablePromotion= true,enableSurvey=true,supportedLanguage = new string[]{"en-us", "zh-cn", "th-th"},defaultLanguage = "en-us"},
			new AppLabelConfig(){appId = "com.live22b.app",appKey = AppKey._live22b,gameCenter = GameCenter.Seamless,casinoFeature=true,enableGift=true,enableCashOut = false,enableAnnouncement = true,enablePromotion= true,enableSurvey=true,supportedLanguage = new string[3]{"en-us", "zh-cn", "th-th"},defaultLanguage = "en-us"},
			new AppLabelConfig(){appId = "com.live22c.app",appKey = AppKey._live22c,gameCenter = GameCenter.Seamless,casinoFeature=true,enableGift=true,enableCashOut = false,enableAnnouncement = true,enablePromotion= true,enableSurvey=true,supportedLanguage = new string[]{"en-us", "zh-cn", "th-th"},defaultLanguage = "en-us"},
			new AppLabelConfig(){appId = "com.vlive22.app",appKey = AppKey._vlive22,gameCenter = GameCenter.VietProj,casinoFeature=false,enableGift=false,enableCashOut = false,enableAnnouncement = false,enablePromotion= false,enableSurvey=false,supportedLanguage = new string[]{"en-us","zh-cn","vi-vn" , "th-th"},defaultLanguage = "vi-vn"},
			new AppLabelConfig(){appId = "com.klive22.app",appKey = AppKey._klive22,gameCenter = GameCenter.Seamless,casinoFeature=true,enableGift=false,enableCashOut = true,enableAnnouncement = false,enablePromotion= false,enableSurvey=false,supportedLanguage = new string[]{"en-us", "zh-cn"},defaultLanguage = "en-us"},
			new AppLabelConfig(){appId = "com.talbevel.app",appKey = AppKey._talbevel,gameCenter = GameCenter.Seamless,casinoFeature=true,enableGift=true,enableCashOut = false,enableAnnouncement = true,enablePromotion= true,enableSurvey=false,supportedLanguage = new string[3]{"en-us", "zh-cn", "th-th"},defaultLanguage = "en-us"},
			new AppLabelConfig(){appId = "com.obreno.app",appKey = AppKey._gsoft,gameCenter = GameCenter.Cash,casinoFeature=false,enableGift=true,enableCashOut = false,enableAnnouncement = true,enablePromotion= true,enableSurvey=false,supportedLanguage = new string[3]{"en-us", "zh-cn", "th-th"},defaultLanguage = "en-us"},
			new AppLabelConfig(){appId = "com.telderen.app",appKey = AppKey._telderen,gameCenter = GameCenter.Cash,casinoFeature=false,enableGift=false,enableCashOut = false,enableAnnouncement = true,enablePromotion= true,enableSurvey=false,supportedLanguage = new string[3]{"en-us", "zh-cn", "th-th"},defaultLanguage = "en-us"},
			new AppLabelConfig(){appId = "com.live22d.app",appKey = AppKey._live22d,gameCenter = GameCenter.Seamless,casinoFeature=true,enableGift=true,enableCashOut = false,enableAnnouncement = true,enablePromotion= true,enableSurvey=true,supportedLanguage = new string[3]{"en-us", "zh-cn", "th-th"},defaultLanguage = "en-us"},
			new AppLabelConfig(){appId = "com.live22e.app",appKey = AppKey._live22e,gameCenter = GameCenter.Seamless,casinoFeature=true,enableGift=true,enableCashOut = false,enableAnnouncement = true,enablePromotion= true,enableSurvey=true,supportedLanguage = new string[3]{"en-us", "zh-cn", "th-th"},defaultLanguage = "en-us"},
			new AppLabelConfig(){appId = "com.prilevo.app",appKey = AppKey._prilevo,supportedLanguage = new string[2]{"en-us", "zh-cn"},defaultLanguage = "zh-cn"},
		};


		/// <summary>
		/// Becomes true on the first write to CurrentAppKey. Nothing in this class resets it, so it
		/// stays true for the rest of the process.
		/// </summary>
		static bool isAppKeyHardened = false;

		/// <summary>
		/// Runs once, before the first use of any static member. Matching is an ordinal prefix
		/// test, so an identifier such as "com.live22a.appuat" still picks the "com.live22a.app"
		/// record while CurrentEnvironment reports UAT for it.
		/// </summary>
		static Configuration(){
			SetLogging();
			currentAppLabelConfig = appLabelConfigList.Find(obj => AppId.StartsWith(obj.appId, StringComparison.Ordinal));
			Debug.Log("Our App now on:" + currentAppLabelConfig);
		}

		/// <summary>
		/// Disables Unity's default logger in PROD. After that, Debug.Log and Debug.LogWarning
		/// calls, including the constructor's own log line and the key-hardening warning, print
		/// nothing.
		/// </summary>
		private static void SetLogging(){
			bool log = CurrentEnvironment == Environment.DEV || CurrentEnvironment == Environment.UAT;
			Debug.unityLogger.logEnabled = log;
		}

		//對外接口：
		public static bool isDEVorUAT{get {
  		            return CurrentEnvironment == Environment.DEV || CurrentEnvironment == Environment.UAT;
  		      }
		}
		/// <summary>
		/// Only the Windows and macOS editors count; any other platform, including the Linux
		/// editor, gives false.
		/// </summary>
		public static bool isEditor {get {
  		          return Application.platform == RuntimePlatform.WindowsEditor|| Application.platform == RuntimePlatform.OSXEditor;
  		    }
		}
		/// <summary>
		/// Only the first assignment takes effect, even when it sets the same key. It rewrites the
		/// chosen record's appKey, so CurrentAppKeyString, CurrentBrandNameString, ExtraIdentifier
		/// and GetServerUrl follow the new key. Feature flags, languages and game center stay those
		/// of the record matched by appId.
		/// </summary>
		public static AppKey CurrentAppKey{get {
			          return currentAppLabelConfig.appKey;
				  }
				  set {
					  if(!isAppKeyHardened){
					  	currentAppLabelConfig.appKey = value;
						  isAppKeyHardened = true;
					  }else{
						  Debug.LogWarning("AppKey is hardened, to protect it from being tampered in this cycle.");
					  }
					  
				  }
		}
		public static bool SupportCasino{get {
					  return currentAppLabelConfig.casinoFeature;
				  }
		}
		public static bool SupportGift{get {
					return currentAppLabelConfig.enableGift;
				}
		}
		public static bool SupportCashOut{get {
					return currentAppLabelConfig.enableCashOut;
				}
		}
		public static bool SupportAnnouncement{get {
					return currentAppLabelConfig.enableAnnouncement;
				}
		}
		public static bool SupportPromotion{get {
					return currentAppLabelConfig.enablePromotion;
				}
		}
		public static bool SupportSurvey{get {
					return currentAppLabelConfig.enableSurvey;
				}
		}
		public static string CurrentAppKeyString {get {
						  return currentAppLabelConfig.AppKeyString;
				}
		}
		public static string CurrentBrandNameString {get {
						  return currentAppLabelConfig.BrandName;
				}
		}
		public static string[] CurrentSupportedLanguage{get {
							return currentAppLabelConfig.supportedLanguage;
				}
		}
		public static string CurrentDefaultLanguage{get {
							return currentAppLabelConfig.defaultLanguage;
				}
		}
		public static GameCenter CurrentGameCenter {get {
			   			return currentAppLabelConfig.gameCenter;
			 	}	
		}
		/// <summary>
		/// Both the record choice and CurrentEnvironment are derived from this value.
		/// </summary>
		public static string AppId {get {
					string packageId = Application.identifier;
					return packageId;
			}
		}

		/// <summary>
		/// The getter reports only the portrait autorotation flag. Setting true allows both
		/// portrait sides, forbids landscape and forces Portrait. Setting false does the reverse
		/// and leaves the screen auto-rotating, limited to the two landscape sides.
		/// </summary>
		public static bool SwitchToPortrait {
			get{
				return Screen.autorotateToPortrait;
			} set {
				Screen.autorotateToPortrait  = value;
				Screen.autorotateToPortraitUpsideDown = value;
				Screen.autorotateToLandscapeLeft = !value;
				Screen.autorotateToLandscapeRight = !value;
				// This runs after the flags above change. When false, the device-based orientation
				// is applied first and then replaced by AutoRotation just below.
				Screen.orientation = value ? ScreenOrientation.Portrait : DeviceOrientationToScreenOrientation(Input.deviceOrientation);
				if(!value){
					Screen.orientation = ScreenOrientation.AutoRotation;
				}
			}
		}
		/// <summary>
		/// With landscape flags on and portrait flags off, as the setter leaves them, only a
		/// LandscapeRight device gives LandscapeRight. Every other device orientation, including
		/// the face-up, face-down and unknown ones, gives LandscapeLeft.
		/// </summary>
		private static ScreenOrientation DeviceOrientationToScreenOrientation(DeviceOrientation deviceOrientation){
			switch(deviceOrientation) {
				case DeviceOrientation.Portrait:
					if(Screen.autorotateToPortrait){
						return ScreenOrientation.LandscapeLeft;
					}
					break;
				case DeviceOrientation.PortraitUpsideDown:
					if(Screen.autorotateToPortraitUpsideDown){
						return ScreenOrientation.LandscapeLeft;
					}
					break;
				case DeviceOrientation.LandscapeLeft:
					if(Screen.autorotateToLandscapeLeft){
						return ScreenOrientation.LandscapeLeft;
					}
					break;
				case DeviceOrientation.LandscapeRight:
					if(Screen.autorotateToLandscapeRight){
						return ScreenOrientation.LandscapeRight;
					}
					break;
				default:
					break;
			}
			return ScreenOrientation.LandscapeLeft;
		}


		/// <summary>
		/// Example: "com.live22a.app" gives postfix "app", so PROD, and "com.live22a.appdev" gives
		/// "appdev", so DEV. An identifier with no dot is tested whole, because LastIndexOf returns
		/// -1 and the substring starts at 0.
		/// </summary>
		public static Environment CurrentEnvironment{get {
				string packagePostfix = AppId.Substring(AppId.LastIndexOf(".", StringComparison.Ordinal)+1);
				if(packagePostfix.ToLower().EndsWith("dev",StringComparison.Ordinal)){
					return Environment.DEV;
				}else if(packagePostfix.ToLower().EndsWith("uat",StringComparison.Ordinal)){
					return Environment.UAT;
				}else if(packagePostfix.ToLower().EndsWith("app",StringComparison.Ordinal)||
							packagePostfix.ToLower().EndsWith("com",StringComparison.Ordinal))
				{
					return Environment.PROD;
				}else{
					Debug.Log("Unknown AppId:"+AppId+" ,CurrentEnvironment maybe inaccurate. Set to PROD");
					return Environment.PROD;
				}
			}
		}

		/// <summary>
		/// A non-empty LOBBY_SERVER_URL process variable overrides the table for every key and
		/// target. Otherwise a PROD build calling GetServerUrl() gets the PROD entry of the current
		/// key's row, while GetServerUrl(Environment.DEV) gets the DEV entry of the same row.
		/// </summary>
		public static string GetServerUrl(Environment target=Environment.UNASSIGNED)
		{
			string standInServerUrl = System.Environment.GetEnvironmentVariable("LOBBY_SERVER_URL"); // stand-in setting: one server for every environment
			if(!string.IsNullOrEmpty(standInServerUrl)) return standInServerUrl;
			if(target == Environment.UNASSIGNED){
				target = CurrentEnvironment;
			}
			return serverUrlDictionary[CurrentAppKey][target];
		}

		public const string Platform_Prefix=  "android";
    	/// <summary>
    	/// Private, and nothing in this class reassigns it, so ClientPlatform always returns
    	/// Android.
    	/// </summary>
    	static GameClientPlatform _clientPlatform= GameClientPlatform.Android;
    	public static GameClientPlatform ClientPlatform{
			get{ return _clientPlatform;}
		}
    }

	/// <summary>
	/// Holds one brand's settings in public fields filled by object initialisers. AppKeyString and
	/// BrandName are worked out from the appKey enum name on every read.
	/// </summary>
	public class AppLabelConfig{
		public GameCenter gameCenter;
		public bool casinoFeature ;
		public AppKey appKey ;
		public string appId;
		public string[] supportedLanguage;
		public string defaultLanguage;
		public bool enableGift;
		public bool enableCashOut;
		public bool enableAnnouncement;
		public bool enablePromotion;
		public bool enableSurvey;

		/// <summary>
		/// Drops everything up to and including the first underscore, so _live22a gives "live22a".
		/// A name without an underscore comes back whole, because IndexOf gives -1.
		/// </summary>
		public string AppKeyString {get{
			string appkeyRaw = appKey.ToString();
			return appkeyRaw.Substring(appkeyRaw.IndexOf("_", StringComparison.Ordinal)+1);
		}}
		/// <summary>
		/// Recomputed on each read, so it follows a key changed through CurrentAppKey's setter.
		/// </summary>
		public string BrandName{get{
			string appkeyRaw = appKey.ToString();
			string rawAppKeyString = appkeyRaw.Substring(appkeyRaw.IndexOf("_", StringComparison.Ordinal)+1);
			// The first letter is upper-cased, so "live22a" gives "Live22a". For keys containing
			// "calmebex" only the next five characters are kept, so "calmebex" gives "Selmer".
			string brandString = rawAppKeyString.Substring(0, 1).ToUpper() + (rawAppKeyString.Contains("calmebex") ? rawAppKeyString.Substring(1, 5): rawAppKeyString.Substring(1));
			return brandString;
		}}

		/// <summary>
		/// Used by the static constructor's log line. If no record matched, that concatenation
		/// prints an empty string in its place.
		/// </summary>
		public override string ToString(){
			return String.Format("[AppLabelConfig: gameCenter={0}, casinoFeature={1}, appKey={2}, appId={3}, enableGift={4}, AppKeyString={5}]", gameCenter, casinoFeature, appKey, appId, enableGift, AppKeyString);
		}
	}
}
