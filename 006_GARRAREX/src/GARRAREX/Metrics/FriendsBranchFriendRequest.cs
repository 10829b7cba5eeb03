using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsBranchFriendRequest : MetricEventContainer
	{
		// mandatory
		private bool Accepted; // If client accepted
		private long SenderId; // id of the sender of the friend request

		// Optional fields

		// fluent setters
		public FriendsBranchFriendRequest SetAccepted ( bool value ) { Accepted = value; parameters["accepted"] = value; return this;}
		public FriendsBranchFriendRequest SetSenderId ( long value ) { SenderId = value; parameters["sender_id"] = value; return this;}

		/// <summary>
		/// accepted and sender_id are both set here. accepted is false when the client did not
		/// accept the request.
		/// </summary>
		public FriendsBranchFriendRequest ( bool Accepted, long SenderId ) : base("friends_branch_friend_request")
		{
			SetAccepted(Accepted);
			SetSenderId(SenderId);

		}
	}
}
