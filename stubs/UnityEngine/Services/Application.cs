// Stand-in for Unity's application services (UnityEngine.Application): paths, quit request, log event.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Answers paths from environment variables or folders beside the program, with forward slashes
    /// and no trailing slash, and reports a fixed platform and version.
    /// </summary>
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, LinuxPlayer = 13 }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string dataPath => Trim(Environment.GetEnvironmentVariable("UNITY_DATA_PATH")) ?? Trim(Path.Combine(AppContext.BaseDirectory, "Assets"));

        public static string persistentDataPath
        {
            get
            {
                string path = Trim(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH"))
                    ?? Trim(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "AirportCEO"));
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static bool isPlaying => true;
        public static bool runInBackground { get; set; }
        public static string version => "1.0";
        public static RuntimePlatform platform => RuntimePlatform.OSXPlayer;

        public static bool quitRequested { get; set; }
        /// <summary>
        /// Only sets a flag here, whereas Unity closes the player.
        /// </summary>
        public static void Quit() => quitRequested = true;

        public static void OpenURL(string url) => Console.WriteLine("[Application] OpenURL: " + url);

        private static bool raisingLog;

        // A listener's own logging is not fed back to the listeners, and a listener that throws does not stop the caller.
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (raisingLog || logMessageReceived == null) return;
            raisingLog = true;
            try
            {
                foreach (LogCallback listener in logMessageReceived.GetInvocationList())
                {
                    try { listener(condition, stackTrace, type); }
                    catch (Exception e) { Console.Error.WriteLine("Exception in a log listener: " + e); }
                }
            }
            finally { raisingLog = false; }
        }

        private static string Trim(string path) => string.IsNullOrEmpty(path) ? null : path.Replace('\\', '/').TrimEnd('/');
    }
}
