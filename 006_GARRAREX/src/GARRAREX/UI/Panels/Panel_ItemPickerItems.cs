/*
 * Shows a scrolling grid of picker items and draws each cell's lock, overlay, equipped and owned
 * state. Initialise stores the data holder and price mode and connects HandleItemCell to the
 * scroller. RefreshItems supplies the items and selected IDs and reloads the grid. As the scroller
 * asks for cells, each one is set up and recorded, so RefreshCells can later update equipped and
 * owned state on the recorded cells without a reload.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using Inventory.Interfaces;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	public class Panel_ItemPickerItems : Panel
	{
		/// <summary>
		/// Pale tint for the background of items the user does not own, used when prices can be
		/// shown.
		/// </summary>
		private static readonly Color Unowned = new Color(0.8039f, 0.8509f, 0.8745f);
		
		[SerializeField] private GARRAREXEnhancedScroller m_ItemScroller = null;
		[SerializeField] private ItemPickerProperties m_Property = null;
		[SerializeField] private RectTransform m_AdjustablePanel = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtNoItems = null;
		[SerializeField] private AssetLoadingSpinner m_IconLoadingSpinner = null;
		
		/// <summary>
		/// Overlay sprites are looked up by their asset name against the string that
		/// OnItemOverlayCheck returns.
		/// </summary>
		[SerializeField] private List<Sprite> m_Overlays = null;

		private ItemPickerDataHolder m_Holder;
		private List<IItemPickerItem> m_Data;

		/// <summary>
		/// Price mode; Never also makes every background white, whether or not the item is owned.
		/// </summary>
		private ItemPickerData.PriceDisplay m_PricesHidden;
		private List<string> m_Selected;

		/// <summary>
		/// Every cell view the scroller has handed out, each added once, so RefreshCells can update
		/// them in place.
		/// </summary>
		private List<ItemPickerItemCell> m_ItemCells = new List<ItemPickerItemCell>(16);
		
		public Action<ItemPickerItemCell> OnItemSelected;
		public Func<IItemPickerItem, bool> OnLockItemCheck;
		public Func<IItemPickerItem, string> OnItemOverlayCheck;
		public ItemPickerProperties PropertyPanel => m_Property;

		private void OnEnable()
		{
			OnScreenSizeChanged();
		}

		public virtual void Initialise(ItemPickerDataHolder holder, ItemPickerData.PriceDisplay pricesHidden)
		{
			m_Holder = holder;
			m_PricesHidden = pricesHidden;
			m_ItemScroller.CellHandling = HandleItemCell;
		}

		public void SetNoItemText(string value)
		{
			m_TxtNoItems.text = value;
		}

		public void RefreshItems(List<IItemPickerItem> items, List<string> selected)
		{
			m_Data = items;
			
			m_Selected = selected;
			// A null item list reloads with zero cells.
			m_ItemScroller.Reload(m_Data?.Count ?? 0);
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

		public void JumpToItem(int index)
		{
			m_ItemScroller.JumpToData(index, -0.5f);
		}

		/// <summary>
		/// Builds one cell from m_Data[index]. It names the cell after the item ID, sets the video
		/// override, connects the icon spinner, and sets lock, overlay, equipped state and
		/// background. It then records the cell.
		/// </summary>
		private void HandleItemCell(EnhancedScrollerCellView cell, int index)
		{
			var data = m_Data[index];
			ItemPickerItemCell c = (ItemPickerItemCell) cell;

			cell.name = data.ID;

			// The video override is on only when the holder's current VideoState is non-zero and
			// the item carries the video tag.
			c.SetVideoOverride((int)m_Holder.GetCurrent().VideoState != 0 && data.ContainsTag(ShopItemIndex.VideoTag.Index()));

			c.OnLoadingStateChangedEventHandler = m_IconLoadingSpinner.OnCellImageLoading;
			
			c.Initialise(data, m_PricesHidden, OnItemSelected);
			// With no lock callback the item is unlocked, which is the opposite of the category
			// panel's default.
			c.SetLock(OnLockItemCheck?.Invoke(data) ?? false, m_Holder.Style);
			
			// The overlay stays null when there is no callback, when the callback returns an empty
			// string, or when no sprite has that name.
			Sprite s = null;
			if (OnItemOverlayCheck != null)
			{
				var overlayVal = OnItemOverlayCheck.Invoke(data);

				if (!string.IsNullOrEmpty(overlayVal) && m_Overlays != null)
				{
					s = m_Overlays.Find(new Predicate<Sprite>(o => o.name == overlayVal));
				}
			}

			c.SetOverlay(s);
			
			c.ToggleEquipped(IsItemEquipped(data));
			// The background is white when the item is owned or prices are never shown; otherwise
			// it uses the Unowned tint.
			c.SetBackgroundColour(Services.User.IsItemOwned(data) || m_PricesHidden == ItemPickerData.PriceDisplay.Never ? Color.white : Unowned);
			
			if (!m_ItemCells.Contains(c))
			{
				m_ItemCells.Add(c);
			}
		}
		
		/// <summary>
		/// Scans the selected IDs one by one; a null item returns false.
		/// </summary>
		private bool IsItemEquipped(IItemPickerItem item)
		{
			bool isSelected = false;

			if (item != null)
			{
				for (int i = 0; i < m_Selected.Count; ++i)
				{
					if (m_Selected[i] == item.ID)
					{
						return true;
					}
				}
			}
			return isSelected;
		}

		/// <summary>
		/// Replaces the selection list, then for each recorded cell updates equipped state, owned
		/// status and background colour. This works without rebuilding cells.
		/// </summary>
		public void RefreshCells(List<string> selected)
		{
			m_Selected = selected;

			//		UI Update Behaviour		//
			for (int i = 0; i < m_ItemCells.Count; ++i)
			{
				m_ItemCells[i].ToggleEquipped(IsItemEquipped(m_ItemCells[i].Data));
				m_ItemCells[i].UpdateOwnedStatus();
				m_ItemCells[i].SetBackgroundColour(Services.User.IsItemOwned(m_ItemCells[i].Data) || m_PricesHidden == ItemPickerData.PriceDisplay.Never ? Color.white : Unowned);
			}
		}
		
		public void OnScreenSizeChanged()
		{
			m_AdjustablePanel.sizeDelta = new Vector2(ItemPickerResizeHelper.GetBreakPointSize(), m_AdjustablePanel.sizeDelta.y);
		}
	}
}
