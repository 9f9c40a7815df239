// Stand-in for the Unity engine's Analytics service (UnityEngine.Analytics), written for this project:
// keeps what is sent and the user values; past 100 events within an hour (Time.realtimeSinceStartup)
// it answers TooManyRequests, like the service's rate limit.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, TooManyRequests }
    public enum Gender { Male, Female }

    public static class Analytics
    {
        const int Limit = 100;
        const float Window = 3600;
        static readonly List<float> recent = new List<float>();

        /// <summary>Test hook: the events that were accepted, in order (name and a copy of the data).</summary>
        public static readonly List<(string name, Dictionary<string, object> data)> sentEvents = new List<(string, Dictionary<string, object>)>();
        /// <summary>Test hooks: the values last given to SetUserId/SetUserGender/SetUserBirthYear.</summary>
        public static string userId { get; private set; }
        public static Gender? userGender { get; private set; }
        public static int? userBirthYear { get; private set; }

        public static void SetUserId(string id) => userId = id;
        public static void SetUserGender(Gender gender) => userGender = gender;
        public static void SetUserBirthYear(int birthYear) => userBirthYear = birthYear;

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            float now = Time.realtimeSinceStartup;
            recent.RemoveAll(t => now - t >= Window);
            if (recent.Count >= Limit) return AnalyticsResult.TooManyRequests;
            recent.Add(now);
            sentEvents.Add((customEventName, eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)));
            return AnalyticsResult.Ok;
        }

        internal static void ResetAll()
        {
            recent.Clear(); sentEvents.Clear();
            userId = null; userGender = null; userBirthYear = null;
        }
    }
}
