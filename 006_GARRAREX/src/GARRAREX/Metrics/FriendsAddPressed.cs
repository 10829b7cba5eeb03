using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsAddPressed : MetricEventContainer
	{
		// mandatory
		private long FriendId;

		// Optional fields

		// fluent setters
		public FriendsAddPressed SetFriendId ( long value ) { FriendId = value; parameters["friend_id"] = value; return this;}

		/// <summary>
		/// Carries friend_id alone, set here. A later SetFriendId writes the same key again.
		/// </summary>
		public FriendsAddPressed ( long FriendId ) : base("friends_add_pressed")
		{
			SetFriendId(FriendId);

		}
	}
}
