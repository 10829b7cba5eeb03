/*
 * Records which user-made outfit items belong to each avatar id and supplies their textures when
 * that avatar's textures are generated. PreloadItem fetches an item, adds its id to the avatar's
 * list and starts loading it. RenderItemTextures later walks that list, copies each item's texture
 * bytes into the V1 generator's cache, then fills the output texture item by item and material by
 * material. CacheBundles caches template bundles once the preload tasks finish, and only while the
 * V1 generator is active. ClearItems empties an avatar's list, while Remove deletes it.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using GARRAREX.Containers;
using static GARRAREX.Services;
using Brivator;
using Unity.Collections;
using UnityEngine;
using LogService = GARRAREX.LogService;
using ServiceImplementation = GARRAREX.ServiceImplementationAttribute;

namespace Ugc
{
    [ServiceImplementation]
    public class UgcAvatar
    {
        /// <summary>
        /// Maps an avatar id to the outfit item ids preloaded for it, in preload order, which is
        /// also the draw order in RenderItemTextures. The capacity is MaxAvakinOutfits avatars.
        /// </summary>
        private readonly LRUCache<string, List<string>> _avakinOutfitIds = new LRUCache<string, List<string>>(MaxAvakinOutfits);
        private const int MaxAvakinOutfits = 128;

        public void Destroy()
        {
            _avakinOutfitIds.Clear();
        }

        /// <summary>
        /// Returns false with a default task for ids that are not UGC items, so callers can skip
        /// them.
        /// </summary>
        public bool PreloadItem(string itemId, string avakinId, out UniTask<Core.UgcItem> preloadTask)
        {
            if (!Core.Utils.IsUgcItem(itemId))
            {
                preloadTask = default;
                return false;
            }

            // Preserve lets the same task be awaited more than once, as CacheBundles does when it
            // awaits all tasks and then reads each result.
            preloadTask = PreloadItemInternal(itemId, avakinId).Preserve();
            return true;
        }
        
        private async UniTask<Core.UgcItem> PreloadItemInternal(string itemId, string avakinId)
        {
            var item = await GARRAREX.Services.UgcItemController.GetItem(itemId);
            if (item != null)
            {
                // Only outfit items are recorded. Any other item logs this error and then, falling
                // through, the retrieval error too, and yields null.
                if (item is Core.UgcOutfitItem outfit)
                {
                    if (!_avakinOutfitIds.ContainsKey(avakinId))
                    {
                        _avakinOutfitIds[avakinId] = new List<string>();
                    }
                    _avakinOutfitIds[avakinId].Add(outfit.ID);
                    item.Load();
                    return item;
                }
                else
                {
                    LogService.LogError($"UGC Avatar found item '{itemId}' but it is not an outfit item.");
                }
            }

            LogService.LogError($"UGC Avatar - failed to retrieve item '{itemId}'");
            return null;
        }
        
        /// <summary>
        /// Waits for the item to load, copies its AO texture and each material's texture and blend
        /// mask into the V1 cache, then unloads the item. Byte arrays that come back null are
        /// skipped.
        /// </summary>
        private static async UniTask CacheItem(Core.UgcItem ugcItem)
        {
            if (ugcItem == null)
            {
                LogService.LogError("UGC Avatar attempted to cache a null item.");
                return;
            }
            await ugcItem.AwaitLoading();

            var aoBytes = await ugcItem.TemplateVariant.AoTexture.GetBytes();
            if (aoBytes != null) CacheTexture(ugcItem.TemplateVariant.AoTexture.Name, aoBytes);            

            foreach (var material in ugcItem.Materials)
            {
                var textureBytes = await material.Texture.GetBytes();
                if (textureBytes != null) CacheTexture(material.Texture.Name, textureBytes);

                var blendMaskBytes = await material.BlendMask.GetBytes();
                if (blendMaskBytes != null) CacheTexture(material.BlendMask.Name, blendMaskBytes);
            }

            ugcItem.Unload();
        }

        public static async UniTask CacheBundles(List<UniTask<Core.UgcItem>> ugcTasks)
        {
            //  Only V1 requires caching bundles
            if (AvakinApi.AvakinGenerator is not AvakinGenerator_V1 generator) return;
            
            // All preload tasks must finish first; the loop below then reads each preserved result
            // without waiting.
            await UniTask.WhenAll(ugcTasks);
            foreach (var ugcTask in ugcTasks)
            {
                var ugcItem = ugcTask.GetAwaiter().GetResult();
                // Failed preloads yield null and are skipped.
                if (ugcItem == null) continue;
                await ugcItem.AwaitBundleLoading();

                var bundleBytes = await ugcItem.TemplateVariant.Bundle.GetBytes();
                // Uses a persistent allocation, so the buffer outlives this method and stays in
                // the generator's cache.
                generator.ResourceCacheSet(ugcItem.TemplateVariant.Bundle.Name, new NativeBuffer(bundleBytes, Allocator.Persistent));
            }
        }
 
        private static void CacheTexture(string textureName, byte[] textureBytes)
        {
            // With any other generator the bytes are fetched but dropped.
            if (AvakinApi.AvakinGenerator is AvakinGenerator_V1 generator)
            {
                generator.UgcResourceCacheSet(textureName, new NativeBuffer(textureBytes, Allocator.Persistent));
            }
        }

        public async UniTask RenderItemTextures(AvakinUnityPlugin.TextureType textureType, IntPtr textureOutput, string avakinID)
        {
            // With no recorded items, for an unknown id or a cleared list, the output is filled
            // once with no item.
            if (!_avakinOutfitIds.ContainsKey(avakinID) || _avakinOutfitIds[avakinID].Count == 0)
            {
                AvakinUnityPlugin.AvakinGenerator_FillTexture(textureType, textureOutput, false);
                return;
            }
            
            // drawAllItems stays true until the first material is drawn and is false on every
            // later call, while firstMaterial is true only for each item's first material.
            // Example: item A with two materials and item B with one give the calls (first, all),
            // (not first, not all), (first, not all).
            var drawAllItems = true;
            foreach (var itemId in _avakinOutfitIds[avakinID])
            {
                var item = await GARRAREX.Services.UgcItemController.GetItem(itemId);
                // Every render fetches and caches each item again, because CacheItem unloads the
                // item after copying its bytes.
                await CacheItem(item);
                // A null item, or one without materials, still gets one fill call carrying the
                // current drawAllItems flag.
                if (item == null || item.Materials.Count == 0)
                {
                    AvakinUnityPlugin.AvakinGenerator_FillTexture(textureType, textureOutput, true, item, drawAllItems);
                }
                else
                {
                    var firstMaterial = true;
                    foreach (var material in item.Materials)
                    {
                        AvakinUnityPlugin.AvakinGenerator_FillTexture(textureType, textureOutput, firstMaterial, item, material, drawAllItems);
                        firstMaterial = false;
                        drawAllItems = false;
                    }
                }
            }
        }

        public void ClearItems(string avakinId)
        {
            // The entry keeps an empty list, so RenderItemTextures takes its no-items path until
            // new items are preloaded.
            if (avakinId != null && _avakinOutfitIds.TryGetValue(avakinId, out var itemIds))
            {
                itemIds.Clear();
            }
        }

        public void Remove(string avakinId)
        {
            _avakinOutfitIds.Delete(avakinId);
        }
    }
}
