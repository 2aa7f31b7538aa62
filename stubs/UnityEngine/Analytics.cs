// Stand-in for UnityEngine.Analytics: custom events are recorded instead of sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> sentEvents = new List<KeyValuePair<string, IDictionary<string, object>>>();
        /// <summary>
        /// Returns nothing, unlike Unity's, which returns an AnalyticsResult.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData = null) =>
            sentEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
    }
}
