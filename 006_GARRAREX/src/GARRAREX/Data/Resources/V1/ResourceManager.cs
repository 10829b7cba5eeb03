/*
 * Loads typed resources by URL (byte arrays, strings, asset bundles, textures and audio clips)
 * through a per-type handler, layered shared caches and a downloader, and hands results back
 * through futures. Get resolves at once from a reference-counted pool, joins a matching in-flight
 * request, or queues a new one. ProcessCoroutine then moves each queued request one state at a
 * time: cache read, conditional download, cache write, build, and finally COMPLETE or FAILED.
 * Finished textures, bundles and clips enter the pool, and Release, Unload and UnloadAll take them
 * back out. Download and not-found problems are counted, reported through OnResourceIssueEvent and
 * retried after a countdown, while a second coroutine copies statistics into debug fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using BrunoMikoski.DebugTools;
using Cysharp.Text;
using GARRAREX.Async;
using GARRAREX.Caching.V1;
using GARRAREX.Data.Resources.V1.Handlers;
using GARRAREX.Downloading;
using static GARRAREX.Telemetry.Timeline;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Attribute = GARRAREX.Telemetry.Timeline.Attribute;

namespace GARRAREX.Data.Resources.V1
{
	/// <summary>
	/// Request lists and pools live in this component and are only advanced by its own coroutines;
	/// Get, Release and the unload methods change the same lists directly.
	/// </summary>
	[DebuggableClass(Path = "Tech/ResourceManager_V1"), ServiceImplementation]
	public sealed class ResourceManager : MonoBehaviour, IResourceManager
	{
		/// <summary>
		/// Read only by Get: when false, each newly requested resource is forced to read from the
		/// CDN and write nothing. Requests already queued keep their own options.
		/// </summary>
		public bool CachingEnabled { get; set; } = true;
		/// <summary>
		/// Starts with an empty delegate so it always has a subscriber. OnDownloadIssue and
		/// OnAssetNotFound raise it both when an issue begins and when it clears.
		/// </summary>
		public event Action<ResourceIssueEvent> OnResourceIssueEvent = delegate { };

		/// <summary>
		/// Time slice, in milliseconds of real time, that ProcessCoroutine may spend on one
		/// resource type before yielding to the next frame. EVAL_LOAD also reuses it as the
		/// fallback retry interval.
		/// </summary>
		private const float m_targetTimeInMilliseconds = 4;

		/// <summary>
		/// Maps a handler key to its handler, its in-flight requests and its pool of built
		/// resources. The key is a generic type's short Name, such as "Texture2D", or a custom
		/// handler name. It is filled once in Awake.
		/// </summary>
		private KeyValueEnumerableDictionary<string, ResourceType> m_ResouceTypeCollection;
		/// <summary>
		/// Holds finished and aborted requests, appended on COMPLETE, FAILED and abort, for the
		/// debug request list; it is constructed with 64.
		/// </summary>
		private readonly ResourceRequestLedger mRequestLedger = new ResourceRequestLedger(64);
		/// <summary>
		/// Shared counters: attempts (each entry into INITIAL, retries included), successes and
		/// cache hits, plus the request timeline plotted on completion.
		/// </summary>
		private ResourceStatistics m_Stats;
		/// <summary>
		/// Template for the fallback image, loaded in Awake from Resources; only copies of it are
		/// handed out.
		/// </summary>
		private Texture2D m_MissingTextureImage;
		/// <summary>
		/// Incremented each time a download fails with network recovery enabled. Decremented when a
		/// request in BLOCKED_ON_NET_ISSUE is resumed or dropped.
		/// </summary>
		private int m_DownloadIssueCount;
		/// <summary>
		/// Incremented when a not-found style error parks a request in BLOCKED_ON_ASSET_NOT_FOUND.
		/// Decremented when Resume releases it or ProcessCoroutine drops it for having no futures.
		/// </summary>
		private int m_AssetNotFoundCount;
		/// <summary>
		/// True between a recoverable network failure and the next successful download. The first
		/// success after that raises the cleared download-issue event once.
		/// </summary>
		private bool m_downloadIssue;
		/// <summary>
		/// URLs currently parked after a not-found error. The cleared not-found event fires only
		/// when the last of them downloads successfully, so one recovered URL does not clear the
		/// issue while others are still missing.
		/// </summary>
		private HashSet<string> m_assetNotFound = new HashSet<string>();

		/// <summary>
		/// These read-only debug mirrors are refreshed every 0.2 s by
		/// UpdateDebugFieldsLoopCoroutine. The three download fields stay zero when no "https"
		/// downloader is registered.
		/// </summary>
		[DebuggableField(Path = "DL Mbps", ReadOnly = true, UpdateEveryFrame = true)]
		private float mDebugFieldDownloadMbps;

		[DebuggableField(Path = "DL MB", ReadOnly = true, UpdateEveryFrame = true)]
		private float mDebugFieldDownloadedMB;

		[DebuggableField(Path = "DL Count", ReadOnly = true, UpdateEveryFrame = true)]
		private int mDebugFieldDownloadCount;

		[DebuggableField(Path = "Req Count", ReadOnly = true, UpdateEveryFrame = true)]
		private int mDebugFieldRequestCount;

		/// <summary>
		/// Copied from m_Stats.CacheHitRate, which rests on the CacheHitCount and SuccessCount
		/// taken in the COMPLETE case.
		/// </summary>
		[DebuggableField(Path = "Cache Hit Rate", ReadOnly = true, UpdateEveryFrame = true)]
		private float mDebugFieldCacheHitRate;

		/// <summary>
		/// Rebuilt from the ledger entries on each debug refresh; its items are named and subtitled
		/// through the entry methods given here.
		/// </summary>
		[DebuggableList(Path = "Requests", InvokeMethodName = nameof(ResourceRequestLedger.Entry.GetName), NameLookupMethodName = nameof(ResourceRequestLedger.Entry.GetName),
			SubtitleLookupMethodName = nameof(ResourceRequestLedger.Entry.GetSubtitle))]
		private List<ResourceRequestLedger.Entry> mDebugFieldRequestList = new List<ResourceRequestLedger.Entry>();

		#region Events

		/// <summary>
		/// Registers the shared caches first, then builds one ResourceType per supported payload.
		/// Both coroutines start last, because ProcessCoroutine and the debug loop read the type
		/// collection and m_Stats on their first pass.
		/// </summary>
		public void Awake()
		{
			InitializeCaches();

			// Each key must equal typeof(T).Name for the matching T, because Get, Release, Unload
			// and Purge look types up by that name. A handler registered under any other key is
			// reachable only through ResourceOptions.CustomHandler.
			m_ResouceTypeCollection = new KeyValueEnumerableDictionary<string, ResourceType>()
			{
				{ typeof(Byte[]).Name, new ResourceType(new BinaryHandler()) },
				{ nameof(String), new ResourceType(new AsciiHandler()) },
				{ nameof(AssetBundle), new ResourceType(new AssetBundleHandler()) },
				{ nameof(Texture2D), new ResourceType(new ImageHandler()) },
				{ nameof(AudioClip), new ResourceType(new AudioClipHandler()) },
			};
			m_Stats = new ResourceStatistics();
			LoadMissingTextureImage();

			// Both loops run for the life of this component. Deactivating its GameObject or
			// destroying it stops all request processing.
			StartCoroutine(ProcessCoroutine());
			StartCoroutine(UpdateDebugFieldsLoopCoroutine());
		}

		private void OnDestroy()
		{}

		#endregion

		/// <summary>
		/// Builds and registers named caches in Services.SharedCache. For thumbnails, the app and
		/// disk caches form an inner tier, and that tier sits above a 512 KB RAM cache in an outer
		/// tier. The lower caches are also registered under their own names, so they can be reached
		/// directly.
		/// </summary>
		private void InitializeCaches()
		{
			{
				// Both lower level caches and final hierarchy instance are accessible (asset_thumbnail_hddcache, asset_thumbnail_appcache, asset_thumbnail_ramcache and asset_thumbnail)

				ICache appCache = new APPCache("asset_thumbnail");
				// 256 MB disk budget for thumbnails.
				ICache hddCache = new HDDCache("asset_thumbnail", new CacheOptions {m_CapcityInBytes = DataUtils.GetSizeInBytes(256, DataUnit.MEGABYTE)});
				// Inner thumbnail tier: app cache first, then disk cache, with m_PromoteOnRead
				// off.
				ICache mainCache = new MultiTierCache(new MultiTierCache.Options {m_PromoteOnRead = false}, new ICache[] {appCache, hddCache});
				ICache ramCache = new RAMCache(new CacheOptions {m_CapcityInBytes = DataUtils.GetSizeInBytes(512, DataUnit.KILOBYTE)});
				// Outer thumbnail tier: the inner tier first, then the RAM cache, with
				// m_PromoteOnRead on; this is the instance registered as "asset_thumbnail".
				ICache multiTierCache = new MultiTierCache(new MultiTierCache.Options {m_PromoteOnRead = true}, new ICache[] {mainCache, ramCache});

				Services.SharedCache.RegisterCache("asset_thumbnail_appcache", appCache);
				Services.SharedCache.RegisterCache("asset_thumbnail_hddcache", hddCache);
				Services.SharedCache.RegisterCache("asset_thumbnail_ramcache", ramCache);
				Services.SharedCache.RegisterCache("asset_thumbnail", multiTierCache);
			}

			{
				// The main app and disk caches are registered individually, with no multi-tier
				// cache combining them.
				Services.SharedCache.RegisterCache("main_appcache", new APPCache("main"));
				Services.SharedCache.RegisterCache("main_hddcache", new HDDCache("main", new CacheOptions() {m_CapcityInBytes = DataUtils.GetSizeInBytes(256, DataUnit.MEGABYTE)}));

				// RAM cache whose entries age out after 300 seconds (60 * 5); no capacity is set
				// for it.
				Services.SharedCache.RegisterCache("newsfeed_cache", new RAMCache(new CacheOptions {m_MaxAgeInSeconds = 60 * 5}));

				// Disk cache for the news feed, capped at 4 MB.
				ICache hddCache = new HDDCache("newsfeed", new CacheOptions {m_CapcityInBytes = DataUtils.GetSizeInBytes(4, DataUnit.MEGABYTE)});
				Services.SharedCache.RegisterCache("newsfeed", hddCache);
			}

			{
				// This disk cache gets no CacheOptions, unlike the other disk caches here. Only
				// the combined tier is registered, so its two parts have no names of their own.
				ICache appCache = new APPCache("avakin_asset");
				ICache hddCache = new HDDCache("avakin_asset");
				ICache mainCache = new MultiTierCache(new MultiTierCache.Options {m_PromoteOnRead = false}, new ICache[] {appCache, hddCache});

				Services.SharedCache.RegisterCache("avakin_asset", mainCache);
			}
		}

		/// <summary>
		/// Returns a future for the resource at lURL typed as T. It defaults the options, applies
		/// the caching switch and picks the handler. It then checks that the handler produces
		/// exactly T, tries the pool, and finally joins or creates an in-flight request. Type and
		/// handler mismatches reject the future before returning, and a pool hit resolves it before
		/// returning; otherwise ProcessCoroutine settles it later.
		/// </summary>
		public Future<T> Get<T>(string lURL, ResourceOptions lOptions = null, Action<Future<T>> lCallback = null)
		{
			// Setup future
			Future<T> future = Future<T>.Create(lCallback);

			// Setup Resource Request
			ResourceRequest lRequest = null;

			// Setup options
			if (lOptions == null) // never null, always assign default
				lOptions = ResourceOptions.Default();

			// NOTE: this is the ONLY place where CachingEnabled is referenced.
			if (!CachingEnabled)
				lOptions.SetReadMode(ResourceOptions.ReadMode.CDN)
					.SetWriteMode(ResourceOptions.WriteMode.NONE);

			// Setup handler type
			string lResourceType = typeof(T).Name;
			// CustomHandler overrides the lookup key, so a handler registered under another name
			// can serve T, but only if its SupportedType is exactly T.
			if (!string.IsNullOrEmpty(lOptions.CustomHandler))
				lResourceType = lOptions.CustomHandler;

			// Check resource manager supported type
			if (!m_ResouceTypeCollection.TryGetValue(lResourceType, out ResourceType lType))
			{
				// An unregistered type or custom handler name rejects the future before any pool
				// or request lookup, so nothing is queued.
				LogService.Log(ZString.Format("ResourceHandler supported type doesn't match Resource Request Type - {0}", lURL));
				future.Reject(new Exception("handler supported type doesn't match requested type"));

				return future;
			}

			// Check handler support for generic type T
			if (typeof(T) != lType.m_Handler.SupportedType)
			{
				// This is an exact Type comparison. It fails when a custom handler produces some
				// other type, or when a T from another namespace shares a registered short name.
				LogService.Log(ZString.Format("No ResourceHandler for Request Type - {0}", lURL));
				future.Reject(new Exception("protocol not supported"));

				return future;
			}

			// Check resource pool for existing entry
			var key = new ResourceKey(lURL, typeof(T), lOptions.HasVersion ? lOptions.Version : 0);
			
			// The pool key is URL, T and version, with a missing version counted as 0. For
			// example, the same URL requested as version 3 and without a version gives two
			// distinct keys. Only bundles, textures and clips are ever pooled, so byte[] and
			// string requests always go on to the request list.
			if (lType.TryGetResourceFromPoolByKey(key, out var poolEntry))
			{
				// Can just attempt to retrieve value
				if (poolEntry.m_ResourceReference.GetValue() != null)
				{
					// Add ref to internal RefCount - prevent un-requested unload when in the resource pool
					poolEntry.m_ResourceReference.AddRef();

					// Resolve current request and return Future
					future.Resolve((T) poolEntry.m_ResourceReference.GetValue());

					if (lOptions.EnableLogging)
						LogService.Log("Data", ZString.Format("Resource Get -> \n\t {0} \n\tresource exists in resource pool - request completed immediately.", lURL));

					return future;
				}
				else
				{
					// A null pooled value is treated as corrupt. The code asserts, logs a warning
					// and drops the entry, then falls through to a normal load rather than
					// resolving the future with null.
					DebugAssert.Assert(false, ZString.Format("Resource entry in pool for {0} has null value", lURL));

					LogService.LogWarning("Data", ZString.Format("Resource Get -> \n\t {0} \n\tresource exists in resource pool with null value, removing from pool and attempting to reload.", lURL));

					// Remove the bad entry and carry on with processing logic below
					lType.RemoveResourceFromPoolByKey(key);
				}
			}

			// Seek in list to append current future
			for (int i = 0; i < lType.m_RequestList.Count; i++)
			{
				// A request is shared only while it is live: same URL, and not COMPLETE, FAILED or
				// CANCELLED. Each ResourceType keeps its own list, so T is already implied. Parked
				// BLOCKED and DOWNTIME requests still match, so a new caller waits on their retry.
				bool lMatch = true;
				ResourceRequest lRequestb = lType.m_RequestList[i];
				lMatch &= lRequestb.m_URL.Equals(lURL);
				lMatch &= lRequestb.m_State != ResourceRequest.State.COMPLETE;
				lMatch &= lRequestb.m_State != ResourceRequest.State.FAILED;
				lMatch &= lRequestb.m_State != ResourceRequest.State.CANCELLED;

				// Ignore version matching for AssetBundles
				if (lOptions.HasVersion && typeof(T) != typeof(AssetBundle))
				{
					// Versions are compared only when this call supplies one and T is not
					// AssetBundle. An unversioned Get joins a live request of any version; a
					// versioned Get needs the live request to carry the same version.
					lMatch &= lRequestb.m_Options.HasVersion && lRequestb.m_Options.Version == lOptions.Version;
				}
				if (lMatch)
				{
					lRequest = lRequestb;
					break;
				}
			}

			// With no live match, the channel mask is trimmed to the handler's channels before the
			// request is created.
			if (lRequest == null) // create
			{
				// This is a mask of every valid channel: a ChannelCount of 3 gives (1 << 3) - 1 =
				// 0b111. A requested mask of 0b1010 is trimmed to 0b010. A mask with no bit in
				// range, such as 0b1000, falls back to channel 1.
				int lChannelCount = (1 << lType.m_Handler.ChannelCount) - 1;
				if ((lOptions.ChannelMask & lChannelCount) == 0)
				{
					// NOTE: Downloader channels are 1-indexed.
					lOptions.SetChannelMask(1);
				}
				else
				{
					lOptions.SetChannelMask(lOptions.ChannelMask & lChannelCount);
				}

				// Only a new request keeps these options. A caller who joins an existing request
				// has its options ignored, apart from PreCache and the logging switch below.
				lRequest = CreateRequest(lURL, lOptions, lType.m_Handler.SupportedType);
				lType.m_RequestList.Add(lRequest);
			}

			// PreCache travels with the future. ResourceRequestStatePENDING_BUILD later asks the
			// request IsPreCache() to decide whether to build an object at all.
			lRequest.AddRequest(future, lOptions.PreCache);

			if (lOptions.EnableLogging)
				LogService.LogWarning("Data", ZString.Format("Resource Get -> \n\t {0} \n\t resource request.", lURL));

			return future;
		}

		/// <summary>
		/// Gives back one reference to a pooled resource, found by a linear Equals search on the
		/// stored objects. The handler unloads the object only when the count reaches zero. Returns
		/// true on any match, even if the object stays loaded, and false for null, an unknown type
		/// or an unpooled object. T must be the exact registered type: releasing a Texture2D
		/// through a Texture variable finds no handler.
		/// </summary>
		public bool Release<T>(T resource)
			where T : class
		{
			bool
				lResult = false;

			if (resource == null)
				return lResult;

			if (!m_ResouceTypeCollection.TryGetValue(typeof(T).Name, out ResourceType lType))
			{
				DebugAssert.Assert(false, ZString.Format("No ResourceHandler for Resource Type - {0}", typeof(T).Name));
				return lResult;
			}

			for (int i = 0; i < lType.m_ResourcePool.Count; i++)
			{
				var refHandle = lType.m_ResourcePool[i].m_ResourceReference;
				var refHandleData = refHandle.GetValue();

				if (refHandleData != null && refHandleData.Equals(resource))
				{
					refHandle.ReleaseRef();

					if (refHandle.GetRefCount() == 0)   // only remove the object if releasing it from the ref count removes the last reference
					{
						lType.m_ResourcePool.RemoveAt(i);
						// The entry leaves the pool before the handler unloads the object, so
						// later Get calls cannot resolve with it.
						lType.m_Handler.Unload(resource);
					}

					lResult = true;

					break;
				}
			}

			return lResult;
		}

		/// <summary>
		/// Removes a pooled resource and unloads it whatever its reference count. Other callers
		/// still holding the object get no notice. Does nothing for null or an object that is not
		/// pooled.
		/// </summary>
		public void Unload<T>(T resource)
			where T : class
		{
			if (resource == null)
				return;

			if (!m_ResouceTypeCollection.TryGetValue(typeof(T).Name, out ResourceType lType))
			{
				DebugAssert.Assert(false, ZString.Format("No ResourceHandler for Resource Type - {0}", typeof(T).Name));
				return;
			}

			for (int i = 0; i < lType.m_ResourcePool.Count; i++)
			{
				object lData = lType.m_ResourcePool[i].m_ResourceReference.GetValue();

				if (lData != null && lData.Equals(resource))
				{
					lType.m_ResourcePool.RemoveAt(i);
					lType.m_Handler.Unload(resource);

					return;
				}
			}
		}

		/// <summary>
		/// Asks T's handler to delete cached data for lURL from the named cache; the cache name is
		/// null when no options are given. An unknown T is ignored. URLs beginning "internal." are
		/// passed unchanged; any other URL has its scheme and host removed first.
		/// </summary>
		public void Purge<T>(string lURL, ResourceOptions options = null)
		{
			var resourceType = typeof(T).Name;
			var cacheName = options?.Cache;

			if (!m_ResouceTypeCollection.TryGetValue(resourceType, out ResourceType lType))
				return;

			if (lURL.CustomStartsWith("internal."))
			{
				lType.m_Handler.Purge(lURL, cacheName);
				return;
			}

			// Strip the scheme and host from the URL before purging
			var lSubstringIndexOffsetter = lURL;
			var lCount = lURL.IndexOf("://", StringComparison.Ordinal);
			if (lCount > -1)
			{
				lSubstringIndexOffsetter = lURL.Substring(lCount + 3);
				var lCountb = lSubstringIndexOffsetter.IndexOf("/", StringComparison.Ordinal);
				if (lCountb > -1)
					lSubstringIndexOffsetter = lSubstringIndexOffsetter.Substring(lCountb + 1);
			}

			lType.m_Handler.Purge(lSubstringIndexOffsetter, cacheName);
		}

		/// <summary>
		/// Unloads every pooled object of every type regardless of reference counts, then empties
		/// each pool. In-flight requests are untouched, so a request completing afterwards
		/// repopulates the pool.
		/// </summary>
		public void UnloadAll()
		{
			foreach (ResourceType lType in m_ResouceTypeCollection.Values)
			{
				// Unload all final resource types
				for (int i = 0; i < lType.m_ResourcePool.Count; i++)
				{
					object lData = lType.m_ResourcePool[i].m_ResourceReference.GetValue();

					// Destroy Object
					if (lData != null)
					{
						// Null values are skipped here, but their entries are still removed by the
						// Clear below.
						lType.m_Handler.Unload(lData);
					}
				}
                
				lType.m_ResourcePool.Clear();
			}
		}

		/// <summary>
		/// Moves every request parked in either BLOCKED state to DOWNTIME, keeping the issue
		/// counters in step. DOWNTIME keeps counting down m_DownTimeStamp and returns to INITIAL
		/// once it goes negative, so a request whose countdown already ran out retries on its next
		/// turn. Requests already in DOWNTIME are left alone. Always returns true.
		/// </summary>
		public bool Resume()
		{
			foreach (ResourceType lType in m_ResouceTypeCollection.Values)
			{
				for (int i = 0; i < lType.m_RequestList.Count; i++)
				{
					switch (lType.m_RequestList[i].m_State)
					{
						case ResourceRequest.State.BLOCKED_ON_ASSET_NOT_FOUND:
							m_AssetNotFoundCount--;

							lType.m_RequestList[i].m_State = ResourceRequest.State.DOWNTIME;
							break;
						case ResourceRequest.State.BLOCKED_ON_NET_ISSUE:
							m_DownloadIssueCount--;

							lType.m_RequestList[i].m_State = ResourceRequest.State.DOWNTIME;
							break;
					}
				}
			}

			return true;
		}

		public ResourceStatistics GetStatistics()
		{
			return m_Stats;
		}

		/// <summary>
		/// Drives every request through its state machine. Each frame it walks every resource
		/// type's list in order, calling at most one state handler per request, and yields mid-list
		/// when the time slice is used up. A request is handled only if a channel it allows is
		/// still unclaimed in this pass. So each channel serves one request per type per pass, and
		/// earlier list entries take precedence.
		/// </summary>
		private IEnumerator ProcessCoroutine()
		{
			while (true)
			{
				// Yields first, so the first pass runs on the frame after Awake.
				yield return null;

				foreach (ResourceType lResourceType in m_ResouceTypeCollection.Values)
				{
					// NOTE: Downloader channels are 1-indexed.
					long lPossibleChannelMask = (1L << lResourceType.m_Handler.ChannelCount) - 1;
					// Channels already claimed in this pass. It is reset for each resource type,
					// so different types never compete for channels.
					long lCurrentChannelMask = 0;

					// The time slice restarts per resource type, so one frame can spend roughly 4
					// ms on each type before yielding.
					float lTimeStamp = Time.realtimeSinceStartup;
					// This is an index loop rather than foreach because state handlers remove the
					// current request with RemoveAt(lRequestIndex--). Get can also append requests
					// while this coroutine is suspended at the yield below.
					for (int lRequestIndex = 0; lRequestIndex < lResourceType.m_RequestList.Count; lRequestIndex++)
					{
						ResourceRequest lResourceRequest = lResourceType.m_RequestList[lRequestIndex];

						// NOTE: https://answers.unity.com/questions/1275600/yeild-return-nullwaitforendofframe-has-different-1.html
						if ((Time.realtimeSinceStartup - lTimeStamp) * 1000f > m_targetTimeInMilliseconds)
						{
							// This yield is kept outside the try below, because C# allows no yield
							// return inside a try that has a catch clause.
							yield return null;
							lTimeStamp = Time.realtimeSinceStartup;
						}

						try
						{
							// Switch for all eligible states - based on resource options, channel options and
							// last eval timestamp

							// NOTE: Channel masks are 1-indexed.
							// NOTE: Each time through the channel loop, we set only the lowest order 1 bit to 0
							// for our current channel mask. Once we set all bits to zero, we can stop handling
							// any additional requests for this resource type.
							if (lPossibleChannelMask == lCurrentChannelMask)
							{
								if (lResourceRequest.ForceLogging)
									LogService.LogWarning("Data", ZString.Format(
										"Breaking out as all channels have been handled for {0} possibleMask:{1} currentMask:{2}",
										lResourceRequest.m_URL, lPossibleChannelMask, lCurrentChannelMask));
								// The remaining requests of this type wait for the next pass; they
								// are neither cleaned up nor counted down until then.
								break;
							}

							// Determine lowest-order 1 bit that isn't yet set to 1 in our current mask.
							// https://stackoverflow.com/a/19005707/17804221
							long lNextAvailableChannelMask = ~lCurrentChannelMask & lResourceRequest.m_Options.ChannelMask;
							// Worked example with ChannelCount 3 (all channels 0b111): request A
							// with mask 0b011 finds 0b011 free and claims its lowest bit, 0b001,
							// isolated by x & -x. Request B with mask 0b001 gets ~0b001 & 0b001 =
							// 0 and is skipped. Request C with mask 0b110 claims 0b010. One more
							// request allowing channel 3 can run before the loop breaks.
							if (lNextAvailableChannelMask == 0)
							{
								if (lResourceRequest.ForceLogging)
									LogService.LogWarning("Data", ZString.Format(
										"Continuing as desired channel isn't available for {0} optionsMask:{1} currentMask:{2}",
										lResourceRequest.m_URL, lResourceRequest.m_Options.ChannelMask, lCurrentChannelMask));
								continue;
							}

							// Set this bit to 1 in our current
							lCurrentChannelMask |= (lNextAvailableChannelMask & -lNextAvailableChannelMask);

							// Remove any cancelled requests
							lResourceRequest.RemoveCancelledRequests();

							// Check request abort status
							if (lResourceRequest.HasRequests())
							{
								// Has Futures attached
								lResourceRequest.MarkForAbort(false);
							}
							else if (lResourceRequest.m_State != ResourceRequest.State.INITIAL
							         && lResourceRequest.m_State != ResourceRequest.State.BLOCKED_ON_ASSET_NOT_FOUND
							         && lResourceRequest.m_State != ResourceRequest.State.BLOCKED_ON_NET_ISSUE
							         && lResourceRequest.m_State != ResourceRequest.State.DOWNTIME)
							{
								// No futures attached, mark for abort
								lResourceRequest.MarkForAbort(true);
							}
							else
							{
								// No futures attached, clean up current request
								lResourceType.m_RequestList.RemoveAt(lRequestIndex--);

								// A request with no futures that has not started, or is parked, is
								// dropped outright; a parked BLOCKED request also has its issue
								// counter decremented. A request that has started work is only
								// marked for abort, and only ResourceRequestStateLOADING acts on
								// that mark. A future arriving before then clears the mark again.
								switch (lResourceRequest.m_State)
								{
									case ResourceRequest.State.BLOCKED_ON_ASSET_NOT_FOUND:
										m_AssetNotFoundCount--;
										break;
									case ResourceRequest.State.BLOCKED_ON_NET_ISSUE:
										m_DownloadIssueCount--;
										break;
								}

								// The channel bit claimed above for this dropped request stays
								// taken until the next pass.
								continue;
							}

							// Check blocked states
							if (lResourceRequest.m_State == ResourceRequest.State.BLOCKED_ON_ASSET_NOT_FOUND
							    || lResourceRequest.m_State == ResourceRequest.State.BLOCKED_ON_NET_ISSUE
							    || lResourceRequest.m_State == ResourceRequest.State.DOWNTIME)
							{
								// Counting down
								if ((lResourceRequest.m_DownTimeStamp -= Time.deltaTime) < 0 && lResourceRequest.m_State == ResourceRequest.State.DOWNTIME)
								{
									// All three parked states count m_DownTimeStamp down by frame
									// time, but only DOWNTIME returns to INITIAL once it drops
									// below zero. The BLOCKED states stay until Resume moves them
									// to DOWNTIME or they lose all futures. INITIAL is handled by
									// the switch just below, so an expired DOWNTIME request starts
									// over in the same pass.
									lResourceRequest.m_State = ResourceRequest.State.INITIAL;
								}
							}

							// Each handler makes at most one transition. Cache reads, downloads,
							// cache writes and builds are polled through handles or stepped. The
							// INITIAL step, however, waits on the cache existence checks in
							// DetermineResourceSource.
							switch (lResourceRequest.m_State)
							{
								case ResourceRequest.State.INITIAL:
									// Counted on each entry into INITIAL, so a retry after
									// DOWNTIME counts as another attempt.
									m_Stats.AttemptCount.Increment(1);
									ResourceRequestStateINITIAL(lResourceRequest, ref lRequestIndex, lResourceType);
									break;

								case ResourceRequest.State.READ_CACHE:
									ResourceRequestStateREAD_CACHE(lResourceRequest, ref lRequestIndex, lResourceType);
									break;

								case ResourceRequest.State.WAITING_FOR_CACHE_READ:
									ResourceRequestStateWAITING_FOR_CACHE_READ(lResourceRequest, ref lRequestIndex, lResourceType);
									break;

								case ResourceRequest.State.CHECK_CACHE:
									ResourceRequestStateCHECK_CACHE(lResourceRequest, ref lRequestIndex, lResourceType);
									break;

								case ResourceRequest.State.PENDING_LOAD:
									ResourceRequestStatePENDING_LOAD(lResourceRequest, ref lRequestIndex, lResourceType);
									break;

								case ResourceRequest.State.LOADING:
									ResourceRequestStateLOADING(lResourceRequest, ref lRequestIndex, lResourceType);
									break;

								case ResourceRequest.State.EVAL_LOAD:
									ResourceRequestStateEVAL_LOAD(lResourceRequest, ref lRequestIndex, lResourceType);
									break;

								case ResourceRequest.State.READING_ANY_CACHE:
									ResourceRequestStateREADING_ANY_CACHE(lResourceRequest, ref lRequestIndex, lResourceType);
									break;

								case ResourceRequest.State.WRITING_CACHE:
									ResourceRequestStateWRITING_CACHE(lResourceRequest, ref lRequestIndex, lResourceType);
									break;

								case ResourceRequest.State.PENDING_BUILD:
									ResourceRequestStatePENDING_BUILD(lResourceRequest, ref lRequestIndex, lResourceType);
									break;

								case ResourceRequest.State.BUILDING:
									ResourceRequestStateBUILDING(lResourceRequest, ref lRequestIndex);
									break;

								case ResourceRequest.State.COMPLETE:
									// m_Source was fixed at INITIAL by DetermineResourceSource and
									// is not changed by later states. So any request whose key
									// existed in a cache at that point counts as a cache hit.
									m_Stats.SuccessCount.Increment(1);
									if (lResourceRequest.m_Source != ResourceRequest.Source.CDN)
										m_Stats.CacheHitCount.Increment(1);

									ResourceRequestStateCOMPLETE(lResourceRequest, ref lRequestIndex, lResourceType);
									break;

								case ResourceRequest.State.FAILED:
									ResourceRequestStateFAILED(lResourceRequest, ref lRequestIndex, lResourceType);
									break;

								// Parked states do nothing here. Their countdown ran above, and
								// Resume or the cleanup branch moves them on.
								case ResourceRequest.State.BLOCKED_ON_ASSET_NOT_FOUND:
									// Asset was not available on server
									break;

								case ResourceRequest.State.BLOCKED_ON_NET_ISSUE:
									// Was blocked do to an issue with the Connection
									break;

								case ResourceRequest.State.DOWNTIME:
									// Still counting down
									break;
							}
						}
						catch (Exception ex)
						{
							// A throwing step leaves the request FAILED. On its next turn
							// ResourceRequestStateFAILED fails or falls back its futures and
							// removes it.
							LogService.LogError(ex);

							// Catch on exceptions for Resource Requests
							lResourceRequest.m_State = ResourceRequest.State.FAILED;
							lResourceRequest.FailureReason = "Unhandled Exception in Resource Manager Process Loop";
						}
					}
				}
			}
		}

		/// <summary>
		/// Decides m_Source, which feeds the cache-hit count and the timeline, then moves to
		/// READ_CACHE.
		/// </summary>
		private void ResourceRequestStateINITIAL(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceType lResourceType)
		{
			if (lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateINITIAL start -> \n\t {0} \n\t {1}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType));
			// transition
			lResourceRequest.m_Source = DetermineResourceSource(lResourceType.m_Handler, lResourceRequest);
			lResourceRequest.m_State = ResourceRequest.State.READ_CACHE;

			// if (force mirror logging)
			if (lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateINITIAL done -> \n\t {0} \n\t {1}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType));
		}

		/// <summary>
		/// A cache read is attempted only when the read mode includes the CACHE flag. The handler
		/// starts the read, and WAITING_FOR_CACHE_READ then polls m_CacheReadHandle.
		/// </summary>
		private void ResourceRequestStateREAD_CACHE(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceType lResourceType)
		{
			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateREAD_CACHE start -> \n\t {0} \n\t {1}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType));

			// check whether reading from cache is allowed
			if ((lResourceRequest.m_Options.ResourceReadMode & ResourceOptions.ReadMode.CACHE) > 0)
			{
				lResourceType.m_Handler.ReadCache(ref lResourceRequest);
				lResourceRequest.m_State = ResourceRequest.State.WAITING_FOR_CACHE_READ;
			}
			else
			{
				lResourceRequest.m_State = ResourceRequest.State.CHECK_CACHE;
			}

			// if (force mirror logging)
			if (lResourceRequest.ForceLogging) 
				LogService.Log(ZString.Format("ResourceRequestStateREAD_CACHE done -> \n\t {0} \n\t {1}\n\t {2}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType, lResourceRequest.m_State));
		}

		/// <summary>
		/// Polls the read started in READ_CACHE. Both the handle and the cache status must report
		/// success. On success the download is skipped entirely and the bytes go straight to
		/// building. Any other outcome falls back to CHECK_CACHE, which can still download.
		/// </summary>
		private void ResourceRequestStateWAITING_FOR_CACHE_READ(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceType lResourceType)
		{
			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateWAITING_FOR_CACHE_READ start -> \n\t {0} \n\t {1}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType));

			// check if cache read operation is complete
			if (lResourceRequest.m_CacheReadHandle.IsDone)
			{
				// check if read was successful
				if (lResourceRequest.m_CacheReadHandle.IsSuccess && lResourceRequest.m_CacheReadHandle.Get().Item1 == ICache.StatusCode.SUCCESS)
				{
					// store succesful cache read data to raw memory
					lResourceRequest.m_RawData = lResourceRequest.m_CacheReadHandle.Get().Item2;

					//transition to build
					lResourceRequest.m_State = ResourceRequest.State.PENDING_BUILD;

					// if (force mirror logging)
					if(lResourceRequest.ForceLogging)
						LogService.Log(ZString.Format("ResourceRequestStateWAITING_FOR_CACHE_READ got data -> \n\t {0} \n\t {1}\n\t {2}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType, lResourceRequest.m_RawData.Length));
				}
				else
				{
					//transition to cache eval
					lResourceRequest.m_State = ResourceRequest.State.CHECK_CACHE;
				}
			}

			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateWAITING_FOR_CACHE_READ done -> \n\t {0} \n\t {1}\n\t {2}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType, lResourceRequest.m_State));
		}

		/// <summary>
		/// Decides whether to download. Internal URLs are never downloaded, so reaching here means
		/// their cache read gave nothing and they fail at once. Other URLs download only when the
		/// read mode includes VALIDATE_CACHE, and fail otherwise. CheckCache starts the header
		/// lookup that PENDING_LOAD polls through m_CacheCheckHandle.
		/// </summary>
		private void ResourceRequestStateCHECK_CACHE(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceType lResourceType)
		{
			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateCHECK_CACHE start -> \n\t {0} \n\t {1}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType));

			// dont validate cache if internal request fail quickly
			if (lResourceRequest.m_URL.CustomStartsWith("internal."))
			{
				lResourceRequest.m_State = ResourceRequest.State.FAILED;
				lResourceRequest.FailureReason = "Internal cache check failed";
			}
			else if ((lResourceRequest.m_Options.ResourceReadMode & ResourceOptions.ReadMode.VALIDATE_CACHE) > 0)
			{
				lResourceType.m_Handler.CheckCache(ref lResourceRequest);
				lResourceRequest.m_State = ResourceRequest.State.PENDING_LOAD;
			}
			else
			{
				lResourceRequest.m_State = ResourceRequest.State.FAILED;
				lResourceRequest.FailureReason = "Check cache failure";
			}

			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateCHECK_CACHE done -> \n\t {0} \n\t {1}\n\t {2}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType, lResourceRequest.m_State));
		}

		/// <summary>
		/// Waits for the header lookup, then starts the download. A cached header's ETag is passed
		/// along so a not-modified reply can be handled in EVAL_LOAD. A failed or empty lookup
		/// gives a null ETag, which means a full download.
		/// </summary>
		private void ResourceRequestStatePENDING_LOAD(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceType lResourceType)
		{
			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStatePENDING_LOAD start -> \n\t {0} \n\t {1}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType));

			if (lResourceRequest.m_CacheCheckHandle.IsDone)
			{
				string lETag = null;
				if (lResourceRequest.m_CacheCheckHandle.IsSuccess && lResourceRequest.m_CacheCheckHandle.Get().Item1 == ICache.StatusCode.SUCCESS)
				{
					if (lResourceRequest.m_CacheCheckHandle.Get().Item2 != null)
						lETag = lResourceRequest.m_CacheCheckHandle.Get().Item2.m_ETag;
					else
						LogService.LogError("cached item {etag} was null");
				}

				lResourceType.m_Handler.LoadAsync(ref lResourceRequest, lETag);

				lResourceRequest.m_State = ResourceRequest.State.LOADING;
			}

			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStatePENDING_LOAD done -> \n\t {0} \n\t {1}\n\t {2}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType, lResourceRequest.m_State));
		}

		private void ResourceRequestStateLOADING(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceType lResourceType)
		{
			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateLOADING start -> \n\t {0} \n\t {1}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType));

			// Download progress fills the first half of the range: a handle progress of 0.6 gives
			// 0.3. BUILDING sets 0.5, and COMPLETE or FAILED set 1.0.
			lResourceRequest.UpdateProgress(0.5f * lResourceRequest.m_AsyncLoadHandle.Progress);

			// An abort mark is honoured only in this state. The download is cancelled and the
			// request leaves the list without reaching COMPLETE or FAILED, so no statistics are
			// recorded for it.
			if (lResourceRequest.IsMarkedForAbort())
			{
				lResourceRequest.m_AsyncLoadHandle.AttemptCancel();
				lResourceType.m_RequestList.RemoveAt(lRequestIndex--);
				mRequestLedger.Append(lResourceRequest);
			}
			else if (lResourceRequest.m_AsyncLoadHandle.IsDone)
			{
				lResourceRequest.m_State = ResourceRequest.State.EVAL_LOAD;
			}

			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateLOADING done -> \n\t {0} \n\t {1}\n\t {2}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType, lResourceRequest.m_State));
		}

		/// <summary>
		/// Maps the downloader's result to the next state; a handle that failed outright counts as
		/// ERROR_UNHANDLED_EXCEPTION. Success clears reported issues, validates the bytes, and then
		/// writes them to cache or builds. HTTP and lookup errors park or fail the request, and
		/// network errors retry after a countdown or fail. A not-modified reply refreshes the
		/// cached header and rereads the cached copy.
		/// </summary>
		private void ResourceRequestStateEVAL_LOAD(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceType lResourceType)
		{
			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateEVAL_LOAD start -> \n\t {0} \n\t {1}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType));

			Download.State lAsyncState = lResourceRequest.m_AsyncLoadHandle.IsSuccess ? lResourceRequest.m_AsyncLoadHandle.Get().DownloadState : Download.State.ERROR_UNHANDLED_EXCEPTION;
			if (lResourceRequest.m_AsyncLoadHandle.IsFailure)
			{
				// this should never happen
				LogService.LogError("ResourceRequestStateEVAL_LOAD - DownloadRequest Failed, this is not an expected state.");
			}

			switch (lAsyncState)
			{
				case Download.State.SUCCESS:
					// The cleared download event fires on the first success after any recoverable
					// network failure, whichever URL this success is for.
					if (m_downloadIssue == true)
					{
						m_downloadIssue = false;
						OnDownloadIssue(null, false);
					}

					// Remove returns false for a URL that never failed, so successes for other
					// URLs cannot raise the cleared not-found event.
					if (m_assetNotFound.Remove(lResourceRequest.m_URL) && m_assetNotFound.Count == 0)
						OnAssetNotFound(null, false);

					// A response that fails the handler's format check is treated like an
					// unhandled exception. It retries after a countdown if RECOVER_FROM_NO_NETWORK
					// is set; otherwise it fails with the downloader's error message.
					if (!lResourceType.m_Handler.ValidateFormat(lResourceRequest))
						goto case Download.State.ERROR_UNHANDLED_EXCEPTION;

					lResourceRequest.m_RawData = lResourceRequest.m_AsyncLoadHandle.Get().Data;

					if ((lResourceRequest.m_Options.ResourceWriteMode & ResourceOptions.WriteMode.CACHE) > 0)
					{
						// if (force mirror logging)
						if(lResourceRequest.ForceLogging)
							LogService.Log(ZString.Format("ResourceRequestStateEVAL_LOAD writing data to cache for {0} (length {1}) -> \n\t {2}", lResourceRequest.m_URL, lResourceRequest.m_RawData.Length, Encoding.Default.GetString(lResourceRequest.m_RawData)));

						lResourceRequest.m_CacheWriteHandle = lResourceType.m_Handler.WriteCache(ref lResourceRequest);
						lResourceRequest.m_State = ResourceRequest.State.WRITING_CACHE;
					}
					else
					{
						lResourceRequest.m_State = ResourceRequest.State.PENDING_BUILD;
					}
					break;

				case Download.State.ERROR_BAD_URL:
				case Download.State.ERROR_DNS_FAILED:
				case Download.State.ERROR_CONNECTION_ERROR:
				case Download.State.ERROR_HTTP_STATUS_NOT_FOUND: // 404
				case Download.State.ERROR_HTTP_STATUS_SERVER_ERROR: // 500
				// All these outcomes, DNS and connection failures included, are treated as the
				// asset being unavailable rather than as a network outage.
				case Download.State.ERROR_HTTP_STATUS_OTHER:

					// Request could not be resolved - depending on options wait for future requests

					if ((lResourceRequest.m_Options.ResourceBehaviour & ResourceOptions.Behaviour.RECOVER_FROM_NOT_FOUND) > 0)
					{
						// With RECOVER_FROM_NOT_FOUND the request is parked rather than failed:
						// its futures stay pending, the URL joins m_assetNotFound and a not-found
						// event is raised. The countdown set below does not resume it by itself;
						// only Resume, or losing all futures, moves it on.
						m_assetNotFound.Add(lResourceRequest.m_URL);
						OnAssetNotFound(lResourceRequest, true);

						// The retry interval comes from the configuration key
						// "resource.retry.interval", falling back to m_targetTimeInMilliseconds.
						// The countdown subtracts Time.deltaTime, so a fallback of 4 waits about 4
						// seconds.
						if (!Services.Configuration.GetValue("resource.retry.interval", out float m_AssetNotFoundWaitTime))
							m_AssetNotFoundWaitTime = m_targetTimeInMilliseconds;

						m_AssetNotFoundCount++;

						lResourceRequest.m_DownTimeStamp = m_AssetNotFoundWaitTime;
						lResourceRequest.m_State = ResourceRequest.State.BLOCKED_ON_ASSET_NOT_FOUND;
					}
					else
					{
						lResourceRequest.m_State = ResourceRequest.State.FAILED;
						lResourceRequest.FailureReason = "Download state error: " + lAsyncState;
						// Without recovery the request fails. A 404 still raises a not-found event
						// when the user has a developer account, the ShowMissingTextureWarning
						// preference is non-zero, and the request did not set
						// DISABLE_FALLBACK_IMAGE_WARNING. That event does not add the URL to
						// m_assetNotFound.
						bool showFallbackImageWarning = PlayerPrefs.GetInt("ShowMissingTextureWarning", 0) == 0 ? false : true;
						bool disableFallbackImageWarning = (lResourceRequest.m_Options.ResourceBehaviour & ResourceOptions.Behaviour.DISABLE_FALLBACK_IMAGE_WARNING) > 0 ? true : false;

						if (Services.User.DeveloperAccount
						    && lAsyncState == Download.State.ERROR_HTTP_STATUS_NOT_FOUND // 404
						    && showFallbackImageWarning
						    && !disableFallbackImageWarning)
						{
							OnAssetNotFound(lResourceRequest, true);
						}
					}
					break;

				case Download.State.ERROR_UNHANDLED_EXCEPTION:
				case Download.State.ERROR_NETWORK_UNAVAILABLE:

					// With RECOVER_FROM_NO_NETWORK the request goes straight to DOWNTIME, so
					// unlike the not-found case it retries by itself when the countdown ends.
					// Every such failure adds to m_DownloadIssueCount and sets m_downloadIssue.
					if ((lResourceRequest.m_Options.ResourceBehaviour & ResourceOptions.Behaviour.RECOVER_FROM_NO_NETWORK) > 0)
					{
						m_downloadIssue = true;
						OnDownloadIssue(lResourceRequest, true);

						if (!Services.Configuration.GetValue("resource.retry.interval", out float m_ConnectionFailureWaitTime))
							m_ConnectionFailureWaitTime = m_targetTimeInMilliseconds;

						m_DownloadIssueCount++;

						lResourceRequest.m_DownTimeStamp = m_ConnectionFailureWaitTime;
						lResourceRequest.m_State = ResourceRequest.State.DOWNTIME;
					}
					else
					{
						lResourceRequest.m_State = ResourceRequest.State.FAILED;
						// The downloader's message is read only when the handle itself succeeded.
						// A failed handle leaves the reason as "Connection error: ''".
						string lMessage = string.Empty;
						if (lResourceRequest.m_AsyncLoadHandle.IsSuccess)
						{
							lMessage = lResourceRequest.m_AsyncLoadHandle.Get().ErrorMsg;
						}
						lResourceRequest.FailureReason = "Connection error: '" + lMessage + "'";
					}
					break;

				case Download.State.RESULT_NOT_MODIFIED:
					{
						// NOTE: At this point we know that the resource in the cache is up-to-date. Some caches (namely,
						// HDD cache) may store more resources than the maximum cache size. Sending 'ReadAnyCache' will allow
						// us to skip checking the expiration date and, if it is past expiration, delete the out-of-date resource.

						// Set write options
						ICache lCache = lResourceType.m_Handler.GetCache(lResourceRequest.m_Options.Cache);
						// The header gets the request's version when it has one, and its
						// expiration when CustomExpiration is 0 or more. Otherwise the values from
						// WriteOptions.Default() apply.
						ICache.WriteOptions lWriteOptions = ICache.WriteOptions.Default();
						if (lResourceRequest.m_Options.HasVersion)
							lWriteOptions.SetVersion((ushort) lResourceRequest.m_Options.Version);
						if (lResourceRequest.m_Options.CustomExpiration > -1)
							lWriteOptions.SetExpiration(lResourceRequest.m_Options.CustomExpiration);

						// Write new expiration in cache header, marking the cache as valid
						lCache.WriteHeader(lResourceRequest.m_CacheKey, lWriteOptions);

						// Read resource from cache so we can build the resource
						lResourceType.m_Handler.ReadAnyCache(ref lResourceRequest);
						
						// The WriteHeader result is not waited on; READING_ANY_CACHE polls only
						// the read started by ReadAnyCache.
						lResourceRequest.m_State = ResourceRequest.State.READING_ANY_CACHE;
					}

					break;
			}

			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateEVAL_LOAD done -> \n\t {0} \n\t {1}\n\t {2}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType, lResourceRequest.m_State));
		}

		/// <summary>
		/// Polls like WAITING_FOR_CACHE_READ, but a failed read here is final: no freshly
		/// downloaded bytes exist to fall back on, so the request fails.
		/// </summary>
		private void ResourceRequestStateREADING_ANY_CACHE(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceType lResourceType)
		{
			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateREADING_ANY_CACHE start -> \n\t {0} \n\t {1}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType));

			// check if cache read operation is complete
			if (lResourceRequest.m_CacheReadHandle.IsDone)
			{
				// check if read was successful
				if (lResourceRequest.m_CacheReadHandle.IsSuccess && lResourceRequest.m_CacheReadHandle.Get().Item1 == ICache.StatusCode.SUCCESS)
				{
					// store successful cache read data to raw memory
					lResourceRequest.m_RawData = lResourceRequest.m_CacheReadHandle.Get().Item2;

					//transition to build
					lResourceRequest.m_State = ResourceRequest.State.PENDING_BUILD;

					// if (force mirror logging)
					if(lResourceRequest.ForceLogging)
						LogService.Log(ZString.Format("ResourceRequestStateREADING_ANY_CACHE got data -> \n\t {0} \n\t {1}\n\t {2}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType, lResourceRequest.m_RawData.Length));
				}
				else
				{
					lResourceRequest.m_State = ResourceRequest.State.FAILED;
					lResourceRequest.FailureReason = "Cache read failed";
				}
			}

			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateREADING_ANY_CACHE done -> \n\t {0} \n\t {1}\n\t {2}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType, lResourceRequest.m_State));
		}

		/// <summary>
		/// Waits for the write to finish, not for it to succeed. The downloaded bytes are already
		/// in m_RawData, so building goes ahead even if storing them failed.
		/// </summary>
		private void ResourceRequestStateWRITING_CACHE(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceType lResourceType)
		{
			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateWRITING_CACHE start -> \n\t {0} \n\t {1}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType));

			if (lResourceRequest.m_CacheWriteHandle.IsDone)
				lResourceRequest.m_State = ResourceRequest.State.PENDING_BUILD;

			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateWRITING_CACHE done -> \n\t {0} \n\t {1}\n\t {2}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType, lResourceRequest.m_State));
		}

		/// <summary>
		/// A pre-cache request ends here with only its raw bytes fetched, and cached if the write
		/// mode allowed; no object is built, so nothing enters the pool. Otherwise the handler's
		/// build coroutine is created here and stepped by ResourceRequestStateBUILDING.
		/// </summary>
		private void ResourceRequestStatePENDING_BUILD(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceType lResourceType)
		{
			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStatePENDING_BUILD start -> \n\t {0} \n\t {1}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType));

			// Skip to Complete if user isn't going to use this resource at all
			if (lResourceRequest.IsPreCache())
			{
				// transition
				lResourceRequest.m_State = ResourceRequest.State.COMPLETE;
			}
			else
			{
				// delegate
				lResourceRequest.m_Coroutine = lResourceType.m_Handler.BuildCoroutine(lResourceRequest);

				// transition
				lResourceRequest.m_State = ResourceRequest.State.BUILDING;
			}

			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStatePENDING_BUILD done -> \n\t {0} \n\t {1}\n\t {2}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType, lResourceRequest.m_State));
		}

		/// <summary>
		/// Advances the build coroutine by one MoveNext per pass rather than running it under
		/// Unity's scheduler. Whatever it yields is ignored, and each yield costs one pass. A build
		/// that throws fails the request with the exception message.
		/// </summary>
		private void ResourceRequestStateBUILDING(ResourceRequest lResourceRequest, ref int lRequestIndex)
		{
			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateBUILDING start -> \n\t {0}", lResourceRequest.m_URL));

			try
			{

				// delegate
				lResourceRequest.UpdateProgress(0.5f);
				if (!lResourceRequest.m_Coroutine.MoveNext())
				{
					lResourceRequest.m_Coroutine = null;
					// transition
					lResourceRequest.m_State = ResourceRequest.State.COMPLETE;
				}

			}
			catch (Exception e)
			{
				// Catch build failures
				lResourceRequest.m_State = ResourceRequest.State.FAILED;
				lResourceRequest.FailureReason = "Exception thrown during resource state building: " + e.Message;
				UnityEngine.Debug.LogWarningFormat("{0} threw in ResourceRequestStateBUILDING [{1}]", lResourceRequest.m_URL, lResourceRequest.m_State);
				LogService.LogError(e);
			}

			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateBUILDING done -> \n\t {0} \n\t {1}", lResourceRequest.m_URL, lResourceRequest.m_State));
		}

		/// <summary>
		/// Finishes a successful request: it pools built Unity objects, lets the handler complete
		/// the futures, removes the request, records it in the ledger and plots its duration.
		/// </summary>
		private void ResourceRequestStateCOMPLETE(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceType lResourceType)
		{
			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateCOMPLETE start -> \n\t {0} \n\t {1}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType));

			lResourceRequest.UpdateProgress(1.0f);

			// if object type, add to resource pool
			if (lResourceRequest.m_Resource != null &&
			    (lResourceRequest.m_Resource is AssetBundle ||
			     lResourceRequest.m_Resource is Texture2D ||
			     lResourceRequest.m_Resource is AudioClip))
			{
				// The pool entry starts with one reference per attached future. Three callers
				// sharing one download give a count of 3, so all three must call Release before
				// the object is unloaded.
				int lRefCount = lResourceRequest.m_RequestList.Count;

				// URL, type and version form the key that later Get calls match to reuse this
				// object without a new request.
				var key = new ResourceKey(lResourceRequest.m_URL, lResourceRequest.m_Type, lResourceRequest.m_Options.Version);
				ResourceManager.ResourcePoolEntry entry = new ResourcePoolEntry(key, lResourceRequest.m_Resource, (uint) lRefCount);
				
				lResourceType.m_ResourcePool.Add(entry);
			}

			// delegate
			lResourceType.m_Handler.Complete(ref lResourceRequest);

			// cleanup
			lResourceType.m_RequestList.RemoveAt(lRequestIndex--);
			mRequestLedger.Append(lResourceRequest);

			// The timeline event starts at now minus the stopwatch time since CreateRequest, so it
			// spans the whole request, retries and DOWNTIME included. A request created 1500 ms
			// ago and ending at t spans t-1500 to t.
			long lEndTimestamp = UnixTime.NowUTCMilliSeconds();
			m_Stats.RequestTimeline.PlotEvent("ResourceRequest", lEndTimestamp - lResourceRequest.m_DebugTimer.ElapsedMilliseconds, lEndTimestamp, -1,
				new Attribute("url", lResourceRequest.m_URL),
				new Attribute("version", lResourceRequest.m_Options.Version),
				new Attribute("response_body_size", lResourceRequest.m_RawData.Length),
				new Attribute("status", lResourceRequest.m_State),
				new Attribute("source", lResourceRequest.m_Source));

			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateCOMPLETE done -> \n\t {0} \n\t {1}\n\t {2}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType, lResourceRequest.m_State));
		}

		/// <summary>
		/// Runs once in Awake. If the resource is absent, no fallback copies can be made and failed
		/// image requests fail normally.
		/// </summary>
		private void LoadMissingTextureImage()
		{
			m_MissingTextureImage = UnityEngine.Resources.Load<Texture2D>("Debug/missing_texture");
			DebugAssert.Assert(m_MissingTextureImage != null, "Missing texture image failed to load from resources.");
		}

		/// <summary>
		/// Gives each failed image request its own copy, so releasing or unloading one leaves the
		/// template and other copies untouched. Each mip level goes into a one-slice Texture2DArray
		/// and back into a fresh Texture2D of the same format. Mip sizes halve per level: a 256x128
		/// texture copies 256x128, then 128x64, 64x32 and so on.
		/// </summary>
		private Texture2D GetMissingTextureImageCopy()
		{
			// NOTE: Upon some testing, Texture.Instantiate() produces a texture that will not have correct Unity asset bundling
			// behavior (will not emit log messages saying that we are un-loading asset bundles with active objects). So, we copy the contents of
			// the missing texture image manually but preserve the asset bundling behavior.
			if (m_MissingTextureImage == null)
				return null;

			int width = m_MissingTextureImage.width;
			int height = m_MissingTextureImage.height;

			// 1) Copy Texture2D to Texture2DArray
			Texture2DArray tempArray = new Texture2DArray(width, height, 1, m_MissingTextureImage.format, true);
			for (var i = 0; i < m_MissingTextureImage.mipmapCount; i++)
			{
				var mipWidth = width >> i;
				var mipHeight = height >> i;
				UnityEngine.Graphics.CopyTexture(m_MissingTextureImage, 0, i, 0, 0, mipWidth, mipHeight, tempArray, 0, i, 0, 0);
			}

			// 2) Copy Texture2DArray back to Texture2D
			var newTexture = new Texture2D(width, height, m_MissingTextureImage.format, true);
			newTexture.name = "missing_texture";
			for (var i = 0; i < tempArray.mipmapCount; i++)
			{
				var mipWidth = width >> i;
				var mipHeight = height >> i;
				UnityEngine.Graphics.CopyTexture(tempArray, 0, i, 0, 0, mipWidth, mipHeight, newTexture, 0, i, 0, 0);
			}
			// Only the returned Texture2D outlives this call; ResourceRequestStateFAILED places it
			// in a pool entry.
			Destroy(tempArray);   // Manually destroy intermediate Texture2DArray object.

			return newTexture;
		}

		/// <summary>
		/// Settles a failed request. Image requests with the fallback enabled get a copy of the
		/// missing-texture image, pooled and completed like a built result, so later Get calls for
		/// the same key reuse it instead of downloading again. All other failures, and fallbacks
		/// without a template, go through the handler's Fail. Either way the request is removed and
		/// added to the ledger.
		/// </summary>
		private void ResourceRequestStateFAILED(ResourceRequest lResourceRequest, ref int lRequestIndex, ResourceType lResourceType)
		{
			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateFAILED start -> \n\t {0} \n\t {1}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType));

			lResourceRequest.UpdateProgress(1.0f);
			LogService.LogError(ZString.Format("Resource Request '{0}' failed with reason '{1}'", lResourceRequest.m_URL, lResourceRequest.FailureReason));

			// A fallback counts neither as a success nor as a cache hit, since those statistics
			// are taken only in the COMPLETE case.
			if ((lResourceType.m_Handler is ImageHandler) && lResourceRequest.m_Options.EnableFallbackImage)
			{
				lResourceRequest.m_Resource = GetMissingTextureImageCopy();
				if (lResourceRequest.m_Resource == null)
				{
					lResourceType.m_Handler.Fail(lResourceRequest);
				}
				else
				{
					// Add missing texture to the resource cache so we don't end up re-trying to download the resource
					// Honestly just copying when necessary -- sharing the resource from a memory standpoint isn't very
					// important since this is an error case.
					int lRefCount = lResourceRequest.m_RequestList.Count;

					var key = new ResourceKey(lResourceRequest.m_URL, lResourceRequest.m_Type, lResourceRequest.m_Options.Version);
					ResourceManager.ResourcePoolEntry entry = new ResourcePoolEntry(key, lResourceRequest.m_Resource, (uint) lRefCount);
					
					lResourceType.m_ResourcePool.Add(entry);

					lResourceType.m_Handler.Complete(ref lResourceRequest);
				}
			}
			else
			{
				lResourceType.m_Handler.Fail(lResourceRequest);
			}

			// cleanup
			lResourceType.m_RequestList.RemoveAt(lRequestIndex--);
			mRequestLedger.Append(lResourceRequest);

			// if (force mirror logging)
			if(lResourceRequest.ForceLogging)
				LogService.Log(ZString.Format("ResourceRequestStateFAILED done -> \n\t {0} \n\t {1}\n\t {2}", lResourceRequest.m_URL, lResourceType.m_Handler.SupportedType, lResourceRequest.m_State));
		}

		/// <summary>
		/// A blank or whitespace CustomCacheKey is replaced by
		/// ResourceUtils.GenerateDefaultCacheKey(lURL). The stopwatch started here times the whole
		/// request for the timeline, and the new request always starts in INITIAL.
		/// </summary>
		private ResourceRequest CreateRequest(string lURL, ResourceOptions lOptions, Type lResourceType)
		{
			string lCacheKey = lOptions.CustomCacheKey;
			if (lCacheKey.IsNullOrWhiteSpace())
				lCacheKey = ResourceUtils.GenerateDefaultCacheKey(lURL);

			return new ResourceRequest
			{
				m_URL = lURL,
				m_CacheKey = lCacheKey,
				m_Type = lResourceType,
				m_Options = lOptions,

				m_RequestList = new List<Future>(),
				m_PreCacheList = new List<Future>(),
				m_State = ResourceRequest.State.INITIAL,
				m_Progress = 0,
				m_DebugTimer = Stopwatch.StartNew(),
				ForceLogging = lOptions.EnableLogging
			};
		}

		/// <summary>
		/// Finds which cache already holds the request's key, for statistics only. The cache tree
		/// is flattened and scanned from its last entry back to the first; the first hit decides
		/// the source, and no hit leaves CDN. For the thumbnail stack the flattened order is app,
		/// disk, RAM, so RAM is checked first. A hit in any other cache type stops the scan but
		/// leaves CDN.
		/// </summary>
		private static ResourceRequest.Source DetermineResourceSource(ResourceHandler lHandler, ResourceRequest lRequest)
		{
			ResourceRequest.Source lResult = ResourceRequest.Source.CDN;

			// scan through the cache stack and find the apt loadable cache
			var lStack = GetAllCaches(lHandler.GetCache(lRequest.m_Options.Cache));
			for (int lIterator = lStack.Count - 1; lIterator > -1; lIterator--)
			{
				var lCacheHandle = lStack[lIterator].Exists(lRequest.m_CacheKey, ICache.ReadOptions.Default().SetVersion(lRequest.m_Options.Version));

				// Wait is called before Get on each handle, so the checks run one after another
				// inside the INITIAL step.
				lCacheHandle.Wait();

				if (lCacheHandle.Get() == true)
				{
					if (lStack[lIterator] is APPCache)
						lResult = ResourceRequest.Source.APP_CACHE;
					else if (lStack[lIterator] is HDDCache)
						lResult = ResourceRequest.Source.HDD_CACHE;
					else if (lStack[lIterator] is RAMCache)
						lResult = ResourceRequest.Source.RAM_CACHE;
					else
						break;

					break;
				}
			}

			return lResult;
		}

		/// <summary>
		/// Flattens nested MultiTierCache stacks depth-first in stack order; any other cache
		/// becomes a single element. MultiTierCache(MultiTierCache(app, disk), RAM) gives [app,
		/// disk, RAM].
		/// </summary>
		private static List<ICache> GetAllCaches(ICache lCache)
		{
			var lResult = new List<ICache>();

			if (lCache is MultiTierCache multiTierCache)
			{
				for (int i = 0; i < multiTierCache.GetCacheStackSize(); i++)
				{
					var iCache = multiTierCache.GetCache(i);
					lResult.AddRange(GetAllCaches(iCache));
				}
			}
			else
				lResult.Add(lCache);

			return lResult;
		}

		/// <summary>
		/// resourceCollectionName is a handler key as registered in Awake, such as "Texture2D".
		/// cacheName is passed through to that handler's GetCache.
		/// </summary>
		public ICache GetCache(string resourceCollectionName, string cacheName)
		{
			return m_ResouceTypeCollection.Get(resourceCollectionName).m_Handler.GetCache(cacheName);
		}

		/// <summary>
		/// An issue starting (true) maps to ResourceIssueState value 0, and clearing (false) to 1.
		/// Clearing passes a null request, so both URL fields are null.
		/// </summary>
		private void OnDownloadIssue(ResourceRequest request, bool connectionStatus)
		{
			var resourceIssueEvent = new ResourceIssueEvent(request?.m_URL, ResourceIssueType.DownloadError, (ResourceIssueState)(connectionStatus ? 0 : 1), request?.m_URL);
			OnResourceIssueEvent.AttemptInvoke(resourceIssueEvent);
		}

		/// <summary>
		/// Same mapping as OnDownloadIssue, with ResourceIssueType.NotFound.
		/// </summary>
		private void OnAssetNotFound(ResourceRequest request, bool connectionStatus)
		{
			var resourceIssueEvent = new ResourceIssueEvent(request?.m_URL, ResourceIssueType.NotFound, (ResourceIssueState)(connectionStatus ? 0 : 1), request?.m_URL);
			OnResourceIssueEvent.AttemptInvoke(resourceIssueEvent);
		}

		/// <summary>
		/// One built object in a type's pool, with its reference count. The count is seeded from
		/// the number of waiting futures, raised by each pool hit in Get and lowered by Release.
		/// LastAccessTimestamp is set on creation and refreshed on each lookup by key.
		/// </summary>
		private class ResourcePoolEntry
		{
			public RefCount<object> m_ResourceReference;

			public ResourceKey Key { get; private set; }
			public long LastAccessTimestamp { get; private set; }

			public ResourcePoolEntry(in ResourceKey key, object resource, uint initialRefCount = 0)
			{
				Key = key;
				m_ResourceReference = new RefCount<object>(resource);

				m_ResourceReference.AddRef(initialRefCount);
				UpdateLastAccessTimestamp();
			}

			public void UpdateLastAccessTimestamp()
			{
				LastAccessTimestamp = UnixTime.Now();
			}
		}

		/// <summary>
		/// Groups a handler, its in-flight requests and its pool of built objects. Requests are
		/// processed in list order, so earlier ones claim channels first. The pool is searched
		/// linearly by key.
		/// </summary>
		private class ResourceType
		{
			public ResourceHandler m_Handler;
			public List<ResourceRequest> m_RequestList;
			public List<ResourcePoolEntry> m_ResourcePool;

			public ResourceType(ResourceHandler lHandler)
			{
				m_Handler = lHandler;
				m_RequestList = new List<ResourceRequest>(16);
				m_ResourcePool = new List<ResourcePoolEntry>(32);
			}

			/// <summary>
			/// Returns the first entry with an equal key and refreshes its access time. When none
			/// matches it returns false and a null entry.
			/// </summary>
			public bool TryGetResourceFromPoolByKey(in ResourceKey key, out ResourcePoolEntry entry)
			{
				bool foundResource = false;
				entry = null;
				for (int i = 0; i < m_ResourcePool.Count; i++)
				{
					if (m_ResourcePool[i].Key == key)
					{
						entry = m_ResourcePool[i];
						entry.UpdateLastAccessTimestamp();
						foundResource = true;
						break;
					}
				}
				return foundResource;
			}

			/// <summary>
			/// Removes only the first matching entry and does not unload its object. Get uses it to
			/// drop entries whose value is null.
			/// </summary>
			public bool RemoveResourceFromPoolByKey(in ResourceKey key)
			{
				bool foundResource = false;
				for (int i = 0; i < m_ResourcePool.Count; i++)
				{
					if (m_ResourcePool[i].Key == key)
					{
						m_ResourcePool.RemoveAt(i);
						foundResource = true;
						break;
					}
				}
				return foundResource;
			}
		}

		/// <summary>
		/// Writes one "type : URL : state" line for each in-flight request of every type, as a
		/// single error-level log. Pooled objects and finished requests are not listed.
		/// </summary>
		[DebuggableMethod]
		public void DumpResourceLoadingState()
		{
			var stringBuilder = new StringBuilder();
			
			foreach (KeyValuePair<string, ResourceType> entry in m_ResouceTypeCollection)
			{
				foreach (ResourceRequest request in entry.Value.m_RequestList)
				{
					stringBuilder.Append(request.m_Type).Append(" : ").Append(request.m_URL).Append(" : ").Append(request.m_State).AppendLine();
				}
			}
			
			LogService.LogError(stringBuilder.ToString());
		}

		/// <summary>
		/// Refreshes the debug mirrors every 0.2 seconds of scaled time. Download figures come from
		/// the downloader registered as "https"; request count and hit rate come from m_Stats. An
		/// exception is logged and the loop carries on at the next tick.
		/// </summary>
		private IEnumerator UpdateDebugFieldsLoopCoroutine()
		{
			while (true)
			{
				yield return new WaitForSeconds(0.2f);

				try
				{
					float lCurrentDownloadMbps = 0;
					float lDownloadedMB = 0;
					int lDownloadCount = 0;

					if (Services.DownloadManager.GetDownloader("https", out IDownloader lDownloader))
					{
						var lDownloaderStatus = lDownloader.GetStatistics();

						// Because its upward counter, casting is fine
						lDownloadCount = (int) lDownloaderStatus.Attempt.GetValue();

						lCurrentDownloadMbps = lDownloaderStatus.DownloadMbps;
						lDownloadedMB = (float) DataUtils.GetSizeFromBytes(lDownloaderStatus.BytesDownloaded.GetValue(), DataUnit.MEGABYTE);
					}

					mDebugFieldDownloadCount = lDownloadCount;
					mDebugFieldDownloadMbps = lCurrentDownloadMbps;
					mDebugFieldDownloadedMB = lDownloadedMB;

					// Because its upward counter, casting is fine
					mDebugFieldRequestCount = (int) m_Stats.AttemptCount.GetValue();
					mDebugFieldCacheHitRate = m_Stats.CacheHitRate;

					// Cleared and refilled each tick, so the debug list mirrors the ledger's
					// current entries.
					mDebugFieldRequestList.Clear();
					mDebugFieldRequestList.AddRange(mRequestLedger.Entries);
				}
				catch (Exception e)
				{
					LogService.LogError(e);
				}
			}
		}
	}
}
