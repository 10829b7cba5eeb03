/*
 * Narrows an item picker's list to one brand's items by comparing each item's BrandID with the
 * brand's ID, and labels the category with the brand's name.
 */
using System;
using System.Collections.Generic;
using Inventory.Interfaces;

/// <summary>
/// The items of one brand; it shows the brand's name.
/// </summary>
public class BrandItemPickerCategory : ItemPickerCategory
{
	public BrandItem Brand { get; private set; }

	public BrandItemPickerCategory(BrandItem brand) : base(CategoryType.Tag)
	{
		Brand = brand;
		Id = brand.ID;
		Key = brand.Name;
	}

	public override List<IItemPickerItem> FilterItems(List<IItemPickerItem> items)
	{
		var result = new List<IItemPickerItem>();
		// A null list gives an empty new list, so callers get a list on both paths.
		if (items == null)
		{
			return result;
		}

		foreach (IItemPickerItem item in items)
		{
			// The comparison is ordinal, so case matters: "abc" does not match "ABC".
			if (string.Equals(item.BrandID, Brand.ID, StringComparison.Ordinal))
			{
				result.Add(item);
			}
		}

		return result;
	}

	public override string GetLocalisedText()
	{
		return Brand.Name;
	}
}
