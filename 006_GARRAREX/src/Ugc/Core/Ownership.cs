/*
 * Fetches the current user's UGC item ownerships from the ownership microservice. It sorts them
 * into three collections: moderation etags keyed by item id, ids the user holds, and ids the user
 * has put up for sale. FetchItems builds and submits a POST through OwnershipsRequest, awaits it,
 * then walks the payload entry for the user's id. A disabled feature, a bad endpoint, a failed
 * status, a malformed payload or a parse exception is logged, and the returned collections are
 * empty or hold only what was parsed before the problem.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using DominiiItemType = Ugc.Core.ItemType;

namespace Ugc.Core
{
    public static class Ownership
    {
        /// <summary>
        /// With the defaults, the filter is sent for the Material type with its invert flag set.
        /// Passing excludeType false sends the same type with the flag cleared.
        /// </summary>
        public static async UniTask<(Dictionary<string, string> itemEtags, HashSet<string> ownedItemIds, HashSet<string> forSaleItemIds)> FetchItems(
            DominiiItemType itemType = DominiiItemType.Material, bool excludeType = true)
        {
            string avakinId = User.SouqaID;
            var request = OwnershipsRequest(avakinId, itemType, excludeType);
            
            var itemEtags = new Dictionary<string, string>();
            var ownedItemIds = new HashSet<string>();
            var forSaleItemIds = new HashSet<string>();
            // The tuple holds references to the three collections above, so items added later are
            // visible through result, even when parsing stops part way.
            var result = (itemEtags, ownedItemIds, forSaleItemIds);
            
            // A null request means the feature is switched off or the endpoint was invalid, and
            // OwnershipsRequest has already logged the reason.
            if (request == null)
            {
                return (new Dictionary<string, string>(), new HashSet<string>(), new HashSet<string>());
            }

            await request.UniTask;
            if (request.ResponseStatus != eWebRequestResponseStatus.Success)
            {
                request.ResponseData.GetValidEntry("status_message", out string statusMessage, "unknown");
                request.ResponseData.GetValidEntry("app_status_message", out string statusAppMessage, "unknown");
                LogService.LogError(ZString.Format("UGC Ownership - Failed to fetch item IDs for avakin '{0}' with status '{1}', code '{2}' url '{3}' and error: '{4}'",
                    avakinId, statusMessage, request.StatusCode, request.API, statusAppMessage));
                return result;
            }
            
            try
            {
                // The payload must map owner ids to item lists, and only the entry for this user's
                // id is read.
                if (!request.ResponseData.TryGetValue("payload", out var responseResult) ||
                    responseResult is not Dictionary<string, object> payloadResult ||
                    !payloadResult.TryGetValue(avakinId, out var itemList))
                {
                    LogService.LogError(ZString.Format("UGC Ownership - Fetched item ownership without an 'payload' or result field for avakin '{0}'",
                        avakinId));
                    return result;
                }

                // The list must be exactly an array of dictionaries; any other collection type
                // makes the cast null and returns the empty result without a log line.
                var itemsArray = itemList as Dictionary<string, object>[];
                if (itemsArray == null)
                {
                    return result;
                }

                foreach (var item in itemsArray)
                {
                    // Entries without a string id are logged and skipped, and the rest of the list
                    // is still read.
                    if (!item.TryGetValue("id", out var id) || id is not string itemId)
                    {
                        LogService.LogError(ZString.Format("UGC Ownership - Fetched item ownership without an 'id' field for avakin '{0}'",
                            avakinId));
                        continue;
                    }

                    // The etag is recorded whether or not the item is for sale, so itemEtags can
                    // hold ids from both sets.
                    if (item.TryGetValue("item", out var itemObj) &&
                        itemObj is Dictionary<string, object> itemData &&
                        itemData.TryGetValue("moderation_etag", out var etag) &&
                        etag is string etagValue)
                    {
                        // Add throws on a duplicate id; the catch below logs it and the loop ends,
                        // keeping only the entries read before it.
                        itemEtags.Add(itemId, etagValue);
                    }

                    // Each item goes into exactly one id set: for_sale true puts it in
                    // forSaleItemIds, and a missing, false or non-bool flag counts it as owned.
                    if (item.TryGetValue("for_sale", out var forSale) &&
                        forSale is bool isForSale && isForSale)
                    {
                        forSaleItemIds.Add(itemId);
                        continue;
                    }

                    ownedItemIds.Add(itemId);
                }
            }
            catch (Exception e)
            {
                LogService.LogError(ZString.Format("UGC Ownership - Failed to parse item ownership response for avakin '{0}'. Exception: '{1}'",
                    avakinId, e.Message));
            }

            return result;
        }
        
        private static IWebRequest OwnershipsRequest(string avakinId, DominiiItemType itemType, bool excludeType = false)
        {
            string endpoint = ZString.Concat(Globals.UgcOwnershipEndpoint, "/api/get_ownerships/user");
            // With no Avacraft config or no dominii_enabled key the request stays on, while a key
            // holding anything but boolean true turns it off. Debug clients ignore this switch.
            var dominiisEnabled = true;
            if (Services.Configuration.GetValue("Avacraft", out Dictionary<string, object> config) &&
                config.TryGetValue("dominii_enabled", out var dominiiEnabledEntry))
            {
                dominiisEnabled = dominiiEnabledEntry is bool enabled && enabled;
            }
            if(!User.DebugClient && !dominiisEnabled)
            {
                LogService.LogError(ZString.Format("Ownership request endpoint '{0}' is disabled", endpoint));
                return null;
            }

            try
            {
                // The filter carries the item type as its integer enum value and excludeType as
                // the invert flag; owner_ids names only this user.
                List<Dictionary<string, object>> filterList = new List<Dictionary<string, object>>()
                {
                    new Dictionary<string, object>
                    {
                        { "name", "items_only" },
                        { "type", "item" },
                        { "value", Convert.ToInt32(itemType) },
                        { "invert", excludeType }
                    }
                }; 
                
                // one filter in the list
                Dictionary<string, object> requestData = new Dictionary<string, object>
                {
                    { "filters", filterList },
                    {"owner_ids", new []{ avakinId } },
                };
                var request = new WebRequest(
                    endpoint,
                    requestData,
                    eWebRequestType.RawJSONContent | eWebRequestType.Microservice,
                    eHTTPMethod.POST);
                request.AddHeader("Content-Type", "application/json");
                // The request is submitted on the UGC channel before it is returned, so callers
                // only need to await it.
                WebServices.SubmitRequest(request, WebServices.eRequestChannel.Ugc);
                return request;
            }
            catch (UriFormatException e)
            {
                // A malformed endpoint makes WebRequest throw UriFormatException, which is logged
                // and reported as a null request.
                LogService.LogError(ZString.Format("Ownership request endpoint '{0}' is invalid: {1}", endpoint, e.Message));
                return null;
            }
        }
    }
}
