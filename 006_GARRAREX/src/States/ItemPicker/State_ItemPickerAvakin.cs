using System.Collections.Generic;
using Inventory.Interfaces;

/// <summary>
/// The item list of a picker that dresses the avatar: pressing an item puts it on in its slot, and
/// pressing the one worn takes it off; every worn item shows as selected.
/// </summary>
public class State_ItemPickerAvakin : State_ItemPickerItemBase
{
	public State_ItemPickerAvakin()
	{
		Id = "State_ItemPickerAvakin";
	}

	protected override List<string> GetSelected()
	{
		var result = new List<string>();
		foreach (IItemPickerItem item in m_DataHolder.GetCurrent().Equipped.Values)
		{
			if (item != null)
			{
				result.Add(item.ID);
			}
		}

		return result;
	}

	protected override List<string> Select(IItemPickerItem item)
	{
		ItemPickerData current = m_DataHolder.GetCurrent();
		bool worn = current.Equipped.TryGetValue(item.GetActualSubcategory(), out IItemPickerItem equipped) && equipped != null && equipped.ID == item.ID;
		if (worn && !current.AlwaysTryAndSelect)
		{
			current.Unequip(item);
		}
		else
		{
			current.Equip(item);
		}

		return GetSelected();
	}
}
