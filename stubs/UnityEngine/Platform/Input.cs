// Stand-in for the Unity engine (UnityEngine.InputLegacyModule): Input; keys come from the player's "press" command,
// a key is down for the frame after it is pressed and up the frame after that. There is no mouse or touch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39,
        LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293, F13 = 294, F14 = 295, F15 = 296,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
        JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334, JoystickButton5 = 335
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum TouchType
    {
        Direct = 0,
        Indirect = 1,
        Stylus = 2
    }

    public partial struct Touch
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
        public float radius { get; set; }
    }

    public enum IMECompositionMode
    {
        Auto = 0,
        On = 1,
        Off = 2
    }

    public partial class Input
    {
        static readonly Dictionary<KeyCode, int> s_PressFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<string, KeyCode> s_Buttons = new Dictionary<string, KeyCode>
        {
            { "Cancel", KeyCode.Escape }, { "Submit", KeyCode.Return }, { "Jump", KeyCode.Space }, { "Fire1", KeyCode.LeftControl }
        };
        static string s_InputString = "";
        static int s_InputStringFrame = -1;

        /// <summary>The player's "press": the key is down during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            lock (s_PressFrame) s_PressFrame[key] = Time.frameCount + 1;
            if (key >= KeyCode.Space && key <= KeyCode.Tilde && !(key >= KeyCode.A && key <= KeyCode.Z)) SetInputString(((char)(int)key).ToString());
            else if (key >= KeyCode.A && key <= KeyCode.Z) SetInputString(((char)(int)key).ToString());
            else if (key == KeyCode.Return) SetInputString("\n");
            else if (key == KeyCode.Backspace) SetInputString("\b");
        }

        static void SetInputString(string s)
        {
            s_InputString = s;
            s_InputStringFrame = Time.frameCount + 1;
        }

        internal static void Clear()
        {
            lock (s_PressFrame) s_PressFrame.Clear();
            s_InputString = "";
        }

        static int PressFrame(KeyCode key)
        {
            lock (s_PressFrame) return s_PressFrame.TryGetValue(key, out int f) ? f : int.MinValue;
        }

        public static bool GetKeyDown(KeyCode key) => PressFrame(key) == Time.frameCount;
        /// <summary>
        /// A pressed key counts as held only for its one frame, so GetKey matches GetKeyDown here;
        /// Unity's GetKey stays true on every frame the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => PressFrame(key) == Time.frameCount;
        public static bool GetKeyUp(KeyCode key) => PressFrame(key) == Time.frameCount - 1;
        public static bool GetKeyDown(string name) => TryKey(name, out KeyCode k) && GetKeyDown(k);
        public static bool GetKey(string name) => TryKey(name, out KeyCode k) && GetKey(k);
        public static bool GetKeyUp(string name) => TryKey(name, out KeyCode k) && GetKeyUp(k);
        /// <summary>
        /// Names parse as KeyCode names, ignoring case, besides the three spelled out. An unknown
        /// name gives false here, where Unity throws ArgumentException, and Unity's spaced names
        /// such as "left shift" don't parse.
        /// </summary>
        static bool TryKey(string name, out KeyCode key)
        {
            if (name == "escape") { key = KeyCode.Escape; return true; }
            if (name == "return" || name == "enter") { key = KeyCode.Return; return true; }
            if (name == "space") { key = KeyCode.Space; return true; }
            return Enum.TryParse(name, true, out key);
        }
        /// <summary>
        /// Four button names map to one key each. Any other name gives false here, where Unity
        /// throws ArgumentException for a button not in its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => s_Buttons.TryGetValue(buttonName, out KeyCode k) && GetKeyDown(k);
        public static bool GetButton(string buttonName) => s_Buttons.TryGetValue(buttonName, out KeyCode k) && GetKey(k);
        public static bool GetButtonUp(string buttonName) => s_Buttons.TryGetValue(buttonName, out KeyCode k) && GetKeyUp(k);
        /// <summary>
        /// Always 0 here, for any name; Unity reads the axis from its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static void ResetInputAxes() => Clear();

        public static bool anyKey
        {
            get { lock (s_PressFrame) { foreach (int f in s_PressFrame.Values) if (f == Time.frameCount) return true; } return false; }
        }
        public static bool anyKeyDown => anyKey;
        public static string inputString => s_InputStringFrame == Time.frameCount ? s_InputString : "";
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static bool mousePresent => false;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static bool touchSupported => false;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool stylusTouchSupported => false;
        public static bool touchPressureSupported => false;
        public static DeviceOrientation deviceOrientation => DeviceOrientation.Unknown;
        public static Vector3 acceleration => Vector3.zero;
        public static int accelerationEventCount => 0;
        public static bool backButtonLeavesApp { get; set; }
        public static string compositionString => "";
        public static IMECompositionMode imeCompositionMode { get; set; }
        public static Vector2 compositionCursorPos { get; set; }
        public static bool imeIsSelected => false;
    }
}
