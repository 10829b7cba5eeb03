using System.Collections.Generic;
using Inventory.Interfaces;

/// <summary>
/// The items of the ids it holds (the player's recent purchases); dirty while its ids have changed
/// since the picker last filtered it.
/// </summary>
public class RecentPurchaseItemPickerCategory : ItemIdsItemPickerCategory
{
	public bool IsDirty { get; set; }

	public override List<IItemPickerItem> FilterItems(List<IItemPickerItem> items)
	{
		IsDirty = false;
		return base.FilterItems(items);
	}
}
