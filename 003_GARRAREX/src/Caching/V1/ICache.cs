/*
 * Defines the contract and shared data types for hash-keyed byte caches. String keys are hashed by
 * `m_HashFunction`, and each public key-based call wraps the matching abstract hash-based method
 * in a task and returns it as a Future. `ReadOptions` and `WriteOptions` are fluent value types
 * that carry version, CRC32, ETag and expiration rules into those methods. `EntryHeader` holds
 * per-entry metadata and reads or writes it in a binary layout that depends on the manifest
 * version. The last members open a file stream and write raw bytes through it.
 */
using System;
using System.IO;
using Cysharp.Text;
using GARRAREX.Async;
using GARRAREX.Async.Tasks;
using GARRAREX.Containers;
using GARRAREX.Utils.Hashing;

namespace GARRAREX.Caching.V1
{
    /// <summary>
    /// Subclasses set `m_HashFunction` and implement the protected hash-based members, which the
    /// public string-keyed wrappers below dispatch to.
    /// </summary>
    public abstract class ICache
    {
        /// <summary>
        /// Several names share the value 0, so a status written under any of them compares equal to
        /// `OK`.
        /// </summary>
        public enum StatusCode
        {
            OK = 0,
            /// <summary>OK, under the names the game also reads.</summary>
            Success = OK,
            NO_ERROR = OK,
            CRC_FAILED = 1,
            PERMISSION_FAILED = 2,
            IO_EXCEPTION = 3,
            INVALID_DATA = 4,
            INCORRECT_VERSION = 5,
            EXPIRED = 6,
            NOT_FOUND = 7,
            NO_DATA = 8,
            SUCCESS = OK
        }

        /// <summary>
        /// Each setter changes this struct and returns a copy of it, so calls chain as in
        /// `ReadOptions.Default().SetVersion(3).SetCRC(c)`. A bare `new ReadOptions()` has
        /// `UseExpiration` false, unlike `Default()`.
        /// </summary>
        public struct ReadOptions
        {
            public bool UseExpiration { get; private set; }
            public bool HasVersion { get; private set; }
            public bool HasCRC32 { get; private set; }
            public bool HasETag { get; private set; }
            public int Version { get; private set; }
            public uint CRC32 { get; private set; }
            public string ETag { get; private set; }

            public ReadOptions SetUseExpiration(bool lUseExpiration)
            {
                UseExpiration = lUseExpiration;
                return this;
            }

            /// <summary>
            /// Versions below -1 are clamped to -1, and -1 turns version checking off. For example,
            /// -5 gives Version -1 and HasVersion false, while 0 gives HasVersion true.
            /// </summary>
            public ReadOptions SetVersion(int lVersion)
            {
                Version = Math.Max(-1, lVersion);
                HasVersion = Version > -1;
                return this;
            }

            /// <summary>
            /// Any value, including 0, turns the CRC check on; there is no way to turn it back off
            /// on this instance.
            /// </summary>
            public ReadOptions SetCRC(uint lCRC)
            {
                HasCRC32 = true;
                CRC32 = lCRC;
                return this;
            }

            /// <summary>
            /// A null or empty ETag turns ETag matching off, but the value is still stored.
            /// </summary>
            public ReadOptions SetETag(string eTag)
            {
                HasETag = !string.IsNullOrEmpty(eTag);
                ETag = eTag;

                return this;
            }

            public static ReadOptions Default(){
                return new ReadOptions
                {
                    UseExpiration = true,
                    HasVersion = false,
                    HasCRC32 = false,
                    HasETag = false,
                    Version = 0,
                    CRC32 = 0,
                    ETag = default
                };
            }
        }

        /// <summary>
        /// Carries the metadata stored with a written entry, using the same chain-by-copy setters
        /// as `ReadOptions`.
        /// </summary>
        public struct WriteOptions
        {
            public ushort Version { get; private set; }
            public uint CRC32 { get; private set; }
            public string ETag { get; private set; }
            public bool HasExpiration { get; private set; }
            public long Expiration { get; private set; }

            public WriteOptions SetVersion(ushort lVersion)
            {
                this.Version = lVersion;
                return this;
            }

            public WriteOptions SetCRC32(uint lCRC32)
            {
                this.CRC32 = lCRC32;
                return this;
            }

            public WriteOptions SetETag(string lETag)
            {
                ETag = lETag;
                return this;
            }

            /// <summary>
            /// Any value of -1 or less means no expiration. For example, -1 leaves HasExpiration
            /// false, while 0 sets it true.
            /// </summary>
            public WriteOptions SetExpiration(long lExpiration)
            {
                Expiration = lExpiration;
                HasExpiration = Expiration > -1;

                return this;
            }

