using Cysharp.Text;
using GARRAREX.Utils;

namespace GARRAREX.Caching.V2
{
    /// <summary>
    /// The cache shipped with the app (in its data folder): read like the disk cache, from its
    /// manifest, and never written. Entries found there count as APP_CACHE. It shares the V1 app
    /// cache's switch: while that is off, the manifest reads as empty.
    /// </summary>
    public sealed class APPCache : HDDCache
    {
        public static AtomicBoolean GlobalEnableFlag => V1.APPCache.GlobalEnableFlag;

        public APPCache(string lCacheBucket) : base(lCacheBucket)
        {
        }

        protected override void InitializeSettings()
        {
            base.InitializeSettings();
            m_CacheDirectory = ZString.Format("{0}/garrarex_cache", UnityEngine.Application.dataPath);
            m_CacheSource = ICache.Source.APP_CACHE;
            m_Options.m_WritePermission = false;
        }

        public override ICache.StatusCode ReadManifest()
        {
            if (!GlobalEnableFlag.Value)
            {
                m_CacheManifest.Clear();
                return ICache.StatusCode.NO_DATA;
            }
            return base.ReadManifest();
        }
    }
}
