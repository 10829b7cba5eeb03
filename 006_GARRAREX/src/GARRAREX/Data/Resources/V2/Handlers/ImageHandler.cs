/*
 * Turns a request's raw image bytes into a Texture2D, using the "generic_image" cache by default.
 * The format is detected from the bytes. WebP is decoded on the thread pool into a native Image
 * whose bytes are loaded into a pooled texture, while PNG and JPG are decoded by Unity from the
 * raw bytes, and any other format fails the request. Aborted and pre-cache requests stop before a
 * texture is made, and the decoded image is released. A configuration flag can tint a corner of
 * each texture by the cache tier it came from. Unload hands textures back to the pool instead of
 * destroying them.
 */
using System;
using System.Collections.Generic;

using Cysharp.Text;
using Cysharp.Threading.Tasks;

using GARRAREX.Async;
using GARRAREX.Async.Tasks;
using GARRAREX.Caching.V2;
using GARRAREX.Containers;
using GARRAREX.Graphics;
using GARRAREX.Graphics.WebP;
using GARRAREX.Graphics.Decoding;
using GARRAREX.Utils.Extensions;

using Unity.Collections;

using UnityEngine;
using UnityEngine.Networking;

namespace GARRAREX.Data.Resources.V2.Handlers
{
    internal sealed class ImageHandler : ResourceHandler
    {
        public override Type SupportedType => typeof(Texture2D);
        protected override ICache DefaultCache => m_DefaultImageCache;

        public override List<ResourcePoolEntry> ActiveResources { get; } = new List<ResourcePoolEntry>();

        private static readonly Color DEBUG_NETWORK_COLOR = Color.red;
        private static readonly Color DEBUG_APPCACHE_COLOR = Color.blue;
        private static readonly Color DEBUG_HDDCACHE_COLOR = Color.yellow;
        private static readonly Color DEBUG_RAMCACHE_COLOR = Color.green;

        private readonly MultiTierCache m_DefaultImageCache;
        private readonly Texture2DPool m_TexturePool;


        public ImageHandler()
        {
            m_DefaultImageCache = Services.SharedCache2.GetCache<MultiTierCache>("generic_image");
            m_TexturePool = new Texture2DPool();
        }

