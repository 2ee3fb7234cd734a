// Stand-in for Unity's display services (UnityEngine.Screen, Cursor, CursorMode, SystemInfo): a fixed 1920x1080 screen on a macOS player.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class SystemInfo
    {
        public static string operatingSystem => "Mac OS X 14.0.0";
    }
}
