/*
 * Sets shop-wide promotion and sale flags on the item list returned by the shop service. Each
 * public method awaits the full list, returns quietly if the fetch failed or the list is null or
 * empty, and then changes the items in place. The promotion methods work as a pair: one promotes
 * by tag and the other clears every promotion. The sale methods also pair up: one applies random
 * discounts and the other clears them, using GetSalePercent to work out the shown percentage.
 */
using System.Collections.Generic;
using System.Diagnostics;
using GARRAREX;
using GARRAREX.Async;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GARRAREX;

public partial class Benchmark : MonoBehaviour, IOnServiceRegistered
{
    private static Stopwatch m_swHandle = null;

    private static List<string> m_msgList = new List<string>();

    private static readonly ShopItemIndex FrontRowBrand = ShopItemIndex.Get("BRANDS_front_row", ShopItemIndex.eType.Tag);

    private static readonly ShopItemIndex CrownTag = ShopItemIndex.Get("FEATURE_Export_CostType_Crowns", ShopItemIndex.eType.Tag);

    private static readonly ShopItemIndex CoinsTag = ShopItemIndex.Get("FEATURE_Export_CostType_Avacoins", ShopItemIndex.eType.Tag);

    private static readonly ShopItemIndex GemsTag = ShopItemIndex.Get("FEATURE_Export_CostType_Gems", ShopItemIndex.eType.Tag);

    public async UniTask EnablePromoteFrontRowBrand(int tagIndex) 
    {
        var future = Services.Shop.GetAllItemsAsync();
        await future;
        if (future.IsFailure)
        {
            return;
        }

        var itemList = future.Get();
        if (itemList == null || itemList.Count < 1)
        {
            return;
        }

        foreach (ShopItem item in itemList)
        {
            // Items without the tag are set to false, so an earlier promotion of a different tag
            // is overwritten.
            item.Promote = item.ContainsTag(tagIndex);
        }
    }

    public async UniTask DisablePromoteFrontRowBrand()
    {
        var future = Services.Shop.GetAllItemsAsync();
        await future;
        if (future.IsFailure)
        {
            return;
        }

        var itemList = future.Get();
        if (itemList == null || itemList.Count < 1)
        {
            return;
        }

        foreach (ShopItem item in itemList)
        {
            item.Promote = false;
        }
    }

    public async UniTask FetchSales()
    {
        var future = Services.Shop.GetAllItemsAsync();
        await future;
        if (future.IsFailure)
        {
            return;
        }

        var itemList = future.Get();
        if (itemList == null || itemList.Count < 1)
        {
            return;
        }

        foreach (ShopItem item in itemList)
        {
            // Random.Range with ints excludes 15, so roughly one in fifteen visible non-Crown
            // items is picked on each call.
            if(!item.Hidden && item.CostType != ShopItem.Types.eCostType.Crowns && Random.Range(0, 15) == 0)
            {
                // This gives a 5 to 20 percent discount rounded up. For example, cost 10 times
                // 0.95 is 9.5, which rounds up to 10.
                int salePrice = (int)System.Math.Ceiling(item.Cost * Random.Range(0.8f, 0.95f));
                // This check drops picks whose rounding cancelled the discount, like the cost-10
                // case, which is common on cheap items.
                if (salePrice < item.Cost)
                {
                    item.OnSale = true;
                    item.SalePrice = salePrice;
                    item.SalePercent = GetSalePercent(salePrice, item.Cost);
                }
            }
        }
    }

    public async UniTask DisableSales()
    {
        var future = Services.Shop.GetAllItemsAsync();
        await future;
        if (future.IsFailure)
        {
            return;
        }

        var itemList = future.Get();
        if (itemList == null || itemList.Count < 1)
        {
            return;
        }

        foreach (ShopItem item in itemList)
        {
            if (item.OnSale)
            {
                item.OnSale = false;
                item.SalePrice = 0;
                item.SalePercent = 0;
            }
        }
    }

    internal static int GetSalePercent(int lSalePrice, int lCost)
    {
        // A negative sale price gives 0 percent.
        if (lSalePrice > -1)
        {
            // Float math then truncation: cost 100 with sale 85 gives 15, and cost 3 with sale 2
            // gives 33.33, which becomes 33.
            return (int)((100f / lCost) * (lCost - lSalePrice));
        }
        return 0;
    }
}
