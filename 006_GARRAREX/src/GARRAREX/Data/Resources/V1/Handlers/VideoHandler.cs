/*
 * Resource handler for videos whose build step reads no video bytes. It finds the cached file on
 * disk and hands back a VideoClipHolder that points at a copy with an .mp4 extension. Its own app
 * and disk caches form the default cache, which is registered in the shared cache as 'videos'.
 * When caching is disabled, the holder is returned without a URL.
 */
using System;
using System.Collections;
using System.IO;
using GARRAREX.Async;
using GARRAREX.Caching.V1;
using GARRAREX.Containers;
using UnityEngine;
using Object = UnityEngine.Object;
using StringExtension = GARRAREX.Utils.Extensions.StringExtension;
using Cysharp.Text;

namespace GARRAREX.Data.Resources.V1.Handlers
{
    internal sealed class VideoHandler : ResourceHandler
    {
        public override Type SupportedType => typeof(VideoClipHolder);
        public override int ChannelCount => 4;

        protected override ICache DefaultCache => m_DefaultCache;

        private readonly MultiTierCache m_DefaultCache;

        private readonly APPCache m_APPCache;
        private readonly HDDCache m_HDDCache;

        public VideoHandler()
        {
            m_APPCache = new APPCache("videos");
            m_HDDCache = new HDDCache("videos");

            m_DefaultCache = new MultiTierCache(
                new MultiTierCache.Options() { m_PromoteOnRead = false },
                m_APPCache,
                m_HDDCache
            );

            // Only the combined cache is registered, under the same name its tiers use.
            Services.SharedCache.RegisterCache("videos", m_DefaultCache);
        }

        public override Future<Pair<ICache.StatusCode, ICache.EntryHeader>> CheckCache(ref ResourceRequest lResourceRequest)
        {
            // Checks the default cache directly, so a custom cache name in the options is ignored,
            // unlike in the base CheckCache.
            Future<Pair<ICache.StatusCode, ICache.EntryHeader>> lFuture = m_DefaultCache.
                ReadHeader(lResourceRequest.m_CacheKey, ICache.ReadOptions.Default());

            lResourceRequest.m_CacheCheckHandle = lFuture;
            return lFuture;
        }

        public override void Complete(ref ResourceRequest lResourceRequest)
        {
            lResourceRequest.Complete<VideoClipHolder>((VideoClipHolder)lResourceRequest.m_Resource);
        }

        public override void Fail(ResourceRequest resourceRequest)
        {
            InternalFail<VideoClipHolder>(resourceRequest);
        }

        public override IEnumerator BuildCoroutine(ResourceRequest lResourceRequest)
        {
            VideoClipHolder lClipToLoad = new VideoClipHolder();

            if (Services.ResourceManager.CachingEnabled)
            {
                // Both tier headers are requested at once and polled each frame until both finish.
                Future<Pair<ICache.StatusCode, ICache.EntryHeader>> lHDDCacheEntry = m_HDDCache.ReadHeader(lResourceRequest.m_CacheKey, ICache.ReadOptions.Default());
                Future<Pair<ICache.StatusCode, ICache.EntryHeader>> lAPPCacheEntry = m_APPCache.ReadHeader(lResourceRequest.m_CacheKey, ICache.ReadOptions.Default());

                while (!lHDDCacheEntry.IsDone || !lAPPCacheEntry.IsDone)
                    yield return null;

                string lPath;

                // The disk cache wins when both tiers hold the entry; if neither does, the request
                // fails.
                if (lHDDCacheEntry.Get().Item1 == ICache.StatusCode.NO_ERROR)
                {
                    lPath = m_HDDCache.FilePathURI(lResourceRequest.m_CacheKey);
                }
                else if (lAPPCacheEntry.Get().Item1 == ICache.StatusCode.NO_ERROR)
                {
                    lPath = m_APPCache.FilePathURI(lResourceRequest.m_CacheKey);
                }
                else
                {
                    LogService.LogError(ZString.Format("VideoClipHandler::BuildCoroutine - Not in HDDCache or APPCache - {0}", lResourceRequest.m_CacheKey));
                    lResourceRequest.m_State = ResourceRequest.State.FAILED;
                    lResourceRequest.FailureReason = "Not in HDDCache or APPCache";
                    yield break;
                }

                if (lPath.StartsWith("file://"))
                {
                    lPath = lPath.Substring("file://".Length);
                }

                //AVPro requires a file extension to open a video, we don't store the extension in the cache so we'll just write add it in here.
                string lPathWithExtension = lPath + ".mp4";
                // The copy is made only when it does not exist yet, and later builds reuse it.
                if (!File.Exists(lPathWithExtension))
                {
                    File.Copy(lPath, lPathWithExtension);
                }
                lClipToLoad.URL = lPathWithExtension;

                lHDDCacheEntry = null;
                lAPPCacheEntry = null;
            }

            // Pre-cache is checked before abort, so a pre-cache request completes even when marked
            // for abort, while other aborted requests become CANCELLED.
            if (lResourceRequest.IsPreCache())
            {
                lResourceRequest.m_Resource = null;
                lResourceRequest.m_State = ResourceRequest.State.COMPLETE;
            }
            else if (lResourceRequest.IsMarkedForAbort())
            {
                lResourceRequest.m_State = ResourceRequest.State.CANCELLED;
            }
            else
            {
                // With caching disabled, the URL on this holder was never assigned.
                lResourceRequest.m_Resource = lClipToLoad;
                lResourceRequest.m_State = ResourceRequest.State.COMPLETE;

                LogService.Log("Data", ZString.Format("Resource Build -> Success \n\t {0} \n\tresource video clip opened from UnityCache.", lResourceRequest.m_URL), Color.green);
            }
        }
    }
}
