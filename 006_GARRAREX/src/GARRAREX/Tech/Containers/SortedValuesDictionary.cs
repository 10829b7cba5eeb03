using System;
using System.Collections.Generic;

namespace GARRAREX.Tech.Containers
{
	/// <summary>
	/// A dictionary whose values are also kept as a list in their own order (TValue's
	/// CompareTo), for things shown in order but looked up by key.
	/// </summary>
	public class SortedValuesDictionary<TKey, TValue> where TValue : IComparable<TValue>
	{
		private readonly Dictionary<TKey, TValue> m_Entries = new Dictionary<TKey, TValue>();
		private readonly List<TValue> m_Values = new List<TValue>();

		/// <summary>The values in order; the list is the dictionary's own, not a copy.</summary>
		public List<TValue> Values => m_Values;

		public int Count => m_Entries.Count;

		public TValue this[TKey key] => m_Entries[key];

		public bool TryAdd(TKey key, TValue value)
		{
			if (!m_Entries.TryAdd(key, value))
			{
				return false;
			}
			int index = m_Values.BinarySearch(value);
			m_Values.Insert(index < 0 ? ~index : index, value);
			return true;
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			return m_Entries.TryGetValue(key, out value);
		}

		public bool Remove(TKey key)
		{
			if (!m_Entries.Remove(key, out TValue value))
			{
				return false;
			}
			m_Values.Remove(value);
			return true;
		}

		/// <summary>Removes each of keys; true when any was there.</summary>
		public bool RemoveAll(IEnumerable<TKey> keys)
		{
			bool removed = false;
			foreach (TKey key in keys)
			{
				removed |= Remove(key);
			}
			return removed;
		}
	}
}
