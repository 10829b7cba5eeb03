using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsInvitePressed : MetricEventContainer
	{
		// mandatory
		private string ClickId; // Branch click id
		private long FriendId;

		// Optional fields

		// fluent setters
		public FriendsInvitePressed SetClickId ( string value ) { ClickId = value; parameters["click_id"] = value; return this;}
		public FriendsInvitePressed SetFriendId ( long value ) { FriendId = value; parameters["friend_id"] = value; return this;}

		/// <summary>
		/// The constructor sets only friend_id. click_id appears only after SetClickId is chained
		/// on the new instance.
		/// </summary>
		public FriendsInvitePressed ( long FriendId ) : base("friends_invite_pressed")
		{
			SetFriendId(FriendId);

		}
	}
}
