using Brivator;

using GARRAREX.WebService;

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
