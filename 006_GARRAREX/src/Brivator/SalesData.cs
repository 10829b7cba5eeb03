/*
 * Holds today's and tomorrow's sale prices by item ID, read from a server dictionary keyed by date
 * strings, and applies them to shop items. Init parses both days, then starts a coroutine that
 * marks today's items as on sale. It records which type, brand and category names have sales and
 * keeps the highest discount per banner category. When there is a sale today or tomorrow, a timer
 * is set for ten seconds past the next server midnight. When it fires, old sale flags are cleared,
 * tomorrow's prices become today's and are processed, and OnSaleDataRefresh is raised. All state
 * is static and shared by these paths.
 */
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Async.Tasks;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Text;
using UnityEngine;
using System.Linq;
using System;
using Cysharp.Threading.Tasks;
using GARRAREX.WebService;


namespace Brivator
{
    public class SalesData
    {
        /// <summary>
        /// Raised after a rollover, directly when no next-day data exists, otherwise as
        /// ProcessSaleData's final callback.
        /// </summary>
        public static Action OnSaleDataRefresh = null;

        /// <summary>
        /// Maps item ID to sale price for the current server day; null when the day has no entry.
        /// </summary>
        private static Dictionary<string, int> m_SalesData = null;
        /// <summary>
        /// Next day's prices. Init does not reset this, so an earlier value survives when the new
        /// data has no entry for tomorrow.
        /// </summary>
        private static Dictionary<string, int> m_FutureSaleData = null;

        /// <summary>
        /// Names of types, brands and categories that have at least one visible, unowned sale item
        /// with a subcategory; read by GetSaleActiveOnType.
        /// </summary>
        private static HashSet<string> m_SalesTypesData = null;
        private static Timer m_RefreshTimer = null;

        public static bool HasSaleItems => m_SalesData is { Count: > 0 };
        /// <summary>
        /// Maps banner category ID to the highest SalePercent among visible sale items in that
        /// category.
        /// </summary>
        private static Dictionary<string, int> CategoryDiscountBanner { get; set; } = null;
        public static bool HasSaleDiscountData => CategoryDiscountBanner is { Count: > 0 };
        /// <summary>
        /// Gate for CalculateDiscountBanner, which clears it on each run that proceeds.
        /// </summary>
        public static bool RefreshSaleBanners { get; set; } = false;

        public static void Init(Dictionary<string, object> data)
        {
            DateTime now = WebServices.ServerTime;
            DateTime today = new DateTime(now.Year, now.Month, now.Day);
            // Keys are the server date as year (four digits), month and day (two digits each),
            // joined by hyphens.
            string todayStr = ZString.Format("{0:d4}-{1:d2}-{2:d2}", today.Year, today.Month, today.Day);

            m_SalesTypesData = new HashSet<string>();
            m_SalesData = null;

            if (data.GetValidEntry(todayStr, out Dictionary<string, object> saleItemsToday, null))
            {
                m_SalesData = new Dictionary<string, int>();

                foreach (var sale in saleItemsToday)
                {
                    // Unboxing to int requires each value to be boxed as int; any other numeric
                    // type throws InvalidCastException.
                    m_SalesData.Add(sale.Key, (int)sale.Value);
                }
            }

            DateTime futureDate = today.AddDays(1);

            string futureDateStr = ZString.Format("{0:d4}-{1:d2}-{2:d2}", futureDate.Year, futureDate.Month, futureDate.Day);

            if (data.GetValidEntry(futureDateStr, out Dictionary<string, object> saleItemsFuture, null))
            {
                m_FutureSaleData = new Dictionary<string, int>();

                foreach (var sale in saleItemsFuture)
                {
                    m_FutureSaleData.Add(sale.Key, (int)sale.Value);
                }
            }

            // Runs as a coroutine so the shop item fetch can be yielded on.
            new UnityCoroutineTask(CallProcessSaleData).Begin();
        }

        private static IEnumerator CallProcessSaleData(UnityCoroutineTask.Context context)
        {
            yield return ProcessSaleData();
            context.Complete();
        }

