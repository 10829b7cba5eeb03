/*
 * Queues typed resource requests by URL and merges concurrent requests for the same URL and type
 * into one. Each request is driven through a per-frame state machine: read a tiered cache,
 * download on a miss or stale entry, write the download back, then have a type-specific handler
 * build the object from the raw bytes. Get is the entry point; it answers from a handler's pool of
 * reference-counted objects when it can, and otherwise joins or creates a ResourceRequest in
 * m_RequestList. ProcessLoopAsync, started by the constructor, moves every request one step each
 * frame, and a 16-bit channel mask caps how many can be past INITIAL at once. Terminal states
 * resolve or reject the waiting futures, remove the request and append it to the ledger, while
 * Release, Unload and UnloadAll drop pooled objects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using BrunoMikoski.DebugTools;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.CompilerServices;
using GARRAREX.Async;
using GARRAREX.Caching.V2;
using GARRAREX.Data.Resources.V2.Handlers;
using static GARRAREX.Telemetry.Timeline;
using GARRAREX.Telemetry.Utils;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using Newtonsoft.Json;
using Unity.Profiling;
using UnityEngine;
using AssetBundle = UnityEngine.AssetBundle;
using Attribute = GARRAREX.Telemetry.Timeline.Attribute;
using Debug = UnityEngine.Debug;
using Resources = UnityEngine.Resources;
using Texture2DArray = UnityEngine.Texture2DArray;

#pragma warning disable 1591

namespace GARRAREX.Data.Resources.V2
{
    //#################################    MAIN MANAGER    #####################################
    [ServiceImplementationAttribute(Type = typeof(IResourceManager))]
    [DebuggableClassAttribute(Path = "Tech/ResourceManager_V2")]
    public sealed class ResourceManager : IResourceManager, IOnServiceUnregistered
    {
        //  ----------------------------------------------------------
        private readonly ResourceHandler[] m_ResourceHandlerCollection;
        /// <summary>
        /// Requests that are still in flight, at most one per matching URL, type index and (for
        /// non-bundle types) version. Get appends and re-sorts it. ProcessLoopAsync removes entries
        /// by index while iterating, so it is only touched from those two paths.
        /// </summary>
        private readonly List<ResourceRequest> m_RequestList;
        /// <summary>
        /// Bit i is set while some request holds channel i; only the low 16 bits are ever used.
        /// Bits are set and cleared with CompareAndSet, so two updates cannot silently overwrite
        /// each other.
        /// </summary>
        private readonly AtomicLong m_RequestChannelMask;

        /// <summary>
        /// AttemptCount grows each time a request wins a channel in INITIAL. SuccessCount and
        /// CacheHitCount grow when a request reaches COMPLETE. The debug loop reads these counters
        /// and CacheHitRate.
        /// </summary>
        private readonly ResourceStatistics mStatistics;
        /// <summary>
        /// Receives every request that leaves m_RequestList, whether finished, failed, cancelled or
        /// dropped while idle. UpdateDebugFieldsLoopAsync copies its Entries into the debug list
        /// every 200 ms.
        /// </summary>
        private readonly ResourceRequestLedger mRequestLedger = new ResourceRequestLedger(64);
        /// <summary>
        /// Cancelled only by OnUnregisteredFromServiceLocator; its token stops both background
        /// loops.
        /// </summary>
        private readonly CancellationTokenSource mLifeCycleCancellationToken;
        //  ----------------------------------------------------------


        public bool CachingEnabled { get; set; } = true;
        
        /// <summary>
        /// Starts with an empty handler, so invoking the event never meets a null delegate even
        /// when nobody has subscribed.
        /// </summary>
        public event Action<ResourceIssueEvent> OnResourceIssueEvent = a => { };
        /// <summary>
        /// Loaded once in the constructor. Failed image requests that allow a fallback get a fresh
        /// copy of it from GetMissingTextureImageCopy, never this instance itself.
        /// </summary>
        private Texture2D m_MissingTextureImage;


        //  #################################    PERFORMANCE MARKERS    #####################################
        private static readonly ProfilerMarker ProcessLoopAsyncPerformanceMarker = new ProfilerMarker("ResourceManager.ProcessLoopAsync");

        //  #################################    DEBUG FIELDS    #####################################
        [DebuggableFieldAttribute(Path = "DL Mbps", ReadOnly = true, UpdateEveryFrame = true)]
        private float mDebugFieldDownloadMbps;

        /// <summary>
        /// These debug fields are written only by UpdateDebugFieldsLoopAsync. The three download
        /// figures come from the "https" downloader and are set to 0 on any refresh where that
        /// downloader is not found.
        /// </summary>
        [DebuggableFieldAttribute(Path = "DL MB", ReadOnly = true, UpdateEveryFrame = true)]
        private float mDebugFieldDownloadedMB;

        [DebuggableFieldAttribute(Path = "DL Count", ReadOnly = true, UpdateEveryFrame = true)]
        private int mDebugFieldDownloadCount;

        [DebuggableFieldAttribute(Path = "Req Count", ReadOnly = true, UpdateEveryFrame = true)]
        private int mDebugFieldRequestCount;

        [DebuggableFieldAttribute(Path = "Cache Hit Rate", ReadOnly = true, UpdateEveryFrame = true)]
        private float mDebugFieldCacheHitRate;

        /// <summary>
        /// Rebuilt from mRequestLedger.Entries on each debug refresh. The entries' GetName and
        /// GetSubtitle supply the row title and subtitle shown in the panel.
        /// </summary>
        [DebuggableListAttribute(Path = "Requests",
            InvokeMethodName = nameof(ResourceRequestLedger.Entry.GetName),
            NameLookupMethodName = nameof(ResourceRequestLedger.Entry.GetName),
            SubtitleLookupMethodName = nameof(ResourceRequestLedger.Entry.GetSubtitle))]
        private List<ResourceRequestLedger.Entry>
            mDebugFieldRequestList = new List<ResourceRequestLedger.Entry>();


        //  #################################    PUBLIC API    #####################################
        //  ----------------------------------------------------------
        public ResourceManager()
        {
            // Registers every cache bucket with the shared cache services before any request can
            // be created, so the first INITIAL step already finds its bucket.
            InitializeCaches();

            //  ----------------------------------------------------------
            m_RequestList = new List<ResourceRequest>(16);
            // All 16 channels start free.
            m_RequestChannelMask = new AtomicLong(0L);

            //  ----------------------------------------------------------
            m_ResourceHandlerCollection = new ResourceHandler[] {
                        new BinaryHandler(),            //  ResourceRequest.ResourceType.Binary  : 0
                        new AsciiHandler(),             //  ResourceRequest.ResourceType.Ascii   : 1
                        new AssetBundleHandler(),       //  ResourceRequest.ResourceType.Object  : 2
                        new ImageHandler(),             //  ResourceRequest.ResourceType.Object  : 3
                        new AudioClipHandler()          //  ResourceRequest.ResourceType.Audio   : 4
                    };

            //  ----------------------------------------------------------
            mStatistics = new ResourceStatistics();
            // Created before the two loops start because both capture its token.
            mLifeCycleCancellationToken = new CancellationTokenSource();
            
            
            //  ----------------------------------------------------------
            LoadMissingTextureImage();

            //  ----------------------------------------------------------
            ProcessLoopAsync(mLifeCycleCancellationToken.Token)
                .Forget();

            // Both loops are started and forgotten. Each catches exceptions per pass and only ends
            // when the lifecycle token is cancelled.
            UpdateDebugFieldsLoopAsync(mLifeCycleCancellationToken.Token)
                .Forget();
            
            // Registration lets the debug panel read the attributed fields, list and method on
            // this instance.
            BrunoMikoski.DebugTools.DebugPanel.RegisterDebuggable(this);
        }
        
        
        /// <summary>
        /// Only callable through the interface. It stops both loops and the debug registration.
        /// Requests still in m_RequestList are left as they are: their futures are neither resolved
        /// nor rejected here.
        /// </summary>
        void IOnServiceUnregistered.OnUnregisteredFromServiceLocator(ServiceLocator serviceLocator)
        {
            // The loops notice this at their next loop check or await on the token, so at most one
            // more pass can run after this call.
            mLifeCycleCancellationToken.Cancel();

            BrunoMikoski.DebugTools.DebugPanel.UnregisterDebuggable(this);
        }
        
        
        /// <summary>
        /// Builds each bucket from tiers: a named APPCache and a size-capped HDDCache combined into
        /// a MultiTierCache, and for thumbnails and generic images a second MultiTierCache that
        /// adds a 512 KB RAMCache. For example, "asset_thumbnail" resolves to
        /// MultiTierCache([MultiTierCache([app, hdd]), ram]) with promotion on read enabled only on
        /// the outer layer.
        /// </summary>
        private void InitializeCaches()
        {
            ICache hddCache;
            ICache ramCache;
            ICache appCache;

            //  --[[ASSET_THUMBNAIL CACHE]]-----
            appCache = new APPCache("asset_thumbnail");
            // The disk tier for thumbnails is capped at 256 MB, converted to bytes by DataUtils.
            hddCache = new HDDCache(
                "asset_thumbnail",
                new CacheOptions
                {
                    m_CapcityInBytes = DataUtils.GetSizeInBytes(256, DataUnit.Megabytes)
                }
            );

            // Inner pair for thumbnails, built with promotion on read turned off. It is not
            // registered under its own key, only wrapped below.
            ICache hddAppCache = new MultiTierCache(
                new MultiTierCache.Options { m_PromoteOnRead = false },
                new ICache[] { appCache, hddCache });

            // Single tiers are also registered under "__appcache" and "__hddcache" suffixed keys
            // so they can be reached on their own, next to the combined bucket key.
            RegisterCache("asset_thumbnail__appcache", appCache);
            RegisterCache("asset_thumbnail__hddcache", hddCache);

            // 524288 bytes is 512 × 1024, i.e. 512 KB.
            ramCache = new RAMCache(
                new CacheOptions
                {
                    m_CapcityInBytes = 524288L  //  512 KB
                }
            );
            // The RAM tier is created fresh for this bucket; the variable is reused later for the
            // generic image bucket's own RAM tier.
            RegisterCache("asset_thumbnail__ramcache", ramCache);

            // The tier array is passed in order: the combined app/disk cache first, the RAM cache
            // second, with promotion on read turned on for this outer layer.
            ICache thumbnailCache = new MultiTierCache(
                new MultiTierCache.Options { m_PromoteOnRead = true },
                new ICache[] { hddAppCache, ramCache });
            // Requests naming the "asset_thumbnail" bucket read and write through this outer
            // cache, not through the single tiers registered above.
            RegisterCache("asset_thumbnail", thumbnailCache);

            //  --[[MAIN CACHE]]-----
            appCache = new APPCache("main");
            // The shared local variables are reassigned for each bucket; earlier instances stay
            // alive only through the registrations already made.
            hddCache = new HDDCache(
                "main",
                new CacheOptions
                {
                    m_CapcityInBytes = DataUtils.GetSizeInBytes(256, DataUnit.Megabytes)
                }
            );
            
            // The "main" bucket has no RAM tier, so its registered cache is this two-tier
            // combination directly.
            hddAppCache = new MultiTierCache(
                new MultiTierCache.Options { m_PromoteOnRead = false },
                new ICache[] { appCache, hddCache });

            // Same per-tier key pattern as the thumbnail bucket.
            RegisterCache("main__appcache", appCache);
            RegisterCache("main__hddcache", hddCache);
            // Registered under the plain bucket key used in ResourceOptions.Cache.
            RegisterCache("main", hddAppCache);


            //  --[[ASSET BUNDLE CACHE]]-----
            appCache = new APPCache("asset_bundle");
            // Asset bundles get a larger disk cap than the other buckets, 512 MB.
            hddCache = new HDDCache(
                "asset_bundle",
                new CacheOptions
                {
                    m_CapcityInBytes = DataUtils.GetSizeInBytes(512, DataUnit.Megabytes)
                }
            );

            // Two tiers only, with promotion on read turned off, as for "main".
            ICache assetBundleCache = new MultiTierCache(
                new MultiTierCache.Options { m_PromoteOnRead = false },
                new ICache[] { appCache, hddCache });
            // Per-tier keys for the asset bundle bucket.
            RegisterCache("asset_bundle__appcache", appCache);
            RegisterCache("asset_bundle__hddcache", hddCache);
            // Plain key for the combined asset bundle cache.
            RegisterCache("asset_bundle", assetBundleCache);

            //  --[[AVAKIN ASSET BUNDLE CACHE]]-----
            appCache = new APPCache("avakin_asset");
            // No CacheOptions are given, so this disk tier runs with whatever defaults HDDCache
            // applies.
            hddCache = new HDDCache("avakin_asset");

            // App tier first, disk tier second, promotion on read off.
            ICache avakinAssetCache = new MultiTierCache(
                new MultiTierCache.Options { m_PromoteOnRead = false },
                new ICache[] { appCache, hddCache });
            // Unlike the buckets above, only the combined key is registered here; the single tiers
            // get no suffixed keys.
            RegisterCache("avakin_asset", avakinAssetCache);

            
            
            //  --[[IMAGE CACHE]]-----
            appCache = new APPCache("generic_image");

            // 256 MB disk cap for generic images.
            hddCache = new HDDCache(
                "generic_image",
                new CacheOptions
                {
                    m_CapcityInBytes = DataUtils.GetSizeInBytes(256, DataUnit.Megabytes)
                }
            );

            // Inner app/disk pair for generic images, promotion on read off.
            ICache imageCache = new MultiTierCache(
                new MultiTierCache.Options { m_PromoteOnRead = false },
                new ICache[] { appCache, hddCache });

            // Separate 512 KB RAM tier for generic images, distinct from the thumbnail one.
            ramCache = new RAMCache(
                new CacheOptions
                {
                    m_CapcityInBytes = 524288L  //  512 KB
                }
            );

            // The variable is reassigned: the two-tier cache built above becomes the first tier of
            // this outer cache, and the RAM tier the second.
            imageCache = new MultiTierCache(
                new MultiTierCache.Options { m_PromoteOnRead = true },
                new ICache[] { imageCache, ramCache });

            // Only the disk and RAM tiers get suffixed keys here; the generic image app tier is
            // reachable only through the combined bucket.
            RegisterCache("generic_image__hddcache", hddCache);
            RegisterCache("generic_image__ramcache", ramCache);
            // Plain key for the three-tier generic image cache.
            RegisterCache("generic_image", imageCache);


            //  --[[NEWSFEED CACHE]]-----
            CacheOptions ramCacheOptions = new CacheOptions
            {
                //  NewsFeedView data has a 5 minute expiry whilst in use
                m_MaxAgeInSeconds = 300 //  5 minutes
            };
            // RAM-only bucket whose entries age out after 300 seconds. It has no capacity option,
            // so only the age limit is configured here.
            RegisterCache("newsfeed_cache", new RAMCache(ramCacheOptions));

            // A separate disk-only bucket under a different key, capped at 4194304 bytes (4 × 1024
            // × 1024 = 4 MB). It has no app or RAM tier.
            hddCache = new HDDCache(
                "newsfeed",
                new CacheOptions
                {
                    m_CapcityInBytes = 4194304L  //  4 MB
                });

            // "newsfeed" and "newsfeed_cache" are independent stores; writing to one does not fill
            // the other.
            RegisterCache("newsfeed", hddCache);
        }


        /// <summary>
        /// Registers the same cache object with both shared cache services under the same key. The
        /// V1 registration goes through CacheLegacyFacade, so code on either cache API reaches the
        /// same underlying store.
        /// </summary>
        private static void RegisterCache(string bucketKey, ICache cache)
        {
            Services.SharedCache2.RegisterCache(bucketKey, cache);

            // Register Legacy!!!
            GARRAREX.Caching.V1.ICache legacyCache = new CacheLegacyFacade(cache);
            Services.SharedCache.RegisterCache(bucketKey, legacyCache);
        }


        /// <summary>
        /// Comparison for List.Sort. INITIAL requests are ordered by ascending ResourcePriority,
        /// and any INITIAL request sorts after any request already past INITIAL. Example: A INITIAL
        /// with priority 2 and B LOADING gives 1, so A goes after B. List.Sort is not stable, so
        /// requests that compare equal may change relative order.
        /// </summary>
        private static int SortRequestListByPriority(ResourceRequest lRequestA, ResourceRequest lRequestB)
        {
            if (lRequestA.m_State == ResourceRequest.State.INITIAL && lRequestB.m_State == ResourceRequest.State.INITIAL)
            {
                // Lower ResourcePriority values come first among requests that have not started.
                return lRequestA.m_Options.ResourcePriority.CompareTo(lRequestB.m_Options.ResourcePriority);
            }
            else if (lRequestA.m_State == ResourceRequest.State.INITIAL)
            {
                // A has not started but B has, so A is placed later.
                return 1;
            }
            else if (lRequestB.m_State == ResourceRequest.State.INITIAL)
            {
                // B has not started but A has, so B is placed later.
                return -1;
            }

            // Two requests that are both past INITIAL are treated as equal whatever their
            // priority.
            return 0;
        }
        
        
        /// <param name="lURL">If prefixed with 'internal.' it will be treated as an internal resource</param>
        /// <param name="lOptions">Used for cache configuration and requestee options</param>
        /// <typeparam name="T">Resource type, intersection between handler casm and this type must exist</typeparam>
        /// <param name="lCallback">Invoked with the Future once it settles</param>
        /// <returns>a rejected Future if invalid typename from handlers, a pending or resolved Future otherwise</returns>
        public Future<T> Get<T>(string lURL, ResourceOptions lOptions = null, Action<Future<T>> lCallback = null)
        {
            //  -[INPUT SANITATION]-
            //  --------------------
            Future<T> lFuture = Future<T>.Create(lCallback);
            // Stays null unless an in-flight request matches; then it is either that request or a
            // newly created one.
            ResourceRequest lResourceRequest = null;

            // A missing options object becomes the defaults, so the rest of the method can read
            // options without null checks.
            if (lOptions == null)
            {
                lOptions = ResourceOptions.Default();
            }

            //  Force CDN
            if (CachingEnabled == false)
            {
                // With caching disabled, read mode is set to CDN only and write mode to NONE, so
                // the request neither uses nor fills the cache.
                lOptions.SetReadMode(ResourceOptions.ReadMode.CDN);
                lOptions.SetWriteMode(ResourceOptions.WriteMode.NONE);
            }

            // The handler index comes from the simple type name, e.g. "Texture2D". -1 means no
            // handler, and the future is returned already rejected without creating a request.
            int lTypeIdx = ResourceUtils.ResourceHandlerTypeToIdx(typeof(T).Name);
            if (lTypeIdx == -1)
            {
                LogService.Log($"No ResourceHandler for Request Type - {lURL}");
                lFuture.Reject(new Exception("protocol not supported"));
                return lFuture;
            }

            // A name match alone is not enough; the handler's SupportedType must equal T exactly,
            // so a derived or same-named type is rejected here.
            var lResourceHandler = m_ResourceHandlerCollection[lTypeIdx];
            if (typeof(T) != lResourceHandler.SupportedType)
            {
                LogService.Log($"ResourceHandler supported type doesn't match Resource Request Type - {lURL}");
                lFuture.Reject(new Exception("handler supported type doesn't match requested type"));
                return lFuture;
            }
            
            
            // Pool key of URL, type and version, with version 0 when the options carry none.
            // Requests for the same URL and type that differ only in version get different keys.
            ResourceKey resourceKey = new ResourceKey(lURL, typeof(T), lOptions.HasVersion == false ? 0 : lOptions.Version);

            // Pool hit path: if the pooled value is alive and of type T, its reference count is
            // raised and the future resolves at once, with no request queued.
            if (lResourceHandler.TryGetResourceFromPoolByKey(resourceKey, out ResourcePoolEntry resourceEntry))
            {
                var refCountedObject = resourceEntry.m_ResourceReference;
                
                if (refCountedObject.GetValue() != null)
                {
                    if (refCountedObject.GetValue() is T val)
                    {
                        // Each future resolved from the pool accounts for one reference, which a
                        // later Release call is expected to give back.
                        refCountedObject.AddRef();
                        
                        lFuture.Resolve(val);
                        
                        if (lOptions.EnableLogging)
                        {
                            LogService.Log("Data", $"Resource Get -> \n\t {lURL} \n\tresource exists in resource pool - request completed immediately.");
                        }

                        // Early return: the process loop never sees a request for a pool hit.
                        return lFuture;
                    }
                }
                
                // Reaching this point means the pool had an entry whose value is null or not a T;
                // control falls through to create or join a request.
                if (lOptions.EnableLogging)
                {
                    LogService.LogWarning("Data", $"Resource from ResourcePool has been unloaded externally - {lURL}");
                }
                
                // Null entries are asserted and removed from the pool so later lookups stop
                // finding them. An entry with a value of the wrong type is only asserted and stays
                // in the pool.
                if (refCountedObject.GetValue() == null)
                {
                    DebugAssert.Assert(false, $"Resource entry in pool for {lURL} has null value");
                    lResourceHandler.RemoveResourceFromPoolByKey(resourceKey);
                }
                else if (refCountedObject.GetValue() is T == false)
                {
                    DebugAssert.Assert(false, $"Resource entry in pool for {lURL} has value of type {refCountedObject.GetValue().GetType().Name} which doesn't match requested type {typeof(T).Name}");
                }
            }
            
            //  ----------------------------------------------------------
            //  Check In-Progress Requests
            for (int i = 0; i < m_RequestList.Count; ++i)
            {
                // Joins an existing request only if URL and type index match and it has not
                // reached COMPLETE, FAILED or CANCELLED, so two Get calls in the same frame share
                // one download and one build.
                bool lMatchFlag = true;
                ResourceRequest lResourceRequestCurrent = m_RequestList[i];

                lMatchFlag &= lResourceRequestCurrent.m_URL.Equals(lURL);
                lMatchFlag &= lResourceRequestCurrent.m_ResourceTypeIdx == lTypeIdx;
                lMatchFlag &= lResourceRequestCurrent.m_State != ResourceRequest.State.COMPLETE;
                lMatchFlag &= lResourceRequestCurrent.m_State != ResourceRequest.State.FAILED;
                lMatchFlag &= lResourceRequestCurrent.m_State != ResourceRequest.State.CANCELLED;

                // The version filter applies only when this call has a version and T is not
                // AssetBundle. Example: Texture2D requests for one URL with versions 3 and 4 make
                // two requests, while AssetBundle requests with versions 3 and 4 share whichever
                // was queued first.
                if ((lOptions.HasVersion && (typeof(T) != typeof(AssetBundle))))
                {
                    lMatchFlag &= lResourceRequestCurrent.m_Options.HasVersion && lResourceRequestCurrent.m_Options.Version == lOptions.Version;
                }

                // The first match wins; the list is ordered by the priority sort, not by age.
                if (lMatchFlag)
                {
                    lResourceRequest = lResourceRequestCurrent;
                    break;
                }
            }

            //  ----------------------------------------------------------
            //  Create New Request
            if (lResourceRequest == null)
            {
                // The new request starts in INITIAL with its own GUID and cache key. It is
                // recorded to the session file only if RecordResourceRequest's conditions hold.
                lResourceRequest = CreateRequest(lURL, lOptions, lResourceHandler.SupportedType);
                m_RequestList.Add(lResourceRequest);
                RecordResourceRequest(lResourceRequest);
            }
            
            //  ----------------------------------------------------------
            //  Add to request
            lResourceRequest.AddRequest(lFuture, lOptions.PreCache);
            
            //  ----------------------------------------------------------
            //  Sort by priority
            m_RequestList.Sort(SortRequestListByPriority);

            //  ----------------------------------------------------------
            if (lOptions.EnableLogging)
            {
                // Logged at warning level even though this is a normal queued request.
                LogService.LogWarning("Data", $"Resource Get -> \n\t {lURL} \n\t resource request.");
            }

            // The future is normally still pending here; ProcessLoopAsync resolves or rejects it
            // later through the request's terminal state.
            return lFuture;
        }
        
        
        /// <summary>
        /// Finds the pooled entry whose value Equals the given object and drops one reference,
        /// unloading and removing it when the count reaches zero. Example: an entry created for two
        /// waiting futures starts at 2, so the first Release leaves 1 and the second unloads it.
        /// Returns true whenever a match was found, even if nothing was unloaded.
        /// </summary>
        public bool Release<T>(T resource) where T : class
        {
            bool lReleasedFlag = false;
            
            // Null input is ignored and reports false.
            if (resource == null)
            {
                return lReleasedFlag;
            }

            // Uses the static type T to pick the handler, so the handler is chosen by the declared
            // type, not by the runtime type of the object.
            int lTypeIdx = ResourceUtils.ResourceHandlerTypeToIdx(typeof(T).Name);
            if (lTypeIdx == -1)
            {
                LogService.Log($"No ResourceHandler for Release Type - {typeof(T).Name}");
                return lReleasedFlag;
            }

            var lResourceHandler = m_ResourceHandlerCollection[lTypeIdx];
            var lActiveResources = lResourceHandler.ActiveResources;
            // Linear scan of the handler's active resources; only the first match is touched.
            for (int lResourceIdx = 0; lResourceIdx < lActiveResources.Count; ++lResourceIdx)
            {
                RefCount<object> lResourceRefCount = lActiveResources[lResourceIdx].m_ResourceReference;
                object lResourceCurrent = lResourceRefCount.GetValue();

                if (lResourceCurrent != null && lResourceCurrent.Equals(resource))
                {
                    // The count goes down before the zero check, so a count of 1 here leads
                    // straight to unload.
                    lResourceRefCount.ReleaseRef();
                    if (lResourceRefCount.GetRefCount() == 0)
                    {
                        lActiveResources.RemoveAt(lResourceIdx);
                        // The caller's reference is passed to Unload; it is the same object as the
                        // pooled value by the Equals check above.
                        lResourceHandler.Unload(resource);
                    }
                    lReleasedFlag = true;
                    break;
                }
            }

            return lReleasedFlag;
        }


        /// <summary>
        /// Removes and unloads the first pooled entry equal to the object regardless of its
        /// reference count. Any other holders of that object get no notice from this method.
        /// </summary>
        public void Unload<T>(T resource) where T : class
        {
            if (resource == null)
            {
                return;
            }

            int lTypeIdx = ResourceUtils.ResourceHandlerTypeToIdx(typeof(T).Name);
            if (lTypeIdx == -1)
            {
                LogService.Log($"No ResourceHandler for Release Type - {typeof(T).Name}");
                return;
            }

            var lResourceHandler = m_ResourceHandlerCollection[lTypeIdx];
            // Reads the same handler's list as lResourceHandler.ActiveResources, just through the
            // array.
            var lActiveResources = m_ResourceHandlerCollection[lTypeIdx].ActiveResources;

            for (int i = 0; i < lActiveResources.Count; ++i)
            {
                object lResourceCurrent = lActiveResources[i].m_ResourceReference.GetValue();
        
                if (lResourceCurrent != null && lResourceCurrent.Equals(resource))
                {
                    lActiveResources.RemoveAt(i);
                    lResourceHandler.Unload(resource);
                    return;
                }
            }
        }
        
        
        /// <summary>
        /// Deletes one cache entry for a URL from the bucket named in options. Only the cache is
        /// affected; pooled objects and in-flight requests are left alone.
        /// </summary>
        public void Purge<T>(string lURL, ResourceOptions options = null)
        {
            // With no options the bucket key is null, and what GetCache returns for it is up to
            // the handler; a null cache makes the delete a no-op through ?.
            string bucketKey = options?.Cache;

            int lTypeIdx = ResourceUtils.ResourceHandlerTypeToIdx(typeof(T).Name);
            if (lTypeIdx == -1)
            {
                LogService.Log($"No ResourceHandler for Release Type - {typeof(T).Name}");
                return;
            }

            var lResourceHandler = m_ResourceHandlerCollection[lTypeIdx];
            // Derives the key the way CreateRequest does when no CustomCacheKey is set.
            // "internal."-prefixed URLs are used verbatim, and others go through
            // GenerateDefaultCacheKey. The result is then hashed with CacheKeyExtensions.HashKey
            // before deletion.
            var cacheKey = lURL.CustomStartsWith("internal.") == false
                ? ResourceUtils.GenerateDefaultCacheKey(lURL)
                : lURL;
            
            var cache = lResourceHandler.GetCache(bucketKey);
            cache?.Delete(CacheKeyExtensions.HashKey(cacheKey));
        }

        /// <summary>
        /// Unloads every live pooled object of every handler, ignoring reference counts, then
        /// empties each handler's list. In-flight requests are untouched and can add new entries
        /// when they complete.
        /// </summary>
        public void UnloadAll()
        {
            foreach (ResourceHandler lResourceHandlerCurrent in m_ResourceHandlerCollection)
            {
                var lCustomLoadedResources = lResourceHandlerCurrent.ActiveResources;
                for (int lResourceIdx = 0; lResourceIdx < lCustomLoadedResources.Count; ++lResourceIdx)
                {
                    object lResourceCurrent = lCustomLoadedResources[lResourceIdx].m_ResourceReference.GetValue();
                    if (lResourceCurrent != null)
                    {
                        lResourceHandlerCurrent.Unload(lResourceCurrent);
                    }
                }

                lResourceHandlerCurrent.ActiveResources.Clear();
            }
        }

        //  ----------------------------------------------------------
        public bool Resume()
        {
            // Moves every request blocked on a network issue or a missing asset into DOWNTIME. It
            // keeps its remaining m_DownTimeStamp, and ProcessLoopAsync returns it to INITIAL once
            // that countdown drops below zero. Always returns true.
            for (int lRequestIndex = 0; lRequestIndex < m_RequestList.Count; ++lRequestIndex)
            {
                ResourceRequest lResourceRequest = m_RequestList[lRequestIndex];
                if (lResourceRequest.m_State == ResourceRequest.State.BLOCKED_ON_NET_ISSUE ||
                    lResourceRequest.m_State == ResourceRequest.State.BLOCKED_ON_ASSET_NOT_FOUND)
                {
                    lResourceRequest.m_State = ResourceRequest.State.DOWNTIME;
                }
            }

            return true;
        }


        //  #################################    UTIL    #####################################
        //  ----------------------------------------------------------
        private static bool TryAcquireChannel(ref ResourceRequest request, AtomicLong channelMask)
        {
            // Takes one snapshot of the mask and tries free bits from the lowest upward. If
            // CompareAndSet fails because the mask changed, it moves on to the next bit with the
            // same snapshot rather than re-reading. Example: mask 0b0111 gives bit 3, so the mask
            // becomes 0b1111 and m_ChannelIdx is 3. Returns false when no bit could be claimed,
            // and the request stays INITIAL for the next frame.
            long mask = channelMask.Value;
            var channels = 16;
            for (int i = 0; i < channels; ++i)
            {
                long bitFlag = 1L << i;
                if ((mask & bitFlag) == 0)
                {
                    long next = mask | bitFlag;
                    if (channelMask.CompareAndSet(mask, next) == true)
                    {
                        request.m_ChannelIdx = i;
                        return true;
                    }
                }
            }
            return false;
        }


        private static void ReleaseChannel(ref ResourceRequest request, AtomicLong channelMask)
        {
            // Clears the bit named by m_ChannelIdx, retrying CompareAndSet until it succeeds
            // against a fresh read. Clearing a bit that is already clear leaves the mask
            // unchanged.
            long bitMask = 1L << request.m_ChannelIdx;
            long mask = 0L;
            long next = 0L;
            do
            {
                mask = channelMask.Value;
                next = mask & (~(bitMask));
            } while (channelMask.CompareAndSet(mask, next) == false);
        }


        /// <summary>
        /// Runs once per frame until the lifecycle token is cancelled. Each pass strips cancelled
        /// futures, handles abandoned requests, counts down retry timers, then runs one state step
        /// per request. Terminal handlers remove the current item and decrement the index through
        /// ref, so the next item is not skipped.
        /// </summary>
        private async UniTask ProcessLoopAsync(CancellationToken cancellationToken)
        {
            while (cancellationToken.IsCancellationRequested == false)
            {
                // The await takes the token, so cancellation surfaces here and ends the loop
                // without another pass.
                await UniTask.Yield(cancellationToken);

                using (ProcessLoopAsyncPerformanceMarker.Auto())
                {
                    for (int lRequestIndex = 0; lRequestIndex < m_RequestList.Count; ++lRequestIndex)
                    {
                        ResourceRequest lResourceRequest = m_RequestList[lRequestIndex];
                        try
                        {
                            // The handler comes from the type index stored when the request was
                            // created.
                            var resourceHandler = m_ResourceHandlerCollection[lResourceRequest.m_ResourceTypeIdx];

                            //  remove cancelled requests first
                            lResourceRequest.RemoveCancelledRequests();

                            //  When no requests are left, drop idle requests and abort active ones.
                            if (lResourceRequest.HasRequests())
                            {
                                // Clearing the abort flag while futures remain lets a request that
                                // lost all its futures earlier be picked up again by a new Get
                                // before the LOADING step aborts it.
                                lResourceRequest.MarkForAbort(false);
                            }
                            else
                            {
                                // Requests with no waiting futures that have not begun loading, or
                                // are waiting on a retry, are dropped at once. Active ones are
                                // marked for abort instead; in this class only the LOADING step
                                // reads that flag.
                                if (lResourceRequest.m_State == ResourceRequest.State.INITIAL ||
                                    lResourceRequest.m_State == ResourceRequest.State.BLOCKED_ON_ASSET_NOT_FOUND ||
                                    lResourceRequest.m_State == ResourceRequest.State.BLOCKED_ON_NET_ISSUE ||
                                    lResourceRequest.m_State == ResourceRequest.State.DOWNTIME)
                                {
                                    // RemoveAt with a post-decrement keeps the loop on the right
                                    // element. Example: removing index 2 leaves lRequestIndex at
                                    // 1, and ++ visits the item that moved into slot 2.
                                    m_RequestList.RemoveAt(lRequestIndex--);
                                    mRequestLedger.Append(lResourceRequest);

                                    // No terminal handler runs for a dropped request, so its
                                    // channel bit is cleared here before skipping the rest of the
                                    // pass.
                                    ReleaseChannel(ref lResourceRequest, m_RequestChannelMask);
                                    continue;
                                }

                                lResourceRequest.MarkForAbort(true);
                            }

                            //  Overlapping down-time handling
                            if (lResourceRequest.m_State == ResourceRequest.State.BLOCKED_ON_ASSET_NOT_FOUND ||
                                lResourceRequest.m_State == ResourceRequest.State.BLOCKED_ON_NET_ISSUE ||
                                lResourceRequest.m_State == ResourceRequest.State.DOWNTIME)
                            {
                                // Every waiting state counts down by the frame's delta time, but
                                // only DOWNTIME goes back to INITIAL by itself; blocked states
                                // stay until Resume turns them into DOWNTIME. Example: a 4 s
                                // interval at 60 frames per second takes about 240 passes. The
                                // channel is freed so the INITIAL case in this same pass can
                                // acquire one again.
                                if ((lResourceRequest.m_DownTimeStamp -= Time.deltaTime) < 0f &&
                                    lResourceRequest.m_State == ResourceRequest.State.DOWNTIME)
                                {
                                    lResourceRequest.m_State = ResourceRequest.State.INITIAL;
                                    ReleaseChannel(ref lResourceRequest, m_RequestChannelMask);
                                }
                            }

                            //  Run the State-Machine
                            switch (lResourceRequest.m_State)
                            {
                                //  -------------------------------
                                case ResourceRequest.State.INITIAL:
                                    {
                                        // With all 16 channels taken, the request simply stays
                                        // INITIAL and is tried again next frame, which caps
                                        // concurrent cache reads, downloads and builds at 16.
                                        if (TryAcquireChannel(ref lResourceRequest, m_RequestChannelMask) == true)
                                        {
                                            // Counted only when a channel is won, so AttemptCount
                                            // also counts each retry that re-enters INITIAL.
                                            mStatistics.AttemptCount.Increment(1);
                                            ResourceRequestStateINITIAL(lResourceRequest, ref lRequestIndex, resourceHandler);
                                        }
                                        break;
                                    }

                                //  -------------------------------
                                case ResourceRequest.State.LOADING:
                                    // LOADING also evaluates a finished download in the same call,
                                    // so EVAL_LOAD never reaches this switch.
                                    ResourceRequestStateLOADING(lResourceRequest, ref lRequestIndex, resourceHandler);
                                    break;
                                //  -------------------------------
                                case ResourceRequest.State.PENDING_BUILD:
                                    ResourceRequestStatePENDING_BUILD(lResourceRequest, ref lRequestIndex, resourceHandler);
                                    break;
                                //  -------------------------------
                                case ResourceRequest.State.BUILDING:
                                    ResourceRequestStateBUILDING(lResourceRequest, ref lRequestIndex);
                                    break;

                                //  -------------------------------
                                case ResourceRequest.State.COMPLETE:
                                    // m_Source is assigned only on the paths that take data from
                                    // the cache, so those completions count as cache hits here.
                                    mStatistics.SuccessCount.Increment(1);
                                    if (lResourceRequest.m_Source != ICache.Source.None)
                                    {
                                        mStatistics.CacheHitCount.Increment(1);
                                    }
                                    ResourceRequestStateCOMPLETE(lResourceRequest, ref lRequestIndex, resourceHandler);
                                    // Freed after the COMPLETE handler has already removed the
                                    // request from the list.
                                    ReleaseChannel(ref lResourceRequest, m_RequestChannelMask);
                                    break;
                                //  -------------------------------
                                case ResourceRequest.State.FAILED:
                                    ResourceRequestStateFAILED(lResourceRequest, ref lRequestIndex, resourceHandler);
                                    ReleaseChannel(ref lResourceRequest, m_RequestChannelMask);
                                    break;
                                //  -------------------------------
                                case ResourceRequest.State.CANCELLED:
                                    ResourceRequestStateCANCELLED(lResourceRequest, ref lRequestIndex, resourceHandler);
                                    ReleaseChannel(ref lResourceRequest, m_RequestChannelMask);
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            // Any exception in a step marks the request FAILED. The FAILED handler
                            // runs on the next pass to reject its futures, and the channel is
                            // freed there.
                            LogService.LogError(e);
                            lResourceRequest.m_State = ResourceRequest.State.FAILED;
                            lResourceRequest.FailureReason = "Unhandled Exception in Resource Manager Process Loop";
                        }
                    }
                }
            }
        }
        
        //  #################################    STATE HANDLERS    #####################################
        //  ----------------------------------------------------------
        //  Check for Cache, Request Download
        private void ResourceRequestStateINITIAL(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceHandler lResourceHandler)
        {
            if (lResourceRequest.ForceLogging)
            {
                LogService.Log($"ResourceRequestStateINITIAL start -> \n\t {lResourceRequest.m_URL} \n\t {lResourceHandler.SupportedType}");
            }

            // Reads with the options' CRC32 and Version, so a stored entry with a different CRC or
            // version is not returned as a Success.
            ICache cache = lResourceHandler.GetCache(lResourceRequest.m_Options.Cache);
            var cacheReadOptions = ICache.ReadOptions.Default()
                    .SetMode(ICache.ReadMode.Standard)
                    .SetCRC(lResourceRequest.m_Options.CRC32)
                    .SetVersion(lResourceRequest.m_Options.Version);
            ICache.ReadResult cacheResult = cache.Read(
                lResourceRequest.m_CacheKey,
                cacheReadOptions);

            //  Check Cache
            //  Return Cached Resource
            if (cacheResult.Status == ICache.StatusCode.Success &&
                (lResourceRequest.m_Options.ResourceReadMode & ResourceOptions.ReadMode.CACHE) > 0)
            {
                //  Jump to Building
                lResourceRequest.m_Source = cacheResult.Source;
                lResourceRequest.m_RawData = cacheResult.Data;
                // A cache hit is used only if the read mode includes CACHE; with a CDN-only read
                // mode the cached data is ignored and the request downloads. The next step builds
                // from m_RawData without a download.
                lResourceRequest.m_State = ResourceRequest.State.PENDING_BUILD;

                return;
            }
            
            //  NO way to resolve this outside the cache, fail local resource asap
            if (lResourceRequest.m_URL.CustomStartsWith("internal."))
            {
                // "internal."-prefixed URLs can only come from the cache, so a miss fails them at
                // once with no download.
                lResourceRequest.m_State = ResourceRequest.State.FAILED;
                lResourceRequest.FailureReason = "Internal cache check failed";
            }
            
            //  Else request download
            //  Check Enabled for CDN
            else if ((lResourceRequest.m_Options.ResourceReadMode & ResourceOptions.ReadMode.CDN) > 0)
            {
                // PENDING_LOAD is overwritten with LOADING before this method returns, so the
                // process loop never sees it.
                lResourceRequest.m_State = ResourceRequest.State.PENDING_LOAD;
                Downloading.DownloadManager downloadManager = Services.DownloadManager;
                var downloadOptions = new Downloading.IDownloader.Options
                {
                    CRC = lResourceRequest.m_Options.CRC32,
                    ForceLogging = lResourceRequest.ForceLogging
                };

                //  If stale cache exists, set ETag for cache support
                if (cacheResult.Status == ICache.StatusCode.CacheMetadataFailMaxAgeExpiry ||
                    cacheResult.Status == ICache.StatusCode.CacheMetadataFailVersionMismatch)
                {
                    // A stale entry, expired by age or with a version mismatch, still has its
                    // stored ETag. Passing it lets the download be conditional, and an unchanged
                    // answer comes back as Success_Cached and reuses the cached bytes.
                    string eTag = null;
                    eTag = cacheResult.Header.m_ETag;

                    if (string.IsNullOrEmpty(eTag) == false)
                    {
                        downloadOptions.ETag = eTag;
                    }
                }

                // The handle is polled each frame by ResourceRequestStateLOADING.
                lResourceRequest.m_AsyncLoadHandle = downloadManager.LoadAsync(lResourceRequest.m_URL, downloadOptions, null);

                //  Update Resource Request
                lResourceRequest.m_State = ResourceRequest.State.LOADING;
                
                if (lResourceRequest.ForceLogging)
                {
                    LogService.Log($"ResourceRequestStatePENDING_LOAD done -> \n\t {lResourceRequest.m_URL} \n\t {lResourceHandler.SupportedType}\n\t {lResourceRequest.m_State}");
                }
            }
            else
            {
                // Neither a usable cache hit nor a CDN read mode is available, so the request
                // cannot be satisfied.
                lResourceRequest.m_State = ResourceRequest.State.FAILED;
                lResourceRequest.FailureReason = "Check cache failure";
            }
        }

        //  ----------------------------------------------------------
        //  Wait for Download
        private void ResourceRequestStateLOADING(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceHandler lResourceHandler)
        {
            if (lResourceRequest.ForceLogging)
            {
                LogService.Log($"ResourceRequestStateLOADING start -> \n\t {lResourceRequest.m_URL} \n\t {lResourceHandler.SupportedType}");
            }

            // Download progress fills the first half of the request's progress. Example: handle
            // progress 0.6 gives 0.3; BUILDING then holds 0.5 and the terminal states set 1.
            lResourceRequest.UpdateProgress(0.5f * lResourceRequest.m_AsyncLoadHandle.Progress);

            //  Lifetime
            if (lResourceRequest.IsMarkedForAbort() == true)
            {
                // Set when no futures remain; the download is asked to cancel and the CANCELLED
                // step fails the request on the next pass.
                lResourceRequest.m_AsyncLoadHandle.AttemptCancel();
                lResourceRequest.m_State = ResourceRequest.State.CANCELLED;
            }
            //  Finishing State
            else if (lResourceRequest.m_AsyncLoadHandle.IsDone == true)
            {
                // A finished download is evaluated below within the same call rather than on a
                // later pass.
                lResourceRequest.m_State = ResourceRequest.State.EVAL_LOAD;
            }
            
            if (lResourceRequest.ForceLogging)
            {
                LogService.Log($"ResourceRequestStateLOADING done -> \n\t {lResourceRequest.m_URL} \n\t {lResourceHandler.SupportedType}\n\t {lResourceRequest.m_State}");
            }

            if (lResourceRequest.m_State != ResourceRequest.State.EVAL_LOAD)
            {
                return;
            }
            
            //  Retry Logic
            if (lResourceRequest.ForceLogging)
            {
                LogService.Log($"ResourceRequestStateEVAL_LOAD start -> \n\t {lResourceRequest.m_URL} \n\t {lResourceHandler.SupportedType}");
            }

            // A handle that did not succeed is treated as Error_UnityException, so it goes down
            // the connection-timeout retry or fail branch.
            var downloadState = lResourceRequest.m_AsyncLoadHandle.IsSuccess
                ? lResourceRequest.m_AsyncLoadHandle.Get().DownloadState
                : Downloading.Download.State.Error_UnityException;

            if (lResourceRequest.m_AsyncLoadHandle.IsFailure)
            {
                LogService.LogError(
                    "ResourceRequestStateEVAL_LOAD - DownloadRequest Failed, this is not an expected state.");
            }
            
            switch (downloadState)
            {
                //  -------------------------------
                case Downloading.Download.State.Success_Downloaded:
                {
                    // if net issue flag is set, raise resolve
                    if (lResourceRequest.m_NetworkIssueFlag == true)
                    {
                        // A success after an earlier network retry sends a Resolved event for the
                        // matching Raised event, then clears the flag so it is sent once.
                        lResourceRequest.m_NetworkIssueFlag = false;
                        var resourceIssueEvent = new ResourceIssueEvent(
                            lResourceRequest.m_UniqueKey,
                            ResourceIssueType.DownloadError,
                            ResourceIssueState.Resolved,
                            lResourceRequest.m_URL);

                        OnResourceIssueEvent.AttemptInvoke(resourceIssueEvent);
                    }

                    // if asset not found flag is set, raise resolve
                    if (lResourceRequest.m_AssetNotFoundFlag == true)
                    {
                        // Same pairing for an earlier not-found issue.
                        lResourceRequest.m_AssetNotFoundFlag = false;
                        var resourceIssueEvent = new ResourceIssueEvent(
                            lResourceRequest.m_UniqueKey,
                            ResourceIssueType.NotFound,
                            ResourceIssueState.Resolved,
                            lResourceRequest.m_URL);

                        OnResourceIssueEvent.AttemptInvoke(resourceIssueEvent);
                    }

                    //  Format Sanitation
                    if (lResourceHandler.ValidateFormat(lResourceRequest) == false)
                    {
                        // Data the handler rejects is handled like an Error_UnityException:
                        // retried through DOWNTIME if CONNECTION_TIMEOUT behaviour is set,
                        // otherwise failed.
                        goto case Downloading.Download.State.Error_UnityException;
                    }

                    //  Cache Results
                    lResourceRequest.m_RawData = lResourceRequest.m_AsyncLoadHandle.Get().Data;
                    // Written to cache only when write mode includes CACHE; m_RawData is set
                    // either way for the build step.
                    if ((lResourceRequest.m_Options.ResourceWriteMode & ResourceOptions.WriteMode.CACHE) > 0)
                    {
                        // Dumps the whole payload decoded as text in the platform default
                        // encoding, which can be large for binary data.
                        if(lResourceRequest.ForceLogging) 
                            LogService.Log($"ResourceRequestStateEVAL_LOAD writing data to cache for {lResourceRequest.m_URL} (length {lResourceRequest.m_RawData.Length}) -> \n\t {System.Text.Encoding.Default.GetString(lResourceRequest.m_RawData)}");

                        ICache cache = lResourceHandler.GetCache(lResourceRequest.m_Options.Cache);
                        // The response ETag is set first and replaced by options.ETag below when
                        // that one is non-blank, because the later SetETag call runs last.
                        var cacheDataWriteOptions = ICache.WriteOptions.Default()
                            .SetKey(lResourceRequest.m_CacheKey)
                            .SetETag(lResourceRequest.m_AsyncLoadHandle.Get().ETag);

                        if (lResourceRequest.m_Options.HasVersion)
                        {
                            // The version is cast to ushort, so values above 65535 wrap. Example:
                            // 65536 is stored as 0.
                            cacheDataWriteOptions.SetVersion((ushort)lResourceRequest.m_Options.Version);
                        }

                        // -1 or lower means no custom expiry, so the cache applies its own.
                        if (lResourceRequest.m_Options.CustomExpiration > -1)
                        {
                            cacheDataWriteOptions.SetExpiration(lResourceRequest.m_Options.CustomExpiration);
                        }

                        if (lResourceRequest.m_Options.ETag.IsNullOrWhiteSpace() == false)
                        {
                            cacheDataWriteOptions.SetETag(lResourceRequest.m_Options.ETag);
                        }

                        byte[] downloadedData = lResourceRequest.m_AsyncLoadHandle.Get().Data;
                        cache.Write(lResourceRequest.m_CacheKey, cacheDataWriteOptions, downloadedData);
                    }

                    //  Jump to Building
                    lResourceRequest.m_State = ResourceRequest.State.PENDING_BUILD;
                    break;
                }

                //  -------------------------------
                //  -------------------------------
                case Downloading.Download.State.Error_InvalidStatusCode:
                // All of these errors take the same path. With DOWN_TIME_RETRY the request waits
                // in BLOCKED_ON_ASSET_NOT_FOUND with the configured interval (4 s if
                // "resource.retry.interval" is absent) and raises a NotFound issue, whichever
                // error it was. The loop does not unblock it on its own, only after Resume.
                case Downloading.Download.State.Error_HttpException:
                case Downloading.Download.State.Error_AssetNotFound:
                case Downloading.Download.State.Error_FileMalformed:
                case Downloading.Download.State.Error_ConnectionException:
                case Downloading.Download.State.Error_UnknownException:
                {
                    if ((lResourceRequest.m_Options.ResourceBehaviour & ResourceOptions.Behaviour.DOWN_TIME_RETRY) > 0)
                    {
                        if (Services.Configuration.GetValue("resource.retry.interval", out float retryFloat) == false)
                        {
                            retryFloat = 4f;
                        }

                        lResourceRequest.m_DownTimeStamp = retryFloat;
                        lResourceRequest.m_State = ResourceRequest.State.BLOCKED_ON_ASSET_NOT_FOUND;

                        lResourceRequest.m_AssetNotFoundFlag = true;
                        var resourceIssueEvent = new ResourceIssueEvent(
                            lResourceRequest.m_UniqueKey,
                            ResourceIssueType.NotFound,
                            ResourceIssueState.Raised,
                            lResourceRequest.m_URL);

                        OnResourceIssueEvent.AttemptInvoke(resourceIssueEvent);
                    }
                    else
                    {
                        // Without retry behaviour the request fails and the reason carries the
                        // download state name.
                        lResourceRequest.m_State = ResourceRequest.State.FAILED;
                        lResourceRequest.FailureReason = "Download state error: " + downloadState;

                        // The NotFound issue is raised for a final failure only for developer
                        // accounts, with the "ShowMissingTextureWarning" pref non-zero, when the
                        // state is Error_AssetNotFound and DOWNLOAD_RETRY is not set.
                        bool recordAssetNotFound = (PlayerPrefs.GetInt("ShowMissingTextureWarning", 0) != 0);
                        bool downloadRetryDef = ((lResourceRequest.m_Options.ResourceBehaviour & ResourceOptions.Behaviour.DOWNLOAD_RETRY) > 0);

                        if (Services.User.DeveloperAccount
                            && downloadState == Downloading.Download.State.Error_AssetNotFound
                            && recordAssetNotFound
                            && downloadRetryDef == false)
                        {
                            lResourceRequest.m_AssetNotFoundFlag = true;
                            var resourceIssueEvent = new ResourceIssueEvent(
                                lResourceRequest.m_UniqueKey,
                                ResourceIssueType.NotFound,
                                ResourceIssueState.Raised,
                                lResourceRequest.m_URL);

                            OnResourceIssueEvent.AttemptInvoke(resourceIssueEvent);
                        }
                    }
                    break;
                }

                //  -------------------------------
                case Downloading.Download.State.Error_UnityException:
                case Downloading.Download.State.Error_ConnectionTimeout:
                    // With CONNECTION_TIMEOUT behaviour the request waits in DOWNTIME, which the
                    // process loop turns back into INITIAL by itself after the interval. The
                    // network flag lets a later success raise the Resolved event.
                    if ((lResourceRequest.m_Options.ResourceBehaviour & ResourceOptions.Behaviour.CONNECTION_TIMEOUT) > 0)
                    {
                        if (Services.Configuration.GetValue("resource.retry.interval", out float retryFloat) == false)
                        {
                            retryFloat = 4f;
                        }

                        lResourceRequest.m_DownTimeStamp = retryFloat;
                        lResourceRequest.m_State = ResourceRequest.State.DOWNTIME;

                        // raise issue event
                        lResourceRequest.m_NetworkIssueFlag = true;
                        var resourceIssueEvent = new ResourceIssueEvent(
                            lResourceRequest.m_UniqueKey,
                            ResourceIssueType.DownloadError,
                            ResourceIssueState.Raised,
                            lResourceRequest.m_URL);

                        OnResourceIssueEvent.AttemptInvoke(resourceIssueEvent);
                    }
                    else
                    {
                        // Without that behaviour the failure reason quotes the downloader's error
                        // message.
                        lResourceRequest.m_State = ResourceRequest.State.FAILED;
                        string message = lResourceRequest.m_AsyncLoadHandle.Get().ErrorMsg;
                        lResourceRequest.FailureReason = $"Connection error: '{message}'";
                    }
                    break;

                //  -------------------------------
                case Downloading.Download.State.Success_Cached:
                {
                    // Success_Cached means the server reported the stored copy as still valid. The
                    // header is rewritten to refresh ETag, version and expiry, then the data is
                    // read back.
                    ICache cache = lResourceHandler.GetCache(lResourceRequest.m_Options.Cache);

                    // update headers
                    var cacheWriteOptions = ICache.WriteOptions.Default()
                        .SetKey(lResourceRequest.m_CacheKey)
                        .SetWriteMode(ICache.WriteMode.OverrideHeaderOnly)
                        .SetETag(lResourceRequest.m_AsyncLoadHandle.Get().ETag);

                    if (lResourceRequest.m_Options.HasVersion)
                    {
                        cacheWriteOptions.SetVersion((ushort)lResourceRequest.m_Options.Version);
                    }

                    if (lResourceRequest.m_Options.CustomExpiration > -1)
                    {
                        cacheWriteOptions.SetExpiration(lResourceRequest.m_Options.CustomExpiration);
                    }

                    // A null payload goes with OverrideHeaderOnly, so the stored bytes are kept.
                    byte[] noData = null;
                    cache.Write(lResourceRequest.m_CacheKey, cacheWriteOptions, noData);
                    
                    // This read passes no CRC or version, unlike the INITIAL read, so the entry
                    // just refreshed should pass the version check.
                    var readOptions = ICache.ReadOptions.Default()
                        .SetMode(ICache.ReadMode.Standard);
                    
                    ICache.ReadResult cacheResult = cache.Read(
                        lResourceRequest.m_CacheKey,
                        readOptions);

                    // Success here means the refreshed entry is served from the cache and counts
                    // as a cache hit on completion.
                    if (cacheResult.Status == ICache.StatusCode.Success)
                    {
                        //  Jump to Building
                        lResourceRequest.m_Source = cacheResult.Source;
                        lResourceRequest.m_RawData = cacheResult.Data;
                        lResourceRequest.m_State = ResourceRequest.State.PENDING_BUILD;
                    }
                    else
                    {
                        lResourceRequest.m_State = ResourceRequest.State.FAILED;
                        lResourceRequest.FailureReason = "Cache read failed";
                    }

                    break;
                }
            }
            
            if (lResourceRequest.ForceLogging)
            {
                LogService.Log($"ResourceRequestStateEVAL_LOAD done -> \n\t {lResourceRequest.m_URL} \n\t {lResourceHandler.SupportedType}\n\t {lResourceRequest.m_State}");
            }
        }

        //  ----------------------------------------------------------
        //  Process Response w/ Handler
        private void ResourceRequestStatePENDING_BUILD(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceHandler lResourceHandler)
        {
            if (lResourceRequest.ForceLogging)
            {
                LogService.Log($"ResourceRequestStatePENDING_BUILD start -> \n\t {lResourceRequest.m_URL} \n\t {lResourceHandler.SupportedType}");
            }

            // When IsPreCache is true no object is built; the request completes once its data has
            // reached this point.
            if (lResourceRequest.IsPreCache() == true)
            {
                lResourceRequest.m_State = ResourceRequest.State.COMPLETE;
            }
            else
            {
                // The handler's build task is stored and polled each frame by
                // ResourceRequestStateBUILDING.
                lResourceRequest.m_Coroutine = lResourceHandler.BuildResourceAsync(lResourceRequest);
                lResourceRequest.m_State = ResourceRequest.State.BUILDING;
            }
            
            if (lResourceRequest.ForceLogging)
            {
                LogService.Log($"ResourceRequestStatePENDING_BUILD done -> \n\t {lResourceRequest.m_URL} \n\t {lResourceHandler.SupportedType}\n\t {lResourceRequest.m_State}");
            }
        }

        //  ----------------------------------------------------------
        //  Check ResourceHandler Response
        private void ResourceRequestStateBUILDING(ResourceRequest lResourceRequest, ref int lRequestIndex)
        {
            if (lResourceRequest.ForceLogging)
            {
                LogService.Log($"ResourceRequestStateBUILDING start -> \n\t {lResourceRequest.m_URL}");
            }

            try
            {
                lResourceRequest.UpdateProgress(0.5f);
                // Any status other than Pending, including a faulted or canceled task, moves the
                // request to COMPLETE, which then completes with whatever m_Resource holds.
                if (lResourceRequest.m_Coroutine.Status != UniTaskStatus.Pending)
                {
                    lResourceRequest.m_State = ResourceRequest.State.COMPLETE;
                }
            }
            catch (Exception e)
            {
                lResourceRequest.m_State = ResourceRequest.State.FAILED;
                lResourceRequest.FailureReason = $"Exception thrown during resource state building: {e.Message}";
                Debug.LogWarningFormat("{0} threw in ResourceRequestStateBUILDING [{1}]", lResourceRequest.m_URL, lResourceRequest.m_State);
                LogService.LogError(e);
            }
            
            if (lResourceRequest.ForceLogging)
            {
                LogService.Log($"ResourceRequestStateBUILDING done -> \n\t {lResourceRequest.m_URL} \n\t {lResourceRequest.m_State}");
            }
        }

        //  ----------------------------------------------------------
        //  Notify All Future Objects, then Clear Request
        private void ResourceRequestStateCOMPLETE(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceHandler lResourceHandler)
        {
            if (lResourceRequest.ForceLogging)
            {
                LogService.Log($"ResourceRequestStateCOMPLETE start -> \n\t {lResourceRequest.m_URL} \n\t {lResourceHandler.SupportedType}");
            }

            lResourceRequest.UpdateProgress(1f);

            // Only AssetBundle, Texture2D and AudioClip results are pooled. The starting reference
            // count equals the number of futures on the request. Example: three Get calls sharing
            // this request give a count of 3, so three Release calls unload it.
            if (lResourceRequest.m_Resource != null)
            {
                if (lResourceRequest.m_Resource is AssetBundle || lResourceRequest.m_Resource is Texture2D || lResourceRequest.m_Resource is AudioClip)
                {
                    int refCount = lResourceRequest.m_RequestList.Count;
                    ResourcePoolEntry entry;
                    // The key uses m_Options.Version as given, while Get builds its lookup key
                    // with 0 when HasVersion is false.
                    ResourceKey resourceKey = new ResourceKey(lResourceRequest.m_URL, lResourceHandler.SupportedType, lResourceRequest.m_Options.Version);
                    entry = new ResourcePoolEntry(resourceKey, lResourceRequest.m_Resource, (uint) refCount);
                    
                    // track refcount assets
                    lResourceHandler.ActiveResources.Add(entry);
                }
            }
            
            // Hands the result to every waiting future; this happens whether or not the object was
            // pooled.
            lResourceRequest.Complete(lResourceRequest.m_Resource);

            // Removing with a post-decrement keeps the loop index on the next request.
            m_RequestList.RemoveAt(lRequestIndex--);
            mRequestLedger.Append(lResourceRequest);

            var now = UnixTime.NowUTCMilliSeconds();
            // The start time is rebuilt as now minus the stopwatch started in CreateRequest, so
            // the span covers queue time, retries, download and build.
            mStatistics.RequestTimeline.PlotEvent
            (
                "ResourceRequest",
                now - lResourceRequest.m_DebugTimer.ElapsedMilliseconds,
                now,
                -1,
                new Attribute("url", lResourceRequest.m_URL),
                new Attribute("version", lResourceRequest.m_Options.Version),
                new Attribute("response_body_size", lResourceRequest.m_RawData.Length),
                new Attribute("status", lResourceRequest.m_State),
                new Attribute("source", lResourceRequest.m_Source)
            );

            if (lResourceRequest.ForceLogging)
            {
                LogService.Log($"ResourceRequestStateCOMPLETE done -> \n\t {lResourceRequest.m_URL} \n\t {lResourceHandler.SupportedType}\n\t {lResourceRequest.m_State}");
            }
        }

        //  ----------------------------------------------------------
        //  Handle Failures
        private void ResourceRequestStateFAILED(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceHandler lResourceHandler)
        {
            if (lResourceRequest.ForceLogging)
            {
                LogService.Log($"ResourceRequestStateFAILED start -> \n\t {lResourceRequest.m_URL} \n\t {lResourceHandler.SupportedType}");
            }

            lResourceRequest.UpdateProgress(1f);
            LogService.LogError($"Resource Request '{lResourceRequest.m_URL}' failed with reason '{lResourceRequest.FailureReason}'");

            // Failed image requests that allow a fallback get their own copy of the
            // missing-texture image. It is pooled and resolved like a success, so callers release
            // it like any other texture. With no copy available they fail as usual.
            if (lResourceHandler is ImageHandler imageHandler && lResourceRequest.m_Options.EnableFallbackImage)
            {
                lResourceRequest.m_Resource = GetMissingTextureImageCopy();
                if (lResourceRequest.m_Resource == null)
                {
                    lResourceHandler.Fail(lResourceRequest);
                }
                else
                {

                    int refCount = lResourceRequest.m_RequestList.Count;
                    ResourcePoolEntry entry;
                    ResourceKey resourceKey = new ResourceKey(lResourceRequest.m_URL, lResourceHandler.SupportedType, lResourceRequest.m_Options.Version);
                    entry = new ResourcePoolEntry(resourceKey, lResourceRequest.m_Resource, (uint)refCount);

                    // track refcount assets
                    lResourceHandler.ActiveResources.Add(entry);

                    lResourceRequest.Complete(lResourceRequest.m_Resource);
                }
            }
            else
            {
                lResourceHandler.Fail(lResourceRequest);
            }

            // The request leaves the list whether it was failed or resolved with the fallback.
            m_RequestList.RemoveAt(lRequestIndex--);
            mRequestLedger.Append(lResourceRequest);

            if (lResourceRequest.ForceLogging)
            {
                LogService.Log($"ResourceRequestStateFAILED done -> \n\t {lResourceRequest.m_URL} \n\t {lResourceHandler.SupportedType}\n\t {lResourceRequest.m_State}");
            }
        }

        //  ----------------------------------------------------------
        //  Handle Cancel
        private void ResourceRequestStateCANCELLED(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceHandler lResourceHandler)
        {
            if (lResourceRequest.ForceLogging)
            {
                LogService.Log($"ResourceRequestStateCANCELLED start -> \n\t {lResourceRequest.m_URL} \n\t {lResourceHandler.SupportedType}");
            }

            lResourceRequest.UpdateProgress(1f);
            // A cancelled request fails its remaining futures through the handler, the same call
            // as the plain FAILED path.
            lResourceHandler.Fail(lResourceRequest);

            m_RequestList.RemoveAt(lRequestIndex--);
            mRequestLedger.Append(lResourceRequest);

            if (lResourceRequest.ForceLogging)
            {
                LogService.Log($"ResourceRequestStateCANCELLED done -> \n\t {lResourceRequest.m_URL} \n\t {lResourceHandler.SupportedType}\n\t {lResourceRequest.m_State}");
            }
        }

        //  #################################    TEXTURE2D UTILITY    #####################################
        /// <summary>
        /// Loads the missing texture image from file so that it's ready to use later on.
        /// </summary>
        private void LoadMissingTextureImage()
        {
            // Loaded from Unity's Resources folder; null if the asset is absent, which makes every
            // later copy request return null.
            m_MissingTextureImage = UnityEngine.Resources.Load<Texture2D>("Debug/missing_texture");
            DebugAssert.Assert(m_MissingTextureImage != null,
                "Missing texture image failed to load from resources.");
        }

        /// <summary>
        /// Returns a new texture on each call, so each fallback can be unloaded without touching
        /// the shared source. Mip levels go source to one-layer array to target because
        /// Graphics.CopyTexture is given matching pairs at each step. The temporary array is
        /// destroyed before returning.
        /// </summary>
        private Texture2D GetMissingTextureImageCopy()
        {
            // Did the image fail to load earlier?
            if (m_MissingTextureImage is null)
            {
                return null;
            }

            // WORKAROUND:
            //
            // Graphics.CopyTexture doesn't work in cases where there are non-equal
            // data types. Copying a texture array to a 2d texture but leaving off
            // extra layers not being supported (AFAICT), hence using the intermediate
            // texture array with only one layer for copying the mipmaps over.

            // Create the intermediate texture array.
            var textureArray = new Texture2DArray(
                m_MissingTextureImage.width, m_MissingTextureImage.height, 1,
                m_MissingTextureImage.format, true);

            // Create 2d texture for the copy.
            var texture = new Texture2D(m_MissingTextureImage.width, m_MissingTextureImage.height,
                m_MissingTextureImage.format, true);
            texture.name = "missing_texture";

            // First, copy mipmaps from source texture to the intermediate texture array.
            for (int mip = 0; mip < m_MissingTextureImage.mipmapCount; ++mip)
            {
                // Each mip halves the size per level. Example: a 256×128 source at mip 2 copies a
                // 64×32 region.
                int w = m_MissingTextureImage.width >> mip;
                int h = m_MissingTextureImage.height >> mip;

                UnityEngine.Graphics.CopyTexture(m_MissingTextureImage, 0, mip, 0, 0, w, h, textureArray, 0, mip, 0, 0);
            }

            // Now copy the mipmaps from intermediate texture array to the target 2d texture.
            for (int mip = 0; mip < textureArray.mipmapCount; ++mip)
            {
                int w = m_MissingTextureImage.width >> mip;
                int h = m_MissingTextureImage.height >> mip;

                UnityEngine.Graphics.CopyTexture(textureArray, 0, mip, 0, 0, w, h, texture, 0, mip, 0, 0);
            }

            // Free the intermediate texture array.
            UnityEngine.Object.Destroy(textureArray);

            // The caller owns the returned texture.
            return texture;
        }


        //  ############################    CONSTRUCTOR UTILITY    #################################
        private ResourceRequest CreateRequest(string lURL, ResourceOptions lOptions, Type lResourceType)
        {
            // A non-blank CustomCacheKey wins; otherwise the key is derived from the URL, the same
            // derivation Purge uses.
            string lCacheKey = lOptions.CustomCacheKey;

            if (lCacheKey.IsNullOrWhiteSpace())
            {
                lCacheKey = ResourceUtils.GenerateDefaultCacheKey(lURL);
            }

            //  ----------------------------------------------------------
            var lResourceRequest = new ResourceRequest
            {
                m_UniqueKey = Guid.NewGuid().ToString(),
                //  Url
                m_URL = lURL,
                m_CacheKey = lCacheKey,
                m_ResourceTypeIdx = ResourceUtils.ResourceHandlerTypeToIdx(lResourceType.Name),
                //  Options
                m_Options = lOptions,
                //  Request
                m_RequestList = new List<Future>(),
                m_PreCacheList = new List<Future>(),
                m_State = ResourceRequest.State.INITIAL,
                m_Progress = 0,
                //  Debugging
                m_DebugTimer = Stopwatch.StartNew(),
                ForceLogging = lOptions.EnableLogging
            };

            //  ----------------------------------------------------------
            return lResourceRequest;
        }

        /// <summary>
        /// Returns the live statistics object, not a snapshot, so its counters keep changing.
        /// </summary>
        public ResourceStatistics GetStatistics()
        {
            return mStatistics;
        }

        //  ############################    ANALYSIS UTILTIY    #################################
        private static bool RecordResourceRequest(ResourceRequest request)
        {
            // Appends one JSON line to "resource_requests.jsonl" under the session data path. This
            // happens only when "resource_manager_record" is true, read mode is not exactly CDN
            // and write mode is not NONE. A read mode combining CDN with CACHE is therefore still
            // recorded. Returns true only if the write succeeded; file errors are logged and give
            // false.
            bool record = false;

            if (Services.Configuration.GetValue("resource_manager_record", out bool recordFlag) == false || recordFlag == false)
            {
                return record;
            }
            
            //  No record CDN requests
            if (request.m_Options.ResourceReadMode == ResourceOptions.ReadMode.CDN)
            {
                return record;
            }

            if (request.m_Options.ResourceWriteMode == ResourceOptions.WriteMode.NONE)
            {
                return record;
            }

            //  Record request
            try
            {
                string url = request.m_URL;
                int version = request.m_Options.Version;

                var eventData = new Dictionary<string, object>();
                eventData.Add("type", ResourceUtils.ResourceHandlerIdxToTypename(request.m_ResourceTypeIdx));
                eventData.Add("url", url);
                eventData.Add("version", version);
                eventData.Add("cache_key", request.m_CacheKey);
                eventData.Add("cache_bucket", request.m_Options.Cache);
                // "critical" is written only when the behaviour equals CRITIAL exactly; a
                // combination that includes other flags is written as "normal".
                eventData.Add("behaviour", (request.m_Options.ResourceBehaviour == ResourceOptions.Behaviour.CRITIAL) ? "critical" : "normal");
                eventData.Add("read_mode", request.m_Options.ResourceReadMode.ToString());
                eventData.Add("write_mode", request.m_Options.ResourceWriteMode.ToString());
                eventData.Add("timestamp", UnixTime.NowUTCMilliSeconds());

                // The added newline makes the file one JSON object per line, so each call can
                // append without reading the file.
                string json = JsonConvert.SerializeObject(eventData);
                json += "\n";

                File.AppendAllText(
                    Path.Combine(Core.ZenlaZa.SessionDataPath, "resource_requests.jsonl"),
                    json
                );
                record = true;
            }
            catch (Exception e)
            {
                LogService.LogError(e);
            }

            return record;
        }

        //  Updating Debug Fields ###############################################################
        private async UniTask UpdateDebugFieldsLoopAsync(CancellationToken cancellationToken = default)
        {
            // Refreshes every 200 ms of real time, after late update, so game time scaling does
            // not slow the debug panel.
            while (cancellationToken.IsCancellationRequested == false)
            {
                await UniTask.Delay(
                    TimeSpan.FromMilliseconds(200.0f),
                    DelayType.Realtime,
                    PlayerLoopTiming.PostLateUpdate,
                    cancellationToken
                );

                try
                {
                    float mbps = 0;
                    float megabytes = 0;
                    int attempts = 0;
                    
                    // Download figures come only from the downloader registered as "https";
                    // without it they show 0.
                    if (Services.DownloadManager.GetDownloader("https", out Downloading.IDownloader downloader))
                    {
                        var downloaderStatistics = downloader.GetStatistics();
                        attempts = (int)downloaderStatistics.Attempt.GetValue();
                        mbps = downloaderStatistics.DownloadMbps;
                        megabytes = (float)DataUtils.GetSizeFromBytes(downloaderStatistics.BytesDownloaded.GetValue(), DataUnit.Megabytes);
                    }
                    
                    mDebugFieldDownloadCount = attempts;
                    mDebugFieldDownloadMbps = mbps;
                    mDebugFieldDownloadedMB = megabytes;
                    mDebugFieldRequestCount = (int)mStatistics.AttemptCount.GetValue();
                    mDebugFieldCacheHitRate = mStatistics.CacheHitRate;
                    // Cleared and refilled rather than reassigned, so the panel keeps the same
                    // list instance.
                    mDebugFieldRequestList.Clear();
                    mDebugFieldRequestList.AddRange(mRequestLedger.Entries);
                }
                catch (Exception e)
                {
                    LogService.LogError(e);
                }
            }
        }

        //  DebugMethods ###########################################################
        [DebuggableMethod]
        public void DumpResourceLoadingState()
        {
            // Writes one "type : url : state" line per in-flight request and logs the block at
            // error level so it shows up in error-filtered logs.
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (var request in this.m_RequestList)
            {
                builder.Append(ResourceUtils.ResourceHandlerIdxToTypename(request.m_ResourceTypeIdx))
                    .Append(" : ")
                    .Append(request.m_URL)
                    .Append(" : ")
                    .Append(request.m_State.ToString()).AppendLine();
            }
            
            LogService.LogError(builder.ToString());
        }
    }
}
