using System.Collections.Generic;

namespace Brivator.Metrics
{
	/// <summary>
	/// An outside analytics SDK (Firebase, AppsFlyer) that GARRAREXMetrics sends app events to.
	/// </summary>
	public interface IMetricsTracker
	{
		/// <summary>
		/// The name the SDK knows the event by.
		/// </summary>
		string NameForMetricEvent(string metric);

		/// <summary>
		/// Sends the event; false when it was not sent.
		/// </summary>
		bool SendAppEvent(string name, Dictionary<string, string> metaData = null, bool oneShot = false);

		void TrackPurchase(Dictionary<object, object> args);
	}
}
