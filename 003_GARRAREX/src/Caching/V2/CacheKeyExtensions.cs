using GARRAREX.Utils.Hashing;

namespace GARRAREX.Caching.V2
{
    /// <summary>
    /// String-keyed reads and writes on any cache tier: the key is hashed with Murmur3, as the V1
    /// caches hash theirs, so both versions address an entry by the same key the same way.
    /// </summary>
    public static class CacheKeyExtensions
    {
        public static uint HashKey(string key) => Murmur3.Hash(key);

        public static ICache.ReadResult Read(this ICache cache, string key, in ICache.ReadOptions options)
        {
            return cache.Read(HashKey(key), options);
        }

        public static ICache.StatusCode Write(this ICache cache, string key, in ICache.WriteOptions options, in byte[] data = null)
        {
            return cache.Write(HashKey(key), options, data);
        }
    }
}
