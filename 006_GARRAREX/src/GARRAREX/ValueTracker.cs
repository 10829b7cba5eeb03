using System;
using System.Collections.Generic;

namespace GARRAREX
{
	/// <summary>
	/// Values by key (balances, XP, levels) with listeners per key: Update tells the key's listeners
	/// the old and the new value when the value changes. A key never set reads as default.
	/// </summary>
	public class ValueTracker<T>
	{
		protected Dictionary<string, T> m_Data = new Dictionary<string, T>();

		private readonly Dictionary<string, List<Action<T, T>>> m_Listeners = new Dictionary<string, List<Action<T, T>>>();

		public T GetValue(string key)
		{
			return key != null && m_Data.TryGetValue(key, out T value) ? value : default(T);
		}

		public void Update(string key, T value)
		{
			if (key == null)
			{
				return;
			}
			bool known = m_Data.TryGetValue(key, out T old);
			m_Data[key] = value;
			if (known && EqualityComparer<T>.Default.Equals(old, value))
			{
				return;
			}
			if (m_Listeners.TryGetValue(key, out List<Action<T, T>> listeners))
			{
				foreach (Action<T, T> listener in listeners.ToArray())
				{
					listener(old, value);
				}
			}
		}

		public void AddListener(string key, Action<T, T> listener)
		{
			if (key == null || listener == null)
			{
				return;
			}
			if (!m_Listeners.TryGetValue(key, out List<Action<T, T>> listeners))
			{
				listeners = new List<Action<T, T>>();
				m_Listeners[key] = listeners;
			}
			listeners.Add(listener);
		}

		public void RemoveListener(string key, Action<T, T> listener)
		{
			if (key != null && m_Listeners.TryGetValue(key, out List<Action<T, T>> listeners))
			{
				listeners.Remove(listener);
			}
		}

		public List<string> GetStoredKeys()
		{
			return new List<string>(m_Data.Keys);
		}

		/// <summary>
		/// A copy of the values by key.
		/// </summary>
		public Dictionary<string, T> GetData()
		{
			return new Dictionary<string, T>(m_Data);
		}
	}
}
