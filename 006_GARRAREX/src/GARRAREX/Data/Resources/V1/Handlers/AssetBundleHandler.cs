/*
 * Opens Unity AssetBundles for resource requests. The constructor builds a private app-cache tier
 * and a 512 MB disk-cache tier, joins them into one cache and registers it under "asset_bundle",
 * and CheckCache looks up headers in that joined cache. BuildCoroutine opens the bundle from a
 * cached file found in one of the two tiers or, with caching disabled, from the downloaded bytes.
 * It reports progress into the request and ends it as COMPLETE, CANCELLED or FAILED. Complete,
 * Fail and Unload then pass the result to waiting futures or release it.
 */
using System;
using GARRAREX.Utils;
using System.Collections;
using System.IO;
using GARRAREX.Async;
using GARRAREX.Caching.V1;
using GARRAREX.Containers;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;
using static GARRAREX.Data.Resources.V1.ResourceRequest;
using Cysharp.Text;

namespace GARRAREX.Data.Resources.V1.Handlers
{
    internal sealed class AssetBundleHandler : ResourceHandler
    {
        /// <summary>
        /// Fixed five-byte prefix that ValidateFormat requires at the start of downloaded data.
        /// </summary>
        private static readonly byte[] ASSETBUNDLE_SIGNATURE = new byte[] { 85, 110, 105, 116, 121 };

        /// <summary>
        /// Joined view of the two tiers below; the base class sees it as the default cache.
        /// </summary>
        private readonly MultiTierCache m_DefaultCache;
        /// <summary>
        /// The tiers are also kept separately so BuildCoroutine can ask each one directly for its
        /// header and file path.
        /// </summary>
        private readonly APPCache       m_APPCache;
        private readonly HDDCache       m_HDDCache;
        public override Type SupportedType => typeof(AssetBundle);
        public override int ChannelCount => 4;

        protected override ICache DefaultCache => this.m_DefaultCache;
        public AssetBundleHandler()
        {
            this.m_APPCache = new APPCache("asset_bundle");
            this.m_HDDCache = new HDDCache("asset_bundle", new CacheOptions
            {
                m_CapcityInBytes = DataUtils.GetSizeInBytes(512, DataUnit.MB)
            });

            this.m_DefaultCache = new MultiTierCache(new MultiTierCache.Options { m_PromoteOnRead = false },
                new ICache[] { this.m_APPCache, this.m_HDDCache });
            // Registered by name so the shared cache registry can hand this same joined cache to
            // other code.
            Services.SharedCache.RegisterCache("asset_bundle", this.m_DefaultCache);
        }

        public override Future<Pair<ICache.StatusCode, ICache.EntryHeader>> CheckCache(ref ResourceRequest lResourceRequest)
        {
            // The future is stored on the request before it is returned, so later steps can read
            // the header result from the request itself.
            var lFuture = this.m_DefaultCache.ReadHeader(lResourceRequest.m_CacheKey, ICache.ReadOptions.Default());
            lResourceRequest.m_CacheCheckHandle = lFuture;
            return lFuture;
        }

