/*
 * Resolves sprite paths of the form "Atlas/…/SpriteName" to sprites by loading the atlas named by
 * the first segment from Resources under "SpriteAtlas/" and taking the last segment as the sprite
 * name. Before resolving, a path may be swapped for another through the serialized remap table,
 * whose hits and misses are cached on the instance behind the static service reference. Every
 * failure logs an error and either returns null or retries once with the shared "not found"
 * sprite. Once registered with the service locator, the instance also answers Unity's atlas
 * requests from the same Resources folder until it is destroyed.
 */
using System;
using System.Collections.Generic;

using Cysharp.Text;

using UnityEngine;
using UnityEngine.U2D;

namespace GARRAREX
{
    [ServiceImplementation]
    public sealed class SpriteAtlasService: MonoBehaviour, IOnServiceRegistered
    {
        private const string SPRITE_NOT_FOUND_FULL_PATH = "Common/SpriteNotFound";

        [SerializeField] private SpritePathRemap[] remaps;

        private static ServiceReference<SpriteAtlasService> spriteAtlasServiceRef;

        private readonly Dictionary<string, string> remapCache = new ();
        private readonly HashSet<string> noRemapAvailableCache = new ();

        /// <summary>
        /// Subscribing only after registration means atlas requests are answered only while this
        /// instance is known to the locator.
        /// </summary>
        void IOnServiceRegistered.OnRegisteredOnServiceLocator(ServiceLocator serviceLocator) =>
        SpriteAtlasManager.atlasRequested += OnAtlasRequested;

        private static void PreWarm()
        { }

        /// <summary>
        /// Unsubscribing keeps Unity from invoking a handler on a destroyed instance.
        /// </summary>
        private void OnDestroy() =>
        SpriteAtlasManager.atlasRequested -= OnAtlasRequested;

        private void OnAtlasRequested(string targetAtlasName, Action<SpriteAtlas> callback)
        {
            // Resources.Load gives null for an unknown atlas name, and that null is passed to the
            // callback unchanged.
            SpriteAtlas loadedAtlas = Resources.Load<SpriteAtlas>(GetSpriteAtlasResourcePathFromAtlasName(targetAtlasName));

            callback(loadedAtlas);
        }

        /// <summary>
        /// For example, "Chat" becomes "SpriteAtlas/Chat".
        /// </summary>
        private static string GetSpriteAtlasResourcePathFromAtlasName(string spriteAtlasName) => $"SpriteAtlas/{spriteAtlasName}";

        /// <param name="fullHomeSpritePath">
        /// Example full path: Chat/SomeSprite
        /// Specifically looks in resources for SpriteAtlas with the name indicated by the first folder in the path
        /// </param>
        public static Sprite GetSpriteByPath(string fullHomeSpritePath, bool returnMissingSpriteIfFail = true)
        {
            if (string.IsNullOrEmpty(fullHomeSpritePath))
            {
                LogService.LogError("SpriteAtlasService :: Sprite path null or empty");

                if (returnMissingSpriteIfFail)
                {
                    // The fallback call passes false, so a missing placeholder sprite yields null
                    // instead of another retry.
                    return GetSpriteByPath(SPRITE_NOT_FOUND_FULL_PATH, false);
                }

                return null;
            }

            // The remapped path goes through the whole lookup again, including any remap of its
            // own.
            if (TryGetPathRemap(fullHomeSpritePath, out string remappedPath))
            {
                return GetSpriteByPath(remappedPath, returnMissingSpriteIfFail);
            }
            
            string[] pathTokens = fullHomeSpritePath.Split('/');

            // A path without '/' such as "SomeSprite" names no atlas, so it fails here.
            if (pathTokens.Length == 1)
            {
                LogService.LogError(ZString.Format("SpriteAtlasService :: Failed to find sprite with path {0}", fullHomeSpritePath));
                
                if (returnMissingSpriteIfFail)
                {
                    return GetSpriteByPath(SPRITE_NOT_FOUND_FULL_PATH, false);
                }

                return null;
            }
            
            SpriteAtlas loadedAtlas = Resources.Load<SpriteAtlas>(GetSpriteAtlasResourcePathFromAtlasName(pathTokens[0]));
            if (loadedAtlas == null)
            {
                LogService.LogError(ZString.Format("SpriteAtlasService :: Failed to find atlas with name {0}", pathTokens[0]));
                
                if (returnMissingSpriteIfFail)
                {
                    return GetSpriteByPath(SPRITE_NOT_FOUND_FULL_PATH, false);
                }

                return null;
            }
            
            // Segments between the first and last are ignored: "Chat/Icons/Star" loads atlas
            // "Chat" and asks it for "Star".
            string actualSpriteName = pathTokens[pathTokens.Length - 1];

            Sprite result = loadedAtlas.GetSprite(actualSpriteName);

            if (result == null)
            {
                LogService.LogError("SpriteAtlasService :: Failed to find sprite " + actualSpriteName + " inside atlas " + pathTokens[0]);
                
                if (returnMissingSpriteIfFail)
                {
                    return GetSpriteByPath(SPRITE_NOT_FOUND_FULL_PATH, false);
                }

                return null;
            }

            return result;
        }
        
        private static bool TryGetPathRemap(string targetPath, out string remappedPath)
        {
            // With no service instance, no remap is applied and the path is used as given.
            if (!spriteAtlasServiceRef.Exists)
            {
                remappedPath = string.Empty;
                return false;
            }

            // The caches use the dictionary's default case-sensitive comparison, while matching
            // below ignores case, so each spelling of a path gets its own cache entry.
            if (spriteAtlasServiceRef.Reference.remapCache.TryGetValue(targetPath, out remappedPath))
            {
                return true;
            }

            // Paths already known to have no remap skip the linear scan below.
            if (spriteAtlasServiceRef.Reference.noRemapAvailableCache.Contains(targetPath))
            {
                return false;
            }

            for (int i = 0; i < spriteAtlasServiceRef.Reference.remaps.Length; ++i)
            {
                // The first matching entry wins, so later duplicates of an original path are never
                // used.
                if (string.Equals(spriteAtlasServiceRef.Reference.remaps[i].OriginalPath, targetPath, System.StringComparison.OrdinalIgnoreCase))
                {
                    remappedPath = spriteAtlasServiceRef.Reference.remaps[i].NewPath;
                    spriteAtlasServiceRef.Reference.remapCache.Add(targetPath, remappedPath);
                    return true;
                }
            }

            spriteAtlasServiceRef.Reference.noRemapAvailableCache.Add(targetPath);

            return false;
        }
        
        [System.Serializable]
        private struct SpritePathRemap
        {
            [SerializeField] private string originalPath;
            [SerializeField] private string newPath;

            public string OriginalPath => originalPath;
            public string NewPath => newPath;
        }
    }
}
