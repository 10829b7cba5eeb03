using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		/// <summary>
		/// Login or registration availability from the availability answer:
		/// {"login": {"available", "message", "time_in_maintenance", "timestamp"}, "register": {...}}.
		/// AppliedJitter is the random delay (seconds) the client waits before it retries (the previous answer's, 0 at first).
		/// </summary>
		public struct AvailabilityData
		{
			public MaintenanceType Type;
			public bool Available;
			public string Message;
			/// <summary>Seconds the maintenance is announced to last; null when not known.</summary>
			public long? TimeInMaintenance;
			/// <summary>When the answer came (Time.realtimeSinceStartup, seconds), which State_LoginStart's countdown counts from.</summary>
			public long TimeStamp;
			public int AppliedJitter;

			public AvailabilityData(MaintenanceType type, Dictionary<string, object> responseData, int? appliedJitter)
			{
				Type = type;
				AppliedJitter = appliedJitter ?? 0;
				Available = true;
				Message = string.Empty;
				TimeInMaintenance = null;
				TimeStamp = 0;

				string key = type == MaintenanceType.Login ? "login" : "register";
				if (responseData != null && responseData.GetValidEntry(key, out Dictionary<string, object> entry))
				{
					entry.GetValidEntry("available", out Available, true);
					entry.GetValidEntry("message", out Message, string.Empty);
					if (entry.GetValidEntry("time_in_maintenance", out long time))
					{
						TimeInMaintenance = time;
					}
					TimeStamp = (long)UnityEngine.Time.realtimeSinceStartup;
				}
			}
		}
	}
}
