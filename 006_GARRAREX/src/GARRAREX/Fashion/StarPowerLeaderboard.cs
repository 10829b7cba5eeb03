using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Fashion
{
	/// <summary>
	/// The players with the most star power, best first ("entries").
	/// </summary>
	public class StarPowerLeaderboard
	{
		private readonly List<StarPowerEntry> m_Entries = new List<StarPowerEntry>();

		public int EntryCount => m_Entries.Count;

		public StarPowerLeaderboard(Dictionary<string, object> data)
		{
			if (data.GetValidEntry("entries", out Dictionary<string, object>[] entries))
			{
				foreach (Dictionary<string, object> entry in entries)
				{
					m_Entries.Add(new StarPowerEntry(entry));
				}
				m_Entries.Sort((a, b) => a.Rank.CompareTo(b.Rank));
			}
		}

		/// <summary>The entry at that row, or null past the end.</summary>
		public StarPowerEntry GetEntry(int index)
		{
			return index >= 0 && index < m_Entries.Count ? m_Entries[index] : null;
		}
	}
}