            public static WriteOptions Default()
            {
                return new WriteOptions
                {
                    Version = 0,
                    CRC32 = 0,
                    ETag = null,
                    HasExpiration = false,
                    Expiration = 0
                };
            }

            /// <summary>
            /// Rebuilds write options from a stored header so an entry can be copied into another
            /// cache with the same version, CRC, ETag and expiration.
            /// </summary>
            public static WriteOptions Create(EntryHeader lEntryHeader)
            {
                var lOptions = new WriteOptions();
                lOptions.Version = lEntryHeader.m_Version;
                lOptions.CRC32 = lEntryHeader.m_CRC32;
                lOptions.ETag = lEntryHeader.m_ETag;
                lOptions.HasExpiration = lEntryHeader.m_Expiration > -1;
                lOptions.Expiration = lEntryHeader.m_Expiration;

                return lOptions;
            }
        }

        /// <summary>
        /// Metadata kept per cached entry. Its field order matches the serialized order used by
        /// `CreateFromStream` and `WriteToStream`.
        /// </summary>
        public class EntryHeader
        {
            public uint m_Hash;
            public string m_Key;

            public ushort m_Version;
            public int m_Format;
            public long m_TimeStamp;
            public string m_ETag;
            public long m_Expiration;

            public uint m_CRC32;
            public int m_RawSizeInBytes;
            public int m_CachedSizeInBytes;

            public EntryHeader()
            {
                // -1 is the "never expires" marker tested by the `> -1` checks elsewhere.
                m_Expiration = -1;
            }

            /// <summary>
            /// Wraps the bytes in a reader and delegates to `CreateFromStream`; both streams are
            /// disposed once the header is returned.
            /// </summary>
            public static EntryHeader CreateFromBytes(byte[] lData, ushort lManifestVersion = 0)
            {
                EntryHeader lEntryHeader = new EntryHeader();

                using (var lMemoryReadStream = new MemoryStream(lData))
                {
                    using (var lBinaryReadStream = new BinaryReader(lMemoryReadStream))
                    {
                        return ICache.EntryHeader.CreateFromStream(lBinaryReadStream, lManifestVersion);
                    }
                }
            }

            /// <summary>
            /// The layout grows with the manifest version. Version 4 or higher adds the key and the
            /// expiration, and version 2 or higher adds the ETag. The fields must be read in
            /// exactly this order, or every later field is misread.
            /// </summary>
            public static EntryHeader CreateFromStream(BinaryReader lReader, ushort lManifestVersion = 0)
            {
                var lEntryHeader = new EntryHeader();

                // The hash always comes first in every version.
                lEntryHeader.m_Hash =  lReader.ReadUInt32();

                if (lManifestVersion >= 4)
                {
                    var lKeyLength = lReader.ReadInt32();
                    if (lKeyLength > 0)
                    {
                        // Lengths count characters, not bytes, because `ReadChars` decodes with
                        // the reader's encoding. A length of 0 or less leaves `m_Key` null.
                        if (lKeyLength > 512)
                        {
                            throw new Exception("Key is an unexpected length");
                        }

                        var lKeyChars = lReader.ReadChars(lKeyLength);
                        lEntryHeader.m_Key = new string(lKeyChars);
                    }
                }

                lEntryHeader.m_Version = lReader.ReadUInt16();
                lEntryHeader.m_Format = lReader.ReadByte();
                lEntryHeader.m_TimeStamp = lReader.ReadInt64();

                // Read ETag
                if (lManifestVersion >= 2)
                {
                    // Version 2 stores one extra boolean before the ETag length; it is read only
                    // to skip it.
                    if (lManifestVersion < 3)
                    {
                        lReader.ReadBoolean();
                    }

                    var lETagLength = lReader.ReadInt32();
                    if (lETagLength > 0)
                    {
                        // 34 characters is the largest ETag accepted, and `WriteToStream` enforces
                        // the same limit when writing.
                        if (lETagLength > 34)
                        {
                            throw new Exception("ETag is an unexpected length");
                        }

                        var lETagChars = lReader.ReadChars(lETagLength);
                        lEntryHeader.m_ETag = new string(lETagChars);
                    }
                }

                // Older layouts carry no expiration, so they get the -1 "never expires" marker.
                if (lManifestVersion >= 4)
                {
                    lEntryHeader.m_Expiration = lReader.ReadInt64();
                }
                else
                {
                    lEntryHeader.m_Expiration = -1L;
                }

                lEntryHeader.m_CRC32 = lReader.ReadUInt32();
                lEntryHeader.m_RawSizeInBytes = lReader.ReadInt32();
                lEntryHeader.m_CachedSizeInBytes = lReader.ReadInt32();

                return lEntryHeader;
            }

