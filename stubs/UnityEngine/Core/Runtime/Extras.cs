// Stand-in for the Unity engine: Graphics.Blit (real pixel copy), Gizmos, ISerializationCallbackReceiver, the Android Java bridge
// (no Java here: calls return defaults), UnityEngine.Assertions and UnityEngine.Analytics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates several small Unity areas: Graphics.Blit copies pixels by nearest sampling, the
    /// Android Java bridge runs no Java and hands back defaults, Assert logs or throws, and
    /// Analytics only records event names in memory.
    /// </summary>
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            Texture2D src = source as Texture2D;
            if (dest == null) return;
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                {
                    Color c = Color.black;
                    // A source that is not a Texture2D, a RenderTexture included, fills the target
                    // with black in this stub, where Unity copies it.
                    if (src != null && src.width > 0 && src.height > 0)
                        c = src.GetPixel(x * src.width / Math.Max(1, dest.width), y * src.height / Math.Max(1, dest.height));
                    dest.Write(x, y, c);
                }
        }
        /// <summary>
        /// The material, pass, scale and offset are ignored here, while Unity renders through the
        /// material's shader and applies scale and offset.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { Blit(source, dest); }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { Blit(source, dest); }
        public static void Blit(Texture source, RenderTexture dest, Vector2 scale, Vector2 offset) { Blit(source, dest); }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
        public static void DrawGUITexture(Rect screenRect, Texture texture) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation) { }
    }

    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        readonly string m_ClassName;
        protected AndroidJavaObject() { }
        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }
        internal AndroidJavaObject(string className, bool isClass) { m_ClassName = className; }

        static T Default<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(member, true);
            if (typeof(T) == typeof(string)) return (T)(object)"";
            return default(T);
        }
        public void Call(string methodName, params object[] args)
        {
            // A runnable passed to runOnUiThread, or one passed first with "run", runs at once on
            // the calling thread in this stub, whereas Android queues it for its UI thread.
            if (methodName == "run" || (args != null && args.Length > 0 && args[0] is AndroidJavaRunnable && methodName == "runOnUiThread"))
            {
                AndroidJavaRunnable r = args != null && args.Length > 0 ? args[0] as AndroidJavaRunnable : null;
                if (r != null) r();
            }
        }
        public T Call<T>(string methodName, params object[] args) { return Default<T>(methodName); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Default<T>(methodName); }
        public T Get<T>(string fieldName) { return Default<T>(fieldName); }
        public void Set<T>(string fieldName, T val) { }
        public T GetStatic<T>(string fieldName) { return Default<T>(fieldName); }
        public void SetStatic<T>(string fieldName, T val) { }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public void Dispose() { }
        public override string ToString() { return m_ClassName ?? base.ToString(); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterfaceName;
        public AndroidJavaProxy(string javaInterface) { javaInterfaceName = javaInterface; }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage != null ? message + "\n" + userMessage : message) { }
    }

    public static class Assert
    {
        public static bool raiseExceptions = false;

        /// <summary>
        /// Failures are always checked here, while in Unity these calls are compiled out of builds
        /// without UNITY_ASSERTIONS.
        /// </summary>
        static void Fail(string message, string userMessage)
        {
            if (raiseExceptions) throw new AssertionException(message, userMessage);
            Debug.LogAssertion(userMessage != null ? message + " " + userMessage : message);
        }

        public static void IsTrue(bool condition) { IsTrue(condition, null); }
        public static void IsTrue(bool condition, string message) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition) { IsFalse(condition, null); }
        public static void IsFalse(bool condition, string message) { if (condition) Fail("Value was True", message); }
        public static void IsNull<T>(T value) where T : class { IsNull(value, null); }
        public static void IsNull<T>(T value, string message) where T : class
        {
            bool isNull = value is Object ? (Object)(object)value == null : value == null;
            if (!isNull) Fail("Value was not Null", message);
        }
        public static void IsNotNull<T>(T value) where T : class { IsNotNull(value, null); }
        public static void IsNotNull<T>(T value, string message) where T : class
        {
            bool isNull = value is Object ? (Object)(object)value == null : value == null;
            if (isNull) Fail("Value was Null", message);
        }
        public static void AreEqual<T>(T expected, T actual) { AreEqual(expected, actual, null); }
        public static void AreEqual<T>(T expected, T actual, string message)
        {
            if (!EqualityComparer<T>.Default.Equals(actual, expected)) Fail("Values are not equal. Expected: " + expected + " == " + actual, message);
        }
        public static void AreNotEqual<T>(T expected, T actual) { AreNotEqual(expected, actual, null); }
        public static void AreNotEqual<T>(T expected, T actual, string message)
        {
            if (EqualityComparer<T>.Default.Equals(actual, expected)) Fail("Values are equal. Expected: " + expected + " != " + actual, message);
        }
        public static void AreApproximatelyEqual(float expected, float actual) { AreApproximatelyEqual(expected, actual, 0.00001f, null); }
        public static void AreApproximatelyEqual(float expected, float actual, string message) { AreApproximatelyEqual(expected, actual, 0.00001f, message); }
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance) { AreApproximatelyEqual(expected, actual, tolerance, null); }
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance, string message)
        {
            if (Math.Abs(actual - expected) > tolerance) Fail("Values are not approximately equal. Expected: " + expected + " == " + actual, message);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2, TooManyItems = 3, SizeLimitReached = 4, TooManyRequests = 5, InvalidData = 6, UnsupportedPlatform = 7 }
    public enum Gender { Male = 0, Female = 1, Unknown = 2 }

    public static class Analytics
    {
        static readonly List<string> s_Events = new List<string>();
        public static bool enabled { get; set; } = true;
        public static bool limitUserTracking { get; set; }
        public static bool deviceStatsEnabled { get; set; } = true;
        public static bool initializeOnStartup { get; set; } = true;
        internal static IList<string> Events { get { return s_Events; } }

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, (IDictionary<string, object>)null);
        }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            if (!enabled) return AnalyticsResult.AnalyticsDisabled;
            if (eventData != null && eventData.Count > 10) return AnalyticsResult.TooManyItems;
            lock (s_Events) s_Events.Add(customEventName);
            return AnalyticsResult.Ok;
        }
        /// <summary>
        /// The position is dropped here and only the name is recorded.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, Vector3 position) { return CustomEvent(customEventName); }
        public static AnalyticsResult FlushEvents() { return AnalyticsResult.Ok; }
        public static AnalyticsResult SetUserId(string userId) { return AnalyticsResult.Ok; }
        public static AnalyticsResult SetUserGender(Gender gender) { return AnalyticsResult.Ok; }
        public static AnalyticsResult SetUserBirthYear(int birthYear) { return AnalyticsResult.Ok; }
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency) { return AnalyticsResult.Ok; }
    }
}
