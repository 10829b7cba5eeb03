using System.Collections.Generic;

namespace GARRAREX.Utils
{
    /// <summary>
    /// A dictionary that enumerates as key/value pairs.
    /// </summary>
    public class KeyValueEnumerableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
