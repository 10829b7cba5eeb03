/*
 * Edits one group search filter in a pushed state. OnEnter takes the filter from StateData, or
 * creates a new one and clears it, and records its hash. Each panel handler changes SearchFilter,
 * updates the panel and calls SetApplyButton, which compares the current hash with the recorded
 * one. Search passes the filter to OnSearchAction and then pops the state; back pops it without
 * calling anything.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Brivator;

namespace GARRAREX.Groups
{
	public class State_GroupSearchFilter : State
	{
		/// <summary>
		/// Input from the pushing state: the filter to edit and the callback that receives it when
		/// the player searches.
		/// </summary>
		public class StateData
		{
			public GroupSearchFilter GroupSearchFilter;

			public Action<GroupSearchFilter> OnSearchAction;
		}

		private const string IdKey = "State_GroupSearchFilter";

		private Panel_GroupSearchFilter m_Panel;

		private StateData Data { get; set; }

		private GroupSearchFilter SearchFilter { get; set; }

		/// <summary>
		/// Hash of the filter on entry, used to tell whether any edit changed it.
		/// </summary>
		private string SearchHash { get; set; }

		public State_GroupSearchFilter()
		{
			base.Id = IdKey;
		}

		public override void AttachData(object obj)
		{
			if (obj is StateData data)
			{
				Data = data;
			}
		}

		/// <summary>
		/// Reads Data directly, so a StateData must be attached first. A passed-in filter is edited
		/// in place, and no copy is made here.
		/// </summary>
		protected override void OnEnter()
		{
			if (Data.GroupSearchFilter != null)
			{
				SearchFilter = Data.GroupSearchFilter;
			}
			else
			{
				SearchFilter = new GroupSearchFilter();
				SearchFilter.ClearFilters();
			}
			SearchHash = SearchFilter.GenerateSearchHash();
			m_Panel = Services.UIManager.Push<Panel_GroupSearchFilter>();
			m_Panel.Initialise(Services.GroupManager.Config);
			m_Panel.OnBackAction = OnBackPressed;
			m_Panel.OnSearchAction = OnSearchPressed;
			m_Panel.OnClearAction = OnClearPressed;
			m_Panel.OnNameAction = OnNameInputAction;
			m_Panel.OnLanguageAction = OnLanguagePressed;
			m_Panel.OnLocationAction = OnLocationPressed;
			m_Panel.OnInterestAction = OnInterestPressed;
			m_Panel.OnOpenInviteAction = OnOpenInvitePressed;
			m_Panel.OnAgeVerifiedAction = OnAgeVerifiedPressed;
			m_Panel.OnFriendsOnlyAction = OnFriendsOnlyPressed;
			m_Panel.SetFilterSettings(SearchFilter);
			SetApplyButton();
			Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed, enableBack: true);
		}

		protected override void OnExit()
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			Services.UIManager.Pop<Panel_GroupSearchFilter>();
		}

		/// <summary>
		/// Passes the number of active filters and whether the current hash differs from the one
		/// recorded on entry.
		/// </summary>
		private void SetApplyButton()
		{
			m_Panel.SetApplyIndicator(SearchFilter.FilterCount(), SearchFilter.GenerateSearchHash() != SearchHash);
		}

		private void OnBackPressed()
		{
			m_OwningManager.PopExact<State_GroupSearchFilter>();
		}

		/// <summary>
		/// The callback runs before the pop, so the caller's handler runs while this state is still
		/// on the stack.
		/// </summary>
		private void OnSearchPressed()
		{
			Data.OnSearchAction.AttemptInvoke(SearchFilter);
			OnBackPressed();
		}

		/// <summary>
		/// After clearing, the panel is redrawn from the filter so every control matches the reset
		/// values.
		/// </summary>
		private void OnClearPressed()
		{
			SearchFilter.ClearFilters();
			m_Panel.SetFilterSettings(SearchFilter);
			SetApplyButton();
		}

		private void OnNameInputAction(string value)
		{
			SearchFilter.Query = value;
			SetApplyButton();
		}

		private void OnLanguagePressed()
		{
			// Builds the choices from the current language and the panel's flag data; the pick
			// arrives in OnGroupLanguageSelected.
			List<BaseData> selectionData = GroupData.GenerateLanguageData(SearchFilter.Language, m_Panel.FlagData);
			Panel_GroupSelection panel_GroupSelection = Services.UIManager.Push<Panel_GroupSelection>();
			panel_GroupSelection.SetTitle(LocalisationKeys.GroupsFilterByLanguage);
			panel_GroupSelection.Initialise(selectionData, OnGroupLanguageSelected);
		}

		private void OnGroupLanguageSelected(SelectionData selected)
		{
			// A result that is not a Language leaves the filter unchanged, but the apply indicator
			// is still recomputed.
			if (selected.Result is Localisation.Language result)
			{
				SearchFilter.Language = result;
				m_Panel.SetLanguage(result);
			}
			SetApplyButton();
		}

		private void OnLocationPressed()
		{
			List<BaseData> selectionData = GroupData.GenerateLocationData(SearchFilter.Location, m_Panel.FlagData);
			Panel_GroupSelection panel_GroupSelection = Services.UIManager.Push<Panel_GroupSelection>();
			panel_GroupSelection.SetTitle(LocalisationKeys.GroupsFilterByLocation);
			panel_GroupSelection.Initialise(selectionData, OnGroupLocationSelected);
		}

		private void OnGroupLocationSelected(SelectionData selected)
		{
			if (selected.Result is eFlagNames result)
			{
				SearchFilter.Location = result;
				m_Panel.SetLocation(result);
			}
			SetApplyButton();
		}

		private void OnInterestPressed()
		{
			List<BaseData> selectionData = GroupData.GenerateInterestData(SearchFilter.Interest);
			Panel_GroupSelection panel_GroupSelection = Services.UIManager.Push<Panel_GroupSelection>();
			panel_GroupSelection.SetTitle(LocalisationKeys.GroupsFilterByInterest);
			panel_GroupSelection.Initialise(selectionData, OnGroupInterestSelected);
		}

		private void OnGroupInterestSelected(SelectionData selected)
		{
			if (selected.Result is eInterests result)
			{
				SearchFilter.Interest = result;
				m_Panel.SetInterest(result);
			}
			SetApplyButton();
		}

		private void OnOpenInvitePressed()
		{
			// Toggles between OPEN and INVITE_ONLY; any value other than OPEN becomes OPEN.
			SearchFilter.Privacy = ((SearchFilter.Privacy == GroupData.PrivacyState.OPEN) ? GroupData.PrivacyState.INVITE_ONLY : GroupData.PrivacyState.OPEN);
			m_Panel.SetOpenInvite(SearchFilter.Privacy);
			SetApplyButton();
		}

		private void OnAgeVerifiedPressed()
		{
			// Toggles between NONE and VERIFIED; any value other than NONE becomes NONE.
			SearchFilter.AgeVerified = ((SearchFilter.AgeVerified == GroupData.AgeVerifiedState.NONE) ? GroupData.AgeVerifiedState.VERIFIED : GroupData.AgeVerifiedState.NONE);
			m_Panel.SetAgeVerified(SearchFilter.AgeVerified);
			SetApplyButton();
		}

		private void OnFriendsOnlyPressed()
		{
			SearchFilter.FriendsOnly = !SearchFilter.FriendsOnly;
			m_Panel.SetFriendsOnly(SearchFilter.FriendsOnly);
			SetApplyButton();
		}
	}
}
