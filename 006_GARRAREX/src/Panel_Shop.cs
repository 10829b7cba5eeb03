/*
 * Shop panel view that owns three scrollers (tabs, categories, items) plus the header, filter and
 * search widgets, and forwards user actions outward through public Action fields for a controller
 * to handle. Initialise wires the scrollers' CellHandling and the bottom bar and close button
 * callbacks to the panel's private handlers. Those handlers cast each cell and raise the matching
 * public Action. Handled category, search and item cells are remembered in lists so they can later
 * be found by GameObject name. Scrolling the item list near its end raises SearchPageRequested
 * once per approach, guarded by two flags.
 */
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Framework.Scroller;
using GARRAREX.UI.Panels;
using System;
using System.Collections.Generic;
using System.Linq;
using static GARRAREX.Services;
using UI.Overhaul.Panel.Shop;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using UnityEngine.Serialization;
using UINavigationAction = GARRAREX.UINavigationAction;


public class Panel_Shop : Panel
{
    /// <summary>Runs the action after the delay (seconds), while the panel is active.</summary>
    public void ExecuteAfterDelay(float delay, Action action)
    {
        // Runs as a Unity coroutine on this component, so deactivating the panel's GameObject
        // stops it and the action is then not run; the delay counts scaled game time.
        StartCoroutine(ExecuteAfterDelayRoutine(delay, action));
    }

    /// <summary>
    /// Waits the given seconds once, then invokes the action through the AttemptInvoke extension.
    /// </summary>
    private static System.Collections.IEnumerator ExecuteAfterDelayRoutine(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        action.AttemptInvoke();
    }

    /// <summary>
    /// Sort icons returned by OnSortSprite, one per SortingData.SortType value.
    /// </summary>
    public Sprite SortAToZIconPathSprite;
    public Sprite SortZToAIconPathSprite;
    public Sprite SortHighToLowIconPathSprite;
    public Sprite SortLowToHighIconPathSprite;
    public Sprite SortNoneIconPathSprite;
    /// <summary>
    /// Each distinct cell view passed to the matching cell handler, kept so GetCategoryCell,
    /// GetSearchCell and GetItemCell can find a cell by its GameObject name.
    /// </summary>
    private List<ShopCategoryCell> m_CategoryCells = new List<ShopCategoryCell>();
    private List<ShopSearchCell> m_SearchCells = new List<ShopSearchCell>();
    private List<ShopBaseCell> m_ItemCells = new List<ShopBaseCell>();
    [Space]
    [Header("Item Cell Parameters")]
    public float AspectRatioLowerBound = 1.4f;
    public float AspectRatioUpperBound = 2f;
    public float ApartmentCellSpacing = 40f;
    public float ApartmentCellAspectRatio = 0.70454544f;
    public float ItemCellSpacing = 80f;
    public float ItemCellAspectRatio = 1.3203125f;
    public int RowCellCount = 5;
    public Vector2 ItemCellDefaultWidth = new Vector2(256f, 338f);

    private const float MinHeaderWidth = 448f;
    private const float HeaderWidthPadding = 64f;

    public Action<ShopCategoryCell, int> OnCategoryCellHandling;
    public Action<ShopSearchCell, int> OnSearchCellHandling;
    public Action<ShopBaseCell, int> OnItemCellHandling;
    public Action<ShopTabCell, int> OnTabCellHandlingEventHandler;
    public Action OnGenderPressed;
    public Action OnBackPressed;
    public Action OnClosePressed;
    public Action<string> OnMockSearchPressed;
    public Action OnMockClear;
    public Action<string> OnSearchPressed;
    public Action OnSortPressed;
    public Action OnFilterPressed;
    public Action OnOwnershipPressed;
    /// <summary>
    /// Set when a page request fires and cleared once the scroll position rises back above 0.1, so
    /// staying near the end raises SearchPageRequested only once.
    /// </summary>
    bool HasRequestedThisScroll = false;
    /// <summary>
    /// Set true here on each page request; while it stays true, OnScrollValueChanged requests no
    /// further page, so it has to be set back to false before another page can be requested.
    /// </summary>
    public bool IsFetchingSearchResults = false;
    public Action SearchPageRequested;
    public Action OnSearchAreaExpanded;
    
