using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX
{
	/// <summary>
	/// The game's live events: the remote configuration lists them ("Events": [{"id", "start",
	/// "end"}], Unix seconds) and UpdateList, run as the main scene loads, keeps those running now.
	/// </summary>
	[ServiceImplementation]
	public class EventManager
	{
		private const string k_ConfigKey = "Events";

		private readonly List<string> m_RunningEvents = new List<string>();

		public void UpdateList()
		{
			m_RunningEvents.Clear();
			if (!Services.Configuration.GetValue(k_ConfigKey, out Dictionary<string, object>[] events) || events == null)
			{
				return;
			}

			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			foreach (Dictionary<string, object> entry in events)
			{
				entry.GetValidEntry("id", out string id);
				entry.GetValidEntry("start", out long start, 0L);
				entry.GetValidEntry("end", out long end, long.MaxValue);
				if (!string.IsNullOrEmpty(id) && now >= start && now < end)
				{
					m_RunningEvents.Add(id);
				}
			}
			LogService.Log("EventManager", "Running events: " + string.Join(", ", m_RunningEvents));
		}
	}
}
