/*
 * Base class for typed resource handlers. Subclasses supply the type, the channel count, the
 * default cache and a build coroutine that turns raw bytes into a resource, while this class
 * provides the shared cache reads, writes, header checks, downloads and purges. Most methods
 * resolve the cache through GetCache and store the returned future on the request, so later steps
 * can poll that handle. Failures are reported through InternalFail with the request's failure
 * reason.
 */
using System;
using System.Collections;
using GARRAREX.Async;
using GARRAREX.Containers;
using GARRAREX.Caching.V1;
using GARRAREX.Downloading;
using StringExtension = GARRAREX.Utils.Extensions.StringExtension;

namespace GARRAREX.Data.Resources.V1.Handlers
{
    internal abstract class ResourceHandler
    {
        public abstract Type SupportedType { get; }

        public abstract int ChannelCount { get; }

        protected abstract ICache DefaultCache { get; }

        public abstract IEnumerator BuildCoroutine(ResourceRequest lResourceRequest);

        public abstract void Complete(ref ResourceRequest lResourceRequest);
        public abstract void Fail(ResourceRequest lResourceRequest);

        /// <summary>
        /// A named cache is looked up in the shared cache and falls back to the default when that
        /// lookup returns null; a null or empty name uses the default directly.
        /// </summary>
        public virtual ICache GetCache(string lCustomCache = null)
        {
            ICache lCache = DefaultCache;
            if (!string.IsNullOrEmpty(lCustomCache))
            {
                lCache = Services.SharedCache.GetCache(lCustomCache) ?? DefaultCache;
            }

            return lCache;
        }

        public virtual bool ExistsInCache(string cacheKey, ResourceOptions options)
        {
            ICache lCache = GetCache(options.Cache);
            ICache.ReadOptions lReadOptions = ICache.ReadOptions.Default()
                .SetCRC(options.CRC32)
                .SetVersion(options.Version)
                .SetETag(options.ETag);

            // Blocks the caller until the existence check finishes.
            var readResult = lCache.Exists(cacheKey, lReadOptions);
            readResult.Wait();
            return readResult.Get();
        }

        public virtual Future<Pair<ICache.StatusCode, byte[]>> ReadCache(ref ResourceRequest lResourceRequest)
        {
            ICache lCache = GetCache(lResourceRequest.m_Options.Cache);
            Future<Pair<ICache.StatusCode, byte[]>> lFuture;
            ICache.ReadOptions lReadOptions = ICache.ReadOptions.Default()
                .SetCRC(lResourceRequest.m_Options.CRC32)
                .SetVersion(lResourceRequest.m_Options.Version)
                .SetETag(lResourceRequest.m_Options.ETag);

            // The read is checked against the request's CRC, version and ETag, and the future is
            // kept on the request as its cache read handle.
            lFuture = lCache.Read(lResourceRequest.m_CacheKey, lReadOptions);
            lResourceRequest.m_CacheReadHandle = lFuture;
            return lFuture;
        }

        public virtual Future<Pair<ICache.StatusCode, byte[]>> ReadAnyCache(ref ResourceRequest lResourceRequest)
        {
            ICache lCache = GetCache(lResourceRequest.m_Options.Cache);
            Future<Pair<ICache.StatusCode, byte[]>> lFuture;
            // Unlike ReadCache, no CRC, version or ETag is set on this read.
            ICache.ReadOptions lReadOptions = ICache.ReadOptions.Default();

            lFuture = lCache.Read(lResourceRequest.m_CacheKey, lReadOptions);
            lResourceRequest.m_CacheReadHandle = lFuture;
            return lFuture;
        }

        public virtual Future<ICache.StatusCode> WriteCache(ref ResourceRequest lResourceRequest)
        {
            ICache lCache = GetCache(lResourceRequest.m_Options.Cache);
            
            // The download future must already hold a result, because its ETag and data are read
            // here; a non-blank ETag from the options is set again afterwards.
            ICache.WriteOptions lWriteOptions = ICache.WriteOptions.Default()
                .SetETag(lResourceRequest.m_AsyncLoadHandle.Get().ETag);

            if (lResourceRequest.m_Options.HasVersion)
            {
                // The version is narrowed to ushort, so values above 65535 wrap, for example 65536
                // becomes 0.
                lWriteOptions.SetVersion((ushort)lResourceRequest.m_Options.Version);
            }

            // Values below zero skip SetExpiration.
            if(lResourceRequest.m_Options.CustomExpiration > -1)
            {
                lWriteOptions.SetExpiration(lResourceRequest.m_Options.CustomExpiration);
            }

            if (!StringExtension.IsNullOrWhiteSpace(lResourceRequest.m_Options.ETag))
            {
                lWriteOptions.SetETag(lResourceRequest.m_Options.ETag);
            }

            return lCache.Write(lResourceRequest.m_CacheKey, lWriteOptions, lResourceRequest.m_AsyncLoadHandle.Get().Data);
        }

        public virtual Future<Pair<ICache.StatusCode, ICache.EntryHeader>> CheckCache(ref ResourceRequest lResourceRequest)
        {
            // Header-only read with default options, stored as the request's cache check handle.
            Future<Pair<ICache.StatusCode, ICache.EntryHeader>> lFuture = GetCache(lResourceRequest.m_Options.Cache).
                ReadHeader(lResourceRequest.m_CacheKey, ICache.ReadOptions.Default());

            lResourceRequest.m_CacheCheckHandle = lFuture;
            return lFuture;
        }

        public virtual Future<Download> LoadAsync(ref ResourceRequest lResourceRequest, string lETag = null)
        {
            Future<Download> lFuture = null;
            bool lIgnoreHttpCache = !Services.ResourceManager.CachingEnabled;
            IDownloader.Options lOptions = new IDownloader.Options()
            {
                CRC = lResourceRequest.m_Options.CRC32,
                ForceLogging = lResourceRequest.ForceLogging
            };

            // When resource caching is disabled, the ETag is left out of the download options.
            if (!string.IsNullOrEmpty(lETag) && !lIgnoreHttpCache)
            {
                lOptions.ETag = lETag;
            }

            lFuture = Services.DownloadManager.LoadAsync(lResourceRequest.m_URL, lOptions, null);
            
            lResourceRequest.m_AsyncLoadHandle = lFuture;
            return lFuture;
        }

        /// <summary>
        /// By default every format is accepted.
        /// </summary>
        public virtual bool ValidateFormat(ResourceRequest lResourceRequest) => true;

        public virtual void Unload(object lResource)
        {
        }

        public virtual void Purge(string lCacheKey, string lCustomCache = null)
        {
            // Invalidates the key in the resolved cache; the null check skips the call if no cache
            // resolves.
            GetCache(lCustomCache)?.Invalidate(lCacheKey);
        }

        public virtual void OnLowMemory()
        {
            //gc expected to be called by ResourceManager by the client
            //base class func is not intended to be called, child classes
            //should be smart and call their parents func and implement
            //their own data decimation.
        }

        protected void InternalFail<T>(ResourceRequest lResourceRequest)
        {
            // The message is 'failed', or with a reason, for example "failed due to 'timeout'".
            lResourceRequest.Fail<T>(!string.IsNullOrEmpty(lResourceRequest.FailureReason)
                ? "failed due to '" + lResourceRequest.FailureReason + "'"
                : "failed");
        }
    }
}
