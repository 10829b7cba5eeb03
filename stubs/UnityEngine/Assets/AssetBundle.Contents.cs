// Stand-in for the Unity engine (UnityEngine.AssetBundleModule): a bundle file that the program ships as data (the
// bundle signature "UnityFS", then JSON with "assets": each asset by name, a text asset as its text, a prefab as a
// `.prefab` file's JSON, a texture as {"texture": [width, height]}) hands out those assets; a bundle of other bytes, or
// an asset it does not name, stays a blank placeholder.
using System;
using System.Text;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public partial class AssetBundle
    {
        /// <summary>The asset the bundle's file names, or null (a blank placeholder is made instead).</summary>
        Object Shipped(string name, Type type)
        {
            string file = m_Bytes == null ? "" : Encoding.UTF8.GetString(m_Bytes);
            if (!file.StartsWith("UnityFS") || file.IndexOf('{') < 0)
                return null;
            JsonNode asset;
            try
            {
                asset = JsonNode.Parse(file.Substring(file.IndexOf('{')))?["assets"]?[name];
            }
            catch (System.Text.Json.JsonException)
            {
                return null;
            }
            if (asset is JsonValue text && type.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset((string)text) { name = name };
            if (asset is JsonObject texture && texture["texture"] is JsonArray size && type.IsAssignableFrom(typeof(Texture2D)))
                return new Texture2D((int)size[0], (int)size[1]) { name = name };
            if (asset is JsonObject prefab && type.IsAssignableFrom(typeof(GameObject)))
            {
                GameObject go = Resources.BundlePrefab(prefab);
                go.name = name;
                return go;
            }
            return null;
        }
    }

    public static partial class Resources
    {
        /// <summary>A prefab shipped in a bundle, read as a `.prefab` file is.</summary>
        internal static GameObject BundlePrefab(JsonNode node) => PrefabNode(node, null);
    }
}
