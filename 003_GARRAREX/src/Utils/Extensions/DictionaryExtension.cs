using System;
using System.Collections.Generic;
using System.Globalization;

namespace GARRAREX.Utils.Extensions
{
    public static class DictionaryExtension
    {
        /// <summary>
        /// Reads the entry as a T: a value of another number type or a numeric text is converted.
        /// A missing, null or unconvertible entry gives lDefault and false.
        /// </summary>
        public static bool GetValidEntry<T>(this IDictionary<string, object> lDictionary, string lKey, out T lValue, T lDefault = default(T))
        {
            lValue = lDefault;
            if (lDictionary == null || lKey == null || !lDictionary.TryGetValue(lKey, out object lEntry) || lEntry == null)
            {
                return false;
            }

            if (lEntry is T lTyped)
            {
                lValue = lTyped;
                return true;
            }

            try
            {
                Type lTarget = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (lTarget.IsEnum)
                {
                    lValue = (T)(lEntry is string lName ? Enum.Parse(lTarget, lName, true) : Enum.ToObject(lTarget, lEntry));
                    return true;
                }
                if (lEntry is IConvertible)
                {
                    lValue = (T)Convert.ChangeType(lEntry, lTarget, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception)
            {
                lValue = lDefault;
            }

            return false;
        }
    }
}