    public GARRAREXEnhancedScroller TabScroller;
    public GARRAREXEnhancedScroller CategoryScroller;
    public GARRAREXEnhancedScroller ItemScroller;
    public GARRAREXTextMeshProUGUI TxtHeader;
    public GARRAREXTextMeshProUGUI TxtSearchResults;
    public GARRAREXImage ImgHeaderIcon;
    public EmptyScrollerState EmptyCategoryState;
    public EmptyScrollerState EmptyItemState;
    public GameObject ObjFilterApplied;
    public GARRAREXTextMeshProUGUI TxtFilterApplied;
    public RectTransform RTTabScroller;
    public RectTransform RTTxtHeader;
    public RectTransform RTHeader;
    public RectTransform m_RTCategoryScroller;   
    [FormerlySerializedAs("m_BottomBarController")] public ShopBottomBarController BottomBarController;
    [FormerlySerializedAs("m_CloseButtonController")] public CloseButtonController CloseButtonController;
    public AssetLoadingSpinner IconLoadingSpinner;
    
    public GameObject m_ObjSearch;
    public LKWDTMPInputField mockSearchInput;
    public GameObject mockSearchCloseButton;
    
    public override ePanelLocation PanelLocation
    {
        get { return ePanelLocation.All; }
    }

    public override bool IsUnique
    {
        get { return false; }
    }

    public override int DelayHideTime
    {
        get { return 120; }
    }

    /// <summary>
    /// Initialises the entire panel; setup scroller etc.
    /// </summary>
    public void Initialise()
    {
        // The search state starts active only when the search input already holds non-whitespace
        // text.
        BottomBarController.SetSearchActive(!string.IsNullOrWhiteSpace(mockSearchInput.text));
        TabScroller.CellHandling = OnTabCellHandling;
        // The category scroller shows either category cells or search cells; the chosen handler
        // casts each view to that type, so the scroller's cell prefab has to match the flag or the
        // cast throws.
        if(ShopUtils.UseCategoryCells)
            CategoryScroller.CellHandling = OnCategoryCellHandled;
        else
            CategoryScroller.CellHandling = OnSearchCellHandled;

        ItemScroller.CellHandling = OnItemCellHandled;

        BottomBarController.OnGenderPressed = OnGenderClick;
        BottomBarController.OnSearchPressed = OnSearchClick;
        BottomBarController.OnBackPressed = OnBackClick;
        CloseButtonController.OnClosePressed = OnCloseClick; 
        BottomBarController.OnSortPressed = OnSortClick;
        BottomBarController.OnFilterPressed = OnFilterClick;
        BottomBarController.OnOwnershipPressed = OnOwnershipClick;
        // Wrapped in a lambda so the OnSearchAreaExpanded field is read when the bar raises its
        // callback, not when Initialise runs; handlers assigned later are still reached.
        BottomBarController.OnSearchAreaExpanded = () => OnSearchAreaExpanded.AttemptInvoke();
    }

    public void ShowDefaultBar()
    {
        BottomBarController.ShowDefault();
    }

    public void ShowSearch(bool active)
    {
        m_ObjSearch.SetActive(active);
        // The category scroller's top is set to 224 while the search object is shown and to 140
        // otherwise.
        m_RTCategoryScroller.SetTop(active ? 224f : 140f);
    }

    public void ShowSort(bool active)
    {
        BottomBarController.ShowSort(active);
    }

    public void ShowFilters(bool active)
    {
        BottomBarController.ShowFilters(active);
    }

    public void ShowOwnership(bool active)
    {
        BottomBarController.ShowOwnership(active);
    }

    public void SetHeaderText(string text)
    {
        TxtHeader.text = text;
        // Sizes the text box to the text's preferred width plus 16, then widens the header to
        // cover it. For example, a 200-wide text at x = 100 gives 216, and 100 + 216 + 64 = 380 is
        // raised to the minimum 448, assuming the rect width follows the new size delta.
        float width = TxtHeader.GetPreferredWidth(RTTxtHeader.rect.size, text);
        Vector2 sizeDelta = RTTxtHeader.sizeDelta;
        sizeDelta.x = width + 16f;
        RTTxtHeader.sizeDelta = sizeDelta;
        float headerWidth = Mathf.Max(RTTxtHeader.anchoredPosition.x + RTTxtHeader.rect.width + 64f, 448f);
        sizeDelta = RTHeader.sizeDelta;
        // The tab scroller's left offset is moved to the header width too, so the tabs begin at
        // the header's width; both are updated only when that width changed.
        if (headerWidth != sizeDelta.x)
        {
            sizeDelta.x = headerWidth;
            RTHeader.sizeDelta = sizeDelta;
            sizeDelta = RTTabScroller.offsetMin;
            sizeDelta.x = headerWidth;
            RTTabScroller.offsetMin = sizeDelta;
        }
    }

