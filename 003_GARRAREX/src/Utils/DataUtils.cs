using System;

namespace GARRAREX.Utils
{
    /// <summary>
    /// Units of data size, 1024 to the step. The callers spell the units several ways; the
    /// spellings of one unit share its value.
    /// </summary>
    public enum DataUnit
    {
        BYTE = 0,
        KILOBYTE = 1,
        MEGABYTE = 2,
        GIGABYTE = 3,

        BYTES = BYTE,
        KILOBYTES = KILOBYTE,
        MEGABYTES = MEGABYTE,
        GIGABYTES = GIGABYTE,
        B = BYTE,
        KB = KILOBYTE,
        MB = MEGABYTE,
        GB = GIGABYTE,
        Byte = BYTE,
        Kilobyte = KILOBYTE,
        Megabyte = MEGABYTE,
        Gigabyte = GIGABYTE,
        Bytes = BYTE,
        Kilobytes = KILOBYTE,
        Megabytes = MEGABYTE,
        Gigabytes = GIGABYTE
    }

    public static class DataUtils
    {
        /// <summary>
        /// 16 KILOBYTES gives 16384.
        /// </summary>
        public static int GetSizeInBytes(int lSize, DataUnit lUnit)
        {
            return checked(lSize * (int)Math.Pow(1024, (int)lUnit));
        }

        public static long GetSizeInBytes(long lSize, DataUnit lUnit)
        {
            return checked(lSize * (long)Math.Pow(1024, (int)lUnit));
        }

        /// <summary>
        /// 1048576 bytes in MEGABYTES gives 1.
        /// </summary>
        public static double GetSizeFromBytes(double lBytes, DataUnit lUnit)
        {
            return lBytes / Math.Pow(1024, (int)lUnit);
        }
    }
}
