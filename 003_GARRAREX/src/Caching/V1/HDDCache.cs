/*
 * Stores byte arrays on disk under a per-bucket directory, one file per entry named by the entry's
 * hash in hex, and keeps their headers in an in-memory map that is saved to a binary manifest
 * file. The constructor schedules Initialize, which reloads that manifest with ReadManifest and
 * creates the bucket directory. Reads check the header's age, version, ETag, expiration and
 * optional CRC before loading the file. Writes update the header, write the file, and then run
 * housekeeping: they refresh the LRU order, drop entries past max age, evict down to capacity and
 * rewrite the manifest. The LRU list and memory-usage stat must stay in step with the map.
 */
using System;
using System.IO;
using GARRAREX.Async.Tasks;
using GARRAREX.Containers;
using System.Collections.Concurrent;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.Utils.Hashing;
using Cysharp.Text;
using UnityEngine;

namespace GARRAREX.Caching.V1 {
    public class HDDCache : ICache {
        /// <summary>
        /// Write uses the same numbers for m_Format, setting 1 when m_Compressed is on, and both
        /// Read and Write then throw NotSupportedException for that format.
        /// </summary>
        public enum EntryCompression : byte {
            NONE                = 0,
            SNAPPY_COMPRESSION  = 1,
        }
        
        /// <summary>
        /// Written first in every manifest; ReadManifest reads these four bytes but does not
        /// compare them.
        /// </summary>
        protected const uint    MANIFEST_FILE_SIGNATURE     = 0xABCDEF01;
        protected const ushort  MANIFEST_FILE_VERSION       = 4;
        /// <summary>
        /// Offset where the first entry record starts; WriteManifest also stores this value in the
        /// header, and ReadManifest seeks to the stored value rather than to this constant.
        /// </summary>
        protected const int     MANIFEST_FILE_HEADER_SIZE   = 32;
        
        protected CacheOptions      m_Options;
        protected CacheStats        m_CacheStats;

        /// <summary>
        /// Maps each entry hash to its header; this map is the source WriteManifest serializes and
        /// the index that Exists, Read and ReadHeader consult before touching disk.
        /// </summary>
        protected ConcurrentDictionary<uint, ICache.EntryHeader> m_CacheManifest;
        
        /// <summary>
        /// Hashes ordered from least to most recently touched; ReduceToCapcity evicts from index 0,
        /// and TouchedCacheEntry moves a hash to the end.
        /// </summary>
        protected System.Collections.Generic.List<uint>                 m_CacheLRUList;
        
        /// <summary>
        /// Field initializers run before the constructor body, so the bucket default is overwritten
        /// and every path is built as directory/bucket/name.
        /// </summary>
        protected string            m_CacheDirectory    = ZString.Format("{0}/garrarex_cache", Application.persistentDataPath);
        protected string            m_CacheBucket       = "default";
        protected string            m_ManifestPath      = "manifest.db";

        public string CachePath => ZString.Format("{0}/{1}", m_CacheDirectory, m_CacheBucket);
        public string CacheBucket => m_CacheBucket;

        public ConcurrentDictionary<uint, ICache.EntryHeader> CacheManifest() {
            return this.m_CacheManifest;
        }
        
        public HDDCache(string lCacheBucket) : this(lCacheBucket, new CacheOptions()) {}

        protected object _lockGuard = new object();

        /// <summary>
        /// Sets up empty state and the hash function first, because Initialize is handed off at the
        /// end and fills the map from the manifest.
        /// </summary>
        public HDDCache(string lCacheBucket, CacheOptions lOptions) {
            this.m_CacheBucket = lCacheBucket;
            this.m_CacheManifest = new ConcurrentDictionary<uint, EntryHeader>();
            this.m_CacheLRUList = new System.Collections.Generic.List<uint>();

            this.m_Options = lOptions;
            this.m_CacheStats = new CacheStats();

            this.m_HashFunction = ICache.StringHashFunction;
            // Initialize is not called directly here; it is wrapped in an ActionTask and
            // dispatched through ExecuteOnMainThread, so the map can still be empty when the
            // constructor returns.
            new ActionTask(Initialize, "HDD Cache Initialize", null).ExecuteOnMainThread();

        }

