// Stand-in for UnityEngine.Analytics (Unity Analytics): events are recorded, not sent.
// Host side (not Unity's): AnalyticsEvent.Sent lists the events in order; it is cleared by StandIn.Host.WorldReset.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok = 0
    }
}

namespace UnityEngine.Analytics.Experimental
{
    public static class AnalyticsEvent
    {
        public static readonly List<(string eventName, int levelIndex, string levelName, IDictionary<string, object> eventData)> Sent =
            new List<(string, int, string, IDictionary<string, object>)>();

        static AnalyticsEvent()
        {
            StandIn.Host.WorldReset += () => Sent.Clear();
        }

        public static AnalyticsResult LevelStart(int levelIndex, string levelName, IDictionary<string, object> eventData = null)
        {
            Sent.Add(("level_start", levelIndex, levelName, eventData));
            // This always returns Ok, whereas Unity's can fail, for example with NotInitialized.
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult LevelComplete(int levelIndex, string levelName, IDictionary<string, object> eventData = null)
        {
            Sent.Add(("level_complete", levelIndex, levelName, eventData));
            return AnalyticsResult.Ok;
        }
    }
}
