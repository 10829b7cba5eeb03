using System;
using System.Collections.Generic;
using Brivator;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;
using LibChat.API;
using Data = GARRAREX.UI.FriendCellButton.Data;

/// <summary>
/// Detail data for a person seen from a chat thread's member list. In a group the thread's owner
/// may remove a member who is not an owner, and anyone may message the member directly; the usual
/// friendship buttons follow.
/// </summary>
public class FriendsDetailChat : FriendsDetailData
{
    private readonly AuthLevel m_UserLevel;
    private readonly AuthLevel m_PersonLevel;
    private readonly ThreadType m_ThreadType;

    public Action<Friend> OnDirectMessageAction;
    public Action<Friend> OnRemoveFromGroupAction;

    public FriendsDetailChat(Friend friend, AuthLevel userLevel, AuthLevel personLevel, ThreadType threadType, Action onAction = null) : base(friend, onAction)
    {
        m_UserLevel = userLevel;
        m_PersonLevel = personLevel;
        m_ThreadType = threadType;

        // Prevent resizing
        this.AllowResizePanel = false;
    }

    private bool CanRemoveFromGroup()
    {
        return m_ThreadType == ThreadType.Group && m_UserLevel == AuthLevel.Owner && m_PersonLevel != AuthLevel.Owner;
    }

    public override List<Data> GenerateButtonData()
    {
        var data = new List<Data>();

        if (OnRemoveFromGroupAction != null && CanRemoveFromGroup())
        {
            data.Add(new Data(Data.eAction.Custom, LocalisationKeys.ChatRemoveUserTitle.LocaliseWithReplacement("<USERNAME>", Friend.Nickname), m_Sprites.GetSprite("icon_group_remove"), 1)
                .SetColor(FriendsDetailData.DeclineColor)
                .SetPrimary()
                .SetCallback(OnRemoveFromGroupPressed));
        }

        if (OnDirectMessageAction != null)
        {
            data.Add(GenerateButton(Data.eAction.DirectMessage).SetCallback(OnDirectMessagePressed));
        }

        var friendship = base.GenerateButtonData();
        if (friendship != null)
        {
            // The direct message button above stands for the friendship's own message button.
            if (OnDirectMessageAction != null)
            {
                friendship.RemoveAll(x => x.Action == Data.eAction.DirectMessage || x.Action == Data.eAction.Message);
            }
            data.AddRange(friendship);
        }
        return data;
    }

    private void OnRemoveFromGroupPressed(Data data)
    {
        if (data != null)
            OnRemoveFromGroupAction.AttemptInvoke(Friend);
    }

    private void OnDirectMessagePressed(Data data)
    {
        if (data != null)
            OnDirectMessageAction.AttemptInvoke(Friend);
    }
}
