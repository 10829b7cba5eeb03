/*
 * Stacks several ICache tiers into one, with the last index checked first on reads. Read falls
 * through from the top of the stack until a tier returns OK. When promotion is on, Read copies the
 * hit into every tier above the one that had it. Write, Delete and Clear go to every tier, from
 * the last index down to 0.
 */
using GARRAREX.Caching.V1;
using GARRAREX.Utils.Hashing;
using System.IO;

namespace GARRAREX.Caching.V2
{
    public sealed class MultiTierCache : ICache
    {
        #region Variables
        private readonly ICache[] m_CacheStack;
        private readonly Options m_CacheOptions;
        #endregion
        #region Construction
        /// <summary>
        /// The array is kept as given, so its order sets tier priority.
        /// </summary>
        public MultiTierCache(Options lOptions, params ICache[] lCacheStack)
        {
            m_CacheStack = lCacheStack;
            m_CacheOptions = lOptions;
        }
        #endregion
        #region Public Interface
        /// <summary>
        /// Returns null for an index outside the stack instead of throwing.
        /// </summary>
        public ICache GetCache(int lCacheIndex)
        {
            ICache returnCache = null;
            if (lCacheIndex > -1 && lCacheIndex < m_CacheStack.Length)
            {
                returnCache = m_CacheStack[lCacheIndex];
            }
            return returnCache;
        }

        public int GetCacheStackSize()
        {
            return m_CacheStack.Length;
        }
        #endregion

        /// <summary>
        /// Returns a new, empty CacheStats on each call; per-tier figures come from each tier's own
        /// GetStats.
        /// </summary>
        public CacheStats GetStats()
        {
            return new CacheStats();
        }

        public ICache.ReadResult Read(uint hash, in ICache.ReadOptions options)
        {
            // This NOT_FOUND result is returned only for an empty stack. Otherwise a miss returns
            // whatever the index-0 tier reported.
            var readResult = new ICache.ReadResult() { Status = ICache.StatusCode.NOT_FOUND, Source = ICache.Source.NONE };
            for (int i = m_CacheStack.Length - 1; i >= 0; --i)
            {
                readResult = m_CacheStack[i].Read(hash, in options);
                if (readResult.Status == ICache.StatusCode.OK)
                {
                    if (m_CacheOptions.m_PromoteOnRead)
                    {
                        //Loop over all higher cache layers and write the data down to them
                        ++i;
                        for (; i < m_CacheStack.Length; ++i)
                        {
                            var writeOptions = ICache.WriteOptions.Create(in readResult.Header);
                            m_CacheStack[i].Write(hash, in writeOptions, in readResult.Data);
                        }
                    }
                    break;
                }
            }
            return readResult;
        }

        public ICache.StatusCode Write(uint hash, in ICache.WriteOptions options, in byte[] data)
        {
            //Loop over all cache layers and start with write
            ICache.StatusCode writeStatus = ICache.StatusCode.PERMISSION_FAILED;
            for (int i = m_CacheStack.Length - 1; i >= 0; --i)
            {
                var tempStatusCode = m_CacheStack[i].Write(hash, in options, in data);
                // Once any tier returns OK the result stays OK. If none does, the index-0 tier's
                // status is returned.
                if (writeStatus != ICache.StatusCode.OK)
                {
                    writeStatus = tempStatusCode;
                }
            }
            return writeStatus;
        }

        public ICache.StatusCode Delete(uint hash)
        {
            //Loop over all cache layers and issue delete command
            ICache.StatusCode deleteStatus = ICache.StatusCode.PERMISSION_FAILED;
            for (int i = m_CacheStack.Length - 1; i >= 0; --i)
            {
                // Only the last call's status survives: the index-0 tier's, or PERMISSION_FAILED
                // for an empty stack.
                deleteStatus = m_CacheStack[i].Delete(hash);
            }
            return deleteStatus;
        }

        public ICache.StatusCode Clear()
        {
            //Loop over all cache layers and issue clear command
            for (int i = m_CacheStack.Length - 1; i >= 0; --i)
            {
                // Tier results are ignored, so Clear always reports OK.
                m_CacheStack[i].Clear();
            }
            return ICache.StatusCode.OK;
        }

        /// <summary>
        /// Explicit interface members forward to the public methods.
        /// </summary>
        ICache.ReadResult ICache.Read(uint hash, in ICache.ReadOptions options)
        {
            return Read(hash, in options);
        }

        ICache.StatusCode ICache.Write(uint hash, in ICache.WriteOptions options, in byte[] data)
        {
            return Write(hash, in options, in data);
        }

        public struct Options
        {
            public bool m_PromoteOnRead;
        }
    }
}
