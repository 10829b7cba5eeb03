using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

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

        /// <summary>Logs the text as an error.</summary>
        public static void LogError(this string message)
        {
            LogService.LogError(message);
        }

        /// <summary>Parses a decimal integer; an empty or malformed text gives the default.</summary>
        public static int ToInt32(this string value, int defaultValue = 0)
        {
            int result;
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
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

        /// <summary>
        /// An ordinal suffix test, free of culture rules; a null text or suffix gives false.
        /// </summary>
        public static bool CustomEndsWith(this string value, string suffix)
        {
            if (value == null || suffix == null || value.Length < suffix.Length)
            {
                return false;
            }
            return string.CompareOrdinal(value, value.Length - suffix.Length, suffix, 0, suffix.Length) == 0;
        }

        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        public static bool IsNotNullOrWhiteSpace(this string value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>True for a null collection or one with no elements.</summary>
        public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
        {
            return collection == null || collection.Count == 0;
        }

        public static bool IsNotNullOrEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// string.Format with the text as the format, in the invariant culture.
        /// </summary>
        public static string F(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>
        /// Cuts the text into pieces of at most lChunkSize characters, in order; a null or empty
        /// text gives an empty list.
        /// </summary>
        public static List<string> SplitIntoChunks(this string value, int lChunkSize = 1000)
        {
            var lChunks = new List<string>();
            if (string.IsNullOrEmpty(value) || lChunkSize <= 0)
            {
                return lChunks;
            }
            for (int i = 0; i < value.Length; i += lChunkSize)
            {
                lChunks.Add(value.Substring(i, Math.Min(lChunkSize, value.Length - i)));
            }
            return lChunks;
        }

        /// <summary>
        /// Reads a hex colour ("#RRGGBB", "RRGGBBAA", "RGB"); on failure lColor is left as it was.
        /// </summary>
        public static bool TryParseHexString(this string value, ref Color lColor)
        {
            if (!ColorExtension.TryParseHex(value, out Color lRead))
            {
                return false;
            }
            lColor = lRead;
            return true;
        }
    }
}
