// Stand-in for Unity Analytics: events are printed to standard output as "Analytics: <event> key=value ...".
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        /// <summary>
        /// Prints the event instead of sending it to Unity Analytics, and always returns Ok.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string line = "Analytics: " + customEventName;
            foreach (KeyValuePair<string, object> pair in eventData ?? new Dictionary<string, object>())
            {
                line += " " + pair.Key + "=" + pair.Value;
            }
            Console.WriteLine(line);
            return AnalyticsResult.Ok;
        }
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult LevelStart(int level, IDictionary<string, object> eventData = null)
        {
            Dictionary<string, object> data = new Dictionary<string, object> { { "level_index", level } };
            foreach (KeyValuePair<string, object> pair in eventData ?? data)
            {
                data[pair.Key] = pair.Value;
            }
            return Analytics.CustomEvent("level_start", data);
        }
    }
}
