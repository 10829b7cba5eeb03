using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FeedEventExpand : MetricEventContainer
	{
		// mandatory
		private string EventId; // Event id of the event being expanded

		// Optional fields

		// fluent setters
		public FeedEventExpand SetEventId ( string value ) { EventId = value; parameters["event_id"] = value; return this;}

		/// <summary>
		/// event_id is a string set once by the constructor. SetEventId replaces it under the same
		/// key.
		/// </summary>
		public FeedEventExpand ( string EventId ) : base("feed_event_expand")
		{
			SetEventId(EventId);

		}
	}
}
