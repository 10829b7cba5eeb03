using InternalUtils;
using Brivator;

using GARRAREX.WebService;
using GARRAREX.WebService.ApiRequest;
using GARRAREX.WebService.AppsFlyer;
using GARRAREX.WebService.ApiRequest.Analytics;
using GARRAREX.WebService.ApiRequest.Geo;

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
