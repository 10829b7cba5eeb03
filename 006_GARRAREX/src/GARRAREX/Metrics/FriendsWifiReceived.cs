using System.Linq;

using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsWifiReceived : MetricEventContainer
	{
		// mandatory
		private string Result; // Can be either "valid" or "invalid"
		private long SenderId; // The WiFi sender's user id from the incoming push notification

		// Optional fields

		// fluent setters
		public FriendsWifiReceived SetResult ( string value ) { Result = value; parameters["result"] = value; return this;}
		public FriendsWifiReceived SetSenderId ( long value ) { SenderId = value; parameters["sender_id"] = value; return this;}

		/// <summary>
		/// result is stored unchecked, so any string besides valid or invalid is sent as given.
		/// sender_id is a 64-bit user id.
		/// </summary>
		public FriendsWifiReceived ( string Result, long SenderId ) : base("friends_wifi_received")
		{
			SetResult(Result);
			SetSenderId(SenderId);

		}
	}
}
