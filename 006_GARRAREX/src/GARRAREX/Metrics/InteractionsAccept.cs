using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class InteractionsAccept : MetricEventContainer
	{
		// mandatory
		private bool Success; // False if interaction not accepted (does not exist, etc.)
		/// <summary>
		/// sender_id and document_id use the same keys as InteractionsReject.
		/// </summary>
		private long SenderId; // id of the sender of the friend request
		private string DocumentId; // Firebase document id of the gift

		// Optional fields

		// fluent setters
		public InteractionsAccept SetSuccess ( bool value ) { Success = value; parameters["success"] = value; return this;}
		public InteractionsAccept SetSenderId ( long value ) { SenderId = value; parameters["sender_id"] = value; return this;}
		public InteractionsAccept SetDocumentId ( string value ) { DocumentId = value; parameters["document_id"] = value; return this;}

		/// <summary>
		/// All three keys are set here. success false records a failed accept, such as a missing
		/// interaction, with the same sender and document keys as a success.
		/// </summary>
		public InteractionsAccept ( bool Success, long SenderId, string DocumentId ) : base("interactions_accept")
		{
			SetSuccess(Success);
			SetSenderId(SenderId);
			SetDocumentId(DocumentId);

		}
	}
}