        /// <summary>
        /// Loads the manifest and then makes sure the bucket directory exists; any exception from
        /// ReadManifest is logged so that directory creation still runs.
        /// </summary>
        protected void Initialize() {
            InitializeSettings();
            try {
                float startTime = Time.realtimeSinceStartup * 1000;
                ReadManifest();
                float totalTime = Time.realtimeSinceStartup * 1000 - startTime;
                // Time.realtimeSinceStartup is in seconds, so this scales it to milliseconds. The
                // threshold is 4.5 s.
                if (totalTime > 4500) {
                    LogError(ZString.Format("ReadManifest experienced significant delay of {0} mS", totalTime));
                }
            }
            catch (Exception ex) {
                LogError(ZString.Format("{0} : {1}", ex.Message, ex.StackTrace));
            }
            // Without write permission the directory is never created, so a read-only cache over a
            // missing bucket just reports NOT_FOUND everywhere.
            if (m_Options.m_WritePermission) {
                if (!Directory.Exists(ZString.Format("{0}/{1}", m_CacheDirectory, m_CacheBucket))) {
                    Directory.CreateDirectory(ZString.Format("{0}/{1}", m_CacheDirectory, m_CacheBucket));
                }
            }
        }

        protected virtual void InitializeSettings() { }

        /// <summary>
        /// Rebuilds the map, the LRU list and the memory total from the manifest file, returning
        /// NOT_FOUND if the file is missing and IO_EXCEPTION with everything emptied on any parse
        /// failure.
        /// </summary>
        public virtual ICache.StatusCode ReadManifest() {
            // State is cleared before the file check, so a missing manifest still leaves an empty
            // cache rather than stale entries.
            lock (m_CacheManifest) {
                m_CacheManifest.Clear();
                m_CacheLRUList.Clear();
                m_CacheStats.MemoryUsageInBytes = 0;
            }
            string path = ZString.Format("{0}/{1}/{2}", m_CacheDirectory, m_CacheBucket, m_ManifestPath);
            if (!FileExists(path)) {
                LogInfo("Manifest -> Manifest not found - " + path);
                return ICache.StatusCode.NOT_FOUND;
            }

            try {
                using (FileStream manifestFile = new FileStream(path, FileMode.Open, FileAccess.Read)) {
                    using (BinaryReader br = new BinaryReader(manifestFile)) {
                        // Header layout matches WriteManifest: signature at 0, version at 4, the
                        // final-position field at 6 (read into m_AverageEntryDataSize and then
                        // overwritten) and the header size at 10.
                        uint sig = br.ReadUInt32();
                        
                        ushort version = br.ReadUInt16();
                        int m_AverageEntryDataSize = br.ReadInt32();
                        
                        
                        // now skimp to the entries
                        int pos = br.ReadInt32();

                        // The header-size field gives the first record's offset, which is 32 for
                        // files WriteManifest produces.
                        br.BaseStream.Seek(pos, SeekOrigin.Begin);
                        
                        // PeekChar returns -1 once the stream is exhausted, which ends the loop
                        // when the last record has been read.
                        while (br.PeekChar() >= 0)
                        {
                            // Each record begins with an int size; zero or less stops reading, and
                            // above 1024 throws into the catch, which empties the whole cache.
                            m_AverageEntryDataSize = br.ReadInt32();
                            if (m_AverageEntryDataSize <= 0)
                                // no more entries to read
                                break;
                            if (m_AverageEntryDataSize > 1024)
                                throw new Exception();

                            // Position is restored from the record start rather than trusting how
                            // many bytes CreateFromStream consumed. Example: a record at 32 with
                            // stored size 44 has recordStart 36, so the next record is read from
                            // 80.
                            long recordStart = manifestFile.Position;
                            ICache.EntryHeader entry = ICache.EntryHeader.CreateFromStream(br, version);
                            manifestFile.Position = recordStart + m_AverageEntryDataSize;
                            lock (m_CacheManifest) {
                                // TryAdd keeps the first header seen for a hash and ignores later
                                // ones with the same hash.
                                m_CacheManifest.TryAdd(entry.m_Hash, entry);
                            }

                            // assuming list is sorted by timeStamp... search previous entries to see where this one should be inserted
                            int i = 0;
                            // Insertion sort by timestamp so the list leaves oldest first; for
                            // example, with existing stamps 10 and 30, a new stamp of 20 stops at
                            // index 1, and an equal stamp goes before its match.
                            while (i < m_CacheLRUList.Count) {
                                if (entry.m_TimeStamp <= m_CacheManifest[m_CacheLRUList[i]].m_TimeStamp)
                                    break;
                                i++;
                            }
                            m_CacheLRUList.Insert(i, entry.m_Hash);
                            m_CacheStats.MemoryUsageInBytes += entry.m_CachedSizeInBytes;
                        }
                    }
                }
            }
            catch (Exception ex) {
                // Partial loads are discarded so the map, LRU list and memory total never reflect
                // half a manifest.
                LogWarning("ReadManifest -> Failed - " + path + " " + ex.GetType().Name + " =" + ex.Message);
                lock (m_CacheManifest) {
                    m_CacheManifest.Clear();
                    m_CacheLRUList.Clear();
                    m_CacheStats.MemoryUsageInBytes = 0;
                }
                return ICache.StatusCode.IO_EXCEPTION;
            }

            return ICache.StatusCode.OK;
        }
        /// <summary>
        /// Serializes every header in the map, in dictionary order rather than LRU order since
        /// ReadManifest re-sorts by timestamp, and replaces the manifest file in one write.
        /// </summary>
        protected virtual ICache.StatusCode WriteManifest() {
            if (!m_Options.m_WritePermission) {
                LogWarning("WriteManifest -> Options.WritePermission == false");
                return ICache.StatusCode.PERMISSION_FAILED;
            }
            try {
                // The manifest is assembled in memory and only copied to disk at the end, so an
                // exception during serialization leaves the existing file untouched.
                using (MemoryStream memStream = new MemoryStream()) {
                    using (BinaryWriter binWriter = new BinaryWriter(memStream)) {
                       binWriter.Write(MANIFEST_FILE_SIGNATURE); // start sequence
                       binWriter.Write(MANIFEST_FILE_VERSION); // manifest file version

                       // Offset 6 is reserved with a zero and patched with the final stream
                       // position once all records are written.
                       int seakingPoint = (int) binWriter.BaseStream.Position;
                       binWriter.Write(0); // file length
                       
                       binWriter.Write(MANIFEST_FILE_HEADER_SIZE); // header size
                       // Seeking past the written 14 header bytes makes the next write zero-fill
                       // up to offset 32 in the MemoryStream.
                       binWriter.Seek(MANIFEST_FILE_HEADER_SIZE, SeekOrigin.Begin);
                       
                       // Each record's size prefix counts its own 4 bytes plus the header body,
                       // and the writer advances that size from the end of the prefix. Example: a
                       // 40-byte body at 32 stores 44, the body fills 36–75, and the next record
                       // starts at 80, matching the reader's recordStart + size.
                       foreach (ICache.EntryHeader entry in m_CacheManifest.Values) {
                           long lastPosition = binWriter.BaseStream.Position;
                           binWriter.Write(0); // cached data size in bytes
                           entry.WriteToStream(binWriter); 
                           // quick mafs
                           int t_AddedEntrySize = (int) (binWriter.BaseStream.Position - lastPosition);
                           binWriter.BaseStream.Seek(lastPosition, SeekOrigin.Begin);
                           binWriter.Write(t_AddedEntrySize);
                           binWriter.BaseStream.Seek(t_AddedEntrySize, SeekOrigin.Current);
                       }
                       
                       // gotta skip back a few writes
                       int finalPos = (int) binWriter.BaseStream.Position;
                       binWriter.Seek(seakingPoint, SeekOrigin.Begin);
                       binWriter.Write(finalPos);
                       
                       binWriter.Flush();

                       // FileMode.Create truncates any previous manifest before the buffered bytes
                       // are copied in.
                       memStream.Position = 0;
                        using FileStream fs = new FileStream(ZString.Format("{0}/{1}/{2}", m_CacheDirectory, m_CacheBucket, m_ManifestPath), FileMode.Create);
                        memStream.CopyTo(fs);
                    }
                }
            }
            catch (System.Exception)
            {
                LogWarning("WriteManifest -> Failed");
                return ICache.StatusCode.IO_EXCEPTION;
            }
            return ICache.StatusCode.OK;
        }