        public override async UniTask BuildResourceAsync(ResourceRequest lResourceRequest)
        {
            // Requests may carry generic options, so they are converted into ImageOptions when
            // they are not already of that type.
            ImageOptions lImageOptions = (lResourceRequest.m_Options as ImageOptions) ?? ImageOptions.Create(lResourceRequest.m_Options);
            byte[] lRawData = lResourceRequest.m_RawData;
            ImageFileFormat lFileFormat = ImageUtils.GetImageFileFormat(lRawData);
            bool lRawFormat = true;
            Image lImage = null;
            switch (lFileFormat)
            {
                case ImageFileFormat.WEBP:
                {
                    // The input is copied into a persistent native buffer because the decode runs
                    // across an await on another thread. It is disposed right after the decode.
                    NativeBuffer lInputData = new NativeBuffer(lRawData, Allocator.Persistent);
                    WebPDecodeTask lDecodeTask = new WebPDecodeTask(lInputData, new WebPDecodeTask.Options()
                    {
                        m_ReducedColorRange = lImageOptions.ColorRangeHint == ImageOptions.ColorRange.REDUCED,
                        m_ReducedScale = (int)lImageOptions.ScaleHint != 0,
                        m_FlipVertical = true,
                        m_UserGenerated = lImageOptions.UserGenerated,
                    }, lResourceRequest.m_URL);

                    await ITaskExtensions.ExecuteOnUniTaskThreadPoolAsync(lDecodeTask, true);
                    lInputData.Dispose();

                    // A failed WebP decode does not fail the request. The placeholder texture's
                    // raw bytes are copied into an Image of the same size and format, so the code
                    // below treats it like a decoded WebP.
                    if (!lDecodeTask.IsSuccess)
                    {
                        UnityEngine.ResourceRequest lPlaceholderRequest = UnityEngine.Resources.LoadAsync<Texture2D>("Placeholder/Oversized");
                        await UniTask.WaitUntil(() => lPlaceholderRequest.isDone);
                        Texture2D lPlaceholderTexture = lPlaceholderRequest.asset as Texture2D;
                        lImage = new Image("OversizePlaceholder", lPlaceholderTexture.width, lPlaceholderTexture.height, lPlaceholderTexture.format, false, Allocator.Persistent);
                        NativeArray<byte> lRawTextureData = lPlaceholderTexture.GetRawTextureData<byte>();
                        lImage.m_Data.CopyFrom(lRawTextureData.GetUnsafeIntPtr(), lRawTextureData.Length);
                        break;
                    }

                    lImage = lDecodeTask.Get();

                    break;
                }

                case ImageFileFormat.PNG:
                case ImageFileFormat.JPG:
                {
                    // lImage stays null here, and LoadImage decodes the raw bytes further down.
                    lRawFormat = false;
                    break;
                }

                default:
                {
                    // The request ends without a resource. FailureReason is what InternalFail
                    // later wraps into the failure message.
                    lResourceRequest.m_State = ResourceRequest.State.FAILED;
                    lResourceRequest.FailureReason = ZString.Concat("Unsupported image format: ", lFileFormat);
                    return;
                }
            }

            // This is checked after the decode because the request can be aborted while the await
            // is pending. The decoded image is disposed here since no texture will take its data.
            if (lResourceRequest.IsMarkedForAbort())
            {
                lImage?.Dispose();
                return;
            }

            // A pre-cache request only needs the bytes kept in the cache, so no texture is built
            // and no resource is set.
            if (lResourceRequest.IsPreCache())
            {
                lImage?.Dispose();
                lResourceRequest.m_Resource = null;
                return;
            }

            Texture2D lTexture2D;
            if (lRawFormat)
            {
                // The pooled texture must match the image's width, height, format and mip setting,
                // since the raw bytes are loaded into it directly.
                lTexture2D = m_TexturePool.Get(lImage.m_Width, lImage.m_Height, lImage.m_Format, lImageOptions?.GenerateMipmaps ?? false);
                lTexture2D.LoadRawTextureData(lImage.m_Data.GetPtr(), lImage.m_Data.GetCapcity());
            }
            else
            {
                // The 16x16 size is only a starting value, because LoadImage resizes the texture
                // to the decoded image's dimensions.
                lTexture2D = new Texture2D(16, 16);
                lTexture2D.LoadImage(lRawData);
            }

            Services.Configuration.GetValue<bool>("image.visual_cache_debugging", out bool lOverlayCacheSource);
            if (lOverlayCacheSource)
            {
                ApplyVisualCacheDebugging(lTexture2D, lResourceRequest.m_Source);
            }

            // The second argument makes the texture no longer readable, which frees its CPU-side
            // copy. For this reason the debug overlay has to be drawn before this call.
            lTexture2D.Apply(false, true);

            string lDebugString = "unknown";
            // The texture name comes from the last URL segment, so "a/b/c.png" gives "res_c.png",
            // and a URL without "/" gives "res_unknown".
            int lLastIndex = lResourceRequest.m_URL.LastIndexOf("/");
            if (lLastIndex > -1)
            {
                lDebugString = lResourceRequest.m_URL.Substring(lLastIndex + 1);
            }

            lTexture2D.name = "res_" + lDebugString;


            // The size warnings are logged only when cache debugging is turned on.
            if (lOverlayCacheSource)
            {
                if (lTexture2D.width == 0 || lTexture2D.height == 0)
                {
                    LogService.LogError("zero size texture in use : " + lTexture2D.name + " " + lResourceRequest.m_URL);
                }
                else if (!lTexture2D.IsPowerOfTwo())
                {
                    LogService.LogWarning("NP2 texture in use : " + lTexture2D.name + " [" + lTexture2D.width + "x" + lTexture2D.height + "] " + lResourceRequest.m_URL);
                }
            }

            lResourceRequest.m_Resource = lTexture2D;
            // The Image is no longer needed once its data is in the texture. It is null for PNG
            // and JPG.
            lImage?.Dispose();
        }

        public override void Fail(ResourceRequest resourceRequest)
        {
            InternalFail<Texture2D>(resourceRequest);
        }

        /// <summary>
        /// The texture goes back to the pool so that a later WebP build can reuse it through Get.
        /// </summary>
        public override void Unload(object lObject)
        {
            Texture2D lTex = (Texture2D)lObject;
            m_TexturePool.Release(lTex);
        }

        /// <summary>
        /// Paints a solid block in the texture's bottom-left corner whose colour shows the cache
        /// tier the data came from: network red, app cache blue, persistent yellow, RAM green, and
        /// white for any other source.
        /// </summary>
        private static void ApplyVisualCacheDebugging(Texture2D lTexture2D, ICache.Source lSource)
        {
            if (ImageUtils.IsEditableFormat(lTexture2D.format))
            {
                //Don't use editable format for textures when cache debugging is ON!
                return;
            }

            Color lCacheOriginColor = Color.white;
            switch (lSource)
            {
                case ICache.Source.NETWORK:
                {
                    lCacheOriginColor = DEBUG_NETWORK_COLOR;
                    break;
                }
                case ICache.Source.APP:
                {
                    lCacheOriginColor = DEBUG_APPCACHE_COLOR;
                    break;
                }
                case ICache.Source.PERSISTENT:
                {
                    lCacheOriginColor = DEBUG_HDDCACHE_COLOR;
                    break;
                }
                case ICache.Source.VOLATILE:
                {
                    lCacheOriginColor = DEBUG_RAMCACHE_COLOR;
                    break;
                }
            }

            // The block is at most 16x16 and is clamped to smaller textures, so an 8x40 texture
            // gets an 8x16 block.
            int lDebugWidth = Mathf.Min(16, lTexture2D.width);
            int lDebugHeight = Mathf.Min(16, lTexture2D.height);
            Color[] lDebugColor = new Color[lDebugWidth * lDebugHeight];
            for (int p = 0; p < lDebugColor.Length; ++p)
            {
                lDebugColor[p] = lCacheOriginColor;
            }

            lTexture2D.SetPixels(0, 0, lDebugWidth, lDebugHeight, lDebugColor);
        }
    }
}