        private static IEnumerator ProcessSaleData(Action callback = null)
        {
            bool hasSales = false;

            if (HasSaleItems)
            {
                CategoryDiscountBanner ??= new Dictionary<string, int>();
                CategoryDiscountBanner.Clear();

                var salesItems = m_SalesData.Select(kvp => kvp.Key).ToList();

                Future<List<ShopItem>> saleItemFuture = GARRAREX.Services.Shop.GetItemsAsync(salesItems);
                yield return saleItemFuture;

                // A failed or empty fetch ends here, so no refresh timer is set and the callback
                // is not invoked.
                if (!saleItemFuture.IsSuccess)
                {
                    yield break;
                }

                List<ShopItem> saleItems = saleItemFuture.Get();
                if (saleItems == null)
                {
                    yield break;
                }

                foreach (ShopItem shopItem in saleItems)
                {
                    // Returned items with no price in today's data are left unchanged.
                    if (m_SalesData.TryGetValue(shopItem.ID, out int value))
                    {
                        shopItem.OnSale = true;
                        shopItem.SalePrice = value;
                        shopItem.SalePercent = GetSalePercent(shopItem.SalePrice, shopItem.Cost);

                        // Hidden items still get sale prices but count toward neither sale types
                        // nor banners.
                        if (!shopItem.Hidden)
                        {
                            // Items the user owns, or items without a subcategory, do not mark
                            // their types as on sale.
                            if (string.IsNullOrEmpty(shopItem.SubcategoryAsString) == false &&
                                Services.User.IsItemOwned(shopItem) == false)
                            {
                                SetSalesTypes(shopItem);
                            }

                            CalculateCategoryDiscountBanner(shopItem);
                        }
                    }
                }

                // Set even when no returned item matched, because today's data alone is enough to
                // schedule the rollover.
                hasSales = true;
            }

            if (hasSales == false)
            {
                // No sale today but one tomorrow still needs the midnight timer so tomorrow's sale
                // can start.
                hasSales = m_FutureSaleData is { Count: > 0 };
            }

            if (hasSales)
            {
                DateTime now = WebServices.ServerTime;
                DateTime today = new DateTime(now.Year, now.Month, now.Day);
                DateTime tomorrow = today.AddDays(1);
                TimeSpan timeUntilTomorrow = tomorrow - now;

                // Seconds to the next server midnight plus a ten-second margin. For example, at
                // 23:00:00 this gives 3600 + 10 = 3610.
                float growthInSeconds = (float)timeUntilTomorrow.TotalSeconds + 10;

                LogService.Log(ZString.Format("[SALE] Sale Items Refresh in {0} seconds", growthInSeconds));
                m_RefreshTimer = new Timer(growthInSeconds, RefreshTimer, Timer.eMode.RealTime);
            }

            callback.AttemptInvoke();
        }

        /// <summary>
        /// Also reached with a null timer from ForceFutureSaleData; the argument is only passed
        /// through.
        /// </summary>
        private static void RefreshTimer(Timer refreshTime)
        {
            new UnityCoroutineTask<Timer>(RefreshTimerAsync, refreshTime).Begin();
        }

        private static IEnumerator RefreshTimerAsync(UnityCoroutineTask<Timer>.Context context)
        {
            LogService.Log(ZString.Format("[SALE] Remove Sale Items: Has FutureSaleData? {0}", (m_FutureSaleData is { Count: > 0 })));

            // Cancels the pending timer, which matters when the rollover is forced before
            // midnight.
            m_RefreshTimer?.Remove();
            m_RefreshTimer = null;

            // Must run before m_SalesData is replaced, since RemoveSaleItems returns early when
            // HasSaleItems is false.
            yield return RemoveSaleItems();

            CategoryDiscountBanner?.Clear();

            if (m_FutureSaleData is { Count: > 0 })
            {
                // Promotes tomorrow's prices and clears the next-day slot. ProcessSaleData then
                // sets a new timer only if the promoted data had entries.
                m_SalesData = m_FutureSaleData;
                m_FutureSaleData = null;

                yield return ProcessSaleData(OnSaleDataRefresh);
            }
            else
            {
                // No next-day data, so sales end here and no new timer is set.
                m_SalesData = null;
                OnSaleDataRefresh.AttemptInvoke();
            }
            context.Complete();
        }

