/*
 * Hashes a string or byte array to 32 bits: strings become UTF-8 bytes first, then each full
 * 4-byte block is mixed into the running hash, the 0 to 3 leftover bytes are folded in, and the
 * length and a final shift-multiply pass spread every input bit.
 */
using System.Text;

namespace GARRAREX.Utils.Hashing
{
    /// <summary>
    /// 32-bit MurmurHash3 (x86_32) with seed 0; strings are hashed as UTF-8.
    /// </summary>
    public static class Murmur3
    {
        private const uint C1 = 0xcc9e2d51;
        private const uint C2 = 0x1b873593;

        public static uint Hash(string lData, uint lSeed = 0)
        {
            // A null string hashes as empty; with seed 0 an empty input skips block and tail, and
            // every finalizer step keeps 0, so the result is 0.
            return Hash(Encoding.UTF8.GetBytes(lData ?? string.Empty), lSeed);
        }

        public static uint Hash(byte[] lData, uint lSeed = 0)
        {
            uint lHash = lSeed;
            int lLength = lData.Length;
            int lBlocks = lLength / 4;

            for (int i = 0; i < lBlocks; ++i)
            {
                // Bytes are read little-endian, so 01 02 03 04 give 0x04030201 on any platform.
                uint k = (uint)(lData[i * 4] | lData[i * 4 + 1] << 8 | lData[i * 4 + 2] << 16 | lData[i * 4 + 3] << 24);
                k *= C1;
                k = Rotl(k, 15);
                k *= C2;
                lHash ^= k;
                lHash = Rotl(lHash, 13);
                lHash = lHash * 5 + 0xe6546b64;
            }

            uint lTail = 0;
            int lTailStart = lBlocks * 4;
            switch (lLength & 3)
            {
                case 3:
                    lTail ^= (uint)lData[lTailStart + 2] << 16;
                    // The cases fall through, so a 3-byte tail gathers all three bytes before the
                    // single mix.
                    goto case 2;
                case 2:
                    lTail ^= (uint)lData[lTailStart + 1] << 8;
                    goto case 1;
                case 1:
                    lTail ^= lData[lTailStart];
                    lTail *= C1;
                    lTail = Rotl(lTail, 15);
                    lTail *= C2;
                    lHash ^= lTail;
                    break;
            }

            lHash ^= (uint)lLength;
            lHash ^= lHash >> 16;
            lHash *= 0x85ebca6b;
            lHash ^= lHash >> 13;
            lHash *= 0xc2b2ae35;
            lHash ^= lHash >> 16;
            return lHash;
        }

        private static uint Rotl(uint x, int r)
        {
            return (x << r) | (x >> (32 - r));
        }
    }
}
