using System.Collections.Generic;

namespace GARRAREX
{
	/// <summary>
	/// The player's counters for the session (Services.Stats, made by Main.InitStats): plain counts
	/// that grow, and sets of distinct values that count their members.
	/// </summary>
	public partial class Stats
	{
		public enum eKeys
		{
			ApartJoins,
			DiffCatFurniturePurchases,
			DiffScenes,
			FurnitureGiftings,
			FurniturePurchases
		}

		private readonly Dictionary<string, int> m_Counts = new Dictionary<string, int>();
		private readonly Dictionary<string, HashSet<string>> m_Sets = new Dictionary<string, HashSet<string>>();

		public void Increase(string key, int amount)
		{
			m_Counts.TryGetValue(key, out int lCount);
			m_Counts[key] = lCount + amount;
		}

		/// <summary>
		/// Adds value to the set under key; a value already there does not count again.
		/// </summary>
		public void AddToSet(string key, string value)
		{
			if (!m_Sets.TryGetValue(key, out HashSet<string> lSet))
			{
				lSet = new HashSet<string>();
				m_Sets[key] = lSet;
			}
			lSet.Add(value);
		}

		/// <summary>
		/// The count under key, or the number of distinct values of a set; 0 when unknown.
		/// </summary>
		public int Get(string key)
		{
			if (m_Counts.TryGetValue(key, out int lCount))
			{
				return lCount;
			}
			return m_Sets.TryGetValue(key, out HashSet<string> lSet) ? lSet.Count : 0;
		}
	}
}