        private static IEnumerator RemoveSaleItems()
        {
            if (HasSaleItems == false)
            {
                yield break;
            }

            // Clears the items the shop currently reports as on sale, not the IDs in m_SalesData.
            Future<List<ShopItem>> saleItemsFuture = Services.Shop.GetSaleItemsAsync();
            yield return saleItemsFuture;

            if (!saleItemsFuture.IsSuccess)
            {
                yield break;
            }

            List<ShopItem> saleItems = saleItemsFuture.Get();
            if (saleItems is { Count: > 0 })
            {
                foreach (ShopItem saleItem in saleItems)
                {
                    saleItem.OnSale = false;
                    saleItem.SalePrice = 0;
                    saleItem.SalePercent = 0;
                }
            }

            // Reached only when the fetch succeeded; a failed fetch leaves the sale types in
            // place.
            m_SalesTypesData.Clear();
        }

        public static bool GetSaleActiveOnType(string categoryType)
        {
            // Returns false before Init has run.
            return m_SalesTypesData != null && m_SalesTypesData.Contains(categoryType);
        }

        private static void SetSalesTypes(ShopItem lItem)
        {
            string type = lItem.CategoryAsString;
            string subtype = lItem.SubcategoryAsString;
            // The set is case-sensitive, so brands are added under both spellings, and both
            // spellings of each category match the switch.
            AddSaleDataType(lItem.TypeAsString);

            BrandItem brandData = Services.Shop.GetBrandItem(lItem.BrandID);
            if (brandData != null)
            {
                AddSaleDataType(brandData.Name);
                AddSaleDataType("Brands");
                AddSaleDataType("brands");
            }

            switch (type)
            {
                case "animation":
                case "Animation":
                    AddSaleDataType(subtype);
                    AddSaleDataType("animation");
                    break;
                case "petkins":
                case "Petkins":
                    AddSaleDataType("Petkins");
                    break;
                case "apartment":
                case "Apartment":
                    AddSaleDataType("Apartment");
                    AddSaleDataType("Areas");
                    break;
                default:
                    if (lItem.IsBeautyItem)
                    {
                        // Any other category counts only when it is a beauty item.
                        AddSaleDataType(ShopUtils.CategoryIDBeauty);
                    }

                    break;
            }
        }

        private static void AddSaleDataType(string type)
        {
            // Null or empty names are skipped so they never match a lookup.
            if (string.IsNullOrEmpty(type) == false)
            {
                m_SalesTypesData.Add(type);
            }
        }

        private static int GetSalePercent(int lSalePrice, int lCost)
        {
            int result = 0;
            // A sale price of -1 or lower yields 0. Otherwise the result is the percent off cost,
            // truncated. For example, cost 200 and sale 150 give 100/200 × 50 = 25; cost 3 and
            // sale 2 give 33.33, stored as 33.
            if (lSalePrice > -1)
            {
                result = (int)(100f / lCost * (lCost - lSalePrice));
            }

            return result;
        }

        private static void CalculateCategoryDiscountBanner(ShopItem item)
        {
            // Keeps the highest discount per category. If 20 is stored, 35 replaces it; 10 does
            // not.
            void UpdateCategory(string category, int discount)
            {
                if (!CategoryDiscountBanner.TryAdd(category, discount))
                {
                    int existingDiscount = CategoryDiscountBanner[category];
                    if (discount > existingDiscount)
                    {
                        CategoryDiscountBanner[category] = discount;
                    }
                }
            }

            // Every item feeds the general sales banner; the flags below may add New, Subscription
            // and Brands as well.
            UpdateCategory(ShopUtils.CategoryIDSales, item.SalePercent);

            if (item.New)
            {
                UpdateCategory(ShopUtils.CategoryIDNew, item.SalePercent);
            }

            if (item.VIP)
            {
                UpdateCategory(ShopUtils.CategoryIDSubscription, item.SalePercent);
            }

            if (!string.IsNullOrEmpty(item.BrandID))
            {
                UpdateCategory(ShopUtils.CategoryIDBrands, item.SalePercent);
            }

            // Only one of these type branches applies per item; bundles count only when no other
            // type matched.
            if (item.Type == ShopItemIndex.AvakinType.Index())
            {
                if (item.IsBeautyItem)
                {
                    UpdateCategory(ShopUtils.CategoryIDBeauty, item.SalePercent);
                }
                else if (item.Category == ShopItemIndex.AnimationCategory.Index())
                {
                    UpdateCategory(ShopUtils.CategoryIDAnimations, item.SalePercent);
                }
                else
                {
                    UpdateCategory(ShopUtils.CategoryIDClothing, item.SalePercent);
                }
            }
            else if (item.Type == ShopItemIndex.FurnitureType.Index())
            {
                if (item.Category == ShopItemIndex.PetkinsCategory.Index())
                {
                    UpdateCategory(ShopUtils.CategoryIDPetkins, item.SalePercent);
                }
                else
                {
                    UpdateCategory(ShopUtils.CategoryIDFurniture, item.SalePercent);
                }
            }
            else if (item.Type == ShopItemIndex.AreaType.Index())
            {
                UpdateCategory(ShopUtils.CategoryIDApartments, item.SalePercent);
            }
            else if (item.IsBundle)
            {
                UpdateCategory(ShopUtils.CategoryIDBundles, item.SalePercent);
            }
        }

