/*
 * Holds build constants and the per-app settings table, and derives the running app's environment,
 * feature flags and server address from Application.identifier. The static constructor runs first:
 * it enables Unity logging only for DEV and UAT, then selects the first AppLabelConfig whose appId
 * is a prefix of the identifier, and the feature getters and CurrentAppKey all read that one
 * entry. CurrentEnvironment is worked out from the identifier's last dot-separated segment on
 * every read, and GetServerUrl combines it with the current app key to look up the address table.
 * Screen orientation switching and the client platform are also exposed as static members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using AppKey = BriveMex.AppKey;
using GameCenter = BriveMex.GameCenter;
using GameClientPlatform = BriveMex.GameClientPlatform;

namespace ValbeTia
{

    /// <summary>
    /// 主要用於存放與設定APP參數有關
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// These are const, so their values are copied into any code that uses them at compile
        /// time; changing them needs that code rebuilt.
        /// </summary>
        public const string VERSION_STRING = "3.8";
        public const int BUILD_NUMBER = 720;
        public const string APPLE_DEVELOPER_TEAM_ID = "YOUR_APPLE_TEAM_ID";
        public const string THUMBNAIL_FOLDER = "thumbnails";
        private const string extraIdentifierStr = "a";
        public const int SCENE_SPLASH = 0;
        public const int SCENE_LOGIN = 1;
        public const int SCENE_LOBBY = 2;
        public const int SCENE_HTML = 3;

        #region 跟App設定相關的參數
        /// <summary>
        /// Set once in the static constructor to an element of appLabelConfigList itself, so the
        /// CurrentAppKey setter changes that list entry and everything reading it.
        /// </summary>
        static AppLabelConfig currentAppLabelConfig;
        /// <summary>
        /// Keyed by AppKey, then Environment. Each inner map has only DEV, UAT and PROD, so
        /// GetServerUrl throws KeyNotFoundException for SIMULATOR or for an AppKey missing from
        /// this outer map.
        /// </summary>
        static Dictionary<AppKey, Dictionary<Environment, string>> serverUrlDictionary = new Dictionary<AppKey, Dictionary<Environment, string>>(){
             {AppKey._melrorel, new Dictionary<Environment,string>(){
                     {Environment.DEV,"https://dev.backend.example"},
                     {Environment.UAT,"https://muat.backend.example"},
                     {Environment.PROD, "https://nexus.backend.example"}
             }},
            {AppKey._calmebex, new Dictionary<Environment,string>(){
                     {Environment.DEV,"https://dev.backend.example"},
                     {Environment.UAT,"https://muat.backend.example"},
                     {Environment.PROD, "https://nexus.backend.example"}
             }},
            {AppKey._live22a, new Dictionary<Environment,string>(){
                     {Environment.DEV,"https://dev.backend.example"},
                     {Environment.UAT,"https://muat.backend.example"},
                     {Environment.PROD, "https://nexus.backend.example"}
             }},
            {AppKey._live22b, new Dictionary<Environment,string>(){
                     {Environment.DEV,"https://dev.backend.example"},
                     {Environment.UAT,"https://muat.backend.example"},
                     {Environment.PROD, "https://nexus.backend.example"}
             }},
            {AppKey._live22c, new Dictionary<Environment,string>(){
                     {Environment.DEV,"https://dev.backend.example"},
                     {Environment.UAT,"https://muat.backend.example"},
                     {Environment.PROD, "https://nexus.backend.example"}
             }},
            {AppKey._live22d, new Dictionary<Environment,string>(){
                     {Environment.DEV,"https://dev.backend.example"},
                     {Environment.UAT,"https://muat.backend.example"},
                     {Environment.PROD, "https://nexus.backend.example"}
             }},
            {AppKey._live22e, new Dictionary<Environment,string>(){
                     {Environment.DEV,"https://dev.backend.example"},
                     {Environment.UAT,"https://muat.backend.example"},
                     {Environment.PROD, "https://nexus.backend.example"}
             }},
            {AppKey._vlive22, new Dictionary<Environment,string>(){
                     {Environment.DEV,"https://dev.backend.example"},
                     {Environment.UAT,"https://muat.backend.example"},
                     {Environment.PROD, "https://nexus.backend.example"}
             }},
            {AppKey._klive22, new Dictionary<Environment,string>(){
                     {Environment.DEV,"https://dev.backend.example"},
                     {Environment.UAT,"https://muat.backend.example"},
                     {Environment.PROD, "https://nexus.backend.example"}
             }},
            {AppKey._talbevel, new Dictionary<Environment,string>(){
                     {Environment.DEV,"https://dev.backend.example"},
                     {Environment.UAT,"https://muat.backend.example"},
                     {Environment.PROD, "https://nexus.backend.example"}
             }},
            {AppKey._belsavio, new Dictionary<Environment,string>(){
                     {Environment.DEV,"https://dev.backend.example"},
                     {Environment.UAT,"https://muat.backend.example"},
                     {Environment.PROD, "https://nexus.backend.example"}
             }},
            {AppKey._telderen, new Dictionary<Environment,string>(){
                     {Environment.DEV,"https://dev.backend.example"},
                     {Environment.UAT,"https://muat.backend.example"},
                     {Environment.PROD, "https://nexus.backend.example"}
             }},
            {AppKey._prilevo, new Dictionary<Environment,string>(){
                     {Environment.DEV,"https://uat.portal.example"},
                     {Environment.UAT,"https://uat.portal.example"},
                     {Environment.PROD, "https://www.portal.example"}
             }}
        };
        #endregion
        #region APP運行模式的參數控制
        public class AppKeyConfig
        {
            public string appId;
            public string keycode;
            public GameCenter gameCenter;
        }

        /// <summary>
        /// Order matters: the static constructor takes the first entry whose appId is a prefix of
        /// the identifier. The last entry sets only ids and languages, so its boolean flags are
        /// false and its gameCenter is the enum's default value.
        /// </summary>
        static List<AppLabelConfig> appLabelConfigList = new List<AppLabelConfig>(){
            new AppLabelConfig(){appId = "com.valbetia.sm",
                                 appKey= AppKey._melrorel,
                                 gameCenter = GameCenter.Cash,
                                 casinoFeature = false,
								 enableGift = false,
                                 enableCashOut = false,
				                 enableAnnouncement = true,
                                 supportedLanguage = new string[]{"en-us","zh-cn","th-th"},
				defaultLanguage = "en-us"
            },
			new AppLabelConfig(){appId = "com.calmebex.app",
								 appKey= AppKey._calmebex,
                gameCenter = GameCenter.Seamless,
								 casinoFeature = true,
								 enableGift = true,
								 enableCashOut = false,
				                 enableAnnouncement = true,
								 supportedLanguage = new string[]{"en-us","zh-cn","th-th"},
								 defaultLanguage = "en-us"},
			new AppLabelConfig(){appId = "com.live22a.app" , 
								 appKey = AppKey._live22a,
								 gameCenter = GameCenter.Seamless,
								 casinoFeature = true,
								 enableGift = true,
                                 enableCashOut = false,
                                 enableAnnouncement = true,
                                 supportedLanguage = new string[] { "en-us", "zh-cn", "th-th" },
								 defaultLanguage = "en-us"},
			new AppLabelConfig(){appId = "com.live22b.app" , 
								 appKey = AppKey._live22b,
								 gameCenter = GameCenter.Seamless,
								 casinoFeature = true,
								 enableGift = true,
                                 enableCashOut = false,
                                 enableAnnouncement = true,
                                 supportedLanguage = new string[] { "en-us", "zh-cn", "th-th" },
								 defaultLanguage = "en-us"},
			new AppLabelConfig(){appId = "com.live22c.app" , 
								 appKey = AppKey._live22c,
								 gameCenter = GameCenter.Seamless,
								 casinoFeature = true,
								 enableGift = true,
                                 enableCashOut = false,
                                 enableAnnouncement = true,
                                 supportedLanguage = new string[] { "en-us", "zh-cn", "th-th" },
                                 defaultLanguage = "en-us" },
            new AppLabelConfig(){ appId = "com.vlive22.app" ,
                                 appKey = AppKey._vlive22,
                                 gameCenter = GameCenter.VietProj,
                                 casinoFeature = false,
								 enableGift = false,
                                 enableCashOut = false,
                                 enableAnnouncement = false,
								 supportedLanguage = new string[] { "en-us", "zh-cn", "vi-vn", "th-th" },
								 defaultLanguage = "vi-vn" },
            new AppLabelConfig(){ appId = "com.klive22.app" ,
								 appKey = AppKey._klive22,
								 gameCenter = GameCenter.Seamless,
								 casinoFeature = true,
								 enableGift = false,
								 enableCashOut = true,
								 enableAnnouncement = false,
						         supportedLanguage = new string[] { "en-us", "zh-cn" },
						         defaultLanguage = "en-us"},
			new AppLabelConfig(){ appId = "com.talbevel.app" ,
								 appKey = AppKey._talbevel,
								 gameCenter = GameCenter.Seamless,
								 casinoFeature = true,
								 enableGift = true,
								 enableCashOut = false,
								 enableAnnouncement = true,
								 supportedLanguage = new string[] { "en-us", "zh-cn", "th-th" },
								 defaultLanguage = "en-us"},
			new AppLabelConfig(){ appId = "com.obreno.app" ,
								 appKey = AppKey._belsavio,
								 gameCenter = GameCenter.Cash,
								 casinoFeature = false,
								 enableGift = false,
								 enableCashOut = false,
								 enableAnnouncement = true,
								 supportedLanguage = new string[] { "en-us", "zh-cn", "th-th" },
								 defaultLanguage = "en-us"},
			new AppLabelConfig(){ appId = "com.telderen.app" ,
								 appKey = AppKey._telderen,
								 gameCenter = GameCenter.Cash,
								 casinoFeature = false,
								 enableGift = false,
								 enableCashOut = false,
								 enableAnnouncement = true,
								 supportedLanguage = new string[] { "en-us", "zh-cn", "th-th" },
								 defaultLanguage = "en-us"},
			new AppLabelConfig(){ appId = "com.live22d.app" ,
								 appKey = AppKey._live22d,
								 gameCenter = GameCenter.Seamless,
								 casinoFeature = true,
								 enableGift = true,
								 enableCashOut = false,
								 enableAnnouncement = true,
								 supportedLanguage = new string[] { "en-us", "zh-cn", "th-th" },
								 defaultLanguage = "en-us"},
			new AppLabelConfig(){ appId = "com.live22e.app" ,
								 appKey = AppKey._live22e,
								 gameCenter = GameCenter.Seamless,
								 casinoFeature = true,
								 enableGift = true,
								 enableCashOut = false,
								 enableAnnouncement = true,
								 supportedLanguage = new string[] { "en-us", "zh-cn", "th-th" },
								 defaultLanguage = "en-us"},
			new AppLabelConfig(){ appId = "com.prilevo.app" ,
								 appKey = AppKey._prilevo,
								 supportedLanguage = new string[] { "en-us" },
								 defaultLanguage = "en-us"},
        };


        #endregion

        /// <summary>
        /// A static constructor runs once, before the first use of any static member of
        /// Configuration.
        /// </summary>
        static Configuration()
        {
            // Runs before the lookup, so the log line below appears only in DEV and UAT builds.
            SetLogging();
            // Ordinal, case-sensitive prefix test: a UAT build "com.xxxx.appuat" starts with
            // "com.xxxx.app", so it gets the same entry as the PROD build. Find returns null when
            // no appId matches, so the getters that read currentAppLabelConfig depend on the
            // identifier starting with a listed appId.
            currentAppLabelConfig = appLabelConfigList.Find(obj => AppId.StartsWith(obj.appId, StringComparison.Ordinal));
            Debug.Log("Our App now on:" + currentAppLabelConfig);
        }

        #region 環境設定與切換相關的參數
        /// <summary>
        /// 目前App是否運行於開發或測試環境
        /// </summary>
        /// <value><c>true</c> if is developmental or UAT; otherwise, <c>false</c>.</value>
        public static bool isDEVorUAT { get { return CurrentEnvironment == Environment.DEV || CurrentEnvironment == Environment.UAT; } }
        /// <summary>
        /// Determines if in editor on mac/win 
        /// </summary>
        /// <value><c>true</c> if is editor; otherwise, <c>false</c>.</value>
        public static bool isEditor
        {
            // Only the Windows and macOS editors count; player builds and any other editor return
            // false.
            get
            {
                return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor;
            }
        }


        public static AppKey CurrentAppKey
        {
            get { return currentAppLabelConfig.appKey; }
            set
            {
                // Takes effect once per process: the first write changes the key and sets the
                // guard; later writes only log a warning and leave the key as it is.
                if (!isAppKeyHardened)
                {
                    // Also changes CurrentAppKeyString and which row of the address table
                    // GetServerUrl reads.
                    currentAppLabelConfig.appKey = value;
                    isAppKeyHardened = true;
                }
                else
                {
                    Debug.LogWarning("AppKey is hardened, to protect it from being tampered in this cycle.");
                }
            }
        }

        /// <summary>
        /// These flags are read from the selected entry on each call; nothing here caches them.
        /// </summary>
        public static bool SupportCasino { get { return currentAppLabelConfig.casinoFeature; } }

        public static bool SupportGift { get { return currentAppLabelConfig.enableGift; } }

        public static bool SupportCashOut { get { return currentAppLabelConfig.enableCashOut; } }
        public static bool SupportAnnouncement { get { return currentAppLabelConfig.enableAnnouncement; } }

        public static string CurrentAppKeyString { get { return currentAppLabelConfig.AppKeyString; } }

        public static GameCenter CurrentGameCenter { get { return currentAppLabelConfig.gameCenter; } }

        /// <summary>
        /// 運作的App身份
        /// </summary>
        /// <value>The app identifier.</value>
        public static string AppId { get { return Application.identifier; } }

        /// <summary>
        /// Switches to portrait. 切換為直屏模式
        /// </summary>
        public static bool SwitchToPortrait
        {
            // true allows only the two portrait rotations and pins the screen to Portrait; false
            // allows only the two landscape rotations.
            set
            {
                Screen.autorotateToPortrait = value;
                Screen.autorotateToPortraitUpsideDown = value;
                Screen.autorotateToLandscapeLeft = !value;
                Screen.autorotateToLandscapeRight = !value;
                Screen.orientation = value ?
                    ScreenOrientation.Portrait :
                    DeviceOrientationToScreenOrientation(Input.deviceOrientation);


                // With false, the orientation ends as AutoRotation, so the device turns between
                // the landscape orientations allowed above; the value set just before is replaced.
                if (!value) Screen.orientation = ScreenOrientation.AutoRotation;
                }

            get
            {
                // Reports only the portrait autorotation flag, which the setter keeps equal to the
                // last value written.
                return Screen.autorotateToPortrait;
                    }
                }

        /// <summary>
        /// Only an allowed LandscapeRight gives LandscapeRight; every other path, including
        /// face-up, face-down and unknown device orientations, returns LandscapeLeft.
        /// </summary>
        static ScreenOrientation DeviceOrientationToScreenOrientation(DeviceOrientation deviceOrientation)
        {
            switch (deviceOrientation)
        {
            case DeviceOrientation.Portrait:
                if (Screen.autorotateToPortrait) return ScreenOrientation.LandscapeLeft;
                    break;
            case DeviceOrientation.PortraitUpsideDown:
                if (Screen.autorotateToPortraitUpsideDown) return ScreenOrientation.LandscapeLeft;
                    break;
            case DeviceOrientation.LandscapeLeft:
                if (Screen.autorotateToLandscapeLeft) return ScreenOrientation.LandscapeLeft;
                    break;
            case DeviceOrientation.LandscapeRight:
                if (Screen.autorotateToLandscapeRight) return ScreenOrientation.LandscapeRight;
                break;
        }
        return ScreenOrientation.LandscapeLeft;
    }

        /// <summary>
        /// The current environment. AppId的最後兩碼區分出App的環境
        /// dev: com.xxxx.appdev
        /// uat: com.xxxx.appuat
        /// prod: com.xxxx.app
        /// </summary>
    public static Environment CurrentEnvironment
    {
            // Worked out from the identifier on every read, with no caching.
            get
            {
                string identifierStr = AppId;
                // Takes the text after the last dot: "com.xxxx.appuat" gives "appuat". With no
                // dot, LastIndexOf gives -1, so the whole identifier is used.
                string envStr = identifierStr.Substring(identifierStr.LastIndexOf(".", StringComparison.Ordinal) + 1);
            // The suffix tests run in order dev, uat, then app or com, after lowercasing, so
            // "appDev" is DEV and "app" is PROD.
            if (envStr.ToLower().EndsWith("dev", StringComparison.Ordinal))
            {
                return Environment.DEV;
            }
            else if (envStr.ToLower().EndsWith("uat", StringComparison.Ordinal))
            {
                return Environment.UAT;
            }
            else if (envStr.ToLower().EndsWith("app", StringComparison.Ordinal) ||
                      envStr.ToLower().EndsWith("com", StringComparison.Ordinal))
            {
                return Environment.PROD;
            }
            // Any other suffix, such as "beta", is logged and treated as PROD.
            Debug.Log("Unknown AppId:" + identifierStr + " ,CurrentEnvironment maybe inaccurate. Set to PROD");
            return Environment.PROD;
        }
    }

        /// <summary>
        /// Environment values.
        /// </summary>
        public enum Environment
        {
        /// <summary>
        /// UNASSIGNED is the sentinel default of GetServerUrl; SIMULATOR has no entries in the
        /// address table.
        /// </summary>
        DEV = 0,
		UAT = 1,
            PROD = 2,
        UNASSIGNED = -99,
        SIMULATOR = 99
    }

        #endregion


        /// <summary>
        /// 設定log輸出在開發，測試環境啟用
        /// </summary>
    static void SetLogging()
    {
        // Turning logEnabled off silences all output through the default logger, warnings and
        // errors included, for PROD builds and for unknown suffixes that fall back to PROD.
        Debug.unityLogger.logEnabled = CurrentEnvironment == Environment.DEV || CurrentEnvironment == Environment.UAT;
    }

    /// <summary>
    /// Base URL of the room bundles: the version reply's download and room paths (VersionConnector stores them).
    /// </summary>
    public static string GetAssetBundleUrl()
    {
        // Reads the shared DataManager instance, so the version data must have been stored before
        // this is called.
        ValbeTia.SlotMachine.DataManager.GameServicesManager services = ValbeTia.SlotMachine.DataManager.Instance.serviceManager;
        // Plain concatenation with no separator: "base/" and "rooms/" give "base/rooms/", so any
        // slash has to be in the stored values.
        return services.downloadUrl + services.roomUrl;
    }

    /// <summary>
    /// Gets the server URL from Environment. 根據所在環境，取得server url.
    /// </summary>
    /// <returns>The server URL.</returns>
    /// <param name="target">Target.</param>
    public static string GetServerUrl(Environment target = Environment.UNASSIGNED)
    {
            // Omitting target uses the running environment: in a UAT build GetServerUrl() returns
            // the UAT address for CurrentAppKey, while an explicit target fetches another
            // environment's address.
            if (target == Environment.UNASSIGNED) target = CurrentEnvironment;
            return serverUrlDictionary[CurrentAppKey][target];
    }

        public static GameClientPlatform ClientPlatform
    {
            get
        {
                // Returns _clientPlatform, set to Android below and not reassigned in this class.
                return _clientPlatform;
        }
    }

        public const string Platform_Prefix = "android";
        /// <summary>
        /// Static, so it starts false in each process and stays true after the first CurrentAppKey
        /// write.
        /// </summary>
        private static bool isAppKeyHardened = false;
        private static GameClientPlatform _clientPlatform = GameClientPlatform.Android;

}

    /// <summary>
    /// <para>定義App配置，通过他和当前应用的AppId来定义当前应用的行为</para>
    /// <list type="bullet">
    /// <item>GameCenter:游戏中心</item>
    /// <item>casinoFeature:是否開啟真人遊戲功能</item>
    /// </list>
    /// </summary>
    public class AppLabelConfig
    {
        public GameCenter gameCenter;
        public bool casinoFeature;
        /// <summary>
        /// Can be changed at run time through Configuration.CurrentAppKey.
        /// </summary>
        public AppKey appKey;
        public string appId;
        /// <summary>
        /// Lowercase language-region codes; in every listed entry defaultLanguage is one of them.
        /// </summary>
        public string[] supportedLanguage;
        public string defaultLanguage;
        public bool enableGift;
        public bool enableCashOut;
        public bool enableAnnouncement;

        /// <summary>
        /// Drops everything up to and including the first underscore of the enum name: _live22a
        /// gives "live22a". A name with no underscore is returned whole, since IndexOf gives -1.
        /// </summary>
        public string AppKeyString
    {
        get
        {
                var appkey = appKey.ToString();
                return appkey.Substring(appkey.IndexOf("_", StringComparison.Ordinal) + 1);
            }
        }

        public override string ToString()
        {
            // Omits the language, cash-out and announcement fields; the static constructor logs
            // this text.
            return string.Format("[AppLabelConfig: gameCenter={0}, casinoFeature={1}, appKey={2}, appId={3}, enableGift={4}, AppKeyString={5}]", gameCenter, casinoFeature, appKey, appId, enableGift, AppKeyString);
        }
    }

}
