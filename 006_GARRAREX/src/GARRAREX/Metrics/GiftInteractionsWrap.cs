using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class GiftInteractionsWrap : MetricEventContainer
	{
		// mandatory
		private string DocumentId; // Firebase document id of the gift
		private long RecipientId; // id of the recipient of the friend request

		// Optional fields

		// fluent setters
		public GiftInteractionsWrap SetDocumentId ( string value ) { DocumentId = value; parameters["document_id"] = value; return this;}
		public GiftInteractionsWrap SetRecipientId ( long value ) { RecipientId = value; parameters["recipient_id"] = value; return this;}

		/// <summary>
		/// Uses the same document_id and recipient_id pair as GiftInteractionsBought. Both are
		/// written by the constructor and can be replaced through the chained setters.
		/// </summary>
		public GiftInteractionsWrap ( string DocumentId, long RecipientId ) : base("gift_interactions_wrap")
		{
			SetDocumentId(DocumentId);
			SetRecipientId(RecipientId);

		}
	}
}
