/*
 * Reward payload for shop items granted to the player. When the first item is a bundle, the
 * constructor appends each of the bundle's contents to the same list, which the caller also holds.
 * Contents that cannot be looked up are logged and skipped. For example, a bundle with three
 * contents that are all found gives a list of four, with the bundle first.
 */
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.UI.Panels;
using UnityEngine;

/// <summary>
/// Reward data for displaying shop item the user has been awarded
/// </summary>
public class ShopClaimData : BaseClaimData
{
    public override RewardType Type { get { return RewardType.ShopItem; } }
    public List<ShopItem> Items { get; }
    /// <summary>
    /// Only the first item decides this; an empty or null list is never a bundle.
    /// </summary>
    public bool IsBundle { get { if (Items == null || Items.Count == 0) return false; else return Items[0].IsBundle; } }

    public ShopClaimData(List<ShopItem> itemList, RewardUI rewardUI = null)
    {
        Items = itemList;
        RewardDataUI = rewardUI;
        if (Items != null && Items.Count > 0 && Items[0].IsBundle)
        {
            GenerateBundleItems(Items[0]);
        }
    }

    public ShopItem GetFirstItem()
    {
        if (Items != null && Items.Count > 0)
        {
            return Items[0];
        }
        return null;
    }

    private void GenerateBundleItems(ShopItem shopItem)
    {
        if (shopItem.BundleItems == null || shopItem.BundleItems.Count == 0) return;
        for (int i = 0; i < shopItem.BundleItems.Count; i++)
        {
            // Synchronous lookup of each content id. `Items[0]` is the same bundle passed in as
            // `shopItem`.
            ShopItem item = GARRAREX.Services.Shop.GetItemSync(Items[0].BundleItems[i]);
            if (item != null)
            {
                Items.Add(item);
            }
            else
            {
                LogService.LogError($"RewardClaimData: Failed to find bundle item with ID {shopItem.BundleItems[i]} from bundle ID {shopItem.ID}");
            }
        }
    }
}
