/*
 * Edits marketplace filters on a list built when data is attached. Initialise builds one cell
 * entry per toggle or list filter; a list filter also gets a content cell holding its elements.
 * ReloadList flattens the parents, plus the content of expanded parents, into the list that the
 * scroller and the cell handlers index into. Each change recounts the active options and compares
 * a short hash of all values with the one taken on entry, so the panel knows whether anything
 * changed. Apply passes the edited list to the callback and pops; back pops without calling it.
 */
using UI.Overhaul.Panel.Marketplace;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.Utils.Hashing;
using Brivator;
using System;
using System.Linq;
using System.Collections.Generic;
using GARRAREX.UI;
using UnityEngine;

namespace States.Marketplace
{
	public class State_MarketplaceFilter : State
	{
		/// <summary>
		/// These three sizes feed CalculateListCellHeight only.
		/// </summary>
		private const int m_FilterListPaddingBottom = 32;
		private const int m_FilterListPaddingSides = 248;
		private static readonly Vector2 m_FilterElementSize = new Vector2(248, 112);

		private List<FilterData> _activeFilters = new List<FilterData>();
		private Action<List<FilterData>> _onUpdateFilters;
		private string _headerText;

		/// <summary>
		/// Baseline taken at the end of OnEnter. SetFilterOptions compares against it, and OnReset
		/// leaves it unchanged.
		/// </summary>
		private string m_OriginalFilterHash = string.Empty;

		public override bool IsUnique => true;

		private UI.Overhaul.Panel.Marketplace.Panel_MarketplaceFilters m_Panel;

		/// <summary>
		/// Payload expected by AttachData; any other object leaves the defaults.
		/// </summary>
		public class Filter_AttachmentData
		{
			public Action<List<FilterData>> OnUpdateFilters;
			public List<FilterData> AvailableFilters;
			public string HeaderText;
		}

		// Holds UI representation
		private List<FilterCellBaseData> m_ActiveCellData; //Don't touch - bad things happens to reloading scroller!!!
		private List<FilterCellBaseData> m_CellData;
		/// <summary>
		/// Ids of the parent cells that are currently expanded. Initialise replaces the list, so a
		/// reset collapses every parent.
		/// </summary>
		private List<string> m_Expanded;

		public State_MarketplaceFilter()
		{
			Id = nameof(State_MarketplaceFilter);
		}

		/// <summary>
		/// A new list is built from DeepClone of the available filters, and every later edit works
		/// on that list.
		/// </summary>
		public override void AttachData(object obj)
		{
			base.AttachData(obj);

			if (obj != null)
			{
				var attachmentData = obj as Filter_AttachmentData;

				if (attachmentData != null)
				{
					_activeFilters = new List<FilterData>(attachmentData.AvailableFilters.DeepClone());
					_headerText = attachmentData.HeaderText;
					_onUpdateFilters = attachmentData.OnUpdateFilters;
				}
			}
		}

		/// <summary>
		/// The panel's own Initialise runs before the state's, which fills its scroller. The hash
		/// comes last so it reflects the filters as attached.
		/// </summary>
		protected override void OnEnter()
		{
			Services.UIManager.TopBarManager.ToggleVisiblity(Id,false);

			m_Panel = Services.UIManager.Push<Panel_MarketplaceFilters>();
			m_Panel.SetHeaderText(Localisation.IsKeyLocalised(_headerText) ? Localisation.GetText(_headerText) : _headerText);
			m_Panel.OnBackPressed = OnBackClicked;
			m_Panel.OnApplyPressed = OnApplyClicked;
			m_Panel.OnResetPressed = OnResetClicked;
			
			m_Panel.OnParentCellHandling = HandleParentFilterCell;
			m_Panel.OnContentCellHandling = HandleContentFilterCell;
			m_Panel.OnToggleCellHandling = HandleToggleCell;
			m_Panel.OnABCellHandling = HandleABCell;
			
			Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackClicked);
			
			m_Panel.Initialise();
			Initialise();
			
			m_OriginalFilterHash = GenerateFilterHash();
		}

		/// <summary>
		/// Rebuilds the cells and collapses all parents but keeps the current filter values.
		/// </summary>
		protected override void OnReset()
		{
			base.OnReset();
			Initialise();
		}

		protected override void OnExit()
		{
			Services.UIManager.TopBarManager.ToggleVisiblity(Id, true);
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject, true);

