/*
 * Defines the contract each cache tier meets, keyed by a uint hash of a string key, together with
 * the value types that pass through it. Callers build ReadOptions or WriteOptions with chained
 * setters and pass them to Read or Write. They get back a ReadResult carrying a StatusCode, the
 * entry's EntryHeader and, on request, its data. EntryHeader is also the binary record in a
 * manifest: CreateFromStream parses layouts that differ at manifest versions 2, 3 and 4, while
 * WriteToStream emits the version-4 layout.
 */
using GARRAREX.Caching.V1;
using GARRAREX.Utils.Hashing;
using System;
using System.IO;

namespace GARRAREX.Caching.V2
{
    public interface ICache
    {
        CacheStats GetStats();
        ReadResult Read(uint hash, in ReadOptions options);
        StatusCode Write(uint hash, in WriteOptions options, in byte[] data = null);
        StatusCode Delete(uint hash);
        StatusCode Clear();

        /// <summary>
        /// DATA is bit 1 (value 2), while NONE, META_ONLY and OverrideHeaderOnly all equal 0. A
        /// tier therefore tells a header-only write apart by testing the DATA bit.
        /// </summary>
        [Flags]
        public enum WriteMode
        {
            NONE = (0 << 0),
            DATA = (1 << 1),
            META_ONLY = (0),
            /// <summary>Rewrites only the header (ETag, expiry) of the entry already held.</summary>
            OverrideHeaderOnly = META_ONLY,
        }

        /// <summary>
        /// HEADER equals NONE (0), so a read with either asks for status and header only. ALL is 6,
        /// setting both the DATA (2) and FILEPATH (4) bits.
        /// </summary>
        [Flags]
        public enum ReadMode
        {
            NONE = (0 << 0),
            HEADER = (0),
            DATA = (1 << 1),
            FILEPATH = (1 << 2),
            ALL = DATA | FILEPATH,
            Standard = DATA,
            /// <summary>The resource's file alone, by its path (the asset bundle handler opens the cached file), without its data.</summary>
            ONLY_RESOURCE = FILEPATH
        }

        /// <summary>
        /// Aliases share the values of the names they point at, so comparisons by value treat
        /// PERSISTENT, INDB and HDD_CACHE as one source.
        /// </summary>
        public enum Source
        {
            NONE,
            APP_CACHE,
            HDD_CACHE,
            RAM_CACHE,
            UNKNOWN,
            NETWORK,
            /// <summary>The game's names for the same sources: the app's bundled cache, the disk, memory.</summary>
            APP = APP_CACHE,
            PERSISTENT = HDD_CACHE,
            VOLATILE = RAM_CACHE,
            /// <summary>Held in the persistent store.</summary>
            INDB = HDD_CACHE,
            None = NONE
        }

        /// <summary>
        /// Each setter assigns on the struct it is called on and returns a copy, so a chain must be
        /// assigned from its last call.
        /// </summary>
        public struct WriteOptions
        {
            #region Properties
            public string Key { get; private set; }
            public UInt16 Version { get; private set; }
            public UInt32 CRC32 { get; private set; }
            public string ETag { get; private set; }
            public bool HasExpiration { get; private set; }
            public Int64 Expiration { get; private set; }
            public WriteMode WriteMode { get; private set; }
            #endregion

            #region Setters
            public WriteOptions SetKey(string lKey) { Key = lKey; return this; }
            public WriteOptions SetVersion(UInt16 lVersion) { Version = lVersion; return this; }
            public WriteOptions SetWriteMode(WriteMode lWriteMode) { WriteMode = lWriteMode; return this; }
            public WriteOptions SetCRC32(UInt32 lCRC32) { CRC32 = lCRC32; return this; }
            public WriteOptions SetETag(string lETag) { ETag = lETag; return this; }
            /// <summary>
            /// HasExpiration follows the value: SetExpiration(-1) clears it and SetExpiration(0)
            /// sets it.
            /// </summary>
            public WriteOptions SetExpiration(long lExpiration) { Expiration = lExpiration; HasExpiration = Expiration > -1; return this; }
            #endregion

            /// <summary>
            /// Only WriteMode is set, to DATA. Version, CRC and expiration stay zero with
            /// HasExpiration false, and Key and ETag stay null.
            /// </summary>
            public static WriteOptions Default()
            {
                return new WriteOptions()
                {
                    WriteMode = WriteMode.DATA,
                };
            }

