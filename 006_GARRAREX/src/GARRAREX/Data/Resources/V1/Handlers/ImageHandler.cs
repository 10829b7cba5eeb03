/*
 * Resource handler that turns downloaded image bytes into a Texture2D. PNG and JPEG bytes are
 * loaded by Unity's ImageConversion; WebP is decoded on a thread pool task and its pixels are
 * copied into a pooled texture; any other format fails the request. Requests marked for abort or
 * pre-cache get no texture. Finished textures are named after the last URL segment, can be tinted
 * by cache source for debugging, and are handed back to the pool on unload.
 */
using System;
using System.Collections;
using System.IO;
using GARRAREX.Async.Tasks;
using GARRAREX.Caching.V1;
using GARRAREX.Containers;
using GARRAREX.Graphics;
using GARRAREX.Graphics.WebP;
using GARRAREX.Graphics.Decoding;
using GARRAREX.Utils.Extensions;
using Unity.Collections;
using UnityEngine;
using Object = UnityEngine.Object;
using StringExtension = GARRAREX.Utils.Extensions.StringExtension;
using GARRAREX.Utils;

namespace GARRAREX.Data.Resources.V1.Handlers
{
    public class ImageDebug
    {
        /// <summary>
        /// Halves x while it is even and above 1; only a power of two ends at 1. Example: 48 → 24 →
        /// 12 → 6 → 3 logs a warning and returns false, while 64 ends at 1. Zero never enters the
        /// loop and stays 0, so it is reported as not a power of two.
        /// </summary>
        public static bool IsPowerOfTwo(int x, Texture img, string url = "")
        {
            while (x % 2 == 0 && x > 1)
                x /= 2;

            if ( x != 1 )
            {
                LogService.LogWarning("NP2 texture in use : " + img.name + " [" + img.width + "x" + img.height + "] " + url);
                return false;
            }
            return true;
        }
    }

    internal sealed class ImageHandler : ResourceHandler
    {
        public override Type SupportedType => typeof(Texture2D);
        public override int ChannelCount => 8;

        protected override ICache DefaultCache => m_DefaultImageCache;

        /// <summary>
        /// Tints that mark where a texture came from when visual cache debugging is on.
        /// </summary>
        private static readonly Color DEBUG_NETWORK_COLOR = Color.red;
        private static readonly Color DEBUG_APPCACHE_COLOR = Color.blue;
        private static readonly Color DEBUG_HDDCACHE_COLOR = Color.yellow;
        private static readonly Color DEBUG_RAMCACHE_COLOR = Color.green;

        private readonly MultiTierCache m_DefaultImageCache;
        private readonly GARRAREX.Graphics.Texture2DPool m_TexturePool;

        public ImageHandler()
        {
            m_TexturePool = new Texture2DPool();

            // Persistent pair: an app cache, then a disk cache capped at 256 megabytes, with no
            // promotion between them.
            APPCache lEditableCache = new APPCache("generic_image");
            HDDCache lOptimisedCache = new HDDCache("generic_image",
                new CacheOptions() { m_CapcityInBytes = DataUtils.GetSizeInBytes(256, DataUnit.MEGABYTE) });

            MultiTierCache lPersistantCache = new MultiTierCache(new MultiTierCache.Options() { m_PromoteOnRead = false },
                lEditableCache, lOptimisedCache);

            // RAM tier of 512 × 1024 = 524288 bytes.
            var lRamCache = new RAMCache(new CacheOptions() { m_CapcityInBytes = 512L * 1024L });

            var lCacheOptions = new MultiTierCache.Options() { m_PromoteOnRead = true };
            // The outer cache puts the persistent pair first and the RAM tier second, with
            // promotion on read enabled.
            m_DefaultImageCache = new MultiTierCache(lCacheOptions, lPersistantCache, lRamCache);

            // Registering the tiers by name lets GetCache find them through a custom cache name in
            // resource options.
            Services.SharedCache.RegisterCache("generic_image_appcache", lEditableCache);
            Services.SharedCache.RegisterCache("generic_image_hddcache", lOptimisedCache);
            Services.SharedCache.RegisterCache("generic_image_ramcache", lRamCache);
        }

