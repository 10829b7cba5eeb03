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
