using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.UI.Panels;
using Inventory.Interfaces;
using States.ItemPicker;

/// <summary>
/// The item picker's filter: the brands of the items shown, any of which can be chosen, and a search
/// of the items by name. Viewing the chosen brands filters the data again; the search narrows the
/// list at once.
/// </summary>
public class State_ItemPickerFilter : State
{
	private ItemPickerDataHolder m_DataHolder;
	private Panel_ItemPickerFilter m_Panel;
	private string m_Search = string.Empty;

	public State_ItemPickerFilter()
	{
		Id = "State_ItemPickerFilter";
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
		m_Panel = Services.UIManager.Push<Panel_ItemPickerFilter>();
		m_Panel.Initialise(m_DataHolder, m_DataHolder.GetCurrent().PriceDisplayType);
		m_Panel.OnBrandPressed = OnBrandPressed;
		m_Panel.OnViewBrandsPressed = OnViewBrandsPressed;
		m_Panel.OnClearBrandsPressed = OnClearBrandsPressed;
		m_Panel.OnSearchEnded = OnSearchEnded;
		m_Panel.OnClearSearchPressed = OnClearSearchPressed;
		m_Panel.SetupBrandData(GetBrands(), m_DataHolder.GetBrands(), false);
		RefreshItems();
	}

	protected override void OnExit()
	{
		BaseItemPickerDataHolder.OnItemDataFiltered -= OnFiltered;
		Services.UIManager.Pop(m_Panel);
	}

	/// <summary>The brands of the items the data shows, by name.</summary>
	private List<BrandItem> GetBrands()
	{
		var ids = new HashSet<string>();
		var brands = new List<BrandItem>();
		foreach (IItemPickerItem item in m_DataHolder.GetItems(false, false))
		{
			if (string.IsNullOrEmpty(item.BrandID) || !ids.Add(item.BrandID))
			{
				continue;
			}

			BrandItem brand = Services.Shop.GetBrandItem(item.BrandID);
			if (brand != null)
			{
				brands.Add(brand);
			}
		}

		brands.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
		return brands;
	}

	private void OnBrandPressed(BrandItem brand)
	{
		m_DataHolder.ToggleBrand(brand.ID);
		m_Panel.RefreshBrandCells(m_DataHolder.GetBrands(), false);
	}

	private void OnClearBrandsPressed()
	{
		m_DataHolder.ClearBrands();
		m_Panel.RefreshBrandCells(m_DataHolder.GetBrands(), false);
	}

	/// <summary>Filters the data again with the chosen brands, then shows what is left.</summary>
	private void OnViewBrandsPressed()
	{
		m_DataHolder.GetCurrent().IsDirty = true;
		BaseItemPickerDataHolder.OnItemDataFiltered += OnFiltered;
		m_DataHolder.RefreshCurrent();
	}

	private void OnFiltered()
	{
		BaseItemPickerDataHolder.OnItemDataFiltered -= OnFiltered;
		m_Panel.SetBrandBarState(true);
		RefreshItems();
	}

	private void OnSearchEnded(string text)
	{
		m_Search = text?.Trim() ?? string.Empty;
		m_Panel.ToggleClearSearchButton(m_Search.Length > 0);
		RefreshItems();
	}

	private void OnClearSearchPressed()
	{
		m_Panel.ClearInputField();
		OnSearchEnded(string.Empty);
	}

	/// <summary>The data's items whose name holds the search text, whatever its case.</summary>
	private void RefreshItems()
	{
		var items = new List<IItemPickerItem>();
		foreach (IItemPickerItem item in m_DataHolder.GetItems())
		{
			if (m_Search.Length == 0 || (item.Name != null && item.Name.IndexOf(m_Search, StringComparison.OrdinalIgnoreCase) >= 0))
			{
				items.Add(item);
			}
		}

		m_Panel.RefreshItems(items, ItemPickerExternalHandler.Selected ?? new List<string>());
	}
}
