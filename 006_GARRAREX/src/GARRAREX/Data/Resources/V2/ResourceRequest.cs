using System;
using System.Collections.Generic;
using System.Diagnostics;
using Cysharp.Threading.Tasks;
using GARRAREX.Async;
using GARRAREX.Caching.V2;
using GARRAREX.Downloading;
using GARRAREX.Telemetry;
using GARRAREX.Utils;

namespace GARRAREX.Data.Resources.V2
{
    /// <summary>
    /// One shared load for a resource. Callers in m_RequestList get the built object, callers in
    /// m_PreCacheList only get told when the load is done.
    /// </summary>
    public sealed class ResourceRequest
    {
        private readonly Timeline m_StateTimeline = TelemetrySystem.Timeline("ResourceRequest");

        public enum State
        {
            /// <summary>
            /// First one. Nothing loaded at this stage
            /// </summary>
            INITIAL,

            /// <summary>
            /// First we read the cache - try get it from there
            /// </summary>
            READ_CACHE,

            /// <summary>
            /// Handling the download
            /// </summary>
            PENDING_LOAD,

            /// <summary>
            /// During the download
            /// </summary>
            LOADING,

            /// <summary>
            /// Evaluating the load therefore you can perform jobs like Async etc to DE-CLUTTER THE MAIN TREAD -> jam things into threads!!!
            /// </summary>
            EVAL_LOAD,

            PENDING_BUILD,

            /// <summary>
            /// The unique ability to deal with jobs in here
            /// IsThreaded - BE CAREFUL
            /// </summary>
            BUILDING,

            /// <summary>
            /// Blocked because the server responded with a 404 not found error
            /// </summary>
            BLOCKED_ON_ASSET_NOT_FOUND,

            /// <summary>
            /// Blocked because of some kind of network related issue
            /// </summary>
            BLOCKED_ON_NET_ISSUE,

            /// <summary>
            /// Waiting for network connectivity to be restored
            /// </summary>
            DOWNTIME,

            /// <summary>
            /// Complete
            /// </summary>
            COMPLETE,

            /// <summary>
            /// Failed
            /// </summary>
            FAILED,

            /// <summary>
            /// Cancelled.  This means that the source of the operation has been destroyed.  User shouldn't use it.
            /// </summary>
            CANCELLED
        }

        public enum Target
        {
            DEFAULT,
            PRECACHE,
            ABORT
        }

        public string m_UniqueKey;
        public string FailureReason;
        public float m_Progress;
        public int m_ChannelIdx;
        public bool m_AssetNotFoundFlag;
        public bool m_NetworkIssueFlag;

        public string m_URL;
        public int m_ResourceTypeIdx;
        public ResourceOptions m_Options;
        public string m_CacheKey;

        public List<Future> m_RequestList;
        public List<Future> m_PreCacheList;

        public Future<Download> m_AsyncLoadHandle; // loading via support class

        public UniTask m_Coroutine; // Wrapper object for the underlying coroutine.

        public byte[] m_RawData; // Contains the resource after the receive()
        public object m_Resource; // Contains the resource after build( )

        public Stopwatch m_DebugTimer; // internal debug timer

        public bool m_MarkForAbort;
        
        internal ICache.Source m_Source = ICache.Source.NETWORK; // what cache is this resource from

        private IDisposable m_TimeContext;

        private State _State;
        /// <summary>
        /// The setter acts only on a real change. It closes the previous timeline event and opens a
        /// new one, so each state gets exactly one timed span, and setting the same state again
        /// does not restart it. m_URL and m_ChannelIdx are captured at that moment, so set them
        /// before the first state change.
        /// </summary>
        public State m_State {
            get => _State;
            set
            {
                if (_State != value)
                {
                    _State = value;
                    m_TimeContext?.Dispose();
                    m_TimeContext = m_StateTimeline.NewEvent(m_URL, "state", _State.ToString(), null, null, m_ChannelIdx);
                }
            }
        }

        public bool ForceLogging { get; set; }

        public float m_DownTimeStamp;

        /// <summary>
        /// This is true whenever no ordinary request remains, even if the pre-cache list is empty
        /// too. Handlers then load the resource and throw it away. Both lists must already exist,
        /// since they are not created here.
        /// </summary>
        public bool IsPreCache()
        {
            return m_RequestList.Count == 0;
        }

        public bool HasRequests()
        {
            return m_RequestList.Count > 0 || m_PreCacheList.Count > 0;
        }

        public bool IsMarkedForAbort()
        {
            return m_MarkForAbort;
        }

        public void MarkForAbort(bool lMark = true)
        {
            m_MarkForAbort = lMark;
        }

        public void AddRequest(Future lFuture, bool lPreCache)
        {
            if (lPreCache)
                m_PreCacheList.Add(lFuture);
            else
                m_RequestList.Add(lFuture);
        }

        /// <summary>
        /// Only futures that are exactly Future&lt;T&gt; are rejected, and any other entry is left
        /// pending. Each rejected future gets its own exception instance.
        /// </summary>
        public void Fail<T>(string lMessage)
        {
            // sweep through all requests this had then failure message
            for (var i = 0; i < m_RequestList.Count; i++)
            {
                if (m_RequestList[i] is Future<T> typedRes)
                    typedRes.Reject(new System.Exception(lMessage));
            }

            // sweep through all pre-caches this had then the failure message
            for (var i = 0; i < m_PreCacheList.Count; i++)
            {
                if (m_PreCacheList[i] is Future<T> typedRes)
                    typedRes.Reject(new System.Exception(lMessage));
            }
        }

        /// <summary>
        /// Null entries are skipped. Pre-cache futures always resolve with null, never with the
        /// object.
        /// </summary>
        public void Complete<T>(T lObject)
        {
            // sweep through all requests this had then send them the object
            for (var i = 0; i < m_RequestList.Count; i++)
            {
                m_RequestList[i]?.ResolveUntyped(lObject);
            }

            // sweep through all pre-caches this had then trigger their completes
            for (var i = 0; i < m_PreCacheList.Count; i++)
            {
                m_PreCacheList[i]?.ResolveUntyped(null);
            }
        }

        /// <summary>
        /// Entries are used without a null check, so neither list may hold nulls when progress is
        /// reported.
        /// </summary>
        public void UpdateProgress(float lProgress)
        {
            // sweep through all requests this had then send them the progres update
            for (var i = 0; i < m_RequestList.Count; i++)
            {
                m_RequestList[i].Progress = lProgress;
            }

            // sweep through all pre-caches this had then send them the progres update
            for (var i = 0; i < m_PreCacheList.Count; i++)
            {
                m_PreCacheList[i].Progress = lProgress;
            }
        }

        public void RemoveCancelledRequests()
        {
            for (var i = 0; i < m_RequestList.Count; i++)
            {
                // Stepping i back after RemoveAt makes the loop check the element that slid into
                // slot i. Without it, a cancelled entry right after another one would be skipped.
                if (m_RequestList[i].IsCancelled)
                    m_RequestList.RemoveAt(i--);
            }

            for (var i = 0; i < m_PreCacheList.Count; i++)
            {
                if (m_PreCacheList[i].IsCancelled)
                    m_PreCacheList.RemoveAt(i--);
            }
        }
    }
}
