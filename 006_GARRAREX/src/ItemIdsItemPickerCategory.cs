using System.Collections.Generic;
using Inventory.Interfaces;

/// <summary>
/// A category of the items whose ids it holds, kept in the order of the given items.
/// </summary>
public class ItemIdsItemPickerCategory : ItemPickerCategory
{
	public List<string> ItemIds { get; set; }

	public ItemIdsItemPickerCategory() : this(new List<string>())
	{
	}

	public ItemIdsItemPickerCategory(List<string> itemIds) : base(CategoryType.Item)
	{
		ItemIds = itemIds ?? new List<string>();
	}

	public override List<IItemPickerItem> FilterItems(List<IItemPickerItem> items)
	{
		var result = new List<IItemPickerItem>();
		if (items == null)
		{
			return result;
		}

		var ids = new HashSet<string>(ItemIds);
		foreach (IItemPickerItem item in items)
		{
			if (ids.Contains(item.ID))
			{
				result.Add(item);
			}
		}

		return result;
	}
}