            /// <summary>
            /// Copies every field, so changes to the copy do not reach the source header.
            /// </summary>
            public static EntryHeader CreateCopy(EntryHeader lEntry)
            {
                var lEntryHeader = new EntryHeader();
                lEntryHeader.m_Hash = lEntry.m_Hash;
                lEntryHeader.m_Key = lEntry.m_Key;
                lEntryHeader.m_Version = lEntry.m_Version;
                lEntryHeader.m_Format = lEntry.m_Format;
                lEntryHeader.m_TimeStamp = lEntry.m_TimeStamp;
                lEntryHeader.m_ETag = lEntry.m_ETag;
                lEntryHeader.m_Expiration = lEntry.m_Expiration;
                lEntryHeader.m_CRC32 = lEntry.m_CRC32;
                lEntryHeader.m_RawSizeInBytes = lEntry.m_RawSizeInBytes;
                lEntryHeader.m_CachedSizeInBytes = lEntry.m_CachedSizeInBytes;

                return lEntryHeader;
            }

            /// <summary>
            /// Always writes the layout that `CreateFromStream` reads when the manifest version is
            /// 4 or higher. `BinaryWriter.Write(char[])` adds no length prefix, which is why each
            /// character count is written before the characters.
            /// </summary>
            public void WriteToStream(BinaryWriter lWriteStream)
            {
                lWriteStream.Write(m_Hash);

                // An empty or null key still writes a length of 0, so the reader's field positions
                // stay aligned.
                if (!string.IsNullOrEmpty(m_Key))
                {
                    var lChars = m_Key.ToCharArray();

                    lWriteStream.Write(lChars.Length);
                    if (lChars.Length > 0)
                    {
                        lWriteStream.Write(lChars);
                    }
                }
                else
                {
                    lWriteStream.Write(0);
                }

                lWriteStream.Write(m_Version);
                lWriteStream.Write((byte) m_Format);
                lWriteStream.Write(m_TimeStamp);

                var lETagCharArray = !string.IsNullOrEmpty(m_ETag) ? m_ETag.ToCharArray() : null;
                var lETagLength = lETagCharArray != null ? lETagCharArray.Length : 0;

                // An ETag longer than 34 characters is written as length 0 and dropped, which
                // keeps the output within the reader's limit.
                if (lETagLength > 34)
                {
                    lETagLength = 0;
                }

                lWriteStream.Write(lETagLength);
                if (lETagLength > 0)
                {
                    lWriteStream.Write(lETagCharArray);
                }

                lWriteStream.Write(m_Expiration);

                lWriteStream.Write(m_CRC32);
                lWriteStream.Write(m_RawSizeInBytes);
                lWriteStream.Write(m_CachedSizeInBytes);
            }
        }


        /// <summary>
        /// Turns a string key into the uint hash that every storage method uses. The public
        /// string-keyed methods call it on the calling thread before creating their task.
        /// </summary>
        protected Func<string, uint> m_HashFunction;

        public abstract CacheStats GetStats();
        protected internal abstract bool Exists(uint lHash, ReadOptions lOptions);
        protected internal abstract Pair<StatusCode, byte[]> Read(uint lHash, ReadOptions lOptions);
        protected internal abstract Pair<StatusCode, EntryHeader> ReadHeader(uint lHash, ReadOptions lOptions);
        protected internal abstract StatusCode Write(uint lHash, WriteOptions lOptions, byte[] lValue);
        protected internal abstract StatusCode Write(uint lHash, WriteOptions lOptions, byte[] lValue, uint crc32);
        protected internal abstract StatusCode WriteHeader(uint lHash, WriteOptions lOptions);
        protected internal abstract StatusCode Invalidate(uint lKey);
        protected internal abstract void _Clear();
        
        /// <summary>
        /// Default hash for subclasses, based on Murmur3 over the key string.
        /// </summary>
        public static uint StringHashFunction(string data)
        {
            return Murmur3.Hash(data);
        }
        
        /// <summary>
        /// Each string-keyed wrapper follows the same pattern. It hashes the key immediately, binds
        /// the hash and options to the matching abstract method in a `FuncTask`, passes the task to
        /// `ExecuteOnMainThread`, and returns the task as a Future.
        /// </summary>
        public Future<bool> Exists(string lKey, ReadOptions lOptions)
        {
            var lHash = m_HashFunction(lKey);

            var lHandle = new FuncTask<uint, ReadOptions, bool>(Exists, lHash, lOptions, "ICache::Exists");
            lHandle.ExecuteOnMainThread();

            return lHandle;
        }

        public Future<Pair<StatusCode, byte[]>> Read(string lKey, ReadOptions lOptions)
        {
            var lHash = m_HashFunction(lKey);

            var lHandle = new FuncTask<uint, ReadOptions, Pair<StatusCode, byte[]>>(Read, lHash, lOptions, "ICache::Read");
            lHandle.ExecuteOnMainThread();

            return lHandle;
        }

