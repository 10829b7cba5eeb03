using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsSinglePressed : MetricEventContainer
	{
		// mandatory
		private long FriendId;

		// Optional fields

		// fluent setters
		public FriendsSinglePressed SetFriendId ( long value ) { FriendId = value; parameters["friend_id"] = value; return this;}

		/// <summary>
		/// friend_id is the sole parameter, set by the constructor as a 64-bit id.
		/// </summary>
		public FriendsSinglePressed ( long FriendId ) : base("friends_single_pressed")
		{
			SetFriendId(FriendId);

		}
	}
}
