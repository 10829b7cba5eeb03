// Stand-in for UnityEngine.Caching: the engine's cache of downloaded asset bundles. Bundles are not downloaded here, so the cache holds nothing and clearing it always succeeds.
namespace UnityEngine
{
    public static partial class Caching
    {
        /// <summary>Empties the bundle cache; true when it could be cleared (nothing is in use here).</summary>
        public static bool ClearCache()
        {
            return true;
        }
    }
}