        public override IEnumerator BuildCoroutine(ResourceRequest lResourceRequest)
        {
            // Used only in log lines; it is replaced by the cached file's name once a tier is
            // found.
            var bundleName = Path.GetFileNameWithoutExtension(lResourceRequest.m_URL);
            AssetBundleCreateRequest lBuildRequest = null;
            UnityWebRequest uwr = null;
            // With caching on, the bundle is opened from a cache file; with caching off, it is
            // opened from the bytes of the finished download.
            var LUseCache = Services.ResourceManager.CachingEnabled;

            if (LUseCache)
            {
                LogService.Log("[AssetBundleHandler] BuildCoroutine - Using Cache based approach");
                
                // Both header reads start at once, and the loop below waits one frame at a time
                // until both have finished, so the tier choice sees both results.
                var x = m_HDDCache.ReadHeader(lResourceRequest.m_CacheKey, ICache.ReadOptions.Default());
                var y = m_APPCache.ReadHeader(lResourceRequest.m_CacheKey, ICache.ReadOptions.Default());
           
                while (!(x.IsDone && y.IsDone))
                {
                    yield return null;
                }

                // The disk tier wins when both tiers hold the key, and the app tier is used only
                // when the disk misses. A miss in both ends the request as FAILED before any load
                // starts.
                string uriString;

                // HDD Try
                if (x.Get().Item1 == ICache.StatusCode.SUCCESS)
                {
                    uriString = m_HDDCache.FilePathURI(lResourceRequest.m_CacheKey);
                    bundleName = Path.GetFileNameWithoutExtension(uriString);
                    LogService.Log(ZString.Format("[AssetBundleHandler]  ( {0} ) BuildCoroutine - URI found in HDDCache", bundleName));
                } else if (y.Get().Item1 != ICache.StatusCode.SUCCESS)
                {
                    LogService.LogError(ZString.Format("[AssetBundleHandler] BuildCoroutine - Not in HDDCache or APPCache - {0}", lResourceRequest.m_CacheKey));
                    lResourceRequest.m_State = ResourceRequest.State.FAILED;
                    lResourceRequest.FailureReason = "Not in HDDCache or APPCache";
                    LogService.Log(ZString.Format("[AssetBundleHandler] ( {0} ) BuildCoroutine - ResourceRequest.State.FAILED", bundleName));
                    yield break;
                }
                else
                {
                    uriString = m_APPCache.FilePathURI(lResourceRequest.m_CacheKey);
                    bundleName = Path.GetFileNameWithoutExtension(uriString);
                    LogService.Log(ZString.Format("[AssetBundleHandler] ( {0} ) BuildCoroutine - URI found in APPCache", bundleName));
                }

                // The prefix is removed so the bare path can be rebuilt into a URI below; a path
                // that arrives without the prefix passes through unchanged.
                if (uriString.StartsWith("file://"))
                {
                    uriString = uriString.Substring("file://".Length);
                }

                if (LUseCache == false)
                {
                    LogService.Log("Data",
                        ZString.Format(
                            "[AssetBundleHandler] Memory based Resource Build -> Submitted \n\t{0}\n\tresource loading from cache via memory.\n\t{1}",
                            lResourceRequest.m_URL, uriString), Color.blue);
                    lBuildRequest = AssetBundle.LoadFromMemoryAsync(lResourceRequest.m_RawData);
                    uwr = null;
                    LogService.Log(ZString.Format("[AssetBundleHandler] ( {0} ) BuildCoroutine - Load from Memory RAW ", bundleName));
                }
                else
                {
                    // Load From FilePathURI
                    LogService.Log("Data", ZString.Format("[AssetBundleHandler] Resource Build -> Submitted \n\t{0}\n\tresource loading from cache direct from file.\n\t{1}", lResourceRequest.m_URL, uriString), Color.blue);
                    // new Uri(path).AbsoluteUri turns the local path back into an escaped file URI
                    // for the web request.
                    uriString = new System.Uri(uriString).AbsoluteUri;
                    uwr = UnityWebRequestAssetBundle.GetAssetBundle(uriString);
                    // The request is only started here; its completion is polled in the loop
                    // further down.
                    uwr.SendWebRequest();

                    LogService.Log(ZString.Format("[AssetBundleHandler] ( {0} ) BuildCoroutine - Load via UnityWebRequestAssetBundle.GetAssetBundle", bundleName));

                }

            }
            else
            {
                LogService.Log(ZString.Format("[AssetBundleHandler] ( {0} ) BuildCoroutine - Caching disabled approach ", bundleName));
                // Get() is called without waiting, so this relies on the download future already
                // holding its result.
                lBuildRequest = AssetBundle.LoadFromMemoryAsync(lResourceRequest.m_AsyncLoadHandle.Get().Data);
            }

            if (lBuildRequest != null)
            {
                // The build fills the upper half of the request's progress range: a load progress
                // of 0.4 is reported as 0.5 + 0.4 * 0.5 = 0.7.
                while (lBuildRequest.isDone == false)
                {
                    lResourceRequest.UpdateProgress(0.5f + lBuildRequest.progress * 0.5f);
                    yield return null;
                }
                LogService.Log(ZString.Format("[AssetBundleHandler] ( {0} ) lBuildRequest.isDone", bundleName));
            }

            if(uwr != null)
            {
                // Uses the same half-range mapping for the file load, polled once per frame until
                // the web request reports it is done.
                while (!uwr.isDone)
                {
                    if(uwr.isNetworkError || uwr.isHttpError)
                    {
                        LogService.Log(ZString.Format(
                            "[AssetBundleHandler] ( {0} ) isNetworkError: {1} isHttpError: {2}",
                            bundleName, uwr.downloadProgress, uwr.isNetworkError));
                    }

                    lResourceRequest.UpdateProgress(0.5f + uwr.downloadProgress * 0.5f);

                    LogService.Log(ZString.Format(
                        "[AssetBundleHandler]( {0} ) - uwr.downloadProgress: {1}",
                        bundleName, uwr.downloadProgress));
                    yield return null;
                }
                LogService.Log(ZString.Format(
                    "[AssetBundleHandler]( {0} ) - uwr.isDone",
                    bundleName));
            }
            // A request with no ordinary futures (only precache ones, or none) only needs the
            // bundle to have loaded. It is opened, unloaded at once with its assets, and the
            // request completes with a null resource. This check runs before the abort check, so
            // such a request completes even when it is marked for abort.
            if (lResourceRequest.IsPreCache())
            {
                LogService.Log(ZString.Format(
                    "[AssetBundleHandler] ( {0} ) - IsPreCache == true",
                    bundleName));

                AssetBundle _AssetBundle = null ;
                if(lBuildRequest != null)
                {
                    _AssetBundle = lBuildRequest.assetBundle;
                }
                else if(uwr != null)
                {
                    _AssetBundle = DownloadHandlerAssetBundle.GetContent(uwr);
                }
                if (_AssetBundle != null)
                {

                    LogService.Log(ZString.Format("[AssetBundleHandler] ( {0} ) - Unload( )", bundleName));
                    // Unload(true) also destroys any objects already loaded from the bundle.
                    _AssetBundle.Unload(true);
                }

                uwr?.Dispose();
                lResourceRequest.m_Resource = null;
                lResourceRequest.m_State = ResourceRequest.State.COMPLETE;
                LogService.Log(ZString.Format(
                    "[AssetBundleHandler] ( {0} ) - ResourceRequest.State.COMPLETE",
                    bundleName));

                yield break;
            }
            // An aborted request still has its bundle unloaded and its web request disposed, so
            // neither outlives the cancellation.
            if (lResourceRequest.IsMarkedForAbort())
            {

                LogService.Log(ZString.Format(
                    "[AssetBundleHandler] ( {0} ) - IsMarkedForAbort()",
                    bundleName));

                AssetBundle _AssetBundle = null ;
                if(lBuildRequest != null)
                {
                    _AssetBundle = lBuildRequest.assetBundle;
                }
                else if(uwr != null)
                {
                    _AssetBundle = DownloadHandlerAssetBundle.GetContent(uwr);
                }
                if (_AssetBundle != null)
                {
                    LogService.Log(ZString.Format("[AssetBundleHandler] ( {0} ) - Unload( )", bundleName));
                    _AssetBundle.Unload(true);
                }

                uwr?.Dispose();
                lResourceRequest.m_State = ResourceRequest.State.CANCELLED;
                LogService.Log(ZString.Format(
                    "[AssetBundleHandler] ( {0} ) - ResourceRequest.State.CANCELLED",
                    bundleName));

                yield break;
            }


            LogService.Log(ZString.Format(
                "[AssetBundleHandler] ( {0} ) - Dealing with Completed lBuildRequest: {1} uwr: {2}",
                bundleName, (lBuildRequest != null) ? "Set" : "null ", (uwr != null) ? "Set" : "null "));

            // Only one of the two loaders is set on any path, so at most one source yields the
            // bundle.
            AssetBundle lAssetBundle = null;

            if(lBuildRequest != null)
            {
                lAssetBundle = lBuildRequest.assetBundle;
                LogService.Log(ZString.Format("[AssetBundleHandler] ( {0} ) - lAssetBundle = lBuildRequest.assetBundle", bundleName));

                
            } else if(uwr != null)
            {
                lAssetBundle = DownloadHandlerAssetBundle.GetContent(uwr);
                LogService.Log(ZString.Format("[AssetBundleHandler] ( {0} ) -DownloadHandlerAssetBundle.GetContent( )", bundleName));
            }
            LogService.Log(ZString.Format("[AssetBundleHandler] ( {0} ) - lAssetBundle Initialised", bundleName));
            // The web request is disposed on every path that reaches here, whether or not a bundle
            // came out.
            uwr?.Dispose();

            // A load that finished without producing a bundle ends the request as FAILED, with a
            // reason the caller can read.
            if (lAssetBundle == null)
            {
                LogService.Log(ZString.Format("[AssetBundleHandler] ( {0} ) - lAssetBundle == null BUGGER!", bundleName));
                LogService.LogError(ZString.Format("[AssetBundleHandler] ERROR Asset Bundle was null\n\tCacheKey -> {0}\n\tURL-> {1}", lResourceRequest.m_CacheKey, lResourceRequest.m_URL));
                lResourceRequest.m_State = ResourceRequest.State.FAILED;
                lResourceRequest.FailureReason = "Asset Bundle was null";
                LogService.Log(ZString.Format("[AssetBundleHandler] ( {0} ) - ResourceRequest.State.FAILED!", bundleName));
                yield break;
            }

            if (uwr != null)
            {
                LogService.Log("[AssetBundleHandler] DownloadHandlerAssetBundle.GetContent( ) - Succeeded");
            }
                // The bundle is stored untyped on the request; Complete later casts it back to
                // AssetBundle for the waiting futures.
                lResourceRequest.m_Resource = lAssetBundle;
                lResourceRequest.m_State = ResourceRequest.State.COMPLETE;
                LogService.Log("Data", ZString.Format("[AssetBundleHandler]  Resource Build -> Success \n\t {0} \n\tresource assetbundle opened from UnityCache.", lResourceRequest.m_URL),Color.green);
                LogService.Log(ZString.Format("[AssetBundleHandler]  ( {0} ) - ResourceRequest.State.COMPLETE!!!!!", bundleName));
            
        }

#region Traditional Object Creation
        public override bool ValidateFormat(ResourceRequest lResourceRequest)
        {
            // Only the leading bytes of the finished download are compared with the signature; the
            // rest of the data is not examined here.
            return SequenceStartsWith(lResourceRequest.m_AsyncLoadHandle.Get().Data, ASSETBUNDLE_SIGNATURE);
        }