        public override CacheStats GetStats() {
            return m_CacheStats;
        }
        
        /// <summary>
        /// Answers whether a usable entry exists; option mismatches return false without
        /// invalidating, and only a missing data file removes the entry.
        /// </summary>
        protected internal override bool Exists(uint lHash, ReadOptions lOptions) {
            if (m_CacheManifest.TryGetValue(lHash, out ICache.EntryHeader entry)) {
                // do checks on options - these checks mean that an entry is 'never there'
                // which is what we're checking in this function
                // change from 'true' to 'false' at your peril
                // we don't want to trigger an invalidate here because it'll literally only cause misery
                if (lOptions.Version != -1 && entry.m_Version != lOptions.Version) {
                    // A requested version of -1 means any version is accepted.
                    return false;
                }
                bool result = true;
                if (lOptions.HasETag && string.CompareOrdinal(entry.m_ETag, lOptions.ETag) != 0) {
                    return false;
                }
                // An entry expiration of -1 means it never expires; otherwise a value below
                // UnixTime.Now() counts as absent.
                if (lOptions.UseExpiration && entry.m_Expiration > -1 && entry.m_Expiration < UnixTime.Now()) {
                    return false;
                }
                if (result) {
                    // The file name is the hash in uppercase hex without leading zeros, so hash
                    // 0x1A2B maps to bucket/1A2B.
                    result = FileExists(ZString.Format("{0}/{1}/{2:X}", m_CacheDirectory, m_CacheBucket, lHash));
                }
                if (!result) {
                    LogWarning("Exists -> lExists = false");
                    Invalidate(lHash);
                }
                return result;
            }
            return false;
        }

