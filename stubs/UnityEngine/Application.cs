// Stand-in for the Unity engine's Application (UnityEngine), written for this project: plain flags, the log event, and Quit setting Host.quitRequested.
namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>False for a player; a host or a test may set it.</summary>
        public static bool isEditor { get; set; }
        public static bool isPlaying => true;
        public static bool runInBackground { get; set; }

        public static void Quit() => Host.quitRequested = true;

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }
}