        public override void Complete(ref ResourceRequest lResourceRequest)
        {
            // For a precache request the resource is null, but its request list is then empty, and
            // precache futures get default(T) in any case.
            lResourceRequest.Complete<AssetBundle>((AssetBundle)lResourceRequest.m_Resource);
        }

        public override void Fail(ResourceRequest resourceRequest)
        {
            InternalFail<AssetBundle>(resourceRequest);
        }
        
         
        public override void Unload(object lObject)
        {
            // Anything that is not an AssetBundle, including null, is ignored.
            var asset = lObject as AssetBundle;
            if(asset != null)
            {
                asset.Unload(true);
            }
        }

#endregion

#region Utils or Whatever

        private static bool SequenceStartsWith(byte[] lData, byte[] lCompareData)
        {
            // Null data, or data shorter than the signature, fails at once, so the loop never
            // reads past the end of lData. For example, a three-byte payload checked against the
            // five-byte signature returns false.
            if (lData == null || lData.Length < lCompareData.Length)
            {
                return false;
            }

            var lFlag = true;
            for (int i = 0; i < lCompareData.Length; ++i)
            {
                // The first mismatching byte ends the scan.
                if (lData[i] != lCompareData[i])
                {
                    lFlag = false;
                    break;
                }
            }

            return lFlag;
        }

#endregion
    }
}
