using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class InteractionsReject : MetricEventContainer
	{
		// mandatory
		private long SenderId; // id of the sender of the friend request
		private string DocumentId; // Firebase document id of the gift

		// Optional fields

		// fluent setters
		public InteractionsReject SetSenderId ( long value ) { SenderId = value; parameters["sender_id"] = value; return this;}
		public InteractionsReject SetDocumentId ( string value ) { DocumentId = value; parameters["document_id"] = value; return this;}

		/// <summary>
		/// Has no success flag, unlike InteractionsAccept. sender_id and document_id are both
		/// written here.
		/// </summary>
		public InteractionsReject ( long SenderId, string DocumentId ) : base("interactions_reject")
		{
			SetSenderId(SenderId);
			SetDocumentId(DocumentId);

		}
	}
}
