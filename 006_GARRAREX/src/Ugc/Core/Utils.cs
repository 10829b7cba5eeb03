using Cysharp.Text;
using Cysharp.Threading.Tasks;
using JsonFx.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Data;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.Data.Resources;

namespace Ugc.Core
{
    public static class Utils
    {
        public static byte[] PlaceholderImage { get; private set; }
        /// <summary>
        /// This stays null even after Init if decoding the placeholder fails, while
        /// PlaceholderImage still holds the raw bytes.
        /// </summary>
        public static Texture2D PlaceholderTexture { get; private set; }
        /// <summary>
        /// This holds the highlight texture re-encoded as PNG. It is null if the resource is not
        /// found, because of the null-conditional call.
        /// </summary>
        public static byte[] GreenHighlight { get; private set; }

        /// <summary>
        /// These options are shared by template fetches, template set fetches and zip archive
        /// fetches.
        /// </summary>
        private static readonly ResourceOptions _templateConfigOptions;

        /// <summary>
        /// URLs with this prefix name images held in memory. GetAvacraftUrl and GetAvacraftTexture
        /// answer them without a network fetch.
        /// </summary>
        public const string AvacraftUrlPrefix = "avacraft://";
        public const string PlaceholderImageUrl = AvacraftUrlPrefix + "placeholder";
        public const string HighlightUrl = AvacraftUrlPrefix + "green_highlight";

        static Utils()
        {
            _templateConfigOptions = ResourceOptions.Default();
            _templateConfigOptions.SetBehaviour(ResourceOptions.Behaviour.NONE);
            _templateConfigOptions.SetAllChannelMask();
        }

        public static void Init()
        {
            // One try block covers both images, so an exception while loading the placeholder also
            // skips the highlight.
            try
            {
                WebPImageSO imageSO = Resources.Load<WebPImageSO>("Avacraft/Images/avacraft_placeholder");
                var webPImage = new WebPImage(imageSO);
                if (webPImage.LoadLocal())
                {
                    PlaceholderTexture = webPImage.Texture;
                    PlaceholderTexture.name = "Avacraft_Placeholder";
                }
                PlaceholderImage = imageSO.Bytes;

                Texture2D highlightTexture = Resources.Load<Texture2D>("Avacraft/Images/green_highlight");
                GreenHighlight = highlightTexture?.EncodeToPNG();
            }
            catch (Exception ex)
            {
                LogService.LogError($"Ugc 'Utils' failed to initialise images with exception: {ex.Message}");
            }
        }


        /// <summary>
        /// The method is an extension on string. A null id gives false because null?.StartsWith
        /// yields null, which is not equal to true. The check is case-sensitive: "ugc_hat" gives
        /// true and "UGC_hat" gives false.
        /// </summary>
        public static bool IsUgcItem(this string itemId)
        {
            return itemId?.StartsWith("ugc_") == true;
        }

        public static string ItemConfigUrl(string itemId)
        {
            // The id is inserted without escaping: "ugc_hat" becomes
            // {UgcCdnURL}/item_configs/ugc_hat.json.
            return $"{Globals.UgcCdnURL}/item_configs/{itemId}.json";
        }

        public static string TemplateUrl(string templateId)
        {
            return $"{Globals.UgcCdnURL}/templates/{templateId}.json";
        }

        public static string TemplateSetUrl(string templateSetId)
        {
            return $"{Globals.UgcCdnURL}/template_sets/{templateSetId}.json";
        }

        public static string MaterialTextureUrl(string textureName)
        {
            return IsUrlString(textureName) ? textureName : $"{Globals.UgcCdnURL}/material_textures/{textureName}.png";
        }

        private static bool IsUrlString(string url)
        {
            // Only these four exact lowercase prefixes count as URLs.
            return url.StartsWith("https://") || url.StartsWith(AvacraftUrlPrefix) || url.StartsWith("http://") || url.StartsWith("cdn://");
        }

        public static string AoTextureUrl(string aoTextureName)
        {
            return $"{Globals.UgcCdnURL}/ao_textures/{aoTextureName}.webp";
        }

        public static string BlendMaskUrl(string blendMaskName)
        {
            return $"{Globals.UgcCdnURL}/blend_masks/{blendMaskName}.webp";
        }

        public static string ProjectionMaskUrl(string projectionMaskName)
        {
            return $"{Globals.UgcCdnURL}/projection_masks/{projectionMaskName}.webp";
        }

        public static string ItemThumbnailUrl(string itemId)
        {
            return $"{Globals.UgcCdnURL}/item_thumbnails/{itemId}.webp";
        }

        public static string BundleUrl(string bundleName)
        {
            return $"{Globals.UgcCdnURL}/bundles/{bundleName}.bundle";
        }

