/*
 * Builds the UGC Avacraft picker category with a fixed id and key, and keeps, in their order, the
 * items whose ID the Ugc utility accepts.
 */
using System.Collections.Generic;
using Inventory.Interfaces;

/// <summary>
/// The player-made (UGC) items.
/// </summary>
public class UgcAvacraftItemPickerCategory : ItemPickerCategory
{
	private const string IdKey = "UGCAvacraft";

	public UgcAvacraftItemPickerCategory() : base(CategoryType.UGCAvacraft)
	{
		Id = IdKey;
		Key = IdKey;
	}

	public override List<IItemPickerItem> FilterItems(List<IItemPickerItem> items)
	{
		var result = new List<IItemPickerItem>();
		// A null list gives a new empty list, not null.
		if (items == null)
		{
			return result;
		}

		foreach (IItemPickerItem item in items)
		{
			if (Ugc.Core.Utils.IsUgcItem(item.ID))
			{
				result.Add(item);
			}
		}

		return result;
	}
}
