namespace GARRAREX.Caching.V2
{
    /// <summary>
    /// The rates are fractions, not percentages: 30 hits in 40 attempts gives a HitRate of 0.75.
    /// ResetStats zeroes only the four counters and leaves MemoryUsageInBytes alone, because that
    /// value tracks stored bytes rather than attempts. MemoryUsageInBytes is also the only property
    /// with a public setter, so the owning cache can recompute it.
    /// </summary>
    public class CacheStats
    {
        /// <summary>
        /// The number of bytes used to store the cache in memory.
        /// </summary>
        public int MemoryUsageInBytes { get; set; } = 0;
        /// <summary>
        /// The number of read attempts made.
        /// </summary>
        public int AttemptCount { get; private set; } = 0;
        /// <summary>
        /// The number of read attempts that successfully retrieved data from the cached.
        /// </summary>
        public int HitCount { get; private set; } = 0;
        /// <summary>
        /// The number of read attempts that occurred when the requested data was not found in the cached.
        /// </summary>
        public int MissCount { get; private set; } = 0;
        /// <summary>
        /// The number of read and write attempts that resulted in an exception while attempting to access cached data.
        /// </summary>
        public int ExceptionCount { get; private set; } = 0;
        /// <summary>
        /// The percentage of attempts that have been hits.
        /// </summary>
        public float HitRate { get { return (float)HitCount / (float)AttemptCount; } }
        /// <summary>
        /// The percentage of attempts that have been misses.
        /// </summary>
        public float MissRate { get { return (float)MissCount / (float)AttemptCount; } }
        /// <summary>
        /// The percentage of attempts that have resulted in an exception while attempting to access cached data.
        /// </summary>
        public float ExceptionRate { get { return (float)ExceptionCount / (float)AttemptCount; } }

        /// <summary>
        /// Increments the attempt count.
        /// </summary>
        public void IncrementAttemptCount() { ++AttemptCount; }
        /// <summary>
        /// Increments the hit count.
        /// </summary>
        public void IncrementHitCount() { ++HitCount; }
        /// <summary>
        /// Increments the miss count.
        /// </summary>
        public void IncrementMissCount() { ++MissCount; }
        /// <summary>
        /// Increments the exception count.
        /// </summary>
        public void IncrementExceptionCount() { ++ExceptionCount; }
        /// <summary>
        /// Clears the counters.
        /// </summary>
        public void ResetStats() { AttemptCount = HitCount = MissCount = ExceptionCount = 0; }
    }
}
