using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class GiftInteractionsBought : MetricEventContainer
	{
		// mandatory
		private string DocumentId; // Firebase document id of the gift
		private long RecipientId; // id of the recipient of the friend request

		// Optional fields

		// fluent setters
		public GiftInteractionsBought SetDocumentId ( string value ) { DocumentId = value; parameters["document_id"] = value; return this;}
		public GiftInteractionsBought SetRecipientId ( long value ) { RecipientId = value; parameters["recipient_id"] = value; return this;}

		/// <summary>
		/// document_id and recipient_id are both set here. The same document_id key appears on
		/// GiftInteractionsWrap, InteractionsAccept and InteractionsReject.
		/// </summary>
		public GiftInteractionsBought ( string DocumentId, long RecipientId ) : base("gift_interactions_bought")
		{
			SetDocumentId(DocumentId);
			SetRecipientId(RecipientId);

		}
	}
}
