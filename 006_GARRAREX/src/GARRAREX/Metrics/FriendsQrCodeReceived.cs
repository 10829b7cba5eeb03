using System.Linq;

using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsQrCodeReceived : MetricEventContainer
	{
		// mandatory
		private string Result; // Can be either "valid" or "invalid"
		private long SenderId; // The QR code sender's user id from the incoming push notification

		// Optional fields

		// fluent setters
		public FriendsQrCodeReceived SetResult ( string value ) { Result = value; parameters["result"] = value; return this;}
		public FriendsQrCodeReceived SetSenderId ( long value ) { SenderId = value; parameters["sender_id"] = value; return this;}

		/// <summary>
		/// Uses the same result and sender_id keys as the friend code and WiFi events. result is
		/// stored without checking for valid or invalid.
		/// </summary>
		public FriendsQrCodeReceived ( string Result, long SenderId ) : base("friends_qr_code_received")
		{
			SetResult(Result);
			SetSenderId(SenderId);

		}
	}
}
