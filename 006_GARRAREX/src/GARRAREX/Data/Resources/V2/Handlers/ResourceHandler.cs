/*
 * Base type for handlers that each build one resource type from a request's raw bytes. A subclass
 * supplies the type it builds, its default cache and its own list of active pool entries. It
 * implements the build and typed-failure steps, and it may override format validation and
 * unloading. Pool lookup and removal scan that list for an equal key.
 */
#pragma warning disable 67

using System;
using System.Collections.Generic;

using Cysharp.Text;
using Cysharp.Threading.Tasks;

using GARRAREX.Caching.V2;
using GARRAREX.Utils;

namespace GARRAREX.Data.Resources.V2.Handlers
{
    internal abstract class ResourceHandler
    {
        public abstract System.Type SupportedType { get; }
        /// <summary>
        /// Default cache, if an url request does not specify any.
        /// </summary>
        protected abstract ICache DefaultCache { get; }
        public abstract List<ResourcePoolEntry> ActiveResources { get; }

        public abstract UniTask BuildResourceAsync(ResourceRequest lResourceRequest);
        public abstract void Fail(ResourceRequest lResourceRequest);

        /// <summary>
        /// A named cache is used when it exists. An empty name, or a name the shared cache service
        /// cannot resolve, falls back to DefaultCache.
        /// </summary>
        public ICache GetCache(string lCustomCache = null)
        {
            ICache lCache = DefaultCache;
            if (!string.IsNullOrEmpty(lCustomCache))
            {
                lCache = Services.SharedCache2.GetCache(lCustomCache) ?? DefaultCache;
            }

            return lCache;
        }

        public virtual bool ValidateFormat(ResourceRequest lResourceRequest) { return true; }

        public virtual void Unload(Object lResource)
        {
        }

        protected void InternalFail<T>(ResourceRequest lResourceRequest)
        {
            // A FailureReason of "timeout" gives the message "failed due to 'timeout'", and an
            // empty reason gives just "failed".
            lResourceRequest.Fail<T>(!string.IsNullOrEmpty(lResourceRequest.FailureReason) ? ZString.Concat("failed due to '", lResourceRequest.FailureReason, "'") : "failed");
        }

        /// <summary>
        /// Returns only the first entry whose key matches, and refreshes its access timestamp on a
        /// hit.
        /// </summary>
        public bool TryGetResourceFromPoolByKey(in ResourceKey key, out ResourcePoolEntry entry)
        {
            bool hasResourceInPool = false;
            entry = null;
            for (int i = 0; i < ActiveResources.Count; ++i)
            {
                if (ActiveResources[i].Key == key)
                {
                    entry = ActiveResources[i];
                    entry.UpdateLastAccessTimestamp();
                    hasResourceInPool = true;
                    break;
                }
            }

            return hasResourceInPool;
        }

        /// <summary>
        /// This only drops the entry from the list and does not unload the resource it holds.
        /// </summary>
        public bool RemoveResourceFromPoolByKey(in ResourceKey key)
        {
            bool removed = false;
            for (int i = 0; i < ActiveResources.Count; ++i)
            {
                if (ActiveResources[i].Key == key)
                {
                    ActiveResources.RemoveAt(i);
                    removed = true;
                    break;
                }
            }

            return removed;
        }

    }
}
