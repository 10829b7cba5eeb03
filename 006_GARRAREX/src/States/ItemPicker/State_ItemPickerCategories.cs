using System.Collections.Generic;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using States.ItemPicker;

/// <summary>
/// The item picker's category list: the children of the route's last category that are not
/// disabled (and, where the data ignores empty categories, that hold items). Pressing one goes down
/// the route to it; a category with nothing further to list opens its items.
/// </summary>
public class State_ItemPickerCategories : State
{
	private ItemPickerDataHolder m_DataHolder;
	private Panel_ItemPickerCategories m_Panel;

	public State_ItemPickerCategories()
	{
		Id = "State_ItemPickerCategories";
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
		m_Panel = Services.UIManager.Push<Panel_ItemPickerCategories>();
		m_Panel.OnCellPressed = OnCategoryPressed;
		m_Panel.OnCategoryLockCheck = m_DataHolder.CategoryLockCheck;
		m_Panel.OnCategoryOverlayCheck = m_DataHolder.CategoryOverlayCheck;
		Refresh();
	}

	protected override void OnReset()
	{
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
		Services.UIManager.Pop(m_Panel);
	}

	/// <summary>The categories to list under the route's last category, in their order.</summary>
	public static List<ItemPickerCategory> GetVisibleCategories(ItemPickerData data, ItemPickerCategory parent)
	{
		var result = new List<ItemPickerCategory>();
		if (data == null || parent == null)
		{
			return result;
		}

		List<ItemPickerCategory> children = ItemPickerCategory.CheckForDisabledChildren(data, parent.GetChildrenCategories(data));
		if (children == null)
		{
			return result;
		}

		foreach (ItemPickerCategory child in children)
		{
			if (!data.IgnoreEmptyCategories || child is FolderItemPickerCategory || (child.Items != null && child.Items.Count > 0))
			{
				result.Add(child);
			}
		}

		return result;
	}

	private void Refresh()
	{
		ItemPickerData current = m_DataHolder.GetCurrent();
		m_Panel.Initialise(m_DataHolder, GetVisibleCategories(current, current?.GetLast()));
	}

	private void OnCategoryPressed(ItemPickerCategory category)
	{
		// Pressing the category already at the end of the route does nothing.
		if (category == null || m_DataHolder.GetLastRoute() == category)
		{
			return;
		}

		m_DataHolder.CategoryPressed.AttemptInvoke(category);
		m_DataHolder.AddRoute(category);

		ItemPickerData current = m_DataHolder.GetCurrent();
		if (category.HasVisibleChildren(current) && m_DataHolder.GetBrands().Count == 0)
		{
			Refresh();
			return;
		}

		switch (m_DataHolder.Style)
		{
			case ItemPickerState.Edit:
			case ItemPickerState.Inspect:
			case ItemPickerState.NewAccount:
			case ItemPickerState.Fashion:
				m_OwningManager.Push<State_ItemPickerAvakin>(m_DataHolder);
				break;
			default:
				m_OwningManager.Push<State_ItemPickerItems>(m_DataHolder);
				break;
		}
	}
}
