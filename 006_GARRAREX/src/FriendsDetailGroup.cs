/*
 * Builds the action buttons shown for one person in the context of a group, putting group actions
 * ahead of the usual friendship buttons. GenerateButtonData first refreshes the person's group
 * standing from GroupData. It then adds kick, cancel-invite or join-request buttons before falling
 * through to the friendship buttons. Pressed buttons are forwarded to public Action fields that
 * whoever owns this object assigns. While attached, group updates set IsDirty when the person's
 * standing no longer matches what the buttons were built from.
 */
using System;
using System.Collections.Generic;
using Brivator;
using GARRAREX;
using GARRAREX.Groups;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;
using Data = GARRAREX.UI.FriendCellButton.Data;

public class FriendsDetailGroup : FriendsDetailData
{
    private GroupData     GroupData;
    private GroupType     Type;
    private GroupMember.GroupRole UserRole;
    private GroupMember.GroupRole PersonRole;

    public Action<Friend, Data> OnAcceptJoinRequest;
    public Action<Friend>       OnDeclineJoinRequest;
    public Action<Friend>       OnCancelInviteRequest;
    public Action<Friend>       OnRemoveFromGroupAction;
    public Action<Friend>       OnAdminRightsAction;

    private bool LimitReached = false;

    public FriendsDetailGroup(Friend friend, GroupData groupData, Action onAction = null) : base(friend, onAction)
    {
        this.GroupData = groupData;

        // Prevent resizing
        this.AllowResizePanel        = false;
        // Favourite selection is turned off as well for group details.
        this.AllowFavouriteSelection = false;
    }

    private void InitialiseData()
    {
        // Runs at the start of each GenerateButtonData so the buttons reflect current group state.
        // For a non-member the viewer is treated as OWNER. A sent invite is checked before a join
        // request, so a person with both is shown as InviteRequest.
        if (GroupData.IsMember(Friend.UserID))
        {
            Type       = GroupType.Member;
            UserRole   = GroupData.GetUser().GroupRoll;
            PersonRole = GroupData.GetMember(Friend.UserID).GroupRoll;
        }
        else
        {
            Type = GroupType.NotMember;
            UserRole = GroupMember.GroupRole.OWNER;
            PersonRole = GroupMember.GroupRole.NOT_A_MEMBER;

            if (GroupData.HasSentInvite(Friend.UserID))
            {
                Type = GroupType.InviteRequest;
            }
            else if (GroupData.HasJoinRequest(Friend.UserID))
            {
                Type = GroupType.JoinRequest;
            }
        }

        // Cached so the accept-join button can be coloured as disabled when the group is full.
        LimitReached = GroupData.MemberLimitReached;
    }

    private bool CanKickFromGroup()
    {
        // Owners can kick anyone, while admins can only kick plain members; every other role gets
        // false. Example: UserRole ADMIN with PersonRole ADMIN returns false.
        switch (UserRole)
        {
            case GroupMember.GroupRole.OWNER:
                return true;
            case GroupMember.GroupRole.ADMIN:
                return PersonRole == GroupMember.GroupRole.MEMBER;
        }

        return false;
    }

    private bool CanPromoteToAdmin()
    {
        // Both admin checks return false, so the promote and demote buttons below are not added.
        return false;
    }

    private bool CanDemoteFromAdmin()
    {
        return false;
    }

    public override void AttachListener()
    {
        base.AttachListener();

        // Subscribes to group updates only while attached. DetachListener removes the same
        // handler, so the two calls are meant to be paired.
        if (GroupData != null)
            GroupData.GroupUpdateAction += OnGroupDataUpdate;
    }

    public override void DetachListener()
    {
        base.DetachListener();

        if (GroupData != null)
            GroupData.GroupUpdateAction -= OnGroupDataUpdate;
    }

    private void OnGroupDataUpdate(GroupData.eUpdateAction action)
    {
        // Once dirty, later updates return early and cannot clear the flag.
        if (IsDirty)
            return;
        
        switch (action)
        {
            case GroupData.eUpdateAction.Members:
                // Each case sets IsDirty when the relevant group flag disagrees with the stored
                // Type. Example: Type Member and the person has left gives !false, which is true.
                // Type NotMember and the person has just joined also gives true. Update kinds not
                // listed leave the flag unchanged.
                IsDirty = Type == GroupType.Member ? !GroupData.IsMember(Friend.UserID) : GroupData.IsMember(Friend.UserID);
                break;
            case GroupData.eUpdateAction.JoinRequest:
                IsDirty = Type == GroupType.JoinRequest ? !GroupData.HasJoinRequest(Friend.UserID) : GroupData.HasJoinRequest(Friend.UserID);
                break;
            case GroupData.eUpdateAction.InviteRequest:
                IsDirty = Type == GroupType.InviteRequest ? !GroupData.HasSentInvite(Friend.UserID) : GroupData.HasSentInvite(Friend.UserID);
                break;
        }
    }

