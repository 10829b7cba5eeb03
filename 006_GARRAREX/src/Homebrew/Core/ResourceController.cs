using System;
using System.Text;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
using Homebrew.ScriptableObjects;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;


namespace Homebrew.Core
{
    public static class ResourceController
    {
        private const string HomebrewSoPath = "UI/Overhaul/ScriptableObject/";
        /// <summary>
        /// Cached container asset; it stays null until a load succeeds, as do _webPImages and _svg.
        /// </summary>
        private static HomebrewFontSO _homebrewFont;
        /// <summary>
        /// Keyed by packing tag; ReleaseSprite only acts on tags present here.
        /// </summary>
        private static Dictionary<string, ObjectLock> _locks = new Dictionary<string, ObjectLock>();
        private static HomebrewWebPImageSO _webPImages;
        private static HomebrewSVGSO _svg;

        /// <summary>
        /// Shared by every FetchDefinition call; the field is readonly but its settings are changed
        /// in the static constructor.
        /// </summary>
        private static readonly ResourceOptions _resourceOptions = ResourceOptions.Default();
        /// <summary>
        /// Runs once before the class is first used, so every fetch sees behaviour NONE with all
        /// channels set.
        /// </summary>
        static ResourceController()
        {
            _resourceOptions.SetBehaviour(ResourceOptions.Behaviour.NONE);
            _resourceOptions.SetAllChannelMask();
        }

        public static void ReleaseSprite(string packingTag)
        {
            if (!String.IsNullOrEmpty(packingTag) && _locks.ContainsKey(packingTag))
            {
                _locks[packingTag].RemoveObject(packingTag);
            }
        }

        public static HomebrewFontSO FontSO()
        {
            // A failed load leaves the field null, so the next call tries the load again and logs
            // again.
            if (_homebrewFont == null)
            {
                string path = ZString.Concat(HomebrewSoPath, "FontSO");
                _homebrewFont = Resources.Load<HomebrewFontSO>(path);
                if (_homebrewFont == null)
                {
                    LogService.LogError($"Homebrew ResourceManager::FontSO - '{path}' not found");
                    return null;
                }
            }
            return _homebrewFont;
        }
        private static WebPImageSO GetWebPImageSO(string path)
        {
            if (_webPImages == null)
            {
                string assetPath = ZString.Concat(HomebrewSoPath, "WebPImageSO");
                _webPImages = Resources.Load<HomebrewWebPImageSO>(assetPath);
                if (_webPImages == null)
                {
                    LogService.LogError($"Homebrew ResourceManager::GetWebPImageSO - '{assetPath}' not found");
                    return null;
                }
            }
            return _webPImages.GetWebPImageSO(path);
        }
        private static SVGSO GetSVGSO(string path)
        {
            if (_svg == null)
            {
                string assetPath = ZString.Concat(HomebrewSoPath, "HomebrewSVGSO");
                _svg = Resources.Load<HomebrewSVGSO>(assetPath);
                if (_svg == null)
                {
                    LogService.LogError($"Homebrew ResourceManager::GetSVGSO - '{assetPath}' not found");
                    return null;
                }
            }
            return _svg.GetAsset(path);
        }
        public static SVGSO GetSVGSOFromPath(Uri uri)
        {
            return GetSVGSO(uri.OriginalHostAndAbsolutePath());
        }
        public static SVGSO GetSVGSOFromPath(string path)
        {
            try
            {
                // Uri construction throws on a malformed path; the catch turns that into a logged
                // null.
                Uri uri = new Uri(path.CheckAddProtocol("local://"));
                return GetSVGSOFromPath(uri);
            }
            catch (Exception exception)
            {
                LogService.LogError("Invalid path");
                return null;
            }
        }

        public static Sprite GetSpriteFromPath(this string spritePath, out string packingTag)
        {
            spritePath = spritePath.CheckAddProtocol("local://");
            try
            {
                Uri uri = new Uri(spritePath);
                return GetSpriteFromPath(uri, out packingTag);
            }
            catch (Exception exception)
            {
                LogService.LogError("Invalid path");
                packingTag = "Common";
                return GetNotFoundSprite();
            }
        }

        private static Sprite ResourceLoadSprite(string spritePath)
        {
            return SpriteAtlasService.GetSpriteByPath(spritePath, false);
        }

        public static Sprite GetSpriteFromPath(Uri uri, out string packingTag)
        {
            // The packing tag is the Uri host, the same key ReleaseSprite later looks up.
            packingTag = uri.OriginalHost();
            
            // With UIManager present the whole Uri goes to it; otherwise only host plus path is
            // handed to SpriteAtlasService.
            Sprite sprite = Services.Ref.UIManager.Exists 
                ? UIManager.GetSprite(uri) 
                : ResourceLoadSprite(uri.OriginalHostAndAbsolutePath());
            // A missing sprite is replaced by the not-found sprite from the same source.
            if (sprite == null)
            {
                sprite = GetNotFoundSprite();
            }
            return sprite;
        }

        /// <summary>
        /// Follows the same split as GetSpriteFromPath: the atlas path "Common/SpriteNotFound"
        /// without UIManager, and UIManager's own sprite with it.
        /// </summary>
        private static Sprite GetNotFoundSprite()
        {
            if (!Services.Ref.UIManager.Exists)
            {
                return ResourceLoadSprite("Common/SpriteNotFound");
            }
            
            return UIManager.NotFoundSprite;
        }
        public static WebPImageSO GetWebPImageSOFromPath(Uri uri)
        {
            return GetWebPImageSO(uri.OriginalHostAndAbsolutePath());
        }

        public static WebPImageSO GetWebPImageSOFromPath(string path)
        {
            try
            {
                Uri uri = new Uri(path.CheckAddProtocol("local://"));
                return GetWebPImageSOFromPath(uri);
            }
            catch (Exception exception)
            {
                LogService.LogError("Invalid path");
                return null;
            }
        }
        
        /// <summary>
        /// Returns (text, null) on success and (null, message) otherwise, so callers check which
        /// item is null.
        /// </summary>
        public static async UniTask<(string definition, string resourceException)> FetchDefinition(
            string definitionUrl)
        {
            // The URL is resolved through Globals.EvaluateCDNUrl for the request; the original
            // stays for the log.
            string url = Globals.EvaluateCDNUrl(definitionUrl);
            IResourceManager resourceManager = ResourceManager;
            Future<byte[]> resourceRequest = resourceManager.Get<byte[]>(url, _resourceOptions);
            
            // Polls the future until it is done, yielding between checks.
            await UniTask.WaitUntil(() => resourceRequest.IsDone);
            
            // Bytes are decoded as UTF-8. A success with no value falls through to the error
            // branch and is reported as cancelled, because IsFailure is false.
            if (resourceRequest.IsSuccess && resourceRequest.TryGet(out byte[] results))
            {
                return (Encoding.UTF8.GetString(results), null);
            }
            string resourceException = resourceRequest.IsFailure
                ? "Fetch definition failed with status 'failure' and exception: " + resourceRequest.GetFailure().Message
                : "Fetch definition failed with status 'cancelled'";
            LogService.LogError($"Homebrew failed to fetch definition from URL '{definitionUrl}' with error '{resourceException}'");
            return (null, resourceException);
        }
    } 
}
