using System;
using System.Collections.Generic;
using GARRAREX.UI.Panels;
using Inventory.Interfaces;
using States.ItemPicker;

/// <summary>
/// The data holder of State_ItemPicker: what the picker is open for (its style), the avatar it
/// dresses, the panel it shows in, and the checks and callbacks the opener handed in.
/// </summary>
public class ItemPickerDataHolder : BaseItemPickerDataHolder
{
	public ItemPickerState Style { get; private set; }

	/// <summary>A panel to show in instead of a new Panel_ItemPicker, or null.</summary>
	public Panel_ItemPicker PanelOverride;

	/// <summary>True when the player may leave with no prompt.</summary>
	public Func<bool> OnAttemptLeave;

	public Action OnExtraReturnAction;

	/// <summary>Raised when Equip puts an item on or takes it off (the picker's setup equips what the avatar wears).</summary>
	public Action OnEquipChanged;

	public EditableAvakin EditableAvakin { get; private set; }

	public CameraSystem2.ICameraBase Camera { get; private set; }

	public Func<IItemPickerItem, bool> ItemLockCheck { get; private set; }

	public Func<IItemPickerItem, string> ItemOverlayCheck { get; private set; }

	public Func<ItemPickerCategory, bool> CategoryLockCheck { get; private set; }

	public Func<ItemPickerCategory, string> CategoryOverlayCheck { get; private set; }

	public Action<ItemPickerCategory> CategoryPressed { get; private set; }

	/// <summary>How the current data shows prices; Default while there is none.</summary>
	public ItemPickerData.PriceDisplay PriceDisplayType => GetCurrent()?.PriceDisplayType ?? ItemPickerData.PriceDisplay.Default;

	public ItemPickerDataHolder(ItemPickerState style, Action<IItemPickerItem, List<string>> itemCallback) : base(itemCallback)
	{
		Style = style;
	}

	/// <summary>
	/// After a data was dropped, the one shown next is marked dirty, so it is filtered again rather
	/// than taken as it was.
	/// </summary>
	public void DirtyNextData(ItemPickerData removed)
	{
		ItemPickerData next = GetCurrent();
		if (next != null && next != removed)
		{
			next.IsDirty = true;
		}
	}

	/// <summary>
	/// Puts the item on in its slot; without forceEquip, pressing the one worn takes it off instead.
	/// </summary>
	public void Equip(bool forceEquip, IItemPickerItem item)
	{
		if (item == null)
		{
			return;
		}

		if (!forceEquip && IsEquip(item))
		{
			GetCurrent().Unequip(item);
			OnEquipChanged?.Invoke();
			return;
		}

		GetCurrent().Equip(item);
		OnEquipChanged?.Invoke();
	}

	/// <summary>True when the item is the one worn in its slot (a hand item: in either hand).</summary>
	public bool IsEquip(IItemPickerItem item)
	{
		return item != null
		       && (GetCurrent().Equipped.TryGetValue(item.GetActualSubcategory(), out IItemPickerItem equipped)
		           && equipped != null && equipped.ID == item.ID
		           || Valmetix.HandSlots.EitherHandEquipped(GetCurrent().Equipped, item));
	}

	public void ResetEquipList()
	{
		GetCurrent()?.UnequipAll();
	}

	public void SetEditableAvakin(EditableAvakin avakin)
	{
		EditableAvakin = avakin;
	}

	public void SetCamera(CameraSystem2.ICameraBase camera)
	{
		Camera = camera;
	}

	public void AddItemLockCheck(Func<IItemPickerItem, bool> check)
	{
		ItemLockCheck = check;
	}

	public void AddItemOverlayCheck(Func<IItemPickerItem, string> check)
	{
		ItemOverlayCheck = check;
	}

	public void AddCategoryLockCheck(Func<ItemPickerCategory, bool> check)
	{
		CategoryLockCheck = check;
	}

	public void AddCategoryOverlayCheck(Func<ItemPickerCategory, string> check)
	{
		CategoryOverlayCheck = check;
	}

	public void AddCategoryPressed(Action<ItemPickerCategory> pressed)
	{
		CategoryPressed = pressed;
	}
}
