using System;
using System.Collections.Generic;
using UnityEngine;
using GARRAREX.Utils;
using GARRAREX.Caching.V1;
using Cysharp.Text;

namespace GARRAREX.Caching.V2
{
    /// <summary>
    /// Registry of caches by name. A name can hold only one cache at a time.
    /// </summary>
    [ServiceImplementation]
    public sealed class SharedCache
    {

        private readonly Dictionary<string, ICache> m_CacheCollection;

        public SharedCache()
        {
            m_CacheCollection = new Dictionary<string, ICache>();
        }

        /// <summary>
        /// Use this to utilize the Shared Cache with another object (and this service)
        /// </summary>
        public bool RegisterCache(string lName, ICache lCache)
        {
            var result = false;
            // A name already in use makes this return false and keeps the existing cache.
            if (!m_CacheCollection.ContainsKey(lName))
            {
                m_CacheCollection.Add(lName, lCache);
                result = true;
            }
            return result;
        }

        public void DeregisterCache(string lName)
        {
            m_CacheCollection.Remove(lName);
        }

        public void SetAppCacheGlobalEnableFlag(bool appCacheEnabled)
        {
            // Continues only when enabling and the flag is still false. Once it is true, later calls return
            // immediately and manifests are not reloaded.
            if (!appCacheEnabled || !APPCache.GlobalEnableFlag.CompareAndSet(false, appCacheEnabled))
            {
                return;
            }

            var nestedCaches = new List<ICache>();
            // V2's APPCache is an HDDCache too, so every disk tier is matched below; one shared by
            // several stacks gets its manifest read only once.
            var alreadyCheckedUnnestedCaches = new HashSet<ICache>();

            // Manifests are loaded only for caches registered at this moment; APPCache instances
            // registered later must read theirs themselves.
            foreach (var cache in GetAllCaches())
            {
                GetNestedCachesNoAlloc(cache, nestedCaches);
            }

            for (var i = 0; i < nestedCaches.Count; ++i)
            {
                if (nestedCaches[i] is HDDCache appCache)
                {
                    if (alreadyCheckedUnnestedCaches.Add(appCache))
                    {
                        appCache.ReadManifest();
                    }
                }
            }
        }

        public T GetCache<T>(string lName) where T : ICache
        {
            if (m_CacheCollection.TryGetValue(lName, out var existingCache))
            {
                if (existingCache is T tCache)
                {
                    return tCache;
                }
            }
            return default;
        }

        public ICache GetCache(string lName) { return GetCache<ICache>(lName); }

        public ICache[] GetAllCaches()
        {
            var collection = new ICache[m_CacheCollection.Count];
            m_CacheCollection.Values.CopyTo(collection, 0);
            return collection;
        }

        /// <summary>
        /// Expands nested MultiTierCache stacks recursively and appends the leaf caches in stack
        /// order.
        /// </summary>
        private static void GetNestedCachesNoAlloc(ICache cache, List<ICache> nestedCaches)
        {
            if (cache is MultiTierCache multiTierCache)
            {
                for (var i = 0; i < multiTierCache.GetCacheStackSize(); ++i)
                {
                    GetNestedCachesNoAlloc(multiTierCache.GetCache(i), nestedCaches);
                }
            }
            else
            {
                nestedCaches.Add(cache);
            }
        }
    }
}
