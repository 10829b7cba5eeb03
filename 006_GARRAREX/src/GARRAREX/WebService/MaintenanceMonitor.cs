using System;
using GARRAREX.WebService;

namespace GARRAREX
{
	/// <summary>
	/// Follows the servers' availability answers (ws/1/availability): the game is in maintenance
	/// while neither login nor registration is open. Listeners hear each change once, with the new
	/// status.
	/// </summary>
	public static class MaintenanceMonitor
	{
		public static event Action<bool> MaintenanceStatusChangedEventHandler;

		public static bool IsInMaintenance { get; private set; }

		/// <summary>Takes a finished availability request; an answer that did not come through changes nothing.</summary>
		public static void ReportAvailability(IWebRequest request)
		{
			if (request == null || !request.IsSuccess || request.ResponseData == null)
			{
				return;
			}
			var login = new WebServices.AvailabilityData(WebServices.MaintenanceType.Login, request.ResponseData, 0);
			var register = new WebServices.AvailabilityData(WebServices.MaintenanceType.Register, request.ResponseData, 0);
			SetMaintenance(!login.Available && !register.Available);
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
