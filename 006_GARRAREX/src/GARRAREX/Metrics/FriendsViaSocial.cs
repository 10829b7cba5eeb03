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
	/// Parameterless; the event name alone is passed to the base.
	/// </summary>
	public class FriendsViaSocial : MetricEventContainer
	{
		

		// Optional fields

		// fluent setters

		public FriendsViaSocial (  ) : base("friends_via_social")
		{

		}
	}
}
