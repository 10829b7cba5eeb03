/*
 * Checks a URI's scheme against a configured allow-list of schemes.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace GARRAREX.ConfigurationClasses {
    public class ValidShopUrlSchemes {
        public List<string> Schemes;

        /// <summary>
        /// Returns false when the entry is missing. A null uri passes null to List.Contains, which
        /// matches only a null entry.
        /// </summary>
        public static bool Contains([CanBeNull] Uri uri) {
            return Services.Configuration.GetValue<ValidShopUrlSchemes>("ValidShopUrlSchemes", out var config)
                ? config.Schemes.Contains(uri?.Scheme)
                : false;
        }
    }
}