        // Reading Functions.
        protected internal override Pair<ICache.StatusCode, byte[]> Read(uint lHash, ReadOptions lOptions) {
            // Returns a status plus data; the data is null on every path except a hit, and each
            // call increments the attempt count.
            Pair<ICache.StatusCode, byte[]> tResult = new Pair<ICache.StatusCode, byte[]> {
                Item1 = ICache.StatusCode.OK,
                Item2 = null
            };
            byte[] tData = null;
            m_CacheStats.IncrementAttemptCount();

            // check the entry exists in the cache file
            if (m_CacheManifest.TryGetValue(lHash, out ICache.EntryHeader tEntryHeader))
            {
                // since there is no background task for checking expiry
                // check minimum age passed as a cache hint and remove from cache so next time we grab from source or whatever
                if (m_Options.m_MaxAgeInSeconds > 0 && UnixTime.Now() - tEntryHeader.m_TimeStamp >= m_Options.m_MaxAgeInSeconds) {
                    // Age is measured from the last touch, not from creation, since
                    // TouchedCacheEntry resets m_TimeStamp. Example: max age 3600, stamp 1000, now
                    // 4600 gives 3600 >= 3600, so the entry is invalidated and counted as a miss.
                    Invalidate(tEntryHeader.m_Hash);
                    m_CacheStats.IncrementMissCount();
                    tResult.Item1 = ICache.StatusCode.NOT_FOUND;
                    return tResult;
                }

                // check version
                if (lOptions.HasVersion && tEntryHeader.m_Version != lOptions.Version) {
                    // don't invalidate here, we might still want the data
                    m_CacheStats.IncrementMissCount();
                    tResult.Item1 = ICache.StatusCode.INCORRECT_VERSION;
                    return tResult;
                }

                // check ETag (user defined hash) 
                if (lOptions.HasETag && string.CompareOrdinal(tEntryHeader.m_ETag, lOptions.ETag) != 0) {
                    // don't invalidate here, we might still want the data
                    m_CacheStats.IncrementMissCount();
                    tResult.Item1 = ICache.StatusCode.INCORRECT_VERSION;
                    return tResult;
                }
                
                // check expiration
                if (lOptions.UseExpiration && tEntryHeader.m_Expiration > -1 && tEntryHeader.m_Expiration < UnixTime.Now()) {
                    // don't invalidate because this shouldn't be the normal behaviour
                    m_CacheStats.IncrementMissCount();
                    tResult.Item1 = ICache.StatusCode.EXPIRED;
                    return tResult;
                }

                try {
                    // A failed read is turned into an exception so that the catch below
                    // invalidates the entry and reports IO_EXCEPTION.
                    if (!FileRead(ZString.Format("{0}/{1}/{2:X}", m_CacheDirectory, m_CacheBucket, lHash), out tData)) {
                        throw new IOException("File Read Failed");
                    }

                    // Format 1 throws here after the file has been read, which also goes through
                    // the catch and removes the entry.
                    if (tEntryHeader.m_Format == 1) {
                        // compressed
                        throw new NotSupportedException("Compressed entries are not supported");
                    }

                    // The CRC is computed over the bytes as stored on disk and compared with the
                    // header value recorded at write time.
                    if (m_Options.m_CRC) {
                        uint readCrc32 = ComputeCRC32(tData);
                        if (tEntryHeader.m_CRC32 != readCrc32) {
                            LogError("Read -> Cache Entry CRC Check Failed - Invalidating... " + tEntryHeader.m_CRC32);
                            Invalidate(tEntryHeader.m_Hash);
                            m_CacheStats.IncrementMissCount();
                            tResult.Item1 = ICache.StatusCode.CRC_FAILED;
                            return tResult;
                        }
                    }

                    // Hits are counted only after the CRC check passes, so a corrupt file counts
                    // as a miss instead.
                    m_CacheStats.IncrementHitCount();
                    tResult.Item2 = tData;
                } catch (Exception ex)
                {
                    LogError("ReadCopy -> Exception = " + ex.Message);
                    // Any failure from the read onward removes the entry and its file, and counts
                    // an exception rather than a miss.
                    Invalidate(tEntryHeader.m_Hash);
                    m_CacheStats.IncrementExceptionCount();
                    tResult.Item1= ICache.StatusCode.IO_EXCEPTION;
                    return tResult;
                }

                // Only a successful read reaches this touch, which moves the hash to the newest
                // LRU slot and refreshes its timestamp, delaying max-age removal.
                TouchedCacheEntry(lHash);
                return tResult;
            }
            // The hash is not in the manifest.
            m_CacheStats.IncrementMissCount();
            tResult.Item1 = ICache.StatusCode.NOT_FOUND;
            return tResult;
        }

