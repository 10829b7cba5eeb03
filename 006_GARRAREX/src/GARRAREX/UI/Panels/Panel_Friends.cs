using GARRAREX.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// Friends screen with friend, pending and blocked tabs, a user search mode, multi-select and a
	/// recycled scroller whose cells are set up by OnCellCreated.
	/// </summary>
	public class Panel_Friends : Panel
	{
		/// <summary>
		/// Every cell view the scroller has handed out, recycled ones included, with no duplicates.
		/// Lookups ignore cells that are not active in the hierarchy.
		/// </summary>
		private List<FriendBaseCell>					m_Cells;
		/// <summary>
		/// Each header button is a third of the button row, clamped to 300-400. Examples: 1200
		/// gives 400, 960 gives 320, 600 gives 300.
		/// </summary>
		private const int BtnWidthMin					= 300;
		private const int BtnWidthMax					= 400;
		/// <summary>
		/// Added to the header size to give the left edge of the button row.
		/// </summary>
		private const float BtnRectOffset				= -33f;

		// Search padding
		private const int SearchFriendsPadding			= 40;
		private const int SearchCollapseSize			= 350;

		#region Buttons
		[Header("Buttons (Header)")]
		[SerializeField]
		private FriendSelectionButton					m_BtnFriend;
		[SerializeField]
		private FriendSelectionButton					m_BtnPending;
		[SerializeField]
		private FriendSelectionButton					m_BtnBlocked;
		[SerializeField]
		private RectTransform							m_ButtonRect;
		[SerializeField]
		private RectTransform							m_SearchRect;
		[SerializeField]
		private ScreenHeaderSizeAdjuster				m_HeaderAdjuster;

		[Header("Buttons (Others)")]
		[SerializeField]
		private CloseButtonController 					m_BtnClose;
		[SerializeField]
		private GARRAREXButton								m_BtnBack;
		[SerializeField]
		private GARRAREXButton                              m_BtnInvite;
		#endregion
		
		#region Components
		
		[Space]
		[SerializeField]
		private GARRAREXTextMeshProUGUI						m_TxtResult;
		[SerializeField]
		private FriendMultiSelect						m_MultiSelectHeader;
		[SerializeField]
		private SearchController						m_SearchController;
		[SerializeField]
		private GARRAREXEnhancedScroller					m_Scroller;
		[SerializeField]
		private RectTransform							m_ScrollerRect;
		[SerializeField]
		private HorizontalLayoutGroup					m_BottomBarLayoutGroup;
		[SerializeField]
		private EmptyScrollerState						m_EmptyState;
		
		[Header("Sprites")]
		[SerializeField]
		private SpriteCollection						m_Sprites;
		public SpriteCollection Sprites => m_Sprites;
		
		#endregion

		// Public Callbacks
		public Action<FriendBaseCell, int>				OnCellCreated;
		public Action<State_Friends.ButtonType>			OnButtonPressed;
		public Action<string>							OnSearchUserName;
		public Action									OnExternalInvitePressed;
		public Action                           		OnBackPressed;
		
		private State_Friends.ButtonType				m_CurrentType;
		public EmptyScrollerState 						EmptyState => m_EmptyState;
		
		public override ePanelLocation PanelLocation => ePanelLocation.All;

		public FriendMultiSelect MultiSelectHeader => m_MultiSelectHeader;
		
		
		#region Panel Functions

		protected override void Awake()
		{
			base.Awake();

			// Hooked in Awake so header resizes are caught from the start.
			m_HeaderAdjuster.OnResized = OnHeaderResized;
		}

		/// <summary>
		/// Sets the Friends Panel up, and adds the cell data.
		/// </summary>
		/// <param name="data"></param>
		public void Initialise( List<iEnhancedScrollerCellInformation> data )
		{
			// CellHandling writes into m_Cells, so Initialise must run before the scroller
			// displays any cell. The handler is set before Reload so the first cells also pass
			// through it.
			m_Cells = new List<FriendBaseCell>();
			m_Scroller.CellHandling = CellHandling;
			m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation( data );
			m_Scroller.Reload( data.Count, 0 );

			// Close Button setup
			m_BtnClose.OnClosePressed = OnBtnBack;
			
			//Search Bar
			m_SearchController.CollapseSize	= SearchCollapseSize;
			m_SearchController.OnSearchPressed = OnSearchUserName;
			m_SearchController.SetState( false, true, true );
		}

		/// <summary>
		/// Reloads the cell data.
		/// </summary>
		/// <param name="data"></param>
		public void Reload( List<iEnhancedScrollerCellInformation> data )
		{
			m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation( data );
			m_Scroller.Reload( data.Count, 0 );
		}

		/// <summary>
		/// Refreshes the cell data and stays at the same position.
		/// </summary>
		/// <param name="data"></param>
		public void ReloadAtPos( List<iEnhancedScrollerCellInformation> data )
		{
			m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation( data );
			m_Scroller.ReloadKeepPosition( data.Count );
		}
		
		public void ReloadToIndex( List<iEnhancedScrollerCellInformation> data, int index )
		{
			m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation( data );
			m_Scroller.Reload( data.Count, 0 );
			// The jump comes after the reload, which resets the position to the top.
			m_Scroller.JumpToData( index );
		}

		#endregion
		
		#region Events
		
		/// <summary>
		/// Triggered when the scroller needs to display a cell.
		/// </summary>
		/// <param name="cell"></param>
		/// <param name="index"></param>
		private void CellHandling( EnhancedScrollerCellView cell, int index )
		{
			FriendBaseCell element = cell as FriendBaseCell;
			// Invoked directly, so OnCellCreated must be assigned before any cell is shown.
			OnCellCreated( element, index );
			
			if(!m_Cells.Contains( element ))
				m_Cells.Add( element );
		}

		#endregion 

		#region Buttons

		/// <summary>
		/// Updates the Header buttons so they are equally spaced away from the close button based on the header width.
		/// </summary>
		private void SetHeaderButtonWidth()
		{
			float width = Mathf.Abs( m_ButtonRect.rect.width / 3f );
			width = Mathf.Clamp( width, BtnWidthMin, BtnWidthMax );
			
			SetLayoutElementWidth( m_BtnFriend.gameObject, width );
			SetLayoutElementWidth( m_BtnPending.gameObject, width );
			SetLayoutElementWidth( m_BtnBlocked.gameObject, width );
		}

		/// <summary>
		/// Triggered when the header scales, so we can update the button space.
		/// </summary>
		/// <param name="size"></param>
		private void OnHeaderResized( float size )
		{
			// Check if we are basic search.
			if ( m_CurrentType != State_Friends.ButtonType.Search )
			{
				Vector2 buttonsOffset = m_ButtonRect.offsetMin;
				buttonsOffset.x       = size + BtnRectOffset;
				
				m_ButtonRect.offsetMin         = buttonsOffset;

				SetHeaderButtonWidth();
			}
			else
			{
				Vector2 searchOffset = m_SearchRect.offsetMin;
				searchOffset.x       = size + 10;
				m_SearchRect.offsetMin  = searchOffset;
			}
		}

		/// <summary>
		/// Sets the width on the layout element.
		/// </summary>
		private void SetLayoutElementWidth( GameObject gObj, float width )
		{
			LayoutElement element = gObj.GetComponent<LayoutElement>();
			if(element != null)
				element.minWidth = width;
		}

		/// <summary>
		/// Sets up the title header depending on the panel type.
		/// </summary>
		/// <param name="type"></param>
		public void SetHeaderText( State_Friends.ButtonType type )
		{
			// Stored for OnHeaderResized, so this must be set before the header resizes for the
			// new mode.
			m_CurrentType = type;

			switch ( type )
			{
				case State_Friends.ButtonType.Blocked:
				case State_Friends.ButtonType.Friend:
				case State_Friends.ButtonType.Pending:
					m_HeaderAdjuster.SetText( Brivator.Localisation.GetText( "FriendsTitle" ), true );

					m_TxtResult.gameObject.SetActive( false );
					m_ButtonRect.gameObject.SetActive( true );
					m_SearchController.SetState( false, false, true );
					
					m_BtnClose.gameObject.SetActive( true );
					m_BtnBack.gameObject.SetActive( false );
					m_BtnInvite.gameObject.SetActive( true );

					m_BottomBarLayoutGroup.padding.right = 0;
					
					break;
				case State_Friends.ButtonType.Search:
					m_HeaderAdjuster.SetText( Brivator.Localisation.GetText( "Friends_SearchUsers" ), true );

					m_TxtResult.gameObject.SetActive( true );
					m_ButtonRect.gameObject.SetActive( false );
                    
					m_BtnClose.gameObject.SetActive( false );
					m_BtnBack.gameObject.SetActive( true );
					m_BtnInvite.gameObject.SetActive( false );

					m_BottomBarLayoutGroup.padding.right = SearchFriendsPadding;
					break;
				default:
					// Any type other than the four handled here throws.
					throw new ArgumentOutOfRangeException( nameof( type ), type, null );
			}
		}
		
		/// <summary>
		/// Sets the text for the search result.
		/// </summary>
		/// <param name="count"></param>
		public void SetSearchResultText( int count )
		{
			// The <TOTAL> placeholder in the localised text is replaced by the count.
			m_TxtResult.text = LocalisationKeys.FriendsSearchResult.LocaliseWithReplacement( "<TOTAL>", count.ToString() );
		}

		/// <summary>
		/// Toggles the multi select header visibility.
		/// </summary>
		/// <param name="visible"></param>
		public void ToggleMultiSelect( bool visible )
		{
			m_MultiSelectHeader.gameObject.SetActive( visible );
			// While the multi-select header is visible, the scroller rect shrinks by 130 units.
			// TriggerSizeCheck lets the scroller recalculate for the new size.
			m_ScrollerRect.sizeDelta = visible ? new Vector2( 0, -130 ) : Vector2.zero;
			m_Scroller.TriggerSizeCheck();
		}

		/// <summary>
		/// Retrieves the reference cell by name.
		/// </summary>
		/// <param name="id"></param>
		/// <typeparam name="T"></typeparam>
		public T GetCell<T>( string id ) where T : FriendBaseCell
		{
			// Matches the cell GameObject's name against id, among active cells only. Returns null
			// when nothing matches or the match is not a T.
			FriendBaseCell cell = m_Cells.Find(c => c.name == id && c.gameObject.activeInHierarchy);
			return cell != null ? cell as T : default( T );
		}

		/// <summary>
		/// Retrieves all the active reference cells.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		public List<T> GetCells<T>() where T : FriendBaseCell
		{
			List<T> cells = new List<T>();
			for ( int i = 0; i < m_Cells.Count; i++ )
			{
				if (m_Cells[i] is T && m_Cells[i].gameObject.activeInHierarchy)
					cells.Add(m_Cells[i] as T );
			}
			return cells;
		}
		
		/// <summary>
		/// Toggles the top header button state.
		/// </summary>
		/// <param name="type"></param>
		public void ToggleTopSelectionHighlight( State_Friends.ButtonType type )
		{
			m_BtnFriend.ToggleHighlight( type == State_Friends.ButtonType.Friend );
			m_BtnPending.ToggleHighlight( type == State_Friends.ButtonType.Pending );
			m_BtnBlocked.ToggleHighlight( type == State_Friends.ButtonType.Blocked );
		}

		/// <summary>
		/// Displays/Hides the top header notification state.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="state"></param>
		/// <param name="value"></param>
		public void SetTopNotification( State_Friends.ButtonType type, bool state, string value = "" )
		{
			// Search has no header button, so it is ignored here.
			switch ( type )
			{
				case State_Friends.ButtonType.Friend:
					m_BtnFriend.SetNotification( state, value );
					break;
				case State_Friends.ButtonType.Pending:
					m_BtnPending.SetNotification( state, value );
					break;
				case State_Friends.ButtonType.Blocked:
					m_BtnBlocked.SetNotification( state, value );
					break;
			}
		}

		#endregion

		#region OnClicks
		public void OnBtnFriends()
		{
			OnButtonPressed?.Invoke( State_Friends.ButtonType.Friend );
		}

		public void OnBtnPending()
		{
			OnButtonPressed?.Invoke( State_Friends.ButtonType.Pending );
		}

		public void OnBtnBlocked()
		{
			OnButtonPressed?.Invoke( State_Friends.ButtonType.Blocked );
		}

		public void OnBtnInvite()
		{
			OnExternalInvitePressed?.Invoke();
		}

		private void OnBtnBack()
		{
			OnBackPressed?.Invoke();
		}
		
		#endregion
	}
}
