using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsFavouritePressed : MetricEventContainer
	{
		// mandatory
		private long FriendId;
		private bool IsFavoured; // the new state of is_favoured is true=favoured

		// Optional fields

		// fluent setters
		public FriendsFavouritePressed SetFriendId ( long value ) { FriendId = value; parameters["friend_id"] = value; return this;}
		public FriendsFavouritePressed SetIsFavoured ( bool value ) { IsFavoured = value; parameters["is_favoured"] = value; return this;}

		/// <summary>
		/// is_favoured holds the new state, so one event name covers both favouring and unfavouring
		/// a friend.
		/// </summary>
		public FriendsFavouritePressed ( long FriendId, bool IsFavoured ) : base("friends_favourite_pressed")
		{
			SetFriendId(FriendId);
			SetIsFavoured(IsFavoured);

		}
	}
}
