using System.Collections.Generic;
using Brivator;
using Inventory.Interfaces;

/// <summary>
/// The shop item as the item picker and the avatar take it: its tags as a list and whether it is an item the
/// avatar wears by default in its slot (the avatar configuration's default items, either gender).
/// </summary>
public sealed partial class ShopItem : IItemPickerItem, IEquipmentItem
{
	IList<int> IItemPickerItem.Tags => Tags;

	public bool IsDefaultItem
	{
		get
		{
			string slot = GetActualSubcategory();
			return AvakinConfigJson.GetDefaultItem(slot, true) == ID || AvakinConfigJson.GetDefaultItem(slot, false) == ID;
		}
	}
}
