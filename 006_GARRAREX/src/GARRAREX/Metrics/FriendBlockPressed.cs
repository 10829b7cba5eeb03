using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendBlockPressed : MetricEventContainer
	{
		// mandatory
		private long FriendId;

		// Optional fields

		// fluent setters
		public FriendBlockPressed SetFriendId ( long value ) { FriendId = value; parameters["friend_id"] = value; return this;}

		/// <summary>
		/// The event name is plural, friends_block_pressed, like the other friends_ events,
		/// although the class name is singular.
		/// </summary>
		public FriendBlockPressed ( long FriendId ) : base("friends_block_pressed")
		{
			SetFriendId(FriendId);

		}
	}
}
