/*
 * Runs the groups screen for a user who has no group yet. It pushes a tabbed panel with Search and
 * Pending tabs, and each tab press pushes State_GroupSearch or State_GroupPending onto this
 * state's own machine with the same GroupStateData. On enter, a deeplink in that data chooses the
 * first tab; without one, an on-demand placement is shown and Search opens. A group-update
 * subscription keeps the Pending tab's badge current. OnExit undoes each registration from OnEnter
 * and pops the panel.
 */
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using JetBrains.Annotations;
using GARRAREX.ConfigurationClasses;
using DeepLinking.Routing;
using GARRAREX.Metrics;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Panel_OnDemand = GARRAREX.UI.Panels.Panel_OnDemand;

namespace GARRAREX.Groups
{
	public class State_GroupNew : GameStateWithStateMachine
	{
		private const string IdKey = nameof(State_GroupNew);
		private const ButtonTab DefaultTab = ButtonTab.Search;

		private Panel_GroupTab Panel { get; set; }
		private State_Groups.GroupStateData Data { get; set; }
        
		public State_GroupNew()
		{
			Id = IdKey;
		}

		/// <summary>
		/// A GroupStateData replaces Data. A GroupDeeplink is written into the existing Data, so a
		/// GroupStateData must already be attached, as State_Groups does before forwarding a
		/// deeplink through OnReset.
		/// </summary>
		public override void AttachData(object obj)
		{
			if (obj is State_Groups.GroupStateData data)
			{
				Data = data;
			}
			else if (obj is GroupDeeplink linkData)
			{
				Data.GroupDeeplink = linkData;
			}
		}

		protected override void OnEnter()
		{
			base.OnEnter();
            
			Panel = Services.UIManager.Push<Panel_GroupTab>();
			Panel.Initialise();
			Panel.OnTabPressed = OnTabPressed;
			Panel.OnClosePressed = Data.OnClose;
			GenerateTabs();

			// ProcessDeeplink returns true only when it has already opened a tab, so the placement
			// and default Search tab are skipped in that case.
			if (!ProcessDeeplink())
			{
				Services.Main.OnDemandManager.ShowPlacement(Brivator.OnDemandManager.ePlacement.Groups_LaunchNew);
				OnTabPressed(ButtonTab.Search);               
			}

			Services.GroupManager.GroupUpdateAction += OnGroupUpdateAction;
			// Called once by hand with Pending so the badge shows the current PendingCount before
			// any update event arrives.
			OnGroupUpdateAction(GroupManager.eUpdateAction.Pending, false);
            
			Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnBackPressed);
			Services.ApplicationTabHandler.RegisterTabDelegate(Panel, Panel.HandleTabPress);
		}

		protected override void OnExit()
		{
			base.OnExit();
            
			Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
			Services.ApplicationTabHandler.DeregisterTabDelegate(Panel, Panel.HandleTabPress);
			Services.GroupManager.GroupUpdateAction -= OnGroupUpdateAction;
			Services.UIManager.Pop<Panel_GroupTab>();
		}

		/// <summary>
		/// Re-routes to a tab when State_Groups forwards a new deeplink and resets this state.
		/// </summary>
		protected override void OnReset()
		{
			ProcessDeeplink();
		}

		protected override void OnResume()
		{
			base.OnResume();

			if (Panel != null)
			{
				Panel.Show();
			}
		}

		protected override void OnSuspend()
		{
			base.OnSuspend();

			if (Panel != null)
			{
				Panel.Hide();
			}
		}

		private void GenerateTabs()
		{
			Panel.ClearTabs();

			Panel.AddTab(Panel.GenerateTab(LocalisationKeys.Search.Localise(), ButtonTab.Search));
			Panel.AddTab(Panel.GenerateTab(LocalisationKeys.Pending.Localise(), ButtonTab.Pending));
		}
        
		/// <summary>
		/// Create and Search both open the Search tab, and an unknown location returns false. The
		/// deeplink is left in Data, so the child state pushed here can still read it.
		/// </summary>
		private bool ProcessDeeplink()
		{
			if (Data.GroupDeeplink == null)
			{
				return false;
			}

			switch (Data.GroupDeeplink.Location)
			{
				case GroupDeeplink.eLocation.Pending:
					OnTabPressed(ButtonTab.Pending);
					return true;
				case GroupDeeplink.eLocation.Create:
					OnTabPressed(ButtonTab.Search);
					return true;
				case GroupDeeplink.eLocation.Search:
					OnTabPressed(ButtonTab.Search);
					return true;
			}

			return false;
		}

		private void OnBackPressed()
		{
			Data.OnClose.AttemptInvoke();
		}
        
		/// <summary>
		/// Enums other than ButtonTab are ignored. None has no case, so it highlights nothing
		/// useful and pushes no state.
		/// </summary>
		private void OnTabPressed(System.Enum selection)
		{
			if (selection is ButtonTab choice)
			{
				Panel.ToggleSelectionButtons(selection);

                switch (choice)
                {
                    case ButtonTab.Search:
                        m_StateMachine.Push<State_GroupSearch>(Data);
                        break;
                    case ButtonTab.Pending:
                        m_StateMachine.Push<State_GroupPending>(Data);
                        break;
                }   
			}
		}

		private void OnGroupUpdateAction(GroupManager.eUpdateAction action, bool userInitiated)
		{
			if (action == GroupManager.eUpdateAction.Pending)
			{
				// Badge index 1 is the Pending tab, the second tab added in GenerateTabs.
				Panel.SetNotificationCount(1, Services.GroupManager.PendingCount);
			}
		}
        
		private enum ButtonTab
		{
			/// <summary>
			/// None is -1 so Search and Pending take 0 and 1, matching the order the tabs are
			/// added.
			/// </summary>
			None = -1,
			Search,
			Pending
		}
	}
}
