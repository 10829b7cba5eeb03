using System.Collections.Generic;
using Inventory.Interfaces;

/// <summary>
/// The "all" child of a tag category: it keeps every item of its parent.
/// </summary>
public class AllTagItemPickerCategory : TagItemPickerCategory
{
	public AllTagItemPickerCategory() : base(CategoryType.AllTag)
	{
	}

	public override List<IItemPickerItem> FilterItems(List<IItemPickerItem> items)
	{
		return items != null ? new List<IItemPickerItem>(items) : new List<IItemPickerItem>();
	}
}