    public void SetSearchResultsText(string text)
    {
        TxtSearchResults.gameObject.SetActive(true);
        TxtSearchResults.text = text;
    }

    public void HideSearchResultsText()
    {
        TxtSearchResults.gameObject.SetActive(false);
    }

    public void SetFiltersCount(int count)
    {
        BottomBarController.SetFiltersCount(count);

        if (count > 0)
        {
            ObjFilterApplied.SetActive(true);
            // Filter names for the active shop are joined with commas and placed into the
            // localised Shop_Filters_Applied text through the <Count> and <Values> placeholders.
            string values = string.Join(", ", ShopUtils.CurrentFilters[ShopUtils.ActiveShopId].FilterNames.ToArray());
            Dictionary<string, string> replacements = new Dictionary<string, string>();
            replacements["<Count>"] = count.ToString();
            replacements["<Values>"] = values;
            TxtFilterApplied.text = Brivator.Localisation.GetTextWithReplacements("Shop_Filters_Applied", replacements);
            // Text longer than 30 characters is cut to its first 30 and given an ellipsis, so the
            // label holds at most 33 characters.
            if (TxtFilterApplied.text.Length > 30)
            {
                TxtFilterApplied.text = TxtFilterApplied.text.Substring(0, 30);
                TxtFilterApplied.text += "...";
            }
        }
        else
        {
            ObjFilterApplied.SetActive(false);
        }
    }

    public void ShowBrowseBar(ShopItem.eGender gender, bool showSearch = true)
    {
        BottomBarController.ShowBrowse(gender, showSearch);
    }

    #region Cell Handlers
    /// <summary>
    /// Each cell handler casts the scroller's generic view to the panel's concrete cell type before
    /// forwarding it with its data index.
    /// </summary>
    void OnTabCellHandling(EnhancedScrollerCellView cell, int index)
    {
        OnTabCellHandlingEventHandler.AttemptInvoke((ShopTabCell)cell, index);
    }

    void OnCategoryCellHandled(EnhancedScrollerCellView cell, int index)
    {
        var categoryCell = (ShopCategoryCell)cell;
        // EnhancedScroller reuses cell views, so the same view can arrive many times; the Contains
        // check keeps each one in the list once.
        if (!m_CategoryCells.Contains(categoryCell))
            m_CategoryCells.Add(categoryCell);

        OnCategoryCellHandling.AttemptInvoke(categoryCell, index);
    }

    void OnSearchCellHandled(EnhancedScrollerCellView cell, int index)
    {
        var searchCell = (ShopSearchCell)cell;
        if(!m_SearchCells.Contains(searchCell))
            m_SearchCells.Add(searchCell);

        OnSearchCellHandling.AttemptInvoke(searchCell, index);
    }

    void OnItemCellHandled(EnhancedScrollerCellView cell, int index)
    {
        var itemCell = (ShopBaseCell)cell;
        if (!m_ItemCells.Contains(itemCell))
            m_ItemCells.Add(itemCell);

        OnItemCellHandling.AttemptInvoke(itemCell, index);
    }
    #endregion

    /// <summary>
    /// Gets an individual ShopCategoryCell from a given category ID.
    /// </summary>
    /// <param name="id">Category ID</param>
    /// <returns></returns>
    public ShopCategoryCell GetCategoryCell(string id)
    {
        // Cells are matched by GameObject name, and a stored view that is currently inactive in
        // the hierarchy is skipped.
        return m_CategoryCells.Find(c => c.name == id && c.gameObject.activeInHierarchy);
    }

    /// <summary>
    /// Gets an individual ShopSearchCell from a given category ID.
    /// </summary>
    /// <param name="id">Category ID</param>
    /// <returns></returns>
    public ShopSearchCell GetSearchCell(string id)
    {
        return m_SearchCells.Find(c => c.name == id && c.gameObject.activeInHierarchy);
    }

    /// <summary>
    /// Gets an individual ShopBaseCell from a given item ID.
    /// </summary>
    /// <param name="id">Item ID</param>
    /// <returns></returns>
    public ShopBaseCell GetItemCell(string id)
    {
        // Unlike GetActiveItemCell, this checks activeSelf, so a cell whose own GameObject is
        // active still matches when a parent is inactive.
        return m_ItemCells.Find(c => c.name == id && c.gameObject.activeSelf);
    }

