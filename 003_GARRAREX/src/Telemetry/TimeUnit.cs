using System;

namespace GARRAREX.Telemetry
{
    /// <summary>
    /// Units of time for rates and durations. Second and Minute are other spellings of SECONDS and
    /// MINUTES.
    /// </summary>
    public enum TimeUnit
    {
        NANOSECONDS,
        MICROSECONDS,
        MILLISECONDS,
        SECONDS,
        MINUTES,
        HOURS,
        DAYS,

        Second = SECONDS,
        Minute = MINUTES
    }

    public static class TimeUnitExtensions
    {
        /// <summary>
        /// The length of one unit in nanoseconds.
        /// </summary>
        public static long ToNanoseconds(this TimeUnit lUnit)
        {
            switch (lUnit)
            {
                case TimeUnit.NANOSECONDS: return 1L;
                case TimeUnit.MICROSECONDS: return 1000L;
                case TimeUnit.MILLISECONDS: return 1000000L;
                case TimeUnit.SECONDS: return 1000000000L;
                case TimeUnit.MINUTES: return 60L * 1000000000L;
                case TimeUnit.HOURS: return 3600L * 1000000000L;
                case TimeUnit.DAYS: return 86400L * 1000000000L;
                default: throw new ArgumentOutOfRangeException(nameof(lUnit));
            }
        }

        /// <summary>
        /// lDuration units in milliseconds: SECONDS.ToMilliseconds(15) gives 15000.
        /// </summary>
        public static long ToMilliseconds(this TimeUnit lUnit, long lDuration)
        {
            return lDuration * lUnit.ToNanoseconds() / TimeUnit.MILLISECONDS.ToNanoseconds();
        }

        public static double Convert(this TimeUnit lUnit, double lDuration, TimeUnit lTarget)
        {
            return lDuration * lUnit.ToNanoseconds() / lTarget.ToNanoseconds();
        }
    }
}
