/*
 * Drives the dance item picker screen: a grid scroller of cells, a title, a top area with text and
 * a button, favourite and filter buttons, a search bar, a floating folder header and an item
 * preview popup. Button handlers and scroller callbacks only forward to the public Action fields
 * through AttemptInvoke, so whichever object subscribes decides what happens and supplies the cell
 * data. Initialise must run first, because it wires the scroller callbacks, shows the loading
 * prompt, hides the optional controls and prepares the search bar. Search input is compared with
 * the last reported text so that repeated empty input is not reported again. The preview popup is
 * created on demand and destroyed on dismissal, and both steps ask the active live drawer panel to
 * refresh.
 */
using EnhancedUI.EnhancedScroller;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using Brivator.UI.Panels;
using Brivator.UI.Panels.Components;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LiveDrawerView_DanceItemPicker : LiveDrawerView
{
    /// <summary>
    /// Extra inset taken off the top of the scroller while the top area is visible, so the list
    /// starts below it.
    /// </summary>
    private const float TOP_BUTTON_HEIGHT = 150f;

    [Header( "Search" )]
    [SerializeField] private SearchController m_SearchController = null;
    [SerializeField] private GameObject m_SearchNotifIcon = null;

    [Header( "Title" )]
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle = null;

    [Header( "Top Area" )]
    [SerializeField] private GameObject m_TopArea = null;
    [SerializeField] private GameObject m_TopButton = null;
    [SerializeField] private GARRAREXImage m_ImgTopButton = null;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTopButton = null;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTopArea = null;

    [Header( "Scroller" )]
    [SerializeField] private GARRAREXEnhancedScroller m_Scroller = null;
    [SerializeField] private RectTransform m_RTScroller = null;
    [SerializeField] private RectTransform m_RTDummyFolderParent = null;
    [SerializeField] private DanceItemPickerCellView_Folder m_DummyFolder = null;
    [SerializeField] private GameObject m_LoadingIndicator = null;
    [SerializeField] private GameObject m_EmptyListIndicator = null;

    [Header( "Favourite Button" )]
    [SerializeField] private GameObject m_BtnFavourite = null;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtFavourite = null;
    [SerializeField] private GameObject m_FavouriteIcon = null;

    [Header( "Filter Button" )]
    [SerializeField] private GARRAREXButton m_FilterButton = null;
    [SerializeField] private Image m_FilterImage = null;
    [SerializeField] private GameObject m_FilterCounter = null;
    [SerializeField] private GARRAREXTextMeshProUGUI m_FilterCounterText = null;

    [Header( "Preview" )]
    [SerializeField] private DanceItemPickerPreview m_PreviewPrefab = null;
    private DanceItemPickerPreview m_Preview = null;

    /// <summary>
    /// Last text passed to OnSearchTextChanged, or null after ClearSearch; OnSearchInputChanged
    /// uses it to decide whether empty input still needs reporting.
    /// </summary>
    private string m_LastSearchText = null;

    #region Events
    /// <summary>
    /// Receives each cell view and its index as the scroller prepares it; the subscriber fills the
    /// cell, since CellHandling only forwards.
    /// </summary>
    public Action<EnhancedScrollerCellView, int> ScrollerCellHandlingEvent;
    public Action<DanceItemPickerCellView_Item> OnElementClicked;
    public Action OnScrollerScrolledEvent;

    public Action OnReturnPressed;
    public Action OnFilterPressed;
    public Action OnFavouritePressed;
    public Action OnTopButtonPressed;

    public System.Action<bool> OnPanelHide;

    public System.Action<float, float, float> OnExpandPressEvent;
    public System.Action<bool> OnShowDanceSequencePanel;
    public Action<string> OnSearchTextChanged;
    #endregion Events

    public void Initialise()
    {
        m_Scroller.CellHandling = CellHandling;
        m_Scroller.EnhancedScrollerComponent.scrollerScrolled = OnScrolled;

        // The loading indicator stays on until AddCellInformation delivers data and switches to
        // the list or to the empty indicator.
        ShowEmptyPrompt( true, true );

        SetTitleText( string.Empty );
        SetDummyFolderActive( false );
        ShowTopButton( false );
        ToggleFavouriteButton( false, false );
        EnableFilterButton( false, false );

        InitialiseSearchBar();
    }

    #region Buttons
    public void OnBtnReturn()
    {
        // The search is reset before listeners hear about the return press, and ClearSearch itself
        // raises no search event.
        ClearSearch();
        OnReturnPressed.AttemptInvoke();
    }

    public void ClearSearch()
    {
        m_LastSearchText = null;
        // Puts the search controller back into the same state that InitialiseSearchBar sets up.
        m_SearchController.SetState( false, true, true );
        m_SearchNotifIcon.SetActive( false );
    }

    public void OnBtnFilter()
    {
        OnFilterPressed.AttemptInvoke();
    }

    public void OnBtnConfirm()
    {
        // Confirm and the top button raise the same OnTopButtonPressed event.
        OnTopButtonPressed.AttemptInvoke();
    }

    public void OnBtnFavourite()
    {
        OnFavouritePressed.AttemptInvoke();
    }

    public void OnBtnTop()
    {
        OnTopButtonPressed.AttemptInvoke();
    }
    #endregion Buttons

    public void ShowDanceSequencePanel( bool show )
    {
        OnShowDanceSequencePanel.AttemptInvoke( show );
    }

    public void SetTitleText( string text )
    {
        m_TxtTitle.text = text;
    }

    /// <summary>
    /// Shared by the green top button and the highlighted filter icon: red 0, green 1, blue 150/255
    /// (about 0.59).
    /// </summary>
    private static Color s_FilterHighlightColour = new Color( 0f, 1f, 150.0f / 255.0f );

    #region Top Area
    public void ToggleTopArea( bool visible )
    {
        // Only acts on a real change, so the scroller offset is recalculated just once per switch.
        if( visible != m_TopArea.activeSelf )
        {
            m_TopArea.gameObject.SetActive( visible );
            // Visible gives offsetMax.y = -8 - 150 = -158; hidden gives -8.
            m_RTScroller.offsetMax = new Vector2( 0, -8f + ( visible ? -TOP_BUTTON_HEIGHT : 0f ) );
        }
    }

    public void ShowTopText( bool visible )
    {
        if( m_TxtTopArea.gameObject.activeSelf != visible )
        {
            m_TxtTopArea.gameObject.SetActive( visible );
        }
    }

    public void ShowTopButton( bool visible )
    {
        if( m_TopButton.activeSelf != visible )
        {
            m_TopButton.SetActive( visible );
        }
    }

    public void SetTopText( string label )
    {
        m_TxtTopArea.text = label;
    }

    public void SetTopButton( string label, bool green )
    {
        m_TxtTopButton.text = label;
        m_ImgTopButton.color = green ? s_FilterHighlightColour : Color.white;
    }
    #endregion Top Area

    /// <summary>
    /// The show flag toggles the whole empty-list area; inside it, isLoading decides whether the
    /// loading indicator or the empty indicator is on, so exactly one of the two is active.
    /// </summary>
    private void ShowEmptyPrompt( bool show, bool isLoading )
    {
        m_Scroller.EmptyListInfo.SetActive( show );
        m_LoadingIndicator.SetActive( isLoading );
        m_EmptyListIndicator.SetActive( !isLoading );
    }

    #region Favourite Button
    public void ToggleFavouriteButton( bool visible, bool isFavourite = false )
    {
        m_BtnFavourite.gameObject.SetActive( visible );

        if( visible )
        {
            // A current favourite shows the "off" label, meaning the button would remove it, and
            // only a favourite shows the icon.
            m_TxtFavourite.text = isFavourite ? LocalisationKeys.ItemPickerDanceFavouriteOff.Localise() : LocalisationKeys.ItemPickerDanceFavouriteOn.Localise();
            m_FavouriteIcon.gameObject.SetActive( isFavourite );
        }
    }
    #endregion Favourite Button

    #region Filter Button
    /// <summary>
    /// Each reference is checked for null first, so a view without a filter button or image just
    /// skips that part.
    /// </summary>
    public void EnableFilterButton( bool lEnable, bool lHighlight = false )
    {
        if( null != m_FilterButton )
        {
            m_FilterButton.gameObject.SetActive( lEnable );
        }

        if( null != m_FilterImage )
        {
            m_FilterImage.color = lHighlight ? s_FilterHighlightColour : Color.white;
        }
    }

    public void SetFilterCount( int lFilterCount )
    {
        if( null != m_FilterCounter )
        {
            // The badge appears only for a positive count; its text is still written for zero.
            m_FilterCounter.SetActive( lFilterCount > 0 );
        }
        if( null != m_FilterCounterText )
        {
            m_FilterCounterText.text = lFilterCount.ToString();
        }
    }
    #endregion Filter Button

    #region Scroller
    private void CellHandling( EnhancedScrollerCellView cellView, int index )
    {
        ScrollerCellHandlingEvent.AttemptInvoke( cellView, index );
    }

    private void OnScrolled( EnhancedScroller scroller, Vector2 val, float scrollPosition )
    {
        OnScrollerScrolledEvent.AttemptInvoke();
    }

    /// <summary>
    /// Used to refresh the scroller. If wanted to keep position, the scroller should ReloadKeepPosition instead of relaoding.
    /// </summary>
    public void PopulateScroller( int count, bool keepPos = false )
    {
        // Without keepPos the list is reloaded at scroll position 0, so it returns to the top.
        if( keepPos )
        {
            m_Scroller.ReloadKeepPosition( count );
        }
        else
        {
            m_Scroller.Reload( count, 0.0f );
        }
    }

    /// <summary>
    /// Converts the data index to a grid cell index and returns the distance from the top of the
    /// viewport to that cell's leading edge. For example, a cell starting at 600 with the scroll
    /// position at 450 gives 150, and the result is negative once the cell has scrolled past.
    /// Passing the result back to ScrollerJumpToData restores the same view.
    /// </summary>
    public float GetOffset( int index )
    {
        int linearIndex = m_Scroller.GetGridCellIndex( index );
        float cellViewPos = m_Scroller.EnhancedScrollerComponent.GetScrollPositionForCellViewIndex( linearIndex, EnhancedScroller.CellViewPositionEnum.Before );
        return cellViewPos - m_Scroller.EnhancedScrollerComponent.ScrollPosition;
    }

    public void AddCellInformation( List<iEnhancedScrollerCellInformation> information )
    {
        // An empty list shows the "no items" indicator rather than the loading one, and a
        // non-empty list hides the empty area.
        ShowEmptyPrompt( information.Count == 0, false );

        m_Scroller.ScrollData<GARRAREXGridScrollData>().AddCellInformation( information );
    }

    public float GetScrollPosition()
    {
        return m_Scroller.EnhancedScrollerComponent.ScrollPosition;
    }

    public void ScrollerSetScrollPosition( float pos )
    {
        m_Scroller.EnhancedScrollerComponent.ScrollPosition = pos;
    }

    public void ScrollerJumpToData( int index, float offset = 0f )
    {
        int linearIndex = m_Scroller.GetGridCellIndex( index );
        // The offset in pixels becomes a fraction of the viewport size; with a viewport of 1500,
        // an offset of 150 becomes 0.1.
        m_Scroller.JumpToData
        (
            linearIndex,
            offset / m_Scroller.EnhancedScrollerComponent.ScrollRectSize, // Enhanced Scroller uses a % of rect size for some reason...
            0f
        );
    }

    #region Dummy Folder
    public void SetDummyFolderActive( bool active )
    {
        // The folder header sits outside the scroller, so it is shown and moved on its own.
        m_RTDummyFolderParent.gameObject.SetActive( active );
    }

    public void UpdateDummyFolderPosition( float y )
    {
        // Only y is replaced, so the header keeps its horizontal anchoring.
        Vector2 pos = m_RTDummyFolderParent.anchoredPosition;
        pos.y = y;
        m_RTDummyFolderParent.anchoredPosition = pos;
    }

    public void SetupDummyFolder( DanceItemPickerCellData_Folder data, bool expanded, Action<int> onClick )
    {
        m_DummyFolder.Initialise( data );
        m_DummyFolder.ToggleExpand( expanded );
        // The click callback is assigned after the view is initialised and expanded, replacing any
        // earlier one.
        m_DummyFolder.m_Callback = onClick;
    }
    #endregion Dummy Folder
    #endregion Scroller

    #region Preview
    public void ShowPreview( RectTransform rt, ShopItem item )
    {
        // The preview is created once and reused. DismissPreview destroys it and clears the
        // reference, so the next call creates a new one.
        if( null == m_Preview )
        {
            m_Preview = Instantiate( m_PreviewPrefab, transform );
        }

        // World point at the right edge of rt and local y 0; its original y is kept in y before
        // the clamp below.
        Vector3 bl = rt.TransformPoint( new Vector2( rt.rect.xMax, 0f ) );
        float y = bl.y;

        RectTransform popupCanvas = UIManager.CachedTrans;

        // IMPORTANT
        // after instantiating the preview, the standard transform positioning
        // is messed up, so we are reverting to the scene's original position
        const float yOffset = 168f;
        // Clamps rt's y in popup canvas space to between yMin + 168 and yMax - 107 - 168. For a
        // canvas rect from -960 to 960 that range is -792 to 685. The clamped y is converted back
        // to world space and replaces bl.y.
        Vector3 newPos = popupCanvas.InverseTransformPoint(rt.position);
        newPos.y = Mathf.Clamp(newPos.y, 
            popupCanvas.rect.yMin + yOffset, 
            popupCanvas.rect.yMax - 107f - yOffset);
        bl.y = popupCanvas.TransformPoint(newPos).y;
        
        m_Preview.Setup( item );
        // Reposition receives both the clamped point and the unclamped original y.
        m_Preview.Reposition( bl, y );

        // Skipped when no live drawer panel is active.
        Panel_LiveDrawer panel = UIManager.GetActive<Panel_LiveDrawer>();
        if( null != panel )
        {
            panel.RefreshSizeZ( false, true );
        }
    }

    public void DismissPreview()
    {
        if( null == m_Preview )
            return;

        Destroy( m_Preview.gameObject );
        m_Preview = null;

        Panel_LiveDrawer panel = UIManager.GetActive<Panel_LiveDrawer>();
        if( null != panel )
        {
            panel.RefreshSizeZ( false, true );
        }
    }
    #endregion Preview

    #region Search
    public void InitialiseSearchBar()
    {
        m_SearchNotifIcon.SetActive( false );

        // The search controller receives an empty OnSearchAreaExpanded handler, so expanding the
        // bar does nothing here, and OnSearchInputChanged handles submitted text.
        m_SearchController.CollapseSize = 180f;

        m_SearchController.OnSearchAreaExpanded = () => { };
        m_SearchController.OnSearchPressed = OnSearchInputChanged;

        m_SearchController.SetState( false, true, true );
    }

    /// <summary>
    /// Trace: after a reset, "" returns without an event; "abc" raises the event and is stored; a
    /// later "" raises the event once with ""; a further "" returns again. The notification icon is
    /// on exactly while the text is not blank.
    /// </summary>
    public void OnSearchInputChanged( string searchText )
    {
        // a valid serach text will always trigger an update event
        // an empty text will be invalid when go from valid to empty
        if( searchText.IsNullOrWhiteSpace() )
        {
            m_SearchNotifIcon.SetActive( false );

            // only if the text goes from valid to empty will
            // trigger the update event to refresh the scroller
            if( m_LastSearchText.IsNullOrWhiteSpace() )
            {
                return;
            }
        }
        else
        {
            m_SearchNotifIcon.SetActive( true );
        }

        OnSearchTextChanged.AttemptInvoke( searchText );
        // Stored only after listeners run, so they see the change before the next comparison.
        m_LastSearchText = searchText;
    }
    #endregion Search
}
