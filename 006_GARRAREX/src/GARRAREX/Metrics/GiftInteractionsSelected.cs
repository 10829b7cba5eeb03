using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class GiftInteractionsSelected : MetricEventContainer
	{
		// mandatory
		private string Title; // Title of gift or 'Custom' if free text was typed
		private long RecipientId; // id of the recipient of the friend request

		// Optional fields

		// fluent setters
		public GiftInteractionsSelected SetTitle ( string value ) { Title = value; parameters["title"] = value; return this;}
		public GiftInteractionsSelected SetRecipientId ( long value ) { RecipientId = value; parameters["recipient_id"] = value; return this;}

		/// <summary>
		/// title is stored as given, so the caller must supply the Custom marker for free text.
		/// recipient_id is a 64-bit user id.
		/// </summary>
		public GiftInteractionsSelected ( string Title, long RecipientId ) : base("gift_interactions_selected")
		{
			SetTitle(Title);
			SetRecipientId(RecipientId);

		}
	}
}
