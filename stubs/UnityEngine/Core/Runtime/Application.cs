// Stand-in for the Unity engine: Application, Screen, SystemInfo, Handheld and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, NaCl = 12, FlashPlayer = 15,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, MetroPlayerX86 = 18, WSAPlayerX86 = 18, MetroPlayerX64 = 19,
        WSAPlayerX64 = 19, MetroPlayerARM = 20, WSAPlayerARM = 20, WP8Player = 21, BlackBerryPlayer = 22, TizenPlayer = 23,
        PSP2 = 24, PS4 = 25, PSM = 26, XboxOne = 27, SamsungTVPlayer = 28, WiiU = 30, tvOS = 31, Switch = 32, Lumin = 33,
        Stadia = 34, CloudRendering = 35, PS5 = 38
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
        Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
        Hugarian = 18, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24,
        Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31,
        Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39,
        ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum ApplicationInstallMode { Unknown = 0, Store = 1, DeveloperBuild = 2, Adhoc = 3, Enterprise = 4, Editor = 5 }
    public enum ApplicationSandboxType { Unknown = 0, NotSandboxed = 1, Sandboxed = 2, SandboxBroken = 3 }
    public enum StackTraceLogType { None = 0, ScriptOnly = 1, Full = 2 }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    public class Application
    {
        internal static bool s_QuitRequested;
        internal static string s_Identifier = "com.standin.casino";
        internal static string s_Version = "1.0";
        internal static string s_ProductName = "Casino";
        internal static string s_CompanyName = "StandIn";

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void LowMemoryCallback();
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event LowMemoryCallback lowMemory;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        public static event Action<string> deepLinkActivated;
        public static event Action<bool> focusChanged;
        public static event Action onBeforeRender;

        [Obsolete("use logMessageReceived")]
        public static void RegisterLogCallback(LogCallback handler) { logMessageReceived += handler; }
        [Obsolete("use logMessageReceivedThreaded")]
        public static void RegisterLogCallbackThreaded(LogCallback handler) { logMessageReceivedThreaded += handler; }

        [ThreadStatic] static bool s_InLog;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (s_InLog) return;
            s_InLog = true;
            try
            {
                if (logMessageReceivedThreaded != null) logMessageReceivedThreaded(condition, stackTrace, type);
                if (logMessageReceived != null)
                {
                    if (Engine.IsMainThread) logMessageReceived(condition, stackTrace, type);
                    else Engine.RunOnMainThread(() => { LogCallback c = logMessageReceived; if (c != null) c(condition, stackTrace, type); });
                }
            }
            catch (Exception) { }
            finally { s_InLog = false; }
        }

        internal static void Reset()
        {
            s_QuitRequested = false;
            targetFrameRate = -1;
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
            quitting = null;
            wantsToQuit = null;
            lowMemory = null;
            deepLinkActivated = null;
            focusChanged = null;
        }

        static string Sub(string name)
        {
            string p = Path.Combine(Engine.s_DataDir, name);
            try { Directory.CreateDirectory(p); } catch { }
            return p;
        }
        /// <summary>
        /// Each path is a folder below Engine.s_DataDir that is created on every read, with errors
        /// ignored, rather than the platform location Unity returns.
        /// </summary>
        public static string persistentDataPath { get { return Sub("persistent"); } }
        public static string dataPath { get { return Sub("Data"); } }
        public static string streamingAssetsPath { get { return Sub("StreamingAssets"); } }
        public static string temporaryCachePath { get { return Sub("cache"); } }
        public static string consoleLogPath { get { return ""; } }
        public static string absoluteURL { get { return ""; } }
        /// <summary>
        /// Fixed to Android whatever the host is, unlike Unity, which reports the platform it runs
        /// on; the flags below are fixed the same way, and isFocused stays true where Unity follows
        /// the window's focus.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isConsolePlatform { get { return false; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static bool isBatchMode { get { return false; } }
        public static bool isWebPlayer { get { return false; } }
        public static bool genuine { get { return true; } }
        public static bool genuineCheckAvailable { get { return true; } }
        public static bool isLoadingLevel { get { return false; } }
        public static string identifier { get { return s_Identifier; } }
        [Obsolete("use identifier")]
        public static string bundleIdentifier { get { return s_Identifier; } }
        public static string version { get { return s_Version; } }
        public static string productName { get { return s_ProductName; } }
        public static string companyName { get { return s_CompanyName; } }
        public static string unityVersion { get { return "2019.4.40f1"; } }
        public static string installerName { get { return "com.android.vending"; } }
        public static string buildGUID { get { return "00000000000000000000000000000000"; } }
        public static string cloudProjectId { get { return ""; } }
        public static ApplicationInstallMode installMode { get { return ApplicationInstallMode.DeveloperBuild; } }
        public static ApplicationSandboxType sandboxType { get { return ApplicationSandboxType.NotSandboxed; } }
        /// <summary>
        /// These are fixed values here, where Unity reads the device's language and network state.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static int levelCount { get { return SceneTable.Count; } }
        [Obsolete("use SceneManager")]
        public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
        [Obsolete("use SceneManager")]
        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
        [Obsolete("use SceneManager")]
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
        [Obsolete("use SceneManager")]
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        [Obsolete("use SceneManager")]
        public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
        [Obsolete("use SceneManager")]
        public static AsyncOperation LoadLevelAsync(int index) { return SceneManagement.SceneManager.LoadSceneAsync(index); }

        /// <summary>
        /// Only records the URL in Engine.OpenedUrls and prints it; unlike Unity, nothing is
        /// opened.
        /// </summary>
        public static void OpenURL(string url)
        {
            lock (Engine.OpenedUrls) Engine.OpenedUrls.Add(url);
            Engine.Output("[OpenURL] " + url);
        }
        public static void Quit() { Quit(0); }
        /// <summary>
        /// Unlike Unity, the process never exits: any wantsToQuit handler that returns false
        /// cancels, the first accepted call raises quitting and broadcasts OnApplicationQuit, and
        /// later calls stop after the wantsToQuit check.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (wantsToQuit != null)
                foreach (Func<bool> f in wantsToQuit.GetInvocationList())
                    if (!f()) return;
            if (s_QuitRequested) return;
            s_QuitRequested = true;
            if (quitting != null) quitting();
            Engine.BroadcastApplicationMessage("OnApplicationQuit", null);
        }
        /// <summary>
        /// Takes the Quit path here, where Unity unloads the player while the process goes on.
        /// </summary>
        public static void Unload() { Quit(); }
        public static bool CanStreamedLevelBeLoaded(int levelIndex) { return SceneTable.Has(levelIndex); }
        public static bool CanStreamedLevelBeLoaded(string levelName) { return SceneTable.Has(levelName); }
        public static float GetStreamProgressForLevel(int levelIndex) { return SceneTable.Has(levelIndex) ? 1f : 0f; }
        public static float GetStreamProgressForLevel(string levelName) { return SceneTable.Has(levelName) ? 1f : 0f; }
        /// <summary>
        /// Every authorization is reported as granted, and requests complete at once, without
        /// asking the user as Unity does.
        /// </summary>
        public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { return AsyncOperation.Completed(); }
        /// <summary>
        /// Always reports no support: the callback gets an empty id with tracking off on the main
        /// thread, and false is returned.
        /// </summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            if (delegateMethod != null) Engine.RunOnMainThread(() => delegateMethod("", false, "not supported"));
            return false;
        }
        /// <summary>
        /// The setting is dropped and the getter always gives ScriptOnly, where Unity keeps the
        /// value per log type.
        /// </summary>
        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) { }
        public static StackTraceLogType GetStackTraceLogType(LogType logType) { return StackTraceLogType.ScriptOnly; }
        public static bool HasProLicense() { return true; }
        public static void ExternalCall(string functionName, params object[] args) { }
        public static void ExternalEval(string script) { }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public enum ScreenOrientation
    {
        Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3
    }

    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class Screen
    {
        static int s_Width = 1920;
        static int s_Height = 1080;
        static ScreenOrientation s_Orientation = ScreenOrientation.LandscapeLeft;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static float dpi { get { return 320f; } }
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static float brightness { get; set; } = 1f;
        public static bool showCursor { get; set; } = true;
        public static bool lockCursor { get; set; }
        public static Rect safeArea { get { return new Rect(0, 0, s_Width, s_Height); } }
        public static Rect[] cutouts { get { return new Rect[0]; } }
        public static Resolution currentResolution
        {
            get { Resolution r = new Resolution(); r.width = s_Width; r.height = s_Height; r.refreshRate = 60; return r; }
        }
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
        public static ScreenOrientation orientation
        {
            get { return s_Orientation; }
            set
            {
                s_Orientation = value;
                bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
                bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
                if ((portrait && s_Width > s_Height) || (landscape && s_Height > s_Width))
                {
                    int w = s_Width; s_Width = s_Height; s_Height = w;
                }
            }
        }
        public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
        /// <summary>
        /// Unity applies the change when the frame ends; here it takes effect at once,
        /// preferredRefreshRate is ignored, and a width or height of zero or less keeps the old
        /// value.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            if (width > 0) s_Width = width;
            if (height > 0) s_Height = height;
            fullScreen = fullscreen;
        }
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            SetResolution(width, height, fullscreenMode != FullScreenMode.Windowed, 0);
            fullScreenMode = fullscreenMode;
        }
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreenMode);
        }
    }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum OperatingSystemFamily { Other = 0, MacOSX = 1, Windows = 2, Linux = 3 }
    public enum BatteryStatus { Unknown = 0, Charging = 1, Discharging = 2, NotCharging = 3, Full = 4 }

    public sealed class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";
        static string s_DeviceId;
        /// <summary>
        /// Unity derives the id from the device; here a random GUID is kept in device-id.txt under
        /// Engine.s_DataDir so it lasts across runs, and if the file can't be read or written a new
        /// one is made for this process only.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_DeviceId == null)
                {
                    string file = Path.Combine(Engine.s_DataDir, "device-id.txt");
                    try
                    {
                        if (File.Exists(file)) s_DeviceId = File.ReadAllText(file).Trim();
                        else
                        {
                            s_DeviceId = Guid.NewGuid().ToString("N");
                            Directory.CreateDirectory(Engine.s_DataDir);
                            File.WriteAllText(file, s_DeviceId);
                        }
                    }
                    catch { s_DeviceId = Guid.NewGuid().ToString("N"); }
                }
                return s_DeviceId;
            }
        }
        public static string deviceModel { get { return "StandIn Phone"; } }
        public static string deviceName { get { return "standin"; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string operatingSystem { get { return "Android OS 10 / API-29"; } }
        public static OperatingSystemFamily operatingSystemFamily { get { return OperatingSystemFamily.Other; } }
        public static string processorType { get { return "ARM64"; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int processorFrequency { get { return 2000; } }
        public static int systemMemorySize { get { return 4096; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static string graphicsDeviceName { get { return "StandIn GPU"; } }
        public static string graphicsDeviceVendor { get { return "StandIn"; } }
        public static string graphicsDeviceVersion { get { return "OpenGL ES 3.0"; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsShaderLevel { get { return 35; } }
        public static int maxTextureSize { get { return 8192; } }
        public static bool supportsVibration { get { return true; } }
        public static bool supportsAccelerometer { get { return true; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsLocationService { get { return false; } }
        public static bool supportsAudio { get { return true; } }
        public static float batteryLevel { get { return 1f; } }
        public static BatteryStatus batteryStatus { get { return BatteryStatus.Full; } }
        public static bool SupportsTextureFormat(TextureFormat format) { return true; }
    }

    public class Handheld
    {
        /// <summary>
        /// Does nothing, unlike Unity, which vibrates the device; PlayFullScreenMovie below plays
        /// nothing and returns false.
        /// </summary>
        public static void Vibrate() { }
        public static void SetActivityIndicatorStyle(int style) { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
        public static void ClearShaderCache() { }
        public static bool PlayFullScreenMovie(string path) { return false; }
        public static bool use32BitDisplayBuffer { get; set; }
    }
}