            /// <summary>
            /// Rebuilds write options from a stored header so one tier can copy an entry into
            /// another. Key is not carried over, and the mode is always DATA.
            /// </summary>
            public static WriteOptions Create(in EntryHeader lEntryHeader)
            {
                return new WriteOptions() 
                {
                    Version = lEntryHeader.m_Version,
                    CRC32 = lEntryHeader.m_CRC32,
                    ETag = lEntryHeader.m_ETag,
                    HasExpiration = (lEntryHeader.m_Expiration > -1L),
                    Expiration = lEntryHeader.m_Expiration,
                    WriteMode = WriteMode.DATA,
                };
            }
        }

        /// <summary>
        /// Each Has flag tells a tier whether to check the matching value; a value without its flag
        /// is ignored. Setters return copies as in WriteOptions.
        /// </summary>
        public struct ReadOptions
        {
            #region Props
            public bool UseExpiration { get; private set; }
            public bool HasVersion { get; private set; }
            public bool HasCRC32 { get; private set; }
            public bool HasETag { get; private set; }
            public ReadMode Mode { get; private set; }
            public int Version { get; private set; }
            public UInt32 CRC32 { get; private set; }
            public string ETag { get; private set; }
            #endregion
            #region Setters
            public ReadOptions SetMode(ReadMode lMode)
            {
                this.Mode = lMode;
                return this;
            }
            public ReadOptions SetUseExpiration(bool lUseExpiration)
            {
                this.UseExpiration = lUseExpiration;
                return this;
            }
            public ReadOptions SetVersion(int lVersion)
            {
                // Clamps anything below -1 to -1 and enables the check only for 0 or more. For
                // example, SetVersion(-5) leaves Version at -1 and HasVersion false.
                this.Version = Math.Max(-1, lVersion);
                this.HasVersion = this.Version > -1;
                return this;
            }
            public ReadOptions SetCRC(UInt32 lCRC)
            {
                // Any CRC, zero included, turns the check on, and no setter turns it back off.
                this.HasCRC32 = true;
                this.CRC32 = lCRC;
                return this;
            }
            public ReadOptions SetETag(string eTag)
            {
                // A null or empty ETag turns the ETag check off.
                this.HasETag = !string.IsNullOrEmpty(eTag);
                ETag = eTag;
                return this;
            }
            #endregion

            /// <summary>
            /// Expiry checks are on and Mode is NONE, so a default read returns only status and
            /// header.
            /// </summary>
            public static ReadOptions Default()
            {
                return new ReadOptions()
                {
                    UseExpiration = true,
                    HasVersion = false,
                    HasCRC32 = false,
                    HasETag = false,
                    Mode = ReadMode.NONE,
                    Version = 0,
                    CRC32 = 0,
                    ETag = null,
                };
            }
        }

        /// <summary>
        /// Per-entry metadata, used both in memory and as one serialized manifest record. An
        /// m_Expiration of -1 means the entry never expires, and m_TimeStamp is compared against
        /// UnixTime.Now().
        /// </summary>
        public struct EntryHeader
        {
            /// <summary>
            /// Limits are in characters. Reading throws past them, and writing stores the field as
            /// absent.
            /// </summary>
            public const int k_KeyMaxSizeInBytes = 512;
            public const int k_ETagMaxSizeInBytes = 34;

            public UInt32 m_Hash;
            public string m_Key;
            public UInt16 m_Version;
            public int m_Format;
            public Int64 m_TimeStamp;
            public string m_ETag;
            public Int64 m_Expiration;
            public UInt32 m_CRC32;
            public int m_RawSizeInBytes;
            public int m_CachedSizeInBytes;

            /// <summary>
            /// Same as default(EntryHeader) except m_Expiration, which is -1 so an empty header
            /// never counts as expired.
            /// </summary>
            public static EntryHeader CreateEmpty()
            {
                var entryHeader = new EntryHeader();
                entryHeader.m_Hash = 0;
                entryHeader.m_Key = null;
                entryHeader.m_Version = 0;
                entryHeader.m_Format = 0;
                entryHeader.m_TimeStamp = 0;
                entryHeader.m_ETag = null;
                entryHeader.m_Expiration = -1;
                entryHeader.m_CRC32 = 0;
                entryHeader.m_RawSizeInBytes = 0;
                entryHeader.m_CachedSizeInBytes = 0;
                return entryHeader;
            }

