using System;

namespace Brivator.Utils
{
	public static class DateTimeExtensions
	{
		/// <summary>
		/// Whole seconds since 1970-01-01 UTC; a local time is turned to UTC first.
		/// </summary>
		public static long TotalSeconds(this DateTime lTime)
		{
			DateTime lUtc = lTime.Kind == DateTimeKind.Local ? lTime.ToUniversalTime() : lTime;
			return (long)Math.Floor((lUtc - DateTime.UnixEpoch).TotalSeconds);
		}
	}
}
