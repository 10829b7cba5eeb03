/*
 * Computes a CRC-32 over a byte array or a slice of it; a 256-entry table built once on first use
 * lets each byte cost one lookup, one xor and one shift.
 */
namespace GARRAREX.Utils.Hashing
{
    /// <summary>
    /// The standard CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320), as zip and PNG use:
    /// "123456789" gives 0xCBF43926.
    /// </summary>
    public static class Crc32
    {
        private static readonly uint[] s_Table = CreateTable();

        private static uint[] CreateTable()
        {
            var lTable = new uint[256];
            for (uint i = 0; i < 256; ++i)
            {
                uint lEntry = i;
                for (int j = 0; j < 8; ++j)
                {
                    // Each byte value goes through eight shift steps, and the polynomial is folded
                    // in whenever the dropped bit was 1; entry 1 comes out as 0x77073096.
                    lEntry = (lEntry & 1) != 0 ? (lEntry >> 1) ^ 0xEDB88320u : lEntry >> 1;
                }
                lTable[i] = lEntry;
            }
            return lTable;
        }

        public static uint Compute(byte[] lData)
        {
            // A null array gives 0, the same as empty input, because the final inversion clears
            // the untouched all-ones register.
            return lData == null ? 0u : Compute(lData, 0, lData.Length);
        }

        public static uint Compute(byte[] lData, int lOffset, int lCount)
        {
            uint lCrc = 0xFFFFFFFFu;
            for (int i = lOffset; i < lOffset + lCount; ++i)
            {
                lCrc = s_Table[(lCrc ^ lData[i]) & 0xFF] ^ (lCrc >> 8);
            }
            return ~lCrc;
        }
    }
}
