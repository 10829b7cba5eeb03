using System;
using GARRAREX.Async;
using Newtonsoft.Json.Linq;

namespace GARRAREX.Data.Resources {
    /// <summary>
    /// Fluent option set where every setter returns this, so chained calls change one instance in
    /// place. Instances come only from Default or PreCacheOptions because the constructor is
    /// protected.
    /// </summary>
    public class ResourceOptions
    {
        public const int ANY_VERSION = -1;

        [System.Flags]
        public enum ReadMode
        {
            NONE = 0,

            /// <summary>
            /// The flags start at bit 1, so DEFAULT is 6 (CACHE | CDN).
            /// </summary>
            CACHE = 1 << 1,
            CDN = 1 << 2,
            /// <summary>Checks the cached copy against the CDN (its ETag) before using it.</summary>
            VALIDATE_CACHE = 1 << 3,

            DEFAULT = CACHE | CDN
        };

        [System.Flags]
        public enum WriteMode
        {
            NONE = 0,
            CACHE = 1 << 1,

            DEFAULT = CACHE
        };

        [System.Flags]
        public enum Behaviour
        {
            NONE = 0,
            BLOCK_ON_CONNECTION_ISSUE = 1 << 1,
            BLOCK_ON_MISSING_FROM_CDN = 1 << 2,
            SUPPRESS_MISSING_IMAGE_REPORT = 1 << 3,
            /// <summary>A 404 waits and asks again instead of failing.</summary>
            RECOVER_FROM_NOT_FOUND = 1 << 4,
            /// <summary>No warning event when the fallback image stands in.</summary>
            DISABLE_FALLBACK_IMAGE_WARNING = 1 << 5,
            /// <summary>A missing network waits for it instead of failing.</summary>
            RECOVER_FROM_NO_NETWORK = 1 << 6,
            /// <summary>Server down time (503) retries after a wait.</summary>
            DOWN_TIME_RETRY = 1 << 7,
            /// <summary>A failed download retries.</summary>
            DOWNLOAD_RETRY = 1 << 8,
            /// <summary>A connection time-out retries.</summary>
            CONNECTION_TIMEOUT = 1 << 9,
            /// <summary>The avatar generator's URL chain: set on every link of the chain.</summary>
            SHOULD = 1 << 10,
            /// <summary>The avatar generator's URL chain: a link that other links follow.</summary>
            RANDOM = 1 << 11,
            /// <summary>The avatar generator's URL chain: the last link, whose answer is written.</summary>
            WRITE = 1 << 12,

            /// <summary>
            /// SILENT and CRITIAL both keep BLOCK_ON_CONNECTION_ISSUE and each add one more flag.
            /// </summary>
            DEFAULT = BLOCK_ON_CONNECTION_ISSUE,
            SILENT = BLOCK_ON_CONNECTION_ISSUE | SUPPRESS_MISSING_IMAGE_REPORT,
            CRITIAL = BLOCK_ON_MISSING_FROM_CDN | BLOCK_ON_CONNECTION_ISSUE
    }

        public enum Priority
        {
            LOW,
            MEDIUM,
            HIGH,
            URGENT,

            /// <summary>
            /// DEFAULT is an alias of MEDIUM (value 1). Both names compare equal, and ToString may
            /// print either one.
            /// </summary>
            DEFAULT = MEDIUM
        }

        // Handler
        [Obsolete("CustomHandler will be removed in future versions, handler is determined by resource type")]
        public string CustomHandler { get; protected set; }

        // Disk Cache
        public int Version { get; protected set; }

        // This will result in the CRC being appended to the version type, resource will fail to load if CRC does not match
        public uint CRC32 { get; protected set; }

        // This will result in the ETag being required to be in response or the resource will fail to load
        public string ETag { get; protected set; }

        // Bypass cache of loaded assets (always load from CDN)
        public bool PreCache { get; protected set; }

        // How should we read the resource
        public ReadMode ResourceReadMode { get; protected set; }

        // How should we write the resource?
        public WriteMode ResourceWriteMode { get; protected set; }

        // The read/write priority
        public Priority ResourcePriority { get; protected set; }

        // Read / Write will only proceed on supported Channels
        public long ChannelMask { get; protected set; }

        // Name of the special cache we should use
        public string Cache { get; protected set; }

        // Custom key to cache instead of using the url
        public string CustomCacheKey { get; protected set; }

        // Custom Expiration instead of default
        public long CustomExpiration { get; protected set; }

        // Whether or not to enable the fallback image option
        public bool EnableFallbackImage { get; protected set; }

        // Whether or not to log the exceptions that were encountered within the request.
        public bool EnableLogging { get; protected set; }

