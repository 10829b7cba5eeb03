/*
 * Acts as a tracker that sends nothing: names pass through unchanged, TrackPurchase is empty, and
 * SendAppEvent logs and returns false, which stops the list extension from recording the metric.
 * Instance creates one shared object on first call.
 */
using System.Collections.Generic;
using GARRAREX;

namespace Brivator.Metrics
{
    public class DisabledMetricsTracker : IMetricsTracker
    {
        private static DisabledMetricsTracker _instance;

        public static DisabledMetricsTracker Instance()
        {
            return _instance ??= new DisabledMetricsTracker();
        }

        public string NameForMetricEvent(string metric)
        {
            return metric;
        }

        public bool SendAppEvent(string name, Dictionary<string, string> metaData, bool oneShot = false)
        {
            LogService.Log("Disabled Metrics Tracker should not be attempting to send events");
            return false;
        }

        public void TrackPurchase(Dictionary<object,object> args){}
    }
}
