using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsBranchLinkToOpenAppFriendAddShown : MetricEventContainer
	{
		// mandatory
		private long SenderId; // id of the sender of the friend request

		// Optional fields

		// fluent setters
		public FriendsBranchLinkToOpenAppFriendAddShown SetSenderId ( long value ) { SenderId = value; parameters["sender_id"] = value; return this;}

		/// <summary>
		/// sender_id is the only parameter and uses the same key and 64-bit type as
		/// FriendsBranchFriendRequest.
		/// </summary>
		public FriendsBranchLinkToOpenAppFriendAddShown ( long SenderId ) : base("friends_branch_link_to_open_app_friend_add_shown")
		{
			SetSenderId(SenderId);

		}
	}
}
