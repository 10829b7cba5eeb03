using System;
using System.Globalization;

namespace GARRAREX.Utils.Extensions
{
    public static class StringExtension
    {
        /// <summary>Parses a decimal id such as a user id; an empty or malformed text gives 0.</summary>
        public static long ToLong(this string value)
        {
            long result;
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>
        /// An ordinal prefix test, free of culture rules; a null text or prefix gives false.
        /// </summary>
        public static bool CustomStartsWith(this string value, string prefix)
        {
            if (value == null || prefix == null || value.Length < prefix.Length)
            {
                return false;
            }
            return string.CompareOrdinal(value, 0, prefix, 0, prefix.Length) == 0;
        }

        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}
