using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsAcceptPressed : MetricEventContainer
	{
		// mandatory
		private long FriendId;

		// Optional fields

		// fluent setters
		public FriendsAcceptPressed SetFriendId ( long value ) { FriendId = value; parameters["friend_id"] = value; return this;}

		/// <summary>
		/// friend_id is a 64-bit id and the only parameter. The constructor writes it, so it is
		/// always present.
		/// </summary>
		public FriendsAcceptPressed ( long FriendId ) : base("friends_accept_pressed")
		{
			SetFriendId(FriendId);

		}
	}
}
