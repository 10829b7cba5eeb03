using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	/// <summary>
	/// Unlike the 64-bit contest_id on the fashion events, contest_group_id is a string and is
	/// stored without conversion.
	/// </summary>
	public class FeedContestInfoDeeplink : MetricEventContainer
	{
		// mandatory
		private string ContestGroupId; // An id for the contest linked to the banner.

		// Optional fields

		// fluent setters
		public FeedContestInfoDeeplink SetContestGroupId ( string value ) { ContestGroupId = value; parameters["contest_group_id"] = value; return this;}

		public FeedContestInfoDeeplink ( string ContestGroupId ) : base("feed_contest_info_deeplink")
		{
			SetContestGroupId(ContestGroupId);

		}
	}
}
