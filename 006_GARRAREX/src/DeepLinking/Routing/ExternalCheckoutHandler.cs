/*
 * Deep-link handler for "checkoutpaymentnotify", which reports the result of an external checkout.
 * LoadParametersofURL reads the event, outcome and item id from the URL's query string, falling
 * back to an item id saved in player prefs, and also loads saved metric data. A link is accepted
 * only when all three values are present and the id parses. EnterCoroutine then shows the order
 * confirmation for outcome SUCCESS or the order failed popup for FAIL, each with a dismiss action
 * that pops its own state. Any other outcome shows nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using WebSocketSharp;
using static WebSocketSharp.Ext;

namespace DeepLinking.Routing
{
    public class ExternalCheckoutHandler : IRouteHandler
    {
        public string Route => "checkoutpaymentnotify";

        private ulong ItemID;
        private string Outcome;
        /// <summary>
        /// Metrics read from player prefs. This is null when none are saved or the stored JSON does
        /// not parse, and it is handed to the confirmation state unchanged.
        /// </summary>
        private Dictionary<string, object> MetricsData;

        public bool LoadParametersofURL(string[] lPathSegments, string url)
        {
            // The event value is required by the parse but not stored. When parsing fails, the
            // fields keep their previous values and the link is rejected.
            if (TryParseQueryParams(url, out var itemId, out var _, out var outcome, out var metricsData))
            {
                ItemID = itemId;
                Outcome = outcome;
                MetricsData = metricsData;
                return true;
            }

            return false;
        }

        private static bool TryParseQueryParams(string url, out ulong checkoutItemID, out string checkoutEvent,
            out string checkoutOutcome,
            out Dictionary<string, object> metricData)
        {
            LogService.Log("TryParseQueryParams called");
            LogService.Log($"TryParseQueryParams url {url}");
            // ulong.MaxValue is the "no id" marker. An id string that fails to parse leaves it in
            // place, so a literal id of 18446744073709551615 is rejected as well.
            checkoutItemID = ulong.MaxValue;
            checkoutEvent = null;
            checkoutOutcome = null;
            metricData = null;
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            var lQueryParams = new NameValueCollection();
            // Fills lQueryParams from the query part only, for example
            // ?event=done&outcome=SUCCESS&itemIds=42. The Uri constructor throws for a string that
            // is not an absolute URI.
            Service.ParseQueryString(new Uri(url).Query, Encoding.Default, lQueryParams);

            checkoutEvent = lQueryParams.Get("event");
            checkoutOutcome = lQueryParams.Get("outcome");

            // A query itemIds value takes precedence over the id saved in player prefs, and a
            // missing id fails before event and outcome are checked.
            var itemIdString = GetItemId(lQueryParams);

            if (itemIdString == null)
            {
                LogService.Log("TryParseQueryParams itemIdString is null");
                return false;
            }

            LogService.Log($"TryParseQueryParams itemIdString {itemIdString}");

            // For example, itemIds=42 gives 42, while itemIds=abc or itemIds=1,2 fails to parse
            // and leaves MaxValue, which the check below rejects.
            if (ulong.TryParse(itemIdString, out var itemId))
            {
                checkoutItemID = itemId;
                LogService.Log($"TryParseQueryParams checkoutItemID {checkoutItemID}");
            }

            // The checks run in this order: the id string must exist, then the event and outcome,
            // then the parsed id. Metrics are loaded only after all of them pass.
            if (checkoutEvent == null || checkoutOutcome == null)
            {
                LogService.Log("TryParseQueryParams checkoutEvent or checkoutOutcome is null");
                return false;
            }

            if (checkoutItemID == ulong.MaxValue)
            {
                LogService.Log("TryParseQueryParams checkoutItemID is max value");
                return false;
            }

            LogService.Log($"TryParseQueryParams event {checkoutEvent}");
            LogService.Log($"TryParseQueryParams outcome {checkoutOutcome}");

            metricData = GetMetricData();
            LogService.Log($"TryParseQueryParams: {checkoutItemID} {checkoutEvent} {checkoutOutcome}");
            return true;
        }

        private static string GetItemId(NameValueCollection queryParams)
        {
            if (queryParams.Contains("itemIds"))
            {
                return queryParams.Get("itemIds");
            }

            // Fallback id stored for an attempted purchase. Whatever string is stored is returned,
            // and its parse is checked by the caller.
            if (PlayerPrefManager.HasKey(PlayerPrefKeys.NativeEComAttemptedPurchaseItemIdKey))
            {
                LogService.Log("GetItemId NativeEComAttemptedPurchaseItemIdKey Found");
                var itemId = PlayerPrefManager.GetString(PlayerPrefKeys.NativeEComAttemptedPurchaseItemIdKey);
                LogService.Log($"GetItemId itemId {itemId}");
                return itemId;
            }

            return null;
        }

        private static Dictionary<string, object> GetMetricData()
        {
            if (PlayerPrefManager.HasKey(PlayerPrefKeys.NativeEComAttemptedPurchaseMetricsKey))
            {
                var metricsJson =
                    PlayerPrefManager.GetString(PlayerPrefKeys.NativeEComAttemptedPurchaseMetricsKey);
                // An empty string or a failed TryGetJsonData leaves the metrics null.
                if (!string.IsNullOrEmpty(metricsJson) && DictionaryExtension.TryGetJsonData(metricsJson, out var data))
                {
                    return data;
                }
            }

            return null;
        }

        public IEnumerator EnterCoroutine()
        {
            // Outcome is matched case-sensitively. Any other value, including the empty string set
            // by Reset, pushes no state.
            switch (Outcome)
            {
                case "SUCCESS":
                    HandleSuccessOutcome();
                    break;
                case "FAIL":
                    HandleFailOutcome();
                    break;
            }

            yield return null;
        }

        private void HandleSuccessOutcome()
        {
            // GuestCheckout is always true and OrderID always null for links handled here.
            var guestCheckout = true;
            var stateData = new State_NativeEComItemOrderConfirmation.PushStateData
            {
                ItemID = ItemID,
                OrderID = null,
                MetricData = MetricsData,
                ExitShopAction = DismissOrderConfirmation,
                GuestCheckout = guestCheckout
            };

            // The confirmation state gets DismissOrderConfirmation as its exit action, which pops
            // exactly this state type.
            Services.GameStateManager.Push<State_NativeEComItemOrderConfirmation>(stateData);
        }

        private void DismissOrderConfirmation()
        {
            Services.GameStateManager.PopExact<State_NativeEComItemOrderConfirmation>();
        }

        private void HandleFailOutcome()
        {
            var stateData = new State_NativeEComItemOrderFailed.PushStateData
            {
                ExitShopAction = DismissOrderFailedPopup
            };

            Services.GameStateManager.Push<State_NativeEComItemOrderFailed>(stateData);
        }

        private void DismissOrderFailedPopup()
        {
            Services.GameStateManager.PopExact<State_NativeEComItemOrderFailed>();
        }

        /// <summary>
        /// ItemID is reset to 0 here, not to the MaxValue marker used while parsing.
        /// </summary>
        public void Reset()
        {
            LogService.Log("ExternalCheckoutHandler Reset called");
            ItemID = 0;
            Outcome = string.Empty;
            MetricsData = null;
        }
    }
}
