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
	/// No parameters; the event name friends_via_qr is its entire content.
	/// </summary>
	public class FriendsViaQr : MetricEventContainer
	{
		

		// Optional fields

		// fluent setters

		public FriendsViaQr (  ) : base("friends_via_qr")
		{

		}
	}
}
