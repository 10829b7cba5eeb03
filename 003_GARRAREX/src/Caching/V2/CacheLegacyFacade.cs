/*
 * Lets code written against the V1 cache interface use a V2 cache. Each V1 call converts its
 * options to V2 form, calls the wrapped V2 cache, and converts the status, header or stats back.
 * Exists and ReadHeader read with mode NONE, while Read uses mode DATA. The status mapping loses
 * detail, because V2 has more codes than the three V1 ones used here.
 */
using System;
using GARRAREX.Caching.V2;
using GARRAREX.Containers;
using GARRAREX.Utils.Hashing;

namespace GARRAREX.Caching.V2
{
    public class CacheLegacyFacade : global::GARRAREX.Caching.V1.ICache
    {
        #region Private Variables

        /// <summary>
        /// Every V1 operation is forwarded to this cache. It is set once in the constructor and is
        /// never null after construction.
        /// </summary>
        private readonly global::GARRAREX.Caching.V2.ICache m_V2Cache;

        #endregion

        #region Constructor

        public CacheLegacyFacade( global::GARRAREX.Caching.V2.ICache cache )
        {
            // A null cache is rejected here, so the other methods can call m_V2Cache without
            // checking it.
            if( cache == null )
            {
                throw new ArgumentNullException( "cache" );
            }

            m_V2Cache = cache;
            m_HashFunction = global::GARRAREX.Caching.V1.ICache.StringHashFunction;
        }

        #endregion

        #region ICache Functions

        public override global::GARRAREX.Caching.V1.CacheStats GetStats()
        {
            // The V2 counters are copied as integers into a new V1 stats object, so the result
            // does not follow later changes.
            return ConvertCacheStats(m_V2Cache.GetStats());
        }

        protected internal override bool Exists( uint lHash, ReadOptions lOptions )
        {
            // Only an OK status counts as existing; NOT_FOUND, a version or tag mismatch, expiry
            // and every other status give false.
            var options = ConvertReadOptions(lOptions).SetMode(global::GARRAREX.Caching.V2.ICache.ReadMode.NONE);
            return m_V2Cache.Read(lHash, options).Status == global::GARRAREX.Caching.V2.ICache.StatusCode.OK;
        }

        protected internal override Pair<StatusCode, byte[]> Read( uint lHash, ReadOptions lOptions )
        {
            // The status passes through ConvertStatusCode, so V2 codes other than OK and NOT_FOUND
            // reach the caller as EXPIRED. The data array is handed on as returned.
            var options = ConvertReadOptions(lOptions).SetMode(global::GARRAREX.Caching.V2.ICache.ReadMode.DATA);
            var result = m_V2Cache.Read(lHash, options);
            return new Pair<StatusCode, byte[]>( ConvertStatusCode(result.Status), result.Data );
        }

        protected internal override Pair<StatusCode, EntryHeader> ReadHeader( uint lHash, ReadOptions lOptions )
        {
            // The header in the V2 result is converted field by field even when the status is not
            // OK.
            var options = ConvertReadOptions(lOptions).SetMode(global::GARRAREX.Caching.V2.ICache.ReadMode.NONE);
            var result = m_V2Cache.Read(lHash, options);
            return new Pair<StatusCode, EntryHeader>( ConvertStatusCode(result.Status), ConvertEntryHeader(result.Header) );
        }

        protected internal override StatusCode Write( uint lHash, WriteOptions lOptions, byte[] lValue )
        {
            return ConvertStatusCode(m_V2Cache.Write(lHash, ConvertWriteOptions(lOptions), lValue));
        }

        protected internal override StatusCode Write( uint lHash, WriteOptions lOptions, byte[] lValue, uint crc32 )
        {
            // The caller's checksum is added on top of the converted version, tag and expiration.
            return ConvertStatusCode(m_V2Cache.Write(lHash, ConvertWriteOptions(lOptions).SetCRC32(crc32), lValue));
        }

