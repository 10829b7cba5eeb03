using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsJoinPressed : MetricEventContainer
	{
		// mandatory
		private long FriendId;

		// Optional fields

		// fluent setters
		public FriendsJoinPressed SetFriendId ( long value ) { FriendId = value; parameters["friend_id"] = value; return this;}

		/// <summary>
		/// friend_id is the only parameter, a 64-bit id written by the constructor.
		/// </summary>
		public FriendsJoinPressed ( long FriendId ) : base("friends_join_pressed")
		{
			SetFriendId(FriendId);

		}
	}
}