        public static string WebpFilename(string name)
        {
            // Any dot counts as an extension, so "hat" becomes "hat.webp" while "hat.v2" is left
            // unchanged.
            return name.Contains(".") ? name : name + ".webp";
        }

        public static string BundleFilename(string bundleName)
        {
            // The dot rule matches WebpFilename: "pack" becomes "pack.bundle" and "pack.zip" is
            // left unchanged.
            return bundleName.Contains(".") ? bundleName : bundleName + ".bundle";
        }

        public static async UniTask<Dictionary<string, object>> GetTemplateConfigJson(string templateId)
        {
            return await GetConfigJson(TemplateUrl(templateId), _templateConfigOptions);
        }

        public static async UniTask<Dictionary<string, object>> GetTemplateSetConfigJson(string templateSetId)
        {
            return await GetConfigJson(TemplateSetUrl(templateSetId), _templateConfigOptions);
        }

        /// <summary>
        /// UniTask.WaitUntil checks the future once per player-loop update until it finishes. The
        /// result is null both when the fetch fails and when GetJson cannot parse the bytes.
        /// </summary>
        public static async UniTask<Dictionary<string, object>> GetConfigJson(string url, ResourceOptions resourceOptions)
        {
            var future = ResourceManager.Get<byte[]>(url, resourceOptions);
            await UniTask.WaitUntil(() => future.IsDone);
            if (future.IsSuccess)
            {
                return GetJson(future.Get(),url);
            }
            else
            {
                LogService.LogError($"Failed to fetch config JSON from '{url}'");
            }
            return null;
        }

        public static Dictionary<string, object> GetJson(byte[] jsonBytes, string sourceUrl = "") 
        {
            try
            {
                // The bytes are decoded as UTF-8, and the top level of the JSON must be an object
                // to fit the dictionary type.
                return JsonReader.Deserialize<Dictionary<string, object>>(Encoding.UTF8.GetString(jsonBytes));
            }
            catch (Exception ex)
            {
                // The sourceUrl argument is used only in this log message and defaults to empty.
                LogService.LogError($"UGC Utils - Failed to parse json from '{sourceUrl}'. Exception: {ex.Message}");
            }
            return null;
        }

        public static async UniTask<ZipArchive> GetZipArchive(string url)
        {
            // Archives are fetched with the same options as template configs.
            var future = ResourceManager.Get<byte[]>(url, _templateConfigOptions);
            await UniTask.WaitUntil(() => future.IsDone);
            if (future.IsSuccess)
            {
                return ConvertZipArchive(future.Get(), url);
            }
            else
            {
                LogService.LogError($"UGC Utils - Failed to fetch zip archive from '{url}'");
            }
            return null;
        }

        public static ZipArchive ConvertZipArchive(byte[] bytes, string sourceUrl)
        {
            try
            {
                // In read mode, ZipArchive reads the archive's central directory when it is built,
                // so malformed bytes fail here and are caught. The caller owns the returned
                // archive and must dispose it.
                return new ZipArchive(new MemoryStream(bytes));
            }
            catch (Exception ex)
            {
                LogService.LogError($"UGC Utils - Failed to process zip archive from '{sourceUrl}'. Exception: {ex.Message}");
            }
            return null;
        }

        public static bool IsAvacraftUrl(string url)
        {
            return url.StartsWith(AvacraftUrlPrefix);
        }

        public static byte[] GetAvacraftUrl(string url)
        {
            // Only exact matches are recognised, so a different suffix after the prefix falls
            // through to the error.
            if (url == PlaceholderImageUrl) return PlaceholderImage;
            if (url == HighlightUrl) return GreenHighlight;
            LogService.LogError("Url is not a recognised 'avacraft://' Url for bytes: " + url);
            return null;
        }

        public static Texture2D GetAvacraftTexture(string url)
        {
            // Only the placeholder has a texture. The highlight URL, which works in
            // GetAvacraftUrl, logs an error here and returns null.
            if (url == PlaceholderImageUrl) return PlaceholderTexture;
            LogService.LogError("Url is not a recognised 'avacraft://' Url for texture: " + url);
            return null;
        }

        public static byte[] ExtractZipEntry(ZipArchiveEntry entry)
        {
            try
            {
                using (var ms = new MemoryStream())
                {
                    // The entry stream is closed before ToArray, while the MemoryStream still
                    // holds the copied bytes.
                    using (Stream entryStream = entry.Open())
                    {
                        entryStream.CopyTo(ms);
                    }
                    return ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                LogService.LogError($"Archive entry failed to extract with exception: {ex.Message}");
                return null;
            }
        }
    }
}
