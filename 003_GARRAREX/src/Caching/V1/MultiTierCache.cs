using GARRAREX.Containers;

namespace GARRAREX.Caching.V1
{
    /// <summary>
    /// This tier system is designed to operate in a specific order and behavior.
    /// A MultiTierCache is simply a stack of different caches.
    /// 
    /// Reads
    /// Reads happen from the 'top' down.
    /// If the top cache is a RAM cache, then you're assured to still get the best cache hit speed.
    /// Insofar that the lower level tiers should rarely get hit.
    ///
    /// Writebacks happen when promotion on read is enabled.
    /// A MultiTierCache should ALWAYS move backwards.
    /// If it misses on the top tier, then it should go down the list of caches until it finds it.
    /// Once it finds it, it writes it back to all caches above to preserve a promotion.
    /// Thus, a MultiTierCache always searches caches in reverse order (the last cache is the 'top').
    ///
    /// Writes
    /// Writes always cascade throughout the caches.
    /// </summary>
    public sealed class MultiTierCache : ICache
    {
        /// <summary>
        /// With m_PromoteOnRead set, a hit in a lower tier is copied into every tier above it.
        /// </summary>
        public struct Options
        {
            public bool m_PromoteOnRead;
        }

        /// <summary>
        /// The last element is the top tier. Every search runs from the last index down to 0.
        /// </summary>
        private readonly ICache[] m_CacheStack;

        private readonly Options m_Options;

        public MultiTierCache(Options lOptions, params ICache[] lCacheStack)
        {
            m_CacheStack = lCacheStack;
            m_Options = lOptions;
            m_HashFunction = ICache.StringHashFunction;
        }

        public ICache GetCache(int lCacheIndex)
        {
            ICache lReturnCache = null;

            if (lCacheIndex > -1 && lCacheIndex < m_CacheStack.Length)
            {
                lReturnCache = m_CacheStack[lCacheIndex];
            }

            return lReturnCache;
        }

        public int GetCacheStackSize()
        {
            return m_CacheStack.Length;
        }

        public override CacheStats GetStats()
        {
            return new CacheStats();
        }

        /// <summary>
        /// True as soon as any tier reports the entry, using that tier's own checks; nothing is
        /// promoted.
        /// </summary>
        protected internal override bool Exists(uint lHash, ReadOptions lOptions)
        {
            var lItemExists = false;

            // Find in order
            for (var lCacheIndex = m_CacheStack.Length - 1; lCacheIndex > -1; lCacheIndex--)
            {
                lItemExists = m_CacheStack[lCacheIndex].Exists(lHash, lOptions);
                if (lItemExists)
                {
                    break;
                }
            }

            return lItemExists;
        }

        protected internal override Pair<StatusCode, byte[]> Read(uint lHash, ReadOptions lOptions)
        {
            var lReadDataPair = new Pair<StatusCode, byte[]>()
            {
                Item1 = StatusCode.NOT_FOUND,
                Item2 = null
            };

            // Find in order
            for (var lCacheIndex = m_CacheStack.Length - 1; lCacheIndex > -1; lCacheIndex--)
            {
                // If no tier returns OK, the result is the status of tier 0, the bottom. With an
                // empty stack it stays NOT_FOUND.
                lReadDataPair = m_CacheStack[lCacheIndex].Read(lHash, lOptions);
                if (lReadDataPair.Item1 == StatusCode.OK)
                {
                    if (m_Options.m_PromoteOnRead)
                    {
                        // Grab header
                        var lHeaderContainer = m_CacheStack[lCacheIndex].ReadHeader(lHash, lOptions);

                        // PromoteOnRead if we didn't already find it at the top.
                        lCacheIndex++;
                        
                        // The CRC is computed once from the data just read and reused for every
                        // tier written.
                        var lCRC32 = HDDCache.ComputeCRC32(lReadDataPair.Item2);

                        // Writes to each tier above the hit. Example: with three tiers and a hit
                        // at index 0, tiers 1 and 2 are written; a hit at index 2 writes nothing.
                        for (; lCacheIndex < m_CacheStack.Length; lCacheIndex++)
                        {
                            m_CacheStack[lCacheIndex].Write(lHash, ICache.WriteOptions.Create(lHeaderContainer.Item2), lReadDataPair.Item2, lCRC32);
                        }
                    }

                    break;
                }
            }

            return lReadDataPair;
        }

        protected internal override Pair<StatusCode, EntryHeader> ReadHeader(uint lHash, ReadOptions lOptions)
        {
            var lReadDataPair = new Pair<StatusCode, EntryHeader>() {Item1 = StatusCode.NOT_FOUND, Item2 = null};

            // Find in order
            for (var lCacheIndex = m_CacheStack.Length - 1; lCacheIndex > -1; lCacheIndex--)
            {
                lReadDataPair = m_CacheStack[lCacheIndex].ReadHeader(lHash, lOptions);
                if (lReadDataPair.Item1 == StatusCode.OK)
                {
                    break;
                }
            }

            return lReadDataPair;
        }

        /// <summary>
        /// Every tier is written even after a failure. The result is OK if any tier returned OK,
        /// otherwise the status of tier 0; with an empty stack it is PERMISSION_FAILED.
        /// </summary>
        protected internal override StatusCode Write(uint lHash, WriteOptions lOptions, byte[] lValue, uint crc32)
        {
            var lReturnStatus = StatusCode.PERMISSION_FAILED;

            for (var lCacheIndex = m_CacheStack.Length - 1; lCacheIndex > -1; lCacheIndex--)
            {
                var lWriteStatus = m_CacheStack[lCacheIndex].Write(lHash, lOptions, lValue, crc32);

                // Always write back
                if (lReturnStatus != StatusCode.OK)
                {
                    lReturnStatus = lWriteStatus;
                }
            }

            return lReturnStatus;
        }

        protected internal override StatusCode Write(uint lHash, WriteOptions lOptions, byte[] lValue)
        {
            return Write(lHash, lOptions, lValue, HDDCache.ComputeCRC32(lValue));
        }

        protected internal override StatusCode WriteHeader(uint lHash, WriteOptions lOptions)
        {
            var lReturnStatus = StatusCode.PERMISSION_FAILED;

            for (var lCacheIndex = m_CacheStack.Length - 1; lCacheIndex > -1; lCacheIndex--)
            {
                var lWriteStatus = m_CacheStack[lCacheIndex].WriteHeader(lHash, lOptions);

                // Always write back
                if (lReturnStatus != StatusCode.OK)
                {
                    lReturnStatus = lWriteStatus;
                }
            }

            return lReturnStatus;
        }

        /// <summary>
        /// Every tier is invalidated, but only tier 0's status is returned, so a NOT_FOUND there
        /// hides an OK above.
        /// </summary>
        protected internal override StatusCode Invalidate(uint lHash)
        {
            var lReturnStatus = StatusCode.PERMISSION_FAILED;
            for (var lCacheIndex = m_CacheStack.Length - 1; lCacheIndex > -1; lCacheIndex--)
            {
                lReturnStatus = m_CacheStack[lCacheIndex].Invalidate(lHash);
            }

            return lReturnStatus;
        }

        protected internal override void _Clear()
        {
            for (var lCacheIndex = m_CacheStack.Length - 1; lCacheIndex > -1; lCacheIndex--)
            {
                m_CacheStack[lCacheIndex]._Clear();
            }
        }
    }
}
