/*
 * Shows a group's invite panel and hands the user on to either choosing friends to invite or a
 * friend-code screen, closing itself after either hand-off. The group data attached before entry
 * decides which of the panel's two buttons are interactive. A subscription to the group's update
 * event, added on enter and removed on exit, keeps those buttons current while the panel is open.
 * Inviting is blocked when the member limit is reached or no friends can be invited; the
 * friend-code path is blocked only by the member limit.
 */
using GARRAREX;
using GARRAREX.Utils.Extensions;
using static GARRAREX.Groups.State_Groups;

namespace GARRAREX.Groups
{
    public class State_GroupInviteUsers : GameState
    {
        private const string IdKey = "State_GroupInviteUsers";

        private Panel_GroupInviteUsers Panel { get; set; }
        private GroupStateData Data { get; set; }
        private bool IsAdmin { get; set; } 

        public State_GroupInviteUsers()
        {
            Id = IdKey;
        }


        /// <summary>
        /// Any payload other than a GroupStateData is ignored and leaves Data unchanged; OnEnter
        /// reads Data.GroupData, so a group payload has to be attached before the state is entered.
        /// </summary>
        public override void AttachData(object obj)
        {
            var data = obj as GroupStateData;
            if (data != null)
            {
                this.Data = data;
            }
        }

        protected override void OnEnter()
        {
            IsAdmin = Data.GroupData.IsAdmin();

            Panel = Services.UIManager.Push<Panel_GroupInviteUsers>();
            Panel.OnCloseAction = OnCloseAction;
            Panel.OnFriendCodeAction = OnFriendCodeAction;
            Panel.OnInviteUserAction = OnInviteUserAction;

            // Subscribed only after the panel is pushed, because the handler touches the panel's
            // buttons; OnExit removes it so a closed panel is no longer updated.
            Data.GroupData.GroupUpdateAction += GroupDataOnGroupUpdateAction;
            UpdateButtonInteractive();
            Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnCloseAction, true);
        }
        
        protected override void OnExit()
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
            Data.GroupData.GroupUpdateAction -= GroupDataOnGroupUpdateAction;
            Services.UIManager.Pop<Panel_GroupInviteUsers>();
        }

        private void GroupDataOnGroupUpdateAction(GroupData.eUpdateAction action)
        {
            UpdateButtonInteractive();
        }

        private void UpdateButtonInteractive()
        {
            // Example: with room for more members but CanInviteFriends false, invite is disabled
            // while the friend-code button stays enabled.
            bool disableInvite = Data.GroupData.MemberLimitReached || !Data.GroupData.CanInviteFriends;
            Panel.BtnInvite.SetInteractive(!disableInvite);

            Panel.BtnFriendCode.SetInteractive(!Data.GroupData.MemberLimitReached);
        }

        private void OnCloseAction()
        {
            m_OwningManager.PopExact<State_GroupInviteUsers>();
        }

        private void OnInviteUserAction()
        {
            // The conditions that disable the button are checked again here, and a tooltip on the
            // invite button explains why nothing else happens.
            if (Data.GroupData.MemberLimitReached)
            {
                Panel_TextTooltip.Spawn(Panel.BtnInvite.RectT, Panel, string.Empty, LocalisationKeys.GroupsMemberLimitTooltip);
                return;
            }

            if (!Data.GroupData.CanInviteFriends)
            {
                Panel_TextTooltip.Spawn(Panel.BtnInvite.RectT, Panel, string.Empty, LocalisationKeys.GroupsNoFriendsTooltip);
                return;
            }

            var attachData = new State_GroupUserSelect.UserSelectAttachData()
            {
                Data = Data,
                SelectionType = State_GroupUserSelect.eSelectionType.Invite
            };
            // The selection state is pushed first, then this state is removed by its exact type,
            // so the selection screen takes the invite panel's place.
            m_OwningManager.Push<State_GroupUserSelect>(attachData);
            OnCloseAction();
        }
        
        private void OnFriendCodeAction()
        {
            if (Data.GroupData.MemberLimitReached)
            {
                Panel_TextTooltip.Spawn(Panel.BtnFriendCode.RectT, Panel, string.Empty, LocalisationKeys.GroupsMemberLimitTooltip);
                return;
            }
            
            // Unlike invite, the friend-code state receives the group state data itself rather
            // than a wrapper.
            m_OwningManager.Push<State_GroupFriendCode>(Data);
            OnCloseAction();
        }

    }
}
