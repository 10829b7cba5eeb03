using System.Collections.Generic;

namespace GARRAREX.Utils
{
    /// <summary>
    /// A dictionary that enumerates as key/value pairs.
    /// </summary>
    public class KeyValueEnumerableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>The key's value; default when the key is not there.</summary>
        public TValue Get(TKey key)
        {
            return TryGetValue(key, out TValue value) ? value : default;
        }
    }
}