			if (m_Panel != null)
			{
				Services.UIManager.Pop(m_Panel);
				m_Panel = null;
			}
		}

		private void Initialise()
		{
			m_Expanded = new List<string>();
			m_ActiveCellData = new List<FilterCellBaseData>();
			m_CellData	= new List<FilterCellBaseData>();

			int filterCount = CheckCount();
			// Passes false for the changed flag here, while SetFilterOptions passes the hash
			// comparison.
			m_Panel.SetFiltersCount(filterCount, false);
			m_Panel.EnableResetButton(filterCount > 0);
			
			InitFilterCells();
			ReloadList();
		}

		/// <summary>
		/// Clears the summary text of each list parent whose Id matches a filter. It then switches
		/// every toggle and list element off and refreshes the count, the changed flag and the
		/// list.
		/// </summary>
		private void ResetFilters()
		{
			foreach (FilterData filter in _activeFilters)
			{
				foreach (FilterCellBaseData cellData in m_ActiveCellData)
				{
					if (cellData.Id == filter.Id)
					{
						if (cellData is FilterCellListParentData)
						{
							((FilterCellListParentData)cellData).ClearActiveText();
						}
						break;
					}
				}

				var toggleData = filter as ToggleFilterData;
				if (toggleData != null)
				{
					toggleData.Active = false;
					continue;
				}

				var listData = filter as ListFilterData;

				if (listData != null)
				{
					// The keys are copied first so the loop does not write to the dictionary it is
					// enumerating.
					var toggleKeys = listData.Elements.Keys.ToList();
					foreach (string key in toggleKeys)
					{
						listData.Elements[key] = false;
					}
				}
			}

			SetFilterOptions();
			ReloadList();
		}
		
		private void InitFilterCells()
		{
			// Filters that are neither toggle nor list data get no cell.
			foreach (FilterData filter in _activeFilters)
			{
				ToggleFilterData toggleData = filter as ToggleFilterData;
				if (toggleData != null)
				{
					m_CellData.Add(GenerateToggleCellData(toggleData.Id, toggleData));
				}
				else
				{
					var listData = filter as ListFilterData;
			
					if (listData != null)
					{
						m_CellData.Add(GenerateListCellData(listData.Id, listData.ChildId, listData));
					}
				}
			}
		}

		/// <summary>
		/// Parents are added in filter order, and an expanded parent's content cells are added
		/// right after it. With list parent A expanded and toggle B, the result is A, A's content,
		/// B.
		/// </summary>
		private void ReloadList(string jumpId = null)
		{
			m_ActiveCellData.Clear();
			
			// include all parenst cells
			foreach (FilterCellBaseData data in m_CellData)
			{
				m_ActiveCellData.Add(data);
		
				// expanded, check for child cells
				if (m_Expanded.Contains(data.Id))
				{
					FilterCellABParentData abData = data as FilterCellABParentData;
					
					if (abData != null)
					{
						abData.ShowContentCells(ref m_ActiveCellData);
						continue;
					}
		
					var listParentData = data as FilterCellListParentData;
					listParentData?.ShowContentCells(ref m_ActiveCellData);
				}
			}
			
			// reload scroll data
			m_Panel.FiltersScroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(GARRAREXAbstractScrollData.CastToInterface<FilterCellBaseData>(m_ActiveCellData));
		
			// Without a jump id the scroller keeps its position. With one, it reloads from the top
			// and jumps only when the cell's index is above 4. A missing id gives -1, which just
			// keeps the position.
			if (jumpId == null)
			{
				m_Panel.FiltersScroller.ReloadKeepPosition(m_ActiveCellData.Count);
				return;
			}
			
			m_Panel.FiltersScroller.Reload(m_ActiveCellData.Count, 0);

			int index = m_ActiveCellData.FindIndex(X => X.Id == jumpId);
			if (index > 4)
			{
				m_Panel.FiltersScroller.JumpToData(index, -1f);
			}
			else
			{
				m_Panel.FiltersScroller.ReloadKeepPosition(m_ActiveCellData.Count);
			}
		}
		
		
		private void SetFilterOptions()
		{
			int count = CheckCount();

			m_Panel.SetFiltersCount(count, GenerateFilterHash() != m_OriginalFilterHash);
			m_Panel.EnableResetButton(count > 0);
		}


		/// <summary>
		/// Counts active toggles plus true list elements: one active toggle and a list with a and c
		/// true and b false give 3.
		/// </summary>
		private int CheckCount()
		{
			int count = 0;

			foreach (FilterData filter in _activeFilters)
			{
				var listFilter = filter as ListFilterData;
				
				if (listFilter == null)
				{
					var toggleFilter = filter as ToggleFilterData;

					if (toggleFilter != null && toggleFilter.Active)
					{
						count++;
					}
				}
				else
				{
					foreach (KeyValuePair<string, bool> pair in listFilter.Elements)
					{
						if (pair.Value)
						{
							count++;
						}
					}
				}
			}

			return count;
		}
		
		
		/// <summary>
		/// Builds a string in filter order: each toggle adds its Id plus "True" or "False", and
		/// each list adds every element key plus its bool. The first 8 characters of that string's
		/// MD5 hash are kept. An active toggle "Sale" contributes "SaleTrue". List filters add
		/// their element keys but not their own Id, and element order follows dictionary
		/// enumeration.
		/// </summary>
		private string GenerateFilterHash()
		{
			string hashString = string.Empty;

			foreach (FilterData filter in _activeFilters)
			{
				var toggleFilter = filter as ToggleFilterData;
				
				if (toggleFilter == null)
				{
					var listFilter = filter as ListFilterData;

					if (listFilter != null)
					{
						var toggleKeys = listFilter.Elements.Keys.ToList();
						foreach (string key in toggleKeys)
						{
							hashString += key;
							hashString += listFilter.Elements[key].ToString();
						}
					}
				}
				else
				{
					hashString += toggleFilter.Id;
					hashString += toggleFilter.Active.ToString();
				}
			}

			return MD5.GenerateHash(hashString).Substring(0, 8);
		}
		
		
		private FilterCellToggleData GenerateToggleCellData(string id, ToggleFilterData filterdata)
		{
			var section = new FilterCellToggleData("FilterToggle", 120, id, filterdata);
			section.SetupCallback(OnToggleFilterClicked);
			return section;
		}

		/// <summary>
		/// The parent's summary text follows the content cell through RecieveTextUpdate, and
		/// element clicks reach OnListElementClicked.
		/// </summary>
		private FilterCellListParentData GenerateListCellData(string id, string childId, ListFilterData filterData)
		{
			var section = new FilterCellListParentData("FilterParent", 120, id, filterData.TitleKey, filterData.IconPath);
			section.LocaliseTitle = filterData.LocaliseTitle;
			section.SetupActiveFilters(filterData.Elements, filterData.ElementsLoca);

			var contentSection = new FilterCellListData("Filter", CalculateListCellHeight(filterData.Elements.Count), childId, section.RecieveTextUpdate)
			{
				FilterData = filterData,
				UpdateFilterTag = OnListElementClicked
			};

			section.ContentCell = contentSection;
			section.SetupCallback(OnParentFilterClicked);
			return section;
		}

		/// <summary>
		/// Elements per row are the screen width less the side padding, divided by the element
		/// width. The height is the rows rounded up plus one, times the element height, plus the
		/// bottom padding. At width 1242, 994/248 gives 4 per row, so 10 elements take ceil(2.5)+1
		/// = 4 rows and 4*112+32 = 480.
		/// </summary>
		private static float CalculateListCellHeight(int elementCount)
		{
			int elementsPerLine = (int)((Services.UIManager.ScreenSize.x - m_FilterListPaddingSides) / m_FilterElementSize.x);

			return (Mathf.CeilToInt((float)elementCount / elementsPerLine) + 1) * m_FilterElementSize.y + m_FilterListPaddingBottom;
		}

		/// <summary>
		/// The scroller passes indexes into m_ActiveCellData, so every handler relies on ReloadList
		/// having published that list. The direct casts in the other handlers throw if a cell type
		/// reaches the wrong handler.
		/// </summary>
		private void HandleContentFilterCell(FilterCell cell, int index)
		{
			FilterCellListData cellData = m_ActiveCellData[index] as FilterCellListData;
			cell.Initialise(cellData);
			cell.gameObject.name = cellData.Id;
			cell.SetLine(true);
		}
		
		private void HandleParentFilterCell(FilterParentCell cell, int index)
		{
			FilterCellBaseParentData cellData = (FilterCellBaseParentData)m_ActiveCellData[index];
			cell.Initialise(cellData);
			cell.gameObject.name = cellData.Id;
			// Expansion state comes from m_Expanded, not from the cell.
			cell.ToggleExpanded(m_Expanded.Contains(cellData.Id));
		}
		
		private void HandleToggleCell(FilterToggleCell cell, int index)
		{
			FilterCellToggleData cellData = (FilterCellToggleData)m_ActiveCellData[index];
			cell.Initialise(cellData);
			cell.gameObject.name = cellData.Id;
		}
		
		private void HandleABCell(ABFilterCell cell, int index)
		{
			FilterCellABData cellData = (FilterCellABData)m_ActiveCellData[index];
			cell.Initialise(cellData);
			cell.gameObject.name = cellData.Id;
		}

		/// <summary>
		/// The argument is a cell Id. It toggles that Id's expansion and reloads, jumping to that
		/// cell.
		/// </summary>
		private void OnParentFilterClicked(string index)
		{
			if (m_Expanded.Contains(index))
			{
				m_Expanded.Remove(index);
			}
			else
			{
				m_Expanded.Add(index);
			}

			ReloadList(index);
		}


		/// <summary>
		/// The arguments are not used; only the count, the changed flag and the reset button are
		/// refreshed.
		/// </summary>
		private void OnToggleFilterClicked(bool on, string loca)
		{
			SetFilterOptions();
		}


		private void OnListElementClicked(bool on, string loca)
		{
			SetFilterOptions();
		}


		/// <summary>
		/// Hands the edited list to the callback, then pops this state.
		/// </summary>
		private void OnApplyClicked()
		{
			_onUpdateFilters.AttemptInvoke(_activeFilters);
			m_OwningManager.Pop();
		}


		private void OnResetClicked()
		{
			ResetFilters();
		}


		/// <summary>
		/// Pops without calling the filter callback.
		/// </summary>
		private void OnBackClicked()
		{
			m_OwningManager.Pop();
		}
	}
}
