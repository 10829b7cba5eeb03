/*
 * Settings for a cache such as HDDCache: capacity and age limits, where values at or below zero
 * disable the limit, plus compression, CRC and write-permission flags.
 */
namespace GARRAREX.Caching.V2
{
    public class CacheOptions
    {
        public bool     m_Compressed          = false;
        public long     m_CapcityInBytes      = -1;
        public long     m_MaxAgeInSeconds     = -1; // -1 for infinite.
        public bool     m_ValidateCompression = true;
        public bool     m_WritePermission     = true;
        public bool     m_CRC                 = true; 
    }
}
