using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	/// <summary>
	/// The event name is its only content; no parameters are set.
	/// </summary>
	public class FriendsBranchIsFirstSession : MetricEventContainer
	{
		

		// Optional fields

		// fluent setters

		public FriendsBranchIsFirstSession (  ) : base("friends_branch_is_first_session")
		{

		}
	}
}