            public static EntryHeader CreateFromBytes(byte[] lData, UInt16 lManifestVersion = 0)
            {
                using (var memoryStream = new MemoryStream(lData))
                {
                    using (var readStream = new BinaryReader(memoryStream))
                    {
                        return CreateFromStream(readStream, lManifestVersion);
                    }
                }
            }

            /// <summary>
            /// Field order depends on the manifest version. The key exists from version 4, the ETag
            /// from version 2, with an extra bool only in version 2, and the expiration from
            /// version 4 (otherwise -1). A length of zero or less leaves the key or ETag null; a
            /// length over its limit throws.
            /// </summary>
            public static EntryHeader CreateFromStream(BinaryReader lReader, UInt16 lManifestVersion = 0)
            {
                var entryHeader = new EntryHeader();
                entryHeader.m_Hash = lReader.ReadUInt32();
                if (lManifestVersion >= 0x0004)
                {
                    var keyLength = lReader.ReadInt32();
                    if (keyLength > 0)
                    {
                        if (keyLength > EntryHeader.k_KeyMaxSizeInBytes)
                        {
                            throw new Exception("Key is an unexpected length");
                        }
                        // ReadChars takes a character count, matching the character count
                        // WriteToStream stores as the length.
                        entryHeader.m_Key = new string(lReader.ReadChars(keyLength));
                    }
                }
                entryHeader.m_Version = lReader.ReadUInt16();
                entryHeader.m_Format = lReader.ReadByte();
                entryHeader.m_TimeStamp = lReader.ReadInt64();
                if (lManifestVersion >= 0x0002)
                {
                    //NOTE: There was a bool value include in the meta version, removed in version 3
                    if (lManifestVersion < 0x0003)
                    {
                        lReader.ReadBoolean();
                    }
                    var eTagLength = lReader.ReadInt32();
                    if (eTagLength > 0)
                    {
                        if (eTagLength > EntryHeader.k_ETagMaxSizeInBytes)
                        {
                            throw new Exception("ETag is an unexpected length");
                        }
                        entryHeader.m_ETag = new string(lReader.ReadChars(eTagLength));
                    }
                }
                if (lManifestVersion >= 0x0004)
                {
                    entryHeader.m_Expiration = lReader.ReadInt64();
                }
                else
                {
                    entryHeader.m_Expiration = -1;
                }
                entryHeader.m_CRC32 = lReader.ReadUInt32();
                entryHeader.m_RawSizeInBytes = lReader.ReadInt32();
                entryHeader.m_CachedSizeInBytes = lReader.ReadInt32();
                return entryHeader;
            }

            /// <summary>
            /// Copies every field; a plain struct assignment would copy the same fields.
            /// </summary>
            public static EntryHeader CreateCopy(EntryHeader lEntry)
            {
                return new EntryHeader()
                {
                    m_Hash = lEntry.m_Hash,
                    m_Key = lEntry.m_Key,
                    m_Version = lEntry.m_Version,
                    m_Format = lEntry.m_Format,
                    m_TimeStamp = lEntry.m_TimeStamp,
                    m_ETag = lEntry.m_ETag,
                    m_Expiration = lEntry.m_Expiration,
                    m_CRC32 = lEntry.m_CRC32,
                    m_RawSizeInBytes = lEntry.m_RawSizeInBytes,
                    m_CachedSizeInBytes = lEntry.m_CachedSizeInBytes
                };
            }

