/*
 * Keeps cache entries in memory, keyed by hash, beside a list of hashes ordered from least to most
 * recently used. Every public operation runs under one ReaderWriterLockSlim write lock, reads
 * included, because a hit moves the entry in the list and rewrites its timestamp. Write replaces
 * any old entry, drops entries past the maximum age, then evicts from the least recently used end
 * until memory use fits the capacity. Delete serves all these paths and takes the lock only when
 * its caller does not already hold it.
 */
using GARRAREX.Caching.V1;
using GARRAREX.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace GARRAREX.Caching.V2
{
    public sealed class RAMCache : ICache
    {
        /// <summary>
        /// A struct, so a changed Entry must be stored back into the dictionary to take effect.
        /// </summary>
        private struct Entry
        {
            public ICache.EntryHeader Header;
            public byte[] Data;
        }

        #region Constants
        private const int INITIAL_ENTRY_COUNT_CAPACITY = 64;
        #endregion

        #region Variables
        private readonly ReaderWriterLockSlim m_Lock;         /// Required to optimize reading. Provides a performance boost while reading 
        private readonly Dictionary<uint, Entry> m_EntryCollection;
        /// <summary>
        /// Index 0 is the least recently used hash and the end the most recent. It holds the same
        /// hashes as the dictionary, and Delete logs an error when they differ.
        /// </summary>
        private readonly List<uint> m_EntryLRUList;     ///Least Recently Used lookup, used to clean the cache based on optimum memory usage            
        private readonly CacheOptions m_CacheOptions;
        private readonly CacheStats m_CacheStats;
        #endregion

        #region Construction
        public RAMCache() : this(new CacheOptions())
        {
            
        }

        public RAMCache(CacheOptions lOptions)
        {
            m_Lock = new ReaderWriterLockSlim();
            m_EntryCollection = new Dictionary<uint, Entry>(INITIAL_ENTRY_COUNT_CAPACITY);
            m_EntryLRUList = new List<uint>(INITIAL_ENTRY_COUNT_CAPACITY);
            // A null options argument falls back to defaults, which set no capacity or age limit.
            m_CacheOptions = lOptions ?? new CacheOptions();
            m_CacheStats = new CacheStats();
        }
        #endregion
        /// <summary>
        /// Returns the live stats object, not a snapshot.
        /// </summary>
        public CacheStats GetStats()
        {
            return m_CacheStats;
        }

        public ICache.ReadResult Read(uint hash, in ICache.ReadOptions options)
        {
            ICache.ReadResult readResult = new ICache.ReadResult() { Status = ICache.StatusCode.NOT_FOUND, Source = ICache.Source.RAM_CACHE };
            // Takes a write lock even for reads because a hit changes the LRU list and the stored
            // header.
            m_Lock.EnterWriteLock();
            try
            {
                m_CacheStats.IncrementAttemptCount();

                // Once an entry is found, the checks run in this order: max age, version, ETag,
                // CRC, expiry. The first one that fails sets the status, and only passing all of
                // them counts as a hit.
                if (m_EntryCollection.TryGetValue(hash, out Entry entry))
                {
                    //Check expiration
                    if (m_CacheOptions.m_MaxAgeInSeconds > 0 && UnixTime.Now() - entry.Header.m_TimeStamp >= m_CacheOptions.m_MaxAgeInSeconds)
                    {
                        // Age counts from the last touch, because every hit and write resets
                        // m_TimeStamp. With a max age of 60, an entry whose timestamp is 60 behind
                        // Now() is deleted here. Delete sees the write lock already held and does
                        // not take it again.
                        Delete(entry.Header.m_Hash);
                        m_CacheStats.IncrementMissCount();
                        readResult.Status = ICache.StatusCode.NOT_FOUND;
                    }
                    else if (options.HasVersion
                        && ((options.Version != entry.Header.m_Version) || (-1 == options.Version)))
                    {
                        m_CacheStats.IncrementMissCount();
                        readResult.Status = ICache.StatusCode.INCORRECT_VERSION;
                    }
                    else if (options.HasETag == true
                        && 0 != string.CompareOrdinal(entry.Header.m_ETag, options.ETag))
                    {
                        m_CacheStats.IncrementMissCount();
                        // ETags are compared ordinally, so a stored null against a requested ETag
                        // is a mismatch. Both version and ETag mismatches report
                        // INCORRECT_VERSION.
                        readResult.Status = ICache.StatusCode.INCORRECT_VERSION;
                    }
                    else if (options.HasCRC32 == true
                        && options.CRC32 != entry.Header.m_CRC32)
                    {
                        m_CacheStats.IncrementMissCount();
                        readResult.Status = ICache.StatusCode.CRC_FAILED;
                    }
                    else if (options.UseExpiration == true
                        && entry.Header.m_Expiration > -1
                        && entry.Header.m_Expiration < UnixTime.Now())
                    {
                        // Uses the entry's own absolute m_Expiration, separate from the cache-wide
                        // max age; -1 never expires.
                        m_CacheStats.IncrementMissCount();
                        readResult.Status = ICache.StatusCode.EXPIRED;
                    }
                    else //All checks past, we have a data entry
                    {
                        m_CacheStats.IncrementHitCount();
                        // Touching updates the local copy of the struct, so the next line stores
                        // it back; without that the new timestamp and LRU position would disagree.
                        TouchedCacheEntry(ref entry.Header);
                        m_EntryCollection[hash] = entry;
                        readResult.Status = ICache.StatusCode.OK;
                        readResult.Header = entry.Header;
                        if ((options.Mode & ICache.ReadMode.FILEPATH) > 0)
                        {
                            // Memory entries have no file, so a FILEPATH request turns the hit
                            // into NO_PERSISTENT_FILEPATH. Data is still returned when DATA is
                            // also set, as with ALL.
                            readResult.Status = ICache.StatusCode.NO_PERSISTENT_FILEPATH;
                        }
                        if ((options.Mode & ICache.ReadMode.DATA) > 0)
                        {
                            readResult.Data = entry.Data;
                        }
                    }
                }
                else
                {
                    m_CacheStats.IncrementMissCount();
                    readResult.Status = ICache.StatusCode.NOT_FOUND;
                }
            }
            finally
            {
                m_Lock.ExitWriteLock();
            }

            return readResult;
        }

        public ICache.StatusCode Write(uint hash, in ICache.WriteOptions options, in byte[] data = null)
        {
            ICache.StatusCode statusCode = ICache.StatusCode.OK;
            m_Lock.EnterWriteLock();
            try
            {
                var byteData = data;
                // A header-only write keeps the stored bytes. With no existing entry it falls back
                // to the data argument, which may be null.
                if ((options.WriteMode & ICache.WriteMode.DATA) == 0 && m_EntryCollection.TryGetValue(hash, out var oldEntry))
                {
                    byteData = oldEntry.Data;
                }
                //Deleting previous entry. When adding the new entry, we don't want the old data to hang around and use ram.
                //This will allow the app to easily be map over time with memleaks.
                Delete(hash);
                // The timestamp comes from the touch below; m_CachedSizeInBytes and m_Format stay
                // 0.
                var newEntry = new Entry()
                {
                    Header = new ICache.EntryHeader()
                    {
                        m_Hash = hash,
                        m_Version = options.Version,
                        m_CRC32 = options.CRC32,
                        m_RawSizeInBytes = byteData != null ? byteData.Length : 0,
                        m_ETag = options.ETag,
                        m_Expiration = options.HasExpiration ? options.Expiration : -1,
                    },
                    Data = byteData,
                };
                // Memory use counts raw data length; the Delete above has already subtracted the
                // old entry's size.
                m_CacheStats.MemoryUsageInBytes += newEntry.Header.m_RawSizeInBytes;
                TouchedCacheEntry(ref newEntry.Header);
                m_EntryCollection.Add(hash, newEntry);
                // The new entry was just touched, so it survives the age pass. It can still be
                // evicted for capacity: if its data alone exceeds the capacity, Write returns OK
                // yet keeps nothing.
                RemoveExpired();
                ReduceToCapcity();

                return statusCode;
            }
            finally
            {
                m_Lock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Takes the write lock only when the calling thread does not already hold it, because Write
        /// calls it while holding the write lock, and a ReaderWriterLockSlim with default settings
        /// refuses recursive entry. A missing hash also returns OK.
        /// </summary>
        public ICache.StatusCode Delete(uint hash)
        {
            if (!m_Lock.IsWriteLockHeld)
            {
                m_Lock.EnterWriteLock();
                try
                {
                    return Delete(hash);
                }
                finally
                {
                    m_Lock.ExitWriteLock();
                }
            }
            ICache.StatusCode statusCode = ICache.StatusCode.OK;
            // A hash that is not present changes nothing and still returns OK.
            if (m_EntryCollection.TryGetValue(hash, out Entry entry))
            {
                m_EntryCollection.Remove(hash);
                if (m_EntryLRUList.Remove(hash) == false)
                {
                    LogService.LogError("Invalidate issue, LRUList remove failed");
                }
                m_CacheStats.MemoryUsageInBytes -= entry.Header.m_RawSizeInBytes;
                statusCode = ICache.StatusCode.OK;
            }
            return statusCode;
        }

        public ICache.StatusCode Clear()
        {
            m_Lock.EnterWriteLock();
            try
            {
                // The stats counters are kept; only memory use is reset.
                m_EntryCollection.Clear();
                m_EntryLRUList.Clear();
                m_CacheStats.MemoryUsageInBytes = 0;
                return ICache.StatusCode.OK;
            }
            finally
            {
                m_Lock.ExitWriteLock();
            }
        }

        #region Cache Policy
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void TouchedCacheEntry(ref ICache.EntryHeader entryHeader)
        {
            //Remove the entry and re-add to the end of the pack
            m_EntryLRUList.Remove(entryHeader.m_Hash);
            m_EntryLRUList.Add(entryHeader.m_Hash);
            //Touch the entry
            entryHeader.m_TimeStamp = UnixTime.Now();
        }

        private void ReduceToCapcity()
        {
            //Remove all records based on LRU policy (least recently used, aka first entries in list)
            if (m_CacheOptions.m_CapcityInBytes > 0 && m_EntryLRUList.Count > 0)
            {
                // Deletes from index 0, the least recently used, until usage fits. For example,
                // capacity 100 with A (60) written before B (50) evicts A, leaving 50.
                while (m_CacheStats.MemoryUsageInBytes > m_CacheOptions.m_CapcityInBytes)
                {
                    var entryKey = m_EntryLRUList[0];
                    //Remove the entry
                    if (Delete(entryKey) != ICache.StatusCode.OK)
                    {
                        LogService.LogError("Reduce to Capacity is trying to invalidate a entry that doesn't exist");
                    }
                }
            }
        }

        private void RemoveExpired()
        {
            // A max age of zero or less means entries never age out.
            if (m_CacheOptions.m_MaxAgeInSeconds <= 0 || m_EntryLRUList.Count <= 0)
            {
                return;
            }
            var now = UnixTime.Now();
            // Iterates backwards so deleting the entry at i leaves the indices still to visit
            // unchanged.
            for (int i = m_EntryLRUList.Count - 1; i >= 0; i--)
            {
                var entry = m_EntryCollection[m_EntryLRUList[i]];
                if (now - entry.Header.m_TimeStamp < m_CacheOptions.m_MaxAgeInSeconds)
                {
                    continue;
                }
                Delete(entry.Header.m_Hash);
            }
        }
        #endregion

        /// <summary>
        /// Explicit interface members forward to the public methods.
        /// </summary>
        ICache.ReadResult ICache.Read(uint hash, in ICache.ReadOptions options)
        {
            return Read(hash, in options);
        }

        ICache.StatusCode ICache.Write(uint hash, in ICache.WriteOptions options, in byte[] data)
        {
            return Write(hash, in options, in data);
        }
    }
}
