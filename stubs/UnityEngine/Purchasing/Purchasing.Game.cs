// Stand-in for Unity IAP (UnityEngine.Purchasing), what the game (006) calls beyond the engine's copy: a store callback's
// FindProductById and FetchAdditionalProducts with the failure message.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public static partial class StoreControllerGameExtensions
    {
        /// <summary>Fetches more products; the failure gets the reason and its name as the message.</summary>
        public static void FetchAdditionalProducts(this IStoreController controller, HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason, string> failCallback)
            => controller.FetchAdditionalProducts(additionalProducts, successCallback, reason => failCallback?.Invoke(reason, reason.ToString()));
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public static partial class StoreCallbackGameExtensions
    {
        /// <summary>The product with that store-specific id (or, failing that, that id), null if none.</summary>
        public static Product FindProductById(this IStoreCallback callback, string storeSpecificId)
        {
            if (callback?.products == null || storeSpecificId == null) return null;
            return callback.products.WithStoreSpecificID(storeSpecificId) ?? callback.products.WithID(storeSpecificId);
        }
    }
}
