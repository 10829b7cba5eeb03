/*
 * Stores cached byte arrays as files in a bucket directory under the app's persistent data path,
 * one file per hash, plus a binary manifest listing every entry's header. The constructor loads
 * that manifest into a dictionary and into an LRU list ordered oldest first. Read and Write hold
 * the write lock of m_RWLock for their whole run and call Delete, TouchedCacheEntry,
 * RemoveExpired, ReduceToCapcity and WriteManifest under it; those helpers take no lock of their
 * own. Write rewrites the whole manifest file. Delete rewrites it too, when its file removal
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GARRAREX.Utils;
using GARRAREX.Utils.Hashing;
using Unity.Profiling;
using Cysharp.Text;

namespace GARRAREX.Caching.V2
{
    public class HDDCache : ICache
    {
        protected const uint   MANIFEST_FILE_SIGNATURE   = 0xABCDEF01;
        /// <summary>
        /// ReadManifest passes the version found in the file, not this constant, to
        /// EntryHeader.CreateFromStream, so each entry is parsed by the version it was stored with.
        /// </summary>
        protected const ushort MANIFEST_FILE_VERSION     = 4;
        /// <summary>
        /// This is the offset where entries start. The fixed fields written before it take 14 bytes
        /// (4+2+4+4), and the rest up to 32 is left unwritten.
        /// </summary>
        protected const int    MANIFEST_FILE_HEADER_SIZE = 32;

        /// <summary>
        /// This is the value stored in each entry header's m_Format byte; m_Compressed in the
        /// options selects which one Write records.
        /// </summary>
        public enum EntryCompression : byte
        {
            NONE               = 0,
            SNAPPY_COMPRESSION = 1,
        }

        protected CacheOptions                       m_Options;
        protected string                             m_CacheDirectory   = Cysharp.Text.ZString.Format("{0}/garrarex_cache", UnityEngine.Application.persistentDataPath);
        protected string                             m_CacheBucket      = "default";
        /// <summary>
        /// This file name sits inside the bucket directory. WriteManifest first writes a
        /// tmp_-prefixed copy beside it.
        /// </summary>
        protected string                             m_ManifestPath     = "manifest.db";
        /// <summary>
        /// MemoryUsageInBytes here is the sum of m_CachedSizeInBytes over the entries.
        /// ReadManifest, Write, Delete and Clear keep it in step, and ReduceToCapcity compares it
        /// with the capacity.
        /// </summary>
        protected CacheStats                         m_CacheStats;
        protected ICache.Source                      m_CacheSource      = ICache.Source.HDD_CACHE;
        /// <summary>
        /// The lock is entered only in write mode, by ReadManifest, Read and Write. Read needs
        /// exclusive access because it updates counters, the LRU order and timestamps.
        /// </summary>
        protected readonly ReaderWriterLockSlim      m_RWLock;
        /// <summary>
        /// Hashes are ordered from least to most recently used. Index 0 is the next eviction
        /// candidate, and TouchedCacheEntry moves a hash to the end.
        /// </summary>
        protected readonly List<uint>                m_CacheLRUList;
        /// <summary>
        /// Holds the header of each cached entry, keyed by hash. WriteManifest saves exactly this
        /// dictionary.
        /// </summary>
        protected readonly Dictionary<uint, ICache.EntryHeader> m_CacheManifest;
        public string CacheBucket => m_CacheBucket;

        public string CachePath => ZString.Format("{0}/{1}", m_CacheDirectory, m_CacheBucket);

        private static readonly ProfilerMarker ReadManifestPerformanceMarker    = new ProfilerMarker("HDDCache.ReadManifest");
        private static readonly ProfilerMarker WriteManifestPerformanceMarker   = new ProfilerMarker("HDDCache.WriteManifest");
        private static readonly ProfilerMarker ReadPerformanceMarker            = new ProfilerMarker("HDDCache.Read");
        private static readonly ProfilerMarker WritePerformanceMarker           = new ProfilerMarker("HDDCache.Write");
        private static readonly ProfilerMarker DeletePerformanceMarker          = new ProfilerMarker("HDDCache.Delete");

        public HDDCache( string    lCacheBucket                   )
            : this(lCacheBucket, new CacheOptions() )
        {
        }

        /// <summary>
        /// All collections are created before Initialize runs, because the manifest is loaded from
        /// inside the constructor.
        /// </summary>
        public HDDCache( string lCacheBucket, CacheOptions lOptions )
        {
            m_CacheBucket   = lCacheBucket;
            m_RWLock        = new ReaderWriterLockSlim();
            m_CacheManifest = new Dictionary<uint, ICache.EntryHeader>();
            m_CacheLRUList  = new List<uint>();
            m_Options       = lOptions;
            m_CacheStats    = new CacheStats();
            Initialize();
        }
        
        private void Initialize()
        {
            // This runs before the manifest is read, so an override can change the protected path
            // fields that ReadManifest uses.
            InitializeSettings();
            
            try
            {
                // A load taking over 4500 ms only logs an error, and the cache stays usable.
                float startMs = UnityEngine.Time.realtimeSinceStartup * 1000;
                ReadManifest();
                float totalMs = (UnityEngine.Time.realtimeSinceStartup*1000) - startMs;
                if (totalMs > 4500)
                {
                    LogError(ZString.Format("ReadManifest experienced significant delay of {0} mS", totalMs));
                }
                
            }
            catch( Exception e )
            {
                // Exceptions are logged and not rethrown, so construction succeeds with whatever
                // state ReadManifest left.
                LogError( ZString.Format( "{0} : {1}", e.Message, e.StackTrace ) );
            }
            // Read-only caches never create the bucket directory. Writing caches create it so
            // entry and manifest files have somewhere to go.
            if( m_Options.m_WritePermission )
            {
                string path = ZString.Format("{0}/{1}", m_CacheDirectory, m_CacheBucket);

                if( !System.IO.Directory.Exists( path ) )
                {
                    System.IO.Directory.CreateDirectory( path );
                }
            }
        }

        /// <summary>
        /// virtual function called to initialized settings.
        /// </summary>
        protected virtual void InitializeSettings()
        {
            return;
        }

        public virtual ICache.StatusCode ReadManifest()
        {
            using( ReadManifestPerformanceMarker.Auto() )
            {
                m_RWLock.EnterWriteLock();
                try
                {
                    // State is reset before loading, so calling this again replaces the in-memory
                    // entries instead of merging into them.
                    m_CacheManifest.Clear();
                    m_CacheLRUList.Clear();
                    m_CacheStats.MemoryUsageInBytes = 0;

                    string filepath = ZString.Format("{0}/{1}/{2}", m_CacheDirectory, m_CacheBucket, m_ManifestPath);

                    // A missing manifest leaves an empty cache and returns NOT_FOUND without
                    // treating it as an error.
                    if (!FileExists(filepath))
                    {
                        LogInfo("Manifest -> Manifest not found - " + filepath);
                        return ICache.StatusCode.NOT_FOUND;
                    }

                    try
                    {
                        using (System.IO.FileStream stream = new System.IO.FileStream(filepath,
                            System.IO.FileMode.Open, System.IO.FileAccess.Read))
                        {
                            using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream))
                            {
                                // The layout is a uint signature, a ushort version, an int size
                                // field and an int header size, followed by entries starting at
                                // the header-size offset.
                                uint manifestSignature = reader.ReadUInt32();
                                ushort manifestVersion = reader.ReadUInt16();         
                                int firstEntrySize     = reader.ReadInt32();
                                int headerSize         = reader.ReadInt32();
                                    
                                reader.BaseStream.Seek(headerSize, System.IO.SeekOrigin.Begin);
                                
                                // PeekChar returns -1 at the end of the stream, which ends the
                                // loop. Each entry is an int size followed by the serialized
                                // header.
                                while(reader.PeekChar() >= 0)
                                {
                                    firstEntrySize    = reader.ReadInt32();
                                    // A zero or negative size stops loading and keeps the entries
                                    // read so far.
                                    if (firstEntrySize <= 0) //tmp hack
                                        break;
                                    // Sizes above 2048 bytes are treated as corruption. The throw
                                    // lands in the catch below, which drops every entry loaded so
                                    // far.
                                    if (firstEntrySize > 2048)
                                    {
                                        throw new Exception("manifest entry size too large - potentially corrupted");
                                    }
                                        
                                    long positionBeforeHeader = stream.Position;
                                    var header = ICache.EntryHeader.CreateFromStream(reader, manifestVersion);
                                    // Jumping to the start position plus the stored size, instead
                                    // of relying on how far CreateFromStream read, keeps the next
                                    // size field aligned.
                                    stream.Position = positionBeforeHeader + firstEntrySize;

                                    m_CacheManifest.TryAdd(header.m_Hash, header);

                                    // perform an insertion sort.
                                    int i = 0;
                                    while(( i < m_CacheLRUList.Count) && (header.m_TimeStamp >= m_CacheManifest[m_CacheLRUList[i]].m_TimeStamp)) ++i;
                                    // The scan stops at the first entry with a later timestamp,
                                    // keeping the list oldest first; ties go after existing
                                    // entries. For example, list timestamps [10, 30] and a new 20
                                    // stop i at 1, giving [10, 20, 30].
                                    m_CacheLRUList.Insert(i, header.m_Hash);
                                    
                                    m_CacheStats.MemoryUsageInBytes += header.m_CachedSizeInBytes;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any parse failure leaves the cache fully empty rather than partly
                        // loaded, and reports IO_EXCEPTION.
                        LogWarning( "ReadManifest -> Failed - " + filepath + " " + e.GetType().Name + "=" + e.Message);
                        m_CacheManifest.Clear();
                        m_CacheLRUList.Clear();
                        m_CacheStats.MemoryUsageInBytes = 0;
                        return ICache.StatusCode.IO_EXCEPTION;
                    }

                    return ICache.StatusCode.OK;
                }
                finally
                {
                    m_RWLock.ExitWriteLock();
                }

            }
        }

        protected ICache.StatusCode WriteManifest()
        {
            if( !m_Options.m_WritePermission ) 
            {
                LogWarning("WriteManifest -> Options.WritePermission == false");
                return ICache.StatusCode.PERMISSION_FAILED;
            }

            using( WriteManifestPerformanceMarker.Auto() )
            {
                try
                {
                    string lManifestPath = ZString.Format("{0}/{1}/{2}", m_CacheDirectory, m_CacheBucket, m_ManifestPath);
                    string lTmpManifestPath = ZString.Format("{0}/{1}/tmp_{2}", m_CacheDirectory, m_CacheBucket, m_ManifestPath);
                    // The whole manifest goes to a temporary file and is copied over the real one
                    // only once complete, so a failure mid-write leaves the previous manifest in
                    // place.
                    using( System.IO.Stream stream = new System.IO.FileStream( lTmpManifestPath, System.IO.FileMode.Create ) )
                    using( System.IO.BinaryWriter writer = new System.IO.BinaryWriter( stream ) )
                    {
                        writer.Write( MANIFEST_FILE_SIGNATURE );
                        writer.Write( MANIFEST_FILE_VERSION );
                        int currentPosition = (int) writer.BaseStream.Position;
                        // These four bytes at offset 6 are reserved now and filled in after the
                        // entries are written.
                        writer.Write( 0 ); //first entry size placeholder
                        writer.Write( MANIFEST_FILE_HEADER_SIZE );

                        writer.Seek( MANIFEST_FILE_HEADER_SIZE, System.IO.SeekOrigin.Begin );

                        foreach( var lEntryHeader in m_CacheManifest )
                        {
                            // Each entry is prefixed by its size so ReadManifest can skip to the
                            // next one. A size over 2048 makes loading reject the whole file.
                            int entrySize = lEntryHeader.Value.CalculateSizeInBytes();
                            writer.Write( entrySize);
                            lEntryHeader.Value.WriteToStream( writer );
                        }

                        // The patched value is the stream position after the last entry, which is
                        // the file length. For example, two entries each writing a 4-byte size and
                        // 100 bytes give 32 + 208 = 240.
                        int firstEntrySize = (int)writer.BaseStream.Position;
                        writer.Seek( currentPosition, System.IO.SeekOrigin.Begin );
                        writer.Write( firstEntrySize );

                        writer.Flush();
                    }

                    System.IO.File.Copy(lTmpManifestPath, lManifestPath, true );
                    return ICache.StatusCode.OK;
                }
                catch( Exception e )
                {
                    // Any failure, including the copy, is logged and reported as IO_EXCEPTION.
                    LogWarning( "WriteManifest -> Failed \n " + e );
                    return ICache.StatusCode.IO_EXCEPTION;
                }
            }
        }

        public CacheStats GetStats()
        {
            return m_CacheStats;
        }

        public ICache.ReadResult Read( uint hash, in ICache.ReadOptions options )
        {
            using( ReadPerformanceMarker.Auto() )
            {
                // Write mode is needed even for reads, because counters, LRU order and timestamps
                // change, and expired or corrupt entries are deleted.
                m_RWLock.EnterWriteLock();
                try
                {
                    ICache.ReadResult result = new ICache.ReadResult()
                    {
                        Status = ICache.StatusCode.OK,
                        Source = m_CacheSource
                    };
                    byte[] data = null;

                    // Every call counts an attempt. It then adds a miss, a hit or an exception, or
                    // none when data is not requested and the entry passes its checks.
                    m_CacheStats.IncrementAttemptCount();

                    if( m_CacheManifest.TryGetValue( hash, out var header ) )
                    {
                        // The age limit is checked first and deletes the entry. With a limit of
                        // 3600, timestamp 1000 and now 4600, 4600-1000 >= 3600, so the file and
                        // header are removed and NOT_FOUND is returned.
                        if( m_Options.m_MaxAgeInSeconds > 0 
                            && UnixTime.Now() - header.m_TimeStamp >= m_Options.m_MaxAgeInSeconds )
                        {
                            Delete( header.m_Hash );
                            m_CacheStats.IncrementMissCount();
                            result.Status = ICache.StatusCode.NOT_FOUND;
                            return result;
                        }

                        // Version and tag mismatches keep the entry and report INCORRECT_VERSION,
                        // so a caller with matching options can still read it.
                        if (options.HasVersion && header.m_Version != options.Version)
                        {
                            m_CacheStats.IncrementMissCount();
                            result.Status = ICache.StatusCode.INCORRECT_VERSION;
                            return result;
                        }

                        if (options.HasETag && String.CompareOrdinal(header.m_ETag, options.ETag) != 0)
                        {
                            m_CacheStats.IncrementMissCount();
                            result.Status = ICache.StatusCode.INCORRECT_VERSION;
                            return result;
                        }

                        // An expiration of -1 means none. An entry past its expiration stays on
                        // disk and is reported EXPIRED only to callers that ask to use expiration.
                        if( options.UseExpiration && header.m_Expiration > -1 && header.m_Expiration < UnixTime.Now() )
                        {
                            m_CacheStats.IncrementMissCount();
                            result.Status = ICache.StatusCode.EXPIRED;
                            return result;
                        }

                        // Entry files are named by the hash in uppercase hex without padding; for
                        // example, hash 255 gives FF.
                        string filepath = ZString.Format("{0}/{1}/{2:X}", m_CacheDirectory, m_CacheBucket, hash);

                        // The mode is read as bit flags: the 4 bit asks for the file path and the
                        // 2 bit for the file contents.
                        if (0 < ((int)options.Mode & 4))
                        {
                            result.FilePath = filepath;
                        }

                        if (0 < ((int)options.Mode & 2))
                        {
                            try
                            {
                                if (!FileRead(filepath, out data))
                                {
                                    throw new System.IO.IOException("Cache File Read Failed, filePath=" + filepath);
                                }
                                if (header.m_Format == (byte)EntryCompression.SNAPPY_COMPRESSION)
                                {
                                    throw new System.NotSupportedException();
                                }

                                // The checksum is computed over the bytes as stored on disk. A
                                // mismatch deletes the entry and counts as a miss with CRC_FAILED.
                                if (m_Options.m_CRC)
                                {
                                    uint lComputed = Crc32.Compute(data);
                                    if (header.m_CRC32 != lComputed)
                                    {
                                        LogError("Read -> Cache Entry CRC Check Failed - Invalidating... " +
                                                 header.m_CRC32.ToString());
                                        Delete(header.m_Hash);
                                        m_CacheStats.IncrementMissCount();
                                        result.Status = ICache.StatusCode.CRC_FAILED;
                                        return result;
                                    }
                                }

                                m_CacheStats.IncrementHitCount();
                                result.Data = data;

                            }
                            catch (Exception e)
                            {
                                // A failed read, including a missing file, deletes the entry so
                                // the manifest stops listing it, and counts an exception rather
                                // than a miss.
                                LogError("ReadCopy -> Exception = " + e.Message);
                                Delete( header.m_Hash );
                                m_CacheStats.IncrementExceptionCount();
                                result.Status = ICache.StatusCode.IO_EXCEPTION;
                                return result;
                            }
                        }
                        // Only a lookup that passed every check marks the entry most recently
                        // used. Refreshing its timestamp also restarts its max-age count.
                        TouchedCacheEntry( hash );
                        return result;
                    }

                    m_CacheStats.IncrementMissCount();
                    result.Status = ICache.StatusCode.NOT_FOUND;
                    return result;
                }
                finally
                {
                    m_RWLock.ExitWriteLock();
                }
            }
        }

        public ICache.StatusCode Write( uint hash, in ICache.WriteOptions options, in byte[] data )
        {
            using( WritePerformanceMarker.Auto() )
            {
                m_RWLock.EnterWriteLock();
                try
                {
                ICache.StatusCode status = ICache.StatusCode.OK;
                bool               identicalEntry = false;

                if( !m_Options.m_WritePermission ) 
                    return ICache.StatusCode.PERMISSION_FAILED;

                // A new hash starts from an empty header carrying only the hash. An existing hash
                // keeps fields such as size, CRC and format that this call may leave unchanged.
                if( !m_CacheManifest.TryGetValue( hash, out var headerOld ) )
                {
                    headerOld = ICache.EntryHeader.CreateEmpty();
                    headerOld.m_Hash = hash;
                }
                var headerNew = headerOld; //copy the old data.

                headerNew.m_Key       = options.Key;
                headerNew.m_Version   = options.Version;
                headerNew.m_ETag      = options.ETag;
                // Without an expiration in the options, the previous expiration is kept, or the
                // empty header's for a new hash.
                if (options.HasExpiration)
                {
                    headerNew.m_Expiration = options.Expiration;
                }
                // A write needs either data or a caller-supplied CRC; with neither, nothing is
                // stored.
                if( data == null && options.CRC32 == 0 )
                {
                    LogInfo("Cache Write Aborting - No Data");
                    return ICache.StatusCode.NO_DATA;
                }

                // The 2 bit of the write mode enables the data part. Without it, only key,
                // version, tag and expiration change in the manifest.
                if( 0 < ((int)options.WriteMode & 2) )
                {
                    // Without data, the caller's CRC stands in for a computed one. A CRC equal to
                    // the stored one marks the entry identical and skips the file write; with CRC
                    // checks off, no entry counts as identical.
                    if( m_Options.m_CRC )
                    {
                        uint crc32 = options.CRC32;
                        if( data != null )
                        {
                            crc32 = Crc32.Compute(data);
                        }
                        identicalEntry = headerNew.m_CRC32 == crc32;
                        headerNew.m_CRC32 = crc32;
                        if( headerNew.m_CRC32 == 0 )
                            LogError("Incorrect CRC");
                    }

                    // The file is written when the content changed or the hash is new. A CRC-only
                    // write to an existing entry updates only its header.
                    if( !identicalEntry && (data != null || !m_CacheManifest.ContainsKey( hash )) )
                    {
                        headerNew.m_Format = m_Options.m_Compressed ? (byte)EntryCompression.SNAPPY_COMPRESSION : (byte)EntryCompression.NONE;

                        try
                        {
                            if (headerNew.m_Format == (byte)EntryCompression.SNAPPY_COMPRESSION)
                            {
                                throw new System.NotSupportedException();
                            }

                            headerNew.m_CachedSizeInBytes = data.Length;

                            if (!FileWrite(
                                ZString.Format("{0}/{1}/{2:X}", m_CacheDirectory, m_CacheBucket, hash), data,
                                data.Length))
                            {
                                throw new System.IO.IOException("File Write Failed");
                            }

                            // Usage changes by the size difference; for example, replacing a
                            // 100-byte entry with 250 bytes adds 150.
                            m_CacheStats.MemoryUsageInBytes -= headerOld.m_CachedSizeInBytes;
                            m_CacheStats.MemoryUsageInBytes += headerNew.m_CachedSizeInBytes;
                        }
                        catch (Exception e)
                        {
                            LogError( "Write -> " + e.Message );
                            // A failed file write removes any existing entry for the hash, both
                            // header and file.
                            Delete( headerNew.m_Hash );
                            return ICache.StatusCode.IO_EXCEPTION;
                        }
                    }
                }

                // A new hash first gets a placeholder, which the next block replaces, so both
                // paths end with headerNew stored under the hash.
                if( !m_CacheManifest.ContainsKey( hash ) )
                {
                    lock( m_CacheManifest )
                    {
                        m_CacheManifest.TryAdd( hash, new ICache.EntryHeader() );
                    }
                }
                lock( m_CacheManifest )
                {
                    if( m_CacheManifest.ContainsKey( hash ) )
                    {
                        m_CacheManifest[hash] = headerNew;
                    }
                }

                TouchedCacheEntry( hash );

                // Expired entries go first so the capacity pass evicts fewer live ones. The entry
                // just touched has age zero and cannot be removed by the expiry pass.
                RemoveExpired();
                ReduceToCapcity();
                WriteManifest();
                // status is never changed after being set to OK, so a write that reaches this
                // point reports OK.
                return status;
                }
                finally
                {
                    m_RWLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Delete takes no lock itself. Read, Write and the eviction helpers call it while holding
        /// the write lock.
        /// </summary>
        public ICache.StatusCode Delete(uint lHash)
        {
            using (DeletePerformanceMarker.Auto())
            {
                ICache.StatusCode status = ICache.StatusCode.OK;

                if( !m_Options.m_WritePermission )
                {
                    LogWarning("Invalidate -> Options.WritePermission == false");
                    return ICache.StatusCode.PERMISSION_FAILED;
                }

                // The in-memory entry is removed before the file. If File.Delete throws, the entry
                // stays gone from memory, usage is not reduced and the manifest file is not
                // rewritten.
                if( m_CacheManifest.TryGetValue( lHash, out var lEntryHeader ) )
                {
                    if( !m_CacheManifest.Remove( lHash ) )
                    {
                        LogWarning( "Delete -> Failed to remove from manifest" );
                    }
                    m_CacheLRUList.Remove( lHash );

                    try
                    {
                        System.IO.File.Delete( ZString.Format("{0}/{1}/{2:X}", m_CacheDirectory, m_CacheBucket, lHash) );
                    
                        m_CacheStats.MemoryUsageInBytes -= lEntryHeader.m_CachedSizeInBytes;
                    }
                    catch( Exception e )
                    {
                        LogError( "Invalidate -> " + e.Message );
                        return ICache.StatusCode.IO_EXCEPTION;
                    }

                    WriteManifest();
                }
                else
                {
                    status = ICache.StatusCode.NOT_FOUND;
                }

                return status;

            }
        }

        public ICache.StatusCode Clear()
        {
            if( !m_Options.m_WritePermission )
            {
                LogWarning("Clear -> Options.WritePermission == false");
                return ICache.StatusCode.PERMISSION_FAILED;
            }

            // Memory state is emptied even if the directory removal below fails. Such failures are
            // only logged, and OK is still returned.
            m_CacheManifest.Clear();
            m_CacheLRUList.Clear();
            m_CacheStats.MemoryUsageInBytes = 0;

            try
            {
                // Deleting the bucket directory also removes the manifest file, so a later
                // ReadManifest finds none. The directory is then recreated for new writes.
                System.IO.Directory.Delete(ZString.Format("{0}/{1}", m_CacheDirectory, m_CacheBucket), true );
                System.IO.Directory.CreateDirectory( ZString.Format("{0}/{1}", m_CacheDirectory, m_CacheBucket) );


            }
            catch( Exception e )
            {
                LogError( "Clear -> " + e.Message );
            }

            return ICache.StatusCode.OK;
        }

        /// <summary>
        /// Moving the hash to the end keeps m_CacheLRUList ordered least to most recent. Unknown
        /// hashes are ignored.
        /// </summary>
        private void TouchedCacheEntry( uint lHash )
        {
            if( m_CacheManifest.TryGetValue( lHash, out var lEntryHeader ) )
            {
                m_CacheLRUList.Remove( lHash );
                m_CacheLRUList.Add( lHash );

                // The updated header is stored back so the new timestamp is kept and saved with
                // the next manifest write.
                lEntryHeader.m_TimeStamp = UnixTime.Now();
                m_CacheManifest[lHash] = lEntryHeader;
            }
        }

        private void ReduceToCapcity()
        {
            // A capacity of zero or below, such as the default -1, disables eviction.
            if( m_Options.m_CapcityInBytes > 0 && m_CacheLRUList.Count > 0 )
            {
                // Oldest entries go first until usage fits. With capacity 1000, usage 1300 and
                // oldest entries of 200 and 250 bytes, usage is 850 after two deletes, each of
                // which rewrites the manifest.
                while( m_CacheStats.MemoryUsageInBytes > m_Options.m_CapcityInBytes && m_CacheLRUList.Count > 0 )
                {
                    var key = m_CacheLRUList[0];
                    Delete( key );
                }
            }
        }
        private void RemoveExpired()
        {
            if( m_Options.m_MaxAgeInSeconds > 0 
                && m_CacheLRUList.Count > 0 )
            {
                long now = UnixTime.Now();
                // Walking backwards keeps the index valid while Delete removes the current hash:
                // items after i shift, but items before it do not.
                for( int i = (m_CacheLRUList.Count - 1); i >= 0; --i )
                {
                    var entryHeader = m_CacheManifest[m_CacheLRUList[i]];
                    // Age is measured from the last touch; with a limit of 60, an entry touched 60
                    // seconds ago is removed.
                    if( (now - entryHeader.m_TimeStamp) >= m_Options.m_MaxAgeInSeconds )
                    {
                        Delete( entryHeader.m_Hash );
                    }
                }
            }
        }

        /// <summary>
        /// Subclasses can override the file hooks to change where entry bytes are stored. Failures
        /// are logged and returned as false instead of thrown.
        /// </summary>
        protected virtual bool FileRead( string lPath, out byte[] lData )
        {
            bool success = false;
            lData = null;
            try
            {
                using( System.IO.FileStream fileStream = new System.IO.FileStream( lPath, System.IO.FileMode.Open, System.IO.FileAccess.Read ) )
                {
                    lData = new byte[fileStream.Length];
                    fileStream.Read( lData, 0, lData.Length );
                    success = true;
                }
            }
            catch( Exception e )
            {
                LogWarning( "FileRead -> Exception = " + e.Message );
                success = false;
            }
            return success;
        }

        protected virtual bool FileWrite( string lPath, byte[] lData, int lDataSizeInBytes )
        {
            bool success = false;
            try
            {
                // FileMode.Create truncates an existing entry file, so rewriting a hash leaves no
                // old trailing bytes.
                using( System.IO.FileStream fileStream = new System.IO.FileStream( lPath, System.IO.FileMode.Create ) )
                {
                    fileStream.Write( lData, 0, lDataSizeInBytes );
                    success = true;
                }
            }
            catch( Exception e )
            {
                LogWarning( "FileWrite -> Exception = " + e.Message );
                success = false;
            }

            return success;
        }

        protected virtual bool FileExists( string lPath )
        {
            return System.IO.File.Exists( lPath );
        }

        protected void LogInfo( string lMessage )
        {
            // Each message is prefixed with the runtime type name and bucket, so logs from several
            // caches can be told apart.
            LogService.Log( ZString.Format( "{0} : {1} - {2}", GetType().Name, m_CacheBucket, lMessage ) );
        }
        protected void LogWarning( string lMessage )
        {
            LogService.LogWarning( ZString.Format( "{0} : {1} - {2}", GetType().Name, m_CacheBucket, lMessage ) );
        }
        protected void LogError( string lMessage )
        {
            LogService.LogError( ZString.Format( "{0} : {1} - {2}", GetType().Name, m_CacheBucket, lMessage ) );
        }

        ICache.ReadResult ICache.Read(uint hash, in ICache.ReadOptions options)
        {
            return this.Read(hash, options);
        }
        ICache.StatusCode ICache.Write(uint hash, in ICache.WriteOptions options, in byte[] data)
        {
            return this.Write(hash, options, data);
        }
    }
}
