/*
 * Holds one resource request's shared state and the futures waiting on it. Callers register
 * futures through AddRequest as either ordinary or precache. Complete, Fail and UpdateProgress
 * then fan the outcome or progress out to both lists, and RemoveCancelledRequests drops futures
 * that were cancelled. The public fields carry what the handlers use to build the resource: URL,
 * cache key, raw data, built resource, cache and download handles, and the current State.
 */
using System.Collections.Generic;
using System.Diagnostics;
using GARRAREX.Async;
using GARRAREX.Caching.V1;
using GARRAREX.Containers;
using GARRAREX.Downloading;
using Cysharp.Text;

namespace GARRAREX.Data.Resources.V1
{
    public sealed class ResourceRequest
    {
        public bool ForceLogging { get; set; }
        public enum State : int
        {
            INITIAL,
            READ_CACHE,
            WAITING_FOR_CACHE_READ,
            CHECK_CACHE,
            PENDING_LOAD,
            LOADING,
            EVAL_LOAD,
            WRITING_CACHE,
            READING_ANY_CACHE,
            PENDING_BUILD,
            BUILDING,
            BLOCKED_ON_ASSET_NOT_FOUND,
            BLOCKED_ON_NET_ISSUE,
            DOWNTIME,
            COMPLETE,
            FAILED,
            CANCELLED
        }

        public enum Target : int
        {
            DEFAULT,
            PRECACHE,
            ABORT,
        }

        internal enum Source : int
        {
            CDN,
            APP_CACHE,
            HDD_CACHE,
            RAM_CACHE,
        }

        /// <summary>
        /// True whenever there are no ordinary futures, including when both lists are empty;
        /// handlers then load the resource without handing it to anyone.
        /// </summary>
        public bool IsPreCache()
        {
            return this.m_RequestList.Count == 0;
        }

        public bool HasRequests()
        {
            return this.m_RequestList.Count > 0 || this.m_PreCacheList.Count > 0;
        }
        public bool IsMarkedForAbort()
        {
            return this.m_MarkForAbort;
        }
        public void MarkForAbort(bool lMark = true)
        {
            this.m_MarkForAbort = lMark;
        }
        public void AddRequest(Future lFuture, bool lPreCache)
        {
            if(lPreCache)
            {
                this.m_PreCacheList.Add(lFuture);
            } else
            {
                this.m_RequestList.Add(lFuture);
            }
        }

        /// <summary>
        /// Only futures whose runtime type is Future&lt;T&gt; are rejected; futures of any other
        /// type in the lists are skipped. Each future gets its own exception carrying the same
        /// message.
        /// </summary>
        public void Fail<T>(string lMessage)
        {
            for (int i = 0; i < this.m_RequestList.Count; ++i)
            {
                Future<T> lFuture = this.m_RequestList[i] as Future<T>;
              if(lFuture != null)
              {
                lFuture.Reject(new System.Exception(lMessage));
              }   
            }
            
            for (int i = 0; i < this.m_PreCacheList.Count; ++i)
            {
                Future<T> lFuture = this.m_PreCacheList[i] as Future<T>;
                if(lFuture != null)
                {
                  lFuture.Reject(new System.Exception(lMessage));

                }
            }
        }

        /// <summary>
        /// Ordinary futures receive the built object, while precache futures are resolved with
        /// default(T), so precaching never hands out the resource itself. Futures not of type
        /// Future&lt;T&gt; are left untouched.
        /// </summary>
        public void Complete<T>(T lObject)
        {
            for(int i = 0; i < this.m_RequestList.Count; ++i)
            {
                Future<T> lFuture = this.m_RequestList[i] as Future<T>;
                if(lFuture != null)
                {
                     lFuture.Resolve(lObject);
                }
            }
            for(int i = 0; i < this.m_PreCacheList.Count; ++i)
            {
                Future<T> lFuture = this.m_PreCacheList[i] as Future<T>;

                if(lFuture != null)
                {
                  lFuture.Resolve(default(T));
                }
            }
        }
        /// <summary>
        /// Every future in both lists gets the same value; nothing here clamps it to a range.
        /// </summary>
        public void UpdateProgress(float lProgress)
        {
            for(int i = 0; i < this.m_RequestList.Count; ++i)
            {
               this.m_RequestList[i].Progress = lProgress;
            }
            for(int i = 0; i < this.m_PreCacheList.Count; ++i)
            {
                this.m_PreCacheList[i].Progress = lProgress;
            }
        }

        public void RemoveCancelledRequests()
        {
            for (int i = 0; i < this.m_RequestList.Count; ++i)
            {
                if (this.m_RequestList[i].IsCancelled)
                {
                    // i-- makes the loop check the same index again after RemoveAt shifts the next
                    // element into it. For example, with cancelled futures at indexes 0 and 1,
                    // both are removed.
                    this.m_RequestList.RemoveAt(i--);
                }
            }
            for (int i = 0; i < this.m_PreCacheList.Count; ++i)
            {
                if (this.m_PreCacheList[i].IsCancelled)
                {
                    this.m_PreCacheList.RemoveAt(i--);
                }
            }
        }

        public State m_State;
        public string FailureReason;
        public float m_Progress;
        public string m_URL;
        public System.Type m_Type;
        public ResourceOptions m_Options;
        public string m_CacheKey;
        public List<Future> m_RequestList;
        public List<Future> m_PreCacheList;
        /// <summary>
        /// Download whose Data the handlers read when caching is disabled and when checking the
        /// format.
        /// </summary>
        public Future<Download> m_AsyncLoadHandle;
        public System.Collections.IEnumerator m_Coroutine;
        public byte[] m_RawData;
        public object m_Resource;
        public Future<Pair<ICache.StatusCode, byte[]>> m_CacheReadHandle;
        public Future<Pair<ICache.StatusCode, ICache.EntryHeader>> m_CacheCheckHandle;
        public IFuture m_CacheWriteHandle;
        public Stopwatch m_DebugTimer;
        /// <summary>
        /// Set through MarkForAbort and checked by handlers after loading, where it turns the
        /// result into CANCELLED.
        /// </summary>
        public bool m_MarkForAbort;
        internal Source m_Source;
        public float m_DownTimeStamp;
    }
}
