using System.Collections.Generic;
using Inventory.Interfaces;

/// <summary>
/// The items carrying at least one of several tags.
/// </summary>
public class MultiTagItemPickerCategory : ItemPickerCategory
{
	public string[] Tags { get; private set; }

	public MultiTagItemPickerCategory(string[] tags) : base(CategoryType.Tag)
	{
		Tags = tags ?? new string[0];
	}

	public override List<IItemPickerItem> FilterItems(List<IItemPickerItem> items)
	{
		var result = new List<IItemPickerItem>();
		if (items == null)
		{
			return result;
		}

		var tagIndices = new List<int>(Tags.Length);
		foreach (string tag in Tags)
		{
			int index = ShopItem.DefaultLookupTable.TagMap.IndexOf(tag);
			if (index >= 0)
			{
				tagIndices.Add(index);
			}
		}

		foreach (IItemPickerItem item in items)
		{
			if (tagIndices.Exists(item.ContainsTag))
			{
				result.Add(item);
			}
		}

		return result;
	}
}
