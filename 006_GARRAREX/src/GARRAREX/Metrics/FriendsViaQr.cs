using Brivator;

using GARRAREX.WebService;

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
