/*
 * Runs the top-level groups screen. On enter it pushes State_GroupExisting if the user has a
 * group, or State_GroupNew if not, onto its own machine. The child gets a GroupStateData holding
 * the deeplink, a close callback and a group-action callback. GroupManager events for create, join
 * and leave rebuild that child stack, and a lock event pops this state and shows a popup. OnEnter
 * also sends a navigation metric, hides the top bar, and registers music and maintenance handlers,
 * and OnExit reverses each one. Public static helpers gate age-restricted actions and show the
 * locked-group popup.
 */
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using DeepLinking.Routing;
using GARRAREX.Metrics;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using System;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.Groups
{
	public class State_Groups : GameStateWithStateMachine
	{
		private const string IdKey = nameof(State_Groups);

		private GroupDeeplink DeeplinkData { get; set; }

		public State_Groups()
		{
			Id = IdKey;
		}

		/// <summary>
		/// Only a GroupDeeplink is kept, and other data is ignored. It is read when child states
		/// are pushed and when the state is reset.
		/// </summary>
		public override void AttachData(object data)
		{
			if (data is GroupDeeplink metric)
			{
				DeeplinkData = metric;
			}
		}

		protected override void OnEnter()
		{
			base.OnEnter();

			// No termination is needed here because the child machine is empty on enter.
			PushGroupState(false);

			new ClientNavigation(ClientNavigation.eSource.groups, true).Send();

			Services.GroupManager.GroupUpdateAction += OnGroupUpdateAction;
			// Hides the top bar under this state's id. OnExit shows it again with the same id.
			Services.UIManager.TopBarManager.ToggleVisiblity(IdKey, false);

			Services.UIManager.TopBarManager.AddToQueue(TopBarManager.Type.Friends);
			
			MusicManager.RegisterSceneMenuMusicObject(this);

			MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenance;
		}

		protected override void OnExit()
		{
			base.OnExit();

			new ClientNavigation(ClientNavigation.eSource.groups, false).Send();
			
			Services.GroupManager.GroupUpdateAction -= OnGroupUpdateAction;
			Services.UIManager.TopBarManager.ToggleVisiblity(IdKey, true);

			Services.UIManager.TopBarManager.RemoveFromQueue(TopBarManager.Type.Friends);

			MusicManager.DeregisterSceneMenuMusicObject(this);

			MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenance;
		}

		/// <summary>
		/// Forwards the stored deeplink to the current child and resets it, so that child can route
		/// to the linked tab or group.
		/// </summary>
		protected override void OnReset()
		{
			if (DeeplinkData != null)
			{
				var currentState = m_StateMachine.GetCurrentState();
				if (currentState != null)
				{
					currentState.AttachData(DeeplinkData);
					currentState.Reset();
				}
			}
		}

		/// <summary>
		/// Any maintenance status change pops this state, whatever the flag's value.
		/// </summary>
		private void OnMaintenance(bool state)
		{
			m_OwningManager.PopExact<State_Groups>();
		}
		
		/// <summary>
		/// With only one child left, closing leaves the whole groups screen. For example, with
		/// State_GroupNew and State_GroupPending stacked, only State_GroupPending is popped.
		/// </summary>
		private void OnBack()
		{
			if (m_StateMachine.StateCount == 1)
			{
				m_OwningManager.Pop();
			}
			else
			{
				m_StateMachine.Pop();
			}
		}

		/// <summary>
		/// With terminateStates true, all child states are cleared before pushing, so the new root
		/// child starts alone. The same DeeplinkData is handed over on every rebuild.
		/// </summary>
		private void PushGroupState(bool terminateStates)
		{
			if (terminateStates)
			{
				m_StateMachine.Terminate();
			}
			
			if (Services.GroupManager.HasGroup)
			{
				var data = new GroupStateData()
				{
					GroupDeeplink = DeeplinkData,
					GroupData = Services.GroupManager.CurrentGroup,
					OnGroupAction = OnGroupAction,
					OnClose = OnBack,
				};

				m_StateMachine.Push<State_GroupExisting>(data);
			}
			else
			{
				var data = new GroupStateData()
				{
					GroupDeeplink = DeeplinkData,
					GroupData = null,
					OnGroupAction = OnGroupAction,
					OnClose = OnBack,
				};

				m_StateMachine.Push<State_GroupNew>(data);
			}
		}

		/// <summary>
		/// LeaveGroup is only started when data is a GroupData. Any other action value throws.
		/// </summary>
		private void OnGroupAction(GroupStateData.eAction action, object data)
		{
			switch (action)
			{
				case GroupStateData.eAction.OpenGroup:
					PushGroupState(true);
					break;
				case GroupStateData.eAction.LeaveGroup:
					if (data is GroupData groupData)
					{
						LeaveGroup(groupData).Forget();
					}
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(action), action, null);
			}	
		}
		
		/// <summary>
		/// Create, join and leave all rebuild the child stack because the user's group status has
		/// changed. On Locked, this state is popped before the popup is shown.
		/// </summary>
		private void OnGroupUpdateAction(GroupManager.eUpdateAction action, bool userInitiated)
		{
			switch (action)
			{
				case GroupManager.eUpdateAction.Create:
				case GroupManager.eUpdateAction.Join:
				case GroupManager.eUpdateAction.Leave:
					PushGroupState(true);
					break;
				case GroupManager.eUpdateAction.Locked:
					m_OwningManager.PopExact<State_Groups>();
					DisplayGroupLockedPopup();
					break;
			}
		}

        /// <summary>
        /// Returns true at once for unrestricted groups or verified users. Otherwise only "join"
        /// and "request" show a No/Yes popup whose Yes starts age verification. Any other action
        /// logs an error and shows nothing. Every path past the first check returns false.
        /// </summary>
        public static bool IsAgeVerifiedActionAllowed(GroupData groupData, string action)
        {
            if (groupData.AgeVerified == GroupData.AgeVerifiedState.UNRESTRICTED || Services.User.IsAgeVerified)
            {
                return true;
            }

            void OnYesAction()
            {
                AgeVerificationHandler.DeeplinkStartAgeVerification();
            }
            
            LocalisationKey? localisation;
            
            switch (action)
            {
                case "join":
                    localisation = LocalisationKeys.GroupsAgeVerificationJoin;
                    break;
                case "request":
                    localisation = LocalisationKeys.GroupsAgeVerificationRequest;
                    break;
                default:
                    LogService.LogError(ZString.Format("Error: missing action {0} response", action));
                    return false;
            }
            
			GroupData.DisplayPopup(PopupDataFactory.eButtonType.NoYes, localisation.Value.Localise(), OnYesAction);
            
            return false;
        }
        
		/// <summary>
		/// The leave call runs without being awaited by its caller. A false result shows a generic
		/// error popup with GroupManager's last error message.
		/// </summary>
		private static async UniTask LeaveGroup(GroupData data)
		{
			var result = await Services.GroupManager.LeaveGroup(data);
			if (!result)
			{
				GroupData.DisplayErrorPopup(LocalisationKeys.GenericError, Services.GroupManager.LastErrorMessage);
			}
		}
		
		/// <summary>
		/// When the config flag is set, the left button opens Helpshift chat and the right one
		/// cancels. Otherwise there is a single confirm button and the right button is disabled.
		/// </summary>
		public static void DisplayGroupLockedPopup() 
		{
			Panel_GroupPopup.ButtonData leftButton, rightButton;
			if (Services.GroupManager.Config.ShowHelpshiftForLockedGroup)
			{
				leftButton = new Panel_GroupPopup.ButtonData(LocalisationKeys.HelpSupport)
				{
					ColorBackground = ColorExtension.FromHexString("FF5A00"),
					ColorText = Color.white,
					Action = OpenHelpshift
				};
				rightButton = Panel_GroupPopup.ButtonData.Cancel;
			}
			else
			{
				leftButton = Panel_GroupPopup.ButtonData.Confirm;
				rightButton = Panel_GroupPopup.ButtonData.Disabled;
			}
			
		    Panel_GroupPopup.ShowPopup(LocalisationKeys.GroupsLockedTitle, LocalisationKeys.GroupsLockedMessage, leftButton, rightButton);
		}

		private static void OpenHelpshift()
		{
			Services.HelpshiftHandler.ShowHelp(HelpshiftHandler.EntryPoints.Chat);
		}
		
		/// <summary>
		/// One mutable object is shared down the child stack. Child states write GroupData,
		/// OnRefreshUI, SearchMetric and GroupDeeplink into it, so a change made by one is seen by
		/// the others.
		/// </summary>
		public class GroupStateData
		{
			public enum eAction
			{
				OpenGroup,
				LeaveGroup,
			}

			public Action OnClose;
			public Action OnRefreshUI;
			public Action<eAction, object> OnGroupAction;
            
			public GroupData GroupData;
			public GroupDeeplink GroupDeeplink;
			public GroupSearchResultClicked SearchMetric;
		}
	}
}
