using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FeedEventInfoDeeplink : MetricEventContainer
	{
		// mandatory
		private bool Available; // Flag noting whether the event contest is still open (based
		//on current time and the contest's end time).

		// Optional fields
		private string EventId; // Unique string Id of the event that the user has clicked.

		// fluent setters
		public FeedEventInfoDeeplink SetAvailable ( bool value ) { Available = value; parameters["available"] = value; return this;}
		public FeedEventInfoDeeplink SetEventId ( string value ) { EventId = value; parameters["event_id"] = value; return this;}

		/// <summary>
		/// EventId sits under optional fields, but the constructor always sets it, so event_id is
		/// present on every instance alongside available.
		/// </summary>
		public FeedEventInfoDeeplink ( bool Available, string EventId ) : base("feed_event_info_deeplink")
		{
			// available is taken as the caller computed it. This class does not compare any times.
			SetAvailable(Available);
			SetEventId(EventId);

		}
	}
}
