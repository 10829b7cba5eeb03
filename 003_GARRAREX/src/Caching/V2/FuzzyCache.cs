using System;
using System.Collections.Generic;

namespace GARRAREX.Caching.V2
{
    /// <summary>
    /// cache wrapper decorator that emulates a random failure, at most once per entry
    /// </summary>
    public sealed class FuzzyCache : ICache
    {
        #region Members

		private readonly ICache 	m_InnerCache;

		/// <summary>
		/// Holds one entry per hash that has had its single chance of an injected failure. The set
		/// is shared by Read, Write and Delete and is never cleared, so each hash gets one chance
		/// across all three.
		/// </summary>
		private readonly HashSet<uint> m_FailureDeduplicationSet;

		#endregion

		#region Lifecycle

		public FuzzyCache(ICache innerCache)
		{
			m_InnerCache = innerCache;
			m_FailureDeduplicationSet = new HashSet<uint>();
		}

		#endregion

		private ICache.StatusCode EmulateFailure()
		{
			// Weights are indexed by the numeric status code. They sum to 190, so OK is picked
			// with odds of 70/190, and zero-weight codes are never picked.
			int[]  probabilities = { 70, /*OK*/  0,0, 10,  0,0, 10, 100,  0, 0 };

			int total = 0;
			for(int i = 0; i < probabilities.Length; ++i)
				total += probabilities[i];

			// The integer Range excludes its upper bound, so choice runs from 0 to 189. For
			// example, a choice of 75 loses 70 at index 0, passes the zero weights and stops at
			// index 3 with 5 left.
			int choice = UnityEngine.Random.Range(0, total);

			int x = 0;
			while(x < probabilities.Length && choice >= probabilities[x])
			{
				choice -= probabilities[x];
				++x;
			}
			return (ICache.StatusCode) x;
		}

		public CacheStats GetStats()
		{
			return m_InnerCache.GetStats();
		}

		public ICache.ReadResult Read(uint hash, in ICache.ReadOptions options)
		{
			// The inner call always runs first. Its hash is recorded even when that call fails, so
			// a hash whose first call fails is never fuzzed.
			var ret = m_InnerCache.Read(hash, options);

			// didn't we fail already?
			if( ! m_FailureDeduplicationSet.Add(hash) ) // returns false if already there
				return ret;

			if(ret.Status != ICache.StatusCode.OK) // otherwize, not even a stone throw away
				return ret;

			// Only the status is replaced. Data from the inner read is still returned.
			ret.Status = EmulateFailure();

			return ret;
		}

		public ICache.StatusCode Write(uint hash, in ICache.WriteOptions options, in byte[] data)
		{
			var status = m_InnerCache.Write(hash, options, data);

			// didn't we fail already?
			if( ! m_FailureDeduplicationSet.Add(hash) ) // returns false if already there
				return status;

			if(status != ICache.StatusCode.OK) // otherwize, not even a stone throw away
				return status;

			// The inner write has already happened, so an injected failure does not undo it.
			return EmulateFailure();
		}

		public ICache.StatusCode Delete(uint hash)
		{
			var status = m_InnerCache.Delete(hash);

			// didn't we fail already?
			if( ! m_FailureDeduplicationSet.Add(hash) ) // returns false if already there
				return status;

			if(status != ICache.StatusCode.OK) // otherwize, not even a stone throw away
				return status;

			return EmulateFailure();
		}

		public ICache.StatusCode Clear()
		{
			// Clear records its chance under the fixed key 0x1234 in the same set, so it is fuzzed
			// at most once.
			var status = m_InnerCache.Clear();

			// didn't we fail already?
			if( ! m_FailureDeduplicationSet.Add(0x1234) ) // returns false if already there
				return status;

			if(status != ICache.StatusCode.OK) // otherwize, not even a stone throw away
				return status;

			return EmulateFailure();
		}

		ICache.ReadResult ICache.Read(uint hash, in ICache.ReadOptions options)
		{
			return this.Read(hash, options);
		}
		ICache.StatusCode ICache.Write(uint hash, in ICache.WriteOptions options, in byte[] data)
		{
			return this.Write(hash, options, data);
		}
    }
}
