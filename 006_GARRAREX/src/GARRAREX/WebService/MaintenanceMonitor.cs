using System;

namespace GARRAREX
{
	/// <summary>
	/// Watches the web service's answers for maintenance: a 503 (Service Unavailable) puts the game
	/// in maintenance, the next answer that gets through takes it out again. Listeners hear each
	/// change once, with the new status.
	/// </summary>
	public static class MaintenanceMonitor
	{
		/// <summary>Service Unavailable: the servers are down for maintenance.</summary>
		const int k_ServiceUnavailable = 503;

		public static event Action<bool> MaintenanceStatusChangedEventHandler;

		public static bool IsInMaintenance { get; private set; }

		/// <summary>Takes the status code of a finished web request.</summary>
		public static void ReportStatusCode(int statusCode)
		{
			if (statusCode == k_ServiceUnavailable)
			{
				SetMaintenance(true);
			}
			else if (statusCode >= 200 && statusCode < 500)
			{
				SetMaintenance(false);
			}
		}

		public static void SetMaintenance(bool inMaintenance)
		{
			if (IsInMaintenance == inMaintenance)
			{
				return;
			}
			IsInMaintenance = inMaintenance;
			MaintenanceStatusChangedEventHandler?.Invoke(inMaintenance);
		}
	}
}
