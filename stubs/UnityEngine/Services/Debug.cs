// Stand-in for Unity's log (UnityEngine.Debug): writes to the console and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Each logged message goes through Emit, which writes plain logs to standard output and all
    /// others to standard error, then raises the log event; the context object is ignored.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));

        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
        {
            if (exception == null) return;
            Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        private static void Write(LogType type, object message) => Emit(type, message == null ? "Null" : message.ToString(), new System.Diagnostics.StackTrace(2, false).ToString());

        private static void Emit(LogType type, string text, string stackTrace)
        {
            var writer = type == LogType.Log ? Console.Out : Console.Error;
            writer.WriteLine(type == LogType.Log ? text : type + ": " + text);
            if (type == LogType.Exception && stackTrace.Length > 0) writer.WriteLine(stackTrace);
            Application.RaiseLog(text, stackTrace, type);
        }
    }
}
