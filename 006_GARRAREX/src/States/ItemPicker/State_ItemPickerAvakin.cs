using System.Collections.Generic;
using Cysharp.Threading.Tasks;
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
		EditableAvakin avakin = m_DataHolder.EditableAvakin;
		if (worn && !current.AlwaysTryAndSelect)
		{
			current.Unequip(item);
			if (avakin != null && item is IEquipmentItem wornItem)
			{
				avakin.RemoveItem(wornItem, true);
			}
		}
		else
		{
			current.Equip(item);
			if (avakin != null && item is IEquipmentItem equipment)
			{
				avakin.Equip(equipment, equipment.SlotName).ToUniTask().Forget();
			}
		}

		return GetSelected();
	}
}
