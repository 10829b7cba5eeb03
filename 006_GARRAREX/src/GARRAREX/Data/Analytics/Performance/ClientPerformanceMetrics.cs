/*
 * Gathers client performance events, stamps each one with the server time and a per-session GUID,
 * and sends them in batches to an ingestion endpoint. Configuration must run first. It reads the
 * settings, sets m_Enabled only when an endpoint is given, and then calls Initialise, which builds
 * the queue, the request list and the timers and queues the app and device events. Sample timers
 * and the app-state, area, download and connection callbacks build events through the Data
 * Ingestion API methods, all of which pass through SendEvent. SubmitMetrics drains the whole queue
 * into one IngestionRequest when the queue reaches m_FlushCount, when the flush timer fires, or on
 * quit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cysharp.Threading.Tasks;
using JsonFx.Json;
using GARRAREX.Utils.Extensions;
using Smartfox.Networking.Components;
using UnityEngine;
using UnityEngine.Profiling;
using GARRAREX.Caching.V1;
using GARRAREX.Downloading;
using GARRAREX.Tech;
using Brivator;
using SmartFoxClientAPI.Data;
using Object = UnityEngine.Object;


namespace GARRAREX.Data.Analytics.Performance
{
    /// <summary>
    /// The constructor hooks this plain object into the shared MonoBehaviour event source, so it
    /// receives quit, destroy and per-frame updates. Nothing is measured or sent until
    /// Configuration enables it.
    /// </summary>
    [ServiceImplementation]
    public class ClientPerformanceMetrics : IOnUpdateListener
    {
        #region members

        /// <summary>
        /// Needs both flags: m_Enabled is set by Configuration and m_SessionStarted by Initialise,
        /// and OnDestroy clears both. Every sampler and callback checks this first.
        /// </summary>
        public bool Running => m_Enabled && m_SessionStarted;
        
        private const string GO_NAME = "LivePerformanceMetrics";

        /// <summary>
        /// Endpoint and token are passed to every IngestionRequest. An empty endpoint makes
        /// Configuration leave the class disabled.
        /// </summary>
        private string m_Endpoint;
        private string m_SecretToken;
        private bool m_Enabled;
        /// <summary>
        /// m_FlushRate is the interval given to the flush timer. m_FlushCount is the queue length
        /// that forces an immediate submit. Configuration overwrites both from flushRate and
        /// flushLimit.
        /// </summary>
        private int m_FlushRate = 30;
        private int m_FlushCount = 15;
        private float m_IdleTimeLimit = 1800;
        private string m_Environment;
        /// <summary>
        /// Deny list of event types checked by CategoryEnabled. When it is null or empty, every
        /// type passes.
        /// </summary>
        private List<string> m_FilterCategory;
        
        private int m_FpsSampleRate = 30; //seconds, sample on OnUpdate
        private int m_MemorySampleRate = 29; //seconds
        private int m_BatterySampleRate = 59; //seconds
        private int m_CacheSampleRate = 59; //seconds
        /// <summary>
        /// Handed to WithRetryPolicy on each request. When m_RetryFailedRequests is false, requests
        /// are sent without a retry policy.
        /// </summary>
        private bool m_RetryFailedRequests = true;
        private int m_MaxRetryAttempt = 20;
        private int m_MaxRetryInterval = 90; 
        
        /// <summary>
        /// Supplies battery temperature, memory class and available memory. It is null when
        /// initialisation threw, and then those values are reported as 0 and no battery timer is
        /// created.
        /// </summary>
        private ISystemProfiler m_SystemProfiler;

        /// <summary>
        /// Requests in flight, kept so that OnDestroy can dispose any that have not completed.
        /// OnRequestCompleted removes finished ones.
        /// </summary>
        private List<IngestionRequest> m_RequestList;
        /// <summary>
        /// Events waiting for the next submit. AddToQueue fills it and SubmitMetrics empties it
        /// completely.
        /// </summary>
        private Queue<ClientPerfEvent> m_EventQueue;
        private bool m_SessionStarted;

        /// <summary>
        /// Attached to every accepted event as perf_session_id. OnDestroy clears it.
        /// </summary>
        private string m_SessionId;
        private DateTime m_StartTime;
        private Timer m_FlushTimer;
               
        private Timer m_BatteryTimer;
        private Timer m_FramesTimer;
        private Timer m_MemoryTimer;
        private Timer m_CacheTimer;
        /// <summary>
        /// Frames counted and seconds summed by OnUpdate since the last FPS sample. OnFPSCollect
        /// reports both and resets them.
        /// </summary>
        private int m_FrameCount = 0;
        private float m_FrameTimeElapsed = 0;
        /// <summary>
        /// Polled by OnCacheCollect through Services.SharedCache.GetCache. Names that return no
        /// cache are skipped.
        /// </summary>
        private string[] m_CacheNames = new string[]
        {
            "asset_thumbnail_appcache",
            "asset_thumbnail_hddcache",
            "asset_thumbnail",
            "main_appcache",
            "main_hddcache",
            "newsfeed_cache",
            "newsfeed",
            "asset_bundle",
            "generic_image_appcache",
            "generic_image_hddcache",
            "videos",
            "Homebrew/Panels/Core",
            "Homebrew/Templates/Core",
            "avakin_asset",
            "profile_picture",
            "FashionCache",
            "apple_music",
        };
        /// <summary>
        /// Last reported memory usage for each cache name, so a cache_state event goes out only
        /// when the size changes.
        /// </summary>
        private Dictionary<string, int> m_CacheValueStore;
        #endregion

        #region unity methods
        /// <summary>
        /// Subscribes at construction, so quit, pause, destroy and update callbacks can arrive
        /// before Configuration runs. Each handler guards on its own state.
        /// </summary>
        public ClientPerformanceMetrics()
        {
            Services.MonoBehaviourEvents.OnApplicationQuitEvent += OnApplicationQuit;
            Services.MonoBehaviourEvents.OnApplicationPauseEvent += OnApplicationPause;
            Services.MonoBehaviourEvents.OnDestroyedEvent += OnDestroy;
            Services.MonoBehaviourEvents.SubscribeToUpdateLoop(this);
        }

        /// <summary>
        /// Runs when the object is finalized. It unsubscribes only if the event service still
        /// exists.
        /// </summary>
        ~ClientPerformanceMetrics()
        {
            if (Services.Ref.MonoBehaviourEvents.Exists)
            {
                Services.MonoBehaviourEvents.OnApplicationQuitEvent -= OnApplicationQuit;
                Services.MonoBehaviourEvents.OnApplicationPauseEvent -= OnApplicationPause;
                Services.MonoBehaviourEvents.OnDestroyedEvent -= OnDestroy;
                Services.MonoBehaviourEvents.UnsubscribeFromUpdateLoop(this);
            }
        }
        
        /// <summary>
        /// Counts frames only during a session. For example, 60 frames of about 0.0167 s each add
        /// 60 to the count and about 1.0 to the elapsed time.
        /// </summary>
        void IOnUpdateListener.OnUpdate()
        {
            if (!Running)
                return;

            m_FrameCount += 1;
            m_FrameTimeElapsed += Time.deltaTime;
        }
        #endregion
        
        #region public methods

        /// <summary>
        /// Starts a session only once. Further calls return early until OnDestroy clears
        /// m_SessionStarted. The session id is generated before any event is queued, so every event
        /// carries it.
        /// </summary>
        public void Initialise()
        {
            if (m_SessionStarted)
                return;
            
            m_RequestList = new List<IngestionRequest>();
            m_EventQueue = new Queue<ClientPerfEvent>();
            m_CacheValueStore = new Dictionary<string, int>();
            m_FrameCount = 0;
            m_FrameTimeElapsed = 0f;

            m_SessionId = GenerateSessionId();
            Log("Generated session id " + m_SessionId);
            
            m_SessionStarted = true;

            // Each earlier timer is removed before its replacement is created, so a restarted
            // session does not leave an old timer running next to the new one.
            m_FlushTimer?.Remove();
            m_FlushTimer = new Timer(m_FlushRate, OnFlushMetrics, Timer.eMode.TimeDelta);
            m_FlushTimer.Start();
            
            // A profiler failure is not fatal: the exception is logged, the profiler is set to
            // null, and the values that depend on it fall back to 0.
            try
            {
                m_SystemProfiler = GetSystemProfiler();
                m_SystemProfiler?.Initialise();
            }
            catch (Exception e)
            {
                LogWarning("Failed to initialise SystemProfiler::" + e.Message);
                m_SystemProfiler = null;
            }
            
            //Initialise event can go straight to queue
            AppInfoEvent();
            // Runs after the profiler is set up, so recommended_heap_size_mb can use its memory
            // class.
            DeviceInfoEvent();
                
            m_BatteryTimer?.Remove();
            m_MemoryTimer?.Remove();
            m_FramesTimer?.Remove();
            m_CacheTimer?.Remove();
            
            // Battery sampling needs the profiler for temperature, so its timer is created only
            // when a profiler exists. The memory, FPS and cache timers are created
            // unconditionally.
            if (m_SystemProfiler != null)
            {
                m_BatteryTimer = new Timer(m_BatterySampleRate, OnBatteryCollect, Timer.eMode.TimeDelta);
            }
            m_MemoryTimer = new Timer(m_MemorySampleRate, OnMemoryCollect, Timer.eMode.TimeDelta);
            m_FramesTimer = new Timer(m_FpsSampleRate, OnFPSCollect, Timer.eMode.TimeDelta);
            m_CacheTimer = new Timer(m_CacheSampleRate, OnCacheCollect, Timer.eMode.TimeDelta);

            // Download stats are turned on only when a download manager exists. OnDestroy removes
            // the handler under the same check.
            if (Services.Ref.DownloadManager.Exists)
            {
                Services.DownloadManager.AllowDownloadStats(true);
                Services.DownloadManager.OnFileDownloaded += OnFileDownloaded;
            }

            // Plain assignment replaces any previous connection handler. The static handler
            // reaches this instance through Services.ClientPerformanceMetrics.
            SmartFoxWrapper.OnConnectionFinished = OnSFSConnectionFinished;
            
            // Not awaited, so Initialise returns while the Main-dependent events wait in the
            // background.
            InitAfterMainAsync().Forget();
            Log("Initialised");
        }

        /// <summary>
        /// Yields once per frame until Main exists and has left the Init state. It then subscribes
        /// to app-state changes and queues game_loaded followed by session_start, so elapsed_ms
        /// reflects the first frame after Init.
        /// </summary>
        private async UniTaskVoid InitAfterMainAsync()
        {
            while (!Services.Ref.Main.Exists || Services.Main.AppState == Main.eAppState.Init)
            {
                await UniTask.Yield();
            }

            Services.Main.OnAppStateChanged += OnAppStateChange;
            //Generic game events can be set here
            GameLoadedEvent();
            SessionStartEvent();
        }

        /// <summary>
        /// Terminate sesssion when destroying the object to prevent other events being thrown after
        /// </summary>
        public void OnDestroy()
        {
            // Timers are removed first, so no sampler or flush fires during teardown.
            m_FlushTimer?.Remove();
            m_BatteryTimer?.Remove();
            m_MemoryTimer?.Remove();
            m_FramesTimer?.Remove();
            m_CacheTimer?.Remove();

            if (Services.Ref.Main.Exists && Services.Main.OnAppStateChanged!= null)
            {
                Services.Main.OnAppStateChanged -= OnAppStateChange;
            }

            if (Services.Ref.DownloadManager.Exists)
            {
                Services.DownloadManager.OnFileDownloaded -= OnFileDownloaded;
            }
            
            // Clearing both flags makes Running false, and SendEvent drops everything while
            // m_Enabled is false. A later Initialise can start a new session, but it queues
            // nothing until Configuration re-enables sending.
            m_SessionId = string.Empty;
            m_Enabled = false;
            m_SessionStarted = false;
            m_SystemProfiler?.Dispose();

            // The list is null if Initialise never ran. Otherwise every request still in it is
            // disposed, including pending ones, and the list is emptied.
            if (m_RequestList == null)
                return;

            foreach (var i in m_RequestList)
            {
                i.Dispose();
            }
            m_RequestList.Clear();
        }
        
        public void OnApplicationPause(bool pause)
        {
        }


        /// <summary>
        /// Stops the timers, then, if enabled, takes one last battery, memory, FPS and cache sample
        /// before submitting. This way the final partial interval lands in the last batch. null is
        /// passed because the samplers do not use their Timer argument.
        /// </summary>
        public void OnApplicationQuit()
        {
            m_FlushTimer?.Remove();
            m_BatteryTimer?.Remove();
            m_MemoryTimer?.Remove();
            m_FramesTimer?.Remove();
            m_CacheTimer?.Remove();

            if (m_Enabled)
            {
                OnBatteryCollect(null);
                OnMemoryCollect(null);
                OnFPSCollect(null);
                OnCacheCollect(null);
            }
            // Called even if no sample was taken. SubmitMetrics returns at once when disabled.
            SubmitMetrics();
        }

        /// <summary>
        /// A null or empty config leaves every setting unchanged and starts no session. Sending
        /// needs both enabled=true and a non-empty endpoint; otherwise m_Enabled is forced to false
        /// and Initialise is skipped. The fallback values in the later GetValidEntry calls match
        /// the field initialisers, for example 15 for flushLimit.
        /// </summary>
        public void Configuration(Dictionary<string, object> configData)
        {
            if (configData == null || configData.Count == 0)
                return;
 
            configData.GetValidEntry("enabled", out m_Enabled, false);
            configData.GetValidEntry("endpoint", out m_Endpoint, string.Empty);
            if (!m_Enabled || string.IsNullOrEmpty(m_Endpoint))
            {
                m_Enabled = false;
                return;
            }
            configData.GetValidEntry("secretToken", out m_SecretToken, null);
            configData.GetValidEntry("flushRate", out m_FlushRate, 30);
            configData.GetValidEntry("flushLimit", out m_FlushCount, 15);
            configData.GetValidEntry("idleTimeLimit", out m_IdleTimeLimit, 1800f);
            configData.GetValidEntry("fpsSampleRate", out m_FpsSampleRate, 30);
            configData.GetValidEntry("memorySampleRate", out m_MemorySampleRate, 29);
            configData.GetValidEntry("batterySampleRate", out m_BatterySampleRate, 59);
            configData.GetValidEntry("cacheSampleRate", out m_CacheSampleRate, 59);
            configData.GetValidEntry("withRetryPolicy", out m_RetryFailedRequests, true);
            configData.GetValidEntry("maxRetryAttempts", out m_MaxRetryAttempt, 20);
            configData.GetValidEntry("maxRetryInterval", out m_MaxRetryInterval, 90);

            // A missing filter gives an empty list, which CategoryEnabled treats as allowing every
            // type.
            configData.GetValidEntry("filter", out string[] filterOut, new string[]{});
            m_FilterCategory = new List<string>(filterOut);
            
            // Maps the web-service environment to staging, prod or dev. Development and Custom
            // both give dev, and any other value gives an empty string.
            switch (WebService.WebServices.Environment.EnvironmentType)
            {
                case WebService.eEnvironmentType.Staging:
                    m_Environment = "staging";
                    break;
                case WebService.eEnvironmentType.Production:
                    m_Environment = "prod";
                    break;
                case WebService.eEnvironmentType.Development:
                case WebService.eEnvironmentType.Custom:
                    m_Environment = "dev";
                    break;
                default:
                    m_Environment = string.Empty;
                    break;
            }

            
            // Initialise runs last, so the events it queues already see m_Enabled set. If a
            // session is already running, Initialise returns early, and the existing timers keep
            // the intervals they were created with.
            Initialise();
        }
        
        #endregion
        
        #region private  

        /// <summary>
        /// Add event to queue, if it has its category disabled the event wont be given any info.
        /// </summary>
        /// <param name="obj">event to check</param>
        public void SendEvent(ClientPerfEvent obj)
        {
            // Drops null events, every event while disabled, and filtered categories. Accepted
            // events get the server time as ts and the session id before they are queued.
            if (obj == null || !m_Enabled || !CategoryEnabled(obj))
                return;
            
            // Custom format string in which T and Z appear as literal characters around the date
            // and time fields of WebServices.ServerTime.
            obj.AddParameter("ts", WebService.WebServices.ServerTime.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            obj.AddParameter("perf_session_id", m_SessionId);
                
            AddToQueue(obj);
        }

        private void AddToQueue(ClientPerfEvent obj)
        {
            // Created here if an event arrives before Initialise has built the queue.
            if (m_EventQueue == null)
            {
                m_EventQueue = new Queue<ClientPerfEvent>();
            }
            
            m_EventQueue.Enqueue(obj);
            // With the default m_FlushCount of 15, enqueuing the 15th pending event submits all 15
            // at once instead of waiting for the flush timer.
            if (m_EventQueue.Count >= m_FlushCount)
            {
                SubmitMetrics();
            }
        }

        /// <summary>
        /// Deny list matched on m_Type. With the filter ["cache_state"], cache_state events are
        /// rejected and all other types pass. While a filter is set, events with an empty type are
        /// rejected as well.
        /// </summary>
        private bool CategoryEnabled(ClientPerfEvent obj)
        {
            if (!m_Enabled)
                return false;
            
            //No filter list available, so all events are enabled
            if (m_FilterCategory == null ||  m_FilterCategory.Count == 0)
                return true;
            
            //Event category cannot be null or empty to work with filters
            if (string.IsNullOrEmpty(obj.m_Type))
                return false;
                
            //Filter list contains this category, so it is disabled
            if (m_FilterCategory.Contains(obj.m_Type))
                return false;

            return true;
        }
        
        private string GenerateSessionId()
        {
            return Guid.NewGuid().ToString();
        }
        
        private void OnFlushMetrics(Timer timer)
        {
            // Timer path: an empty queue sends no request. Quit, by contrast, submits
            // unconditionally.
            var queue = m_EventQueue;
            if (queue != null && queue.Count > 0)
            {
                SubmitMetrics();
            }
        }

        /// <summary>
        /// Depends on Initialise having created the queue and the request list. When disabled, the
        /// flush timer is removed, so timed flushes stop. Otherwise the timer is started again, the
        /// entire queue goes into one MetricData, and the request stays in m_RequestList until it
        /// completes.
        /// </summary>
        private void SubmitMetrics()
        {
            if (!m_Enabled)
            {
                m_FlushTimer?.Remove();
                return;
            }
            m_FlushTimer?.Start();
            
            var metrixObject = new MetricData();
            while (m_EventQueue.Count > 0)
            {
                metrixObject.Events.Add(m_EventQueue.Dequeue());
            }
            
            var ingestionRequest = new IngestionRequest(metrixObject, m_Endpoint, m_SecretToken);
            // The callback receives the request itself, which lets OnRequestCompleted find and
            // remove it.
            ingestionRequest.OnCompleted =  OnRequestCompleted;
            
            if (m_RetryFailedRequests)
            {
                ingestionRequest.WithRetryPolicy(m_MaxRetryAttempt, m_MaxRetryInterval);
            }
            
            m_RequestList.Add(ingestionRequest);
            ingestionRequest.Send();
        }

        /// <summary>
        /// Disposes the finished request, then removes it. The Contains check covers a request that
        /// OnDestroy already cleared from the list.
        /// </summary>
        private void OnRequestCompleted(IngestionRequest obj)
        {
            obj.Dispose();
            
            if (m_RequestList.Contains(obj))
            {
                m_RequestList.Remove(obj);
            }
        }
        #endregion

        #region GATHER OBJECTIVE DATA
        /// <summary>
        /// Returns a MockSystemProfiler, so temperature, memory class and available memory come
        /// from that implementation.
        /// </summary>
        private ISystemProfiler GetSystemProfiler()
        {
            return new MockSystemProfiler();
        }
        #endregion

        #region logging
        /// <summary>
        /// All messages go to the Metrix channel with a LivePerformanceMetrics:: prefix.
        /// </summary>
        private void Log(string msg)
        {
            LogService.Log("Metrix", "LivePerformanceMetrics::" + msg, Color.green);
        }
        
        private void LogWarning(string msg)
        {
            LogService.LogWarning("Metrix", "LivePerformanceMetrics::" + msg);
        }
        
        private void LogError(string msg)
        {
            LogService.LogError("Metrix", "LivePerformanceMetrics::" + msg);
        }

        #endregion
        
        #region AUTO RAISED EVENTS

        /// <summary>
        /// Reports the frames and time since the last sample. For example, 900 frames over 30.02 s
        /// sends interval_ms 30020 and frames 900, about 30 fps. The finally block resets both
        /// counters and starts the timer even if sending throws, so a failed sample does not carry
        /// frames into the next one.
        /// </summary>
        private void OnFPSCollect(Timer timer)
        {
            if (!Running) 
                return;
            
            try
            {
                FrameStateEvent(Mathf.RoundToInt(m_FrameTimeElapsed * 1000), m_FrameCount);
            }
            catch
            {
                LogWarning("Failed to get fps info");
            }
            finally
            {
                m_FramesTimer?.Start();
                m_FrameCount = 0;
                m_FrameTimeElapsed = 0;
            }
        }
        
     
        /// <summary>
        /// Sends the Unity Profiler's reserved and allocated totals in bytes. The timer is started
        /// in finally whether or not sending succeeds.
        /// </summary>
        private void OnMemoryCollect(Timer timer)
        {
            if (!Running) 
                return;
         
            try
            {
                MemoryStateEvent(Profiler.GetTotalReservedMemoryLong(), Profiler.GetTotalAllocatedMemoryLong());
            }
            catch
            {
                LogWarning("Failed to get memory info");
            }
            finally
            {
                m_MemoryTimer?.Start();
            }
        }
        
        private void OnBatteryCollect(Timer timer)
        {
            if (!Running) 
                return;
         
            
            try
            {
                // Temperature is 0 when there is no profiler. The level comes straight from
                // SystemInfo.batteryLevel.
                float temp = m_SystemProfiler == null ? 0 : m_SystemProfiler.BatteryTemperature;
                BatteryStateEvent(temp, SystemInfo.batteryLevel);
            }
            catch
            {
                LogWarning("Failed to get battery info");
            }
            finally
            {
                m_BatteryTimer?.Start();
            }
        }

        private void OnCacheCollect(Timer timer)
        {
            if (!Running) 
                return;
                
            try
            {
                // This return still runs the finally block, so the cache timer is started again
                // even when the shared cache service is missing.
                if (Services.SharedCache == null) return;
                if (m_CacheValueStore == null) m_CacheValueStore = new Dictionary<string, int>();

                for (int i = 0; i < m_CacheNames.Length; i++)
                {
                    string cacheName = m_CacheNames[i];
                    ICache cache = Services.SharedCache.GetCache(cacheName);
                    if (cache != null)
                    {
                        CacheStats cacheState = cache.GetStats();
                        
                        // A missing entry leaves prevValue at 0, so the first sample sends an
                        // event only for caches with non-zero usage. For example, readings of 4096
                        // then 4096 send one event, while 4096 then 8192 send two.
                        int prevValue = 0;
                        m_CacheValueStore.TryGetValue(cacheName, out prevValue);
                        if (cacheState.MemoryUsageInBytes - prevValue != 0)
                        {
                            CacheStateEvent(cacheName, cacheState.MemoryUsageInBytes);
                        }
                        
                        // Stored whether or not an event was sent, so the next comparison uses the
                        // latest reading.
                        m_CacheValueStore[cacheName] = cacheState.MemoryUsageInBytes;
                    }
                }
            }
            catch
            {
                LogWarning("Failed to collect cache stats");
            }
            finally
            {
                m_CacheTimer?.Start();
            }
        }

        /// <summary>
        /// Subscribed in InitAfterMainAsync. Sends each Main app state's name as a game_state
        /// event.
        /// </summary>
        public void OnAppStateChange(Main.eAppState appState)
        {
            if (!Running) 
                return;
            
            try
            {
                AppStateEvent(appState.ToString());
            }
            catch
            {
                LogWarning("OnAppStateChange failed");
            }
        }

        /// <summary>
        /// A null area is ignored. Failures while reading room users, the furniture list or the
        /// petkin spawn count are caught and only logged.
        /// </summary>
        public void OnAreaChange(Area currentArea)
        {
            if (!Running) 
                return;
            
            try
            {
                if (currentArea != null)
                    SceneStateEvent(currentArea.header.SocialSpotName, currentArea.header.scenePath, Services.SmartFoxWrapper.CurrentRoom.Users.Count, currentArea.furnitureList.Count, PetkinManager.GetPetkinSpawnCount(Services.Apartment.RoomIndex));
            }
            catch
            {
                LogWarning("OnAreaEnter failed");
            }
        }
        
        /// <summary>
        /// Sends scene_state again for the LifeClient's current area, with the same fields as
        /// OnAreaChange.
        /// </summary>
        public void OnBotPetkinCountChange()
        {
            if (!Running) 
                return;
            
            try
            {
                var currentArea = Services.LifeClient.m_CurrentArea;
                if (currentArea != null)
                {
                    int petkinCount = GameObject.FindObjectsOfType<PetkinBundleAssetComponent>().Length;
               
                    SceneStateEvent(currentArea.header.SocialSpotName, currentArea.header.scenePath, Services.SmartFoxWrapper.CurrentRoom.Users.Count, currentArea.furnitureList.Count, PetkinManager.GetPetkinSpawnCount(Services.Apartment.RoomIndex));

                }
            }
            catch
            {
                LogWarning("OnBotPetkinCountChange failed");
            }
        }

        /// <summary>
        /// The type is the text after the last '.', then after the last '-' if there is one. For
        /// example, 'item.png' gives png and 'item.bundle-android' gives android, while a URL with
        /// no dot starts from the whole URL. Downloads of zero bytes or with an empty type are
        /// skipped.
        /// </summary>
        private void OnFileDownloaded(string url, long bytesDownloaded, long duration)
        {
            if (!Running)
                return;
            
            try
            {
                if (!string.IsNullOrEmpty(url))
                {
                    var splitExt = url.Split('.');
                    string ext = splitExt[splitExt.Length - 1];
                    if (ext.Contains("-"))
                    {
                        var splitExt2 = ext.Split('-');
                        ext = splitExt2[splitExt2.Length - 1];
                    }

                    // The reported name is the part of the URL after its last directory separator.
                    string fileName = Path.GetFileName(url);
                    
                    if (!string.IsNullOrEmpty(ext) && bytesDownloaded > 0)
                    {
                        DownloadedFileEvent(ext, fileName, bytesDownloaded, duration);
                    }
                }
            }
            catch
            {
                LogWarning("OnBotPetkinCountChange failed");
            }
        }
        #endregion
        
        #region DATA INGESTION API


        /// <summary>
        /// Called from Initialise. The values come directly from Unity's Application and Debug
        /// properties.
        /// </summary>
        public void AppInfoEvent()
        {
            var obj = new ClientPerfEvent("app_info");

            obj.AddParameter("app_id", Application.identifier);
            obj.AddParameter("build_guid", Application.buildGUID);
            obj.AddParameter("cloud_project_id", Application.cloudProjectId);
            obj.AddParameter("install_mode", Application.installMode.ToString());
            obj.AddParameter("is_debug_build", Debug.isDebugBuild);
            obj.AddParameter("unity_version", Application.unityVersion);
            obj.AddParameter("app_version", Application.version);

            SendEvent(obj);
        }
        
        /// <summary>
        /// Describes the hardware and OS. recommended_heap_size_mb falls back to 0 without a
        /// profiler.
        /// </summary>
        public void DeviceInfoEvent()
        {
            var obj = new ClientPerfEvent("device_info");
            
            obj.AddParameter("device_model", SystemInfo.deviceModel);
            obj.AddParameter("copy_texture_support", SystemInfo.copyTextureSupport.ToString());
            obj.AddParameter("device_type", SystemInfo.deviceType.ToString());
            obj.AddParameter("graphics_device_id", SystemInfo.graphicsDeviceID);
            obj.AddParameter("graphics_device_name", SystemInfo.graphicsDeviceName);
            obj.AddParameter("graphics_device_type", SystemInfo.graphicsDeviceType.ToString());
            obj.AddParameter("graphics_device_vendor", SystemInfo.graphicsDeviceVendor);
            obj.AddParameter("graphics_device_vendor_id", SystemInfo.graphicsDeviceVendorID);
            obj.AddParameter("graphics_device_version", SystemInfo.graphicsDeviceVersion);
            obj.AddParameter("graphics_memory_size", SystemInfo.graphicsMemorySize);
            obj.AddParameter("graphics_is_multi_threaded", SystemInfo.graphicsMultiThreaded);
            obj.AddParameter("graphics_shader_level", SystemInfo.graphicsShaderLevel);
            obj.AddParameter("graphics_uv_starts_at_top", SystemInfo.graphicsUVStartsAtTop);
            obj.AddParameter("internet_reachability", Application.internetReachability.ToString());
            obj.AddParameter("max_cubemap_size", SystemInfo.maxCubemapSize);
            obj.AddParameter("max_texture_size", SystemInfo.maxTextureSize);
            obj.AddParameter("npot_support", SystemInfo.npotSupport.ToString());
            obj.AddParameter("os", SystemInfo.operatingSystem);
            obj.AddParameter("os_family", SystemInfo.operatingSystemFamily.ToString());
            obj.AddParameter("processor_count", SystemInfo.processorCount);
            obj.AddParameter("processor_frequency", SystemInfo.processorFrequency);
            obj.AddParameter("processor_type", SystemInfo.processorType);
            obj.AddParameter("supported_render_target_count", SystemInfo.supportedRenderTargetCount);
            obj.AddParameter("supports_2d_array_textures", SystemInfo.supports2DArrayTextures);
            obj.AddParameter("supports_3d_render_textures", SystemInfo.supports3DRenderTextures);
            obj.AddParameter("supports_3d_textures", SystemInfo.supports3DTextures);
            obj.AddParameter("supports_audio", SystemInfo.supportsAudio);
            obj.AddParameter("supports_computer_shaders", SystemInfo.supportsComputeShaders);
            obj.AddParameter("supports_cubemap_array_textures", SystemInfo.supportsCubemapArrayTextures);
            obj.AddParameter("supports_gyroscope", SystemInfo.supportsGyroscope);
            obj.AddParameter("supports_instancing", SystemInfo.supportsInstancing);
            obj.AddParameter("supports_location_service", SystemInfo.supportsLocationService);
            obj.AddParameter("supports_motion_vectors", SystemInfo.supportsMotionVectors);
            obj.AddParameter("supports_raw_shadow_depth_sampling", SystemInfo.supportsRawShadowDepthSampling);
            obj.AddParameter("supports_shadows", SystemInfo.supportsShadows);
            obj.AddParameter("supports_sparse_textures", SystemInfo.supportsSparseTextures);
            obj.AddParameter("supports_texture_wrap_mirror_once", SystemInfo.supportsTextureWrapMirrorOnce);
            obj.AddParameter("supports_vibration", SystemInfo.supportsVibration);
            obj.AddParameter("supports_accelerometer", SystemInfo.supportsAccelerometer);
            obj.AddParameter("system_memory_size", SystemInfo.systemMemorySize);
            obj.AddParameter("recommended_heap_size_mb", m_SystemProfiler == null ? 0 : m_SystemProfiler.MemoryClass);
            obj.AddParameter("supports_32_bits_index_buffer", SystemInfo.supports32bitsIndexBuffer);
            obj.AddParameter("supports_async_gpu_readback", SystemInfo.supportsAsyncGPUReadback);
            obj.AddParameter("supports_hardware_quad_topology", SystemInfo.supportsHardwareQuadTopology);
            obj.AddParameter("supports_multisampled_textures", SystemInfo.supportsMultisampledTextures);
            
            SendEvent(obj);
        }
        
       
        /// <summary>
        /// Queued by InitAfterMainAsync after game_loaded. It links this performance session to the
        /// game session token, build number and country code.
        /// </summary>
        public void SessionStartEvent()
        {
            var obj = new ClientPerfEvent("session_start");

            obj.AddParameter("env", WebService.WebServices.Environment.EnvironmentType.ToString());
            obj.AddParameter("build_number", BuildData.BuildVersion);
            obj.AddParameter("game_session_id", WebService.WebServices.Session.SessionToken);
            obj.AddParameter("country", Location.CountryCode);
            
            SendEvent(obj);
        }

        /// <summary>
        /// Marks down how auick the game is ready, from App Source up, using Time.time
        /// </summary>
        public void GameLoadedEvent()
        {
            var obj = new ClientPerfEvent("game_loaded");
            // Time.time in milliseconds. For example, 12.3456 s becomes 12346.
            obj.AddParameter("elapsed_ms", Mathf.RoundToInt(Time.time * 1000));
            
            SendEvent(obj);
        }

        public void BatteryStateEvent(float temp, float level)
        {
            var obj = new ClientPerfEvent("battery_state");
            
            obj.AddParameter("temp", temp);
            obj.AddParameter("level", level);
            
            SendEvent(obj);
        }
      
        /// <summary>
        /// interval is in milliseconds and frames is a count, so fps = frames * 1000 / interval.
        /// For example, 1800 * 1000 / 30000 = 60.
        /// </summary>
        public void FrameStateEvent(int interval, int frames)
        {
            var obj = new ClientPerfEvent("frame_state");
            
            obj.AddParameter("interval_ms", interval);
            obj.AddParameter("frames", frames);
            
            SendEvent(obj);
        }

        public void MemoryStateEvent( long reserved, long allocated)
        {
            var obj = new ClientPerfEvent("memory_state");
            obj.AddParameter("reserved", reserved); //Memory to reserve
            obj.AddParameter("allocated", allocated); //If allocated is higher than reserved may be a cause of a crash
            
            // Reported as 0 when no profiler exists.
            long availableMemory = m_SystemProfiler == null ? 0 : m_SystemProfiler.MemoryAvailable;
            obj.AddParameter("available", availableMemory); 
            
            SendEvent(obj);
        }

        public void AppStateEvent(string state)
        {
            var obj = new ClientPerfEvent("game_state");
            obj.AddParameter("state", state); 
            
            SendEvent(obj);
        }

        /// <summary>
        /// Furniture and petkin counts default to 0 when omitted. The petkin value is sent under
        /// the key petking_count.
        /// </summary>
        public void SceneStateEvent(string areaName, string scenePath, int avakinCount, int furnitureCount = 0, int petkinCount = 0)
        {
            var obj = new ClientPerfEvent("scene_state");
            obj.AddParameter("area_name", areaName);
            obj.AddParameter("scene_path", scenePath); 
            obj.AddParameter("avakin_count", avakinCount); 
            obj.AddParameter("furniture_count", furnitureCount); 
            obj.AddParameter("petking_count", petkinCount); 
            
            SendEvent(obj);
        }
        
        /// <summary>
        /// duration defaults to -1 when the caller has no timing. OnFileDownloaded passes the
        /// download manager's value through.
        /// </summary>
        public void DownloadedFileEvent(string type, string name, long size, long duration = -1)
        {
            var obj = new ClientPerfEvent("download_file");
            obj.AddParameter("type", type); 
            obj.AddParameter("name", name);
            obj.AddParameter("size_b", size);
            obj.AddParameter("duration_ms", duration);
            
            SendEvent(obj);
        }
        
        public void CacheStateEvent(string name, long size)
        {
            var obj = new ClientPerfEvent("cache_state");
            obj.AddParameter("name", name); 
            obj.AddParameter("size_b", size);
            
            SendEvent(obj);
        }
        
        /// <summary>
        /// Static because it is assigned to SmartFoxWrapper.OnConnectionFinished. It sends
        /// TotalMilliseconds as a double and routes through the service instance, so filtering and
        /// session stamping still apply.
        /// </summary>
        private static void OnSFSConnectionFinished(TimeSpan obj)
        {
            var perfEvent = new ClientPerfEvent("sfs_connection");
            perfEvent.AddParameter("duration_ms", obj.TotalMilliseconds);
            
            Services.ClientPerformanceMetrics.SendEvent(perfEvent);
        }
        #endregion
    }
}
