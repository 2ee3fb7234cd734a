// Stand-in for Unity's input (UnityEngine.Input, UnityEngine.KeyCode): no device, keys and buttons are up unless pressed through PressKey or PressMouseButton, the mouse stays where it was put.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Tab = 9, Escape = 27, Space = 32, Comma = 44, Period = 46, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, BackQuote = 96,
        B = 98, E = 101, F = 102, G = 103, H = 104, K = 107, M = 109, P = 112, Q = 113, R = 114, T = 116, U = 117, Y = 121, Z = 122,
        KeypadMinus = 269, KeypadPlus = 270, F1 = 282, F3 = 284, F4 = 285, F9 = 290, F10 = 291,
        LeftShift = 304, RightControl = 305, LeftControl = 306,
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }

        public static float GetAxisRaw(string axisName) => 0f;
        public static bool GetKey(KeyCode key) => false;
        private static readonly int[] mouseButtonDownFrame = { -1, -1, -1 };
        private static readonly System.Collections.Generic.Dictionary<KeyCode, int> keyDownFrame = new System.Collections.Generic.Dictionary<KeyCode, int>();

        // Presses a key: GetKeyDown reports it during the next frame.
        public static void PressKey(KeyCode key) => keyDownFrame[key] = Time.frameCount + 1;
        public static bool GetKeyDown(KeyCode key) => keyDownFrame.TryGetValue(key, out int frame) && frame == Time.frameCount;

        // Presses a mouse button (0 left, 1 right, 2 middle): GetMouseButtonDown reports it during the next frame.
        public static void PressMouseButton(int button) => mouseButtonDownFrame[button] = Time.frameCount + 1;
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < mouseButtonDownFrame.Length && mouseButtonDownFrame[button] == Time.frameCount;

        // No button pressed and the mouse at the origin: a fresh start for the next scene.
        internal static void Reset()
        {
            System.Array.Fill(mouseButtonDownFrame, -1);
            keyDownFrame.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