    public void HandleUINavigation(UINavigationAction action) 
    {
        switch (action)
        {
            case UINavigationAction.Up:
                // Up scrolls unless the vertical scrollbar value is already at or above 1; with no
                // scrollbar, the velocity is always set.
                var verticalScrollbar = ItemScroller.EnhancedScrollerComponent.ScrollRect.verticalScrollbar;
                if (verticalScrollbar == null || !(verticalScrollbar.value >= 1))
                {
                    ItemScroller.EnhancedScrollerComponent.Velocity = GARRAREX.UINavigationHandler.VelocityUp;
                }
                break;
            case UINavigationAction.Down:
                var verticalScrollbar2 = ItemScroller.EnhancedScrollerComponent.ScrollRect.verticalScrollbar;
                // Down mirrors Up and stops once the scrollbar value reaches 0; other navigation
                // actions are ignored.
                if (verticalScrollbar2 == null || !(verticalScrollbar2.value <= 0))
                {
                    ItemScroller.EnhancedScrollerComponent.Velocity = GARRAREX.UINavigationHandler.VelocityDown;
                }
                break;
        }
    }

    public ShopBaseCell GetActiveItemCell(string id)
    {
        return m_ItemCells.Find(c => c.name == id && c.gameObject.activeInHierarchy);
    }

    public void OnScrollValueChanged(Vector2 val)
    {
        // val.y is the normalised vertical position, where 0 is the bottom of a Unity ScrollRect.
        // For example, 0.05 fires a request, a later 0.04 does nothing, and 0.3 re-arms it;
        // exactly 0.1 neither fires nor re-arms.
        if (val.y < 0.1f && !IsFetchingSearchResults && !HasRequestedThisScroll)
        {
            HasRequestedThisScroll = true;
            IsFetchingSearchResults = true;
            SearchPageRequested.AttemptInvoke();
        }
        else if (val.y > 0.1f)
        {
            HasRequestedThisScroll = false;
        } 
    }

    public void OnGenderClick()
    {
        OnGenderPressed.AttemptInvoke();
    }

    public void OnBackClick()
    {
        OnBackPressed.AttemptInvoke();
    }

    public void OnCloseClick()
    {
        OnClosePressed.AttemptInvoke();
    }

    public void OnSearchClick(string text)
    {
        OnSearchPressed.AttemptInvoke(text);
    }

    public void OnMockSearchClick(string text)
    {
        // Reads the input field rather than the text argument; an empty field clears the search
        // instead of searching.
        if (mockSearchInput.text.IsNullOrEmpty())
        {
            ClearMockSearch();
            return;
        }
        OnMockSearchPressed.AttemptInvoke(mockSearchInput.text);
    }

    public void MockSearchInputChanged(string text)
    {
        // The close button and the bar's search state follow whether the field holds any
        // characters at all, whitespace included.
        mockSearchCloseButton.SetActive((mockSearchInput.text.Length > 0));
        BottomBarController.SetSearchActive((mockSearchInput.text.Length > 0));
    }

    public void ClearMockSearch()
    {
       
        // Resets the bar, hides the result count and empties the field before raising OnMockClear,
        // so listeners see the view already cleared.
        BottomBarController.SetSearchActive(false);
        HideSearchResultsText();
        mockSearchInput.text = string.Empty;
        // The field is empty at this point, so this hides the close button.
        mockSearchCloseButton.SetActive((mockSearchInput.text.Length > 0));
        OnMockClear.AttemptInvoke();
    }

    public void OnSortClick()
    {
        OnSortPressed.AttemptInvoke();
    }

    void OnFilterClick()
    {
        OnFilterPressed.AttemptInvoke();
    }

    void OnOwnershipClick()
    {
        OnOwnershipPressed.AttemptInvoke();
    }
    
    public Sprite OnSortSprite(SortingData.SortType type)
    {
        // None and any value not listed fall back to the no-sort icon.
        switch (type)
        {
            case SortingData.SortType.HighToLow:
                return SortHighToLowIconPathSprite;
            case SortingData.SortType.LowToHigh:
                return SortLowToHighIconPathSprite;
            case SortingData.SortType.AToZ:
                return SortAToZIconPathSprite;
            case SortingData.SortType.ZToA:
                return SortZToAIconPathSprite;
            case SortingData.SortType.None:
            default:
                return SortNoneIconPathSprite;
        }
    }
}
