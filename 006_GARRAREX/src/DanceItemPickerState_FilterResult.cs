/*
 * Shows the dance items that match a set of required tags and/or a search text, and lets the user
 * play, buy, preview or favourite them. AttachData takes a FilterData before the state is entered.
 * OnEnter sends a metric and then reuses OnResume, which binds the view callbacks and the avatar
 * animation event and calls UpdateSearch. UpdateSearch filters items through the data holder,
 * sorts owned items before unowned ones and builds the cell list with a divider between them. It
 * then reselects the animation the avatar is playing and repopulates the scroller. A Selection
 * object keeps the highlighted item across list rebuilds and cell redraws, and OnSuspend unhooks
 * the handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using Inventory.Interfaces;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;
using States.ItemPicker;
using UnityEngine;

public class DanceItemPickerState_FilterResult : DanceItemPickerState_Base
{
	private const string SCOPE_KEY = "filter";

	private List<IItemPickerItem> _items;

	private string m_SearchText;

	private string m_SearchId;

	private List<DanceItemPickerCellData_Base> m_CellData = new List<DanceItemPickerCellData_Base>();

	private List<int> m_FilterRequiredTags = new List<int>();

	private Selection m_Selected;

	public override void AttachData(object obj)
	{
		if (obj is FilterData filterData)
		{
			m_DataHolder = filterData.m_DataHolder;
			// A null tag list keeps the current list, which starts empty, so later Count checks
			// never see null.
			m_FilterRequiredTags = filterData.m_Tags ?? m_FilterRequiredTags;
			m_SearchText = filterData.m_Search;
		}
	}

	protected override void OnEnter()
	{
		DanceItemPickerDataHolder.SendMetrics(DanceItemPickerDataHolder.eMetricEvent.State_Enter, SCOPE_KEY, m_DataHolder.GetLastRoute().Id);
		m_DataHolder.VisitedFilterResult = true;
		// Entering shares all its setup with resuming.
		OnResume();
	}

	protected override void OnExit()
	{
		base.OnExit();
		OnSuspend();
	}

	protected override void OnResume()
	{
		GARRAREX.Services.LifeClient.LiveAvatar.Animation.AnimStateChange += OnAnimateStateChanged;
		m_View = m_DataHolder.m_BaseView;
		m_View.SetTitleText(GetFilterTitle());
		m_View.SetFilterCount(m_FilterRequiredTags.Count);
		// Tag filters can only be edited when no search text was attached.
		m_View.EnableFilterButton(m_SearchText == null, true);
		m_View.ToggleTopArea(visible: false);
		m_View.ShowTopText(visible: false);
		m_View.ShowTopButton(visible: false);
		m_View.SetDummyFolderActive(active: false);
		m_View.ScrollerCellHandlingEvent = HandleItemCells;
		m_View.OnFavouritePressed = OnFavouritePressed;
		m_DataHolder.OnReturnPressed = OnReturnPressed;
		UpdateSearch(m_SearchText);
	}

	protected override void OnSuspend()
	{
		GARRAREX.Services.LifeClient.LiveAvatar.Animation.AnimStateChange -= OnAnimateStateChanged;
		// The cell reference is dropped here because HandleItemCells sets it again when the
		// selected row is next drawn.
		if (m_Selected != null)
		{
			m_Selected.m_CellView = null;
		}
		m_View.ScrollerCellHandlingEvent -= HandleItemCells;
		m_View.OnFavouritePressed -= OnFavouritePressed;
		m_DataHolder.OnReturnPressed -= OnReturnPressed;
		BaseItemPickerDataHolder.OnItemDataFiltered -= OnCurrentDataChanged;
	}

	protected override void OnCurrentDataChanged()
	{
		PopulateScroller();
	}

	private void PopulateScroller(bool keepPos = true)
	{
		m_View.PopulateScroller(m_CellData.Count, keepPos);
	}

	/// <summary>
	/// Called for each cell the scroller shows. The index points into m_CellData, which also holds
	/// divider rows, so it can differ from DataIndex, the position in _items. For example, with
	/// owned items 0 and 1 and unowned item 2, item 2 sits at cell index 3. Divider cells are not
	/// item views and are left alone.
	/// </summary>
	private void HandleItemCells(EnhancedScrollerCellView cell, int index)
	{
		if (cell is DanceItemPickerCellView_Item)
		{
			DanceItemPickerCellView_Item cellView = (DanceItemPickerCellView_Item)cell;
			DanceItemPickerCellData_Item cellData = (DanceItemPickerCellData_Item)m_CellData[index];
			cellView.Initialise(cellData);
			cellView.OnClickEvent = OnItemClicked;
			cellView.OnLongPressBeginEvent = OnItemLongPressBegin;
			cellView.OnLongPressEndEvent = OnItemLongPressEnd;
			// Cells are matched to the selection by their _items position, not by cell index.
			bool isSelected = m_Selected != null && m_Selected.m_DataIndex == cellData.DataIndex;
			cellView.SetBorderVisibility(isSelected);
			if (isSelected)
			{
				m_Selected.m_CellView = cellView;
			}
		}
	}

	/// <summary>
	/// Only the favourite button is updated here. The border appears when HandleItemCells next
	/// draws the row, unless the caller sets the cell view itself.
	/// </summary>
	private void SelectItem(int dataIdx, IItemPickerItem item)
	{
		if (m_Selected != null)
		{
			CleanCellSelection();
		}
		m_Selected = new Selection();
		m_Selected.m_DataIndex = dataIdx;
		m_Selected.m_Item = item;
		bool isFav = DanceRoutineUserSettings.Instance.IsFavourite(item.ID);
		m_View.ToggleFavouriteButton(visible: true, isFav);
	}

	private void CleanCellSelection()
	{
		if (m_Selected != null)
		{
			m_View.ToggleFavouriteButton(visible: false, isFavourite: false);
			if (m_Selected.m_CellView != null)
			{
				m_Selected.m_CellView.SetBorderVisibility(visible: false);
				m_Selected.m_CellView.SetImageVisibility(true);
				m_Selected.m_CellView = null;
			}
		}
		m_Selected = null;
	}

	/// <summary>
	/// Matches the avatar's current action animation path against the name of each item's first
	/// animation item. A selection that still matches and still sits at its recorded index is kept.
	/// Otherwise the first matching item is selected, and with no match or no playing action the
	/// selection is cleared.
	/// </summary>
	private void SelectCurrentAnimation()
	{
		string actionAnimationPath = GARRAREX.Services.LifeClient.LiveAvatar.Animation.AvakinController.GetActionAnimationPath();
		if (!string.IsNullOrEmpty(actionAnimationPath))
		{
			// ResortItemList sets m_DataIndex to -1 when the selected item has gone, so the range
			// check fails before _items is indexed.
			if (m_Selected != null && m_Selected.m_Item is IAnimationItem animationItem && m_Selected.m_DataIndex >= 0 && m_Selected.m_DataIndex < _items.Count && actionAnimationPath.Contains(animationItem.AnimationParams.AnimationItems[0].Name) && m_Selected.m_Item == _items[m_Selected.m_DataIndex])
			{
				bool isFav = DanceRoutineUserSettings.Instance.IsFavourite(m_Selected.m_Item.ID);
				m_View.ToggleFavouriteButton(visible: true, isFav);
				return;
			}
			for (int index = 0; index < _items.Count; index++)
			{
				IItemPickerItem itemPickerItem = _items[index];
				if (itemPickerItem is IAnimationItem candidate && actionAnimationPath.Contains(candidate.AnimationParams.AnimationItems[0].Name))
				{
					SelectItem(index, itemPickerItem);
					return;
				}
			}
		}
		CleanCellSelection();
	}

	private void RefreshItemList()
	{
		// A limit of zero or more caps how many unowned items are accepted. The count is checked
		// before it is increased, so limit + 1 unowned matches get through: with a limit of 0, the
		// first unowned match passes (0 > 0 is false) and later ones are rejected. Owned items are
		// never cut by the cap.
		if (m_DataHolder.TagFilterUnownedLimit >= 0)
		{
			int unownedCount = 0;
			_items = m_DataHolder.GetItems(delegate(IItemPickerItem item)
			{
				bool isOwned = User.IsItemOwned(item);
				if (!isOwned && unownedCount > m_DataHolder.TagFilterUnownedLimit)
				{
					return false;
				}
				if (FilterItems(item))
				{
					if (!isOwned)
					{
						unownedCount++;
					}
					return true;
				}
				return false;
			});
		}
		else
		{
			_items = m_DataHolder.GetItems(FilterItems);
		}
		ResortItemList();
	}

	private void ResortItemList()
	{
		m_CellData.Clear();
		if (m_Selected != null)
		{
			// The selection is marked as missing until the loop below finds its item again.
			m_Selected.m_DataIndex = -1;
			m_Selected.m_CellData = null;
		}
		if (_items != null && _items.Count > 0)
		{
			_items.Sort(Sort);
			// If the first sorted item is unowned, the flag starts true so no divider is added at
			// the top.
			bool unownedReached = !User.IsItemOwned(_items[0], allowPreview: true);
			for (int i = 0; i < _items.Count; i++)
			{
				// Non-animation items get no cell, but i still counts them, so DataIndex stays a
				// position in _items.
				if (!(_items[i] is IAnimationItem animationItem))
				{
					continue;
				}
				// At most one divider is added, just before the first unowned animation item.
				if (!unownedReached && i > 0 && !User.IsItemOwned(animationItem, allowPreview: true))
				{
					m_CellData.Add(new DanceItemPickerCellData_Line());
					unownedReached = true;
				}
				DanceItemPickerCellData_Item danceItemPickerCellData_Item = new DanceItemPickerCellData_Item(animationItem.AnimationParams.AnimationItems[0], animationItem.Name, i);
				if (m_Selected != null && m_Selected.m_Item == animationItem)
				{
					m_Selected.m_DataIndex = i;
					m_Selected.m_CellData = danceItemPickerCellData_Item;
				}
				m_CellData.Add(danceItemPickerCellData_Item);
			}
		}
		m_View.AddCellInformation(GARRAREXAbstractScrollData.CastToInterface(m_CellData));
	}

	private string GetFilterTitle()
	{
		// At most two tag names appear. With five tags the title is the first two names joined by
		// a comma, followed by the "more" text with COUNT 3. With no tags it is an empty string.
		int shownCount = Mathf.Min(m_FilterRequiredTags.Count, 2);
		string[] tagNames = new string[shownCount];
		var tagMap = ShopItem.DefaultLookupTable.TagMap;
		for (int i = 0; i < shownCount; i++)
		{
			tagNames[i] = m_DataHolder.GetTagLocalisation(m_FilterRequiredTags[i]);
		}
		string title = string.Join(", ", tagNames);
		if (m_FilterRequiredTags.Count > shownCount)
		{
			title = title + " " + Brivator.Localisation.GetTextWithReplacements("ItemPicker_Dance_filter_more", new Dictionary<string, string>
			{
				{
					"<COUNT>",
					(m_FilterRequiredTags.Count - shownCount).ToString()
				}
			});
		}
		return title;
	}

	private void OnItemClicked(DanceItemPickerCellView_Item cellView)
	{
		// Any earlier selection is cleared before the new one is set.
		CleanCellSelection();
		ShopItem itemBundle = cellView.AnimationItem.ItemBundle;
		bool isOwned = User.IsItemOwned(itemBundle);
		bool isFavourite = DanceRoutineUserSettings.Instance.IsFavourite(itemBundle.ID);
		// A search id exists only after a search telemetry message has been sent, so a click is
		// logged as use or purchase only within that search.
		if (!m_SearchId.IsNullOrWhiteSpace())
		{
			int areaId = GARRAREX.Services.Apartment.AreaId;
			new AnimationSearchActions(m_SearchId, itemBundle.ID, isFavourite, isOwned ? "use" : "purchase", areaId).SetCategorySelected(itemBundle.SubcategoryAsString).Send();
		}
		if (isOwned)
		{
			switch (itemBundle.CategoryAsString)
			{
			case "dance":
				TaskManager.UpdateDailyTasks("single_dance", 1, itemBundle.ID, TaskManager.eDuplicateState.Any);
				break;
			case "pose":
				TaskManager.UpdateDailyTasks("single_pose", 1, itemBundle.ID, TaskManager.eDuplicateState.Any);
				break;
			case "action":
				TaskManager.UpdateDailyTasks("single_action", 1, itemBundle.ID, TaskManager.eDuplicateState.Any);
				break;
			}
			SelectItem(cellView.Data.DataIndex, itemBundle);
			// The clicked cell is on screen, so it is linked and given its border right away
			// instead of waiting for a redraw.
			m_Selected.m_CellView = cellView;
			m_Selected.m_CellData = cellView.Data;
			m_Selected.m_CellView.SetBorderVisibility(visible: true);
			m_View.ToggleFavouriteButton(visible: true, isFavourite);
			PlayItem(cellView.AnimationItem, DanceItemPickerDataHolder.IsLoopCategory(itemBundle), m_DataHolder.GetLastRoute().Id, SCOPE_KEY, null);
		}
		else
		{
			// Unowned items open the quick shop and are not selected.
			m_DataHolder.OnDanceElementSelected.AttemptInvoke(null);
			ShowQuickShop(PurchaseManager.eScope.DanceItemPicker_Filter, cellView.AnimationItem.ItemBundle, m_DataHolder.GetLastRoute().Id, SCOPE_KEY, null);
		}
	}

	private void OnItemLongPressBegin(DanceItemPickerCellView_Item cellView)
	{
		// DataIndex indexes _items directly. A preview is shown only for ShopItem entries.
		if (cellView != null && _items[cellView.Data.DataIndex] is ShopItem itemBundle)
		{
			RectTransform rectTransform = cellView.gameObject.GetComponent<RectTransform>();
			ShowPreview(rectTransform, itemBundle, m_DataHolder.GetLastRoute().Id, SCOPE_KEY, null);
		}
	}

	private void OnItemLongPressEnd(DanceItemPickerCellView_Item cellView)
	{
		DismissPreview();
	}

	private void OnFavouritePressed()
	{
		// The UI changes only when FavouriteAnimation reports success. The new state is then read
		// back with IsFavourite, not assumed from the toggle.
		if (m_Selected?.m_Item != null && User.IsItemOwned(m_Selected.m_Item) && DanceRoutineUserSettings.Instance.FavouriteAnimation(m_Selected.m_Item.ID))
		{
			bool isFavourite = DanceRoutineUserSettings.Instance.IsFavourite(m_Selected.m_Item.ID);
			m_View.ToggleFavouriteButton(visible: true, isFavourite);
			DanceItemPickerDataHolder.SendMetrics(isFavourite ? DanceItemPickerDataHolder.eMetricEvent.State_FavouriteItem : DanceItemPickerDataHolder.eMetricEvent.State_FavouriteItem_Remove, m_Selected.m_Item.ID, m_DataHolder.GetLastRoute().Id, SCOPE_KEY, null);
			if (m_Selected.m_CellView != null)
			{
				m_Selected.m_CellView.SetFavouriteVisibility(isFavourite);
			}
		}
	}

	private void OnReturnPressed()
	{
		// With no search text, or no tags to fall back to, both the filter state and this state
		// are popped. Otherwise the search is cleared and the tag-only results are shown. For
		// example, search "salsa" with tags [3]: the first return clears the search and the second
		// one leaves.
		if (m_SearchText.IsNullOrWhiteSpace() || m_FilterRequiredTags.Count <= 0)
		{
			m_OwningManager.PopExact<DanceItemPickerState_Filter>();
			m_OwningManager.PopExact<DanceItemPickerState_FilterResult>();
			return;
		}
		m_SearchText = "";
		m_SearchId = null;
		UpdateSearch(m_SearchText);
	}

	private void OnAnimateStateChanged(AnimationController.eAnimState state)
	{
		// Idle and Action keep the highlight. Any other animation state clears it.
		if (state != AnimationController.eAnimState.Idle && state != AnimationController.eAnimState.Action)
		{
			CleanCellSelection();
		}
	}

	private bool FilterItems(IItemPickerItem item)
	{
		// The name must contain the trimmed search text, ignoring case. The trim is written back
		// into m_SearchText on every call.
		if (!m_SearchText.IsNullOrWhiteSpace())
		{
			m_SearchText = m_SearchText.Trim();
			if (string.IsNullOrEmpty(item.Name))
			{
				return false;
			}
			if (!item.Name.ToLower().Contains(m_SearchText.ToLower()))
			{
				return false;
			}
		}
		if (m_FilterRequiredTags.Count > 0)
		{
			// One matching tag is enough. Items are not required to carry every tag.
			return m_FilterRequiredTags.Any(item.ContainsTag);
		}
		return true;
	}

	private int Sort(IItemPickerItem a, IItemPickerItem b)
	{
		bool isOwnedA = User.IsItemOwned(a);
		// b is compared to a, so an owned a against an unowned b gives false.CompareTo(true) = -1
		// and a comes first. Ties use the owned or unowned sorting setting of the data holder.
		int comparison = User.IsItemOwned(b).CompareTo(isOwnedA);
		if (comparison == 0)
		{
			comparison = (isOwnedA ? DanceItemPickerDataHolder.SortItem(a as ShopItem, b as ShopItem, m_DataHolder.SortingFilterOwned) : DanceItemPickerDataHolder.SortItem(a as ShopItem, b as ShopItem, m_DataHolder.SortingFilterUnowned));
		}
		return comparison;
	}

	public void UpdateSearch(string search, bool filtersOpened = false)
	{
		m_SearchText = search;
		// The list is rebuilt before telemetry, which reports _items.Count. Reselection comes
		// before populating so that HandleItemCells can draw the border.
		RefreshItemList();
		if (!search.IsNullOrWhiteSpace())
		{
			SendSearchTelemetryMessage(filtersOpened);
		}
		SelectCurrentAnimation();
		PopulateScroller(keepPos: false);
	}

	private void SendSearchTelemetryMessage(bool filtersOpened = false)
	{
		// Builds a semicolon-separated list of tag names, such as "n2;n7" for tags [2, 7], and
		// skips indices that fall outside the tag map.
		var tagMap = ShopItem.DefaultLookupTable.TagMap;
		string filtersUsed = "";
		for (int i = 0; i < m_FilterRequiredTags.Count; i++)
		{
			int tagIndex = m_FilterRequiredTags[i];
			if (tagIndex > -1 && tagIndex < tagMap.Count)
			{
				string tagName = tagMap[tagIndex];
				if (filtersUsed != "")
				{
					tagName = ";" + tagName;
				}
				filtersUsed += tagName;
			}
		}
		// A new id is made for each search and is later reused by OnItemClicked to link click
		// actions to this search.
		m_SearchId = Guid.NewGuid().ToString();
		int areaId = GARRAREX.Services.Apartment.AreaId;
		AnimationSearchFunctions animationSearchFunctions = new AnimationSearchFunctions(m_SearchId, m_SearchText, filtersOpened, _items.Count, areaId);
		if (m_FilterRequiredTags.Count > 0)
		{
			animationSearchFunctions.SetFiltersUsed(filtersUsed);
		}
		animationSearchFunctions.Send();
	}

	/// <summary>
	/// Tracks the highlighted item. m_DataIndex is its position in _items, or -1 when a rebuild no
	/// longer contains it. m_CellView is set only while its row is drawn.
	/// </summary>
	private class Selection
	{
		public int m_DataIndex;

		public IItemPickerItem m_Item;

		public DanceItemPickerCellData_Item m_CellData;

		public DanceItemPickerCellView_Item m_CellView;
	}

	/// <summary>
	/// Carries the data holder, the required tag indices and an optional search text into
	/// AttachData.
	/// </summary>
	public class FilterData
	{
		public DanceItemPickerDataHolder m_DataHolder;

		public List<int> m_Tags;

		public string m_Search;

		public FilterData(DanceItemPickerDataHolder holder, List<int> tags, string search = null)
		{
			m_DataHolder = holder;
			m_Tags = tags;
			m_Search = search;
		}
	}
}