    public override System.Collections.Generic.List<Data> GenerateButtonData()
    {
        System.Collections.Generic.List<Data> data = new System.Collections.Generic.List<Data>();

        InitialiseData();

        // The cases chain with goto so each group block ends with the NotMember friendship
        // buttons. A Member only gets the kick button, if allowed, before them and skips the
        // cancel-invite and join-request buttons.
        switch (this.Type)
        {
            case GroupType.Member:

                if (CanKickFromGroup())
                {
                    data.Add(new Data(Data.eAction.Custom, LocalisationKeys.GroupsKickFromGroup, m_Sprites.GetSprite("icon_group_remove"), 1)
                    .SetColor(FriendsDetailData.DeclineColor)
                    .SetPrimary()
                    .SetCallback(OnKickFromGroupPressed));
                }

                if (CanPromoteToAdmin())
                {
                    data.Add(new Data(Data.eAction.Custom, LocalisationKeys.GroupsPromoteAdmin, m_Sprites.GetSprite("convert_icon"), 1)
                    .SetColor(FriendsDetailData.AcceptColor)
                    .SetCallback(OnAdminRightPressed));
                }

                if (CanDemoteFromAdmin())
                {
                    data.Add(new Data(Data.eAction.Custom, LocalisationKeys.GroupsDemoteAdmin, m_Sprites.GetSprite("convert_icon"), 1)
                    .SetColor(FriendsDetailData.DeclineColor)
                    .SetCallback(OnAdminRightPressed));
                }

                goto case GroupType.NotMember;
            case GroupType.InviteRequest:
                data.Add(new Data(Data.eAction.Custom, LocalisationKeys.GroupsCancelInvite, m_Sprites.GetSprite("icon_cancel"), 1)
                .SetColor(FriendsDetailData.DeclineColor)
                .SetPrimary()
                .SetCallback(OnCancelInvitePressed));

                goto case GroupType.NotMember;
            case GroupType.JoinRequest:
                // The accept button keeps its callback when the group is full; only its colour
                // changes to AcceptColorDisabled.
                data.Add(new Data(Data.eAction.Custom, LocalisationKeys.GroupsAcceptJoinRequest, m_Sprites.GetSprite("icon_tick"), 1)
                .SetCallback(OnAcceptJoinRequestPressed)
                .SetColor(LimitReached ? AcceptColorDisabled : AcceptColor));

                data.Add(new Data(Data.eAction.Custom, LocalisationKeys.GroupsDeclineJoinRequest, m_Sprites.GetSprite("icon_cancel"), 1)
                .SetCallback(OnDeclineJoinRequestPressed)
                .SetPrimary()
                .SetColor(DeclineColor));

                goto case GroupType.NotMember;
            case GroupType.NotMember:
                // Example: a join request from a pending friend yields Accept, Decline, Profile,
                // PendingAccept and PendingReject, in that order. Any friendship state not listed
                // throws.
                switch (Friend.Friendship)
                {
                    case Friend.eState.friend: // 'Friend'          -> Profile, Message, Block
                        data.Add(GenerateButton(Data.eAction.Profile));
                        // Uses DirectMessage when the chat manager has a chat id for this friend,
                        // otherwise Message.
                        data.Add(LibChatManager.HasChatId(Friend.DratavanID) ? GenerateButton(Data.eAction.DirectMessage) : GenerateButton(Data.eAction.Message));
                        data.Add(GenerateButton(Data.eAction.Block));
                        break;
                    case Friend.eState.pending:

                        // 'Pending'  -> Profile, Accept, Reject
                        data.Add(GenerateButton(Data.eAction.Profile));
                        data.Add(GenerateButton(Data.eAction.PendingAccept).SetColor(AcceptColor));
                        data.Add(GenerateButton(Data.eAction.PendingReject).SetColor(DeclineColor));
                        break;
                    case Friend.eState.request:
                        // 'Requested'       -> Profile, Cancel
                        data.Add(GenerateButton(Data.eAction.Profile));
                        data.Add(GenerateButton(Data.eAction.RequestCancel).SetColor(DeclineColor));
                        break;
                    case Friend.eState.blocked:
                        // 'Blocked'         -> Profile, Unblock
                        data.Add(GenerateButton(Data.eAction.Profile));
                        data.Add(GenerateButton(Data.eAction.Unblock).SetColor(AcceptColor));
                        break;
                    case Friend.eState.none:
                        // 'Not Friends'     -> Profile, AddFriend, Block
                        data.Add(GenerateButton(Data.eAction.Profile));
                        data.Add(GenerateButton(Data.eAction.AddFriend).SetColor(AcceptColor));
                        data.Add(GenerateButton(Data.eAction.Block));
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                return data;
            default:
                throw new ArgumentOutOfRangeException();
        }
     }


    /// <summary>
    /// Each press handler ignores null data and passes Friend to the matching public Action. Only
    /// the accept handler also passes the button data.
    /// </summary>
    private void OnAcceptJoinRequestPressed(Data data)
    {
        if (data != null)
            OnAcceptJoinRequest.AttemptInvoke(Friend, data);
    }

    private void OnDeclineJoinRequestPressed(Data data)
    {
        if (data != null)
            OnDeclineJoinRequest.AttemptInvoke(Friend);
    }

    private void OnCancelInvitePressed(Data data)
    {
        if (data != null)
            OnCancelInviteRequest.AttemptInvoke(Friend);
    }

    private void OnKickFromGroupPressed(Data data)
    {
        if (data != null)
            OnRemoveFromGroupAction.AttemptInvoke(Friend);
    }

    /// <summary>
    /// Shared by the promote and demote buttons, so the handler receives no sign of which one was
    /// pressed.
    /// </summary>
    private void OnAdminRightPressed(Data data)
    {
        if (data != null)
            OnAdminRightsAction.AttemptInvoke(Friend);
    }

    enum GroupType
    {
        // Member Of Group
        Member,

        // Not a member of the group
        NotMember,

        // Not member but has request to join
        JoinRequest,
        /// <summary>
        /// InviteRequest means the group has already sent this person an invite.
        /// </summary>
        InviteRequest
    }
}
