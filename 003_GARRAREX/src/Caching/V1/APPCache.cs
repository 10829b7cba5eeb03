using GARRAREX.Utils;
using System;
using System.IO;
using GARRAREX.Utils.Extensions;
using GARRAREX.Caching.V2;
using Cysharp.Text;
using UnityEngine;

namespace GARRAREX.Caching.V1
{
    public sealed class APPCache : HDDCache
    {
        #region Constants
        public const bool DEFAULT_GLOBAL_ENABLE_FLAG = false;
        /// <summary>
        /// Static, so one flip affects every APPCache at once; being atomic, it lets one caller
        /// turn it on through CompareAndSet.
        /// </summary>
        public static readonly AtomicBoolean GlobalEnableFlag = new AtomicBoolean(DEFAULT_GLOBAL_ENABLE_FLAG);
        #endregion //Constants

        #region Variables
        private string m_ApplicationDataPath;

        /// <summary>
        /// Reads Application.dataPath on first use and returns the stored string afterwards.
        /// </summary>
        private string ApplicationDataPath()
        {
            if (m_ApplicationDataPath == null)
            {
                m_ApplicationDataPath = Application.dataPath;
            }
            return m_ApplicationDataPath;
        }
        #endregion //Variables
        #region Constructors
        public APPCache(string lCacheBucket) : base(lCacheBucket)
        {

        }
        #endregion

        /// <summary>
        /// The base setup runs first so these two overrides win: the directory becomes the data
        /// path followed by /garrarex_cache, and write permission is cleared.
        /// </summary>
        protected sealed override void InitializeSettings()
        {
            base.InitializeSettings();
            //Settings overrides
            m_CacheDirectory = ZString.Format("{0}/garrarex_cache", ApplicationDataPath());
            m_Options.m_WritePermission = false;
        }

        /// <summary>
        /// Checks to see if there are any entries in the dictionary that is composed from the manifest this cache has
        /// </summary>
        public bool CacheExists()
        {
            return m_CacheManifest.Count > 0;
        }

        /// <summary>
        /// The manifest is cleared and the memory count zeroed before the enable check, so a
        /// disabled cache ends up empty and returns NO_DATA.
        /// </summary>
        public override ICache.StatusCode ReadManifest()
        {
            byte[] data = null;

            lock (_lockGuard)
            {
                m_CacheManifest.Clear();
            }

            m_CacheStats.MemoryUsageInBytes = 0;
            if (GlobalEnableFlag.Value == false)
            {
                return ICache.StatusCode.NO_DATA;
            }

            var manifestPath = ZString.Format("{0}/{1}/{2}", m_CacheDirectory, m_CacheBucket, m_ManifestPath);
            if (!FileExists(manifestPath))
            {
                LogInfo("Manifest -> Manifest not found - " + manifestPath);
                return ICache.StatusCode.NOT_FOUND;
            }

            if (!FileRead(manifestPath, out data))
            {
                LogWarning("ReadManifest -> Failed - " + manifestPath);
                return ICache.StatusCode.IO_EXCEPTION;
            }
            LogInfo("ReadManifest -> Success - " + manifestPath);

            var memoryStream = new MemoryStream(data);
            var readStream = new BinaryReader(memoryStream);

            // The uint32 magic and the int32 format are read and ignored, and the uint16 version
            // decides how each entry header is parsed. manifestSize is used as the absolute offset
            // of the first entry.
            readStream.ReadUInt32(); //Magic number

            var manifestVersion = readStream.ReadUInt16();
            //Format
            readStream.ReadInt32();
            var manifestSize = readStream.ReadInt32();
            //Seek to first entry within stream
            readStream.BaseStream.Seek(manifestSize, SeekOrigin.Begin);
            var entryLength = 0;
            // Each record is an int32 length followed by that many header bytes. The loop ends at
            // the end of the stream or at a length of zero or less.
            while (readStream.PeekChar() >= 0)
            {
                entryLength = readStream.ReadInt32();
                if (entryLength <= 0)
                {
                    break;
                }
                data = readStream.ReadBytes(entryLength);
                var entry = ICache.EntryHeader.CreateFromBytes(data, manifestVersion);

                lock (_lockGuard)
                {
                    // TryAdd keeps the first header when a hash repeats.
                    m_CacheManifest.TryAdd(entry.m_Hash, entry);
                }

                //Add to the appropriate LRU location
                var i = 0;
                // Skips every entry whose timestamp is newer or equal, keeping the list sorted
                // newest first. For example, timestamps [30,20,10] with a new 25 stop at index 1,
                // giving [30,25,20,10].
                for (; i < m_CacheLRUList.Count && entry.m_TimeStamp <= m_CacheManifest[m_CacheLRUList[i]].m_TimeStamp; ++i)
                {
                }
                m_CacheLRUList.Insert(i, entry.m_Hash);
                // Memory usage sums the cached (stored) size, not the raw size.
                m_CacheStats.MemoryUsageInBytes += entry.m_CachedSizeInBytes;
            }
            readStream.Close();
            memoryStream.Close();

            return ICache.StatusCode.OK;
        }

        /// <summary>
        /// Always returns ICache.StatusCode.PERMISSION_FAILED
        /// </summary>
        protected override ICache.StatusCode WriteManifest()
        {
            return ICache.StatusCode.PERMISSION_FAILED;
        }

        public override string FilePathURI(uint lHash)
        {
            var path = ZString.Format("{0}/{1}/{2:X}", m_CacheDirectory, m_CacheBucket, lHash);
            return ZString.Format("file://{0}", System.IO.Path.GetFullPath(path));
        }

        #region File IO Operations
        protected override bool FileRead(string lPath, out byte[] lData)
        {
            var result = false;
            lData = null;
            if (GlobalEnableFlag.Value == false)
            {
                return false;
            }

            // An archive path is split into archive file and entry name. A null split fails the
            // read and leaves lData null.
            if (lPath.CustomStartsWith("jar:file://"))
            {
                var paths = Android.IOSupport.SplitZipPath(lPath);
                if (paths != null)
                {
                    result = Android.IOSupport.ZipEntryRead(paths[0], paths[1], out lData);
                }
            }
            else
            {
                result = base.FileRead(lPath, out lData);
            }
            return result;
        }

        /// <summary>
        /// Writes are always refused, matching the cleared write permission.
        /// </summary>
        protected override bool FileWrite(string lPath, byte[] lData, int lDataSizeInBytes)
        {
            return false;
        }

        protected override bool FileExists(string lPath)
        {
            var result = false;
            if (GlobalEnableFlag.Value == false)
            {
                return false;
            }
            if (lPath.CustomStartsWith("jar:file://"))
            {
                lPath = lPath.Substring("jar:file://".Length);
                var paths = lPath.Split('!');
                if (paths.Length >= 2)
                {
                    paths[1] = paths[1].TrimStart('/');
                    result = Android.IOSupport.ZipEntryExists(paths[0], paths[1]);
                }
            }
            else
            {
                result = File.Exists(lPath);
            }
            return result;
        }

        #endregion     
    }
}
