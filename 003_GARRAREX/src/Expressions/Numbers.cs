/*
 * Implements the value rules for expressions. Every arithmetic operator except Pow goes through
 * Arithmetic, which picks long or double math from the operand types. AreEqual and Compare go
 * through TryNumber, so numeric text can be matched against numbers.
 */
using System;
using System.Globalization;

namespace GARRAREX.Expressions
{
    /// <summary>
    /// Arithmetic and comparison over the values an expression meets: whole numbers stay long
    /// while both sides are whole, otherwise they become double. + joins text when either side is
    /// text. A null operand gives null.
    /// </summary>
    public static class Numbers
    {
        public static bool IsNumber(object value)
        {
            // Type.GetTypeCode(null) gives TypeCode.Empty, so null counts as no number; bool, char
            // and string are not numbers either.
            switch (Type.GetTypeCode(value?.GetType()))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        private static bool IsWhole(object value)
        {
            // Decimal counts as real and is computed as double, so it can lose precision.
            return IsNumber(value) && !(value is float || value is double || value is decimal);
        }

        private static double ToDouble(object value)
        {
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        private static object Arithmetic(object a, object b, Func<long, long, long> whole, Func<double, double, double> real)
        {
            if (a == null || b == null)
                return null;
            // 7 and 2 give the long 3, while 7 and 2.0 give the double 3.5. A ulong above
            // long.MaxValue makes Convert.ToInt64 throw OverflowException.
            if (IsWhole(a) && IsWhole(b))
                return whole(Convert.ToInt64(a), Convert.ToInt64(b));
            return real(ToDouble(a), ToDouble(b));
        }

        public static object Negate(object a)
        {
            if (a == null)
                return null;
            if (IsWhole(a))
                return -Convert.ToInt64(a);
            return -ToDouble(a);
        }

        public static object Add(object a, object b)
        {
            // Text joining is tested before the null check, and Convert.ToString makes null empty:
            // "a" + null gives "a" and "a" + 1 gives "a1".
            if (a is string || b is string)
                return Convert.ToString(a, CultureInfo.InvariantCulture) + Convert.ToString(b, CultureInfo.InvariantCulture);
            return Arithmetic(a, b, (x, y) => x + y, (x, y) => x + y);
        }

        public static object Subtract(object a, object b)
        {
            return Arithmetic(a, b, (x, y) => x - y, (x, y) => x - y);
        }

        public static object Multiply(object a, object b)
        {
            return Arithmetic(a, b, (x, y) => x * y, (x, y) => x * y);
        }

        /// <summary>
        /// Whole numbers divide as whole numbers: 7 / 2 gives 3.
        /// </summary>
        public static object Divide(object a, object b)
        {
            // Whole division by zero throws DivideByZeroException, while the real path gives
            // Infinity or NaN.
            return Arithmetic(a, b, (x, y) => x / y, (x, y) => x / y);
        }

        public static object Modulo(object a, object b)
        {
            // The sign follows the dividend: -7 % 3 gives -1.
            return Arithmetic(a, b, (x, y) => x % y, (x, y) => x % y);
        }

        public static object Pow(object a, object b)
        {
            if (a == null || b == null)
                return null;
            // Always returns a double, even for whole operands: 2 ^ 3 gives 8.0.
            return Math.Pow(ToDouble(a), ToDouble(b));
        }

        /// <summary>
        /// Numbers compare by value (1 equals 1.0), booleans and text by content; text that reads
        /// as a number equals that number.
        /// </summary>
        public static bool AreEqual(object a, object b)
        {
            if (a == null || b == null)
                return a == null && b == null;
            // At least one side must be a real number, so text "1" and "1.0" fall through to the
            // text comparison and differ, while 1 and "1.0" are equal.
            if (TryNumber(a, out double x) && TryNumber(b, out double y) && (IsNumber(a) || IsNumber(b)))
                return x == y;
            // Both sides become booleans, so true equals "true", but text such as "yes" makes
            // Convert.ToBoolean throw FormatException.
            if (a is bool || b is bool)
                return Convert.ToBoolean(a, CultureInfo.InvariantCulture) == Convert.ToBoolean(b, CultureInfo.InvariantCulture);
            return string.Equals(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.Ordinal);
        }

        /// <summary>
        /// Orders numbers by value and anything else as text; null sorts first.
        /// </summary>
        public static int Compare(object a, object b)
        {
            if (a == null || b == null)
                return a == null ? (b == null ? 0 : -1) : 1;
            // Unlike AreEqual, two numeric strings compare as numbers here, so "10" is greater
            // than "9" even though it is smaller by ordinal text order.
            if (TryNumber(a, out double x) && TryNumber(b, out double y))
                return x.CompareTo(y);
            return string.CompareOrdinal(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture));
        }

        private static bool TryNumber(object value, out double number)
        {
            if (IsNumber(value))
            {
                number = ToDouble(value);
                return true;
            }
            // Non-text values become null here, and TryParse fails on null, so booleans and other
            // objects are not numbers.
            return double.TryParse(value as string, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }
    }
}
