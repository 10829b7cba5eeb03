/*
 * Defines the abstract cache that a chat connection reads and writes through. Internal helpers
 * route typed reads and writes to the subclass's Get and Put, and derive a stored version number
 * from them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LibChat.API;
using LibChat.Caching;

namespace LibChat
{
    public abstract class ChatCacheProvider
    {
        public abstract Task<T> Get<T>(CachingConstants.CacheType cacheType, string key) where T : class;
        public abstract Task<List<Message>> GetThreadHistory(string threadId, GetMessageDeserializationType test);
        public delegate System.Type GetMessageDeserializationType(MessageType messageType);
        public abstract void Put(CachingConstants.CacheType type, string key, object value);
        public abstract void Delete(string key);
        public abstract void PurgeMemoryCache();
        public abstract Task PurgePersistedCache();
        public abstract long GetUsedSize();
        public abstract long GetTotalSize();

        #region Helpers

        private async Task<T> GetItem<T>(CachingConstants.CacheType cacheType, string key) where T : class
        {
            return await Get<T>(cacheType, key);
        }

        internal async Task<T> GetCacheItem<T>(CachingConstants.CacheType cacheType, string id = null)
            where T : class
        {
            return await GetItem<T>(cacheType, id);
        }

        /// <summary>
        /// A null id falls back to the default key listed for that cache type in
        /// CachingConstants.CacheMap.
        /// </summary>
        internal void PutCacheItem(CachingConstants.CacheType cacheType, object value, string id = null)
        {
            Put(cacheType, id ?? CachingConstants.CacheMap[cacheType], value);
        }

        /// <summary>
        /// Reads the Version entry with a null id; a missing entry counts as 0, while non-numeric
        /// text makes int.Parse throw.
        /// </summary>
        internal async Task<int> GetVersion()
        {
            var storedVersion = await GetCacheItem<string>(CachingConstants.CacheType.Version);
            return int.Parse(storedVersion ?? "0");
        }

        #endregion
    }
}