            /// <summary>
            /// Counts the bytes of a version-4 record at one byte per key and ETag character, which
            /// matches what WriteToStream emits for ASCII text under BinaryWriter's default UTF-8.
            /// Over-long fields add nothing because they are written with length zero. Empty key
            /// and ETag give 43 bytes; key abc with a 32-character ETag gives 78.
            /// </summary>
            public int CalculateSizeInBytes()
            {
                int entrySizeInBytes = 0;
                entrySizeInBytes += sizeof(UInt32);
                entrySizeInBytes += sizeof(int);
                if (!string.IsNullOrEmpty(m_Key) && m_Key.Length <= k_KeyMaxSizeInBytes)
                {
                    entrySizeInBytes += m_Key.Length;
                }
                entrySizeInBytes += sizeof(UInt16);
                entrySizeInBytes += sizeof(byte);
                entrySizeInBytes += sizeof(Int64);
                entrySizeInBytes += sizeof(int);
                if (!string.IsNullOrEmpty(m_ETag) && m_ETag.Length <= k_ETagMaxSizeInBytes)
                {
                    entrySizeInBytes += m_ETag.Length;
                }
                entrySizeInBytes += sizeof(Int64);
                entrySizeInBytes += sizeof(UInt32);
                entrySizeInBytes += sizeof(int);
                entrySizeInBytes += sizeof(int);
                return entrySizeInBytes;
            }

            /// <summary>
            /// Always writes the version-4 layout, so its records must be parsed with a manifest
            /// version of 4 or more to line up with CreateFromStream.
            /// </summary>
            public void WriteToStream(BinaryWriter lWriteStream)
            {
                //Write m_Hash
                lWriteStream.Write(m_Hash);
                //Write m_Key
                if (!string.IsNullOrEmpty(m_Key))
                {
                    var keyCharArray = m_Key.ToCharArray();
                    var keyLength = keyCharArray.Length;
                    // An over-long key is stored as absent, so readers never see a prefix above
                    // the limit.
                    if (keyLength > k_KeyMaxSizeInBytes)
                    {
                        keyLength = 0;
                    }
                    lWriteStream.Write(keyLength);
                    if (keyLength > 0)
                    {
                        lWriteStream.Write(keyCharArray);
                    }
                }
                else
                {
                    // A zero length stands for a null or empty key, which reading turns back into
                    // null.
                    lWriteStream.Write(0);
                }
                //Write m_Version
                lWriteStream.Write(m_Version);
                //Write m_Format
                lWriteStream.Write((byte)m_Format);
                //Write m_TimeStamp
                lWriteStream.Write(m_TimeStamp);
                //Write m_ETag
                if (!string.IsNullOrEmpty(m_ETag))
                {
                    var eTagCharArray = m_ETag.ToCharArray();
                    var eTagLength = eTagCharArray.Length;
                    if (eTagLength > k_ETagMaxSizeInBytes)
                    {
                        //Invalidate the eTag, they weren't generated by eTagger
                        eTagLength = 0;
                    }
                    lWriteStream.Write(eTagLength);
                    if (eTagLength > 0)
                    {
                        lWriteStream.Write(eTagCharArray);
                    }
                }
                else
                {
                    lWriteStream.Write(0);
                }
                //Write m_Expiration
                lWriteStream.Write(m_Expiration);
                //Write m_CRC32
                lWriteStream.Write(m_CRC32);
                //Write raw data size
                lWriteStream.Write(m_RawSizeInBytes);
                //Write m_CachedSizeInBytes
                lWriteStream.Write(m_CachedSizeInBytes);
            }
        }

        /// <summary>
        /// Data is filled only when the read mode has the DATA bit. RAMCache never sets FilePath.
        /// </summary>
        public struct ReadResult
        {
            public StatusCode Status;
            public EntryHeader Header;
            public ICache.Source Source;
            public string FilePath;
            public byte[] Data;
        };

        /// <summary>
        /// OK is 0, so a ReadResult created without a status already reads as OK.
        /// </summary>
        public enum StatusCode
        {
            OK,
            /// <summary>OK, under the name the game also reads.</summary>
            Success = OK,
            CRC_FAILED,
            PERMISSION_FAILED,
            IO_EXCEPTION,
            INVALID_DATA,
            INCORRECT_VERSION,
            EXPIRED,
            NOT_FOUND,
            NO_DATA,
            NO_PERSISTENT_FILEPATH,
            /// <summary>The entry is there but stale (past its max age) or of another version; its ETag still serves.</summary>
            CacheMetadataFailMaxAgeExpiry = EXPIRED,
            CacheMetadataFailVersionMismatch = INCORRECT_VERSION,
        }

        /// <summary>
        /// Turns a string key into the uint hash that every ICache method is keyed by. Equal
        /// strings give equal hashes, but with only 32 bits, distinct keys can collide.
        /// </summary>
        public static uint StringHashFunction(string data)
        {
            return Murmur3.Hash(data);
        }

    };
}
