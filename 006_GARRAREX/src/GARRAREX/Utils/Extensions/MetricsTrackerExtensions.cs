using System.Collections.Generic;
using Brivator.Metrics;

namespace GARRAREX.Utils.Extensions
{
	/// <summary>
	/// Sends one app event to several trackers at once (GARRAREXMetrics.GetAllPlatforms).
	/// </summary>
	public static class MetricsTrackerExtensions
	{
		/// <summary>True when at least one tracker sent the event.</summary>
		public static bool SendAppEvent(this List<IMetricsTracker> trackers, string name, Dictionary<string, string> metaData = null, bool oneShot = false)
		{
			bool sent = false;
			for (int i = 0; i < trackers.Count; i++)
			{
				sent |= trackers[i].SendAppEvent(name, metaData, oneShot);
			}
			return sent;
		}
	}
}
