/*
 * Runs the group search screen as a state with its own child state machine. OnEnter pushes the
 * panel, wires its callbacks and then lets a pending deeplink or the Recommended view choose what
 * is shown. SetState switches between the recommended list and search results, and both rebuild
 * m_ScrollData before the scroller reloads. Filter editing runs in a pushed
 * State_GroupSearchFilter, and its result comes back through OnSearchSubmitted, which stores the
 * filter and runs Searching, then SearchResults. The same GroupStateData object is shared with the
 * details and create states, and the GroupUpdateAction subscription made in OnEnter is removed in
 * OnExit.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using EnhancedUI.EnhancedScroller;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.Groups
{
	public class State_GroupSearch : StateWithStateMachine
	{
		private const string IdKey = "State_GroupSearch";

		/// <summary>
		/// Option-button ids: GenerateLHSButtons uses them to create the buttons, and
		/// SetOptionHighlight and SetOptionCount use them to address those buttons later.
		/// </summary>
		private const string RecommendedKey = "recommended";

		private const string RecommendedSprite = "icon_recommended";

		private const string SearchKey = "search";

		private const string SearchSprite = "Search";

		/// <summary>
		/// None is used as a reset marker by ForceStateRebuild; SetState does nothing for it except
		/// pass None to SetCurrentPanel.
		/// </summary>
		public enum eStates
		{
			None,
			Recommended,
			Searching,
			SearchResults
		}

		private Panel_GroupSearch m_Panel;

		private Panel_GroupSearchFilter m_PanelFilter;

		/// <summary>
		/// Backs the scroller cells: OnCellCreated indexes it by cell index, so it must be
		/// regenerated before every ReloadScroller.
		/// </summary>
		private List<SearchGroupCellData> m_ScrollData;

		private eStates CurrentState { get; set; }

		/// <summary>
		/// Shared with the parent and passed on as-is to State_GroupDetails and
		/// State_GroupCreateBase, so fields written here are seen by those states.
		/// </summary>
		private State_Groups.GroupStateData Data { get; set; }

		private GroupsConfig Config { get; set; }

		private GroupSearchCell SelectedCell { get; set; }

		public State_GroupSearch()
		{
			base.Id = IdKey;
		}

		/// <summary>
		/// Objects of any other type are ignored, so Data keeps its previous value; OnEnter reads
		/// Data through ProcessDeeplink, so a GroupStateData must be attached before entry.
		/// </summary>
		public override void AttachData(object obj)
		{
			if (obj is State_Groups.GroupStateData data)
			{
				Data = data;
			}
		}

		protected override void OnEnter()
		{
			base.OnEnter();
			Config = Services.GroupManager.Config;
			m_Panel = Services.UIManager.Push<Panel_GroupSearch>();
			m_Panel.OnCellCreated = OnCellCreated;
			m_Panel.OnFiltersAction = OnFiltersPressed;
			m_Panel.OnBtnBackAction = OnBackPressed;
			m_Panel.OnCreateAction = OnCreatePressed;
			m_Panel.Initialise();
			// Shows the recommended layout straight away, before any state has been set or
			// fetched.
			m_Panel.SetCurrentPanel(eStates.Recommended);
			GenerateLHSButtons();
			// A handled deeplink has already chosen the state; otherwise the view falls back to
			// Recommended. Forget means the fetch is not awaited, so the lines below run before it
			// finishes.
			if (!ProcessDeeplink())
			{
				SetState(eStates.Recommended).Forget();
			}
			// Shows the count from the last search on the search button even while the recommended
			// list is open.
			SetOptionCount(SearchKey, Services.GroupManager.SearchCount);
			m_Panel.SetFilterIndicator(Services.GroupManager.SearchFilter.FilterCount());
			Services.GroupManager.GroupUpdateAction += OnGroupUpdateAction;
			Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnClosePressed);
		}

		protected override void OnExit()
		{
			base.OnExit();
			Services.GroupManager.GroupUpdateAction -= OnGroupUpdateAction;
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			Services.UIManager.Pop<Panel_GroupSearch>();
		}

		/// <summary>
		/// Runs the deeplink again so that one set while another state was on top is handled when
		/// this state returns.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume();
			if (m_Panel != null)
			{
				m_Panel.Show();
				ProcessDeeplink();
			}
		}

		protected override void OnSuspend()
		{
			base.OnSuspend();
			if (m_Panel != null)
			{
				m_Panel.Hide();
			}
		}

		/// <summary>
		/// A reset only re-checks the deeplink; the current list and state stay as they are.
		/// </summary>
		protected override void OnReset()
		{
			ProcessDeeplink();
		}

		/// <summary>
		/// Resets the badge to 0 before the await when the manager holds no recommendations. On
		/// success the list is built from groups flagged Recommended; on failure an error popup
		/// appears only if the manager has a message, and the list is emptied. Both paths then set
		/// the final count and the empty-state text.
		/// </summary>
		private async UniTask RecommendedGroups()
		{
			m_Panel.SetRecommendedTitle(LocalisationKeys.GroupsRecommendedGroups);
			if (Services.GroupManager.RecommendedCount == 0)
			{
				m_Panel.SetRecommendedCount(0);
			}
			if (await Services.GroupManager.RecommendedGroups())
			{
				GenerateScrollData(Services.GroupManager.GetGroupData(GroupData.FlagType.Recommended));
				ReloadScroller(instant: false);
			}
			else
			{
				if (Services.GroupManager.HasErrorMessage)
				{
					GroupData.DisplayErrorPopup(LocalisationKeys.GenericError, Services.GroupManager.LastErrorMessage);
				}
				m_Panel.ReloadEmpty();
			}
			m_Panel.SetRecommendedCount(Services.GroupManager.RecommendedCount);
			m_Panel.SetEmptyStateText(LocalisationKeys.GroupsRecommendedEmpty);
		}

		private async UniTask SearchGroups()
		{
			_ = Services.GroupManager.SearchFilter;
			// The popup appears only when the search failed and a message exists. SearchResults is
			// shown either way, using whatever groups the manager holds under the Search flag.
			if (!(await Services.GroupManager.SearchGroups()) && Services.GroupManager.HasErrorMessage)
			{
				GroupData.DisplayErrorPopup(LocalisationKeys.GenericError, Services.GroupManager.LastErrorMessage);
			}
			await SetState(eStates.SearchResults);
		}

		/// <summary>
		/// SetState ignores a request for the state that is already current, so the state is
		/// cleared to None first. For example, Recommended becomes None and then Recommended again,
		/// which refetches and rebuilds the list.
		/// </summary>
		private void ForceStateRebuild()
		{
			eStates state = CurrentState;
			CurrentState = eStates.None;
			SetState(state).Forget();
		}

		/// <summary>
		/// CurrentState is set before any await, so a repeated request for the same state during a
		/// fetch returns at once. Searching awaits a nested SetState(SearchResults), which changes
		/// CurrentState, so the final SetCurrentPanel call sees SearchResults in both calls.
		/// </summary>
		private async UniTask SetState(eStates state)
		{
			if (CurrentState == state)
			{
				return;
			}
			CurrentState = state;
			switch (CurrentState)
			{
			case eStates.Recommended:
			{
				await RecommendedGroups();
				SetOptionHighlight(RecommendedKey);
				SetOptionCount(RecommendedKey, Services.GroupManager.RecommendedCount);
				break;
			}
			case eStates.Searching:
				await SearchGroups();
				break;
			case eStates.SearchResults:
			{
				GroupSearchFilter searchFilter = Services.GroupManager.SearchFilter;
				List<GroupData> groupData = Services.GroupManager.GetGroupData(GroupData.FlagType.Search);
				GenerateScrollData(groupData);
				ReloadScroller(instant: false);
				// A null list from the manager counts as 0 results, and GenerateScrollData then
				// leaves the list empty.
				int count = groupData?.Count ?? 0;
				m_Panel.SetSearchResult(searchFilter.Query);
				m_Panel.SetSearchResultCount(count);
				m_Panel.SetEmptyStateText(LocalisationKeys.SearchNoResults);
				SetOptionHighlight(SearchKey);
				SetOptionCount(SearchKey, count);
				break;
			}
			// Undefined enum values throw; None falls out of the switch without work.
			default:
				throw new ArgumentOutOfRangeException();
			case eStates.None:
				break;
			}
			m_Panel.SetCurrentPanel(CurrentState);
		}

		/// <summary>
		/// Config can allow any query. Otherwise the trimmed query must be longer than 3
		/// characters: "  abc " trims to length 3 and is rejected, while "abcd" passes.
		/// </summary>
		private bool ValidateSearchName(string searchValue)
		{
			if (Config.AllowEmptySearchQuery)
			{
				return true;
			}
			if (string.IsNullOrWhiteSpace(searchValue))
			{
				return false;
			}
			searchValue = searchValue.Trim();
			return searchValue.Length > 3;
		}

		/// <summary>
		/// Returns true only when a deeplink was handled, and clears it so it runs once. Search
		/// shows the previous results, or Recommended if there were none, and opens the filter on
		/// top. Create runs the create flow, which may only show a level tooltip, and then shows
		/// Recommended. Any other location is left pending and returns false.
		/// </summary>
		private bool ProcessDeeplink()
		{
			if (Data.GroupDeeplink == null)
			{
				return false;
			}
			switch (Data.GroupDeeplink.Location)
			{
			case GroupDeeplink.eLocation.Search:
				if (Services.GroupManager.SearchCount == 0)
				{
					SetState(eStates.Recommended).Forget();
				}
				else
				{
					SetState(eStates.SearchResults).Forget();
				}
				OnFiltersPressed();
				Data.GroupDeeplink = null;
				return true;
			case GroupDeeplink.eLocation.Create:
				OnCreatePressed();
				SetState(eStates.Recommended).Forget();
				Data.GroupDeeplink = null;
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// On join or leave, the cells are refreshed in place unless the update was user-initiated
		/// while this state's Internal is Entering. All other actions are ignored.
		/// </summary>
		private void OnGroupUpdateAction(GroupManager.eUpdateAction action, bool userInitiated)
		{
			switch (action)
			{
			case GroupManager.eUpdateAction.JoinedGroup:
			case GroupManager.eUpdateAction.LeftGroup:
				if (!userInitiated || base.Internal != InternalState.Entering)
				{
					RefreshCellData();
				}
				break;
			}
		}

		/// <summary>
		/// Returns null unless the cell holds a group, the current view is SearchResults and the
		/// filter has a SearchId. The position is the index of the cell's data in m_ScrollData, or
		/// -1 if it is not found.
		/// </summary>
		private GroupSearchResultClicked GenerateSearchResultClickedMetric(GroupSearchCell cell)
		{
			if (cell == null || cell.Data?.Group == null)
			{
				return null;
			}
			if (CurrentState != eStates.SearchResults)
			{
				return null;
			}
			GroupSearchFilter searchFilter = Services.GroupManager.SearchFilter;
			if (searchFilter == null || string.IsNullOrEmpty(searchFilter.SearchId))
			{
				return null;
			}
			return new GroupSearchResultClicked(Services.GroupManager.SearchFilter.SearchId, cell.Data.Group.Id, m_ScrollData.FindIndex((SearchGroupCellData x) => x == cell.Data));
		}

		/// <summary>
		/// Reuses one list: it is cleared each time, then filled with one cell datum per group in
		/// result order; null or empty input leaves it empty.
		/// </summary>
		private void GenerateScrollData(IReadOnlyCollection<GroupData> results)
		{
			if (m_ScrollData == null)
			{
				m_ScrollData = new List<SearchGroupCellData>();
			}
			m_ScrollData.Clear();
			if (results != null && results.Count != 0)
			{
				foreach (GroupData result in results)
				{
					m_ScrollData.Add(new SearchGroupCellData(result));
				}
			}
		}

		/// <summary>
		/// Cells of any other type are left untouched; the second argument is true for every view
		/// except Recommended.
		/// </summary>
		private void OnCellCreated(EnhancedScrollerCellView cell, int index)
		{
			if (!(cell is GroupSearchCell groupSearchCell))
			{
				return;
			}
			groupSearchCell.Initialise(m_ScrollData[index], CurrentState != eStates.Recommended);
			groupSearchCell.OnViewAction = OnViewPressed;
		}

		private void ReloadScroller(bool instant = true)
		{
			m_Panel.Reload(m_ScrollData.CastToInterface(), instant).Forget();
		}

		/// <summary>
		/// Calls Refresh on each existing datum without rebuilding the list or reloading the
		/// scroller.
		/// </summary>
		private void RefreshCellData()
		{
			if (m_ScrollData == null || m_ScrollData.Count == 0)
			{
				return;
			}
			foreach (SearchGroupCellData datum in m_ScrollData)
			{
				datum.Refresh();
			}
		}

		private void GenerateLHSButtons()
		{
			List<GroupOptionButton.ButtonSetup> list = new List<GroupOptionButton.ButtonSetup>
			{
				new GroupOptionButton.ButtonSetup
				{
					Id = RecommendedKey,
					SpriteId = RecommendedSprite,
					SpriteSize = new Vector2(90f, 90f),
					OnPressAction = OnRecommendedPressed
				},
				new GroupOptionButton.ButtonSetup
				{
					Id = SearchKey,
					SpriteId = SearchSprite,
					SpriteSize = new Vector2(70f, 70f),
					OnPressAction = OnSearchPressed
				}
			};
			m_Panel.OptionList.InitialiseButtons(list);
		}

		private void SetOptionHighlight(string id)
		{
			m_Panel.OptionList.SetHighlight(id);
		}

		private void SetOptionCount(string id, int count)
		{
			m_Panel.OptionList.SetCount(id, count);
		}

		private void OnRecommendedPressed()
		{
			SetState(eStates.Recommended).Forget();
		}

		/// <summary>
		/// With no previous search results, it sends the opened metric and goes straight to the
		/// filters; otherwise it shows the stored results.
		/// </summary>
		private void OnSearchPressed()
		{
			if (Services.GroupManager.SearchCount == 0)
			{
				new GroupSearchOpened().Send();
				OnFiltersPressed();
			}
			else
			{
				SetState(eStates.SearchResults).Forget();
			}
		}

		private void OnClosePressed()
		{
			Data.OnClose.AttemptInvoke();
		}

		private void OnBackPressed()
		{
			SetState(eStates.Recommended).Forget();
		}

		/// <summary>
		/// The filter state gets a new GroupSearchFilter built from the manager's filter; the
		/// manager's filter is replaced only when OnSearchSubmitted accepts the result.
		/// </summary>
		private void OnFiltersPressed()
		{
			m_StateMachine.Push<State_GroupSearchFilter>(new State_GroupSearchFilter.StateData
			{
				GroupSearchFilter = new GroupSearchFilter(Services.GroupManager.SearchFilter),
				OnSearchAction = OnSearchSubmitted
			});
		}

		/// <summary>
		/// Does nothing without a CreateConfig. The player's XPLevel must be at least
		/// LevelRequired; otherwise a tooltip replaces "&lt;LEVEL&gt;" with the number, so
		/// LevelRequired 10 shows "10".
		/// </summary>
		private void OnCreatePressed()
		{
			if (Config.CreateConfig != null)
			{
				if (Services.User.XPLevel >= Config.CreateConfig.LevelRequired)
				{
					m_StateMachine.Push<State_GroupCreateBase>(Data);
				}
				else
				{
					Panel_TextTooltip.Spawn(m_Panel.CreateRect, m_Panel, null, LocalisationKeys.GroupsCreateMinimumLevel.LocaliseWithReplacement("<LEVEL>", Config.CreateConfig.LevelRequired.ToString()));
				}
			}
		}

		/// <summary>
		/// An invalid query shows a popup and keeps the previous filter; a valid one becomes the
		/// manager's filter before the search starts.
		/// </summary>
		private void OnSearchSubmitted(GroupSearchFilter settings)
		{
			if (!ValidateSearchName(settings.Query))
			{
				GroupData.DisplayPopup(PopupDataFactory.eButtonType.OK, LocalisationKeys.FriendsSearchMinimumCharacters);
				return;
			}
			Services.GroupManager.SearchFilter = settings;
			m_Panel.SetFilterIndicator(Services.GroupManager.SearchFilter.FilterCount());
			SetState(eStates.Searching).Forget();
		}

		/// <summary>
		/// Stores the group, the refresh callback and the metric on the shared Data before pushing,
		/// because State_GroupDetails reads them from there; SelectedCell is kept for
		/// OnSearchCellChanged.
		/// </summary>
		private void OnViewPressed(GroupSearchCell cell)
		{
			Data.GroupData = cell.Data.Group;
			Data.OnRefreshUI = OnSearchCellChanged;
			Data.SearchMetric = GenerateSearchResultClickedMetric(cell);
			SelectedCell = cell;
			m_StateMachine.Push<State_GroupDetails>(Data);
		}

		/// <summary>
		/// A PRIVATE or CLOSED group rebuilds the whole current view; any other privacy only marks
		/// the selected cell dirty.
		/// </summary>
		private void OnSearchCellChanged()
		{
			switch (SelectedCell.Data.Group.Privacy)
			{
			case GroupData.PrivacyState.PRIVATE:
			case GroupData.PrivacyState.CLOSED:
				ForceStateRebuild();
				break;
			default:
				SelectedCell.SetDirty();
				break;
			}
		}
	}
}
