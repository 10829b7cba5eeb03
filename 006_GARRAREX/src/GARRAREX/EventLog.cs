using System;
using System.Collections.Generic;
using Cysharp.Text;

namespace GARRAREX
{
	/// <summary>
	/// The session's event log that support reports carry: each entry is stamped with the seconds
	/// since the base time (the server's time when the main scene loaded).
	/// </summary>
	public class EventLog
	{
		private readonly List<string> m_Entries = new List<string>();
		private DateTime m_BaseTime = DateTime.UtcNow;
		private DateTime m_LocalBase = DateTime.UtcNow;

		/// <summary>
		/// Entries from now on are stamped against baseTime.
		/// </summary>
		public void SetBasetime(DateTime baseTime)
		{
			m_BaseTime = baseTime;
			m_LocalBase = DateTime.UtcNow;
		}

		public void Add(string entry)
		{
			double lSeconds = (DateTime.UtcNow - m_LocalBase).TotalSeconds;
			m_Entries.Add(ZString.Format("{0:yyyy-MM-dd HH:mm:ss} {1}", m_BaseTime.AddSeconds(lSeconds), entry));
		}

		public override string ToString()
		{
			return string.Join("\n", m_Entries);
		}
	}
}
