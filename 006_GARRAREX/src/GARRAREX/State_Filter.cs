/*
 * Runs a filter-selection screen as a state. The caller attaches Filter_AttachmentData, and on
 * entry the state builds ActiveFilters from a DeepClone of the attached filters, so edits are
 * handed back only through the callback on Apply. It creates one cell-data entry per filter in
 * m_CellData and flattens it into m_ActiveCellData, placing content cells after expanded parents.
 * It then feeds that list to the panel's scroller, whose per-cell callbacks index into it. Every
 * filter change recounts active selections and compares a short hash of the filter state with the
 * one taken at entry, so the panel can tell whether anything changed.
 */
using System.Collections.Generic;
using System.Linq;
using GARRAREX.UI;
using Brivator;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.Utils.Hashing;
using UnityEngine;

namespace GARRAREX
{
    public class State_Filter : State
    {
        public static string SaleFilterId = "sale";
        public static string NewFilterId = "new";
        
        public static string CurrencyFilterId = "currencyParent";
        public static string ColorFilterId = "colorParent";
        public static string MaterialFilterId = "materialParent";
        public static string PatternFilterId = "patternParent";
        public static string BrandFilterId = "brandsParent";
        
        public static string SubscriptionId = "subscription";
        public static string ClassicId = "classic";
        public static string ColorSelectId = "color_select";
        public static string InteractiveId = "interactive";

        public override bool IsUnique => true;
        /// <summary>
        /// These layout constants are used only by CalculateListCellHeight to size list content
        /// cells.
        /// </summary>
        const int m_FilterListPaddingBottom = 32;
        const int m_FilterListPaddingSides = 248;
        static readonly Vector2 m_FilterElementSize = new Vector2(248, 112);

        /// <summary>
        /// OnEnter and Initialise read AvailableFilters and HeaderText, so they have to be set
        /// before the state is entered. UpdateFilters is invoked on Apply.
        /// </summary>
        public class Filter_AttachmentData
        {
            public System.Action<List<FilterData>, HashSet<string>> UpdateFilters;
            public List<FilterData> AvailableFilters;
            public HashSet<string> FilterNames;
            public string HeaderText;
        }
        
        private Filter_AttachmentData m_AttachedData;
        private List<FilterData> ActiveFilters = new List<FilterData>();

        private HashSet<string> m_FilterNames;
        /// <summary>
        /// This is the baseline taken on entry, which SetFilterOptions compares against to flag
        /// unapplied changes.
        /// </summary>
        private string m_OriginalFilterHash = string.Empty;
        private Panel_Filters m_Panel;

        /// <summary>
        /// The panel's cell callbacks index into this list, so it has to match what the scroller
        /// was last given.
        /// </summary>
        private List<FilterCellBaseData> m_ActiveCellData; // Trimmed data containing only parent cells or content of opened parents
        private List<FilterCellBaseData> m_CellData; // Holds the data/cells before trimming

        /// <summary>
        /// Parent ids are added and removed in OnParentFilterClicked, and ReloadList uses them to
        /// decide which content cells to insert.
        /// </summary>
        private List<string> m_Expanded; // Id of expanded cells

        public State_Filter()
        {
            Id = nameof(State_Filter);
        }

        public override void AttachData(object obj)
        {
            base.AttachData(obj);
            
            // Null keeps any earlier attachment, and a non-null object of another type throws
            // InvalidCastException at the explicit cast.
            if (obj != null)
            {
                m_AttachedData = (Filter_AttachmentData)obj;
            }
        }

        #region Game State
        protected override void OnEnter()
        {
            Services.UIManager.TopBarManager.ToggleVisiblity(Id, false);

            m_Panel = Services.UIManager.Push<Panel_Filters>();
            // The header is looked up as a localisation key when one exists; otherwise the raw
            // string is shown.
            m_Panel.SetHeaderText(Localisation.IsKeyLocalised(m_AttachedData.HeaderText) ? Localisation.GetText(m_AttachedData.HeaderText) : m_AttachedData.HeaderText);
            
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
            
            // The baseline hash is taken only after Initialise has rebuilt ActiveFilters, so it
            // reflects the state the user starts from.
            m_OriginalFilterHash = GenerateFilterHash();
        }

