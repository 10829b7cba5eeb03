using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsMessagePressed : MetricEventContainer
	{
		// mandatory
		private string ClickId; // Branch click id
		private long FriendId;

		// Optional fields

		// fluent setters
		public FriendsMessagePressed SetClickId ( string value ) { ClickId = value; parameters["click_id"] = value; return this;}
		public FriendsMessagePressed SetFriendId ( long value ) { FriendId = value; parameters["friend_id"] = value; return this;}

		/// <summary>
		/// Only friend_id is set at construction. To add click_id, call SetClickId on the returned
		/// instance.
		/// </summary>
		public FriendsMessagePressed ( long FriendId ) : base("friends_message_pressed")
		{
			SetFriendId(FriendId);

		}
	}
}
