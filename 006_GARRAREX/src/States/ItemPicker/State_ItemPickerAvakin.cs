using System.Collections;
using System.Collections.Generic;
using System;
using AvakinBody;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using Inventory.Interfaces;
using UnityEngine;

/// <summary>
/// The item list of a picker that dresses the avatar: pressing an item puts it on in its slot, and
/// pressing the one worn takes it off (unless its slot must hold something); every worn item shows as selected. The item window shows the pressed item's
/// Details (the slot's placement sliders) and Colour (its colours; a skin the skin tones) buttons, which open the item
/// list's property panel; its Back closes it and tells the opener whether the look now differs.
/// </summary>
public class State_ItemPickerAvakin : State_ItemPickerItemBase
{
	public State_ItemPickerAvakin()
	{
		Id = "State_ItemPickerAvakin";
	}

	private ItemPickerItemWindow m_ItemWindow;

	protected override void OnEnter()
	{
		base.OnEnter();
		m_ItemWindow = Services.UIManager.Get<Panel_ItemPicker>()?.ItemPanel;
		if (m_ItemWindow != null)
		{
			m_ItemWindow.OnDetailsPressed = OnDetailsPressed;
			m_ItemWindow.OnColour1Pressed = OnColourPressed;
		}
		m_Panel.PropertyPanel.OnBackPressed = ClosePropertyPanel;
		m_Panel.PropertyPanel.OnColourPressed = OnColourChosen;
		m_Panel.PropertyPanel.gameObject.SetActive(false);
		State_ItemPicker.OnItemRemove = RemoveTriedItem;
		State_ItemPicker.OnPurchaseComplete = CountBoughtItems;
	}

	protected override void OnExit()
	{
		if (m_ItemWindow != null)
		{
			m_ItemWindow.OnDetailsPressed = null;
			m_ItemWindow.OnColour1Pressed = null;
		}
		if (State_ItemPicker.OnItemRemove == RemoveTriedItem)
		{
			State_ItemPicker.OnItemRemove = null;
		}
		if (State_ItemPicker.OnPurchaseComplete == CountBoughtItems)
		{
			State_ItemPicker.OnPurchaseComplete = null;
		}
		base.OnExit();
	}

	/// <summary>
	/// The purchase offer's Buy (State_ItemPicker.OnPurchaseComplete): the items bought, tried on until now, count as
	/// worn, so the save goes on with them; the list shows them worn and the opener hears the outfit as after a press
	/// (a contest checks its requirements again), as State_ItemPicker re-selects after a removal.
	/// </summary>
	private void CountBoughtItems(PurchaseManager.ePurchaseState state, IEnumerable<IItemPickerItem> items)
	{
		if (state != PurchaseManager.ePurchaseState.Success || items == null)
		{
			return;
		}
		foreach (IItemPickerItem item in items)
		{
			m_DataHolder.Equip(true, item);
		}
		ItemPickerExternalHandler.SetSelected(GetSelected());
		m_DataHolder.OnItemSelected?.Invoke(State_ItemPicker.CurrentItem, GetSelected());
	}

	/// <summary>
	/// The purchase offer's Remove (State_ItemPicker.OnItemRemove): the item tried on but not owned comes off, the avakin
	/// wears again what the picker counts as worn in that slot, which becomes the current item (so leaving is allowed);
	/// with nothing worn there the slot is left empty.
	/// </summary>
	private void RemoveTriedItem(IItemPickerItem item, BaseItemPickerData.PickerType type, Action onRemoved)
	{
		EditableAvakin avakin = m_DataHolder.EditableAvakin;
		if (item != null && m_DataHolder.GetCurrent().Equipped.TryGetValue(item.GetActualSubcategory(), out IItemPickerItem worn) && worn != null && worn.ID != item.ID)
		{
			if (avakin != null && worn is IEquipmentItem kept)
			{
				IEnumerator equip = avakin.Equip(kept, kept.SlotName);
				equip.MoveNext();
				equip.ToUniTask().Forget();
			}
			State_ItemPicker.CurrentItem = worn;
		}
		else if (avakin != null && item is IEquipmentItem tried)
		{
			avakin.RemoveItem(tried, true);
		}
		onRemoved?.Invoke();
	}

