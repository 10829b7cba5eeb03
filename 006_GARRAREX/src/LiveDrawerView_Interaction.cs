/*
 * Drives the interaction panel of the live drawer: a grid scroller, a title, a side toggle and the
 * info, accept, add-friend and ignore controls. Button handlers only forward to the public Action
 * fields through AttemptInvoke, so the subscriber decides the outcome. Initialise must run first
 * to route scroller cell callbacks into OnContentCellHandled, which records each cell view so
 * GetTypedContentCell can later find it by GameObject name. Both reload methods hand the cell
 * information to the grid data before reloading with its count.
 */
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Data;
using GARRAREX.UI.Emoji;
using GARRAREX.Utils.Extensions;
using Brivator.UI.Panels;
using Brivator.UI.Panels.Components;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LiveDrawerView_Interaction : LiveDrawerView
{
    [Header( "Title" )]
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle = null;
    [SerializeField] private GARRAREXEnhancedScroller m_Scroller = null;
    [SerializeField] private RectTransform m_TogglePin = null;

    [Header( "Information Button" )]
    [SerializeField] private GameObject m_Information = null;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtInfo = null;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtInfoButton = null;

    [Header( "Accept Button" )]
    [SerializeField] private GameObject m_Accept = null;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtAccept = null;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtPositive = null;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtNegative = null;

    [Header( "Add Friend Button" )]
    [SerializeField] private GameObject m_AddFriend = null;
    [SerializeField] private RectTransform m_AddFriendRectT = null;
    [SerializeField] private CanvasGroup m_AddFriendCGroup = null;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtAddFriend = null;

    [Header( "Ignore Button" )]
    [SerializeField] private GameObject m_BtnIgnore = null;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtIgnore = null;
    [SerializeField] private GameObject m_BtnSession = null;
    [SerializeField] private GameObject m_BtnAlways = null;

    /// <summary>
    /// Every cell view the scroller has handled, each added once; nothing in this class removes
    /// entries.
    /// </summary>
    private List<LiveDrawerBaseCell> m_Cells = new List<LiveDrawerBaseCell>();

    #region Events
    /// <summary>
    /// Receives each handled cell, already cast to LiveDrawerBaseCell, with its index.
    /// </summary>
    public Action<LiveDrawerBaseCell, int> CellHandling;

    public Action OnShopPressed;
    public Action OnTogglePressed;
    public Action OnInfoClosePressed;
    public Action OnAcceptPressed;
    public Action OnDeclinePressed;
    public Action OnAddFriendPressed;
    public Action OnIgnorePressed;
    public Action OnIgnoreSessionPressed;
    public Action OnIgnoreAlwaysPressed;
    public Action OnBackPressed;
    #endregion Events

    #region Attributes
    public RectTransform AddButtonRectTransform { get { return m_AddFriendRectT; } }
    #endregion Attributes

    public void Initialise()
    {
        m_Scroller.CellHandling = OnContentCellHandled;
    }

    #region Populate Content
    public void ReloadContent( List<iEnhancedScrollerCellInformation> data, int index = 0, float cellOffset = 0.0f )
    {
        // The data is stored before Reload so the count and the cell information match.
        m_Scroller.ScrollData<GARRAREXGridScrollData>().AddCellInformation( data );
        m_Scroller.Reload( data.Count );

        // Index 0 needs no jump because Reload already starts at the top.
        if( index > 0 )
        {
            m_Scroller.JumpToData( index, cellOffset );
        }
    }

    /// <summary>
    /// Used to refresh the scroller. If wanted to keep position, the scroller should ReloadKeepPosition instead of relaoding.
    /// </summary>
    public void ReloadContentKeepPos( List<iEnhancedScrollerCellInformation> data )
    {
        m_Scroller.ScrollData<GARRAREXGridScrollData>().AddCellInformation( data );
        m_Scroller.ReloadKeepPosition( data.Count );
    }

    private void OnContentCellHandled( EnhancedScrollerCellView cell, int index )
    {
        // A direct cast, so a cell view of another type throws InvalidCastException here.
        LiveDrawerBaseCell itemCell = (LiveDrawerBaseCell)cell;

        // The scroller hands the same recycled views back repeatedly, so this check keeps one
        // entry per view.
        if( !m_Cells.Contains( itemCell ) )
        {
            m_Cells.Add( itemCell );
        }

        CellHandling.AttemptInvoke( itemCell, index );
    }

    public T GetTypedContentCell<T>( string id ) where T : LiveDrawerBaseCell
    {
        // Returns the first cell whose GameObject name equals id, or null when none matches or the
        // match is not a T.
        return m_Cells.Find( ( LiveDrawerBaseCell c ) => { return c.name == id; } ) as T;
    }
    #endregion Populate Content

    public void SetTitle( ProcessedText processedText )
    {
        m_TxtTitle.SetProcessedText( processedText );
    }

    #region Toggle
    public void SetToggleSide( bool left )
    {
        // Left places the pin at x = 36, otherwise at x = -36, with y at 0.
        m_TogglePin.anchoredPosition = new Vector2( left ? 36 : -36, 0 );
    }
    #endregion Toggle

    #region Information
    public void ToggleInfo( bool isActive )
    {
        m_Information.SetActive( isActive );
    }

    public void ShowInfo( ProcessedText text, string buttonText )
    {
        // The panel is activated before its texts are set.
        ToggleInfo( true );
        m_TxtInfo.SetProcessedText( text );
        m_TxtInfoButton.text = buttonText;
    }
    #endregion Information

    #region Accept
    public void ToggleAccept( bool isActive )
    {
        m_Accept.SetActive( isActive );
    }

    public void ShowAccept( ProcessedText text, string positive, string negative )
    {
        ToggleAccept( true );
        m_TxtAccept.SetProcessedText( text );
        m_TxtPositive.text = positive;
        m_TxtNegative.text = negative;
    }
    #endregion Accept

    #region Add Button
    public void ToggleAddFriend( bool state, bool interactable, string text )
    {
        m_AddFriend.SetActive( state );
        // A non-interactable button is dimmed to half alpha; the CanvasGroup's interactable flag
        // is not changed here.
        m_AddFriendCGroup.alpha = interactable ? 1f : 0.5f;
        m_TxtAddFriend.text = text;
    }
    #endregion Add Button

    #region Ignore Button
    /// <summary>
    /// Active swaps the single ignore button for a label plus the session and always buttons, and
    /// inactive swaps back. The text is applied only when active.
    /// </summary>
    public void ToggleIgnore( bool isActive, string text )
    {
        if( isActive )
        {
            m_BtnIgnore.SetActive( false );
            m_TxtIgnore.text = text;
            m_TxtIgnore.gameObject.SetActive( true );
            m_BtnSession.SetActive( true );
            m_BtnAlways.SetActive( true );
        }
        else
        {
            m_BtnIgnore.SetActive( true );
            m_TxtIgnore.gameObject.SetActive( false );
            m_BtnSession.SetActive( false );
            m_BtnAlways.SetActive( false );
        }
    }
    #endregion Ignore Button

    #region Buttons
    public void OnBtnShop()
    {
        OnShopPressed.AttemptInvoke();
    }

    public void OnBtnToggle()
    {
        OnTogglePressed.AttemptInvoke();
    }

    public void OnBtnInfoClose()
    {
        OnInfoClosePressed.AttemptInvoke();
    }

    public void OnBtnAccept()
    {
        OnAcceptPressed.AttemptInvoke();
    }

    public void OnBtnDecline()
    {
        OnDeclinePressed.AttemptInvoke();
    }

    public void OnBtnAddFriend()
    {
        OnAddFriendPressed.AttemptInvoke();
    }

    public void OnBtnIgnore()
    {
        OnIgnorePressed.AttemptInvoke();
    }

    public void OnBtnIgnoreSession()
    {
        OnIgnoreSessionPressed.AttemptInvoke();
    }

    public void OnBtnIgnoreAlways()
    {
        OnIgnoreAlwaysPressed.AttemptInvoke();
    }

    public void OnBtnBack()
    {
        OnBackPressed.AttemptInvoke();
    }
    #endregion Buttons
}
