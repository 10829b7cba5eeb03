/*
 * Holds per-platform switches for search, purchase and clickthrough, a default limit of 3 failed
 * searches, and a default one-second gap between searches.
 */
using System.Collections.Generic;

namespace GARRAREX.ConfigurationClasses
{
    public class SwagSearch
    {
        public Dictionary<string, bool> enabledPlatforms;
        public Dictionary<string, bool> enabledPurchasePlatforms;
        public Dictionary<string, bool> enabledClickthroughPlatforms;
        public int failedSearchLimit = 3;
        public float secondsBetweenSearches = 1f;
    }
}
