/*
 * Keeps only the items whose type equals Key, whose category equals Category and whose subcategory
 * is one of Subcategories; each comparison is ordinal, so a difference in case drops the item.
 */
using System;
using System.Collections.Generic;
using Inventory.Interfaces;

/// <summary>
/// The items of one type, one item category and one of several subcategories, by name.
/// </summary>
public class MultiItemPickerCategory : ItemPickerCategory
{
	public string Category { get; private set; }

	public string[] Subcategories { get; private set; }

	public MultiItemPickerCategory(string type, string category, string[] subcategories) : base(CategoryType.Multi)
	{
		Id = type;
		Key = type;
		Category = category;
		// A null list becomes empty, so FilterItems then matches nothing rather than failing in
		// Array.IndexOf.
		Subcategories = subcategories ?? new string[0];
	}

	public override List<IItemPickerItem> FilterItems(List<IItemPickerItem> items)
	{
		var result = new List<IItemPickerItem>();
		// A null input yields an empty list, not null.
		if (items == null)
		{
			return result;
		}

		foreach (IItemPickerItem item in items)
		{
			if (string.Equals(item.TypeAsString, Key, StringComparison.Ordinal)
			    && string.Equals(item.CategoryAsString, Category, StringComparison.Ordinal)
			    && Array.IndexOf(Subcategories, item.SubcategoryAsString) >= 0)
			{
				result.Add(item);
			}
		}

		return result;
	}
}
