using System.Collections.Generic;
using Inventory.Interfaces;

/// <summary>
/// A category that only folds others: the picker fills it with the union of its children's items.
/// Its own filter drops items carrying an excluded tag or of an excluded type.
/// </summary>
public class FolderItemPickerCategory : ItemPickerCategory
{
	private List<int> m_ExcludeTags;
	private List<int> m_ExcludeTypes;

	public FolderItemPickerCategory() : base(CategoryType.Tag)
	{
	}

	/// <summary>Tag indices of ShopItem.DefaultLookupTable.TagMap.</summary>
	public void SetExcludeTags(List<int> tags)
	{
		m_ExcludeTags = tags;
	}

	/// <summary>Type indices, as IItemPickerItem.Type gives them.</summary>
	public void SetExcludeType(List<int> types)
	{
		m_ExcludeTypes = types;
	}

	public override List<IItemPickerItem> FilterItems(List<IItemPickerItem> items)
	{
		var result = new List<IItemPickerItem>(items?.Count ?? 0);
		if (items == null)
		{
			return result;
		}

		foreach (IItemPickerItem item in items)
		{
			if (m_ExcludeTypes != null && m_ExcludeTypes.Contains(item.Type))
			{
				continue;
			}

			if (m_ExcludeTags != null && m_ExcludeTags.Exists(item.ContainsTag))
			{
				continue;
			}

			result.Add(item);
		}

		return result;
	}
}
