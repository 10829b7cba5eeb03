/*
 * Named purchase-value boundaries, each with a bucket name, read from the "IAPAppsFlyer" item. The
 * class enumerates straight over Boundaries, so foreach works on the config itself.
 */
using System.Collections;
using System.Collections.Generic;
using Brivator;
using UnityEngine;

namespace GARRAREX.ConfigurationClasses
{
    public partial class IAPAppsFlyerConfig : IEnumerable<IAPAppsFlyerConfig.BoundaryEntry>
    {
        public List<BoundaryEntry> Boundaries;

        /// <summary>
        /// A missing item logs an error and returns null.
        /// </summary>
        public static IAPAppsFlyerConfig GetEntry()
        {
            if (Services.Configuration.GetValue("IAPAppsFlyer", out IAPAppsFlyerConfig config)) return config;
            LogService.LogError("Error: IAPAppsFlyer - config entry missing");
            return null;
        }
        
        /// <summary>
        /// Worth checking before enumerating: GetEnumerator calls Boundaries.GetEnumerator
        /// directly, so a null list throws NullReferenceException.
        /// </summary>
        public bool IsValid()
        {
            return Boundaries != null && Boundaries.Count > 0;
        }

        public IEnumerator<BoundaryEntry> GetEnumerator()
        {
            return Boundaries.GetEnumerator();
        }
        
        /// <summary>
        /// The non-generic enumerator forwards to the generic one.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public partial class IAPAppsFlyerConfig
    {
        public class BoundaryEntry
        {
            public string Name;
            public int Value;
            public string BucketName;
        }
    }
}