        /// <summary>
        /// Shared by the three-argument Write overload and the CRC check in Read, so stored and
        /// recomputed values use the same algorithm.
        /// </summary>
        public static uint ComputeCRC32(byte[] data) {
            return Crc32.Compute(data);
        }

        /// <summary>
        /// Runs the same option checks as Read without loading data, but only the max-age path
        /// counts a miss, and version, ETag and expiry failures leave the stats alone.
        /// </summary>
        protected internal override Pair<ICache.StatusCode, ICache.EntryHeader> ReadHeader(uint lHash, ReadOptions lOptions) {
            Pair<ICache.StatusCode, ICache.EntryHeader> result = new Pair<ICache.StatusCode, ICache.EntryHeader> {
                Item1 = ICache.StatusCode.NOT_FOUND,
                Item2 = null
            };

            try {
                // check the entry exists in the cache file
                if (m_CacheManifest.TryGetValue(lHash, out ICache.EntryHeader entryHeader)) {
                    // since there is no background task for checking expiry
                    // check minimum age passed as a cache hint and remove from cache so next time we grab from source or whatever
                    if (m_Options.m_MaxAgeInSeconds > 0 &&
                        UnixTime.Now() - entryHeader.m_TimeStamp >= m_Options.m_MaxAgeInSeconds) {
                        Invalidate(entryHeader.m_Hash);
                        m_CacheStats.IncrementMissCount();
                        result.Item1 = ICache.StatusCode.NOT_FOUND;
                        return result;
                    }

                    // check version
                    if (lOptions.HasVersion && entryHeader.m_Version != lOptions.Version) {
                        // don't invalidate here, we might still want the data
                        result.Item1 = ICache.StatusCode.INCORRECT_VERSION;
                        return result;
                    }

                    // check ETag (user defined hash) 
                    if (lOptions.HasETag && string.CompareOrdinal(entryHeader.m_ETag, lOptions.ETag) != 0) {
                        // don't invalidate here, we might still want the data
                        result.Item1 = ICache.StatusCode.INCORRECT_VERSION;
                        return result;
                    }

                    // check expiration
                    if (lOptions.UseExpiration && entryHeader.m_Expiration > -1 &&
                        entryHeader.m_Expiration < UnixTime.Now()) {
                        // don't invalidate because this shouldn't be the normal behaviour
                        result.Item1 = ICache.StatusCode.EXPIRED;
                        return result;
                    }

                    // A header whose data file is missing is invalidated and reported as
                    // NOT_FOUND, so callers only get headers backed by a file.
                    if (!RemoveIfInvalid(entryHeader)) {
                        result.Item1 = ICache.StatusCode.OK;
                        result.Item2 = ICache.EntryHeader.CreateCopy(entryHeader);
                        return result;
                    }
                }
            }
            catch (Exception e) {
                // Exceptions are logged and fall through to NOT_FOUND.
                LogService.LogError($"{e.Message} : {e.StackTrace}");
            }
            result.Item1 = ICache.StatusCode.NOT_FOUND;
            return result;
        }

