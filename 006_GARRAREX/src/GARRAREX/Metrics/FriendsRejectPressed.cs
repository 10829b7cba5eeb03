using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsRejectPressed : MetricEventContainer
	{
		// mandatory
		private string ClickId; // Branch click id
		private long FriendId;

		// Optional fields

		// fluent setters
		public FriendsRejectPressed SetClickId ( string value ) { ClickId = value; parameters["click_id"] = value; return this;}
		public FriendsRejectPressed SetFriendId ( long value ) { FriendId = value; parameters["friend_id"] = value; return this;}

		/// <summary>
		/// Only friend_id is set here. click_id is added only by chaining SetClickId and is
		/// otherwise absent.
		/// </summary>
		public FriendsRejectPressed ( long FriendId ) : base("friends_reject_pressed")
		{
			SetFriendId(FriendId);

		}
	}
}
