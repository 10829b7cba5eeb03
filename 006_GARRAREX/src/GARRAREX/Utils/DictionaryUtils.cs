using System.Collections.Generic;

namespace GARRAREX
{
    /// <summary>Reads of dictionaries that may be null or lack the key.</summary>
    public static class DictionaryUtils
    {
        /// <summary>The key's value, or the default when the dictionary is null or lacks it.</summary>
        public static TValue GetValue<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default)
        {
            return dictionary != null && key != null && dictionary.TryGetValue(key, out TValue value) ? value : defaultValue;
        }
    }
}
