using System;
using System.Collections.Generic;

namespace GARRAREX.Game.Analytics
{
	/// <summary>
	/// Actions that run once when the user's tracked play time reaches their number of seconds.
	/// The PlayTimeAutosaver reports the play time as it grows; a trigger added after its time has
	/// passed runs at the next report.
	/// </summary>
	[ServiceImplementation]
	public class PlayTimeTriggers
	{
		private readonly List<KeyValuePair<int, Action>> m_Triggers = new List<KeyValuePair<int, Action>>();

		public void Add(int seconds, Action action)
		{
			if (action != null)
			{
				m_Triggers.Add(new KeyValuePair<int, Action>(seconds, action));
			}
		}

		/// <summary>Runs, then drops, every trigger whose time the play time has reached.</summary>
		internal void OnPlayTime(float playTimeSeconds)
		{
			for (int i = m_Triggers.Count - 1; i >= 0; i--)
			{
				KeyValuePair<int, Action> trigger = m_Triggers[i];
				if (playTimeSeconds >= trigger.Key)
				{
					m_Triggers.RemoveAt(i);
					trigger.Value();
				}
			}
		}
	}
}
