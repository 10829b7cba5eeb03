/*
 * Shows a scrolling list of item-picker categories and decides how each category cell looks.
 * Initialise stores the category list and hands CellHandling to the scroller. The scroller then
 * calls CellHandling for each index it shows, and that method asks the owner's lock and overlay
 * callbacks about the category. OnScreenSizeChanged keeps the panel width at the breakpoint size,
 * and HandleUINavigation turns Up/Down input into scroll velocity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	public class Panel_ItemPickerCategories : Panel
	{
		[SerializeField] private GARRAREXEnhancedScroller m_ItemScroller = null;
		[SerializeField] private RectTransform m_AdjustablePanel = null;

		/// <summary>
		/// Holds the last list passed to Initialise; CellHandling indexes into it, so it must be
		/// set before the scroller asks for any cells.
		/// </summary>
		private List<ItemPickerCategory> m_Categories;

		public Action<ItemPickerCategory> OnCellPressed;

		/// <summary>
		/// Owner-supplied test for each category; if no callback is set, every cell is shown
		/// locked.
		/// </summary>
		public Func<ItemPickerCategory, bool> OnCategoryLockCheck;
		public Func<ItemPickerCategory, string> OnCategoryOverlayCheck;

		private void OnEnable()
		{
			OnScreenSizeChanged();
		}

		public void Initialise(ItemPickerDataHolder data, List<ItemPickerCategory> categories)
		{
			// The comparison runs before m_Categories is overwritten, because it needs the
			// previous list to compare against.
			bool categoriesAreTheSame = CategoryCompare(categories);
			m_Categories = categories;
			m_ItemScroller.CellHandling = CellHandling;
			
			// The reload happens only when CategoryCompare returned true, which it does when the
			// lists differ.
			if (categoriesAreTheSame)
			{
				m_ItemScroller.Reload(m_Categories?.Count ?? 0);
			}
		}

		/// <summary>
		/// Returns true when the lists differ: either list is null, the counts differ, or an Id in
		/// the new list has no match in the old one. For example, old ids {a,b} and new ids {b,c}
		/// give true on c, while {a,b} and {b,a} give false.
		/// </summary>
		private bool CategoryCompare(List<ItemPickerCategory> categories)
		{
			if (m_Categories == null || categories == null)
			{
				return true;
			}
			
			if (categories.Count != m_Categories.Count)
			{
				return true;
			}
			
			for (int i = 0; i < categories.Count; ++i)
			{
				var p = m_Categories.Find(new Predicate<ItemPickerCategory>(c => c.Id == categories[i].Id));
				if (p == null)
				{
					return true;
				}
			}

			return false;
		}
		
		private void CellHandling(EnhancedScrollerCellView cell, int index)
		{
			ItemPickerCategoryCell c = (ItemPickerCategoryCell) cell;
			cell.name = m_Categories[index].Id;
			
			c.Initialise(m_Categories[index], OnCellPressed);

			// With no lock callback this passes true, so the cell is locked.
			c.SetLock(OnCategoryLockCheck == null || OnCategoryLockCheck.Invoke(m_Categories[index]));

			c.SetOverlayImage(OnCategoryOverlayCheck?.Invoke(m_Categories[index]));
		}
		
		public void OnScreenSizeChanged()
		{
			if (m_AdjustablePanel != null)
			{
				m_AdjustablePanel.sizeDelta = new Vector2(ItemPickerResizeHelper.GetBreakPointSize(), m_AdjustablePanel.sizeDelta.y);
			}
		}
		
		public void HandleUINavigation(UINavigationAction action)
		{
			switch (action)
			{
				case UINavigationAction.Up:
					// When the scrollbar value is already 1 or more, Up does nothing; when there
					// is no scrollbar, velocity is always set.
					if (m_ItemScroller.EnhancedScrollerComponent.ScrollRect.verticalScrollbar != null && m_ItemScroller.EnhancedScrollerComponent.ScrollRect.verticalScrollbar.value >= 1f)
					{
						return;
					}
					m_ItemScroller.EnhancedScrollerComponent.ScrollRect.velocity = UINavigationHandler.VelocityUp;
					break;
				case UINavigationAction.Down:
					if (m_ItemScroller.EnhancedScrollerComponent.ScrollRect.verticalScrollbar != null && m_ItemScroller.EnhancedScrollerComponent.ScrollRect.verticalScrollbar.value <= 0f)
					{
						return;
					}
					m_ItemScroller.EnhancedScrollerComponent.ScrollRect.velocity = UINavigationHandler.VelocityDown;
					break;
			}
		}
	}
}
