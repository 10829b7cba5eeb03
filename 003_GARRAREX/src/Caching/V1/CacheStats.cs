/*
 * Counts cache attempts, hits, misses and exceptions and derives rates from them. The owning cache
 * sets MemoryUsageInBytes directly, while the counters only grow through the increment methods.
 */
namespace GARRAREX.Caching.V1
{
    public class CacheStats
    {
        public int MemoryUsageInBytes { get; set; }
        public int AttemptCount { get; private set; }
        public int HitCount { get; private set; }
        public int MissCount { get; private set; }
        public int ExceptionCount { get; private set; }

        /// <summary>
        /// Rates divide by AttemptCount in float, so with no attempts recorded they come out as NaN
        /// (0/0).
        /// </summary>
        public float HitRate => (float)HitCount / (float)AttemptCount;
        public float MissRate => (float)MissCount / (float)AttemptCount;
        public float ExceptionRate => (float)ExceptionCount / (float)AttemptCount;

        public void IncrementAttemptCount() { AttemptCount += 1; }
        public void IncrementHitCount() { HitCount += 1; }
        public void IncrementMissCount() { MissCount += 1; }
        public void IncrementExceptionCount() { ExceptionCount += 1; }

        public static CacheStats Create(int memoryUsageInBytes, int attemptCount, int hitCount, int missCount, int exceptionCount)
        {
            return new CacheStats()
            {
                MemoryUsageInBytes = memoryUsageInBytes,
                AttemptCount = attemptCount,
                HitCount = hitCount,
                MissCount = missCount,
                ExceptionCount = exceptionCount
            };
        }

        /// <summary>
        /// Leaves MemoryUsageInBytes untouched, since it tracks stored data rather than activity.
        /// </summary>
        public void ResetStats()
        {
            AttemptCount = 0;
            HitCount = 0;
            MissCount = 0;
            ExceptionCount = 0;
        }
    }
}