	private void OnDetailsPressed()
	{
		if (m_DataHolder.EditableAvakin != null && State_ItemPicker.CurrentItem is IEquipmentItem item && Enum.TryParse(item.SlotName, out AvakinEnums.eSlots slot))
		{
			m_Panel.PropertyPanel.Setup(Brivator.Localisation.GetText(EAConstants.GetLocalisationKey(slot)), slot, ItemPickerProperties.State.Detail, m_DataHolder.EditableAvakin, null, default);
			m_ItemWindow.SelectModifiableButtons(ModifiableDetails.Details);
		}
	}

	private void OnColourPressed()
	{
		EditableAvakin avakin = m_DataHolder.EditableAvakin;
		if (avakin == null || Valmetix.SkinColour.SetupSkinColourPicker(m_Panel.PropertyPanel, m_ItemWindow, State_ItemPicker.CurrentItem, avakin))
		{
			return;
		}
		if (State_ItemPicker.CurrentItem is IEquipmentItem item && Enum.TryParse(item.SlotName, out AvakinEnums.eSlots slot))
		{
			m_Panel.PropertyPanel.Setup(Brivator.Localisation.GetText(EAConstants.GetLocalisationKey(slot)), slot, ItemPickerProperties.State.ColourOne, avakin, item.ColorParams, item.ColorParams != null ? item.ColorParams.DefaultColorAsColor32 : new Color32(255, 255, 255, 255));
			m_ItemWindow.SelectModifiableButtons(ModifiableDetails.Colour1);
		}
	}

	private void OnColourChosen(Color colour)
	{
		m_DataHolder.EditableAvakin?.ChangeItemColour(m_Panel.PropertyPanel.Slot.ToString(), colour);
	}

	private void ClosePropertyPanel()
	{
		m_Panel.PropertyPanel.gameObject.SetActive(false);
		m_ItemWindow?.SelectModifiableButtons(ModifiableDetails.None);
		ItemPickerExternalHandler.EnterChanged(m_DataHolder.EditableAvakin != null && m_DataHolder.EditableAvakin.HasUnSavedChanges);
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
		// A hand item goes to the hand the item window's hand button targets (HandSlots).
		string slot = Valmetix.HandSlots.Map(item.GetActualSubcategory());
		bool worn = current.Equipped.TryGetValue(slot, out IItemPickerItem equipped) && equipped != null && equipped.ID == item.ID;
		// The avakin being dressed wears the selection: its config takes the item at once (the first step of the
		// equip), the rest of the equip rebuilds the avakin.
		EditableAvakin avakin = m_DataHolder.EditableAvakin;
		if (worn && item is IEquipmentItem kept && !EAConstants.IsRemovable(kept.SlotName))
		{
			// A slot that must hold something keeps its item: pressing the one worn only makes it the current item.
		}
		else if (worn && !current.AlwaysTryAndSelect)
		{
			current.Unequip(item);
			if (avakin != null && item is IEquipmentItem removed)
			{
				if (slot == removed.SlotName)
				{
					avakin.RemoveItem(removed, true);
				}
				else
				{
					avakin.Unequip(slot, true);
				}
			}
		}
		else
		{
			// An item not owned is only tried on: the avakin wears it, the picker does not count it as equipped
			// (leaving or saving then offers to buy it).
			if (Services.User.IsItemOwned(item, true) || current.PriceDisplayType == ItemPickerData.PriceDisplay.Never)
			{
				current.Equip(item);
			}
			if (avakin != null && item is IEquipmentItem equipment)
			{
				IEnumerator equip = avakin.Equip(equipment, slot);
				equip.MoveNext();
				equip.ToUniTask().Forget();
			}
		}

		m_ItemWindow?.UpdateWithItem(BaseItemPickerData.PickerType.Avakin, item);
		return GetSelected();
	}
}
