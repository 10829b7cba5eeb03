/*
 * Container state for a group the user already belongs to, with a tab panel whose Main, Chat and
 * Management tabs each push a child state carrying the shared group data onto a nested state
 * machine. On entry a deeplink can pick the first tab. Without one, an on-demand placement is
 * shown and Main opens. Tab badges show the chat unread count when chat is available and, for
 * admins only, the number of received join requests, and both are kept current through event
 * listeners that OnExit removes.
 */
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using System;

namespace GARRAREX.Groups
{
    public class State_GroupExisting : GameStateWithStateMachine
    {
        private const string IdKey = "State_GroupExisting";
        private const ButtonTab DefaultTab = ButtonTab.Main;


        private Panel_GroupTab Panel { get; set; }

        private State_Groups.GroupStateData Data { get; set; }


        public State_GroupExisting()
        {
            Id = IdKey;
        }


        /// <summary>
        /// A deeplink is written into the already attached group data, so the GroupStateData must
        /// be attached before any deeplink, or Data is null.
        /// </summary>
        public override void AttachData(object obj)
        {
            switch (obj)
            {
                case State_Groups.GroupStateData stateData:
                    Data = stateData;
                    break;

                case GroupDeeplink groupDeeplink:
                    Data.GroupDeeplink = groupDeeplink;
                    break;
            }
        }


        protected override void OnEnter()
        {
            base.OnEnter();

            // The panel and its tabs must exist before a deeplink or the default tab is opened,
            // since opening a tab toggles the panel's tab buttons.
            Panel = Services.UIManager.Push<Panel_GroupTab>();
            Panel.Initialise();

            Panel.OnTabPressed = OnTabPressed;
            Panel.OnClosePressed = Data.OnClose;

            GenerateTabs();

            if (!ProcessDeeplink())
            {
                Services.Main.OnDemandManager.ShowPlacement(Brivator.OnDemandManager.ePlacement.Groups_LaunchExisting);
                OnTabPressed(ButtonTab.Main);
            }

            if (Services.GroupManager.ChatAvailable)
            {
                Services.GroupManager.ChatClient.ListenerUnreadCount += ChatUnreadCountListener;
                // The listener is called once by hand so the badge starts at the current unread
                // count rather than waiting for the next event.
                ChatUnreadCountListener(Services.GroupManager.ChatClient.EventHolder.GetUnreadCount());
            }

            if (Data.GroupData.IsAdmin())
            {
                Data.GroupData.GroupUpdateAction += OnGroupUpdateAction;
                UpdateManagementCount();
            }

            Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnBackPressed);
            Services.ApplicationTabHandler.RegisterTabDelegate(Panel, Panel.HandleTabPress);
        }


        protected override void OnExit()
        {
            base.OnExit();

            if (Services.GroupManager.ChatAvailable)
            {
                Services.GroupManager.ChatClient.ListenerUnreadCount -= ChatUnreadCountListener;
            }

            // Unsubscribed even for non-admins, who never subscribed; removing a handler that was
            // never added has no effect on a delegate.
            Data.GroupData.GroupUpdateAction -= OnGroupUpdateAction;

            Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
            Services.ApplicationTabHandler.DeregisterTabDelegate(Panel, Panel.HandleTabPress);

            Services.UIManager.Pop<Panel_GroupTab>(true);
        }


        /// <summary>
        /// A reset only reapplies the deeplink. With no deeplink or a None location, the current
        /// tab stays as it is.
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
                Panel.Show(false);
            }
        }


        protected override void OnSuspend()
        {
            base.OnSuspend();

            if (Panel != null)
            {
                Panel.Hide(false);
            }
        }


        private void GenerateTabs()
        {
            Panel.ClearTabs();

            Panel.AddTab(Panel.GenerateTab(LocalisationKeys.GroupsMain, ButtonTab.Main));
            Panel.AddTab(Panel.GenerateTab(LocalisationKeys.GroupsChat, ButtonTab.Chat));
            // The third tab is labelled Management for admins and Members for others, but both
            // open the same Management child state.
            Panel.AddTab(Panel.GenerateTab(Data.GroupData.IsAdmin() ? LocalisationKeys.GroupsManagement : LocalisationKeys.GroupsMembers, ButtonTab.Management));
        }


        /// <summary>
        /// Returns false when there is no deeplink or when it maps to ButtonTab.None, so the caller
        /// can fall back to the default tab.
        /// </summary>
        private bool ProcessDeeplink()
        {
            if (Data.GroupDeeplink == null)
            {
                return false;
            }

            var screenLocation = Data.GroupDeeplink.ExistingTabLocation();
            if (screenLocation == ButtonTab.None)
            {
                return false;
            }

            OnTabPressed(screenLocation);
            return true;
        }


        private void OnBackPressed()
        {
            Data.OnClose.AttemptInvoke();
        }


        /// <summary>
        /// Takes the panel's general Enum and ignores any value that is not a ButtonTab. When chat
        /// is unavailable, a popup is shown and the tab selection does not change.
        /// </summary>
        private void OnTabPressed(Enum selection)
        {
            if (!(selection is ButtonTab))
            {
                return;
            }

            switch ((ButtonTab)selection)
            {
                case ButtonTab.Main:
                    Panel.ToggleSelectionButtons(selection);
                    m_StateMachine.Push<State_GroupMain>(Data);
                    break;

                case ButtonTab.Chat:
                    if (Services.GroupManager.ChatAvailable)
                    {
                        Panel.ToggleSelectionButtons(selection);
                        m_StateMachine.Push<State_GroupChat>(Data);
                    }
                    else
                    {
                        GroupData.DisplayPopup(PopupDataFactory.eButtonType.Confirm, LocalisationKeys.GroupsChatUnavailable.Localise());
                    }

                    break;

                case ButtonTab.Management:
                    Panel.ToggleSelectionButtons(selection);
                    m_StateMachine.Push<State_GroupManagement>(Data);
                    break;
            }
        }


        private void ChatUnreadCountListener(int count)
        {
            Panel.SetNotificationCount((int)ButtonTab.Chat, count);
        }


        private void OnGroupUpdateAction(GroupData.eUpdateAction action)
        {
            switch (action)
            {
                case GroupData.eUpdateAction.ReceivedJoinAdd:
                case GroupData.eUpdateAction.TransferJoinAccept:
                case GroupData.eUpdateAction.TransferJoinReject:
                    UpdateManagementCount();
                    break;
            }
        }


        /// <summary>
        /// The Management badge shows the size of the group's received join request list, for
        /// example 3 pending requests shows 3.
        /// </summary>
        private void UpdateManagementCount()
        {
            Panel.SetNotificationCount((int)ButtonTab.Management, Data.GroupData.ReceivedJoinRequestList.Count);
        }


        /// <summary>
        /// The integer values are used as tab indices for the notification badges, so Chat is index
        /// 1 and Management is index 2, and None (-1) means a deeplink names no tab.
        /// </summary>
        public enum ButtonTab
        {
            None = -1,
            Main = 0,
            Chat = 1,
            Management = 2
        }
    }
}
