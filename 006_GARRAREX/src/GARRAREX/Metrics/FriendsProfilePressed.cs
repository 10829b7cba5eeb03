using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsProfilePressed : MetricEventContainer
	{
		// mandatory
		private long FriendId;

		// Optional fields

		// fluent setters
		public FriendsProfilePressed SetFriendId ( long value ) { FriendId = value; parameters["friend_id"] = value; return this;}

		/// <summary>
		/// Carries just friend_id, written here. A later SetFriendId writes the same key again.
		/// </summary>
		public FriendsProfilePressed ( long FriendId ) : base("friends_profile_pressed")
		{
			SetFriendId(FriendId);

		}
	}
}