        protected override void OnReset()
        {
            base.OnReset();

            // Reset rebuilds everything from the attached data, which discards unapplied edits and
            // expansion state, but it does not retake the baseline hash.
            Initialise();
        }

        protected override void OnExit()
        {
            Services.UIManager.TopBarManager.ToggleVisiblity(Id, true);
            
            // The null check makes a repeated exit a no-op once the panel has been popped.
            if (m_Panel != null)
            {
                Services.UIManager.Pop(m_Panel);
                m_Panel = null;
            }
        }
        #endregion

        private void Initialise()
        {
            m_Expanded = new List<string>();
            m_ActiveCellData = new List<FilterCellBaseData>();
            m_CellData = new List<FilterCellBaseData>();
            
            m_FilterNames = GetNamesFromFilterData(m_AttachedData.AvailableFilters);
            
            // All editing happens on this list. m_AttachedData.AvailableFilters is read again only
            // on the next Initialise.
            ActiveFilters = new List<FilterData>(m_AttachedData.AvailableFilters.DeepClone());
            
            
            var filterCount = CheckCount();
            // The changed flag is false here because the filters still match what was attached.
            m_Panel.SetFiltersCount(filterCount, false);
            m_Panel.EnableResetButton(filterCount > 0);
            
            InitFilterCells();

            ReloadList();
        }

        private void ResetFilters()
        {
            // Reset filters
            foreach (var filter in ActiveFilters)
            {
                // Only toggle and list filters are handled here and in the count, hash, names and
                // cell builders; other FilterData subtypes are passed over.
                switch (filter)
                {
                    case ToggleFilterData toggleData:
                        toggleData.Active = false;
                        break;
                    case ListFilterData listFilter:
                        // Iterating a snapshot of the keys lets the loop assign into the same
                        // dictionary without enumerating it while it changes.
                        foreach (var toggle in listFilter.Elements.Keys.ToList())
                        {
                            listFilter.Elements[toggle] = false;
                        }
                        break;
                }
            }
            
            // Reset texts
            foreach (var cellData in m_CellData)
            {
                switch (cellData)
                {
                    case FilterCellBaseParentData parentData:
                        // Each parent cell clears the text that summarises its active selections.
                        parentData.ClearActiveText?.AttemptInvoke();
                        break;
                }
            }
            
            // After a reset the changed flag is true only if the baseline had at least one
            // selection active.
            SetFilterOptions();
            ReloadList();
        }

        /// <summary>
        /// Collects display names of active selections: the title of each active toggle, plus the
        /// active elements of list filters whose LocaliseTitle is true. The HashSet collapses
        /// duplicate names.
        /// </summary>
        private static HashSet<string> GetNamesFromFilterData(IEnumerable<FilterData> filterData)
        {
            var result = new HashSet<string>();
            
            foreach (var filter in filterData)
            {
                switch (filter)
                {
                    case ToggleFilterData toggleData:
                        if (toggleData.Active)
                        {
                            result.Add(toggleData.LocaliseTitle ? Localisation.GetText(toggleData.TitleKey) : toggleData.TitleKey);
                        }
                        break;
                    case ListFilterData listData:
                        // Per-element display keys are used only when ElementsLoca matches
                        // Elements in count, and they are paired by the dictionary's enumeration
                        // order through index.
                        var locaIndexing = listData.ElementsLoca != null && (listData.ElementsLoca.Count == listData.Elements.Count);
                        if ( !locaIndexing )
                        {
                            LogService.LogWarning("Filter elements loca data is either not same size as data or is null, using keys as loca");
                        }
                        
                        if (listData.LocaliseTitle)
                        {
                            var index = 0;
                            foreach (var element in listData.Elements)
                            {
                                if (element.Value)
                                {
                                    var key = locaIndexing ? listData.ElementsLoca[index] : element.Key;
                                    // Example: a key with no localisation entry, such as "red", is
                                    // added unchanged.
                                    key = Localisation.IsKeyLocalised(key) ? Localisation.GetText(key) : key;
                                    result.Add(key);
                                }
                                index++;
                            }
                        }
                        break;
                }
            }
            
            return result;
        }

