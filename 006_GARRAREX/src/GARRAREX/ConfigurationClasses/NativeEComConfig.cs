/*
 * Reads the NativeEComConfig entry and derives two feature checks from it, treating a missing
 * entry as disabled. The remaining fields are URL strings used by the e-commerce screens.
 */
using System;
using GARRAREX.WebService;
using UnityEngine;
using Type = System.Type;

namespace GARRAREX.ConfigurationClasses
{
    public class NativeEComConfig
    {
        public bool Enabled;
        public bool ShopItemsIgnoreUnownedFilter;
        public string BaseURL;
        public string ConfigURL;
        public string DeliveryAddressURL;
        public string WalletURL;
        public string ExternalShopURL;
        public string PrivacyPolicyURL;
        public string CollectionPolicyURL;
        public string OrderURL;

        /// <summary>
        /// Returns null when the entry is missing, so callers here guard with ?. or a null test.
        /// </summary>
        public static NativeEComConfig GetRestrictedEntry()
        {
            if (Services.Configuration.GetValue("NativeEComConfig", out NativeEComConfig restrictedEntry))
            {
                return restrictedEntry;
            }

            return null;
        }

        /// <summary>
        /// Returns false when the entry is missing or when Enabled is false.
        /// </summary>
        public static bool IsFeatureEnabled()
        {
            return GetRestrictedEntry()?.Enabled ?? false;
        }

        /// <summary>
        /// Needs both ShopItemsIgnoreUnownedFilter and Enabled, so the filter override has no
        /// effect while the feature is off.
        /// </summary>
        public static bool ShopIgnoreUnownedFilter()
        {
            NativeEComConfig ec = GetRestrictedEntry();
            return ec != null && ec.ShopItemsIgnoreUnownedFilter && ec.Enabled;
        }

        public class URLOptions
        {
            public string Key;
            public string Entry;
        }
    }
}
