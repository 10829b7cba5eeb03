using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using UnityEngine;
using GARRAREX.Utils.Extensions;

namespace UI.Overhaul.Panel.Marketplace
{
	/// <summary>
	/// Paged marketplace grid. The scroller recycles cell views, so the owned and equipped state is
	/// set again every time a cell is bound, and again in RefreshCells.
	/// </summary>
	public class Panel_MarketplaceItems : GARRAREX.UI.Panels.Panel
	{
		/// <summary>
		/// Every cell view the scroller has bound at least once, with no duplicates. RefreshCells
		/// and UpdateOwnedStatus walk this list instead of reloading the scroller.
		/// </summary>
		private readonly List<ItemPickerItemCell> m_ItemCells = new (16);
		
		private Color _unownedColour;
		private Color _ownedColour;

		[SerializeField] private GARRAREXEnhancedScroller m_ItemScroller;
		[SerializeField] private RectTransform m_AdjustablePanel;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtNoItems;
		[SerializeField] private AssetLoadingSpinner m_IconLoadingSpinner;
		[SerializeField] private List<Sprite> m_Overlays;

		private States.Marketplace.MarketplaceDataHolder m_Holder;
		private List<States.Marketplace.MarketplaceItem> _items;
		private const ItemPickerData.PriceDisplay priceDisplay = ItemPickerData.PriceDisplay.Shop;
		private List<string> m_Selected;
		
		/// <summary>
		/// Called when an item cell is pressed
		/// </summary>
		public System.Action<ItemPickerItemCell> OnItemSelected;

		protected override void Awake()
		{
			base.Awake();
			(Color ownedColour, Color unownedColour) = GARRAREX.Services.UgcMarketplaceController.GetOwnershipColours();
			_ownedColour = ownedColour;
			_unownedColour = unownedColour;
		}

		private void OnEnable()
		{
			OnScreenSizeChanged();
		}

		public void Initialise(States.Marketplace.MarketplaceDataHolder holder)
		{
			m_Holder = holder;
			
			// Call this before RefreshItems, because Reload binds cells through this handler and
			// the handler reads m_Holder.
			m_ItemScroller.CellHandling = HandleItemCell;
		}

		public void SetNoItemText(string value)
		{
			m_TxtNoItems.text = value;
		}

		/// <summary>
		/// Refresh the scroller and update the data for items
		/// </summary>
		public void RefreshItems(List<States.Marketplace.MarketplaceItem> items, List<string> selected)
		{
			_items = items;
			m_Selected = selected;
			// A null list reloads the scroller with zero cells.
			m_ItemScroller.Reload(_items != null ? _items.Count : 0);
		}

		public void JumpToItem(int index)
		{
			m_ItemScroller.JumpToData(index, -0.5f);
		}

		/// <summary>
		/// Hook into the event handler of the enhanced scroller to set the cell state
		/// </summary>
		private void HandleItemCell(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cell, int index)
		{
			States.Marketplace.MarketplaceItem item = _items[index];
			
			ItemPickerItemCell pickerItemCell = (ItemPickerItemCell)cell;
			cell.name = item.ID;
			
			// The video override is on only when marketplace video is not disabled and the item
			// carries the video tag.
			pickerItemCell.SetVideoOverride((m_Holder.GetCurrent().VideoState != States.Marketplace.MarketplaceState.VideoState.Disabled) && (item.ContainsTag(ShopItemIndex.VideoTag.Index())));
			
			// Because the cells are actually just repeatedly recycled, we can reconnect this here
			pickerItemCell.OnLoadingStateChangedEventHandler = m_IconLoadingSpinner.OnCellImageLoading;

			// Initialize the item. Use shop as this handles the event to show purchaser panel
			pickerItemCell.Initialise(item, priceDisplay, OnItemSelected);

			pickerItemCell.SetAvacraftActive(false);

			// Mark item as equipped
			pickerItemCell.ToggleEquipped(IsItemEquipped(item));

			// Both branches set the background colour so that a recycled cell never keeps the
			// colour of the item it showed before.
			if (GARRAREX.Services.UgcItemController.HasItem(item.ID))
			{
				pickerItemCell.SetBackgroundColour(_ownedColour);
				pickerItemCell.UpdateOwnedStatus();
			}
			else
			{
				pickerItemCell.SetBackgroundColour(_unownedColour);
				pickerItemCell.ShowOwnedItemCost("craft_coins", item.ItemDetails.Cost);
			}

			// The same view is rebound to many indices, so this check keeps the list free of
			// duplicates.
			if (!m_ItemCells.Contains(pickerItemCell))
			{
				m_ItemCells.Add(pickerItemCell);
			}
		}

