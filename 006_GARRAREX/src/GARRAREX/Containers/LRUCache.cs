using System.Collections.Generic;

namespace GARRAREX.Containers
{
	/// <summary>
	/// A map of at most lCapacity entries that drops the least recently used one to make room.
	/// Add, Get and TryGetValue count as use. OnAdd runs for each entry put in, OnDelete for each
	/// taken out (dropped, replaced, deleted or cleared), so a subclass can free what it holds.
	/// </summary>
	public class LRUCache<K, V>
	{
		private readonly int m_Capacity;
		private readonly Dictionary<K, LinkedListNode<KeyValuePair<K, V>>> m_Map;
		private readonly LinkedList<KeyValuePair<K, V>> m_Order = new LinkedList<KeyValuePair<K, V>>();

		public LRUCache(int lCapacity)
		{
			m_Capacity = lCapacity < 1 ? 1 : lCapacity;
			m_Map = new Dictionary<K, LinkedListNode<KeyValuePair<K, V>>>(m_Capacity);
		}

		public int Count => m_Map.Count;

		public bool ContainsKey(K lKey)
		{
			return m_Map.ContainsKey(lKey);
		}

		/// <summary>
		/// Puts the value in as the most recently used; a value already under the key is replaced.
		/// </summary>
		public void Add(K lKey, V lValue)
		{
			if (m_Map.TryGetValue(lKey, out LinkedListNode<KeyValuePair<K, V>> lOld))
			{
				m_Order.Remove(lOld);
				m_Map.Remove(lKey);
				OnDelete(lOld.Value.Key, lOld.Value.Value);
			}
			while (m_Map.Count >= m_Capacity && m_Order.Last != null)
			{
				LinkedListNode<KeyValuePair<K, V>> lLeast = m_Order.Last;
				m_Order.RemoveLast();
				m_Map.Remove(lLeast.Value.Key);
				OnDelete(lLeast.Value.Key, lLeast.Value.Value);
			}
			m_Map[lKey] = m_Order.AddFirst(new KeyValuePair<K, V>(lKey, lValue));
			OnAdd(lKey, lValue);
		}

		/// <summary>
		/// As a dictionary's: reading counts as use and throws for a missing key; writing is Add.
		/// </summary>
		public V this[K lKey]
		{
			get
			{
				if (!TryGetValue(lKey, out V lValue))
				{
					throw new KeyNotFoundException("LRUCache has no entry " + lKey);
				}
				return lValue;
			}
			set
			{
				Add(lKey, value);
			}
		}

		/// <summary>
		/// The value under the key, or default when there is none.
		/// </summary>
		public V Get(K lKey)
		{
			return TryGetValue(lKey, out V lValue) ? lValue : default(V);
		}

		public bool TryGetValue(K lKey, out V lValue)
		{
			if (!m_Map.TryGetValue(lKey, out LinkedListNode<KeyValuePair<K, V>> lNode))
			{
				lValue = default(V);
				return false;
			}
			m_Order.Remove(lNode);
			m_Order.AddFirst(lNode);
			lValue = lNode.Value.Value;
			return true;
		}

		public bool Delete(K lKey)
		{
			if (!m_Map.TryGetValue(lKey, out LinkedListNode<KeyValuePair<K, V>> lNode))
			{
				return false;
			}
			m_Order.Remove(lNode);
			m_Map.Remove(lKey);
			OnDelete(lNode.Value.Key, lNode.Value.Value);
			return true;
		}

		public void Clear()
		{
			var lEntries = new List<KeyValuePair<K, V>>(m_Order);
			m_Order.Clear();
			m_Map.Clear();
			foreach (KeyValuePair<K, V> lEntry in lEntries)
			{
				OnDelete(lEntry.Key, lEntry.Value);
			}
		}

		protected virtual void OnAdd(K lKey, V lValue)
		{
		}

		protected virtual void OnDelete(K lKey, V lValue)
		{
		}
	}
}
