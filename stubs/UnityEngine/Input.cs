// Stand-in for the Unity engine's Input, KeyCode and Touch (UnityEngine), written for this project:
// plain state that a host or test sets; Down/Up last for the frame after the change.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly HashSet<int> buttons = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static Touch[] touches { get => (Touch[])touchList.Clone(); set => touchList = value ?? new Touch[0]; }

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static bool GetMouseButton(int button) => buttons.Contains(button);
        public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => buttonsUp.Contains(button);

        /// <summary>Host/test hook: an axis value (e.g. "Mouse ScrollWheel"), kept until set again.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        /// <summary>Host/test hook: presses or releases a key; GetKeyDown/GetKeyUp see it during the next frame.</summary>
        public static void SetKey(KeyCode key, bool down) => Set(keys, keysDown, keysUp, key, down);

        /// <summary>Host/test hook: presses or releases a mouse button (0 left, 1 right, 2 middle).</summary>
        public static void SetMouseButton(int button, bool down) => Set(buttons, buttonsDown, buttonsUp, button, down);

        static void Set<T>(HashSet<T> held, HashSet<T> pressed, HashSet<T> released, T k, bool down)
        {
            if (down && held.Add(k)) pressed.Add(k);
            if (!down && held.Remove(k)) released.Add(k);
        }

        internal static void EndFrame()
        {
            keysDown.Clear(); keysUp.Clear(); buttonsDown.Clear(); buttonsUp.Clear();
        }

        internal static void ResetAll()
        {
            EndFrame(); keys.Clear(); buttons.Clear(); axes.Clear();
            touchList = new Touch[0];
            mousePosition = Vector3.zero;
            simulateMouseWithTouches = true;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    // Letters and the control characters take their ASCII codes; the other keys simply follow.
    public enum KeyCode
    {
        Tab = 9, Return = 13, Escape = 27, BackQuote = 96,
        A = 97, C = 99, E = 101, K = 107, P = 112, Q = 113, R = 114, S = 115, W = 119,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Home, End, PageUp, PageDown,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightCommand, LeftCommand,
    }
}