        public override IEnumerator BuildCoroutine(ResourceRequest lResourceRequest)
        {
            ImageOptions lImageOptions = lResourceRequest.m_Options as ImageOptions ?? ImageOptions.Create(lResourceRequest.m_Options);
            byte[] lRawData = lResourceRequest.m_RawData;

            ImageFileFormat lImageFileFormat = ImageUtils.GetImageFileFormat(lRawData);

            // lRawFormat stays true only for WebP, whose decoded pixels are uploaded directly; PNG
            // and JPEG keep their encoded bytes for ImageConversion.
            bool lRawFormat = true;
            Image lDecodedImage = null;

            switch (lImageFileFormat)
            {
                case ImageFileFormat.PNG:
                case ImageFileFormat.JPEG:
                {
                    lRawFormat = false;
                }
                    break;
                case ImageFileFormat.WEBP:
                {
                    // The input buffer uses a persistent allocator because it must outlive the
                    // frames spent waiting on the decode task; it is disposed once the task
                    // finishes.
                    NativeBuffer lInputData = new NativeBuffer(lRawData, Allocator.Persistent);
                    var lDecodeTask = new WebPDecodeTask(lInputData, new WebPDecodeTask.Options()
                    {
                        m_ReducedColorRange = lImageOptions.ColorRangeHint == ImageOptions.ColorRange.REDUCED,
                        m_ReducedScale = (lImageOptions.ScaleHint != ImageOptions.Scale.FULL),
                        m_FlipVertical = true,
                        m_UserGenerated = lImageOptions.UserGenerated
                    }, lResourceRequest.m_URL);

                    lDecodeTask.ExecuteOnUniTaskThreadPool(false);

                    // Polls once per frame until the decode task is done.
                    while (!lDecodeTask.IsDone)
                        yield return null;

                    lInputData.Dispose();

                    //We know the size of input, we need to know the expanded size, if it's over 4k - bail and show a placeholder
                    if (lDecodeTask.IsSuccess)
                    {
                        lDecodedImage = lDecodeTask.Get();
                    }
                    else
                    {
                        // On a failed decode, the bundled oversized placeholder is loaded
                        // asynchronously and its raw bytes are copied into a new persistent Image,
                        // so the rest of the path treats it like a decoded WebP.
                        UnityEngine.ResourceRequest res = UnityEngine.Resources.LoadAsync<Texture2D>("Placeholder/Oversized");
                        yield return res;

                        Texture2D tex = res.asset as Texture2D;
                        lDecodedImage = new Image("OversizePlaceholder", tex.width, tex.height, tex.format, false, Allocator.Persistent);
                        var nativeArray = tex.GetRawTextureData<byte>();
                        lDecodedImage.m_Data.CopyFrom(nativeArray.GetUnsafeIntPtr(), nativeArray.Length);
                    }
                }
                    break;

                default:
                    // Unsupported formats end the build here, before any buffer or texture has
                    // been allocated.
                    lResourceRequest.m_State = ResourceRequest.State.FAILED;
                    lResourceRequest.FailureReason = "Unsupported image format: " + lImageFileFormat;
                    yield break;
            }

            //Drop out early before we use valuable resources
            if (!lResourceRequest.IsMarkedForAbort())
            {
                // Pre-cache requests leave the resource null, and no texture is created.
                if (lResourceRequest.IsPreCache())
                {
                    lResourceRequest.m_Resource = null;
                }
                else
                {
                    Texture2D lTexture2D;

                    if (lRawFormat)
                    {
                        // The pooled texture is sized to the decoded image, and mipmaps are
                        // generated only when the options ask for them.
                        lTexture2D = m_TexturePool.Get(lDecodedImage.m_Width, lDecodedImage.m_Height, lDecodedImage.m_Format,
                            lImageOptions?.GenerateMipmaps ?? false);
                        lTexture2D.LoadRawTextureData(lDecodedImage.m_Data.GetPtr(), lDecodedImage.m_Data.GetCapcity());
                    }
                    else
                    {
                        // Create a temporary texture to load the PNG data to. This will be replaced by the decoded PNG at load time.
                        lTexture2D = new Texture2D(16, 16);
                        // LoadImage resizes the texture to the encoded image's real dimensions.
                        ImageConversion.LoadImage(lTexture2D, lRawData);
                    }

                    bool lVisualDebugging = false;
                    Services.Configuration.GetValue("image.visual_cache_debugging", out lVisualDebugging);
                    if (lVisualDebugging)
                    {
                        ApplyVisualCacheDebugging(lTexture2D, lResourceRequest.m_Source);
                    }
                    // Apply uploads the pixels without recalculating mipmaps and makes the texture
                    // non-readable, which frees its CPU copy, so the debug tint must be written
                    // before this call.
                    lTexture2D.Apply(false, true);

                    string url = "unknown";
                    // The name uses the text after the last slash: 'a/b/cat.png' gives
                    // 'res_cat.png', and a URL with no slash gives 'res_unknown'.
                    int slash = lResourceRequest.m_URL.LastIndexOf("/");
                    if (slash > -1)
                        url = lResourceRequest.m_URL.Substring(slash + 1);
                    lTexture2D.name = "res_" + url;

                    // A zero dimension logs an error; otherwise width is checked, and height only
                    // if width passed, so at most one power-of-two warning is logged.
                    if (lVisualDebugging)
                    {
                        if (lTexture2D.width == 0 || lTexture2D.height == 0)
                            LogService.LogError("zero size texture in use : " + lTexture2D.name + " " + lResourceRequest.m_URL);
                        else if (ImageDebug.IsPowerOfTwo(lTexture2D.width, lTexture2D, lResourceRequest.m_URL))
                            ImageDebug.IsPowerOfTwo(lTexture2D.height, lTexture2D, lResourceRequest.m_URL);
                    }

                    lResourceRequest.m_Resource = lTexture2D;
                }
            }

            // The decoded image is disposed on every path that reaches this line, including abort
            // and pre-cache; LoadRawTextureData has already copied its pixels.
            lDecodedImage?.Dispose();
        }

