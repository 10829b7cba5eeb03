/*
 * Loads a texture by asset name from an asset bundle. The second overload also adds each non-null
 * result to the caller's list. The cast throws if the asset is not a texture.
 */
using System.Collections.Generic;
using UnityEngine;


public class GARRAREXTexture : MonoBehaviour
{
    public static Texture LoadTexture(string json, AssetBundle assetBundle)
    {
        return (Texture)assetBundle.LoadAsset(json);
    }

    public static Texture LoadTexture(string json, AssetBundle assetBundle, ref List<Object> loadedObjects )
    {
        Texture result = LoadTexture(json, assetBundle);
        if (result != null)
        {
            loadedObjects.Add(result);
        }
        return result;
    }
}