        /// <summary>
        /// Cells are added in the same order as ActiveFilters, which fixes the on-screen order.
        /// </summary>
        private void InitFilterCells()
        {
            // create new cell data for each filter
            foreach (var filter in ActiveFilters)
            {
                switch (filter)
                {
                    case ToggleFilterData toggleData:
                        m_CellData.Add(GenerateToggleCellData(toggleData.Id, toggleData));
                        break;
                    case ListFilterData listFilterData:
                        m_CellData.Add(GenerateListCellData(listFilterData.Id, listFilterData.ChildId, listFilterData));
                        break;
                }
            }
        }

        // Reload list, reveals/hides cells in the list depending on their parent state
        // Jump to specific cell id
        private void ReloadList(string jumpId = null)
        {
            // The flat list is rebuilt from scratch each time. Each top-level cell is followed by
            // its content cells when its id is in m_Expanded.
            m_ActiveCellData.Clear();
            foreach (var cellData in m_CellData)
            {
                m_ActiveCellData.Add(cellData);

                if (m_Expanded.Contains(cellData.Id))
                {
                    switch (cellData)
                    {
                        case FilterCellABParentData abData:
                            abData.ShowContentCells(ref m_ActiveCellData);
                            break;
                        case FilterCellListParentData listData:
                            listData.ShowContentCells(ref m_ActiveCellData);
                            break;
                    }
                }
            }

            m_Panel.FiltersScroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(GARRAREXAbstractScrollData.CastToInterface(m_ActiveCellData));

            if (jumpId == null)
            {
                m_Panel.FiltersScroller.ReloadKeepPosition(m_ActiveCellData.Count);
                return;
            }

            m_Panel.FiltersScroller.Reload(m_ActiveCellData.Count, 0);

            var index = m_ActiveCellData.FindIndex(X => X.Id == jumpId);
            // The view jumps only when the target sits past index 4. A nearer cell, or one
            // FindIndex misses and reports as -1, keeps the current scroll position.
            if (index > 4)
            {
                m_Panel.FiltersScroller.JumpToData(index, -1);
            }
            else
            {
                m_Panel.FiltersScroller.ReloadKeepPosition(m_ActiveCellData.Count);
            }
        }
        
        private void SetFilterOptions()
        {
            var filterCount = CheckCount();
            // The changed flag compares hashes, so toggling a filter on and back off counts as
            // unchanged.
            m_Panel.SetFiltersCount(filterCount, GenerateFilterHash() != m_OriginalFilterHash);
            m_Panel.EnableResetButton(filterCount > 0);
        }

        /// <summary>
        /// Example: one active toggle plus a list filter with two true elements gives 3.
        /// </summary>
        private int CheckCount() // Gets filter count based on active filters
        {
            int count = 0;
            foreach (var filter in ActiveFilters)
            {
                switch (filter)
                {
                    case ToggleFilterData toggleData:
                        if (toggleData.Active)
                        {
                            count++;
                        }
                        break;
                    case ListFilterData listFilterData:
                        foreach (var toggle in listFilterData.Elements)
                        {
                            if (toggle.Value)
                            {
                               count++; 
                            }
                        }
                        break;
                }
            }

            return count;
        }

        private string GenerateFilterHash()
        {
            // The string concatenates each toggle's id and bool and each list element's key and
            // bool, in filter order. List filter ids are not included, and only the first 8
            // characters of the hash are kept.
            string tempHash = string.Empty;

            foreach (var data in ActiveFilters)
            {
                switch (data)
                {
                    case ToggleFilterData toggle:
                        tempHash += toggle.Id;
                        tempHash += toggle.Active.ToString();
                        break;
                    case ListFilterData list:
                        foreach (var listElement in list.Elements.Keys.ToList())
                        {
                            tempHash += listElement;
                            tempHash += list.Elements[listElement].ToString();    
                        }
                        break;
                }
            }

            return MD5.GenerateHash(tempHash).Substring(0, 8);
        }

