// Stand-in for Unity IAP (UnityEngine.Purchasing), what the game (006) calls beyond the engine's copy: a store callback's
// FindProductById, FetchAdditionalProducts with the failure message, and the MiniJSON reader/writer.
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

namespace UnityEngine.Purchasing.MiniJSON
{
    /// <summary>Unity IAP's small JSON reader and writer: objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, numbers as long or double.</summary>
    public static partial class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(json))
                {
                    return Convert(doc.RootElement);
                }
            }
            catch (System.Text.Json.JsonException)
            {
                return null;
            }
        }

        static object Convert(System.Text.Json.JsonElement e)
        {
            switch (e.ValueKind)
            {
                case System.Text.Json.JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (System.Text.Json.JsonProperty p in e.EnumerateObject()) d[p.Name] = Convert(p.Value);
                    return d;
                case System.Text.Json.JsonValueKind.Array:
                    var l = new List<object>();
                    foreach (System.Text.Json.JsonElement x in e.EnumerateArray()) l.Add(Convert(x));
                    return l;
                case System.Text.Json.JsonValueKind.String: return e.GetString();
                case System.Text.Json.JsonValueKind.Number: return e.TryGetInt64(out long n) ? (object)n : e.GetDouble();
                case System.Text.Json.JsonValueKind.True: return true;
                case System.Text.Json.JsonValueKind.False: return false;
                default: return null;
            }
        }

        public static string Serialize(object obj) => System.Text.Json.JsonSerializer.Serialize(obj);
    }
}
