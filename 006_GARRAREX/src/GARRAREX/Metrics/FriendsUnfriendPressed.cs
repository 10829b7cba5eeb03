using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsUnfriendPressed : MetricEventContainer
	{
		// mandatory
		private string ClickId; // Branch click id
		private long FriendId;

		// Optional fields

		// fluent setters
		public FriendsUnfriendPressed SetClickId ( string value ) { ClickId = value; parameters["click_id"] = value; return this;}
		public FriendsUnfriendPressed SetFriendId ( long value ) { FriendId = value; parameters["friend_id"] = value; return this;}

		/// <summary>
		/// The constructor writes friend_id only. click_id joins it solely through a chained
		/// SetClickId call.
		/// </summary>
		public FriendsUnfriendPressed ( long FriendId ) : base("friends_unfriend_pressed")
		{
			SetFriendId(FriendId);

		}
	}
}
