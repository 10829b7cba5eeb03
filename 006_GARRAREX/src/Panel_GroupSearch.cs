/*
 * Shows either recommended groups or search results in a scroller, with title and result-count
 * texts, a filters button, a filter-count indicator and a create button. The controlling state
 * sets the texts, picks the mode through SetCurrentPanel and fills the list through Reload or
 * ReloadEmpty, after Initialise has wired the cell callback and create button. Each distinct
 * GroupSearchCell the scroller hands to CellHandling is also recorded in m_Cells.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Groups;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class Panel_GroupSearch : Panel
{
    //===== CONSTANTS ==============================
    
    private const string SearchColorHex = "#C45728";
    private const int ScrollBarVisibleCount = 6;
    private const int ScrollBarOffsetWith = 40;
    private const int ScrollBarOffsetWithout = 0;
    
    //===== FIELDS ==============================
    
    private readonly List<GroupSearchCell> m_Cells = new List<GroupSearchCell>(8);
    
    [Header("Results Scroller")] 
    [SerializeField] private GARRAREXEnhancedScroller m_Scroller;
    [SerializeField] private EmptyScrollerState m_ScrollerEmptyState;
    [Header("Top Bar")] 
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtResultCount;
    [Header("Left Bar")] 
    [SerializeField] private GroupOptionList m_OptionList;
    [SerializeField] private GroupOptionButton m_BtnCreate;
    
    [Header("Bottom Bar")] 
    [SerializeField] private GameObject m_BtnFilters;
    
    [Header("Filter Indicator")] 
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtFiltersCount;
    [SerializeField] private GameObject m_ObjFiltersCount;
    
    //===== ACTIONS ==============================

    public Action OnBtnBackAction;
    public Action OnFiltersAction;
    public Action OnCreateAction;
    
    public Action<EnhancedScrollerCellView, int> OnCellCreated;
    
    // PROPERTIES
    //===================================
    
    public GroupOptionList OptionList
    {
        get { return m_OptionList; }
    }
    
    public RectTransform CreateRect
    {
        get { return m_BtnCreate.GetComponent<RectTransform>(); }
    }
    
    //===== UTILITY ==============================
    
    public void Initialise()
    {
        m_Scroller.CellHandling = CellHandling; 
        m_BtnCreate.SetPressAction(OnCreatePressed);
    }
    
    public void SetRecommendedTitle(LocalisationKey key)
    {
        m_TxtTitle.text = key.Localise();
    }
    
    public void SetRecommendedCount(int count)
    {
        // Replaces <COUNT> in the localised text, so a count of 12 gives that text with 12 in
        // place.
        m_TxtResultCount.text = LocalisationKeys.GroupsRecommendationCount.LocaliseWithReplacement("<COUNT>", count.ToString());
    }

    public void SetSearchResult(string search)
    {
        // A search for dragons becomes <color=#C45728>"dragons"</color>, which then replaces
        // <QUERY> in the localised title.
        search = ZString.Format("<color={0}>\"{1}\"</color>", SearchColorHex, search);
        m_TxtTitle.text = LocalisationKeys.GroupsSearchQuery.LocaliseWithReplacement("<QUERY>", search);
    }
    
    public void SetSearchResultCount(int count)
    {
        // Uses the FriendsSearchResult key with its <TOTAL> placeholder.
        m_TxtResultCount.text = LocalisationKeys.FriendsSearchResult.LocaliseWithReplacement("<TOTAL>", count.ToString());
    }
    
    public void SetEmptyStateText(LocalisationKey key)
    {
        m_ScrollerEmptyState.SetText(key.Localise());
    }

    public void SetFilterIndicator(int count)
    {
        // The indicator is hidden when the count is zero or below, but its text is still updated.
        m_ObjFiltersCount.SetActive(count > 0);
        m_TxtFiltersCount.text = count.ToString();
    }
    
    public void SetCurrentPanel(State_GroupSearch.eStates state)
    {
        // Filters show only for search results; any other state leaves the button as it is.
        switch (state)
        {
            case State_GroupSearch.eStates.Recommended:
                m_BtnFilters.SetActive(false);
                break;
            case State_GroupSearch.eStates.SearchResults:
                m_BtnFilters.SetActive(true);
                break;
        }
    }
     
    /// <summary>
    /// A UniTaskVoid, so callers cannot await it, unlike the pending panel's UniTask version. It
    /// uses the same two-frame delay when instant is false.
    /// </summary>
    public async UniTaskVoid Reload(List<iEnhancedScrollerCellInformation> data, bool instant)
    {
        m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
        HandleScrollBar(data.Count);

        if (!instant)
        {
            await UniTask.DelayFrame(2, PlayerLoopTiming.PreLateUpdate);
        }
        
        m_Scroller.Reload(data.Count);
    }
    
    public void ReloadEmpty()
    {
        // Clears the padding and reloads with zero cells, leaving the stored scroll data
        // untouched.
        HandleScrollBar(0);
        m_Scroller.Reload(0);
    }

    private void CellHandling(EnhancedScrollerCellView cell, int index)
    {
        // The cast gives null when the cell is not a GroupSearchCell; OnCellCreated still receives
        // the original cell.
        var cellView = cell as GroupSearchCell;
        OnCellCreated.Invoke(cell, index);
        
        // The Contains check keeps the list free of duplicates when the same view is passed in
        // again.
        if (!m_Cells.Contains(cellView))
        {
            m_Cells.Add(cellView);
        }
    }
    
    private void HandleScrollBar(int count)
    {
        // For example, 5 results give 0 padding, while 6 or more give 40.
        m_Scroller.EnhancedScrollerComponent.padding.right = count >= ScrollBarVisibleCount ? ScrollBarOffsetWith : ScrollBarOffsetWithout;
    }
    
    //===== BUTTON ACTIONS ==============================
    
    public void OnFiltersPressed()
    {
        OnFiltersAction.AttemptInvoke();
    }  
    
    public void OnBtnBackPressed()
    {
        OnBtnBackAction.AttemptInvoke();
    }
    
    private void OnCreatePressed()
    {
        OnCreateAction.AttemptInvoke();
    }
}
