using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsUnblockPressed : MetricEventContainer
	{
		// mandatory
		private long FriendId; // The user who is being unblocked

		// Optional fields

		// fluent setters
		public FriendsUnblockPressed SetFriendId ( long value ) { FriendId = value; parameters["friend_id"] = value; return this;}

		/// <summary>
		/// Counterpart of friends_block_pressed, carrying the same friend_id key, which is set
		/// here.
		/// </summary>
		public FriendsUnblockPressed ( long FriendId ) : base("friends_unblock_pressed")
		{
			SetFriendId(FriendId);

		}
	}
}
