using System.Collections.Generic;
using CameraSystem2;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.UI;
using Inventory.Interfaces;

/// <summary>
/// The item picker's item list, shared by its two kinds: the items of the route's last category (or
/// the data's override items), with the locks and overlays the opener asked for. Pressing an item
/// selects it, makes it the picker's current item and hands it to the opener.
/// </summary>
public abstract class State_ItemPickerItemBase : State
{
	/// <summary>Which of the item window's editing buttons is chosen.</summary>
	public enum ModifiableDetails
	{
		None,
		Colour1,
		Colour2,
		Details
	}

	protected ItemPickerDataHolder m_DataHolder;
	protected Panel_ItemPickerItems m_Panel;

	/// <summary>The ids shown as selected (equipped).</summary>
	protected List<string> m_Selected = new List<string>();

	/// <summary>Points the picker camera back at the avatar, as it is on entering the picker.</summary>
	public static void ResetFocus()
	{
		CameraManager cameraManager = Services.CameraManager;
		eCameraType cameraType = cameraManager.GetActiveExclusiveCameraType();
		EAConstants.ItemPickerSettings.Find(x => x.Name.Equals("_INVALID"))?.SetCameraFocus(cameraType, CameraFocusSetting.eFocus.ItemPicker);
	}

	public override void AttachData(object obj)
	{
		if (obj is ItemPickerDataHolder holder)
		{
			m_DataHolder = holder;
		}
	}

	protected override void OnEnter()
	{
		m_Panel = Services.UIManager.Push<Panel_ItemPickerItems>();
		ItemPickerData current = m_DataHolder.GetCurrent();
		m_Panel.Initialise(m_DataHolder, current.PriceDisplayType);
		m_Panel.OnItemSelected = OnItemCellPressed;
		m_Panel.OnLockItemCheck = m_DataHolder.ItemLockCheck;
		m_Panel.OnItemOverlayCheck = m_DataHolder.ItemOverlayCheck;
		m_Selected = ItemPickerExternalHandler.Selected != null ? new List<string>(ItemPickerExternalHandler.Selected) : GetSelected();
		// The list may open before the picker's setup has equipped what the avatar wears: the cells follow it then.
		m_DataHolder.OnEquipChanged = OnEquipChanged;
		Refresh();
	}

	private void OnEquipChanged()
	{
		m_Selected = GetSelected();
		m_Panel.RefreshCells(m_Selected);
	}

	protected override void OnReset()
	{
		m_Selected = GetSelected();
		Refresh();
	}

	protected override void OnResume()
	{
		m_Panel.Show(true);
		Refresh();
	}

	protected override void OnSuspend()
	{
		m_Panel.Hide(true, false);
	}

	protected override void OnExit()
	{
		if (m_DataHolder.OnEquipChanged == OnEquipChanged)
		{
			m_DataHolder.OnEquipChanged = null;
		}
		Services.UIManager.Pop(m_Panel);
	}

	/// <summary>The ids this kind shows as selected when it opens.</summary>
	protected abstract List<string> GetSelected();

	/// <summary>Takes in the pressed item; the ids to show as selected afterwards.</summary>
	protected abstract List<string> Select(IItemPickerItem item);

	private void Refresh()
	{
		ItemPickerData current = m_DataHolder.GetCurrent();
		List<IItemPickerItem> items = m_DataHolder.GetItems();
		m_Panel.SetNoItemText(items.Count == 0 ? current?.NoItemsText ?? string.Empty : string.Empty);
		m_Panel.RefreshItems(items, m_Selected);
	}

	private void OnItemCellPressed(ItemPickerItemCell cell)
	{
		IItemPickerItem item = cell?.Data;
		if (item == null)
		{
			return;
		}

		m_Selected = Select(item);
		ItemPickerExternalHandler.SetSelected(m_Selected);
		State_ItemPicker.CurrentItem = item;
		m_DataHolder.AddRecent(item);
		m_Panel.RefreshCells(m_Selected);
		m_DataHolder.OnItemSelected?.Invoke(item, m_Selected);
	}
}
