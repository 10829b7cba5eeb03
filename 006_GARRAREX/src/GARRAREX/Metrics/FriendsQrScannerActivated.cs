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
	/// No parameters; the event name alone is passed to the base.
	/// </summary>
	public class FriendsQrScannerActivated : MetricEventContainer
	{
		

		// Optional fields

		// fluent setters

		public FriendsQrScannerActivated (  ) : base("friends_qr_scanner_activated")
		{

		}
	}
}
