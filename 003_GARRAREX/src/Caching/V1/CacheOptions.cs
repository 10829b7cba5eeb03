/*
 * Per-cache settings. RAMCache treats a capacity or max age of zero or less, like the -1 defaults,
 * as unlimited.
 */
namespace GARRAREX.Caching.V1
{
    public class CacheOptions
    {
        public long m_CapcityInBytes = -1;
        public long m_MaxAgeInSeconds = -1;
        public bool m_ValidateCompression = true;
        public bool m_WritePermission = true;
        public bool m_Compressed = false;
        public bool m_CRC = true;
    } 
}
