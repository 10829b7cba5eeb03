/*
 * Drives an emoji picker panel with these parts: category tabs built from a Recent pseudo-category
 * plus the handler's categories, a grid scroller filled with the selected category's emoji, a
 * search mode, and a most-recently-used list kept in player prefs. Setup must run first, since it
 * wires the scroller's cell callback and loads recents before building tabs. Selecting a tab or
 * typing a term rebuilds the cell list. If the handler reports a category as not ready, a spinner
 * shows and a coroutine polls each frame until it is, then rebuilds. Picking an emoji inserts it
 * into the text input and moves it to the front of the recent list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using System.Collections;
using UI.Overhaul.Components.Chat;
using Chat.UI.Emojis;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;

namespace Chat.UI.Interaction
{
	public class UIEmojiSelector : MonoBehaviour
	{
		/// <summary>
		/// Tab components keyed by category name; only AddCategory fills it, and the key check in
		/// ValmetixRefreshCategories avoids duplicate tabs.
		/// </summary>
		private Dictionary< string, ChatCell_EmojiCategory > m_CategoryDict = new Dictionary< string, ChatCell_EmojiCategory >();
	
		private List< ChatEmojiEmojiCellData > m_EmojiCells = new List< ChatEmojiEmojiCellData >();
		/// <summary>
		/// The same cells as m_EmojiCells, cast to the scroller's interface type when a category is
		/// built.
		/// </summary>
		private List< iEnhancedScrollerCellInformation > m_EmojiScrollerData = new List< iEnhancedScrollerCellInformation >();
	
		[SerializeField] private GameObject m_CategoryContainer = default;
		[SerializeField] private GameObject m_CategoryPrefab = default;
		[SerializeField] private GARRAREXTextMeshProUGUI m_CategoryName = default;
		[SerializeField] private GARRAREXEnhancedScroller m_EmojiScroller = default;
		[SerializeField] private LKWDTMPInputField m_TextInput = default;
		[SerializeField] private LKWDTMPInputField m_SearchTerm = default;
		[SerializeField] private RectTransform m_Spinner = default;

		public const string SearchCategoryName = "Search";
		public const string RecentCategoryName = "Recent";

		private const string RecentPrefsKeyBase = "RecentEmoji_";

		private string m_CurrentCategory;
		
		/// <summary>
		/// Starts as Recent so the Recent tab is created highlighted in SetupCategories.
		/// </summary>
		private string m_CurrentCategoryName = RecentCategoryName;
		
		private Coroutine m_WaitingCoroutine = default; // To wait for the emojis for a particular category to have got cached
		
		private List< Emoji > m_SearchHits = new List< Emoji >();
		private const int MaxRecentItems = 30;
		
		private List< string > m_RecentEmojis = new List< string >();

		public void Setup()
		{
			m_EmojiScroller.CellHandling = EmojisCellHandler;
			m_RecentEmojis = LoadRecent();
			SetupCategories();
			// With no saved recents, the empty Recent view is replaced by the first handler
			// category.
			if( m_RecentEmojis.Count == 0 && UIManager.EmojiHandler.Categories().Count > 0 )
			{
				SwitchToCategory( UIManager.EmojiHandler.Categories()[ 0 ].m_Name );
			}
		}

		private void AddCategory( string categoryName )
		{
			var category = UIManager.EmojiHandler.GetCategory( categoryName );

			var catComp = Instantiate( m_CategoryPrefab, m_CategoryContainer.transform ).GetComponent< ChatCell_EmojiCategory >();
			m_CategoryDict[ categoryName ] = catComp;
			// The tab icon is loaded from a resources path built from the category name, and the
			// tab starts highlighted only if it is the current category.
			catComp.Setup( categoryName, m_CurrentCategoryName == categoryName, Resources.Load< Sprite >( $"UI/Overhaul/Sprites/Chat/EmojiCategories/{categoryName}" ), OnCategorySelected );
		}

		public void ValmetixRefreshCategories()
		{
			var categories = UIManager.EmojiHandler.Categories();
			var didAddCategory = false;

			foreach( var category in categories )
			{
				if( !m_CategoryDict.ContainsKey( category.m_Name ) )
				{
					AddCategory( category.m_Name );
					didAddCategory = true;
				}
			}

			// Jumps to the first category only when new tabs were added and no recents exist,
			// mirroring Setup.
			if( didAddCategory && m_RecentEmojis.Count == 0 && categories.Count > 0 )
			{
				SwitchToCategory( categories[ 0 ].m_Name );
			}
		}

		private void SetupCategories()
		{
			// Recent category always comes first
			AddCategory( RecentCategoryName );

			// Emote category is categories loaded from emoji db
			foreach( var categoryName in UIManager.EmojiHandler.Categories() )
			{
				AddCategory( categoryName.m_Name );
			}

			// Will set the name and select the initial category
			SetCurrentCategory( RecentCategoryName );

			// Do the content for the selected tab
			SetupEmojisForCurrentCategory();
		}

		private void SetCurrentCategory( string name )
		{
			// Deactivates the previous tab before switching; names without a tab skip this.
			if( m_CategoryDict.ContainsKey( m_CurrentCategoryName ) )
			{
				m_CategoryDict[ m_CurrentCategoryName ].SetActive( false );
			}
			
			m_CurrentCategoryName = name;
			
			switch( m_CurrentCategoryName )
			{
				case RecentCategoryName:
					// Name
					m_CategoryName.text = LocalisationKeys.Recent.Localise();
					break;
				case SearchCategoryName:
					m_CategoryName.text = LocalisationKeys.Search.Localise();
					break;
				default:
					var category = UIManager.EmojiHandler.GetCategory( m_CurrentCategoryName );
					// An unknown name returns early: the current name has already changed, but the
					// header text and tab highlight are not updated.
					if( category == null )
					{
						return;
					}
					
					// Name
					m_CategoryName.text = category.GetLocalisedName();
					break;
			}

			
			if ( m_CategoryDict.ContainsKey( m_CurrentCategoryName ) )
			{
				m_CategoryDict[ m_CurrentCategoryName ].SetActive( true );
			}
		}

		private void SwitchToCategory( string name )
		{
			SetCurrentCategory( name );

			// Builds the new category content
			SetupEmojisForCurrentCategory();
			
			// Reloads with the freshly built count; while the category is still loading this count
			// is zero until the coroutine rebuilds.
			m_EmojiScroller.Reload( m_EmojiCells.Count, 0f );
			
			// If I switch to anything but the search category, clear out the search term
			if( name != SearchCategoryName )
			{
				m_SearchTerm.text = string.Empty;
			}
		}

		private void AddEmojiCellData( string name )
		{
			var cellData = new ChatEmojiEmojiCellData( name );
			cellData.GridCellSize = new Vector2( 50, 50 );
			cellData.GridSpan = 1;
			m_EmojiCells.Add( cellData );
		}

		IEnumerator WaitForEmojiCaching( string categoryName )
		{
			// Polls once per frame with no timeout, so it waits as long as the category stays
			// unready.
			while( !UIManager.EmojiHandler.IsEmojiCategoryReady( categoryName ) )
			{
				yield return null;
			}

			SetupEmojisForCurrentCategory();
		}

		private void SetupEmojisForCurrentCategory()
		{
			m_EmojiScrollerData.Clear();
			m_EmojiCells.Clear();
			
			// Stopping a previous wait keeps an older category's coroutine from rebuilding over
			// the newly selected one.
			if( m_WaitingCoroutine != null )
			{
				StopCoroutine( m_WaitingCoroutine );
				m_WaitingCoroutine = null;
			}

			if( !UIManager.EmojiHandler.IsEmojiCategoryReady( m_CurrentCategoryName ) )
			{
				// Have to wait for the category to get its emojis
				m_Spinner.gameObject.SetActive( true );
				m_Spinner.DOSpin( 0.5f );
				m_WaitingCoroutine = StartCoroutine( WaitForEmojiCaching( m_CurrentCategoryName ) );
				return;
			}

			m_Spinner.gameObject.SetActive( false );
			
			if ( m_CurrentCategoryName == RecentCategoryName )
			{
				// Recent entries are stored as the emoji text itself, whereas search hits and
				// categories supply Emoji objects whose code is used.
				foreach( var emoji in m_RecentEmojis )
				{
					AddEmojiCellData( emoji );
				}
			}
			else if( m_CurrentCategoryName == SearchCategoryName )
			{
				foreach( var emoji in m_SearchHits )
				{
					AddEmojiCellData( emoji.m_Code );
				}
			}
			else
			{
				var category = UIManager.EmojiHandler.GetCategory( m_CurrentCategoryName );
				if( category == null )
				{
					return;
				}

				foreach( var emoji in category.m_Emojis )
				{
					AddEmojiCellData( emoji.m_Code );
				}
			}

			m_EmojiScrollerData = m_EmojiCells.Cast< iEnhancedScrollerCellInformation >().ToList();
			SetEmojisScrollerData();
		}
		
		private void EmojisCellHandler( EnhancedScrollerCellView cellView, int index )
		{
			// Only selectable-emoji cell views are filled; the index refers to m_EmojiCells as
			// built in SetupEmojisForCurrentCategory.
			if( cellView is ChatCell_SelectableEmoji emojiCell )
			{
				emojiCell.SetChatData( m_EmojiCells[ index ].Name, OnEmojiSelected, m_EmojiCells[ index ].GridCellSize );
			}
		}
		
		private void SetEmojisScrollerData()
		{
			m_EmojiScroller.ScrollData< GARRAREXGridScrollData >().AddCellInformation( m_EmojiScrollerData );
			ReloadEmojiScroller();
		}

		private void ReloadEmojiScroller()
		{
			m_EmojiScroller.Reload( m_EmojiScrollerData.Count, 1f );
		}

		public void OnCategorySelected( string categoryName )
		{
			SwitchToCategory( categoryName );
		}
		
		public void OnEmojiSelected( string emoji )
		{
			// The text goes into the input first, then into the recent list.
			m_TextInput.InsertString( emoji );
			AddRecentEmoji( emoji );
		}

		public void OnSearchSelected()
		{
			OnCategorySelected( SearchCategoryName );
		}

		public void OnSearchTermChanged( string term )
		{
			// An empty term reruns the switch to the current category, which also clears the
			// search field unless that category is Search.
			if( string.IsNullOrEmpty( term ) )
			{
				OnCategorySelected( m_CurrentCategoryName );
				return;
			}
			
			var categories = UIManager.EmojiHandler.Categories();

			// Hits are gathered from every category but only shown when the current category is
			// Search, since the rebuild below uses the current category.
			m_SearchHits = new List< Emoji >();
			foreach( var category in categories )
			{
				var hits = category.GetEmojisContainingName( term );
				m_SearchHits = m_SearchHits.Concat( hits ).ToList();
			}
			
			SetupEmojisForCurrentCategory();
		}

		private void AddRecentEmoji( string emoji )
		{
			if( m_CurrentCategoryName == RecentCategoryName )
			{
				// No point re-ordering when these are already being displayed
				return;
			}

			// Insert at start of list, and remove any other copies of the same entry
			m_RecentEmojis.Insert( 0, emoji );
			// Scans from the end down to index 1 so the new front entry survives. For example,
			// with [A, B, C], picking B gives [B, A, B, C], then index 2 is removed, leaving [B,
			// A, C].
			for( var i = m_RecentEmojis.Count - 1; i > 0; i-- )
			{
				if( m_RecentEmojis[ i ] == emoji )
				{
					m_RecentEmojis.RemoveAt( i );
				}
			}

			// Keep the list the right size
			if( m_RecentEmojis.Count > MaxRecentItems )
			{
				// Drops everything past the 30th entry.
				m_RecentEmojis.RemoveRange( MaxRecentItems, m_RecentEmojis.Count - MaxRecentItems );
			}

			SaveRecent();
		}

		private void SaveRecent()
		{
			// Writes slots 0 to Count-1 and deletes any higher slots left from a longer earlier
			// list, so stale entries do not reload.
			for( int i = 0; i < MaxRecentItems; i++ )
			{
				var emoji = "";
				var key = RecentPrefsKeyBase + i;
				if( i < m_RecentEmojis.Count )
				{
					emoji = m_RecentEmojis.ElementAt( i );
					PlayerPrefManager.Set( key, emoji, true );
				}
				else if( PlayerPrefManager.HasKey( key ) )
				{
					PlayerPrefManager.Delete( key, true );
				}
			}
		}

		public static List< string > LoadRecent()
		{
			var retVal = new List< string >();

			for( int i = 0; i < MaxRecentItems; i++ )
			{
				var key = RecentPrefsKeyBase + i;
				// Missing slots are skipped, so gaps close up and the order follows the slot
				// numbers.
				if( PlayerPrefManager.HasKey( key ) )
				{
					var emoji = PlayerPrefManager.GetString( key, "" );
					retVal.Add( emoji );
				}
			}

			return retVal;
		}

		public static void ClearRecentKeys()
		{
			// Deletes all 30 slots without touching the in-memory list of any open selector.
			for( int i = 0; i < MaxRecentItems; i++ )
			{
				var key = RecentPrefsKeyBase + i;
				if( PlayerPrefManager.HasKey( key ) )
				{
					PlayerPrefManager.Delete( key, true );
				}
			}
		}
	}
}
