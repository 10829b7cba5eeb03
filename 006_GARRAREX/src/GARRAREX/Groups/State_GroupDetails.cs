/*
 * Shows one group's details and handles joining, join requests, accepting or rejecting an invite,
 * opening the owner's profile and reporting. On entry it stores the group type and refreshes the
 * group data asynchronously. The panel is pushed only after that refresh, and not at all when the
 * group has turned private or locked, so Panel can stay null and every lifecycle method checks for
 * it. While the panel is shown, the state listens to group-manager and group-data events to keep
 * the buttons up to date. OnExit sends any pending search metric, removes those listeners, asks
 * the manager to drop the group and pops the panel.
 */
using Cysharp.Threading.Tasks;
using GARRAREX.UI.Panels;
using GARRAREX.UserReporting;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.Groups
{
    public class State_GroupDetails : StateWithStateMachine
    {
        private const string IdKey = "State_GroupDetails";


        private Panel_GroupDetails Panel { get; set; }

        private State_Groups.GroupStateData Data { get; set; }

        private Panel_GroupPopup PopupPanel { get; set; }

        /// <summary>
        /// Snapshot of the group type, compared with the live value on manager updates to notice
        /// that membership changed.
        /// </summary>
        private int GroupType { get; set; }

        /// <summary>
        /// Set once the user confirms a join or accept, and read by the search metric on exit.
        /// </summary>
        private bool JoinInitiated { get; set; }


        public override bool IsUnique => false;


        public State_GroupDetails()
        {
            Id = IdKey;
        }


        public override void AttachData(object obj)
        {
            if (obj is State_Groups.GroupStateData stateData)
            {
                Data = stateData;
            }
        }


        protected override void OnEnter()
        {
            base.OnEnter();

            GroupType = Data.GroupData.GroupType;

            SetupPanel().Forget();
        }


        /// <summary>
        /// When SetupPanel never pushed a panel, no listeners were added, so there is nothing to
        /// undo and no metric is sent.
        /// </summary>
        protected override void OnExit()
        {
            base.OnExit();

            if (Panel != null)
            {
                MetricSearchResultClicked();

                Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);

                Services.GroupManager.GroupUpdateAction -= OnGroupUpdateAction;
                Data.GroupData.GroupUpdateAction -= OnGroupDataUpdateAction;

                // When the manager reports that it removed the group, the owner's list UI is
                // refreshed.
                if (Services.GroupManager.RemoveGroup(Data.GroupData, Data.GroupData.Privacy))
                {
                    Data.OnRefreshUI.AttemptInvoke();
                }

                Services.UIManager.Pop<Panel_GroupDetails>(true);
            }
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


        /// <summary>
        /// Assumes SetupPanel has already created Panel, and rebinds all callbacks before
        /// initialising the panel again from the current group data.
        /// </summary>
        protected override void OnReset()
        {
            InitialisePanel();
        }


        /// <summary>
        /// When the refresh fails and the group is now PRIVATE or LOCKED, a popup is shown and no
        /// panel is pushed. Confirming that popup calls OnBackPressed, which pops the state at once
        /// because Panel is null. Any other failure passes DebugClient as the flag, so the generic
        /// error popup appears only on debug clients, and the panel is still built from the
        /// existing data.
        /// </summary>
        private async UniTask SetupPanel()
        {
            var success = await Data.GroupData.RefreshGroupData();
            if (success)
            {
                Data.OnRefreshUI.AttemptInvoke();
            }
            else if (HandlePrivacyChange(Services.User.DebugClient))
            {
                return;
            }

            Panel = Services.UIManager.Push<Panel_GroupDetails>();
            Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnBackPressed);

            Services.GroupManager.GroupUpdateAction += OnGroupUpdateAction;
            Data.GroupData.GroupUpdateAction += OnGroupDataUpdateAction;

            InitialisePanel();
        }


        private void InitialisePanel()
        {
            Panel.OnBackAction = OnBackPressed;
            Panel.OnProfileAction = OnProfileAction;
            Panel.OnReportAction = OnReportAction;
            Panel.OnAcceptAction = OnAcceptAction;
            Panel.OnRejectAction = OnRejectAction;
            Panel.OnJoinAction = OnJoinPressed;
            Panel.OnRequestAction = OnRequestPressed;

            Panel.Initialise(Data.GroupData);
        }


        /// <summary>
        /// Updates the panel's buttons and also tells the owning list to redraw.
        /// </summary>
        private void Refresh()
        {
            Panel.RefreshButtons();

            Data.OnRefreshUI.AttemptInvoke();
        }


        /// <summary>
        /// Returns true when the group is PRIVATE or LOCKED, after showing a popup that leads back
        /// out, and callers then stop. OPEN, REQUESTINVITE and any other value return false, with
        /// an optional generic error built from the manager's last error message.
        /// </summary>
        private bool HandlePrivacyChange(bool displayDefaultPopup)
        {
            switch (Data.GroupData.Privacy)
            {
                case GroupData.PrivacyState.PRIVATE:
                    PrivateGroupPopup();
                    return true;

                case GroupData.PrivacyState.LOCKED:
                    LockedGroupPopup();
                    return true;

                case GroupData.PrivacyState.OPEN:
                case GroupData.PrivacyState.REQUESTINVITE:
                default:
                    if (displayDefaultPopup)
                    {
                        GroupData.DisplayErrorPopup(LocalisationKeys.GenericError, Services.GroupManager.LastErrorMessage);
                    }
                    return false;
            }
        }


        #region Group Manager Actions

        /// <summary>
        /// Updates the user caused are skipped here, because their own callers refresh. For
        /// received adds or removes, a change in group type refreshes the buttons, updates the
        /// snapshot and closes any open join or reject popup.
        /// </summary>
        private void OnGroupUpdateAction(GroupManager.eUpdateAction action, bool userInitiated)
        {
            if (userInitiated)
            {
                return;
            }

            switch (action)
            {
                case GroupManager.eUpdateAction.ReceivedAdd:
                case GroupManager.eUpdateAction.ReceivedRemove:
                    if (Data.GroupData.GroupType != GroupType)
                    {
                        GroupType = Data.GroupData.GroupType;
                        Panel.RefreshButtons();
                        if (PopupPanel != null)
                        {
                            PopupPanel.OnDismiss();
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// Only MetaData changes cause a refresh.
        /// </summary>
        private void OnGroupDataUpdateAction(GroupData.eUpdateAction action)
        {
            if (GroupData.eUpdateAction.MetaData == action)
            {
                Refresh();
            }
        }

        #endregion

        #region Button Actions

        /// <summary>
        /// Without a panel the state pops at once. Otherwise the pop waits until the panel's hide
        /// animation finishes.
        /// </summary>
        private void OnBackPressed()
        {
            if (Panel == null)
            {
                m_OwningManager.PopExact<State_GroupDetails>();
            }
            else
            {
                Panel.OnAnimateHide(() => m_OwningManager.PopExact<State_GroupDetails>());
            }
        }


        private void OnJoinPressed()
        {
            // At the member limit only a tooltip is shown and no popup opens.
            if (Data.GroupData.MemberLimitReached)
            {
                Panel_TextTooltip.Spawn(Panel.JoinButtonRectTransform, Panel, null, LocalisationKeys.GroupsMemberLimitTooltip);
                return;
            }

            var buttonData = new Panel_GroupPopup.ButtonData(LocalisationKeys.JoinButton.Localise())
            {
                Action = OnJoinInitiated
            };

            PopupPanel = Panel_GroupPopup.ShowPopup(
                LocalisationKeys.GroupsJoinGroupTitle,
                LocalisationKeys.GroupsJoinGroupBody,
                buttonData,
                Panel_GroupPopup.ButtonData.Cancel);

            // Clearing PopupPanel when the popup is destroyed stops OnGroupUpdateAction from
            // dismissing a popup that is already gone.
            PopupPanel.destroyedEvent += DeregisterPopupPanel;
        }


        private void OnRequestPressed()
        {
            RequestToJoin(Data.GroupData).Forget();
        }


        /// <summary>
        /// Acts as a toggle: an existing request is cancelled. Otherwise the group member limit,
        /// the user's join limit, the group's request limit and the age check run in that order,
        /// and the first one that fails stops the request before any network call.
        /// </summary>
        private async UniTask RequestToJoin(GroupData groupData)
        {
            bool success;
            if (Services.GroupManager.HasJoinRequest(groupData))
            {
                success = await Services.GroupManager.CancelRequest(groupData);
            }
            else
            {
                if (Data.GroupData.MemberLimitReached)
                {
                    Panel_TextTooltip.Spawn(Panel.RequestButtonRectTransform, Panel, null, LocalisationKeys.GroupsMemberLimitTooltip);
                    return;
                }

                if (Services.GroupManager.JoinLimitReached)
                {
                    Panel_TextTooltip.Spawn(Panel.JoinButtonRectTransform, Panel, null, LocalisationKeys.GroupsJoinRequestUserLimitTooltip);
                    return;
                }

                if (Data.GroupData.JoinRequestLimitReached)
                {
                    Panel_TextTooltip.Spawn(Panel.JoinButtonRectTransform, Panel, null, LocalisationKeys.GroupsJoinRequestGroupLimitTooltip);
                    return;
                }

                // When the age check fails, any group popup that is now active is tracked so a
                // later group-type change can dismiss it.
                if (!State_Groups.IsAgeVerifiedActionAllowed(groupData, "request"))
                {
                    RegisterPopupPanel();
                    return;
                }

                success = await Services.GroupManager.SendRequest(groupData);
            }

            // A failure that is not a privacy change shows the generic error and still refreshes
            // the panel, for example when the group stayed OPEN. For PRIVATE or LOCKED the privacy
            // popup takes over instead.
            if (success)
            {
                Refresh();
            }
            else if (!HandlePrivacyChange(true))
            {
                Refresh();
            }
        }


        private void OnRejectAction()
        {
            var buttonData = new Panel_GroupPopup.ButtonData(LocalisationKeys.Confirm.Localise())
            {
                ColorBackground = Panel_GroupPopup.ButtonData.ColorWarning,
                ColorText = Color.white,
                Action = () => HandleInviteReject(Data.GroupData).Forget()
            };

            PopupPanel = Panel_GroupPopup.ShowPopup(
                LocalisationKeys.GroupsRejectInviteTitle,
                LocalisationKeys.GroupsRejectInviteBody,
                buttonData,
                Panel_GroupPopup.ButtonData.Cancel);

            PopupPanel.destroyedEvent += DeregisterPopupPanel;
        }


        /// <summary>
        /// On failure the error popup is shown and the owner's OnClose closes the whole group view,
        /// not just this state.
        /// </summary>
        private async UniTask HandleInviteReject(GroupData pendingGroup)
        {
            var success = await Services.GroupManager.RejectPending(pendingGroup);
            if (success)
            {
                Refresh();
            }
            else
            {
                GroupData.DisplayErrorPopup(LocalisationKeys.GenericError, Services.GroupManager.LastErrorMessage);
                Data.OnClose.AttemptInvoke();
            }
        }


        /// <summary>
        /// Accepting an invite uses the same join confirmation popup and join path as
        /// OnJoinPressed.
        /// </summary>
        private void OnAcceptAction()
        {
            var buttonData = new Panel_GroupPopup.ButtonData(LocalisationKeys.JoinButton.Localise())
            {
                Action = OnJoinInitiated
            };

            PopupPanel = Panel_GroupPopup.ShowPopup(
                LocalisationKeys.GroupsJoinGroupTitle,
                LocalisationKeys.GroupsJoinGroupBody,
                buttonData,
                Panel_GroupPopup.ButtonData.Cancel);

            PopupPanel.destroyedEvent += DeregisterPopupPanel;
        }


        private void OnProfileAction()
        {
            var owner = Data.GroupData.GetOwner();
            // The owner's profile is pushed onto this state's own nested state machine, on top of
            // the details.
            m_StateMachine.Push<State_FriendsDetails>(new FriendsDetailData(GroupData.GetPerson(owner.UserId)));
        }


        private void OnReportAction()
        {
            Data.GroupData.ShowGroupReport(DataReport.eReportLocation.group_details);
        }

        #endregion

        #region Popups

        private void OnJoinInitiated()
        {
            JoinInitiated = true;
            JoinGroupAsync().Forget();
        }


        private async UniTaskVoid JoinGroupAsync()
        {
            // Missing group data or a failed age check leaves success false, which skips both the
            // join call and the refresh.
            var success = Data.GroupData != null && State_Groups.IsAgeVerifiedActionAllowed(Data.GroupData, "join");

            if (success)
            {
                success = !await Services.GroupManager.JoinGroup(Data.GroupData);
            }
            if (success && !HandlePrivacyChange(true))
            {
                Refresh();
            }
        }


        /// <summary>
        /// Adopts a group popup that was opened elsewhere, such as by the age check, so it can be
        /// tracked and dismissed.
        /// </summary>
        private void RegisterPopupPanel()
        {
            if (Services.UIManager.IsActive<Panel_GroupPopup>())
            {
                PopupPanel = Services.UIManager.GetActive<Panel_GroupPopup>();
                PopupPanel.destroyedEvent += DeregisterPopupPanel;
            }
        }

        private void DeregisterPopupPanel(Panel panel)
        {
            PopupPanel = null;
        }


        /// <summary>
        /// Confirming the popup leaves the details through OnBackPressed. The owning list is
        /// refreshed right away, without waiting for the confirm.
        /// </summary>
        private void LockedGroupPopup()
        {
            GroupData.DisplayPopup(
                PopupDataFactory.eButtonType.Confirm,
                GroupData.GenerateMessageWithError(LocalisationKeys.GroupsLockedMessage, Services.GroupManager.LastErrorMessage),
                OnBackPressed);

            Data.OnRefreshUI.AttemptInvoke();
        }


        private void PrivateGroupPopup()
        {
            GroupData.DisplayPopup(
                PopupDataFactory.eButtonType.Confirm,
                GroupData.GenerateMessageWithError(LocalisationKeys.GroupsPrivateMessage, Services.GroupManager.LastErrorMessage),
                OnBackPressed);

            Data.OnRefreshUI.AttemptInvoke();
        }


        #endregion

        #region Metrics

        /// <summary>
        /// Does nothing when no metric is pending. The metric is cleared after sending, so it goes
        /// out at most once.
        /// </summary>
        private void MetricSearchResultClicked()
        {
            if (Data.SearchMetric == null)
            {
                return;
            }

            // && binds before ||, so the flag is set either when a confirmed join left the manager
            // reporting a group, or when the group is a join request.
            if (JoinInitiated && Services.GroupManager.HasGroup || Data.GroupData.IsJoinRequest)
            {
                Data.SearchMetric.SetJoinInitiated(true);
            }

            Data.SearchMetric.Send();
            Data.SearchMetric = null;
        }

        #endregion
    }
}
