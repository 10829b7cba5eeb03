/*
 * A fixed-capacity map that evicts in insertion order. A queue records keys in the order they were
 * added, and when the map is full, Add drops the key at the front. TryGetValue does not touch the
 * queue, so reads do not protect an entry from eviction. Re-adding an existing key removes it
 * first, which moves it to the back.
 */
using System.Collections.Generic;
using L = GARRAREX.LogService;

namespace Ugc.Utils
{
	public class QueueCache<TKey, TValue>
	{
		private readonly int _capacity;
		private readonly Dictionary<TKey, TValue> _cache;
		private Queue<TKey> _accessQueue;

		public QueueCache(int capacity)
		{
			if (capacity <= 0)
			{
				capacity = 0;
				L.LogError("Queue cache has capacity of zero.");
			}

			_capacity = capacity;
			_cache = new Dictionary<TKey, TValue>(capacity);
			_accessQueue = new Queue<TKey>(capacity);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			return _cache.TryGetValue(key, out value);
		}

		/// <summary>
		/// Returns the evicted key, or default when nothing was evicted. For example, with capacity
		/// 2, adding a, b and then c evicts and returns a, leaving the queue b, c.
		/// </summary>
		public TKey Add(TKey key, TValue value)
		{
			Remove(key);
			TKey removedKey = default;
			if (_cache.Count >= _capacity)
			{
				// Key doesn't exist we can use all of the queue size.
				removedKey = _accessQueue.Dequeue();
				_cache.Remove(removedKey);
			}

			_cache[key] = value;
			_accessQueue.Enqueue(key);
			return removedKey;
		}

		/// <summary>
		/// Rebuilds the queue without the key, keeping the others in their original order. This
		/// costs one pass over the queue.
		/// </summary>
		public bool Remove(TKey key)
		{
			if (!_cache.Remove(key))
			{
				return false;
			}

			// Keep the order of the queue
			var tempKey = new Queue<TKey>(_capacity);
			foreach (TKey accessedKey in _accessQueue)
			{
				if (!accessedKey.Equals(key))
				{
					tempKey.Enqueue(accessedKey);
				}
			}

			_accessQueue = tempKey;

			return true;
		}

		public void Clear()
		{
			_cache.Clear();
			_accessQueue.Clear();
		}
	}
}
