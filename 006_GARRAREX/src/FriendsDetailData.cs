/*
 * Holds the friend, or list of friends, shown in a friends-detail panel, builds that panel's
 * action buttons from the friendship state, and runs each button's callback through FriendShared.
 * A caller constructs it with one friend or a list, then calls SetupData before building buttons
 * or handling presses, because GenerateButton reads m_Sprites and the callbacks use m_State.
 * AttachListener and DetachListener subscribe to room and friendship changes, which refresh the
 * panel or set IsDirty for the owner to rebuild. Request callbacks store a feedback key and a
 * close flag that OnFriendResponse reads when the request completes and then clears.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using JetBrains.Annotations;
using Brivator;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Data;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class FriendsDetailData
{
    /// <summary>
    /// Set only by SetupData. Used for tooltips, invite results, back navigation and the
    /// internal-state check in OnFriendStateChange.
    /// </summary>
    protected State_FriendsDetails m_State;
    protected Panel_FriendsDetail m_Panel;
    protected SpriteCollection m_Sprites;

    /// <summary>
    /// These two options are set by a callback before its request starts and read by
    /// OnFriendResponse. ClearOptions resets them.
    /// </summary>
    private bool m_CloseOnComplete;
    private string m_ActionMessage;

    /// <summary>
    /// When non-null, the data is in single-friend mode, and this is checked before FriendList
    /// everywhere. OnFriendStateChange replaces it with the event's instance.
    /// </summary>
    public Friend Friend { get; set; }
    /// <summary>
    /// Assigned only by the list constructor, and only when the list does not have exactly one
    /// entry. Entries can still be removed by OnFriendStateChange.
    /// </summary>
    public List<Friend> FriendList { get; }
    /// <summary>
    /// Only ever set to true here, never reset. The owner reads it to decide when to rebuild.
    /// </summary>
    public bool IsDirty { get; set; }
    /// <summary>
    /// May be null. It is always called through AttemptInvoke.
    /// </summary>
    public Action OnUpdateAction { get; }

    public bool AllowResizePanel { get; protected set; }
    public bool AllowFavouriteSelection { get; protected set; } = true;

    protected static readonly Color AcceptColor = new Color(0f, 1f, 0.59f);
    /// <summary>
    /// Same hue as AcceptColor at half alpha. Used as the AddFriend button's alternate state.
    /// </summary>
    protected static readonly Color AcceptColorDisabled = new Color(0f, 1f, 0.59f, 0.5f);
    public static readonly Color DeclineColor = new Color(0.94f, 0.39f, 0.06f);
    public static readonly Color GreyColor = new Color(0.82f, 0.82f, 0.82f);

    public FriendsDetailData(Friend friend, Action onAction = null)
    {
        Friend = friend;
        OnUpdateAction = onAction;
    }

    /// <summary>
    /// A one-element list collapses to single-friend mode: [A] gives Friend = A and FriendList =
    /// null. An empty list is stored as is, and Validate then rejects it.
    /// </summary>
    public FriendsDetailData(List<Friend> friendList, Action onAction = null)
    {
        if (friendList.Count == 1)
        {
            Friend = friendList[0];
        }
        else
        {
            FriendList = friendList;
        }

        OnUpdateAction = onAction;
    }

    public void SetupData(State_FriendsDetails state, Panel_FriendsDetail panel)
    {
        m_State = state;
        m_Panel = panel;
        m_Sprites = panel.Sprites;
    }

    /// <summary>
    /// With a null FriendList, `FriendList?.Count &gt; 0` compares null with 0, which is false. So
    /// this is true only for a single friend or a non-empty list.
    /// </summary>
    public bool Validate()
    {
        return Friend != null || FriendList?.Count > 0;
    }

    /// <summary>
    /// Called after each response and on a limit hit, so that a later action does not show an
    /// earlier feedback message or close the panel.
    /// </summary>
    private void ClearOptions()
    {
        m_ActionMessage = string.Empty;
        m_CloseOnComplete = false;
    }

    /// <summary>
    /// Walks the current area's header down to its moderation data. Any missing link counts as not
    /// restricted. OnInvitePressed uses this to report Locked without sending an invite.
    /// </summary>
    private static bool IsInRestrictedScene()
    {
        if (!Ref.LifeClient.Exists) return false;
        if (Services.LifeClient.m_CurrentArea == null) return false;
        if (Services.LifeClient.m_CurrentArea.header == null) return false;
        if (Services.LifeClient.m_CurrentArea.header.Moderation == null) return false;
        return Services.LifeClient.m_CurrentArea.header.Moderation.IsRestricted;
    }


    /// <summary>
    /// Virtual, so derived classes can subscribe to more. Pair each attach with DetachListener so
    /// the handlers are not left subscribed after the panel goes.
    /// </summary>
    public virtual void AttachListener()
    {
        Friend.OnSetRoomChanged += OnSetRoomChange;
        FriendsManager.OnFriendStateChange += OnFriendStateChange;
    }

    public virtual void DetachListener()
    {
        Friend.OnSetRoomChanged -= OnSetRoomChange;
        FriendsManager.OnFriendStateChange -= OnFriendStateChange;
    }

    /// <summary>
    /// Only a change for the friend being shown refreshes the panel; other people are ignored.
    /// </summary>
    private void OnSetRoomChange(Person person)
    {
        if (Friend == person)
        {
            m_Panel.Refresh();
        }
    }

    /// <summary>
    /// In single mode, a change for another SouqaID is ignored; a matching one replaces Friend, so
    /// its Friendship reflects the new state. In list mode, the matching entry is removed, and
    /// unmatched friends return early.
    /// </summary>
    private void OnFriendStateChange(Friend friend, Friend.eState fromState, Friend.eState toState, bool userAction)
    {
        // Single Friend
        if (Friend != null)
        {
            if (Friend.SouqaID != friend.SouqaID) return;
            Friend = friend;
        }
        // Friend List
        else if (FriendList != null && FriendList.Count > 0)
        {
            var index = FriendList.FindIndex(x => x.SouqaID == friend.SouqaID);
            if (index < 0) return;

            FriendList.RemoveAt(index);
        }

        // The removal or replacement above happens whatever userAction is. The dirty flag is set
        // only for changes not made by the user, or while the state is in Request or Wait.
        if (!userAction || m_State.Internal == GARRAREX.State.InternalState.Request || m_State.Internal == GARRAREX.State.InternalState.Wait)
        {
            IsDirty = true;
        }
    }

    /// <summary>
    /// Returns null when there is neither a friend nor a non-empty list.
    /// </summary>
    public virtual List<FriendCellButton.Data> GenerateButtonData()
    {
        if (Friend != null) return GenerateSingleUserData();
        if (FriendList != null && FriendList.Count > 0) return GenerateMultiUserData();
        return null;
    }

    /// <summary>
    /// The buttons depend on Friendship. For a friend: Unfriend (primary), Profile, a chat button,
    /// Invite and Join. Pending gets Accept and Reject, request gets Cancel, blocked gets Unblock,
    /// and none gets Block and Add. An unlisted state throws.
    /// </summary>
    protected List<FriendCellButton.Data> GenerateSingleUserData()
    {
        if (Friend == null) return null;
        var list = new List<FriendCellButton.Data>();

        switch (Friend.Friendship)
        {
            case Friend.eState.friend:
            {
                list.Add(GenerateButton(FriendCellButton.Data.eAction.Unfriend).SetPrimary());
                list.Add(GenerateButton(FriendCellButton.Data.eAction.Profile));

                // Direct message is offered when LibChatManager already has a chat id for this
                // SouqaID; otherwise the plain Message button is used.
                list.Add(LibChatManager.HasChatId(Friend.SouqaID)
                    ? GenerateButton(FriendCellButton.Data.eAction.DirectMessage)
                    : GenerateButton(FriendCellButton.Data.eAction.Message));
                list.Add(GenerateButton(FriendCellButton.Data.eAction.Invite));
                list.Add(GenerateButton(FriendCellButton.Data.eAction.Join));
                break;
            }

            case Friend.eState.pending:
            {
                list.Add(GenerateButton(FriendCellButton.Data.eAction.Profile));
                list.Add(GenerateButton(FriendCellButton.Data.eAction.PendingAccept).SetColor(AcceptColor));
                list.Add(GenerateButton(FriendCellButton.Data.eAction.PendingReject).SetPrimary());
                break;
            }

            case Friend.eState.request:
            {
                list.Add(GenerateButton(FriendCellButton.Data.eAction.Profile));
                list.Add(GenerateButton(FriendCellButton.Data.eAction.RequestCancel).SetColor(DeclineColor));
                break;
            }

            case Friend.eState.blocked:
            {
                list.Add(GenerateButton(FriendCellButton.Data.eAction.Profile));
                list.Add(GenerateButton(FriendCellButton.Data.eAction.Unblock).SetColor(AcceptColor));
                break;
            }

            case Friend.eState.none:
            {
                list.Add(GenerateButton(FriendCellButton.Data.eAction.Profile));
                list.Add(GenerateButton(FriendCellButton.Data.eAction.Block).SetPrimary());
                list.Add(GenerateButton(FriendCellButton.Data.eAction.AddFriend).SetColor(AcceptColor));
                break;
            }

            default:
                throw new ArgumentOutOfRangeException();
        }

        return list;
    }

    /// <summary>
    /// The buttons come from the first entry's Friendship only. Friends get a grey primary
    /// Unfriend, Invite and Message. Pending gets Reject only. Any other state returns null, the
    /// same as having no data.
    /// </summary>
    private List<FriendCellButton.Data> GenerateMultiUserData()
    {
        if (FriendList == null || FriendList.Count == 0) return null;
        var list = new List<FriendCellButton.Data>();

        switch (FriendList[0].Friendship)
        {
            case Friend.eState.friend:
            {
                list.Add(GenerateButton(FriendCellButton.Data.eAction.Unfriend)
                    .SetColor(new Color(0.8f, 0.8f, 0.8f))
                    .SetPrimary());

                list.Add(GenerateButton(FriendCellButton.Data.eAction.Invite));
                list.Add(GenerateButton(FriendCellButton.Data.eAction.Message));
                break;
            }

            case Friend.eState.pending:
            {
                list.Add(GenerateButton(FriendCellButton.Data.eAction.PendingReject));
                break;
            }

            default: return null;
        }

        return list;
    }

    /// <summary>
    /// Reads the Friends configuration on every call. The numeric constructor argument is 1 for
    /// single-target actions, and a configured limit for Invite, Message, DirectMessage,
    /// PendingReject and Unfriend. Join, Invite, Message and AddFriend also get an alternate-state
    /// colour pair.
    /// </summary>
    protected FriendCellButton.Data GenerateButton(FriendCellButton.Data.eAction action)
    {
        Services.Configuration.GetValue<Friends>("Friends", out var friendsConfig);

        switch (action)
        {
            case FriendCellButton.Data.eAction.Profile:
            {
                return new FriendCellButton.Data(FriendCellButton.Data.eAction.Profile, Localisation.GetText("ProfileButton"), m_Sprites.GetSprite("icon_profile"), 1)
                    .SetCallback(OnProfilePressed);
            }

            case FriendCellButton.Data.eAction.Join:
            {
                return new FriendCellButton.Data(FriendCellButton.Data.eAction.Join, LocalisationKeys.JoinButton.Localise(), m_Sprites.GetSprite("icon_join"), 1)
                    .SetAlternateState(Color.grey, Color.grey)
                    .SetCallback(OnJoinPressed);
            }

            case FriendCellButton.Data.eAction.Invite:
            {
                return new FriendCellButton.Data(FriendCellButton.Data.eAction.Invite, Localisation.GetText("InviteButton"), m_Sprites.GetSprite("icon_invite"), friendsConfig.invite_limit)
                    .SetAlternateState(Color.grey, Color.grey)
                    .SetCallback(OnInvitePressed);
            }

            case FriendCellButton.Data.eAction.Message:
            {
                return new FriendCellButton.Data(FriendCellButton.Data.eAction.Message, Localisation.GetText("MessageButton"), m_Sprites.GetSprite("Chat"), friendsConfig.message_limit)
                    .SetAlternateState(Color.grey, Color.grey)
                    .SetCallback(OnMessagePressed);
            }

            case FriendCellButton.Data.eAction.DirectMessage:
            {
                var text = LocalisationKeys.DirectMessage.Localise();
                return new FriendCellButton.Data(FriendCellButton.Data.eAction.DirectMessage, text, m_Sprites.GetSprite("Chat"), friendsConfig.message_limit)
                    .SetCallback(OnDirectMessagePressed);
            }

            case FriendCellButton.Data.eAction.PendingAccept:
            {
                return new FriendCellButton.Data(FriendCellButton.Data.eAction.PendingAccept, Localisation.GetText("Accept"), m_Sprites.GetSprite("icon_tick"), 1)
                    .SetCallback(OnFriendRequestAccept);
            }

            case FriendCellButton.Data.eAction.PendingReject:
            {
                return new FriendCellButton.Data(FriendCellButton.Data.eAction.PendingReject, Localisation.GetText("Decline"), m_Sprites.GetSprite("icon_cancel"), friendsConfig.pending_limit)
                    .SetCallback(OnFriendRequestReject);
            }

            case FriendCellButton.Data.eAction.RequestCancel:
            {
                return new FriendCellButton.Data(FriendCellButton.Data.eAction.RequestCancel, Localisation.GetText("CancelButton"), m_Sprites.GetSprite("icon_cancel"), 1)
                    .SetCallback(OnFriendCancelRequest);
            }

            case FriendCellButton.Data.eAction.Block:
            {
                return new FriendCellButton.Data(FriendCellButton.Data.eAction.Block, Localisation.GetText("Block"), m_Sprites.GetSprite("icon_unfriend"), 1)
                    .SetCallback(OnFriendBlockRequest);
            }

            case FriendCellButton.Data.eAction.Unblock:
            {
                return new FriendCellButton.Data(FriendCellButton.Data.eAction.Unblock, Localisation.GetText("Unblock"), m_Sprites.GetSprite("icon_unfriend"), 1)
                    .SetCallback(OnFriendUnblockRequest);
            }

            case FriendCellButton.Data.eAction.Unfriend:
            {
                return new FriendCellButton.Data(FriendCellButton.Data.eAction.Unfriend, Localisation.GetText("Unfriend"), m_Sprites.GetSprite("icon_unfriend"), friendsConfig.unfriend_limit)
                    .SetCallback(OnRemoveFriendPressed);
            }

            case FriendCellButton.Data.eAction.AddFriend:
            {
                return new FriendCellButton.Data(FriendCellButton.Data.eAction.AddFriend, Localisation.GetText("Add"), m_Sprites.GetSprite("icon_add"), 1)
                    .SetAlternateState(AcceptColorDisabled, AcceptColorDisabled)
                    .SetCallback(OnAddFriendPressed);
            }

            default:
            {
                // Any action without a case here throws, so adding an action type needs a matching
                // case.
                throw new ArgumentOutOfRangeException(nameof(action), action, null);
            }
        }
    }

    private void OnProfilePressed(FriendCellButton.Data data)
    {
        // Does nothing in list mode.
        if (Friend == null) return;

        Services.GameStateManager.Push<State_Profile>(Friend.SouqaID);
    }

    private void OnJoinPressed(FriendCellButton.Data data)
    {
        if (Friend != null)
        {
            // On success the owner is notified; otherwise a tooltip is shown on the Join button.
            if (FriendShared.JoinFriend(Friend))
            {
                OnUpdateAction.AttemptInvoke();
            }
            else
            {
                m_State.DisplayToolTip(data.Action, LocalisationKeys.FriendsFriendUnableToJoin);
            }
        }
    }

    private void OnInvitePressed(FriendCellButton.Data data)
    {
        // The disabled-feature check comes first, so no invite is tried while messaging is off.
        if (!Services.MessageManager.FeatureEnabled)
        {
            m_State.DisplayToolTip(data.Action, Services.MessageManager.GetDisableFeatureText());
            return;
        }

        // Stays Unable when there is neither a friend nor a non-empty list. Every outcome,
        // including Locked, reaches HandleInviteResponse.
        FriendShared.eActionState responseState = FriendShared.eActionState.Unable;
        var multiSelection = false;

        if (IsInRestrictedScene())
        {
            responseState = FriendShared.eActionState.Locked;
        }
        else
        {
            if (Friend != null)
            {
                responseState = FriendShared.InviteFriend(Friend);
            }
            else if (FriendList?.Count > 0)
            {
                responseState = FriendShared.InviteFriends(FriendList, data.SelectLimit);
                // Tells HandleInviteResponse the result came from a list invite limited by the
                // button's select limit.
                multiSelection = true;
            }
        }

        m_State.HandleInviteResponse(data.Action, responseState, data.SelectLimit, multiSelection);
    }

    private void OnMessagePressed(FriendCellButton.Data data)
    {
        if (!Services.MessageManager.FeatureEnabled)
        {
            m_State.DisplayToolTip(data.Action, Services.MessageManager.GetDisableFeatureText());
            return;
        }

        if (Friend != null)
        {
            // The single-friend result is not checked; only a list send reports LimitHit as a
            // tooltip.
            FriendShared.SendMessage(Friend);
        }
        else if (FriendList?.Count > 0)
        {
            if (FriendShared.SendMessage(FriendList, data.SelectLimit) == FriendShared.eActionState.LimitHit)
            {
                m_State.DisplayToolTip(data.Action, "Friends_TooManyFriendsSelected", data.SelectLimit);
                return;
            }
        }
    }

    private void OnDirectMessagePressed(FriendCellButton.Data data)
    {
        if (Friend != null)
        {
            // Fire-and-forget: Forget starts the task without awaiting it. This call uses UserID,
            // not SouqaID.
            OpenChatDirectMessageAsync(Friend.UserID).Forget();
        }
    }

    private async UniTask OpenChatDirectMessageAsync(long userId)
    {
        await LibChatManager.OpenOrStartDirectMessageThread(userId);
    }

    private void OnFriendRequestAccept(FriendCellButton.Data data)
    {
        if (Friend != null)
        {
            // Both options are set before the request, so OnFriendResponse sees them. On success
            // the accepted message shows and the panel goes back.
            m_CloseOnComplete = true;
            m_ActionMessage = "Feedback_FriendRequestAccepted";
            FriendShared.RequestAccept(Friend, OnFriendResponse);

            // Sends the metrics event once the accept request has been started, whatever its
            // outcome.
            new FriendsAcceptPressed(Friend.UserID).Send();
        }
    }


    private void OnFriendRequestReject(FriendCellButton.Data data)
    {
        // Set up front, so a reject closes the panel on success in both modes, unless the limit
        // check below clears it.
        m_CloseOnComplete = true;

        if (Friend != null)
        {
            m_ActionMessage = "Feedback_FriendRequestDeclined_Singular";
            FriendShared.RequestReject(Friend, OnFriendResponse);
        }
        else if (FriendList?.Count > 0)
        {
            m_ActionMessage = "Feedback_FriendRequestDeclined_Plural";

            if (FriendShared.RequestReject(FriendList, data.SelectLimit, OnFriendResponse) == FriendShared.eActionState.LimitHit)
            {
                // On LimitHit the options are cleared, so the plural message and close flag do not
                // carry into a later response.
                ClearOptions();
                m_State.DisplayToolTip(data.Action, "Friends_TooManyFriendsSelected", data.SelectLimit);
                return;
            }
        }
    }

    private void OnFriendCancelRequest(FriendCellButton.Data data)
    {
        if (Friend != null)
        {
            // No close flag, so on success the feedback shows, IsDirty is set and the panel stays
            // open.
            m_ActionMessage = "Feedback_FriendRequestCancelled";
            FriendShared.RequestCancel(Friend, OnFriendResponse);
        }
    }

    private void OnFriendBlockRequest(FriendCellButton.Data data)
    {
        if (Friend != null)
        {
            // Neither option is set, so success only marks the data dirty and notifies the owner.
            FriendShared.BlockRequest(Friend, OnFriendResponse);
        }
    }

    private void OnFriendUnblockRequest(FriendCellButton.Data data)
    {
        if (Friend != null)
        {
            // Closes on success but sets no message, so no feedback text is shown.
            m_CloseOnComplete = true;
            FriendShared.UnBlockRequest(Friend, OnFriendResponse);
        }
    }

    private void OnRemoveFriendPressed(FriendCellButton.Data data)
    {
        if (Friend != null)
        {
            m_ActionMessage = "Feedback_FriendRemoved_Singular";
            // A single friend is wrapped in a one-element list and goes through the same limited
            // call. Only list mode closes on completion; single mode stays open and is marked
            // dirty.
            FriendShared.RemoveFriend(new List<Friend> {Friend}, data.SelectLimit, OnFriendResponse);
        }
        else if (FriendList?.Count > 0)
        {
            m_CloseOnComplete = true;
            m_ActionMessage = "Feedback_FriendRemoved_Plural";

            // As in OnFriendRequestReject, a limit hit clears the options and shows the limit in a
            // tooltip.
            if (FriendShared.RemoveFriend(FriendList, data.SelectLimit, OnFriendResponse) == FriendShared.eActionState.LimitHit)
            {
                ClearOptions();
                m_State.DisplayToolTip(data.Action, "Friends_TooManyFriendsSelected", data.SelectLimit);
            }
        }
    }

    private void OnAddFriendPressed(FriendCellButton.Data data)
    {
        // Only acts on a friend with no relationship yet. If their privacy allows requests from
        // Nobody, a tooltip is shown instead of sending a request.
        if (Friend != null && Friend.Friendship == Friend.eState.none)
        {
            if (Friend.UserEntry.FriendRequestFrom == PrivacySettings.eOptions.Nobody)
            {
                m_State.DisplayToolTip(data.Action, LocalisationKeys.FriendRequestDisabled);
                return;
            }

            m_ActionMessage = "FRequestSent";
            FriendShared.AddFriend(Friend, OnFriendResponse);
        }
    }

    /// <summary>
    /// The completion handler for every FriendShared request here. Success shows the stored
    /// feedback key when set, then either goes back or marks the data dirty. Failed and
    /// FailedDisabled show a confirm popup and mark it dirty.
    /// </summary>
    private void OnFriendResponse(FriendsManager.UIResponseState state)
    {
        // Removes the spinner keyed "FriendResponse" before handling any result.
        UIManager.PopSpinner("FriendResponse");

        switch (state)
        {
            case FriendsManager.UIResponseState.Success:
            {
                if (!string.IsNullOrEmpty(m_ActionMessage))
                {
                    UIManager.ShowFeedback(Localisation.GetText(m_ActionMessage));
                }

                if (m_CloseOnComplete)
                {
                    // For example, accepting a request sets m_CloseOnComplete, so success shows
                    // "Feedback_FriendRequestAccepted" and goes back. The return skips
                    // ClearOptions and OnUpdateAction.
                    m_State.OnBackPressed();
                    return;
                }

                IsDirty = true;
                break;
            }

            case FriendsManager.UIResponseState.Failed:
            {
                FriendShared.DisplayPopup(PopupDataFactory.eButtonType.Confirm,
                    LocalisationKeys.ActionNotCompleteMessage.Localise());
                IsDirty = true;
                break;
            }

            case FriendsManager.UIResponseState.FailedDisabled:
            {
                FriendShared.DisplayPopup(PopupDataFactory.eButtonType.Confirm, LocalisationKeys.FriendRequestDisabled.Localise());
                IsDirty = true;
                break;
            }
        }

        // Reached by every path except close-on-success. It resets the options and then notifies
        // the owner.
        ClearOptions();
        OnUpdateAction.AttemptInvoke();
    }
}
