/*
 * Lets the user pick tags that narrow the dance items. On enter, each current-filter entry whose
 * value is a string array becomes a folder of known tags; unknown tag names and folders left empty
 * are dropped. Each resume recounts how many items carry each tag and how many of those are owned,
 * then rebuilds a flat row list: a folder header, followed by its matching tags when the folder is
 * expanded. Selections are stored on TagData and drive the top button, hint text and filter count.
 * View pushes the result state with the selected tag indices, and Return pops the result state and
 * then this one.
 */
using Cysharp.Text;
using EnhancedUI.EnhancedScroller;
using Google.Protobuf.Collections;
using Inventory.Interfaces;
using GARRAREX;
using GARRAREX.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DanceItemPickerState_Filter : DanceItemPickerState_Base
{
	/// <summary>
	/// One selectable tag: its index in the shop tag table, its localised title, and counts
	/// recomputed on every resume.
	/// </summary>
	private class TagData
	{
		public readonly int m_Index = -1;

		public readonly string m_Title = string.Empty;

		public int m_OwnedCount;

		public int m_TotalCount;

		public bool m_Selected;

		public string Title
		{
			get
			{
				// A tag with 3 of 10 matching items owned shows as "Title (3/10)".
				return ZString.Format("{0} ({1}/{2})", m_Title, m_OwnedCount, m_TotalCount);
			}
		}

		public TagData(int idx, string title)
		{
			m_Index = idx;
			m_Title = title;
		}
	}

	private class FilterFolder : DanceItemPickerState_Base.Folder
	{
		private List<TagData> m_Tags;

		public List<TagData> Tags
		{
			get
			{
				return m_Tags;
			}
		}

		public FilterFolder(string title, List<TagData> tags)
		{
			m_Title = title;
			m_Tags = tags;
		}

		public int GetSelectedCount()
		{
			int selectedCount = 0;
			for (int i = 0; i < m_Tags.Count; i++)
			{
				if (m_Tags[i].m_Selected)
				{
					selectedCount++;
				}
			}
			return selectedCount;
		}

		public void ResetCount()
		{
			if (m_Tags != null)
			{
				for (int i = 0; i < m_Tags.Count; i++)
				{
					m_Tags[i].m_OwnedCount = 0;
					m_Tags[i].m_TotalCount = 0;
				}
			}
		}

		/// <summary>
		/// An item adds to every tag in the folder that it carries, so an item with two of the
		/// folder's tags counts toward both. Ownership is checked once per matching tag.
		/// </summary>
		public void Count(IItemPickerItem item)
		{
			if (item == null)
			{
				return;
			}
			for (int i = 0; i < m_Tags.Count; i++)
			{
				if (item.ContainsTag(m_Tags[i].m_Index))
				{
					m_Tags[i].m_TotalCount++;
					if (GARRAREX.Services.User.IsItemOwned(item))
					{
						m_Tags[i].m_OwnedCount++;
					}
				}
			}
		}

		public void Sort()
		{
			m_Tags.Sort(SortTags);
		}

		private static int SortTags(TagData a, TagData b)
		{
			// Tags with more owned items sort first; ties fall back to a culture-sensitive
			// comparison of the titles.
			int order = b.m_OwnedCount.CompareTo(a.m_OwnedCount);
			if (order == 0)
			{
				order = a.m_Title.CompareTo(b.m_Title);
			}
			return order;
		}
	}

	private const string SCOPE_KEY = "filter_select";

	/// <summary>
	/// Filled in OnEnter from the holder's current filters; the tag counts inside are rebuilt on
	/// each resume.
	/// </summary>
	private List<FilterFolder> m_Folders = new List<FilterFolder>();

	/// <summary>
	/// A flat list of header and tag rows whose positions match the scroller cell indices.
	/// </summary>
	private List<DanceItemPickerCellData_Base> m_DanceScrollerData = new List<DanceItemPickerCellData_Base>();

	protected override void OnEnter()
	{
		DanceItemPickerDataHolder.SendMetrics(DanceItemPickerDataHolder.eMetricEvent.State_Enter, SCOPE_KEY, m_DataHolder.GetLastRoute().Id);
		Dictionary<string, object> currentFilters = m_DataHolder.GetCurrentFilters();
		if (currentFilters != null)
		{
			var tagMap = ShopItem.DefaultLookupTable.TagMap;
			foreach (KeyValuePair<string, object> item in currentFilters)
			{
				// Entries whose value is not a string array are skipped.
				string[] tagNames = item.Value as string[];
				if (tagNames == null)
				{
					continue;
				}
				List<TagData> tags = new List<TagData>(tagNames.Length);
				for (int i = 0; i < tagNames.Length; i++)
				{
					// IndexOf returns -1 for names missing from the tag table; those names are
					// skipped.
					int tagIndex = tagMap.IndexOf(tagNames[i]);
					if (tagIndex > -1)
					{
						string tagLocalisation = m_DataHolder.GetTagLocalisation(tagIndex);
						tags.Add(new TagData(tagIndex, tagLocalisation));
					}
				}
				// Counts are still zero at this point, so every Title ends in "(0/0)" and the sort
				// effectively orders by localised name.
				tags.Sort((TagData a, TagData b) => a.Title.CompareTo(b.Title));
				if (tags.Count > 0)
				{
					m_Folders.Add(new FilterFolder(m_DataHolder.GetTagLocalisation(item.Key), tags));
				}
			}
		}
		// OnEnter runs OnResume directly, so the counts and the view are set up on first entry as
		// well.
		OnResume();
	}

	protected override void OnExit()
	{
		OnSuspend();
		// The filter count shown on the view goes back to zero when the state is left.
		m_View.SetFilterCount(0);
	}

	protected override void OnResume()
	{
		// Recounting on every resume picks up ownership as it stands when the user returns to this
		// state, e.g. from the result state.
		if (m_Folders != null)
		{
			for (int i = 0; i < m_Folders.Count; i++)
			{
				m_Folders[i].ResetCount();
			}
			List<IItemPickerItem> items = m_DataHolder.GetItems();
			for (int j = 0; j < items.Count; j++)
			{
				IItemPickerItem item = items[j];
				for (int k = 0; k < m_Folders.Count; k++)
				{
					m_Folders[k].Count(item);
				}
			}
		}
		m_View = m_DataHolder.m_BaseView;
		m_View.ToggleFavouriteButton(false);
		m_View.SetTitleText(Brivator.Localisation.GetText("ItemPicker_Dance_filter_title"));
		m_View.EnableFilterButton(false);
		m_View.SetDummyFolderActive(false);
		m_View.ToggleTopArea(true);
		m_View.SetTopText(Brivator.Localisation.GetText("ItemPicker_filter_text"));
		m_View.SetTopButton(Brivator.Localisation.GetText("View"), true);
		// These assignments replace any earlier handlers rather than adding to them.
		m_View.ScrollerCellHandlingEvent = HandleFilterCells;
		m_View.OnTopButtonPressed = OnConfirmClicked;
		m_DataHolder.OnReturnPressed = OnReturnClicked;
		Repopulate();
	}

	protected override void OnSuspend()
	{
		m_View.ScrollerCellHandlingEvent -= HandleFilterCells;
		m_View.OnTopButtonPressed -= OnConfirmClicked;
		m_DataHolder.OnReturnPressed -= OnReturnClicked;
	}

	private void PopulateScroller()
	{
		m_View.AddCellInformation(GARRAREXAbstractScrollData.CastToInterface(m_DanceScrollerData));
		m_View.PopulateScroller(m_DanceScrollerData.Count);
	}

	private void HandleFilterCells(EnhancedScrollerCellView cell, int index)
	{
		// Header rows use the folder cell; every other row is treated as a tag row.
		if (cell is DanceItemPickerCellView_Folder)
		{
			DanceItemPickerCellView_Folder danceItemPickerCellView_Folder = (DanceItemPickerCellView_Folder)(object)cell;
			DanceItemPickerCellData_Folder obj = (DanceItemPickerCellData_Folder)(object)m_DanceScrollerData[index];
			danceItemPickerCellView_Folder.Initialise(obj);
			danceItemPickerCellView_Folder.m_Callback = OnFolderClickEvent;
			return;
		}
		DanceItemPickerCellView_Filter danceItemPickerCellView_Filter = (DanceItemPickerCellView_Filter)(object)cell;
		DanceItemPickerCellData_Filter danceItemPickerCellData_Filter = (DanceItemPickerCellData_Filter)(object)m_DanceScrollerData[index];
		danceItemPickerCellView_Filter.Initialise(danceItemPickerCellData_Filter);
		danceItemPickerCellView_Filter.m_Callback = OnFilterClicked;
		// Selection is read from TagData rather than from the cell, so a cell reused for another
		// row shows the right state.
		danceItemPickerCellView_Filter.ShowSelected(m_Folders[danceItemPickerCellData_Filter.FolderIndex].Tags[danceItemPickerCellData_Filter.DataIndex].m_Selected);
	}

	private void Repopulate()
	{
		m_DanceScrollerData.Clear();
		for (int i = 0; i < m_Folders.Count; i++)
		{
			FilterFolder filterFolder = m_Folders[i];
			if (filterFolder == null)
			{
				continue;
			}
			// The third argument is true only when there is more than one folder.
			m_DanceScrollerData.Add(new DanceItemPickerCellData_Folder(filterFolder.Title, i, m_Folders.Count > 1));
			if (!filterFolder.Expanded)
			{
				continue;
			}
			for (int j = 0; j < filterFolder.Tags.Count; j++)
			{
				TagData tagData = filterFolder.Tags[j];
				// Tags that match no item are hidden but stay in the folder, so their selection
				// and their entry in OnConfirmClicked remain.
				if (tagData.m_TotalCount > 0)
				{
					// Storing j and i lets the row map back to m_Folders[i].Tags[j].
					m_DanceScrollerData.Add(new DanceItemPickerCellData_Filter(tagData.Title, j, i));
				}
			}
		}
		RefreshSelectedCount();
		PopulateScroller();
	}

	private void RefreshSelectedCount()
	{
		int selectedCount = 0;
		for (int i = 0; i < m_Folders.Count; i++)
		{
			selectedCount += m_Folders[i].GetSelectedCount();
		}
		// With nothing selected, the hint text shows and the View button is hidden. With one
		// selection, the button shows, the hint hides and the count is 1.
		m_View.ShowTopButton(selectedCount > 0);
		m_View.ShowTopText(selectedCount < 1);
		m_View.SetFilterCount(selectedCount);
	}

	private void OnFolderClickEvent(int folderIdx)
	{
		// Indices outside the folder list are ignored; a valid press flips the folder and rebuilds
		// all rows.
		if (folderIdx > -1 && folderIdx < m_Folders.Count)
		{
			FilterFolder filterFolder = m_Folders[folderIdx];
			if (filterFolder != null)
			{
				filterFolder.Expanded = !filterFolder.Expanded;
				Repopulate();
			}
		}
	}

	private void OnFilterClicked(int folderIdx, int dataIdx, DanceItemPickerCellView_Filter obj)
	{
		TagData tagData = m_Folders[folderIdx].Tags[dataIdx];
		if (tagData != null)
		{
			tagData.m_Selected = !tagData.m_Selected;
			obj.ShowSelected(tagData.m_Selected);
		}
		RefreshSelectedCount();
	}

	private void OnConfirmClicked()
	{
		// Indices are collected in folder order, then tag order; the same tag index appears twice
		// if two folders both contain it.
		List<int> selectedTagIndices = new List<int>();
		for (int i = 0; i < m_Folders.Count; i++)
		{
			FilterFolder folder = m_Folders[i];
			for (int j = 0; j < folder.Tags.Count; j++)
			{
				TagData tagData = folder.Tags[j];
				if (tagData.m_Selected)
				{
					selectedTagIndices.Add(tagData.m_Index);
				}
			}
		}
		DanceItemPickerState_FilterResult.FilterData enterData = new DanceItemPickerState_FilterResult.FilterData(m_DataHolder, selectedTagIndices);
		base.m_OwningManager.Push<DanceItemPickerState_FilterResult>(enterData);
	}

	private void OnReturnClicked()
	{
		// The result state is popped first, then this state.
		base.m_OwningManager.PopExact<DanceItemPickerState_FilterResult>();
		base.m_OwningManager.PopExact<DanceItemPickerState_Filter>();
	}
}
