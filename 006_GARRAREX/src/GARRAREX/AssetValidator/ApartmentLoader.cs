/*
 * Loads an apartment scene for a shop item inside a coroutine task. It starts the apartment
 * service's scene load, waits until the load callback fires, and requests a pathfinding scan. It
 * then resolves the task's future with the scene root, so the scan is requested before any caller
 * receives the root.
 */
using System.Collections;
using GARRAREX.Async;
using GARRAREX.Async.Tasks;
using Brivator.AreaSettings;
using UnityEngine;
using UnityEngine.Rendering;

namespace GARRAREX.AssetValidator
{
    public class ApartmentLoader : IAssetLoader
    {
        public Future<GameObject> LoadAssetAsync(ShopItem lDataItem)
        {
            var task = new UnityCoroutineTaskRetVal<GameObject, ShopItem>(LoadAssetCorountine, lDataItem);
            task.Begin();
            return task;
        }


        private IEnumerator LoadAssetCorountine(UnityCoroutineTaskRetVal<GameObject, ShopItem>.Context lContext)
        {
            ShopItem shopItem = lContext.Arg;

            bool lIsLoadingScene = true;
            AreaAssetDef areaAssetDef = AreaAssetDef.FromShopItem(shopItem);
            Area area = new Area();
            area.header = HeaderData.GetDefaultApartmentData(shopItem, 0, Services.User);
            Services.Apartment.LoadScene(areaAssetDef, (GameObject lGameObject) =>
            {
                lIsLoadingScene = false;
            });
            // Checks the flag each frame until the load callback clears it; if the callback never
            // fires, the future never resolves.
            yield return new WaitWhile(() => { return lIsLoadingScene; });
            GameObject sceneRoot = Services.Apartment.sceneRoot;
            Services.Apartment.RunPathFindingScan();

            lContext.Resolve(sceneRoot);
        }
    }

}