        protected internal override StatusCode WriteHeader( uint lHash, WriteOptions lOptions )
        {
            // Header-only writes have no V2 counterpart here, so every call throws.
            throw new NotSupportedException();
        }

        protected internal override StatusCode Invalidate( uint lKey )
        {
            // A V1 invalidate becomes a V2 delete, and a missing key comes back as NOT_FOUND.
            return ConvertStatusCode(m_V2Cache.Delete(lKey));
        }

        protected internal override void _Clear()
        {
            // The status returned by the V2 clear is discarded.
            m_V2Cache.Clear();
        }

        #endregion
        #region Helpers

        private static global::GARRAREX.Caching.V2.ICache.WriteOptions ConvertWriteOptions(WriteOptions writeOptions)
        {
            // The entry keeps the V1 caller's version, tag and expiration (-1 when it set none).
            return global::GARRAREX.Caching.V2.ICache.WriteOptions.Default()
                .SetVersion(writeOptions.Version).SetETag(writeOptions.ETag)
                .SetExpiration(writeOptions.HasExpiration ? writeOptions.Expiration : -1);
        }

        private static global::GARRAREX.Caching.V2.ICache.ReadOptions ConvertReadOptions(ReadOptions readOptions)
        {
            // Expiration use is always copied. Version, tag and CRC are set only when the V1
            // options carry them; otherwise the V2 defaults stay.
            var options = global::GARRAREX.Caching.V2.ICache.ReadOptions.Default()
                .SetUseExpiration(readOptions.UseExpiration);
            if (readOptions.HasVersion)
            {
                options.SetVersion(readOptions.Version);
            }
            if (readOptions.HasETag)
            {
                options.SetETag(readOptions.ETag);
            }
            if (readOptions.HasCRC32)
            {
                options.SetCRC(readOptions.CRC32);
            }
            return options;
        }

        private static EntryHeader ConvertEntryHeader(global::GARRAREX.Caching.V2.ICache.EntryHeader entryHeader)
        {
            // Each of the ten header fields is copied one to one.
            var entry = new EntryHeader
            {
                m_Hash = entryHeader.m_Hash,
                m_Key = entryHeader.m_Key,
                m_Version = entryHeader.m_Version,
                m_Format = entryHeader.m_Format,
                m_TimeStamp = entryHeader.m_TimeStamp,
                m_ETag = entryHeader.m_ETag,
                m_Expiration = entryHeader.m_Expiration,
                m_CRC32 = entryHeader.m_CRC32,
                m_RawSizeInBytes = entryHeader.m_RawSizeInBytes,
                m_CachedSizeInBytes = entryHeader.m_CachedSizeInBytes,
            };
            return entry;
        }

        private static StatusCode ConvertStatusCode(global::GARRAREX.Caching.V2.ICache.StatusCode statusCode)
        {
            StatusCode result;
            // Only OK and NOT_FOUND have direct V1 matches. Every other V2 code, for example
            // INCORRECT_VERSION, CRC_FAILED or IO_EXCEPTION, is reported as EXPIRED.
            switch (statusCode)
            {
                case global::GARRAREX.Caching.V2.ICache.StatusCode.OK:
                    result = StatusCode.OK;
                    break;
                case global::GARRAREX.Caching.V2.ICache.StatusCode.NOT_FOUND:
                    result = StatusCode.NOT_FOUND;
                    break;
                default:
                    result = StatusCode.EXPIRED;
                    break;
            }
            return result;
        }

        private static global::GARRAREX.Caching.V1.CacheStats ConvertCacheStats(global::GARRAREX.Caching.V2.CacheStats stats)
        {
            // Memory usage and the attempt, hit, miss and exception counts are passed as they
            // stand.
            return global::GARRAREX.Caching.V1.CacheStats.Create(stats.MemoryUsageInBytes, stats.AttemptCount, stats.HitCount, stats.MissCount, stats.ExceptionCount);
        }

        #endregion
    }
}
