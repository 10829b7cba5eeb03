/*
 * Sends one event to every tracker, always with oneShot off, even after one of them returns false.
 * The metric is recorded as triggered only if all trackers returned true, and an empty list counts
 * as all true.
 */
using System.Collections.Generic;
using static GARRAREX.Services;

namespace Brivator.Metrics
{
    public static class ListIMetricsTrackerExtension
    {

        public static void SendAppEvent(this List<IMetricsTracker> trackers, string name, Dictionary<string, string> metaData = null)
        {
            var allTriggered = true;
            
            foreach (var lTracker in trackers)
            {
                var hasTriggered = lTracker.SendAppEvent(name, metaData);
                allTriggered = allTriggered && hasTriggered;
            }

            if(allTriggered)
            {
                GARRAREX.Services.GARRAREXMetrics.RecordMetricTriggered(name);
            }

        }
    }
}