        /// <summary>
        /// Updates or creates the header, writes the data file only when the CRC differs or CRC
        /// checking is off, and then runs touch, expiry, eviction and manifest save in that order.
        /// </summary>
        protected internal override ICache.StatusCode Write(uint lHash, ICache.WriteOptions lOptions, byte[] lValue, uint crc32) {
            ICache.StatusCode tResult = ICache.StatusCode.OK;
            bool update = false;
            if (!m_Options.m_WritePermission) {
                return ICache.StatusCode.PERMISSION_FAILED;
            }

            // check for existing
            if (!m_CacheManifest.TryGetValue(lHash, out ICache.EntryHeader tEntryHeader)) {
                // A new header is not yet in the map; it is added further down only after the file
                // write succeeds.
                tEntryHeader = new ICache.EntryHeader {
                    m_Hash = lHash
                };
            }

            // read and set all the entry meta data
            tEntryHeader.m_Version = lOptions.Version;
            // For an existing entry these assignments change the live header in place, so they
            // remain in memory even if the method then returns NO_DATA.
            tEntryHeader.m_ETag = lOptions.ETag;
            
            if (lOptions.HasExpiration) {
                tEntryHeader.m_Expiration = lOptions.Expiration;
            }

            // no data and no CRC means there is nothing to write
            if (lValue == null && lOptions.CRC32 == 0) {
                return ICache.StatusCode.NO_DATA;
            }
            
            // When data is supplied, the crc32 argument is used, otherwise the one in the options;
            // a header-only write can still record a CRC this way.
            if (m_Options.m_CRC) {
                // calc CRC
                uint dataCrc32 = lOptions.CRC32;
                if (lValue != null) {
                    dataCrc32 = crc32;
                }
                // A matching CRC marks the data as unchanged, so the file rewrite below is
                // skipped; with m_CRC off this stays false and the file is always written.
                update = (tEntryHeader.m_CRC32 == dataCrc32);
                tEntryHeader.m_CRC32 = dataCrc32;

                if (tEntryHeader.m_CRC32 == 0) {
                    LogError("Incorrect CRC");
                }
            }
            
            // The file is written when the data changed and either bytes were given or the hash is
            // new to the manifest.
            if (!update && (lValue != null || !m_CacheManifest.ContainsKey(lHash))) {
                // check for compression options
                tEntryHeader.m_Format = m_Options.m_Compressed ? 1 : 0;

                // The old size is saved so the memory total can be adjusted by the difference.
                // Example: replacing 500 bytes with 800 raises MemoryUsageInBytes by 300.
                int t_PreCompressDataLength = tEntryHeader.m_CachedSizeInBytes;

                // update header
                try {
                    // With m_Compressed set this throws, so the write ends in Invalidate and
                    // IO_EXCEPTION.
                    if (tEntryHeader.m_Format == 1) {
                        // needs to update m_CachedSizeInBytes
                        throw new NotSupportedException("Compressed entries are not supported");
                    } else {
                        // update manifest
                        tEntryHeader.m_CachedSizeInBytes = lValue.Length;
                        if (!FileWrite(ZString.Format("{0}/{1}/{2:X}", m_CacheDirectory, m_CacheBucket, lHash), lValue, lValue.Length)) {
                            throw new IOException("File Write Failed");
                        }
                    }

                    // book keeping
                    m_CacheStats.MemoryUsageInBytes -= t_PreCompressDataLength;
                    m_CacheStats.MemoryUsageInBytes += tEntryHeader.m_CachedSizeInBytes;
                }
                catch (Exception ex) {
                    LogError("Write -> " + ex.Message);
                    // Failure removes any existing entry and its file, so the manifest never
                    // points at a partially written file.
                    Invalidate(tEntryHeader.m_Hash);
                    return ICache.StatusCode.IO_EXCEPTION;
                }
            }

            // need to do a 'safe update' instead of Clear()...TryAdd() because the 
            // read thread might be reading data refd in manifest
            if (!m_CacheManifest.ContainsKey(lHash)) {
                lock (m_CacheManifest) {
                    m_CacheManifest.TryAdd(lHash, null);
                }
            }
            lock (m_CacheManifest) {
                if (m_CacheManifest.ContainsKey(lHash)) {
                    m_CacheManifest[lHash] = tEntryHeader;
                }
            }

            // Touching first makes this entry the newest with a fresh timestamp, so it is last in
            // line for age expiry and eviction. Capacity eviction still continues until usage
            // fits, so an entry larger than the whole capacity is evicted as well.
            TouchedCacheEntry(lHash);
            RemoveExpired();
            ReduceToCapcity();
            WriteManifest();
            return tResult;
        }

        /// <summary>
        /// Computes the CRC over the supplied bytes and forwards to the full Write.
        /// </summary>
        protected internal override ICache.StatusCode Write(uint lHash, ICache.WriteOptions lOptions, byte[] lValue) {
            return Write(lHash, lOptions, lValue, ComputeCRC32(lValue));
        }

