/*
 * Converts between DateTime values and whole seconds or milliseconds since the Unix epoch, all
 * measured against one shared UTC constant.
 */
using System;

namespace GARRAREX.Utils
{
    /// <summary>
    /// Unix time: seconds or milliseconds since 1970-01-01 UTC.
    /// </summary>
    public static class UnixTime
    {
        /// <summary>
        /// Kind is Utc, so dates built from it by AddSeconds are UTC, and ToLocalTime converts them
        /// correctly.
        /// </summary>
        public static readonly DateTime DateTimeSeed = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Whole seconds since the epoch.
        /// </summary>
        public static long Now()
        {
            return DateTimeUTCToSeconds(DateTime.UtcNow);
        }

        public static long NowUTCMilliSeconds()
        {
            return DateTimeUTCToMilliSeconds(DateTime.UtcNow);
        }

        public static DateTime SecondsToDateTimeUTC(long lSeconds)
        {
            return DateTimeSeed.AddSeconds(lSeconds);
        }

        public static DateTime SecondsToDateTimeLocal(long lSeconds)
        {
            return SecondsToDateTimeUTC(lSeconds).ToLocalTime();
        }

        public static long DateTimeUTCToSeconds(DateTime lDateTime)
        {
            // ToUniversalTime treats an Unspecified kind as local time. Floor rounds toward
            // earlier times, so half a second before the epoch gives -1, not 0.
            return (long)Math.Floor((lDateTime.ToUniversalTime() - DateTimeSeed).TotalSeconds);
        }

        public static long DateTimeUTCToMilliSeconds(DateTime lDateTime)
        {
            // Rounds the same way as the seconds version, at millisecond precision.
            return (long)Math.Floor((lDateTime.ToUniversalTime() - DateTimeSeed).TotalMilliseconds);
        }
    }
}
