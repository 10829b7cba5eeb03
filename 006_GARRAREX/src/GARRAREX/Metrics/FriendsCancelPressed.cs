using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsCancelPressed : MetricEventContainer
	{
		// mandatory
		private long FriendId;

		// Optional fields

		// fluent setters
		public FriendsCancelPressed SetFriendId ( long value ) { FriendId = value; parameters["friend_id"] = value; return this;}

		/// <summary>
		/// Only friend_id is sent, written once by the constructor. A later SetFriendId writes the
		/// same key again.
		/// </summary>
		public FriendsCancelPressed ( long FriendId ) : base("friends_cancel_pressed")
		{
			SetFriendId(FriendId);

		}
	}
}