        /// <summary>
        /// Changes metadata of an existing entry without touching its data file, refreshing its LRU
        /// position and saving the manifest.
        /// </summary>
        protected internal override ICache.StatusCode WriteHeader(uint lHash, ICache.WriteOptions lOptions) {
            ICache.StatusCode tResult = ICache.StatusCode.OK;
            if (!m_Options.m_WritePermission) {
                return ICache.StatusCode.PERMISSION_FAILED;
            }
            
            // check for existing
            if (!m_CacheManifest.TryGetValue(lHash, out ICache.EntryHeader tEntryHeader)) {
                 return ICache.StatusCode.NOT_FOUND;
            }
            
            tEntryHeader.m_Version = lOptions.Version;
            // Unlike Write, an empty or whitespace ETag keeps the stored one, while Version is
            // always overwritten.
            if (!lOptions.ETag.IsNullOrWhiteSpace()) {
                tEntryHeader.m_ETag = lOptions.ETag;
            }
            if (lOptions.HasExpiration) {
                tEntryHeader.m_Expiration = lOptions.Expiration;
            }
            TouchedCacheEntry(lHash);
            WriteManifest();
            return tResult;
        }

        /// <summary>
        /// Removes the entry from the map and LRU list before deleting its file, and returns
        /// NOT_FOUND for unknown hashes and PERMISSION_FAILED without write permission.
        /// </summary>
        protected internal override ICache.StatusCode Invalidate(uint lHash) {
            ICache.StatusCode tResult = ICache.StatusCode.OK;
            if (!m_Options.m_WritePermission) {
                LogWarning("Invalidate -> Options.WritePermission == false");
                return ICache.StatusCode.PERMISSION_FAILED;
            }
            
            if (m_CacheManifest.TryGetValue(lHash, out ICache.EntryHeader tEntryHeader)) {
                lock (_lockGuard) {
                    m_CacheManifest.TryRemove(lHash, out _);
                }
                m_CacheLRUList.Remove(lHash);
                try {
                    // File.Delete does not throw for a missing file. If it throws for another
                    // reason, the entry is already gone from memory, but the memory total is not
                    // reduced and the manifest is not rewritten.
                    System.IO.File.Delete(ZString.Format("{0}/{1}/{2:X}", m_CacheDirectory, m_CacheBucket, lHash));
                    m_CacheStats.MemoryUsageInBytes -= tEntryHeader.m_CachedSizeInBytes;
                }
                catch (System.Exception ex) {
                    LogError("Invalidate -> " + ex.Message);
                    return ICache.StatusCode.IO_EXCEPTION;
                }
                // Every successful invalidation rewrites the manifest, so an eviction loop
                // rewrites it once per removed entry.
                WriteManifest();
            } else {
                tResult = ICache.StatusCode.NOT_FOUND;
            }
            return tResult;
        }

        /// <summary>
        /// Empties the in-memory state and recreates the bucket directory empty, which removes
        /// every data file and the manifest file with it.
        /// </summary>
        protected internal override void _Clear() {
            if (!m_Options.m_WritePermission) {
                LogWarning("Clear -> Options.WritePermission == false");
                return;
            }
            lock (_lockGuard) {
                m_CacheManifest.Clear();
            }
            m_CacheLRUList.Clear();
            m_CacheStats.MemoryUsageInBytes = 0;
            try {
                // Recursive delete then recreate; if either step throws, the error is only logged,
                // and the in-memory state is already cleared.
                Directory.Delete(ZString.Format("{0}/{1}", m_CacheDirectory, m_CacheBucket), true);
                Directory.CreateDirectory(ZString.Format("{0}/{1}", m_CacheDirectory, m_CacheBucket));
            } catch (Exception e) {
                LogError("Clear -> " + e.Message);
            }
        }

        /// <summary>
        /// Hashes the key with m_HashFunction, set in the constructor to ICache.StringHashFunction,
        /// and builds the URI from that hash.
        /// </summary>
        public string FilePathURI(string lKey) {
           return FilePathURI(m_HashFunction.Invoke(lKey));
        
        }
        
        public virtual string FilePathURI(uint lHash) {
            string fullPath = Path.GetFullPath(ZString.Format("{0}/{1}/{2:X}", m_CacheDirectory, m_CacheBucket, lHash));
            return ZString.Format("file://{0}", fullPath);
        }

        /// <summary>
        /// Exposes the hash that keys the manifest and names the data file for a given key.
        /// </summary>
        public uint GetPathHash(string lKey) {
            return m_HashFunction.Invoke(lKey);
        }
        
