/*
 * Loads one shop item's asset bundle from the CDN and turns its "mainAsset" into a live GameObject
 * that the tests can inspect. LoadAssetAsync starts a coroutine task and hands the caller its
 * future, and the coroutine settles that future through its context. A failed bundle request
 * rejects the future. Wall and floor items treat the asset as a mask texture: it is tinted with
 * the item's default color and placed on a fresh instance of the matching preview model. Any other
 * category is instantiated as a prefab and has its materials passed to the shader library.
 */
using Cysharp.Text;
using GARRAREX.Async;
using GARRAREX.Async.Tasks;
using GARRAREX.Data.Resources;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections;
using UnityEngine;

namespace GARRAREX.AssetValidator
{
    public class FurnitureLoader : IAssetLoader
    {
        /// <summary>
        /// The task starts at once, so the returned future is already running; callers yield on it
        /// and then check IsSuccess before calling Get.
        /// </summary>
        public Future<GameObject> LoadAssetAsync(ShopItem lShopItem)
        {
            var op = new UnityCoroutineTaskRetVal<GameObject, ShopItem>(LoadAssetCorountine, lShopItem);
            op.Begin();
            return op;
        }

        /// <summary>
        /// Every path through this coroutine ends in exactly one Resolve or one Reject on the
        /// context, and Resolve is always given a new scene instance.
        /// </summary>
        IEnumerator LoadAssetCorountine(UnityCoroutineTaskRetVal<GameObject, ShopItem>.Context lContext)
        {
            ShopItem lShopItem = lContext.Arg;
            // The bundle location is path, then name, then extension, joined with no separator;
            // for example "furniture/", "chair_01" and ".unity3d" give
            // "furniture/chair_01.unity3d", which is then passed through Globals.DataURL.
            string assetBundlePath = Globals.DataURL(ZString.Format("{0}{1}{2}", lShopItem.BundlePathAsString, lShopItem.BundleName, lShopItem.BundleExtensionAsString), true);
            // The request sets every channel bit, uses the item's FileVersion as the version and
            // reads in CDN mode.
            var lResourceRequest = Services.ResourceManager.Get<AssetBundle>(assetBundlePath, ResourceOptions.Default().SetAllChannelMask().SetVersion(lShopItem.FileVersion).SetReadMode(ResourceOptions.ReadMode.CDN));

            // The request is polled once per frame instead of being yielded directly.
            while (!lResourceRequest.IsDone)
            {
                yield return null;
            }
            if (lResourceRequest.IsFailure)
            {
                lContext.Reject(lResourceRequest.GetFailure());
                yield break;
            }

            AssetBundle lAssetBundle = lResourceRequest.Get();
            if (lAssetBundle == null)
            {
                lContext.Reject(lResourceRequest.GetFailure());
                yield break;
            }

            // Only the asset named "mainAsset" is read from the bundle, and yielding on the
            // request waits until it has loaded.
            var lAssetLoadRequest = lAssetBundle.LoadAssetAsync("mainAsset");
            yield return lAssetLoadRequest;

            // Only the lower-case and capitalised spellings are matched, so a category such as
            // "WALLS" goes to the default prefab path.
            switch (lShopItem.CategoryAsString)
            {
                case "walls":
                case "Walls":
                    {
                        // For walls, the bundle asset must be a Texture2D mask; anything else
                        // makes the cast null and rejects.
                        var lMaskTexture = lAssetLoadRequest.asset as Texture2D;
                        if (lMaskTexture == null)
                        {
                            lContext.Reject(new Exception("Failed to load asset from bundle"));
                            yield break;
                        }

                        // The new 256x256 RGB24 texture has mipmaps enabled and is filled by
                        // MultiplyMaskColor from the item's DefaultColor and the mask.
                        var wallTexture = new Texture2D(256, 256, TextureFormat.RGB24, true);
                        wallTexture.MultiplyMaskColor(lShopItem.DefaultColor, lMaskTexture);

                        var wallPreview = UnityEngine.Object.Instantiate(Services.Main.ItemViewer.WallPreviewModel);
                        // The new texture is added to the ObjectDestroy component, which is
                        // created on the preview's GameObject if it is not there yet.
                        wallPreview.gameObject.GetOrAddComponent<ObjectDestroy>().Add(wallTexture);
                        wallPreview.Texture = wallTexture;
                        lContext.Resolve(wallPreview.gameObject);
                        yield break;
                    }
                case "floors":
                case "Floors":
                    {
                        var lMaskTexture = lAssetLoadRequest.asset as Texture2D;
                        if (lMaskTexture == null)
                        {
                            lContext.Reject(new Exception("Failed to load asset from bundle"));
                            yield break;
                        }

                        var floorTexture = new Texture2D(256, 256, TextureFormat.RGB24, true);
                        floorTexture.MultiplyMaskColor(lShopItem.DefaultColor, lMaskTexture);

                        // Floors follow the same steps as walls but use FloorPreviewModel.
                        var floorPreview = UnityEngine.Object.Instantiate(Services.Main.ItemViewer.FloorPreviewModel);
                        floorPreview.gameObject.GetOrAddComponent<ObjectDestroy>().Add(floorTexture);
                        floorPreview.Texture = floorTexture;
                        lContext.Resolve(floorPreview.gameObject);
                        yield break;
                    }
                default:
                    {
                        var lAssetPrefab = lAssetLoadRequest.asset as GameObject;
                        if (lAssetPrefab == null)
                        {
                            lContext.Reject(new Exception("Failed to load asset from bundle"));
                            yield break;
                        }

                        // The caller receives this instance, not the prefab from the bundle.
                        var lInstantiatedAsset = UnityEngine.Object.Instantiate(lAssetPrefab);
                        PatchShaders(lInstantiatedAsset);
                        lContext.Resolve(lInstantiatedAsset);
                    }
                    break;
            }
        }

        /// <summary>
        /// Walks every Renderer in the hierarchy, inactive ones included, and passes each shared
        /// material slot by reference to ShaderLibrary.ReplaceShader.
        /// </summary>
        static void PatchShaders(GameObject lInstantiatedAsset)
        {
            Renderer[] lRenderers = lInstantiatedAsset.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < lRenderers.Length; ++i)
            {
                var lRenderer = lRenderers[i];

                Material[] lMaterials = lRenderer.sharedMaterials;
                for (int j = 0; j < lMaterials.Length; ++j)
                {
                    Services.ShaderLibrary.ReplaceShader(ref lMaterials[j]);
                }
            }
       }
    }
}
