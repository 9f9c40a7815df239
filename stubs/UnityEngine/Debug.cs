// Stand-in for the Unity engine's Debug and LogType (UnityEngine), written for this project: one line on standard output per message, and Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static readonly object gate = new object();

        // A player build of this project is not a development build; the editor counts as one.
        public static bool isDebugBuild => Application.isEditor;

        public static void Log(object message) => Write(LogType.Log, Text(message));
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message));
        public static void LogError(object message) => Write(LogType.Error, Text(message));
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));

        // Pauses the editor; there is none here.
        public static void Break() { }

        internal static void LogException(Exception e) => Write(LogType.Exception, $"{e.GetType().Name}: {e.Message}", e.StackTrace ?? "");

        static string Text(object message) => message == null ? "Null" : message.ToString();

        static void Write(LogType type, string text, string stackTrace = null)
        {
            if (stackTrace == null)
                stackTrace = type == LogType.Log || type == LogType.Warning ? "" : new System.Diagnostics.StackTrace(2, false).ToString();
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
            lock (gate) Console.WriteLine(prefix + text);
            Application.RaiseLog(text, stackTrace, type);
        }
    }
}
