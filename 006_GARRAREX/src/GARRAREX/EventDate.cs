using System;
using GARRAREX.WebService;

namespace GARRAREX
{
	/// <summary>A span of time on the server's clock: upcoming before its start, live until its end.</summary>
	public class EventDate
	{
		public DateTime StartTime;
		public DateTime EndTime;

		public EventDate(DateTime startTime, DateTime endTime)
		{
			StartTime = startTime;
			EndTime = endTime;
		}

		public bool Upcoming()
		{
			return WebServices.ServerTime < StartTime;
		}

		public bool Live()
		{
			DateTime now = WebServices.ServerTime;
			return now >= StartTime && now < EndTime;
		}

		/// <summary>Before the start, the time until it; while live, the time until the end; after, zero.</summary>
		public TimeSpan TimeLeft()
		{
			DateTime now = WebServices.ServerTime;
			if (now < StartTime)
			{
				return StartTime - now;
			}

			return now < EndTime ? EndTime - now : TimeSpan.Zero;
		}
	}
}
