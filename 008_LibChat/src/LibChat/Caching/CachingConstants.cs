/*
 * Names the kinds of cached data and maps each CacheType to a lowercase string name.
 */
namespace LibChat.Caching
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public static class CachingConstants
    {
        public enum CacheType
        {
            Thread,
            ThreadHistory,
            ThreadData,
            ExternalReferenceTable,
            InternalReferenceTable,
            ExternalId,
            UserId,
            Version
        }

        /// <summary>
        /// Each of the eight CacheType values has an entry here. A new value needs one too, or
        /// indexing CacheMap with it throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<CacheType, string> _cacheMap = new Dictionary<CacheType, string>()
        {
            { CacheType.Thread, "thread" },
            { CacheType.ThreadHistory, "threadhistory" },
            { CacheType.ThreadData, "threaddata" },
            { CacheType.ExternalReferenceTable, "externalreferencetable" },
            { CacheType.InternalReferenceTable, "internalreferencetable" },
            { CacheType.UserId, "userid" },
            { CacheType.ExternalId, "externalid" },
            { CacheType.Version, "version" }
        };

        /// <summary>
        /// A read-only view over the private map, so callers can read entries but not add them.
        /// </summary>
        public static ReadOnlyDictionary<CacheType, string> CacheMap =
            new ReadOnlyDictionary<CacheType, string>(_cacheMap);
    }
}