        public Future<Pair<StatusCode, EntryHeader>> ReadHeader(string lKey, ReadOptions lOptions)
        {
            var lHash = m_HashFunction(lKey);

            var lHandle = new FuncTask<uint, ReadOptions, Pair<StatusCode, EntryHeader>>(ReadHeader, lHash, lOptions, "ICache::ReadHeader");
            lHandle.ExecuteOnMainThread();

            return lHandle;
        }

        /// <summary>
        /// Exists, Read and ReadHeader with the default read options (expiration checked, nothing else).
        /// </summary>
        public Future<bool> Exists(string lKey)
        {
            return Exists(lKey, ReadOptions.Default());
        }

        public Future<Pair<StatusCode, byte[]>> Read(string lKey)
        {
            return Read(lKey, ReadOptions.Default());
        }

        public Future<Pair<StatusCode, EntryHeader>> ReadHeader(string lKey)
        {
            return ReadHeader(lKey, ReadOptions.Default());
        }

        public Future<StatusCode> Write(string lKey, WriteOptions lOptions, byte[] lValue)
        {
            var lHash = m_HashFunction(lKey);

            var lHandle = new FuncTask<uint, WriteOptions, byte[], StatusCode>(Write, lHash, lOptions, lValue, "ICache::Write");
            lHandle.ExecuteOnMainThread();

            return lHandle;
        }

        /// <summary>
        /// Lets the caller provide a CRC32 already computed for `lValue` instead of having the
        /// cache compute one.
        /// </summary>
        public Future<StatusCode> Write(string lKey, WriteOptions lOptions, byte[] lValue, uint crc32)
        {
            var lHash = m_HashFunction(lKey);

            var lHandle = new FuncTask<uint, WriteOptions, byte[], uint, StatusCode>(Write, lHash, lOptions, lValue, crc32, "ICache::Write");
            lHandle.ExecuteOnMainThread();

            return lHandle;
        }

        public Future<StatusCode> WriteHeader(string lKey, WriteOptions lOptions)
        {
            var lHash = m_HashFunction(lKey);

            var lHandle = new FuncTask<uint, WriteOptions, StatusCode>(WriteHeader, lHash, lOptions, "ICache::WriteHeader");
            lHandle.ExecuteOnMainThread();

            return lHandle;
        }

        public Future<StatusCode> Invalidate(string lKey)
        {
            var lHash = m_HashFunction(lKey);

            var lHandle = new FuncTask<uint, StatusCode>(Invalidate, lHash, "ICache::Invalidate");
            lHandle.ExecuteOnMainThread();

            return lHandle;
        }

        /// <summary>
        /// `_Clear` runs through the same main-thread task path as the other operations.
        /// </summary>
        public Future Clear()
        {
            var lHandle = new ActionTask(_Clear, "ICache::Clear");
            lHandle.ExecuteOnMainThread();
            
            return lHandle;
        }
        
        /// <summary>
        /// Returns false with a null stream on any failure. The exception is swallowed, so callers
        /// must check the result or the stream. `FileMode.Create` truncates an existing file, and
        /// other readers may open it while it is being written.
        /// </summary>
        protected virtual bool FileWriteStream(string lPath, out Stream lStream)
        {
            // Checked outside the try block, so a null path throws instead of returning false.
            if (lPath == null) throw new NullReferenceException();

            bool lSuccess = false;
            lStream = null;

            try
            {
                lStream = new FileStream(lPath, FileMode.Create, FileAccess.Write, FileShare.Read, 16 * 1024, FileOptions.SequentialScan);
                lSuccess = true;
            }
            catch (Exception)
            {}
            
            return lSuccess;
        }

        /// <summary>
        /// Builds the path from two empty segments plus the key and the marker "0", so key "abc"
        /// gives "//abc_0". The returned CRC is always 0, and `lStream` is null when the open
        /// fails.
        /// </summary>
        public uint Write(string lKey, object lOptions, out Stream lStream)
        {
            var lMarkupStr = "0";
            var lFilename = ZString.Format("{0}/{1}/{2}_{3}", "", "", lKey, lMarkupStr);

            var crc32 = 0u;
            FileWriteStream(lFilename, out lStream);

            return crc32;
        }

        /// <summary>
        /// Returns `IO_EXCEPTION` (3) as a uint when no stream could be opened. Otherwise it writes
        /// every byte, disposes the stream, and returns 0, which equals `OK`.
        /// </summary>
        public uint Write(string lKey, object lOptions, byte[] lData)
        {
            Stream lWriteHandle;
            Write(lKey, lOptions, out lWriteHandle);
            if (lWriteHandle == null)
            {
                return (uint) StatusCode.IO_EXCEPTION;
            }

            using (lWriteHandle)
            {
                lWriteHandle.Write(lData, 0, lData.Length);
            }

            return 0;
        }
    }
}
