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
    }
}
