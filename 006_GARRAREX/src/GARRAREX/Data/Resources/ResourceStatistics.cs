/*
 * Holds the resource manager's telemetry: a request timeline and counters for attempts, successes
 * and cache hits, all obtained from the telemetry system by name. The success and cache-hit ratios
 * are derived from those counters.
 */
using GARRAREX.Telemetry;

namespace GARRAREX.Data.Resources
{
    public class ResourceStatistics
    {
        public readonly Timeline RequestTimeline;

        public readonly Counter AttemptCount;
        public readonly Counter SuccessCount;
        public readonly Counter CacheHitCount;

        /// <summary>
        /// The value is computed from the counters each time it is read. For example, 8 successes
        /// out of 10 attempts gives 0.8.
        /// </summary>
        public float SuccessRate => (float)SuccessCount.GetValue() / AttemptCount.GetValue();
        public float CacheHitRate => (float)CacheHitCount.GetValue() / AttemptCount.GetValue();

        public ResourceStatistics()
        {
            RequestTimeline = TelemetrySystem.Timeline("ResourceManager");
            AttemptCount = TelemetrySystem.Counter("ResourceManager.AttemptCount");
            SuccessCount = TelemetrySystem.Counter("ResourceManager.SuccessCount");
            CacheHitCount = TelemetrySystem.Counter("ResourceManager.CacheHitCount");
        }

        /// <summary>
        /// Only the three counters are cleared. The request timeline keeps its contents.
        /// </summary>
        public void Reset()
        {
            AttemptCount.Reset();
            SuccessCount.Reset();
            CacheHitCount.Reset();
        }
    }

}
