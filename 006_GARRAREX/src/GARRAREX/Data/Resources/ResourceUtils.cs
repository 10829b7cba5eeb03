/*
 * Turns resource URLs into cache keys and converts between short handler type names and their
 * integer indices in both directions.
 */
using System;
using GARRAREX.Utils;

namespace GARRAREX.Data.Resources
{
    public static class ResourceUtils
    {
        public static string GenerateDefaultCacheKey(string lURL)
        {
            // URL without the host
            string cacheEntryKey = lURL;

            int protocolIndex = cacheEntryKey.IndexOf("://", StringComparison.Ordinal);

            if (protocolIndex > -1)
            {
                cacheEntryKey = cacheEntryKey.Substring(protocolIndex + 3);   // Remove http://

                int urlStartIndex = cacheEntryKey.IndexOf("/", StringComparison.Ordinal);

                if (urlStartIndex > -1)
                {
                    cacheEntryKey = cacheEntryKey.Substring(urlStartIndex + 1);     // Remove domain name
                }
            }

            return cacheEntryKey;
        }

        /// <summary>
        /// The names are short, without a namespace, so "System.Byte[]" gives -1 just like any
        /// unknown name.
        /// </summary>
        public static int ResourceHandlerTypeToIdx(string typeName)
        {
            switch (typeName)
            {
                case "Byte[]":
                    return 0;
                case "String":
                    return 1;
                case "AssetBundle":
                    return 2;
                case "Texture2D":
                    return 3;
                case "AudioClip":
                    return 4;
            }

            return -1;
        }

        /// <summary>
        /// This reverses ResourceHandlerTypeToIdx for indices 0 to 4. Any other index gives
        /// "[Unknown]", which maps back to -1.
        /// </summary>
        public static string ResourceHandlerIdxToTypename(int idx)
        {
            switch (idx)
            {
                case 0:
                    return "Byte[]";
                case 1:
                    return "String";
                case 2:
                    return "AssetBundle";
                case 3:
                    return "Texture2D";
                case 4:
                    return "AudioClip";
            }

            return "[Unknown]";
        }
    }
}
