// Stand-in for the Adjust analytics SDK (com.adjust.sdk): tracked events are printed and kept in
// StandIn.Engine.Events for the host.
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        internal readonly string eventToken;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }
    }

    public static class Adjust
    {
        public static void trackEvent(AdjustEvent adjustEvent)
        {
            if (adjustEvent == null) return;
            Debug.Log("Adjust event: " + adjustEvent.eventToken);
            StandIn.Engine.Events.Add(adjustEvent.eventToken);
        }
    }
}
