using System;
using System.Globalization;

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

		/// <summary>
		/// The date alone, its day, month and year in the order of the player's region (30/01/2020
		/// or 01/30/2020).
		/// </summary>
		public static string OrderDateTimeBasedOnLocation(this DateTime lTime)
		{
			return lTime.ToString("d", CultureInfo.CurrentCulture);
		}
	}
}
