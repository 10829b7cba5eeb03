/*
 * Shows shop search results together with a recent-search history for the current search type,
 * kept newest first and capped at MaxSearchHistory entries. OnInitialFilter handles the first
 * filter pass: it records the incoming search category in the history, sets up the bottom bar and
 * shows the result count. Pressing an older search, expanding the history or switching gender
 * re-routes or refreshes the data holder and subscribes OnDataRefresh, which unsubscribes itself
 * after redrawing. The category list shows the newest search, then a "SearchHistoryContainer" cell
 * whose older searches appear only while it is expanded. On resume the result count is recomputed
 * without dirty items that the filter now excludes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Cysharp.Text;
using Inventory.Interfaces;
using UnityEngine;
using UnityEngine.Pool;
using GARRAREX;
using States.ItemPicker;
using LocalisationKeys = GARRAREX.LocalisationKeys;
using Object = UnityEngine.Object;

public class State_ShopSearch : State_Shop
{
    /// <summary>
    /// Upper bound on history entries. It is also the initial capacity of m_CategoryData.
    /// </summary>
    const int MaxSearchHistory = 10;
    /// <summary>
    /// Index 0 is the newest search. The list returned by SwagSE.GetSearchHistory is changed in
    /// place by OnInitialFilter.
    /// </summary>
    List<SearchItemPickerCategory> m_CurrentHistory;
    FolderItemPickerCategory m_SearchHistoryCell;
    /// <summary>
    /// m_CurrentSearch stays at the term that opened this state, while m_CurrentSelected follows
    /// history presses. When they differ, the history container cell is drawn as selected.
    /// </summary>
    string m_CurrentSelected;
    string m_CurrentSearch;

    /// <summary>
    /// Returns the newest history entry, or null when the history is empty.
    /// </summary>
    public SearchItemPickerCategory CurrentHistoryItem
    {
        get
        {
            if (m_CurrentHistory.Count > 0)
                return m_CurrentHistory[0];
            return null;
        }
    }
    
    public State_ShopSearch() : base()
    {
        Id = "State_ShopSearch";
    }

    public override bool IsUnique => true;

    protected override bool AutoSort => false;

    protected override string MetricCategory => "search";

    protected override void OnEnter()
    {
        base.OnEnter();
        
        m_CurrentHistory = SwagSE.GetSearchHistory(m_AttachedData.SearchType);
        m_CategoryData = new List<ShopCellBaseData>(MaxSearchHistory);
        m_SearchHistoryCell = new FolderItemPickerCategory { Id = "SearchHistoryContainer" };
        
        // Replaces the base category cell handler and gender button handler with the search
        // versions, and hides sort and filters, which OnReset hides again.
        m_Panel.OnCategoryCellHandling = OnSearchHistoryCellHandling;
        m_Panel.OnGenderPressed = OnGenderClick;

        m_Panel.ShowSort(false);
        m_Panel.ShowFilters(false);
        
        // After resume, the result count is adjusted for items bought or changed in child states.
        m_ResumeActions += CheckSearchItemsChanged;
    }

    protected override void OnReset()
    {
        base.OnReset();
        m_Panel.ShowSort(false);
        m_Panel.ShowFilters(false);
    }
    
    /// <summary>
    /// Called once the first filter pass is done. A category that is not a SearchItemPickerCategory
    /// is logged and this state is popped.
    /// </summary>
    protected override void OnInitialFilter()
    {
        Services.UIManager.PopSpinner("DataRefresh");
        
        var item = m_AttachedData.ItemPickerCategory as SearchItemPickerCategory;
        if (item == null)
        {
            LogService.LogError("Tried to pass a non-search itempicker category to search.");
            m_OwningManager.Pop();
            return;
        }

        var dataholder = m_DataHolder.GetCurrent();
        if (dataholder != null)
        {
            var firstCategory = dataholder.GetFirst();
            // m_AllAreasItems is true only when the first category is non-empty and every item in
            // it is of area type.
            m_AllAreasItems = firstCategory.Items.Count > 0 && firstCategory.Items.All(x => x.Type == ShopItemIndex.AreaType.Index());
            // The temporary gender is reset to NONE so that SetUpBottomBar shows a gender toggle
            // only when the results contain avatar items.
            m_TempGender = ShopItem.eGender.NONE;
            var first = dataholder.GetFirst();
            var last = dataholder.GetLast();
            SetUpBottomBar(first, last);
        }

        // When the history is full, the last, oldest entry is dropped before inserting at 0, so 10
        // entries stay at 10. The same term searched twice appears twice, since nothing checks for
        // duplicates.
        if (m_CurrentHistory.Count >= MaxSearchHistory)
        {
            m_CurrentHistory.RemoveAt(m_CurrentHistory.Count - 1);
        }
        m_CurrentHistory.Insert(0, item);
        m_CurrentSelected = item.Id;
        m_CurrentSearch = item.Id;

        // Cells are rebuilt from the updated history before the lists reload. The handler then
        // unsubscribes, so this setup runs only for the first filter pass.
        ReloadCellData();
        ReloadLists(-1);
        List<IItemPickerItem> items = m_DataHolder.GetItems(AutoSort, false);
        m_Panel.SetSearchResultsText(LocalisationKeys.ShopResults.LocaliseWithReplacement("<VALUE>", items.Count.ToString()));
        BaseItemPickerDataHolder.OnItemDataFiltered -= OnInitialFilter;
    }

    /// <summary>
    /// Redraws after a route or gender change. Unlike OnInitialFilter, it leaves the history and
    /// m_TempGender untouched, and it unsubscribes itself at the end.
    /// </summary>
    protected override void OnDataRefresh()
    {
        Services.UIManager.PopSpinner("DataRefresh");

        var dataholder = m_DataHolder.GetCurrent();
        if (dataholder != null)
        {
            var firstCategory = dataholder.GetFirst();
            m_AllAreasItems = firstCategory.Items.Count > 0 && firstCategory.Items.All(x => x.Type == ShopItemIndex.AreaType.Index());
            var first = dataholder.GetFirst();
            var last = dataholder.GetLast();
            SetUpBottomBar(first, last);
        }

        List<IItemPickerItem> items = m_DataHolder.GetItems(AutoSort, false);
        m_Panel.SetSearchResultsText(LocalisationKeys.ShopResults.LocaliseWithReplacement("<VALUE>", items.Count.ToString()));

        ReloadCellData();
        ReloadLists(-1);
        BaseItemPickerDataHolder.OnItemDataFiltered -= OnDataRefresh;
    }

    ShopItem.eGender m_TempGender = ShopItem.eGender.NONE;
    protected override void SetUpBottomBar(ItemPickerCategory first, ItemPickerCategory last)
    {
        // m_TempGender takes m_Gender only outside animation searches and when the last category
        // contains avatar-type items. Otherwise it keeps its prior value, which callers reset to
        // NONE first.
        if (first.Id != "Animations" && m_AttachedData.SearchType != SwagSE.eSearchType.Animations)
        {
            if (last.Items.Any(x => x.Type == ShopItemIndex.AvakinType.Index()))
            {
                m_TempGender = m_Gender;
            }
        }
        
        m_Panel.ShowBrowseBar(m_TempGender);
    }
    
    /// <summary>
    /// Counts the dirty items that the filter now excludes and that are still shown as cells, and
    /// subtracts them from the shown total. For example, 12 cells with 2 such items give a count of
    /// 10.
    /// </summary>
    private void CheckSearchItemsChanged()
    {
        int dirtyItemInThisSearch = 0;
        foreach (ShopItem item in ShopUtils.DirtyItems)
        {
            if (CheckFilterExcludesItem(item))
            {
                ShopCellBaseData removedData = m_CurrentItemCellData.Find(x => x.Id == item.ID);
                if (removedData != null)
                    dirtyItemInThisSearch++;
            }
        }

        // Temporary solution.
        // if the player did not find a owned item and buy it,
        // the search result item count header will not be refreshed
        m_Panel.SetSearchResultsText(LocalisationKeys.ShopResults.LocaliseWithReplacement(
            "<VALUE>",
            (m_CurrentItemCellData.Count - dirtyItemInThisSearch).ToString()));
    }

    /// <summary>
    /// With two or more entries, the list is entry 0, then the history container, then entries 1
    /// and later only while the container is in m_Expanded. With one entry it is that entry alone,
    /// and with none the list is empty.
    /// </summary>
    protected override void ReloadCellData()
    {
        m_CategoryData.Clear();
        if (m_CurrentHistory.Count > 1)
        {
            SearchItemPickerCategory oldestItem = m_CurrentHistory[0];
            ShopCategoryCellData newestData = GenerateShopCategoryCellData(oldestItem);
            m_CategoryData.Add(newestData);
            
            ShopCategoryCellData historyContainer = new ShopCategoryCellData(m_SearchHistoryCell.Id, "Category",
                Brivator.Localisation.GetText("Search_History"), 80f);
            historyContainer.SetupExtraData(m_SearchHistoryCell, OnSearchHistoryPressed);
            m_CategoryData.Add(historyContainer);

            // Cells for older searches are generated even while the container is collapsed, but
            // they are only added when it is expanded.
            for (int i = 1; i < m_CurrentHistory.Count; i++)
            {
                SearchItemPickerCategory searchItems = m_CurrentHistory[i];
                ShopCategoryCellData shopCell = GenerateShopCategoryCellData(searchItems);
                
                if (m_Expanded.Contains(m_SearchHistoryCell))
                {
                    m_CategoryData.Add(shopCell);
                }
            }
        }
        else if(m_CurrentHistory.Count == 1)
        {
            SearchItemPickerCategory searchItems = m_CurrentHistory[0];
            ShopCategoryCellData shopCell = GenerateShopCategoryCellData(searchItems);
            m_CategoryData.Add(shopCell);
        }
    }

    /// <summary>
    /// Expects a SearchItemPickerCategory. It shows the search term in single quotes, at height 80
    /// on layer 1, and a press calls OnSearchTypePressed.
    /// </summary>
    protected override ShopCategoryCellData GenerateShopCategoryCellData(ItemPickerCategory child)
    {
        var searchCategory = child as SearchItemPickerCategory;
        string searchTerm = ZString.Format("'{0}'", searchCategory.SearchTerm);
        ShopCategoryCellData cellData = new ShopCategoryCellData(child.Id, "Category",
            searchTerm, 80f);
        cellData.SetupExtraData(searchCategory, OnSearchTypePressed);
        cellData.SetLayerIndex(1);
        return cellData;
    }

    /// <summary>
    /// Selection styling is applied only while the data holder has current data. The container is
    /// highlighted when an older search is selected, and any other cell is highlighted when its id
    /// matches m_CurrentSelected.
    /// </summary>
    void OnSearchHistoryCellHandling(ShopCategoryCell cell, int index)
    {
        cell.Initialise(m_CategoryData[index]);
        if (m_DataHolder.GetCurrent() != null)
        {
            ShopCategoryCellData data = (ShopCategoryCellData) m_CategoryData[index];
            if (data.Id == "SearchHistoryContainer")
            {
                cell.ToggleExpandable();
                cell.ToggleSelected(m_CurrentSearch != m_CurrentSelected);
            }
            else
            {
                cell.ToggleExpandable(false);
                cell.ToggleSelected(data.Id ==  m_CurrentSelected);
            }
            
            cell.ToggleExpanded(m_Expanded.Contains(data.Data));
        }
    }

    // Open up the search history
    void OnSearchHistoryPressed(ItemPickerCategory searchCategoryPressed)
    {
        // The expanded list needs to be setup for the rest of the ui cell data to work, so we must first add the toggled cells to that list
        if (!m_Expanded.Contains(searchCategoryPressed))
            m_Expanded.Add(searchCategoryPressed);
        else
            m_Expanded.Remove(searchCategoryPressed);
        
        // OnDataRefresh removes its own subscription once it runs, so each toggle adds one
        // refresh.
        BaseItemPickerDataHolder.OnItemDataBeginFiltering += PushSpinner;
        BaseItemPickerDataHolder.OnItemDataFiltered += OnDataRefresh;
        ReloadCellData();
        ReloadLists(-1, false);
    }
    
    /// <summary>
    /// Replaces the last route of the current data with the pressed search, marks the data dirty
    /// and refreshes it. OnDataRefresh then redraws the counts and cells.
    /// </summary>
    void OnSearchTypePressed(ItemPickerCategory searchCategoryPressed)
    {
        ItemPickerData currentData = m_DataHolder.GetCurrent();
        if (currentData != null)
        {
            currentData.PopLast();
            currentData.IsDirty = true;
        }

        m_CurrentSelected = searchCategoryPressed.Id;
        m_DataHolder.AddRoute(searchCategoryPressed);
        BaseItemPickerDataHolder.OnItemDataBeginFiltering += PushSpinner;
        BaseItemPickerDataHolder.OnItemDataFiltered += OnDataRefresh;
        m_DataHolder.RefreshCurrent();
    }


    void OnGenderClick()
    {
        // MALE switches to FEMALE, and any other value, including NONE, switches to MALE.
        m_Gender = (m_Gender == ShopItem.eGender.MALE) ? ShopItem.eGender.FEMALE : ShopItem.eGender.MALE;
        var itemPicker = m_DataHolder.GetCurrent();
        if (itemPicker != null)
        {
            // Nothing is refreshed when the data holder already uses the chosen gender. Otherwise
            // the bottom bar is rebuilt from NONE before the gender and its "male01" or "female01"
            // extra info are applied.
            if (itemPicker.CurrentGender != m_Gender)
            {
                m_TempGender = ShopItem.eGender.NONE;
                var first = itemPicker.GetFirst();
                var last = itemPicker.GetLast();
                SetUpBottomBar(first, last);
                
                itemPicker.ChangeGender(m_Gender);
                itemPicker.UpdateExtraInfo(m_Gender == ShopItem.eGender.MALE ? "male01" : "female01");
                
                PrepareForRefresh(itemPicker);
                BaseItemPickerDataHolder.OnItemDataBeginFiltering += PushSpinner;
                BaseItemPickerDataHolder.OnItemDataFiltered += OnDataRefresh;
                m_DataHolder.RefreshCurrent();
            }
        }
    }
}
