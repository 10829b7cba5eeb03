using System;
using System.Collections.Generic;
using Inventory.Interfaces;
using States.ItemPicker;

/// <summary>
/// The data holder of the shop's states: the shared filtering of BaseItemPickerDataHolder, with the
/// shop's sort styles set by the states.
/// </summary>
public class ShopItemPickerDataHolder : BaseItemPickerDataHolder
{
	public ShopItemPickerDataHolder(Action<IItemPickerItem, List<string>> itemCallback) : base(itemCallback)
	{
	}
}
