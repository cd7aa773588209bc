// Stand-in for the Unity engine (not Unity's code): mouse, keys and touches, as the host sets them for each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282, Mouse0 = 323, Mouse1, Mouse2 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<int> Buttons = new HashSet<int>();
        internal static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        internal static Touch[] Touches = new Touch[0];
        static readonly HashSet<int> _buttonsBefore = new HashSet<int>(), _buttonsNow = new HashSet<int>();
        static readonly HashSet<KeyCode> _keysBefore = new HashSet<KeyCode>(), _keysNow = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// This is true only while the host has set touches for this frame, whereas Unity reports
        /// whether the device supports touch at all.
        /// </summary>
        public static bool touchSupported { get { return Touches.Length > 0; } }
        public static int touchCount { get { return Touches.Length; } }

        public static Touch GetTouch(int index) { return Touches[index]; }

        public static bool GetMouseButton(int button) { return _buttonsNow.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return _buttonsNow.Contains(button) && !_buttonsBefore.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return !_buttonsNow.Contains(button) && _buttonsBefore.Contains(button); }

        public static bool GetKey(KeyCode key) { return _keysNow.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _keysNow.Contains(key) && !_keysBefore.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !_keysNow.Contains(key) && _keysBefore.Contains(key); }

        /// <summary>Start of a frame: what the host set becomes this frame's state; the last frame's is kept for Down/Up.</summary>
        internal static void BeginFrame()
        {
            _buttonsBefore.Clear(); _buttonsBefore.UnionWith(_buttonsNow);
            _buttonsNow.Clear(); _buttonsNow.UnionWith(Buttons);
            _keysBefore.Clear(); _keysBefore.UnionWith(_keysNow);
            _keysNow.Clear(); _keysNow.UnionWith(Keys);
        }

        internal static void Reset()
        {
            Buttons.Clear(); Keys.Clear(); _buttonsBefore.Clear(); _buttonsNow.Clear(); _keysBefore.Clear(); _keysNow.Clear();
            Touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
