/*
 * Turns downloaded bytes or a cached file into a Unity AssetBundle for the resource system.
 * ValidateFormat checks that the downloaded data begins with fixed signature bytes.
 * BuildResourceAsync then either opens the cache entry's file through UnityWebRequestAssetBundle
 * when caching is enabled, or loads m_RawData from memory when it is not. Once the load finishes,
 * the request decides the outcome. Pre-cache requests and requests marked for abort have the
 * bundle unloaded again; any other request gets the bundle in m_Resource and the state COMPLETE. A
 * missing cache entry or a null bundle sets FAILED with a FailureReason.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cysharp.Threading.Tasks;
using GARRAREX.Caching.V2;
using UnityEngine;
using UnityEngine.Networking;

using Uri = System.Uri;

namespace GARRAREX.Data.Resources.V2.Handlers
{
    /// <summary>
    /// Use the resource system to load asset bundles. Works with the channel and resource systems.
    /// 
    /// IMPORTANT NOTE
    /// 
    /// Only one copy of any given AssetBundle can exist at any one time. 
    /// Therefore be mindful to call request.dispose( ) when you are done as this rerelease the handle for anyone else to use. 
    /// Failure to do so may break the requests abilty to serve this resource when you or it next attempts to request it in future.
    /// </summary>
    sealed class AssetBundleHandler : ResourceHandler
    {
        // Magic 'Unity'. All asset bundles start with this - you'll see this equate true the vast (not all) assetbundles you load.
        // Might as well check it to be safe
        private static readonly byte[] ASSETBUNDLE_SIGNATURE = {85, 110, 105, 116, 121};
        
        /// <summary>
        /// Each handler instance keeps its own list; nothing in this class adds to or reads from
        /// it.
        /// </summary>
        public override List<ResourcePoolEntry> ActiveResources { get; } = new List<ResourcePoolEntry>();

        public AssetBundleHandler()
        {
            // Bundles use the shared cache named "asset_bundle", separate from the "main" cache
            // that the string handler uses.
            m_DefaultCache = Services.SharedCache2.GetCache<MultiTierCache>("asset_bundle");
        }

        /// <summary>
        /// Checks the bytes of the completed download, not m_RawData. A download shorter than the
        /// signature, or with null data, fails the check.
        /// </summary>
        public override bool ValidateFormat(ResourceRequest lResourceRequest)
        {
            return SequenceStartsWith(lResourceRequest.m_AsyncLoadHandle.Get().Data, ASSETBUNDLE_SIGNATURE);
        }

        /// <summary>
        /// The handler is selected for AssetBundle resources, and Fail uses the same type when
        /// rejecting futures.
        /// </summary>
        public override Type SupportedType => typeof(AssetBundle);
        
        private readonly MultiTierCache m_DefaultCache;
        /// <summary>
        /// Backs the DefaultCache override for the base class.
        /// </summary>
        protected override ICache DefaultCache => m_DefaultCache;

        /// <summary>
        /// Resolves the request by setting m_State, which is COMPLETE, CANCELLED or FAILED on every
        /// path. The bundle goes in m_Resource only on the normal success path.
        /// </summary>
        public override async UniTask BuildResourceAsync(ResourceRequest lResourceRequest)
        {
            AssetBundleCreateRequest lBuildRequest = null;
            UnityWebRequest uwr = null;
            var abDebugURL = Path.GetFileNameWithoutExtension(lResourceRequest.m_URL);

            // CachingEnabled is read again on the next line, and this value is used only inside
            // that branch.
            var lFlag = !Services.ResourceManager.CachingEnabled;

            if (Services.ResourceManager.CachingEnabled)
            {
                LogService.Log("[AssetBundleHandler] BuildCoroutine - Using Cache based approach");

                // Since there is currently nesting to try every time restart to find it. Lets assume we are using a multitier cache here.
                var lCache = GetCache(lResourceRequest.m_Options.Cache);

                // ONLY_RESOURCE is passed so that the read result supplies the cache entry's
                // FilePath used below.
                var lReadOptions = ICache.ReadOptions.Default().SetMode(ICache.ReadMode.ONLY_RESOURCE);
                var lReadData = lCache.Read(lResourceRequest.m_CacheKey, lReadOptions);
                // Any status other than Success ends the build here with FAILED, before any load
                // is started, so no handle needs disposing.
                if (lReadData.Status != ICache.StatusCode.Success)
                {
                    LogService.LogError($"[AssetBundleHandler] BuildCoroutine - Not in HDDCache or APPCache - {lResourceRequest.m_CacheKey}");
                    lResourceRequest.m_State = ResourceRequest.State.FAILED;
                    lResourceRequest.FailureReason = "Not in HDDCache or APPCache";
                    LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) BuildCoroutine - ResourceRequest.State.FAILED");
                    return;
                }
                else
                {
                    var lCacheURI = lReadData.FilePath;
                    abDebugURL = Path.GetFileNameWithoutExtension(lReadData.FilePath); 
                        LogService.Log($"[AssetBundleHandler]  ( {abDebugURL} ) BuildCoroutine - URI found in Cache");

                    if (lCacheURI.StartsWith("file://")) lCacheURI = lCacheURI.Substring("file://".Length);
					
                    if (lFlag)
                    {
                        LogService.Log("Data", $"[AssetBundleHandler] Memory based Resource Build -> Submitted \n\t{lResourceRequest.m_URL}\n\tresource loading from cache via memory.\n\t{lCacheURI}", Color.blue);
                        lBuildRequest = AssetBundle.LoadFromMemoryAsync(lResourceRequest.m_RawData);
                        uwr = null;
                        LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) BuildCoroutine - Load from Memory RAW ");
                    }
                    else
                    {
                        LogService.Log("Data", $"[AssetBundleHandler] Resource Build -> Submitted \n\t{lResourceRequest.m_URL}\n\tresource loading from cache direct from file.\n\t{lCacheURI}", Color.blue);
                        lCacheURI = new Uri(lCacheURI).AbsoluteUri;
                        // The request is started here without awaiting; completion is awaited
                        // after both branches, where the load kinds are handled together.
                        uwr = UnityWebRequestAssetBundle.GetAssetBundle(lCacheURI);
                        uwr.SendWebRequest();

                        LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) BuildCoroutine - Load via UnityWebRequestAssetBundle.GetAssetBundle");
                    }
                }
            }
            else
            {
                LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) BuildCoroutine - Caching disabled approach ");
                // With caching disabled, the bundle is built straight from the bytes already held
                // in the request.
                lBuildRequest = AssetBundle.LoadFromMemoryAsync(lResourceRequest.m_RawData);
            }

            // At most one of lBuildRequest and uwr is set at this point, so only one of the two
            // waits below actually suspends.
            if (lBuildRequest != null)
            {
                await UniTask.WaitUntil(() => lBuildRequest.isDone);
                LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) lBuildRequest.isDone");
            }

            if (uwr != null)
            {
                await UniTask.WaitUntil(() => uwr.isDone);
                
                // Errors are only logged; execution continues to fetch the bundle below.
                if (uwr.isNetworkError || uwr.isHttpError)
                {
                    LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) isNetworkError: {uwr.isNetworkError} isHttpError: {uwr.isHttpError}");
                }
                
                // Maps download progress into the upper half of the range. For example,
                // downloadProgress 0.4 gives 0.5 + 0.2 = 0.7, and 1.0 gives 1.0.
                lResourceRequest.UpdateProgress(0.5f + (uwr.downloadProgress * 0.5f));
                LogService.Log($"[AssetBundleHandler]( {abDebugURL} ) - uwr.downloadProgress: {uwr.downloadProgress}");
                LogService.Log($"[AssetBundleHandler]( {abDebugURL} ) - uwr.isDone");
            }

            

            // if we as the request know we want a pre-cahce we should do it and not proceed to set a resource
            if (lResourceRequest.IsPreCache())
            {
                // IsPreCache is true when the request has no direct requesters. The bundle is
                // still opened, then released with Unload(true), so no copy stays loaded.
                LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) - IsPreCache == true");
                
                AssetBundle lAssetBundle;
                if (lBuildRequest != null)
                    lAssetBundle = lBuildRequest.assetBundle;
                else if (uwr != null)
                    lAssetBundle = DownloadHandlerAssetBundle.GetContent(uwr);
                else
                    lAssetBundle = null;
                
                if (lAssetBundle != null)
                {
                    LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) - Unload( )");
                    lAssetBundle.Unload(true);
                }

                // Disposing the web request releases its download handler. m_Resource stays null,
                // so waiting pre-cache futures receive no object.
                lBuildRequest = null;
                uwr?.Dispose();
                uwr = null;
                lResourceRequest.m_Resource = null;
                lResourceRequest.m_State = ResourceRequest.State.COMPLETE;
                LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) - ResourceRequest.State.COMPLETE");
                return;
            }

            // ..also if the request is from previous load and has been marked - should be cleaned up and dispossed.
            if (lResourceRequest.IsMarkedForAbort())
            {
                // An aborted request releases the bundle the same way but ends CANCELLED rather
                // than COMPLETE.
                LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) - IsMarkedForAbort()");
                AssetBundle lAssetBundle;
                if (lBuildRequest != null)
                    lAssetBundle = lBuildRequest.assetBundle;
                else if (uwr != null)
                    lAssetBundle = DownloadHandlerAssetBundle.GetContent(uwr);
                else
                    lAssetBundle = null;
                
                if (lAssetBundle != null)
                {
                    LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) - Unload( )");
                    lAssetBundle.Unload(true);
                }

                lBuildRequest = null;
                uwr?.Dispose();
                uwr = null;
                lResourceRequest.m_State = ResourceRequest.State.CANCELLED;
                LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) - ResourceRequest.State.CANCELLED");
                return;
            }

            LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) - Dealing with Completed lBuildRequest: {(lBuildRequest != null ? "Set" : "null ")} uwr: {(uwr != null ? "Set" : "null ")}");
            // The bundle is taken from whichever loader was used.
            AssetBundle lAssetBundleAB = null;
            if (lBuildRequest != null)
            {
                lAssetBundleAB = lBuildRequest.assetBundle;
                LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) - lAssetBundle = lBuildRequest.assetBundle");
            }
            else if (uwr != null)
            {
                lAssetBundleAB = DownloadHandlerAssetBundle.GetContent(uwr);
                LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) -DownloadHandlerAssetBundle.GetContent( )");
            }
            
            LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) - lAssetBundle Initialised");

            // A null bundle ends in FAILED. The web request is disposed here because this path
            // returns before the common cleanup below.
            if (lAssetBundleAB == null)
            {
                LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) - lAssetBundle == null BUGGER!");
                LogService.LogError($"[AssetBundleHandler] ERROR Asset Bundle was null\n\tCacheKey -> {lResourceRequest.m_CacheKey}\n\tURL-> {lResourceRequest.m_URL}");
                lResourceRequest.m_State = ResourceRequest.State.FAILED;
                lResourceRequest.FailureReason = "Asset Bundle was null";
                LogService.Log($"[AssetBundleHandler] ( {abDebugURL} ) - ResourceRequest.State.FAILED!");
                uwr?.Dispose();
                return;
            }

            if (uwr != null)
            {
                LogService.Log("[AssetBundleHandler] DownloadHandlerAssetBundle.GetContent( ) - Succeeded");
            }

            // The web request is disposed only after the bundle has been taken from it, and the
            // bundle itself stays loaded for the requester.
            lBuildRequest = null;
            uwr?.Dispose();
            uwr = null;
            lResourceRequest.m_Resource = lAssetBundleAB;
            lResourceRequest.m_State = ResourceRequest.State.COMPLETE;
            LogService.Log("Data", $"[AssetBundleHandler]  Resource Build -> Success \n\t {lResourceRequest.m_URL} \n\tresource assetbundle opened from UnityCache.", Color.green);
            LogService.Log($"[AssetBundleHandler]  ( {abDebugURL} ) - ResourceRequest.State.COMPLETE!!!!!");
        }

        public override void Fail(ResourceRequest resourceRequest)
        {
            // The type argument matches SupportedType.
            InternalFail<AssetBundle>(resourceRequest);
        }

        public override void Unload(object lObject)
        {
            // The pattern match rejects non-bundles and real nulls. The separate != null uses
            // Unity's overloaded comparison, which also treats an already destroyed bundle as
            // null.
            if (lObject is AssetBundle ab && ab != null)
            {
                // Passing true also unloads the assets that were loaded from this bundle.
                ab.Unload(true);
            }
        }

        /// <summary>
        /// Returns true only when every byte of lCompareData matches the start of lData. For
        /// example, 3 bytes of data against a 5-byte signature stop at i = 3 and return false. An
        /// empty lCompareData returns true.
        /// </summary>
        private static bool SequenceStartsWith(byte[] lData, byte[] lCompareData)
        {
            var yes = true;
            for (var i = 0; i < lCompareData.Length; i++)
            {
                if (lData == null || i >= lData.Length || lData[i] != lCompareData[i])
                {
                    yes = false;
                    break;
                }
            }
            return yes;
        }
    }
}
