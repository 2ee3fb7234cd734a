// Stand-in for Unity's input (UnityEngine.Input, UnityEngine.KeyCode): no device; keys, buttons and axes are at rest unless a run presses
// them (PressKey, HoldKey/ReleaseKey, PressMouseButton, SetAxis); the mouse rests in the middle of the screen and stays where it is put.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Tab = 9, Return = 13, Escape = 27, Space = 32, Comma = 44, Period = 46, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, BackQuote = 96,
        A = 97, B = 98, D = 100, E = 101, F = 102, G = 103, H = 104, K = 107, M = 109, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117,
        W = 119, Y = 121, Z = 122,
        KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F3 = 284, F4 = 285, F9 = 290, F10 = 291,
        LeftShift = 304, RightControl = 305, LeftControl = 306,
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; } = ScreenMiddle;

        private static Vector3 ScreenMiddle => new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);

        private static readonly int[] mouseButtonDownFrame = { -1, -1, -1 };
        // For each key pressed: the frame it went down and the first frame it is up again.
        private static readonly Dictionary<KeyCode, (int down, int up)> keys = new Dictionary<KeyCode, (int, int)>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // Presses a mouse button (0 left, 1 right, 2 middle): GetMouseButtonDown reports it during the next frame.
        public static void PressMouseButton(int button) => mouseButtonDownFrame[button] = Time.frameCount + 1;
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < mouseButtonDownFrame.Length && mouseButtonDownFrame[button] == Time.frameCount;

        // Presses a key and lets it go: GetKeyDown and GetKey report it during the next frame only.
        public static void PressKey(KeyCode key) => keys[key] = (Time.frameCount + 1, Time.frameCount + 2);

        // Holds a key down: GetKeyDown reports it during the next frame, GetKey from then until ReleaseKey.
        public static void HoldKey(KeyCode key) => keys[key] = (Time.frameCount + 1, int.MaxValue);

        // Lets a held key go: it is up from the next frame on.
        public static void ReleaseKey(KeyCode key)
        {
            if (keys.TryGetValue(key, out var pressed)) keys[key] = (pressed.down, Time.frameCount + 1);
        }

        public static bool GetKeyDown(KeyCode key) => keys.TryGetValue(key, out var pressed) && pressed.down == Time.frameCount;
        public static bool GetKey(KeyCode key) => keys.TryGetValue(key, out var pressed) && pressed.down <= Time.frameCount && Time.frameCount < pressed.up;

        // Moves an axis ("Mouse ScrollWheel", "Horizontal", "Vertical") to a value, which it keeps until set again (0 at rest).
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        // An axis that was set reports its value; at rest, "Horizontal" and "Vertical" follow the held keys A/D, S/W and the arrows.
        public static float GetAxisRaw(string axisName)
        {
            if (axes.TryGetValue(axisName, out float value) && value != 0f) return value;
            switch (axisName)
            {
                case "Horizontal": return KeyAxis(KeyCode.D, KeyCode.RightArrow) - KeyAxis(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return KeyAxis(KeyCode.W, KeyCode.UpArrow) - KeyAxis(KeyCode.S, KeyCode.DownArrow);
                default: return 0f;
            }
        }

        private static float KeyAxis(KeyCode key, KeyCode alternative) => GetKey(key) || GetKey(alternative) ? 1f : 0f;

        // No key or button pressed, every axis at rest and the mouse in the middle of the screen: a fresh start for the next scene.
        internal static void Reset()
        {
            System.Array.Fill(mouseButtonDownFrame, -1);
            keys.Clear();
            axes.Clear();
            mousePosition = ScreenMiddle;
        }
    }
}
