using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsMultiPressed : MetricEventContainer
	{
		// mandatory
		private string ClickId;
		private long FriendId;

		// Optional fields

		// fluent setters
		public FriendsMultiPressed SetClickId ( string value ) { ClickId = value; parameters["click_id"] = value; return this;}
		public FriendsMultiPressed SetFriendId ( long value ) { FriendId = value; parameters["friend_id"] = value; return this;}

		/// <summary>
		/// friend_id is written here. click_id stays absent unless SetClickId is chained after
		/// construction.
		/// </summary>
		public FriendsMultiPressed ( long FriendId ) : base("friends_multi_pressed")
		{
			SetFriendId(FriendId);

		}
	}
}
