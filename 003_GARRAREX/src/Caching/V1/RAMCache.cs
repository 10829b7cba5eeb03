/*
 * Keeps cache entries in memory in a dictionary keyed by hash, with a list that orders the hashes
 * from least to most recently touched. Writes add the entry and its size, then drop entries older
 * than the max age and evict the least recently touched ones until memory use fits the capacity.
 * Reads check max age, version, ETag, CRC and expiration in turn, and a hit refreshes the entry's
 * timestamp and its place in the list. The dictionary, the list and `MemoryUsageInBytes` must
 * change together, which `Invalidate` and `_Clear` do.
 */
using System.Collections.Generic;
using GARRAREX.Containers;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.Caching.V1
{
    /// <summary>
    /// Holds data in process memory, with optional byte capacity and maximum entry age taken from
    /// `CacheOptions`.
    /// </summary>
    public sealed class RAMCache : ICache
    {
        private CacheStats m_CacheStats;
        /// <summary>
        /// Hashes ordered oldest-touched first; index 0 is the next to be evicted. It must hold
        /// exactly the dictionary's keys.
        /// </summary>
        private readonly List<uint> m_CacheLRUList;
        private readonly CacheOptions m_Options;

        /// <summary>
        /// A struct, but `m_Header` is a reference, so header changes made through a copied Entry
        /// still reach the stored one.
        /// </summary>
        private struct Entry
        {
            public EntryHeader m_Header;
            public byte[] m_Data;
        }

        private readonly Dictionary<uint, Entry> m_EntryCollection;

        public RAMCache() : this(new CacheOptions())
        {
        }

        public RAMCache(CacheOptions lOptions)
        {
            m_EntryCollection = new Dictionary<uint, Entry>();
            m_CacheLRUList = new List<uint>();
            // A null options argument falls back to default options.
            m_Options = (lOptions == null) ? new CacheOptions() : lOptions;
            m_CacheStats = new CacheStats();
            m_HashFunction = ICache.StringHashFunction;
        }

        public override CacheStats GetStats()
        {
            return m_CacheStats;
        }

        /// <summary>
        /// Applies the version, ETag, CRC and expiration rules like `Read`, but skips the max-age
        /// check, leaves the statistics alone and does not refresh the LRU order.
        /// </summary>
        protected internal override bool Exists(uint lHash, ReadOptions lOptions)
        {
            var lEntryExists = false;

            Entry lMemoryEntry;
            if (m_EntryCollection.TryGetValue(lHash, out lMemoryEntry))
            {
                lEntryExists = true;

                if (lOptions.HasVersion)
                {
                    if ((lOptions.Version != lMemoryEntry.m_Header.m_Version) || (lOptions.Version == -1))
                    {
                        lEntryExists = false;
                    }
                }

                if (lOptions.HasETag && (string.CompareOrdinal(lMemoryEntry.m_Header.m_ETag, lOptions.ETag) != 0))
                {
                    lEntryExists = false;
                }

                if (lOptions.HasCRC32 && (lOptions.CRC32 != lMemoryEntry.m_Header.m_CRC32))
                {
                    lEntryExists = false;
                }

                // Handle expiration
                if (lOptions.UseExpiration && (lMemoryEntry.m_Header.m_Expiration > -1) &&
                    (lMemoryEntry.m_Header.m_Expiration < UnixTime.Now()))
                {
                    // An expiration of -1 means none. Otherwise the entry is stale once its
                    // expiration is below the current Unix time; for example, expiration 500 at
                    // time 501 fails.
                    lEntryExists = false;
                }
            }

            return lEntryExists;
        }

        /// <summary>
        /// Every call counts one attempt and then exactly one hit or one miss, whichever path
        /// returns.
        /// </summary>
        protected internal override Pair<StatusCode, byte[]> Read(uint lHash, ReadOptions lOptions)
        {
            var lResultContainer = new Pair<StatusCode, byte[]>()
            {
                Item1 = StatusCode.NOT_FOUND,
                Item2 = null
            };

            m_CacheStats.IncrementAttemptCount();

            Entry lMemoryEntry;
            if (m_EntryCollection.TryGetValue(lHash, out lMemoryEntry))
            {
                // The timestamp is refreshed on each touch, so age runs from the last read or
                // write. With a max age of 60 and a timestamp of 1000, a read at 1060 gives 60 >=
                // 60 and evicts the entry.
                if (m_Options.m_MaxAgeInSeconds > 0 && ((UnixTime.Now() - lMemoryEntry.m_Header.m_TimeStamp) >= m_Options.m_MaxAgeInSeconds))
                {
                    Invalidate(lMemoryEntry.m_Header.m_Hash);
                    
                    m_CacheStats.IncrementMissCount();
                    
                    lResultContainer.Item1 = StatusCode.NOT_FOUND;

                    return lResultContainer;
                }
                
                if (lOptions.HasVersion)
                {
                    if ((lOptions.Version != lMemoryEntry.m_Header.m_Version) || (lOptions.Version == -1))
                    {
                        m_CacheStats.IncrementMissCount();

                        lResultContainer.Item1 = StatusCode.INCORRECT_VERSION;

                        return lResultContainer;
                    }
                }

                // An ETag mismatch is reported as a version mismatch.
                if (lOptions.HasETag && (string.CompareOrdinal(lMemoryEntry.m_Header.m_ETag, lOptions.ETag) != 0))
                {
                    m_CacheStats.IncrementMissCount();
                    
                    lResultContainer.Item1 = StatusCode.INCORRECT_VERSION;

                    return lResultContainer;
                }

                if (lOptions.HasCRC32 && (lOptions.CRC32 != lMemoryEntry.m_Header.m_CRC32))
                {
                    m_CacheStats.IncrementMissCount();
                    
                    lResultContainer.Item1 = StatusCode.CRC_FAILED;

                    return lResultContainer;
                }

                // Handle expiration
                if (lOptions.UseExpiration && (lMemoryEntry.m_Header.m_Expiration > -1) && (lMemoryEntry.m_Header.m_Expiration < UnixTime.Now()))
                {
                    // The checks stop at the first failure, in the order max age, version, ETag,
                    // CRC, then expiration.
                    m_CacheStats.IncrementMissCount();

                    lResultContainer.Item1 = StatusCode.EXPIRED;

                    return lResultContainer;
                }

                m_CacheStats.IncrementHitCount();

                // Last Recently Used update
                TouchedCacheEntry(ref lMemoryEntry);

                // Success
                lResultContainer.Item1 = StatusCode.OK;
                // Returns the stored array itself, so changes the caller makes to it also change
                // the cached data.
                lResultContainer.Item2 = lMemoryEntry.m_Data;

                return lResultContainer;
            }

            // Entry not found
            m_CacheStats.IncrementMissCount();
            lResultContainer.Item1 = StatusCode.NOT_FOUND;

            return lResultContainer;
        }

        protected internal override Pair<StatusCode, EntryHeader> ReadHeader(uint lHash, ReadOptions lOptions)
        {
            var lResultContainer = new Pair<StatusCode, EntryHeader>() {Item1 = StatusCode.NOT_FOUND, Item2 = null};
            try
            {
                Entry lMemoryEntry;
                if (m_EntryCollection.TryGetValue(lHash, out lMemoryEntry))
                {
                    // Like `Read`, but it counts only a max-age miss and leaves the LRU order and
                    // timestamp unchanged.
                    if (m_Options.m_MaxAgeInSeconds > 0 && ((UnixTime.Now() - lMemoryEntry.m_Header.m_TimeStamp) >= m_Options.m_MaxAgeInSeconds))
                    {
                        Invalidate(lMemoryEntry.m_Header.m_Hash);
                        m_CacheStats.IncrementMissCount();
                        lResultContainer.Item1 = StatusCode.NOT_FOUND;
                        return lResultContainer;
                    }

                    if (lOptions.HasVersion && lMemoryEntry.m_Header.m_Version != lOptions.Version)
                    {
                        lResultContainer.Item1 = StatusCode.INCORRECT_VERSION;
                    }
                    else if (lOptions.HasETag && string.CompareOrdinal(lMemoryEntry.m_Header.m_ETag, lOptions.ETag) != 0)
                    {
                        lResultContainer.Item1 = StatusCode.INCORRECT_VERSION;
                    }
                    else if (lOptions.UseExpiration && (lMemoryEntry.m_Header.m_Expiration > -1) &&
                             (lMemoryEntry.m_Header.m_Expiration < UnixTime.Now()))
                    {
                        lResultContainer.Item1 = StatusCode.EXPIRED;
                    }
                    else
                    {
                        lResultContainer.Item1 = StatusCode.OK;
                        // A copy is returned so callers cannot change the stored header.
                        lResultContainer.Item2 = EntryHeader.CreateCopy(lMemoryEntry.m_Header);
                    }

                    return lResultContainer;
                }
            }
            catch (System.Exception e)
            {
                // Failures are logged, and the caller gets `NOT_FOUND` with a null header.
                LogService.LogError(e.Message + " : " + e.StackTrace);
            }

            return lResultContainer;
        }

        /// <summary>
        /// `Dictionary.Add` throws on a duplicate key, so any old entry is invalidated first. That
        /// also subtracts its size before the new size is added.
        /// </summary>
        protected internal override StatusCode Write(uint lHash, WriteOptions lOptions, byte[] lData, uint crc32)
        {
            // Invalidate first in case this was an overwrite
            Invalidate(lHash);

            var lEntry = new Entry
            {
                m_Header = new EntryHeader()
                {
                    m_Hash = lHash,
                    m_Version = lOptions.Version,
                    m_CRC32 = crc32,
                    m_RawSizeInBytes = lData.Length,
                    m_ETag = lOptions.ETag,
                    m_Expiration = lOptions.HasExpiration? lOptions.Expiration : -1
                },
                
                m_Data = lData
            };
            
            // Counts the raw byte length of the data; this is the figure that `ReduceToCapcity`
            // compares against capacity.
            m_CacheStats.MemoryUsageInBytes += lEntry.m_Header.m_RawSizeInBytes;

            // Puts the hash at the most recent end of the list and stamps the header before the
            // entry goes into the dictionary.
            TouchedCacheEntry(ref lEntry);
            m_EntryCollection.Add(lHash, lEntry);

            // Expired entries are dropped before the capacity check, so they are not counted when
            // choosing how much to evict. A new entry larger than the capacity evicts every entry,
            // itself included.
            RemoveExpired();
            ReduceToCapcity();

            return StatusCode.OK;
        }

        protected internal override StatusCode Write(uint lHash, WriteOptions lOptions, byte[] lData)
        {
            return Write(lHash, lOptions, lData, HDDCache.ComputeCRC32(lData));
        }


        protected internal override StatusCode WriteHeader(uint lHash, WriteOptions lOptions)
        {
            var lWriteStatus = StatusCode.NOT_FOUND;

            Entry lEntry;
            if (m_EntryCollection.TryGetValue(lHash, out lEntry))
            {
                // A null or blank ETag keeps the stored one, while the version is always
                // overwritten.
                if (!lOptions.ETag.IsNullOrWhiteSpace())
                {
                    lEntry.m_Header.m_ETag = lOptions.ETag;
                }
                
                lEntry.m_Header.m_Version = lOptions.Version;
                if (lOptions.HasExpiration)
                {
                    lEntry.m_Header.m_Expiration = lOptions.Expiration;
                }
                
                // Because the header is a shared reference, these updates reach the stored entry
                // without writing back to the dictionary.
                TouchedCacheEntry(ref lEntry);
                lWriteStatus = StatusCode.OK;
            }

            return lWriteStatus;
        }

        protected internal override StatusCode Invalidate(uint lHash)
        {
            var lInvalidateStatus = StatusCode.NOT_FOUND;

            Entry lEntry;
            if (m_EntryCollection.TryGetValue(lHash, out lEntry))
            {
                m_EntryCollection.Remove(lHash);

                // A failed list removal means the two collections had drifted apart; it is logged,
                // and the removal still counts as `OK`.
                if (!m_CacheLRUList.Remove(lHash))
                {
                    LogService.LogError("Invalidate issue, LRUList remove failed");
                }

                // Statistics
                m_CacheStats.MemoryUsageInBytes -= lEntry.m_Header.m_RawSizeInBytes;

                lInvalidateStatus = StatusCode.OK;
            }

            return lInvalidateStatus;
        }

        /// <summary>
        /// Clears the entries, the LRU list and the memory count, but the attempt, hit and miss
        /// counts are kept.
        /// </summary>
        protected internal override void _Clear()
        {
            m_EntryCollection.Clear();
            m_CacheLRUList.Clear();
            m_CacheStats.MemoryUsageInBytes = 0;
        }

        /// <summary>
        /// Moves the hash to the most recent end of the list, which costs a linear search, and
        /// resets the age clock used by the max-age checks.
        /// </summary>
        private void TouchedCacheEntry(ref Entry lEntry)
        {
            m_CacheLRUList.Remove(lEntry.m_Header.m_Hash);
            m_CacheLRUList.Add(lEntry.m_Header.m_Hash);

            lEntry.m_Header.m_TimeStamp = UnixTime.Now();
        }

        private void ReduceToCapcity()
        {
            // A capacity of 0 or less means no limit. With a capacity of 100 and entries of 60
            // then 50 bytes, usage is 110, so the older 60-byte entry is evicted and 50 remains.
            while ((m_Options.m_CapcityInBytes > 0) && (m_CacheLRUList.Count > 0) &&
                   m_CacheStats.MemoryUsageInBytes > m_Options.m_CapcityInBytes)
            {
                var lOldestEntry = m_CacheLRUList[0];

                if (Invalidate(lOldestEntry) != StatusCode.OK)
                {
                    LogService.LogError("Reduce to Capacity is trying to invalidate a entry that doesn't exist");
                }
            }
        }

        /// <summary>
        /// Walks from the oldest end of the list and stops at the first entry still within the max
        /// age. Since the list is in touch order, no later entry can be older.
        /// </summary>
        private void RemoveExpired()
        {
            if (m_Options.m_MaxAgeInSeconds > 0 && m_CacheLRUList.Count > 0)
            {
                var lTimeStamp = UnixTime.Now();
                for (var i = m_CacheLRUList.Count - 1; i >= 0; i--)
                {
                    // Always index 0, because each `Invalidate` removes the head and moves the
                    // next oldest entry into its place; the loop only limits the number of passes
                    // to the list's length.
                    var lOldestEntry = m_CacheLRUList[0];

                    var lEntry = m_EntryCollection[lOldestEntry];

                    if ((lTimeStamp - lEntry.m_Header.m_TimeStamp) >= m_Options.m_MaxAgeInSeconds)
                    {
                        Invalidate(lEntry.m_Header.m_Hash);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
    }
}