        public static async UniTask CalculateDiscountBanner()
        {
            // Runs only after RefreshSaleBanners is set. The flag is cleared before the await, so
            // overlapping calls return at once.
            if (RefreshSaleBanners == false)
            {
                return;
            }

            RefreshSaleBanners = false;

            if (CategoryDiscountBanner == null)
            {
                CategoryDiscountBanner = new Dictionary<string, int>();
            }
            else
            {
                CategoryDiscountBanner.Clear();
            }

            Future<List<ShopItem>> items = Services.Shop.GetSaleItemsAsync();
            await items.ToUniTask();

            // On a failed fetch the banner stays empty, not restored.
            if (items.IsSuccess == false)
            {
                return;
            }

            List<ShopItem> onSaleItems = items.Get();

            // Rebuilds from the shop's current sale items and skips hidden ones, as
            // ProcessSaleData does.
            foreach (ShopItem item in onSaleItems.Where(shopItem => !shopItem.Hidden))
            {
                CalculateCategoryDiscountBanner(item);
            }
        }

        public static int GetCategoryDiscountBannerValue(string category)
        {
            if (string.IsNullOrEmpty(category) || CategoryDiscountBanner == null)
            {
                // -1 means no banner data for the category, which differs from a 0 percent
                // discount.
                return -1;
            }

            if (CategoryDiscountBanner.TryGetValue(category, out int discount))
            {
                return discount;
            }

            return -1;
        }

        public static void ForceFutureSaleData()
        {
            // Runs the midnight rollover at once, moving next-day data into today's.
            RefreshTimer(null);
        }

        //mocking data for sales made on client

        public static async UniTask MockSaleData()
        {
            // Existing next-day data is kept rather than replaced by random prices.
            if (m_FutureSaleData is { Count: > 0 })
            {
                return;
            }

            // Created before the fetch, so a failed fetch leaves it empty and no rollover is
            // forced.
            m_FutureSaleData = new Dictionary<string, int>();

            Future<List<ShopItem>> itemsFuture = Services.Shop.GetItemListAsync();
            await itemsFuture.ToUniTask();

            if (itemsFuture.IsSuccess == false)
            {
                return;
            }

            List<ShopItem> items = itemsFuture.Get();

            for (int i = 0; i < items.Count; i++)
            {
                ShopItem item = items[i];
                if (item.Hidden)
                {
                    continue;
                }

                // Only items costing 80 or more qualify. The integer Random.Range excludes 100, so
                // three of its hundred values (0, 1, 2) pass, about a 3% chance.
                if (item.Cost >= 80 && UnityEngine.Random.Range(0, 100) <= 2)
                {
                    float discount = UnityEngine.Random.Range(0.2f, 0.8f);
                    // The stored value is a sale price, not an amount off. For example, cost 100
                    // with factor 0.35 gives price 35, which GetSalePercent reports as 65%.
                    int finalDiscount = (int)(item.Cost * discount);
                    m_FutureSaleData.Add(item.ID, finalDiscount);
                }
            }

            // Applies the generated prices immediately through the rollover path.
            ForceFutureSaleData();
        }
    }
}
