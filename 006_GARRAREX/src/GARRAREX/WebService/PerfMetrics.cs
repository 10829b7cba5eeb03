using System;
using System.Globalization;

namespace GARRAREX.WebService
{
	/// <summary>
	/// The journey tag every request carries (the game session id and a running sequence number)
	/// and the server's clock, read from the Date header of each response. It is ready once the
	/// server's time is known.
	/// </summary>
	public static class PerfMetrics
	{
		static TimeSpan s_ServerOffset;

		public static bool HasServerTime { get; private set; }
		public static bool IsReady => HasServerTime;

		/// <summary>The header name and "session:sequence"; each call takes the next sequence number.</summary>
		public static System.Collections.Generic.KeyValuePair<string, string> GetJourneyTag()
		{
			return new System.Collections.Generic.KeyValuePair<string, string>(WebRequest.JourneySeqHeader, Session.SessionData.GameSessionID + ":" + WebServices.Session.SequenceID);
		}

		/// <summary>The server's time now, in Unix milliseconds.</summary>
		public static long GetServerTime()
		{
			return new DateTimeOffset(ServerTime).ToUnixTimeMilliseconds();
		}

		public static DateTime ServerTime => DateTime.UtcNow + s_ServerOffset;

		internal static void ReadServerTime(string dateHeader)
		{
			if (!string.IsNullOrEmpty(dateHeader) &&
				DateTime.TryParse(dateHeader, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime serverTime))
			{
				s_ServerOffset = serverTime - DateTime.UtcNow;
				HasServerTime = true;
			}
		}
	}
}
