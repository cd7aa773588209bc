// Stand-in for the Unity engine (not Unity's code): Unity Analytics; events are kept, nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        internal static readonly List<KeyValuePair<string, IDictionary<string, object>>> Sent = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            Sent.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)));
            return AnalyticsResult.Ok;
        }
    }
}
