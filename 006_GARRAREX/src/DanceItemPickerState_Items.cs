/*
 * Runs the items screen of a dance item picker. It builds one collapsible folder per folder
 * definition in the data holder, fills each through a filter callback and a sort callback, and
 * flattens them into a cell-data list: a folder header, then item cells or one empty-message cell.
 * The scroller view renders that list on demand through HandleItemCell. One Selection record
 * tracks the highlighted item by folder and position, and it is rebound or cleared whenever lists
 * repopulate, favourites change or the avatar animation state changes. OnEnter builds the folders
 * and then calls OnResume, which wires the handlers that OnSuspend unhooks.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;
using Inventory.Interfaces;
using Brivator;
using States.ItemPicker;
using UnityEngine;

public class DanceItemPickerState_Items : DanceItemPickerState_Base
{
    //Folders Keys (ids)
    private const string FOLDER_KEY_FAVOURITES  = "favourite";
    private const string FOLDER_KEY_SUGGESTION  = "suggestion";
    private const string FOLDER_KEY_OWNED       = "owned";

    /// <summary>
    /// Holds the highlighted item. The folder and data indices are the lookup key, while the cell
    /// data and cell view are rebound on every repopulation or cell recycle and may be null in
    /// between.
    /// </summary>
    private class Selection
    {
        public ShopItem                 m_Item;
        public DanceItemPickerCellData_Item  m_CellData;
        public DanceItemPickerCellView_Item  m_CellView;
        public int                      m_FolderIndex = -1;
        public int                      m_DataIndex = -1;
    }

    /// <summary>
    /// A folder whose items come from callbacks set by the owning state: RefreshItems pulls a new
    /// list using the folder's filter rules, and Sort reorders that list in place using its sorting
    /// rules.
    /// </summary>
    public class ItemFolder : Folder
    {
        /// <summary>
        /// Definition of one folder as supplied by the data holder: an ID fixed at construction, a
        /// title, and the rules handed to the refresh and sort callbacks.
        /// </summary>
        public class Data
        {
            public readonly string                              m_ID     = "";
            public string                                       m_Title = "";

            public DanceItemPickerDataHolder.SortingRule[]      m_SortingRules;
            public DanceItemPickerDataHolder.FilterRule[]       m_FilterRules;

            public Data(string id)
            {
                m_ID = id;
            }
        }

        /// <summary>
        /// Replaced by a new list on each refresh, so a reference taken before a refresh still
        /// points at the old list.
        /// </summary>
        public List<ShopItem>                                                            m_ShopItems   = new List<ShopItem>();
        public Func<DanceItemPickerDataHolder.FilterRule[], List<IItemPickerItem>>       m_RefreshEvent;
        public Action<List<ShopItem>, DanceItemPickerDataHolder.SortingRule[]>           m_SortEvent;

        /// <summary>
        /// Position of this folder's header in the flattened cell-data list, set by
        /// PopulateScroller and used to read scroll offsets; -1 until the first population.
        /// </summary>
        public int                                                                       m_CellDataIdx    = -1;

        private Data                                                                     m_FolderData;

        public ItemFolder(Data data)
        {
            m_FolderData    = data;
            m_ID            = m_FolderData.m_ID;
            m_Title         = m_FolderData.m_Title;
        }

        /// <summary>
        /// Keeps only the entries that are ShopItem and drops other IItemPickerItem types. With no
        /// callback attached, the previous list stays as it is.
        /// </summary>
        public void RefreshItems()
        {
            if (m_RefreshEvent == null)
                return;

            var lItems   = m_RefreshEvent(m_FolderData.m_FilterRules);
            m_ShopItems = new List<ShopItem>(lItems.Count);

            foreach(var iItem in lItems)
            {
                if (iItem is ShopItem lItem)
                    m_ShopItems.Add(lItem);
            }
        }

        public void Sort()
        {
            if (m_SortEvent == null)
                return;

            // Sorting happens in place on m_ShopItems, so indices recorded before this call may
            // now point at different items.
            m_SortEvent(m_ShopItems, m_FolderData.m_SortingRules);
        }
    }
    
    /// <summary>
    /// Same order as the data holder's folder definitions; an index here is the FolderIndex carried
    /// by cell data and by the selection.
    /// </summary>
    private List<ItemFolder>                            m_Folders= new List<ItemFolder>();
    /// <summary>
    /// Flattened scroller rows. For example, an expanded folder with 3 items followed by a
    /// collapsed folder gives header, 3 item cells, header: 5 entries.
    /// </summary>
    private List<DanceItemPickerCellData_Base>          m_CellData          = new List<DanceItemPickerCellData_Base>();

    /// <summary>
    /// Index in m_Folders, or -1 when no definition carries that ID; every targeted refresh checks
    /// for -1 first.
    /// </summary>
    private int                                         m_FavouriteFolderIdx= -1;
    private int                                         m_SuggestionFolderIdx= -1;
    private int                                         m_OwnedFolderIdx    = -1;

    /// <summary>
    /// Built from the route ID in OnEnter, so each route keeps its own expand and collapse states.
    /// </summary>
    private string                                      m_FolderExpandStateDataKey = string.Empty;
    private Dictionary<string, object>                  m_FolderExpandStateData;
    /// <summary>
    /// Captured in OnSuspend and restored in OnResume, unless the state is returning from a filter
    /// result.
    /// </summary>
    private float                                       m_LastScrollPosition;

    private const string                                SCOPE_KEY = "items";

    private Selection                                   m_Selected      = null;
    /// <summary>
    /// Folder mirrored by the floating dummy header, or -1 when hidden; UpdateDummyFolder compares
    /// against it so the header is only set up again when the folder changes.
    /// </summary>
    private int                                         m_DummyFolderIdx= -1;
    /// <summary>
    /// Editable copy of the front-end avatar's configuration, recreated on each enter and used to
    /// equip animation sets.
    /// </summary>
    private EditableAvakin m_EditableAvakin;
    
    //****************************************************************************

    public override void            AttachData(object obj)
    {
        // Only a DanceItemPickerDataHolder is taken; any other object leaves the earlier holder in
        // place. OnEnter needs a holder to have been attached.
        if(obj is DanceItemPickerDataHolder lDataHolder)
        {
            m_DataHolder = lDataHolder;
        }
    }
    
    protected override void         OnEnter()
    {
        DanceItemPickerDataHolder.SendMetrics(DanceItemPickerDataHolder.eMetricEvent.State_Enter,
                                              SCOPE_KEY,
                                              m_DataHolder.GetLastRoute().Id,
                                              null,
                                              null);

        // The editable avatar is linked to the user's current config holder before any equip call
        // can use it.
        m_EditableAvakin = EditableAvakin.GenerateSync(FrontendController.FrontEndAvatar.Avakin, GARRAREX.Services.User.CurrentConfig.Config);
        m_EditableAvakin.SetOriginalHolder(GARRAREX.Services.User.CurrentConfig);

        // Filter tags are refreshed before the folders are built from the holder's definitions.
        m_DataHolder.RefreshCurrentFilterTags();
        m_Folders   = new List<ItemFolder>(m_DataHolder.ItemFolders.Count);

        m_FolderExpandStateDataKey  = $"folder_expand_state_{m_DataHolder.GetLastRoute().Id}";
        // Falls back to an empty dictionary when nothing is saved, so OnFolderClicked always has a
        // place to record toggles.
        m_FolderExpandStateData     = m_DataHolder.LoadSettings(m_FolderExpandStateDataKey) ?? new Dictionary<string, object>(m_Folders.Count);

        for(int i = 0; i < m_DataHolder.ItemFolders.Count; i++)
        {
            var lFolder = new ItemFolder(m_DataHolder.ItemFolders[i])
            {
                m_SortEvent = SortItems
            };

            // Only the suggestion folder pulls from GetSuggestions; every other folder pulls from
            // GetItems, each with its own filter rules.
            if(lFolder.ID == FOLDER_KEY_SUGGESTION)
            {
                lFolder.m_RefreshEvent  = RefreshSuggestion;
            }
            else
            {
                lFolder.m_RefreshEvent  = RefreshItems;
            }
            
            // The recorded index is m_Folders.Count before the Add, which is the slot the folder
            // is about to take. If two definitions share an ID, the later one is kept.
            switch(lFolder.ID)
            {
                case FOLDER_KEY_FAVOURITES:
                    m_FavouriteFolderIdx = m_Folders.Count;
                    break;
                case FOLDER_KEY_SUGGESTION:
                    m_SuggestionFolderIdx = m_Folders.Count;
                    break;
                case FOLDER_KEY_OWNED:
                    m_OwnedFolderIdx = m_Folders.Count;
                    break;
            }

            // A saved state overrides the folder's default Expanded value only when the lookup
            // succeeds.
            if(m_FolderExpandStateData != null && m_FolderExpandStateData.GetValidEntry(lFolder.ID, out bool lIsExpand))
            {
                lFolder.Expanded = lIsExpand;
            }

            m_Folders.Add(lFolder);
        }

        // First entry and returns from another state share one setup path: handler wiring, item
        // refresh, selection and population.
        OnResume();
    }

    protected override void 		OnResume()
    {
        // Added here and removed in OnSuspend, so each resume and suspend pair leaves one
        // subscription.
        GARRAREX.Services.LifeClient.LiveAvatar.Animation.AnimStateChange += OnAnimateStateChanged;
        
        m_View                                              = m_DataHolder.m_BaseView;
        m_View.SetTitleText(m_DataHolder.GetTagLocalisation(m_DataHolder.GetLastRoute().Key));
        m_View.ToggleTopArea(false);
        m_View.ToggleFavouriteButton(false);
        m_View.EnableFilterButton(m_DataHolder.HasCurrentFilters());
        m_View.SetFilterCount(0);
        m_View.SetDummyFolderActive(false);

        // Handlers are assigned with =, which replaces whatever another state had set on the
        // shared view.
        m_View.ScrollerCellHandlingEvent                    = HandleItemCell;
        m_View.OnFavouritePressed                           = OnFavouritePressed;

        m_View.EnableFilterButton(m_DataHolder.HasCurrentFilters());
        
        m_View.OnScrollerScrolledEvent                      = OnScrolled;

        m_DataHolder.OnReturnPressed                        = OnReturnPressed;
        m_DataHolder.GetCurrent().SelectedSetExternally     = false;
        
        // Reset so that the next UpdateDummyFolder sets the dummy header up again instead of
        // assuming it is already showing.
        m_DummyFolderIdx                                    = -1;

        if (m_Folders != null)
        {
            // Every folder is refreshed and re-sorted on each resume, so the lists reflect data
            // that changed while this state was suspended.
            for(int i = 0; i < m_Folders.Count; i++)
            {
                m_Folders[i].RefreshItems();
                m_Folders[i].Sort();
            }
        }

        // The selection is resolved before population so PopulateScroller can attach the new cell
        // data to it.
        SelectCurrentAnimation();
        PopulateScroller(false);

        // Coming back from filter results leaves the scroller where population put it instead of
        // restoring the old position, and clears the flag so this happens only once.
        if(!m_DataHolder.VisitedFilterResult)
        {
            m_View.ScrollerSetScrollPosition(m_LastScrollPosition);
        }
        else
        {
            m_DataHolder.VisitedFilterResult                = false;
        }
    }

    protected override void         OnSuspend()
    {
        // Read before the handlers are detached, while the view still shows this state's list.
        m_LastScrollPosition                                = m_View.GetScrollPosition();

        GARRAREX.Services.LifeClient.LiveAvatar.Animation.AnimStateChange    -= OnAnimateStateChanged;

        // The visible cell may be recycled while suspended, so only the indices and the item are
        // kept.
        if (m_Selected != null)
            m_Selected.m_CellView = null;
            
        m_View.ScrollerCellHandlingEvent                    -= HandleItemCell;
        m_View.OnFavouritePressed                           -= OnFavouritePressed;
        m_View.OnScrollerScrolledEvent                      -= OnScrolled;
        m_DataHolder.OnReturnPressed                        -= OnReturnPressed;
        BaseItemPickerDataHolder.OnItemDataFiltered         -= OnCurrentDataChanged;
    }

    protected override void 		OnExit()
    {
        base.OnExit();

        BaseItemPickerDataHolder.OnItemDataFiltered         -= OnCurrentDataChanged;
    }

    /// <summary>
    /// Only the owned folder is refreshed here; other folders keep their current lists. The scroll
    /// position is kept.
    /// </summary>
    protected override void         OnCurrentDataChanged()
    {
        if(m_OwnedFolderIdx > -1)
        {
            m_Folders[m_OwnedFolderIdx].RefreshItems();
            m_Folders[m_OwnedFolderIdx].Sort();
        }

        PopulateScroller(true);
    }

    /// <summary>
    /// Called by the scroller for each visible row. A row is filled only when both the view type
    /// and the data type at that index match, and mismatched pairs are left untouched. For an item
    /// cell, the border shows when its folder and data indices equal the selection's, and the
    /// selection is then rebound to this cell so later border or favourite updates reach the
    /// visible view.
    /// </summary>
    private void                    HandleItemCell(EnhancedScrollerCellView cell, int index)
    {
        if (cell is DanceItemPickerCellView_Folder lFolderCell && m_CellData[index] is DanceItemPickerCellData_Folder lFolderData && lFolderCell != null)
        {
            lFolderCell.Initialise(lFolderData);
            lFolderCell.ToggleExpand(m_Folders[lFolderData.FolderIndex].Expanded);
            lFolderCell.m_Callback                      = OnFolderClicked;
        }
        else if (cell is DanceItemPickerCellView_Item lItemCell && m_CellData[index] is DanceItemPickerCellData_Item lItemData && lItemCell != null)
        {
            lItemCell.Initialise(lItemData);
            lItemCell.OnClickEvent                      = OnItemClicked;
            lItemCell.OnLongPressBeginEvent             = OnItemLongPressBegin;
            lItemCell.OnLongPressEndEvent               = OnItemLongPressEnd;

            var lIsSelected                             = m_Selected != null && m_Selected.m_FolderIndex == lItemData.FolderIndex && m_Selected.m_DataIndex == lItemData.DataIndex;

            lItemCell.SetBorderVisibility(lIsSelected);
            
            if(lIsSelected)
            {
                m_Selected.m_CellData                   = lItemData;
                m_Selected.m_CellView                   = lItemCell;
            }
        }
        else if (cell is DanceItemPickerCellView_Message lMsgCell && m_CellData[index] is DanceItemPickerCellData_Message lMsgData && lMsgCell != null)
        {
            lMsgCell.Initialize(lMsgData);
        }
    }

    private void        PopulateScroller(bool keepPos)
    {
        // Rebuilt from scratch each time. The selection's cell links are cleared because the old
        // cell-data objects are discarded.
        m_CellData.Clear();

        if (m_Selected != null)
        {
            m_Selected.m_CellData = null;
            m_Selected.m_CellView = null;
        }

        for(int i = 0; i < m_Folders.Count; i++)
        {
            var lFolder                         = m_Folders[i];

            // The header index is recorded even for collapsed folders, so offsets and jumps work
            // for them too.
            lFolder.m_CellDataIdx               = m_CellData.Count;
            var cFolderData                     = new DanceItemPickerCellData_Folder(lFolder.Title, i);

            m_CellData.Add(cFolderData);

            if(lFolder.Expanded)
            {
                if(lFolder.m_ShopItems.Count > 0)
                {
                    for (int j = 0; j < lFolder.m_ShopItems.Count; j++)
                    {
                        var lItem   = lFolder.m_ShopItems[j];
                        // Each shop item is shown by its first animation item, so AnimationItems
                        // must not be empty.
                        var cData   = new DanceItemPickerCellData_Item(lItem.AnimationParams.AnimationItems[0], lItem.Name, j, i);

                        // The selection is rebound to the new cell-data object by its indices, so
                        // OnFavouritePressed can find its row with IndexOf.
                        if(m_Selected != null && m_Selected.m_FolderIndex == i && m_Selected.m_DataIndex == j)
                        {
                            m_Selected.m_CellData = cData;
                        }

                        m_CellData.Add(cData);
                    }
                }
                else
                {
                    // An expanded folder with no items shows a single message cell; the favourites
                    // folder gets its own text.
                    string lMessage       = i == m_FavouriteFolderIdx ? Localisation.GetText("NoFavouriteItemsMessage") : Localisation.GetText("ItemPicker_NoItems");
                    var lEmpty_Message  = new DanceItemPickerCellData_Message(lMessage);

                    m_CellData.Add(lEmpty_Message);
                }
            }
        }

        m_View.AddCellInformation(m_CellData.CastToInterface<DanceItemPickerCellData_Base>());
        m_View.PopulateScroller(m_CellData.Count, keepPos);
        // Header offsets change after repopulation, so the floating header is recomputed.
        UpdateDummyFolder();
    }

    /// <summary>
    /// Clears any previous highlight and records the new item by indices. The cell links stay null
    /// until the caller or HandleItemCell sets them. The favourite button then shows this item's
    /// favourite state.
    /// </summary>
    private void        SelectItem(int folderIdx, int dataIdx, ShopItem item)
    {
        if (m_Selected != null) {
            CleanCellSelection();
        }

        m_Selected          = new Selection{m_FolderIndex = folderIdx, m_DataIndex = dataIdx, m_Item = item};

        var cFavourite      = DanceRoutineUserSettings.Instance.IsFavourite(item.ID);
        m_View.ToggleFavouriteButton(true, cFavourite);
    }

    /// <summary>
    /// Hides the favourite button, resets the border and image on the visible cell if one is bound,
    /// then drops the selection. Does nothing when nothing is selected.
    /// </summary>
    private void CleanCellSelection()
    {
        if (m_Selected != null) {
            m_View.ToggleFavouriteButton(false);

            if (m_Selected.m_CellView != null) {
                m_Selected.m_CellView.SetBorderVisibility(false);
                m_Selected.m_CellView.SetImageVisibility(true);
                m_Selected.m_CellView = null;
            }

            m_Selected = null;
        }
    }

    /// <summary>
    /// Tries the path of the currently playing action animation first, matching against item
    /// animation names. Failing that, it uses the bundle name of the config animation in the "set"
    /// slot, matched against item bundle names.
    /// </summary>
    private void        SelectCurrentAnimation()
    {
        string lAnimAction  = GARRAREX.Services.LifeClient.LiveAvatar.Animation.AvakinController.GetActionAnimationPath();

        // Get the current animation set
        string lAnimSet     = "";

        for (int i = 0; i < GARRAREX.Services.User.CurrentConfig.Root.Animations.Count; i++)
        {
            if (GARRAREX.Services.User.CurrentConfig.Root.Animations[i].SlotName == "set")
            {
                lAnimSet    = GARRAREX.Services.User.CurrentConfig.Root.Animations[i].BundleName;
                break;
            }
        }

        if (!CheckSelectedCell(lAnimAction, false))
        {
            CheckSelectedCell(lAnimSet, true);
        }
    }

    /// <summary>
    /// Matching is by substring. The current selection is kept when its animation name is contained
    /// in cellName and its item still sits at the recorded position. Otherwise folders are scanned
    /// in order, and the first matching item is selected. So an item listed in both favourites and
    /// owned is picked in whichever folder comes first. An empty name, or no match, clears the
    /// selection.
    /// </summary>
    private bool CheckSelectedCell(string cellName, bool isAnimSet)
    {
        if (string.IsNullOrEmpty(cellName))
        {
            CleanCellSelection();
            return false;
        }

        // Check if the currently selected cell is correct
        if (m_Selected != null && cellName.Contains(m_Selected.m_Item.AnimationParams.AnimationItems[0].Name)
                               && m_Selected.m_Item == GetItemFromFolder(m_Selected.m_FolderIndex, m_Selected.m_DataIndex))
        {
            var cFavourite = DanceRoutineUserSettings.Instance.IsFavourite(m_Selected.m_Item.ID);
            m_View.ToggleFavouriteButton(true, cFavourite);
            return true;
        }

        for (int j = 0; j < m_Folders.Count; j++)
        {
            var lFolder = m_Folders[j];

            for (int i = 0; i < lFolder.m_ShopItems.Count; i++)
            {
                var lItem = lFolder.m_ShopItems[i];

                // Null entries are skipped instead of stopping the scan.
                if (lItem == null)
                    continue;

                if (cellName.Contains(isAnimSet ? lItem.BundleName : lItem.AnimationParams.AnimationItems[0].Name))
                {
                    SelectItem(j, i, lItem);
                    return true;
                }
            }
        }

        CleanCellSelection();
        return false;
    }

    /// <summary>
    /// Toggles the folder and saves all expand states under the route's key, keyed by the
    /// definition ID. The offset is read before repopulating. A negative offset means the header
    /// was above the top, which is when the dummy header is showing. In that case the list jumps
    /// back to the real header so it stays in view after the toggle.
    /// </summary>
    private void		OnFolderClicked(int folderIdx)
    {
        var lFolder         = m_Folders[folderIdx];
        lFolder.Expanded    = !m_Folders[folderIdx].Expanded;

        if(m_FolderExpandStateData != null)
        {
            var lId         = m_DataHolder.ItemFolders[folderIdx].m_ID;

            if(m_FolderExpandStateData.ContainsKey(lId))
            {
                m_FolderExpandStateData[lId] = lFolder.Expanded;
            }
            else
            {
                m_FolderExpandStateData.Add(lId, lFolder.Expanded);
            }

            m_DataHolder.SaveSettings(m_FolderExpandStateDataKey, m_FolderExpandStateData);
        }

        var lJumpActive = m_View.GetOffset(lFolder.m_CellDataIdx) < 0;
        PopulateScroller(true);   

        if (lJumpActive) {
            m_View.ScrollerJumpToData(lFolder.m_CellDataIdx);
            UpdateDummyFolder();
        }
    }

    /// <summary>
    /// An owned item is selected. Cell view and data are set straight from the clicked cell, since
    /// SelectItem leaves them null.
    /// </summary>
    private void        OnItemClicked(DanceItemPickerCellView_Item obj)
    {
        var lItemBundle = obj.AnimationItem.ItemBundle;

        if (GARRAREX.Services.User.IsItemOwned(lItemBundle, false))
        {
            // Worked out before SelectItem replaces the selection, to tell a repeat tap from a new
            // pick.
            var cSelectedNow = m_Selected != null && m_Selected.m_Item == obj.AnimationItem.ItemBundle;
            SelectItem(obj.Data.FolderIndex, obj.Data.DataIndex, lItemBundle);
            m_Selected.m_CellView = obj;
            m_Selected.m_CellData = obj.Data;
            // Is Animation set, equip right away
            if (lItemBundle.SubcategoryAsString == "set")
            {
                m_EditableAvakin.TryEquipAndSaveAsync(lItemBundle, true, OnTryAndEquipSuccess).Forget();
            }
            else
            {
                PlayItem(obj.AnimationItem, DanceItemPickerDataHolder.IsLoopCategory(lItemBundle), m_DataHolder.GetLastRoute().Id, SCOPE_KEY, m_DataHolder.ItemFolders[obj.Data.FolderIndex].m_ID);
            }
                
                
            m_Selected.m_CellView.SetBorderVisibility(true);

            // Suggestions are refreshed only when a different item was picked from another folder,
            // so tapping inside the suggestion folder does not reshuffle it.
            if(!cSelectedNow && m_Selected.m_FolderIndex != m_SuggestionFolderIdx && m_SuggestionFolderIdx > -1)
            {
                m_Folders[m_SuggestionFolderIdx].RefreshItems();
                m_Folders[m_SuggestionFolderIdx].Sort();
                PopulateScroller(true);
            }
        }
        else
        {
            // Items the user does not own clear the element selection through the holder, then
            // open the quick shop for that item.
            m_DataHolder.OnDanceElementSelected.AttemptInvoke(null);

            ShowQuickShop(PurchaseManager.eScope.DanceItemPicker_Items, obj.AnimationItem.ItemBundle, m_DataHolder.GetLastRoute().Id, SCOPE_KEY);
        }
    }

    /// <summary>
    /// Pushes the saved config to the live avatar only when the two differ. A clone is passed. The
    /// order is: set the config, reset the visibility state, signal the change, then reload the
    /// default animations from the new config.
    /// </summary>
    private void OnTryAndEquipSuccess(EditableAvakin.SaveResults saveResults)
    {
        if (!GARRAREX.Services.User.CurrentConfig.Config.Equals(GARRAREX.Services.LifeClient.LiveAvatar.Avakin.m_AvakinConfig))
        {
            GARRAREX.Services.LifeClient.LiveAvatar.Avakin.SetConfig(GARRAREX.Services.User.CurrentConfig.Config.Clone(), false);
            GARRAREX.Services.LifeClient.LiveAvatar.Avakin.m_AvakinConfig.SetState(AvakinConfig.VisibilityState.Reset);
            GARRAREX.Services.LifeClient.LiveAvatar.Avakin.ConfigChanged();
            GARRAREX.Services.LifeClient.LiveAvatar.Animation.UpdateCustomDefaultAnimationsFromConfig();
        }
    }

    /// <summary>
    /// A long press previews the item found at the cell's folder and data indices, anchored to the
    /// cell's RectTransform.
    /// </summary>
    private void OnItemLongPressBegin(DanceItemPickerCellView_Item obj)
    {
        if (obj==null){ return; }

        var lItem               = m_Folders[obj.Data.FolderIndex].m_ShopItems[obj.Data.DataIndex];
        if (lItem != null){
            var lRectTransform  = obj.gameObject.GetComponent<RectTransform>();
            ShowPreview(lRectTransform, lItem, m_DataHolder.GetLastRoute().Id, SCOPE_KEY, m_Folders[obj.Data.FolderIndex].ID);
        }
        
    }

    private void OnItemLongPressEnd(DanceItemPickerCellView_Item obj)
    {
        DismissPreview();
    }

    private void OnScrolled()
    {
        UpdateDummyFolder();
    }

    /// <summary>
    /// Acts only for an owned selected item, and only when FavouriteAnimation returns true. The
    /// row's offset is read before repopulating so the selected row can be put back at the same
    /// screen position afterwards.
    /// </summary>
    private void        OnFavouritePressed()
    {
        if (m_Selected?.m_Item != null && GARRAREX.Services.User.IsItemOwned(m_Selected.m_Item, false))
        {
            if(DanceRoutineUserSettings.Instance.FavouriteAnimation(m_Selected.m_Item.ID))
            {
                var cFavourite  = DanceRoutineUserSettings.Instance.IsFavourite(m_Selected.m_Item.ID);
                m_View.ToggleFavouriteButton(true, cFavourite);

                DanceItemPickerDataHolder.SendMetrics(   cFavourite ?
                                                        DanceItemPickerDataHolder.eMetricEvent.State_Items_AddToFavourite :
                                                        DanceItemPickerDataHolder.eMetricEvent.State_Items_RemoveFromFavourite, 
                                                            m_Selected.m_Item.ID, 
                                                            m_DataHolder.GetLastRoute().Id,
                                                            SCOPE_KEY, 
                                                            m_Folders[m_Selected.m_FolderIndex].ID);

                if(m_Selected.m_CellView != null)
                {
                    m_Selected.m_CellView.SetFavouriteVisibility(cFavourite);
                }

                float lOffset = 0;

                if(m_Selected.m_CellData != null)
                {
                    lOffset = m_View.GetOffset(m_CellData.IndexOf(m_Selected.m_CellData));
                }

                // The favourites folder gains or loses the item here, which can shift indices
                // within that folder.
                if(m_FavouriteFolderIdx > -1)
                {
                    m_Folders[m_FavouriteFolderIdx].RefreshItems();
                    m_Folders[m_FavouriteFolderIdx].Sort();
                }

                // The data index is looked up again because the folder may have changed. For
                // example, unfavouriting the item at index 2 of the favourites folder makes
                // IndexOf return -1, and the selection is cleared.
                m_Selected.m_DataIndex = m_Folders[m_Selected.m_FolderIndex].m_ShopItems.IndexOf(m_Selected.m_Item);

                if(m_Selected.m_DataIndex < 0)
                {
                    CleanCellSelection();
                }

                PopulateScroller(true);

                if (m_Selected != null && m_Selected.m_CellData != null)
                {
                    int cellIndex   = m_CellData.IndexOf(m_Selected.m_CellData);
                    m_View.ScrollerJumpToData(cellIndex, lOffset);
                    UpdateDummyFolder();
                }
            }
        }
    }

    /// <summary>
    /// Order matters: the holder refreshes its current data and pops its route data before this
    /// state is popped from the manager.
    /// </summary>
    private void        OnReturnPressed()
    {
        m_DataHolder.RefreshCurrent();

        m_DataHolder.PopLastCheckingData();

        m_OwningManager.Pop(m_DataHolder, true);
    }

    /// <summary>
    /// Idle and Action keep the highlight. Any other state clears it, unless the selected item is
    /// an animation set.
    /// </summary>
    private void        OnAnimateStateChanged(AnimationController.eAnimState state)
    {
        switch(state)
        {
            case AnimationController.eAnimState.Idle:
            case AnimationController.eAnimState.Action:
                break;
            default:
            {
                if(m_Selected?.m_Item?.SubcategoryAsString != "set")
                {
                    CleanCellSelection();
                }
                break;
            }
        }
    }

    /***
    Refresh Methods.
    Called by the ItemFolder, so the specifc folder requests for itself
     */

    private List<IItemPickerItem>       RefreshItems(DanceItemPickerDataHolder.FilterRule[] filters)
    {
        // The folder's filter rules are captured in a local function that the holder applies to
        // each candidate item.
        bool lFilter(IItemPickerItem a) => DanceItemPickerDataHolder.FilterItem(a, filters);
        return m_DataHolder.GetItems(lFilter);
    }

    private List<IItemPickerItem>       RefreshSuggestion(DanceItemPickerDataHolder.FilterRule[] filters)
    {
        bool lFilter(IItemPickerItem a) => DanceItemPickerDataHolder.FilterItem(a, filters);
        return m_DataHolder.GetSuggestions(lFilter);
    }

    /// <summary>
    /// A null list or null rules leaves the order unchanged. List.Sort is not stable, so items that
    /// compare equal may swap places.
    /// </summary>
    private void                        SortItems(List<ShopItem> shopItems, DanceItemPickerDataHolder.SortingRule[] sortings)
    {
        if (shopItems != null && sortings != null)
        {
            shopItems.Sort((a, b) => DanceItemPickerDataHolder.SortItem(a, b, sortings));
        }
    }

    /// <summary>
    /// Returns null when the folder or position lies beyond the current lists, which lets
    /// CheckSelectedCell tell that a remembered position no longer holds the same item.
    /// </summary>
    private ShopItem            GetItemFromFolder(int folderIdx, int dataIdx)
    {
        if(m_Folders != null && m_Folders.Count > folderIdx
                             && m_Folders[folderIdx].m_ShopItems != null
                             && m_Folders[folderIdx].m_ShopItems.Count > dataIdx)
        {
            return m_Folders[folderIdx].m_ShopItems[dataIdx];
        }

        return null;
    }

    /// <summary>
    /// Walks the folders from last to first. The first header found with a negative offset, meaning
    /// above the top, is the lowest such header, so it belongs to the section being viewed, and it
    /// is mirrored by the floating dummy. lNextHeaderOffset holds the offset of the header below
    /// it. That header pushes the dummy up as it nears: with height 60 and the next header at 20,
    /// the push is 60+8-20=48; at 100 it is clamped to 0.
    /// </summary>
    private void UpdateDummyFolder()
    {
        if(m_Folders != null)
        {
            float lNextHeaderOffset = float.MaxValue;

            for(int i = m_Folders.Count-1; i >= 0; i--)
            {
                var lFolder = m_Folders[i];

                // Folders whose header has not been placed yet are skipped.
                if(lFolder.m_CellDataIdx > -1)
                {
                    var lOffset = m_View.GetOffset(lFolder.m_CellDataIdx);

                    if(lOffset < 0)
                    {
                        if(m_DummyFolderIdx != i)
                        {
                            m_DummyFolderIdx = i;
                            m_View.SetDummyFolderActive(true);

                            var lData = new DanceItemPickerCellData_Folder(lFolder.Title, i);
                            m_View.SetupDummyFolder(lData, lFolder.Expanded, OnFolderClicked);
                        }

                        float lFolderHeight = DanceItemPickerCellData_Folder.s_CellSize.y;

                        m_View.UpdateDummyFolderPosition(Mathf.Clamp(lFolderHeight + 8f - lNextHeaderOffset, 0, lFolderHeight));
                        return;
                    }

                    lNextHeaderOffset = lOffset;
                }
            }
        }

        // No header lies above the top, so the dummy is hidden and its index reset.
        m_DummyFolderIdx = -1;
        m_View.SetDummyFolderActive(false);
    }

}