        public override void Complete(ref ResourceRequest lResourceRequest)
        {
            lResourceRequest.Complete<Texture2D>((Texture2D)lResourceRequest.m_Resource);
        }

        public override void Fail(ResourceRequest resourceRequest)
        {
            InternalFail<Texture2D>(resourceRequest);
        }

        public override void Unload(object lObject)
        {
            Texture2D texture = (Texture2D)lObject;
            m_TexturePool.Release(texture);
        }

        public override void OnLowMemory()
        {
        }

        /// <summary>
        /// Fills the bottom-left corner, at most 16×16 pixels, with the color for the source: red
        /// for CDN, blue for app cache, yellow for disk cache, green for RAM, and white otherwise.
        /// </summary>
        private static void ApplyVisualCacheDebugging(Texture2D lTexture2D, ResourceRequest.Source lSource)
        {
            //We cannot edit a compressed texture
            if (ImageUtils.IsEditableFormat(lTexture2D.format))
            {
                Color lColor = Color.white;
                switch (lSource)
                {
                    case ResourceRequest.Source.CDN: lColor = DEBUG_NETWORK_COLOR; break;
                    case ResourceRequest.Source.APP_CACHE: lColor = DEBUG_APPCACHE_COLOR; break;
                    case ResourceRequest.Source.HDD_CACHE: lColor = DEBUG_HDDCACHE_COLOR; break;
                    case ResourceRequest.Source.RAM_CACHE: lColor = DEBUG_RAMCACHE_COLOR; break;
                }

                // A 10×40 texture gets a 10×16 patch.
                int lWidth = Mathf.Min(16, lTexture2D.width);
                int lHeight = Mathf.Min(16, lTexture2D.height);

                Color[] lColors = new Color[lWidth * lHeight];
                for (int i = 0; i < lColors.Length; i++)
                {
                    lColors[i] = lColor;
                }

                lTexture2D.SetPixels(0, 0, lWidth, lHeight, lColors);
            }
        }
    }
}
