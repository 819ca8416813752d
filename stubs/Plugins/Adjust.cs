// Stand-in for the Adjust SDK (attribution; no registry serves it): events are written to the log.
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public readonly string eventToken;
        public AdjustEvent(string eventToken) { this.eventToken = eventToken; }
    }

    public static class Adjust
    {
        /// <summary>
        /// Only logs the event; the Adjust SDK sends it on to Adjust.
        /// </summary>
        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Debug.Log("[Adjust] trackEvent " + adjustEvent.eventToken);
        }
    }
}
