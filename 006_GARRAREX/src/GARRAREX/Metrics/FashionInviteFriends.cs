using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	/// <summary>
	/// user_level and recipient_id are both 64-bit and both set by the constructor.
	/// </summary>
	public class FashionInviteFriends : MetricEventContainer
	{
		// mandatory
		private long UserLevel; // The player's level. Use int64
		private long RecipientId; // Friend ID of the recipient

		// Optional fields

		// fluent setters
		public FashionInviteFriends SetUserLevel ( long value ) { UserLevel = value; parameters["user_level"] = value; return this;}
		public FashionInviteFriends SetRecipientId ( long value ) { RecipientId = value; parameters["recipient_id"] = value; return this;}

		/// <summary>
		/// A later SetUserLevel or SetRecipientId call writes the same key again.
		/// </summary>
		public FashionInviteFriends ( long UserLevel, long RecipientId ) : base("fashion_invite_friends")
		{
			SetUserLevel(UserLevel);
			SetRecipientId(RecipientId);

		}
	}
}