		/// <summary>
		/// Check if selected item is current equiped item
		/// </summary>
		private bool IsItemEquipped(Inventory.Interfaces.IItemPickerItem item)
		{
			// A null item counts as not equipped. m_Selected must already be set by RefreshItems
			// or RefreshCells.
			if (item != null)
			{
				for (int i = 0; i < m_Selected.Count; i++)
				{
					if (m_Selected[i] == item.ID)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Updates only the cells that are already bound, without reloading. Cells bound later pick
		/// up the new selection in HandleItemCell.
		/// </summary>
		public void RefreshCells(List<string> selected)
		{
			m_Selected = selected;

			foreach (ItemPickerItemCell cell in m_ItemCells)
			{
				cell.ToggleEquipped(IsItemEquipped(cell.Data));
				string id = cell.Data.ID;

				if (GARRAREX.Services.UgcItemController.HasItem(id))
				{
					cell.SetBackgroundColour(_ownedColour);
					cell.UpdateOwnedStatus();
				}
				else
				{
					cell.SetBackgroundColour(_unownedColour);
				}
			}
		}

		/// <summary>
		/// Marks only the first bound cell whose ID matches, as owned. It does nothing if no bound
		/// cell holds the item.
		/// </summary>
		public void UpdateOwnedStatus(States.Marketplace.MarketplaceItem item)
		{
			foreach (ItemPickerItemCell cell in m_ItemCells)
			{
				if (item.ID == cell.Data.ID)
				{
					cell.SetBackgroundColour(_ownedColour);
					cell.UpdateOwnedStatus();
					return;
				}
			}
		}
		
		/// <summary>
		/// Setup to adjust size on a screen change
		/// </summary>
		public void OnScreenSizeChanged()
		{
			m_AdjustablePanel.sizeDelta = new Vector2(ItemPickerResizeHelper.GetBreakPointSize(), m_AdjustablePanel.sizeDelta.y);
		}

		/// <summary>
		/// Event called when the previous button is pressed. It simply raises the OnPrevPressed event if any listeners
		/// have been subscribed
		/// </summary>
		public void OnBtnPrev()
		{
			OnPrevPressed.AttemptInvoke();
		}

		/// <summary>
		/// Event called when the next button is pressed. It simply raises the OnNextPressed event if any listeners
		/// have been subscribed
		/// </summary>
		public void OnBtnNext()
		{
			OnNextPressed.AttemptInvoke();
		}
		
		public System.Action OnPrevPressed;
		public System.Action OnNextPressed;

		/// <summary>
		/// Configures the display of the paging controls 
		/// </summary>
		public void UpdatePageCount(int current, int max)
		{
			// A max of zero or less hides the paging buttons and clears the count text.
			if (max <= 0)
			{
				PagingSetActive(false);
				m_TxtPageCount.text = "";
				return;
			}
			
			PagingSetActive(true);
			// For example, current 2 and max 5 shows "2/5".
			m_TxtPageCount.text = Cysharp.Text.ZString.Concat(current.ToString(), "/", max);
			
			// Page 1 disables Prev, the last page disables Next, and a single page (1/1) disables
			// both.
			if (current == 1 && max == 1)
			{
				m_BtnPrev.interactable = false;
				m_BtnNext.interactable = false;
			}
			else if (current == 1)
			{
				m_BtnPrev.interactable = false;
				m_BtnNext.interactable = true;
			}
			else if (current == max)
			{
				m_BtnPrev.interactable = true;
				m_BtnNext.interactable = false;
			}
			else if (current != max)
			{
				m_BtnPrev.interactable = true;
				m_BtnNext.interactable = true;
			}
		}
		
		[SerializeField] private GARRAREXButton m_BtnPrev;
		[SerializeField] private GARRAREXButton m_BtnNext;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtPageCount;
		
		/// <summary>
		/// Set the active state of the paging components
		/// </summary>
		private void PagingSetActive(bool state)
		{
			// Only the buttons are toggled. The count text stays active and is cleared instead.
			m_BtnNext.gameObject.SetActive(state);
			m_BtnPrev.gameObject.SetActive(state);
		}
	}
}
