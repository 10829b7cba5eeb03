/*
 * Fetches shop product details from the product-lookup endpoint in batches and merges them with an
 * in-memory cache keyed by item id. GetMultipleShopItems first takes whatever the cache holds and
 * removes those ids from the caller's list. It then requests the remaining ids in chunks and
 * appends each successful chunk. Each response is parsed from its "items" entry; a failed request
 * or a batch containing an invalid item contributes nothing.
 */
using Cysharp.Text;
using GARRAREX;
using GARRAREX.WebService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace States.Shop.External
{
    public partial class NativeECom
    {
        #region methods
        /// <summary>
        /// Always queries the service for the one id and returns the first parsed item. The result
        /// is null when the request fails or the batch is rejected, and the NoItemFound sentinel
        /// when parsing throws.
        /// </summary>
        public async Task<NativeEComShopItem?> GetSingleShopItem(ulong itemId)
        {
            Cache.TryGetValue(itemId, out var maybeShopItem);
            var items = await GetNextBatchOfShopItems(itemId);
            if (items == null)
            {
                return null;
            }

            return items.FirstOrDefault();
        }

        async Task<List<NativeEComShopItem?>> GetNextBatchOfShopItems(params ulong[] shopItemIdList)
        {
            LogService.Log(ZString.Format("GetNextBatchOfShopItems: {0}", shopItemIdList));
            IWebRequest response = await WebServices.NativeEComProductLookupAsync(shopItemIdList);
            List<NativeEComShopItem?> shopItemList = null;
            if (response.StatusCode == 200)
            {
                shopItemList = ParseNativeEComShopItems(response);
            }
            else
            {
                LogService.Log(ZString.Format("Unable To Get NativeECom Multiple Product Details: Returned HTTP Status Code: {0}", response.StatusCode));
            }

            return shopItemList;
        }

        /// <summary>
        /// A later entry with the same ItemId overwrites the earlier one.
        /// </summary>
        void CacheNativeEComShopItems(List<NativeEComShopItem> nativeecomShopItems)
        {
            foreach (NativeEComShopItem cachedItem in nativeecomShopItems)
            {
                Cache[cachedItem.ItemId] = cachedItem;
            }
        }

        /// <summary>
        /// Consumes the caller's list: cached ids are removed first and the rest batch by batch, so
        /// the list is empty on return. Needs batchSize above zero, since each pass removes up to
        /// batchSize ids from the front. With 45 uncached ids and the default of 20, requests go
        /// out for 20, 20 and 5 ids. The result lists cached items first, then fetched ones in
        /// batch order.
        /// </summary>
        public async Task<List<NativeEComShopItem?>> GetMultipleShopItems(List<ulong> shopItemIdList, int batchSize = 20)
        {
            var fullShopItemList = BuildShopItemListFromCache(shopItemIdList);
            while (shopItemIdList.Count > 0)
            {
                ulong[] batchArray;
                if (shopItemIdList.Count > batchSize)
                {
                    batchArray = shopItemIdList.GetRange(0, batchSize).ToArray();
                    shopItemIdList.RemoveRange(0, batchSize);
                }
                else
                {
                    batchArray = shopItemIdList.ToArray();
                    shopItemIdList.RemoveRange(0, shopItemIdList.Count);
                }

                var shopItemBatch = await GetNextBatchOfShopItems(batchArray);
                if (shopItemBatch != null)
                {
                    fullShopItemList.AddRange(shopItemBatch);
                }
            }

            return fullShopItemList;
        }
        /// <summary>
        /// Adds cached items in request order, then removes their ids from the caller's list. A
        /// duplicated cached id is added once per occurrence and each copy is removed, leaving only
        /// ids that still need a request.
        /// </summary>
        List<NativeEComShopItem?> BuildShopItemListFromCache(List<ulong> shopItemIdList)
        {
            List<NativeEComShopItem?> fullShopItemList = new List<NativeEComShopItem?>();
            foreach (ulong itemId in shopItemIdList)
            {
                if (Cache.TryGetValue(itemId, out var shopItem))
                {
                    fullShopItemList.Add(shopItem);
                }
            }

            foreach (NativeEComShopItem? nativeecomShopItem in fullShopItemList)
            {
                if(nativeecomShopItem.HasValue)
                    shopItemIdList.Remove(nativeecomShopItem.Value.ItemId);
            }

            return fullShopItemList;
        }

        /// <summary>
        /// A batch with any item that fails IsValid yields null for the whole batch. A conversion
        /// error yields a one-element list holding NoItemFound, which GetMultipleShopItems appends
        /// like any other batch.
        /// </summary>
        static List<NativeEComShopItem?> ParseNativeEComShopItems(IWebRequest request)
        {
            try
            {
                var shopItems = JsonConvert.DeserializeObject<List<NativeEComShopItem?>>(JsonConvert.SerializeObject(request.ResponseData["items"]));
                foreach(var item in shopItems)
                {
                    if(!item.Value.IsValid())
                    {
                        return null;
                    }
                }
                return shopItems;
            }
            catch (Exception e)
            {
                LogService.LogError(e.ToString());
                return new List<NativeEComShopItem?>() { NativeEComShopItem.NoItemFound };
            }
        }
        #endregion methods
    }
}
