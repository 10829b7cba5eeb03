/*
 * Narrows an item picker's list to the shop items the player has wish-listed, keeping their order.
 */
using System.Collections.Generic;
using Inventory.Interfaces;

/// <summary>
/// The shop items on the player's wish list.
/// </summary>
public class WishListItemPickerCategory : ItemPickerCategory
{
	public WishListItemPickerCategory() : base(CategoryType.Item)
	{
	}

	public override List<IItemPickerItem> FilterItems(List<IItemPickerItem> items)
	{
		var result = new List<IItemPickerItem>();
		if (items == null)
		{
			// A null input yields an empty list rather than null.
			return result;
		}

		foreach (IItemPickerItem item in items)
		{
			// Entries that are not a ShopItem are always dropped.
			if (item is ShopItem shopItem && shopItem.IsWishListed)
			{
				result.Add(item);
			}
		}

		return result;
	}
}