        private FilterCellToggleData GenerateToggleCellData(string id, ToggleFilterData filterdata)
        {
            var cell = new FilterCellToggleData("FilterToggle", 120, id, filterdata);
            // The toggle callback ignores its arguments and only refreshes the count and changed
            // flag.
            cell.SetupCallback(OnToggleFilterClicked);
            return cell;
        }

        private FilterCellListParentData GenerateListCellData(string id, string childId, ListFilterData filterData)
        {
            var cell = new FilterCellListParentData("FilterParent", 120, id, filterData.TitleKey, filterData.IconPath);
            cell.LocaliseTitle = filterData.LocaliseTitle;

            cell.SetupActiveFilters(filterData.Elements, filterData.ElementsLoca);
            
            // The content cell's height comes from CalculateListCellHeight. Its text updates go to
            // the parent's RecieveTextUpdate, and element clicks go to OnListElementClicked.
            var listData = new FilterCellListData("Filter", CalculateListCellHeight(filterData.Elements.Count), childId, cell.RecieveTextUpdate)
            {
                FilterData = filterData, 
                UpdateFilterTag = OnListElementClicked
            };
            
            cell.ContentCell = listData;
            cell.SetupCallback(OnParentFilterClicked);
            return cell;
        }

        /// <summary>
        /// Elements per row use integer division of the padded screen width by the element width.
        /// Example: width 1240 gives (1240-248)/248 = 4 per row, so 10 elements need ceil(2.5)+1 =
        /// 4 rows, for 4*112+32 = 480.
        /// </summary>
        public static float CalculateListCellHeight(int elementCount)
        {
            var count = (int)(Services.UIManager.ScreenSize.x - m_FilterListPaddingSides) / (int)m_FilterElementSize.x;
            return (Mathf.CeilToInt(((float)elementCount / count)) + 1) * m_FilterElementSize.y + m_FilterListPaddingBottom;
        }
        
        // CELL CALLBACKS
        private void HandleContentFilterCell(FilterCell cell, int index)
        {
            var cellData = m_ActiveCellData[index] as FilterCellListData;
            cell.Initialise(cellData);
            cell.name = cellData.Id;
            cell.SetLine(true); // True by default, is closed when a toggle is clicked
        }

        private void HandleParentFilterCell(FilterParentCell cell, int index)
        {
            // The explicit cast requires the panel to call this only for indices that hold parent
            // data; the toggle and AB handlers below carry the same requirement for their types.
            var cellData = (FilterCellBaseParentData)m_ActiveCellData[index];
            cell.Initialise(cellData); 
            cell.name = cellData.Id;
            cell.ToggleExpanded(m_Expanded.Contains(cellData.Id));
        }

        private void HandleToggleCell(FilterToggleCell cell, int index)
        {
            var cellData = (FilterCellToggleData)m_ActiveCellData[index];
            cell.Initialise(cellData);
            cell.name = cellData.Id;
        } 
        
        private void HandleABCell(ABFilterCell cell, int index)
        {
            var cellData = (FilterCellABData)m_ActiveCellData[index];
            cell.Initialise(cellData);
            cell.name = cellData.Id;
        }

        // CELL CONTROLS
        private void OnParentFilterClicked(string index)
        {
            // The argument is the parent cell's id. Clicking again collapses the cell, and the
            // list then reloads with a jump toward that cell.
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

        private void OnToggleFilterClicked(bool on, string loca) // update the filter numbers
        {
            SetFilterOptions();
        }

        private void OnListElementClicked(bool on, string loca) // update the filter numbers
        {
            SetFilterOptions();
        }
        
            // FILTER CONTROLS
        private void OnApplyClicked()
        {
            // Names are rebuilt from the edited filters so the callback receives labels that match
            // what is being applied.
            m_FilterNames = GetNamesFromFilterData(ActiveFilters);

            m_AttachedData.UpdateFilters?.AttemptInvoke(ActiveFilters, m_FilterNames);
            
            m_OwningManager.Pop(null, true);
        }

        private void OnResetClicked()
        {
            ResetFilters();
        }
        
        private void OnBackClicked()
        {
            // Back pops without invoking UpdateFilters, so edits in ActiveFilters are not passed
            // to the caller.
            m_OwningManager.Pop(null, true);
        }
    }
}
