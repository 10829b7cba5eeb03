/*
 * Walks down the category tree one level per press. Pressing a row appends that category to the
 * data holder's route. If the category has visible children, they are listed in the scroller; if
 * not, the items state is pushed with the same holder. Return calls PopAndAttemptBackOut and exits
 * the whole picker once the route has fewer than two entries; otherwise it redraws. m_Categories
 * and m_CellData are rebuilt together and stay index-aligned with the scroller rows.
 */
using EnhancedUI.EnhancedScroller;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;
using System.Collections.Generic;
using UnityEngine;

public class DanceItemPickerState_Categories : DanceItemPickerState_Base
{
	private const string SCOPE_KEY = "category";

	private List<ItemPickerCategory> m_Categories;

	private List<DanceItemPickerCellData_Category> m_CellData;

	public override void AttachData(object obj)
	{
		if (obj == null)
		{
			return;
		}
		DanceItemPickerDataHolder danceItemPickerDataHolder = obj as DanceItemPickerDataHolder;
		if (danceItemPickerDataHolder != null)
		{
			m_DataHolder = danceItemPickerDataHolder;
		}
	}

	protected override void OnResume()
	{
		m_View = m_DataHolder.m_BaseView;
		// The title uses the lowercased current ID here, while RefreshPanel passes the ID
		// unchanged.
		m_View.SetTitleText(m_DataHolder.GetTagLocalisation(m_DataHolder.GetCurrent().Id.ToLower()));
		m_View.ToggleTopArea(false);
		m_View.ToggleFavouriteButton(false);
		m_View.EnableFilterButton(false);
		m_View.SetDummyFolderActive(false);
		// Assigning the handler replaces any earlier one, so only this state fills scroller cells
		// while it is active.
		m_View.ScrollerCellHandlingEvent = CellHandling;
		m_DataHolder.OnReturnPressed = OnReturnPressed;
		ChangeToCategory(m_DataHolder);
	}

	protected override void OnSuspend()
	{
		m_View.ScrollerCellHandlingEvent -= CellHandling;
		m_DataHolder.OnReturnPressed -= OnReturnPressed;
	}

	protected override void OnReset()
	{
		ChangeToCategory(m_DataHolder);
	}

	private void CellHandling(EnhancedScrollerCellView cell, int index)
	{
		// Every cell is cast to the category view, and the index reads m_CellData from the most
		// recent RefreshPanel.
		DanceItemPickerCellView_Category danceItemPickerCellView_Category = (DanceItemPickerCellView_Category)(object)cell;
		danceItemPickerCellView_Category.Initialise(m_CellData[index]);
		danceItemPickerCellView_Category.m_OnPressed = OnCellPressed;
	}

	private void OnCellPressed(int index)
	{
		ItemPickerCategory itemPickerCategory = m_Categories[index];
		// Pressing the category already at the end of the route does nothing, so the route never
		// repeats it back to back.
		if (m_DataHolder != null && m_DataHolder.GetLastRoute() != itemPickerCategory)
		{
			m_DataHolder.AddRoute(itemPickerCategory);
			ChangeToCategory(itemPickerCategory);
		}
	}

	private void ChangeToCategory(DanceItemPickerDataHolder data)
	{
		if (data == null)
		{
			return;
		}
		// The decision is made from the last route entry, so a holder whose route ends on a leaf
		// goes straight to the items state.
		if (data.GetLastRoute().HasVisibleChildren(data.GetCurrent()))
		{
			RefreshPanel(data);
		}
		else
		{
			PushItemState(data);
		}
	}

	private void ChangeToCategory(ItemPickerCategory key)
	{
		if (key.HasVisibleChildren(m_DataHolder.GetCurrent()))
		{
			RefreshPanel(m_DataHolder);
		}
		else
		{
			PushItemState(m_DataHolder);
		}
	}

	private void PushItemState(DanceItemPickerDataHolder data)
	{
		base.m_OwningManager.Push<DanceItemPickerState_Items>(data);
	}

	private void RefreshPanel(DanceItemPickerDataHolder data)
	{
		// While the animation lock is active, the panel is left as it was and no rows are rebuilt.
		if (!LiveDrawerState_DanceItemPicker.IsAnimationLockedState())
		{
			m_View.SetTitleText(m_DataHolder.GetTagLocalisation(m_DataHolder.GetCurrent().Id));
			m_Categories = GetCategories();
			m_CellData = new List<DanceItemPickerCellData_Category>();
			for (int i = 0; i < m_Categories.Count; i++)
			{
				string tagLocalisation = m_DataHolder.GetTagLocalisation(m_Categories[i].Key);
				// The folder name is the key without "SHOPTYPE_", e.g. "SHOPTYPE_DANCE" becomes
				// "DANCE".
				string folder = m_Categories[i].Key.Replace("SHOPTYPE_", "");
				string key = m_Categories[i].Key;
				// The row index i lets a press map back to m_Categories[i] in OnCellPressed.
				m_CellData.Add(new DanceItemPickerCellData_Category(tagLocalisation, folder, key, i));
			}
			m_View.AddCellInformation(GARRAREXAbstractScrollData.CastToInterface(m_CellData));
			m_View.PopulateScroller(m_Categories.Count);
			m_View.EnableFilterButton(false, false);
		}
	}

	private void OnReturnPressed()
	{
		if (m_DataHolder != null)
		{
			m_DataHolder.PopAndAttemptBackOut();
			// A route of fewer than two entries, e.g. only the root, closes the picker instead of
			// redrawing it.
			if (m_DataHolder.GetCurrent().Route.Count < 2)
			{
				m_DataHolder.ExitState.AttemptInvoke();
			}
			else
			{
				RefreshPanel(m_DataHolder);
			}
		}
	}

	private List<ItemPickerCategory> GetCategories()
	{
		List<ItemPickerCategory> result = new List<ItemPickerCategory>();
		// Without a last route the result is an empty list. Otherwise the children pass through
		// CheckForDisabledChildren, and each one gets the current data's ExtraInfo.
		ItemPickerCategory lastRoute = m_DataHolder.GetLastRoute();
		if (lastRoute != null)
		{
			result = ItemPickerCategory.CheckForDisabledChildren(m_DataHolder.GetCurrent(), lastRoute.GetChildrenCategories(m_DataHolder.GetCurrent()));
			if (result != null)
			{
				for (int i = 0; i < result.Count; i++)
				{
					result[i].SetExtraData(m_DataHolder.GetCurrent().ExtraInfo);
				}
			}
		}
		return result;
	}
}