        /// <summary>
        /// Returns true after invalidating when the header's data file is missing, and false when
        /// the file exists.
        /// </summary>
        private bool RemoveIfInvalid(ICache.EntryHeader lEntryHeader) {
            bool result = false;
            if (!FileExists(ZString.Format("{0}/{1}/{2:X}", m_CacheDirectory, m_CacheBucket, lEntryHeader.m_Hash))) {
                LogError("Exists -> lExists = false");
                Invalidate(lEntryHeader.m_Hash);
                result = true;
            }
            return result;
        }

        // moves the cache entry to the top of the list
        private void TouchedCacheEntry(uint lHash) {
            // Unknown hashes are ignored. Otherwise the hash moves to the end of the LRU list and
            // its timestamp becomes now, which also resets its max-age clock.
            if (m_CacheManifest.TryGetValue(lHash, out ICache.EntryHeader tEntryHeader)) {
                m_CacheLRUList.Remove(lHash);
                m_CacheLRUList.Add(lHash);
                tEntryHeader.m_TimeStamp = UnixTime.Now();
            }
        }

        // cleans up old cache entries till the size of the cache is under capcity 
        private void ReduceToCapcity() {
            // A capacity of zero or less disables eviction; otherwise the oldest entries at index
            // 0 are invalidated until usage is at or below capacity or the list is empty.
            if (m_Options.m_CapcityInBytes > 0 && m_CacheLRUList.Count > 0) {
                // clean up old cache data
                while (m_CacheStats.MemoryUsageInBytes > m_Options.m_CapcityInBytes && m_CacheLRUList.Count > 0) {
                    uint hash = m_CacheLRUList[0];
                    Invalidate(hash); 
                    m_CacheLRUList.Remove(hash);
                }
            }
        }

        // if an entry is past expiration 
        private void RemoveExpired() {
            // check minimum age passed as a cache hint and remove from cache so next time we grab from source or wahtever
            if (m_Options.m_MaxAgeInSeconds > 0 && m_CacheLRUList.Count > 0) {
                // A max age of zero or less disables this. Otherwise the loop runs once per list
                // entry, and each pass tests the header at index 0, the least recently touched.
                long now = UnixTime.Now();
                for (int i = m_CacheLRUList.Count - 1; i >= 0; i--) {
                    ICache.EntryHeader tEntryHeader = m_CacheManifest[m_CacheLRUList[0]];
                    if (now - tEntryHeader.m_TimeStamp >= m_Options.m_MaxAgeInSeconds) {
                        Invalidate(tEntryHeader.m_Hash);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the whole file into an array sized from the stream length with one Read call; any
        /// exception is logged and yields false with null data.
        /// </summary>
        protected virtual bool FileRead(string lPath, out byte[] lData) {
            bool result = false;
            lData = null;
            try {
                using (FileStream stream = new FileStream(lPath, FileMode.Open, FileAccess.Read)) {
                    lData = new byte[stream.Length];
                    stream.Read(lData, 0, lData.Length);
                    result = true;
                }
            } catch (System.Exception ex) {
                LogWarning("FileRead -> Exception = " + ex.Message);
                result = false;
            }

            return result;
        }
        /// <summary>
        /// FileMode.Create replaces any existing file, so rewriting an entry overwrites it
        /// completely; exceptions are logged and return false.
        /// </summary>
        protected virtual bool FileWrite(string lPath, byte[] lData, int lDataSizeInBytes) {
            bool result = false;
            try {
                using (FileStream stream = new FileStream(lPath, FileMode.Create)) {
                    stream.Write(lData, 0, lDataSizeInBytes);
                    result = true;
                }
            } catch (System.Exception ex) {
                LogWarning("FileWrite -> Exception = " + ex.Message);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Virtual along with FileRead and FileWrite, so a subclass can redirect all data-file I/O.
        /// </summary>
        protected virtual bool FileExists(string lPath) {
            return File.Exists(lPath);
        }
        /// <summary>
        /// Each message is prefixed with the runtime type name and the bucket, for example
        /// "HDDCache : default - message", so subclasses log under their own name.
        /// </summary>
        protected void LogInfo(string lMessage) {
            LogService.Log(ZString.Format("{0} : {1} - {2}", this.GetType().Name, m_CacheBucket, lMessage));
        }
        
        protected void LogWarning(string lMessage) {
            LogService.LogWarning(ZString.Format("{0} : {1} - {2}", this.GetType().Name, m_CacheBucket, lMessage));
        }

        protected void LogError(string lMessage) {
            LogService.LogError(ZString.Format("{0} : {1} - {2}", this.GetType().Name, m_CacheBucket, lMessage));
        }
        
    }
}
