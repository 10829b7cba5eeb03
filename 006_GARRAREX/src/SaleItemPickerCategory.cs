/*
 * Narrows a picker's item list to the shop items flagged to show on sale, keeping their order; a
 * null list gives an empty result.
 */
using System.Collections.Generic;
using Inventory.Interfaces;

/// <summary>
/// The shop items shown on sale.
/// </summary>
public class SaleItemPickerCategory : ItemPickerCategory
{
	public SaleItemPickerCategory(CategoryType categoryType) : base(categoryType)
	{
	}

	public override List<IItemPickerItem> FilterItems(List<IItemPickerItem> items)
	{
		var result = new List<IItemPickerItem>();
		if (items == null)
		{
			return result;
		}

		foreach (IItemPickerItem item in items)
		{
			// Items that are not ShopItem instances are dropped.
			if (item is ShopItem shopItem && shopItem.ShouldShowOnSale)
			{
				result.Add(item);
			}
		}

		return result;
	}
}
