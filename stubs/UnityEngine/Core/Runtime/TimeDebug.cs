// Stand-in for the Unity engine: Time (driven by the player's frames), Debug (standard output), exceptions.
using System;
using System.Diagnostics;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Time
    {
        internal static float s_Time;
        internal static float s_UnscaledTime;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static float s_SmoothDeltaTime = 1f / 60f;
        internal static float s_FixedTime;
        internal static int s_FrameCount;
        internal static float s_LevelLoadTime;
        internal static bool s_InFixed;
        static float s_TimeScale = 1f;

        public static float time { get { return s_InFixed ? s_FixedTime : s_Time; } }
        public static double timeAsDouble { get { return time; } }
        public static float unscaledTime { get { return s_UnscaledTime; } }
        public static double unscaledTimeAsDouble { get { return s_UnscaledTime; } }
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float smoothDeltaTime { get { return s_SmoothDeltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float fixedTime { get { return s_FixedTime; } }
        /// <summary>
        /// This stub returns the scaled fixed time, so it drifts from real time whenever timeScale
        /// is not 1, unlike Unity, whose value does not depend on timeScale.
        /// </summary>
        public static float fixedUnscaledTime { get { return s_FixedTime; } }
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float maximumParticleDeltaTime { get; set; } = 0.03f;
        public static float timeScale
        {
            get { return s_TimeScale; }
            set { if (value < 0) throw new ArgumentException("Time.timeScale is out of range. The value cannot be negative."); s_TimeScale = value; }
        }
        public static int frameCount { get { return s_FrameCount; } }
        public static int renderedFrameCount { get { return s_FrameCount; } }
        public static float realtimeSinceStartup { get { return Engine.RealTime; } }
        public static double realtimeSinceStartupAsDouble { get { return Engine.RealTime; } }
        public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }
        /// <summary>
        /// captureDeltaTime and captureFramerate are only stored in this stub and never fix the
        /// frame step in BeginFrame, unlike Unity, which advances time by a fixed step when they
        /// are set.
        /// </summary>
        public static float captureDeltaTime { get; set; }
        public static int captureFramerate { get; set; }
        public static bool inFixedTimeStep { get { return s_InFixed; } }

        internal static void BeginFrame(float unscaledDelta)
        {
            s_FrameCount++;
            float d = Math.Min(unscaledDelta, maximumDeltaTime);
            s_UnscaledDeltaTime = unscaledDelta;
            s_UnscaledTime += unscaledDelta;
            s_DeltaTime = d * s_TimeScale;
            s_Time += s_DeltaTime;
            s_SmoothDeltaTime = s_SmoothDeltaTime * 0.8f + s_DeltaTime * 0.2f;
        }

        internal static void OnLevelLoaded() { s_LevelLoadTime = s_Time; }

        internal static void Reset()
        {
            s_Time = 0; s_UnscaledTime = 0; s_DeltaTime = 0; s_UnscaledDeltaTime = 0; s_FixedTime = 0; s_FrameCount = 0;
            s_LevelLoadTime = 0; s_TimeScale = 1f; s_InFixed = false; fixedDeltaTime = 0.02f;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum LogOption { None = 0, NoStacktrace = 1 }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(LogType logType, object message, Object context);
        void Log(LogType logType, string tag, object message);
        void Log(LogType logType, string tag, object message, Object context);
        void Log(object message);
        void Log(string tag, object message);
        void Log(string tag, object message, Object context);
        void LogWarning(string tag, object message);
        void LogWarning(string tag, object message, Object context);
        void LogError(string tag, object message);
        void LogError(string tag, object message, Object context);
        void LogFormat(LogType logType, string format, params object[] args);
        void LogException(Exception exception);
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler) { this.logHandler = logHandler; logEnabled = true; filterLogType = LogType.Log; }
        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; }
        public LogType filterLogType { get; set; }
        public bool IsLogTypeAllowed(LogType logType)
        {
            if (!logEnabled) return false;
            if (logType == LogType.Exception) return filterLogType != LogType.Exception || true;
            if (filterLogType == LogType.Exception) return false;
            return logType <= filterLogType;
        }
        static string Str(object message) { return message == null ? "Null" : message.ToString(); }
        public void Log(LogType logType, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}", Str(message)); }
        public void Log(LogType logType, object message, Object context) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}", Str(message)); }
        public void Log(LogType logType, string tag, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}: {1}", tag, Str(message)); }
        public void Log(LogType logType, string tag, object message, Object context) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}: {1}", tag, Str(message)); }
        public void Log(object message) { Log(LogType.Log, message); }
        public void Log(string tag, object message) { Log(LogType.Log, tag, message); }
        public void Log(string tag, object message, Object context) { Log(LogType.Log, tag, message, context); }
        public void LogWarning(string tag, object message) { Log(LogType.Warning, tag, message); }
        public void LogWarning(string tag, object message, Object context) { Log(LogType.Warning, tag, message, context); }
        public void LogError(string tag, object message) { Log(LogType.Error, tag, message); }
        public void LogError(string tag, object message, Object context) { Log(LogType.Error, tag, message, context); }
        public void LogFormat(LogType logType, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, format, args); }
        public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args); }
        public void LogException(Exception exception) { if (logEnabled) logHandler.LogException(exception, null); }
        public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
    }

    internal class ConsoleLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            string msg;
            try { msg = args == null || args.Length == 0 ? format : string.Format(format, args); }
            catch (FormatException) { msg = format; }
            Debug.Write(logType, msg, null);
        }
        public void LogException(Exception exception, Object context)
        {
            Debug.Write(LogType.Exception, exception == null ? "Null exception" : exception.GetType().FullName + ": " + exception.Message, exception);
        }
    }

    public class Debug
    {
        static readonly ILogger s_Logger = new Logger(new ConsoleLogHandler());
        public static ILogger unityLogger { get { return s_Logger; } }
        [Obsolete("use unityLogger")]
        public static ILogger logger { get { return s_Logger; } }
        /// <summary>
        /// This stub always reports true, unlike Unity, which reports true only in the editor and
        /// in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static bool developerConsoleVisible { get; set; }

        internal static void Write(LogType type, string message, Exception e)
        {
            string prefix;
            switch (type)
            {
                case LogType.Warning: prefix = "[warning] "; break;
                case LogType.Error: prefix = "[error] "; break;
                case LogType.Assert: prefix = "[assert] "; break;
                case LogType.Exception: prefix = "[exception] "; break;
                default: prefix = ""; break;
            }
            string stack = "";
            if (e != null)
            {
                Exception root = e;
                string st = root.StackTrace ?? "";
                string[] lines = st.Split('\n');
                int n = 0;
                foreach (string l in lines)
                {
                    string line = l.Trim();
                    if (line.Length == 0 || line.Contains("System.Reflection.") || line.Contains("UnityEngine.StandIn.") || line.Contains("System.RuntimeMethodHandle")) continue;
                    stack += (n == 0 ? " " : " <- ") + line;
                    if (++n >= 4) break;
                }
                if (e.InnerException != null) message += " (inner: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message + ")";
            }
            string text = (message ?? "Null").Replace("\r\n", "\n").Replace("\n", " | ");
            Engine.Output(prefix + text + stack);
            Application.RaiseLog(message ?? "Null", e != null ? (e.StackTrace ?? "") : "", type);
        }

        public static void Log(object message) { s_Logger.Log(LogType.Log, message); }
        public static void Log(object message, Object context) { s_Logger.Log(LogType.Log, message, context); }
        public static void LogFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Log, format, args); }
        /// <summary>
        /// The context argument is dropped in this stub, unlike Unity, which passes it on to the
        /// log handler; this also holds for the other context overloads of the format methods
        /// below.
        /// </summary>
        public static void LogFormat(Object context, string format, params object[] args) { s_Logger.LogFormat(LogType.Log, format, args); }
        /// <summary>
        /// The log options and context are ignored in this stub, so NoStacktrace has no effect,
        /// unlike Unity, which honours both.
        /// </summary>
        public static void LogFormat(LogType logType, LogOption logOptions, Object context, string format, params object[] args) { s_Logger.LogFormat(logType, format, args); }
        public static void LogWarning(object message) { s_Logger.Log(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { s_Logger.Log(LogType.Warning, message, context); }
        public static void LogWarningFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Warning, format, args); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { s_Logger.LogFormat(LogType.Warning, format, args); }
        public static void LogError(object message) { s_Logger.Log(LogType.Error, message); }
        public static void LogError(object message, Object context) { s_Logger.Log(LogType.Error, message, context); }
        public static void LogErrorFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Error, format, args); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { s_Logger.LogFormat(LogType.Error, format, args); }
        public static void LogException(Exception exception) { s_Logger.LogException(exception); }
        /// <summary>
        /// The context is dropped in this stub, unlike Unity, which passes it on to the log
        /// handler.
        /// </summary>
        public static void LogException(Exception exception, Object context) { s_Logger.LogException(exception); }
        public static void LogAssertion(object message) { s_Logger.Log(LogType.Assert, message); }
        public static void LogAssertion(object message, Object context) { s_Logger.Log(LogType.Assert, message, context); }
        public static void LogAssertionFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Assert, format, args); }

        public static void Assert(bool condition) { if (!condition) s_Logger.Log(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) s_Logger.Log(LogType.Assert, message); }
        public static void Assert(bool condition, string message) { if (!condition) s_Logger.Log(LogType.Assert, message); }
        public static void Assert(bool condition, Object context) { if (!condition) s_Logger.Log(LogType.Assert, (object)"Assertion failed", context); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) s_Logger.Log(LogType.Assert, message, context); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) s_Logger.LogFormat(LogType.Assert, format, args); }

        /// <summary>
        /// All the DrawLine and DrawRay overloads have empty bodies in this stub, unlike Unity,
        /// which draws the lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
        /// <summary>
        /// Break, DebugBreak and ClearDeveloperConsole have empty bodies in this stub, unlike
        /// Unity, which pauses the editor, breaks into a native debugger or clears the console.
        /// </summary>
        public static void Break() { }
        public static void DebugBreak() { }
        public static void ClearDeveloperConsole() { }
    }

    public class UnityException : SystemException
    {
        public UnityException() : base("A Unity Runtime error occurred!") { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class MissingReferenceException : SystemException
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }

    public class MissingComponentException : SystemException
    {
        public MissingComponentException() { }
        public MissingComponentException(string message) : base(message) { }
    }

    public class UnassignedReferenceException : SystemException
    {
        public UnassignedReferenceException() { }
        public UnassignedReferenceException(string message) : base(message) { }
    }
}
