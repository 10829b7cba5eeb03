using System.Collections.Generic;
using GARRAREX;
using GARRAREX.UI.Panels;
using Inventory.Interfaces;

/// <summary>
/// The item list of a picker that picks one item (the shop's, a single choice): the pressed item is
/// the one selected, and the item window shows it (its Buy with the price for an item not owned).
/// </summary>
public class State_ItemPickerItems : State_ItemPickerItemBase
{
	public State_ItemPickerItems()
	{
		Id = "State_ItemPickerItems";
	}

	protected override List<string> GetSelected()
	{
		return State_ItemPicker.CurrentItem != null ? new List<string> { State_ItemPicker.CurrentItem.ID } : new List<string>();
	}

	protected override List<string> Select(IItemPickerItem item)
	{
		Services.UIManager.Get<Panel_ItemPicker>()?.ItemPanel?.UpdateWithItem(State_ItemPicker.GetItemType(item), item);
		return new List<string> { item.ID };
	}
}
