// Stand-in for the Unity engine: Input (keys fed by the player's `key` command), KeyCode, Touch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Replays keys pushed by Press. BeginFrame, run once a frame, turns pending presses into this
    /// frame's down and held sets and last frame's held keys into the up set, so a press lasts
    /// exactly one frame. Buttons and axes are derived from those key sets, while touch, sensor and
    /// keyboard data are fixed values.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }
    public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }
    public enum IMECompositionMode { Auto = 0, On = 1, Off = 2 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
        public TouchType type { get; set; }
        public float altitudeAngle { get; set; }
        public float azimuthAngle { get; set; }
        public float radius { get; set; }
        public float radiusVariance { get; set; }
    }

    public struct AccelerationEvent
    {
        public Vector3 acceleration { get { return new Vector3(0, -1, 0); } }
        public float deltaTime { get { return Time.deltaTime; } }
    }

    public class Input
    {
        static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static readonly object s_Lock = new object();

        internal static void Press(KeyCode key) { lock (s_Lock) s_Pending.Add(key); }

        internal static void BeginFrame()
        {
            lock (s_Lock)
            {
                s_Up.Clear();
                foreach (KeyCode k in s_Held) s_Up.Add(k);
                s_Held.Clear();
                s_Down.Clear();
                foreach (KeyCode k in s_Pending) { s_Down.Add(k); s_Held.Add(k); }
                s_Pending.Clear();
            }
        }
        internal static void Reset()
        {
            lock (s_Lock) { s_Pending.Clear(); s_Down.Clear(); s_Held.Clear(); s_Up.Clear(); }
        }

        static KeyCode Parse(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Input Key named: " + name + " is unknown");
            string n = name.Trim().ToLowerInvariant();
            switch (n)
            {
                case "escape": return KeyCode.Escape;
                case "space": return KeyCode.Space;
                case "return": case "enter": return KeyCode.Return;
                case "backspace": return KeyCode.Backspace;
                case "tab": return KeyCode.Tab;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
            }
            KeyCode k;
            if (n.Length == 1 && char.IsDigit(n[0])) return KeyCode.Alpha0 + (n[0] - '0');
            if (Enum.TryParse(name.Replace(" ", ""), true, out k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        public static bool GetKey(KeyCode key) { lock (s_Lock) return s_Held.Contains(key); }
        public static bool GetKey(string name) { return GetKey(Parse(name)); }
        public static bool GetKeyDown(KeyCode key) { lock (s_Lock) return s_Down.Contains(key); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetKeyUp(KeyCode key) { lock (s_Lock) return s_Up.Contains(key); }
        public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool GetButton(string buttonName) { return ButtonKey(buttonName, GetKey); }
        public static bool GetButtonDown(string buttonName) { return ButtonKey(buttonName, GetKeyDown); }
        public static bool GetButtonUp(string buttonName) { return ButtonKey(buttonName, GetKeyUp); }
        static bool ButtonKey(string buttonName, Func<KeyCode, bool> test)
        {
            // Only these six names are known; any other button gives false here, whereas Unity
            // throws an ArgumentException for a button not set up in its input settings.
            switch (buttonName)
            {
                case "Fire1": return test(KeyCode.Mouse0) || test(KeyCode.LeftControl);
                case "Fire2": return test(KeyCode.Mouse1) || test(KeyCode.LeftAlt);
                case "Fire3": return test(KeyCode.Mouse2) || test(KeyCode.LeftShift);
                case "Jump": return test(KeyCode.Space);
                case "Submit": return test(KeyCode.Return);
                case "Cancel": return test(KeyCode.Escape);
            }
            return false;
        }
        /// <summary>
        /// There is no smoothing: GetAxis returns the same -1, 0 or 1 as GetAxisRaw, while Unity
        /// eases toward it by the axis's sensitivity and gravity; holding the right and left arrows
        /// together gives 1 - 1 = 0.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
            }
            // An unknown axis name gives 0 here; Unity throws.
            return 0f;
        }
        public static void ResetInputAxes() { Reset(); }
        public static bool anyKey { get { lock (s_Lock) return s_Held.Count > 0; } }
        public static bool anyKeyDown { get { lock (s_Lock) return s_Down.Count > 0; } }
        /// <summary>
        /// Always empty, so typed characters are never reported in this stub.
        /// </summary>
        public static string inputString { get { return ""; } }
        public static Vector3 mousePosition { get; set; } = Vector3.zero;
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
        public static bool mousePresent { get { return false; } }
        public static bool touchSupported { get { return true; } }
        public static bool touchPressureSupported { get { return false; } }
        public static bool stylusTouchSupported { get { return false; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool imeIsSelected { get { return false; } }
        public static string compositionString { get { return ""; } }
        public static IMECompositionMode imeCompositionMode { get; set; }
        public static Vector2 compositionCursorPos { get; set; }
        public static bool backButtonLeavesApp { get; set; }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static Touch[] touches { get { return new Touch[0]; } }
        /// <summary>
        /// A fixed value here, where Unity reads the device's accelerometer.
        /// </summary>
        public static Vector3 acceleration { get { return new Vector3(0, -1, 0); } }
        public static int accelerationEventCount { get { return 0; } }
        public static AccelerationEvent[] accelerationEvents { get { return new AccelerationEvent[0]; } }
        public static AccelerationEvent GetAccelerationEvent(int index) { return new AccelerationEvent(); }
        /// <summary>
        /// Guessed from the screen's shape here (Portrait when taller than wide, otherwise
        /// LandscapeLeft), where Unity reports the device sensor.
        /// </summary>
        public static DeviceOrientation deviceOrientation { get { return Screen.height > Screen.width ? DeviceOrientation.Portrait : DeviceOrientation.LandscapeLeft; } }
        public static bool compensateSensors { get; set; } = true;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Delete = 127, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263,
        Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269,
        KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        F13 = 294, F14 = 295, F15 = 296,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47, Colon = 58, Semicolon = 59, Less = 60, Equals = 61,
        Greater = 62, Question = 63, At = 64, LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95,
        BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109, N = 110,
        O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, LeftMeta = 310, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightMeta = 309,
        RightCommand = 309, RightApple = 309, RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
        JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334,
        JoystickButton5 = 335, JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339,
        JoystickButton10 = 340, JoystickButton11 = 341, JoystickButton12 = 342, JoystickButton13 = 343, JoystickButton14 = 344,
        JoystickButton15 = 345, JoystickButton16 = 346, JoystickButton17 = 347, JoystickButton18 = 348, JoystickButton19 = 349,
        Joystick1Button0 = 350, Joystick1Button1 = 351, Joystick1Button2 = 352, Joystick1Button3 = 353, Joystick1Button4 = 354,
        Joystick1Button5 = 355, Joystick1Button6 = 356, Joystick1Button7 = 357, Joystick1Button8 = 358, Joystick1Button9 = 359,
        Joystick1Button10 = 360, Joystick1Button11 = 361, Joystick1Button12 = 362, Joystick1Button13 = 363, Joystick1Button14 = 364,
        Joystick1Button15 = 365, Joystick1Button16 = 366, Joystick1Button17 = 367, Joystick1Button18 = 368, Joystick1Button19 = 369,
        Joystick2Button0 = 370, Joystick2Button1 = 371, Joystick2Button2 = 372, Joystick2Button3 = 373, Joystick2Button4 = 374,
        Joystick2Button5 = 375, Joystick2Button6 = 376, Joystick2Button7 = 377, Joystick2Button8 = 378, Joystick2Button9 = 379,
        Joystick2Button10 = 380, Joystick2Button11 = 381, Joystick2Button12 = 382, Joystick2Button13 = 383, Joystick2Button14 = 384,
        Joystick2Button15 = 385, Joystick2Button16 = 386, Joystick2Button17 = 387, Joystick2Button18 = 388, Joystick2Button19 = 389
    }

    public sealed class Random
    {
        /// <summary>
        /// System.Random stands in for Unity's generator, so a given seed yields a different
        /// sequence than in Unity.
        /// </summary>
        static System.Random s_Random = new System.Random();
        static int s_Seed;
        static readonly object s_Lock = new object();

        [Serializable]
        public struct State
        {
            [SerializeField] internal int s0;
            [SerializeField] internal int s1;
        }

        static float Next() { lock (s_Lock) return (float)s_Random.NextDouble(); }

        public static void InitState(int seed) { lock (s_Lock) { s_Seed = seed; s_Random = new System.Random(seed); } }
        [Obsolete("use InitState")]
        public static int seed { get { return s_Seed; } set { InitState(value); } }
        public static State state
        {
            // The state holds only the last seed, so saving it after some draws and setting it
            // back restarts the sequence from that seed instead of resuming where it was, as
            // Unity's state does.
            get { State s = new State(); s.s0 = s_Seed; return s; }
            set { InitState(value.s0); }
        }
        public static float Range(float minInclusive, float maxInclusive)
        {
            // Next is below 1, so maxInclusive itself is never returned here, though Unity can
            // return it; Range(2f, 4f) with Next at 0.5 gives 3.
            return minInclusive + (maxInclusive - minInclusive) * Next();
        }
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (maxExclusive < minInclusive)
            {
                lock (s_Lock) return maxExclusive + 1 + s_Random.Next(minInclusive - maxExclusive);
            }
            lock (s_Lock) return s_Random.Next(minInclusive, maxExclusive);
        }
        [Obsolete("use Range")]
        public static float RandomRange(float min, float max) { return Range(min, max); }
        [Obsolete("use Range")]
        public static int RandomRange(int min, int max) { return Range(min, max); }
        public static float value { get { return Next(); } }
        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = Next() * Mathf.PI * 2f, r = Mathf.Sqrt(Next());
                return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
            }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Next() * 2f - 1f, a = Next() * Mathf.PI * 2f, r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
            }
        }
        public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(Next(), 1f / 3f); } }
        public static Quaternion rotation { get { return Quaternion.Euler(Next() * 360f, Next() * 360f, Next() * 360f); } }
        /// <summary>
        /// Same as rotation here: three random Euler angles, which are not evenly spread over
        /// orientations as Unity's uniform rotation is.
        /// </summary>
        public static Quaternion rotationUniform { get { return rotation; } }
        public static Color ColorHSV() { return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f); }
        public static Color ColorHSV(float hueMin, float hueMax) { return ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f); }
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax) { return ColorHSV(hueMin, hueMax, saturationMin, saturationMax, 0f, 1f, 1f, 1f); }
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax) { return ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f); }
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, Next()), s = Mathf.Lerp(saturationMin, saturationMax, Next()), v = Mathf.Lerp(valueMin, valueMax, Next());
            Color c = Color.HSVToRGB(h, s, v, true);
            c.a = Mathf.Lerp(alphaMin, alphaMax, Next());
            return c;
        }
    }
}

namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6,
        EmailAddress = 7, NintendoNetworkAccount = 8, Social = 9, Search = 10, DecimalPad = 11, OneTimeCode = 12
    }

    public class TouchScreenKeyboard
    {
        public enum Status { Visible = 0, Done = 1, Canceled = 2, LostFocus = 3 }

        public TouchScreenKeyboard(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder, int characterLimit)
        {
            this.text = text;
            type = keyboardType;
            this.characterLimit = characterLimit;
        }
        public static bool isSupported { get { return true; } }
        public static bool isInPlaceEditingAllowed { get { return false; } }
        public static bool hideInput { get; set; }
        public static bool visible { get { return false; } }
        public static Rect area { get { return new Rect(0, 0, 0, 0); } }
        public string text { get; set; }
        public bool active { get; set; }
        public bool done { get { return status != Status.Visible; } }
        public bool wasCanceled { get { return status == Status.Canceled; } }
        /// <summary>
        /// Status starts at Done and the keyboard shows nothing, so done is true at once and text
        /// stays what Open passed; autocorrection, multiline, secure, alert and the placeholder are
        /// ignored.
        /// </summary>
        public Status status { get; set; } = Status.Done;
        public int characterLimit { get; set; }
        public bool canGetSelection { get { return false; } }
        public bool canSetSelection { get { return false; } }
        public RangeInt selection { get; set; }
        public TouchScreenKeyboardType type { get; private set; }
        public int targetDisplay { get; set; }
        public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default, true, false, false, false, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return Open(text, keyboardType, true, false, false, false, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection) { return Open(text, keyboardType, autocorrection, false, false, false, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline) { return Open(text, keyboardType, autocorrection, multiline, false, false, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) { return Open(text, keyboardType, autocorrection, multiline, secure, false, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert) { return Open(text, keyboardType, autocorrection, multiline, secure, alert, "", 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder) { return Open(text, keyboardType, autocorrection, multiline, secure, alert, textPlaceholder, 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder, int characterLimit)
        {
            return new TouchScreenKeyboard(text, keyboardType, autocorrection, multiline, secure, alert, textPlaceholder, characterLimit);
        }
    }

    public struct RangeInt
    {
        public int start;
        public int length;
        public RangeInt(int start, int length) { this.start = start; this.length = length; }
        public int end { get { return start + length; } }
    }
}
