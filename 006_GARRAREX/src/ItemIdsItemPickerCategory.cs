using System.Collections.Generic;
using Inventory.Interfaces;

/// <summary>
/// A category of the items whose ids it holds, in the order of its ids (a search's ranking, the
/// newest purchase first), which the picker's sort keeps.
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
		OverrideSort = true;
	}

	public override List<IItemPickerItem> FilterItems(List<IItemPickerItem> items)
	{
		var result = new List<IItemPickerItem>();
		if (items == null)
		{
			return result;
		}

		var byId = new Dictionary<string, IItemPickerItem>(items.Count);
		foreach (IItemPickerItem item in items)
		{
			byId[item.ID] = item;
		}

		foreach (string id in ItemIds)
		{
			if (byId.TryGetValue(id, out IItemPickerItem item) && !result.Contains(item))
			{
				result.Add(item);
			}
		}

		return result;
	}
}
