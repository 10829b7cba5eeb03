using GARRAREX.WebService;

namespace GARRAREX.WebService.Handlers
{
	/// <summary>Watches the queue of metrics waiting for a session, and flushes it on demand.</summary>
	[ServiceImplementation]
	public class MettricsCacheMonitor
	{
		/// <summary>Sends the queued metrics now, session or not.</summary>
		public static bool ForceFlush()
		{
			return WebServices.CheckMetricsQueue(true);
		}
	}
}
