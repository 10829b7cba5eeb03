using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	/// <summary>
	/// No parameters are set; the event name alone marks the occurrence.
	/// </summary>
	public class FriendsBranchReferralInfoShown : MetricEventContainer
	{
		

		// Optional fields

		// fluent setters

		public FriendsBranchReferralInfoShown (  ) : base("friends_branch_referral_info_shown")
		{

		}
	}
}