        // Behaviour flags
        public Behaviour ResourceBehaviour { get; protected set; }
        
        // Check if the desired version is set
        public bool HasVersion => Version > ANY_VERSION;

        /// <summary>
        /// Anything below ANY_VERSION is clamped to it. For example, SetVersion(-5) gives -1 and
        /// HasVersion is false, while 0 counts as a real version.
        /// </summary>
        public ResourceOptions SetVersion(int lVersion)
        {
            Version = Math.Max(ANY_VERSION, lVersion);
            return this;
        }

        public ResourceOptions SetCRC32(uint lCRC32)
        {
            CRC32 = lCRC32;
            return this;
        }

        public ResourceOptions SetETag(string eTag)
        {
            ETag = eTag;
            return this;
        }

        public ResourceOptions SetCustomHandler(string lCustomHandler)
        {
#pragma warning disable 0618, 612
            CustomHandler = lCustomHandler;
#pragma warning restore 0618, 612
            return this;
        }

        public ResourceOptions SetCustomCache(string lCustomCache)
        {
            Cache = lCustomCache;
            return this;
        }

        public ResourceOptions SetEnableFallbackImage(bool lEnableFallbackImage)
        {
            EnableFallbackImage = lEnableFallbackImage;
            return this;
        }

        public ResourceOptions SetCacheKey(string lCustomCacheKey)
        {
            CustomCacheKey = lCustomCacheKey;
            return this;
        }

        /*
      Set the time this resource expires in milleseconds, default expiration is specified by cache type
     */
        public ResourceOptions SetCustomExpiration(long lExpiration)
        {
            CustomExpiration = lExpiration;
            return this;
        }

        public ResourceOptions SetPreCache(bool lPreCache)
        {
            PreCache = lPreCache;
            return this;
        }

        /// <summary>
        /// A mode with neither CACHE nor CDN leaves the previous read mode in place instead of
        /// clearing it.
        /// </summary>
        public ResourceOptions SetReadMode(ReadMode lMode)
        {
            // This disables NONE
            if ((lMode & (ReadMode.CACHE | ReadMode.CDN)) > 0)
            {
                ResourceReadMode = lMode;
            }

            return this;
        }

        public ResourceOptions SetWriteMode(WriteMode lMode)
        {
            ResourceWriteMode = lMode;
            return this;
        }

        public ResourceOptions SetPriority(Priority lPriority)
        {
            ResourcePriority = lPriority;
            return this;
        }

        public ResourceOptions SetChannelMask(long lChannelMask)
        {
            ChannelMask = lChannelMask;
            return this;
        }

        public ResourceOptions SetAllChannelMask()
        {
            // -1 sets all 64 bits of the mask.
            ChannelMask = -1;
            return this;
        }

        public ResourceOptions SetBehaviour(Behaviour lBehaviour)
        {
            ResourceBehaviour = lBehaviour;
            return this;
        }

        public ResourceOptions SetEnableLogging(bool lEnableLogging)
        {
            EnableLogging = lEnableLogging;
            return this;
        }

        /// <summary>
        /// The object initializers in the factories run after this body, so CustomExpiration stays
        /// -1 unless they assign it. ETag, Cache and CustomCacheKey stay null.
        /// </summary>
        protected ResourceOptions()
        {
            // Default values for all options listed here
            CustomExpiration = -1;
        }

        // Default Option Generate
        public static ResourceOptions Default()
        {
            return new ResourceOptions
            {
                Version = ANY_VERSION,
                CRC32 = 0,
#pragma warning disable 0618, 612
                CustomHandler = null,
#pragma warning restore 0618, 612
                PreCache = false,
                ResourceReadMode = ReadMode.DEFAULT,
                ResourceWriteMode = WriteMode.CACHE,
                ResourcePriority = Priority.DEFAULT,
                ChannelMask = 3,
                EnableFallbackImage = true,
                EnableLogging = false,
                ResourceBehaviour = Behaviour.DEFAULT,
            };
        }

        // Default Option for Pre-Cache Eligible Resources
        public static ResourceOptions PreCacheOptions()
        {
            // This matches Default except that PreCache is true and the priority is LOW.
            return new ResourceOptions
            {
                Version = ANY_VERSION,
                CRC32 = 0,
#pragma warning disable 0618, 612
                CustomHandler = null,
#pragma warning restore 0618, 612
                PreCache = true,
                ResourceReadMode = ReadMode.DEFAULT,
                ResourceWriteMode = WriteMode.CACHE,
                ResourcePriority = Priority.LOW,
                ChannelMask = 3,
                EnableFallbackImage = true,
                EnableLogging = false,
                ResourceBehaviour = Behaviour.DEFAULT,
            };
        }
    }

}
