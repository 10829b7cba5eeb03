using System.Linq;

using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsFriendCodeReceived : MetricEventContainer
	{
		// mandatory
		private string Result; // Can be either "valid" or "invalid"
		private long SenderId; // The code sender's user id from the incoming push notification

		// Optional fields

		// fluent setters
		public FriendsFriendCodeReceived SetResult ( string value ) { Result = value; parameters["result"] = value; return this;}
		public FriendsFriendCodeReceived SetSenderId ( long value ) { SenderId = value; parameters["sender_id"] = value; return this;}

		/// <summary>
		/// result is a free string. Nothing here enforces valid or invalid, so any other text is
		/// stored as given.
		/// </summary>
		public FriendsFriendCodeReceived ( string Result, long SenderId ) : base("friends_friend_code_received")
		{
			SetResult(Result);
			SetSenderId(SenderId);

		}
	}
}
