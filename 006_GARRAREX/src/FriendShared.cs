/*
 * Static helpers that the friends UI calls to act on one or more Friend objects: joining a
 * friend's scene through a deep link, sending invites with a 30-second per-friend cooldown,
 * opening new mail, and changing friendships. Most actions return an eActionState, and
 * HandleInviteFriendsResponse turns that state into a feedback toast or a tooltip on the pressed
 * button. Actions that take a list compare its count against a limit the caller supplies.
 * Server-bound friendship calls push a "FriendResponse" spinner and hand the caller's callback to
 * FriendsManager. Actions that block, reject several requests or remove friends first show a
 * confirmation popup, built either by SetupPopup or inline.
 */
using GARRAREX;
using static GARRAREX.Services;
using static GARRAREX.StateMachine;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using Brivator;
using System;
using System.Collections.Generic;
using GARRAREX.UI.Data;
using UnityEngine;
using GARRAREX.UI.Emoji;

public class FriendShared
{
    public enum eActionState
    {
        Success,

        // Not allowed to perform this action
        Unable,

        // Exceeded the amount of people that can be invite to an instance
        LimitHit,

        // Invite has already been sent
        AlreadySent,

        // Next available at
        Locked
    }
    
    // =============================================================================================
    // - POPUP
    // =============================================================================================
    public static Panel_Popup DisplayPopup(PopupDataFactory.eButtonType type, string message, Action actionRight = null, Action actionLeft = null, ProcessedText? processedMessage = null)
    {
        // DisplayPopup is SetupPopup followed by Show. Call SetupPopup directly when the data
        // needs changes before it is shown.
        PopupData popupData = SetupPopup(type, message, actionRight, actionLeft, processedMessage);
        
        return PopupController.Show(popupData);
    }

    // Shared Popup
    public static PopupData SetupPopup(PopupDataFactory.eButtonType type, string message, Action actionRight = null, Action actionLeft = null, ProcessedText? processedMessage = null)
    {
        // Builds the base popup from the factory, then overrides the theme, header, auto-dismiss
        // and size so that popups built here share one look.
        PopupData popupData = PopupDataFactory.GetMessage(type, null, message, actionRight, actionLeft, true);

        // We cannot use the legacy theme here as it's a new pop up from friends panel
        popupData.VisualStyle = PopupData.Style.eTheme.White;

        popupData.TopData         = null;
        popupData.AutoDismiss     = true;
        popupData.SetSizeToExtraSmall();

        // Processed text is only applied when the factory produced a message body. A null
        // processedMessage writes null into that field.
        if (popupData.BodyData is PopupBodyData_Message popUpMessage)
            popUpMessage.ProcessedText = processedMessage;

        return popupData;
    }


    //==============================================================================================
    // - JOIN FRIEND
    //==============================================================================================
    public static bool JoinFriend(Friend friend)
    {
        // Make sure friend is joinable and not already in the same scene
        if (friend == null || !friend.IsJoinable || friend.IsInSameScene)
            return false;

        // Friend is no longer in a valid scene. Abort
        if (!friend.InLifeScene)
            return false;

        // Join the scene they are in.
        {
            // Set leave reason
            LifeClient.LeaveAreaEvent.Set(LifeClient.LeaveAreaEvent.eIntention.join_friend);

            // The leave reason is set before the deep link runs. The target is serialised to a
            // JSON string holding Section, the Friend id and SFSAddr, and that string becomes the
            // extra_data of a scene-type deep link.
            var dict = new Dictionary<string, object>();
            dict.Add("Section", "Area");
            dict.Add("Friend", friend.DratavanID);
            dict.Add("SFSAddr", friend.SFSAddr);
            // Create the deep link string
            var inputJsonString = dict.GetJsonString();

            var deeplinkData = new Dictionary<string, object>();
            deeplinkData.Add("extra_data", inputJsonString);
            deeplinkData.Add("type", "scene");
            var deepLinkMessage = new DeepLinkMessage(deeplinkData);
            deepLinkMessage.Run();
        }

        // True only means the deep link was started. The early returns cover a null friend, a
        // friend who is not joinable, a friend already in the same scene, and a friend who is not
        // in a life scene.
        return true;
    }


    //==============================================================================================
    // - INVITE FRIEND
    //==============================================================================================

    public static eActionState InviteFriend(Friend friend)
    {
        // Fails before any cooldown check when invites are disabled in the hub, no friend is
        // given, or the friend already shares the scene.
        if (!Hub.AllowInvites || friend == null || friend.IsInSameScene)
        {
            return eActionState.Unable;
        }

        // InviteTime holds the earliest time another invite may go out. Example: an invite at
        // 100.0 s sets it to 130.0 s. A second call at 120.0 s returns AlreadySent and sends
        // nothing, while one at 131.0 s sends again.
        if (friend.InviteTime < Time.realtimeSinceStartup)
        {
            friend.InviteTime = Time.realtimeSinceStartup + 30.0f;
            Services.MessageManager.SendInvite(friend.DratavanID);

            return eActionState.Success;
        }
        else
        {
            return eActionState.AlreadySent;
        }
    }

    public static eActionState InviteFriends(List<Friend> friendList, int limit)
    {
        // The limit applies to the raw selection, before same-scene or cooling-down friends are
        // dropped. So 5 picks with a limit of 4 return LimitHit even if only 2 would have been
        // invited.
        if (!Hub.AllowInvites || friendList == null || friendList.Count == 0)
        {
            return eActionState.Unable;
        }

        // If we have more friends selected than the LIMIT amount
        if (friendList.Count > limit)
        {
            return eActionState.LimitHit;
        }

        // Works on a copy so the filtering below does not shorten the caller's list.
        var validFriendList = new List<Friend>(friendList);

        // Remove the ones already in same scene
        for (int i = 0; i < validFriendList.Count; i++)
        {
            // Invalid: already in the instance
            if (validFriendList[i].IsInSameScene)
            {
                // Decrementing i after RemoveAt re-checks the element that shifted into slot i.
                // Without it, the next friend would be skipped.
                validFriendList.RemoveAt(i);
                i--;
            }
        }

        // All friends removed? They are all in the same scene
        if (validFriendList.Count == 0)
        {
            // This returns Unable rather than AlreadySent because nobody outside the scene was
            // selected.
            return eActionState.Unable;
        }

        // Clear invalid ones
        for (int i = 0; i < validFriendList.Count; i++)
        {
            // Remove
            if (validFriendList[i].InviteTime >= Time.realtimeSinceStartup)
            {
                // Friends still inside their 30-second window are dropped. Each remaining friend
                // gets a new window stamped before the batch is sent, using the same rule as
                // InviteFriend.
                validFriendList.RemoveAt(i);
                i--;

                continue;
            }

            validFriendList[i].InviteTime = Time.realtimeSinceStartup + 30.0f;
        }

        // If no one left, they have all been invited recently
        if (validFriendList.Count == 0)
        {
            return eActionState.AlreadySent;
        }

        // One batched SendInvite call covers every friend left, instead of one call per friend.
        Services.MessageManager.SendInvite(validFriendList);
        
        return eActionState.Success;
    }

    // =============================================================================================

    public static void HandleInviteFriendsResponse(eActionState state, Panel panel, int limit,
        FriendCellButton button, bool multipleInvites)
    {
        string message;

        // Success always shows a feedback toast, in plural form when multipleInvites is true.
        // Every other state only spawns a tooltip anchored to the button, so a null button gives
        // no visible response for those states.
        switch (state)
        {
            case eActionState.Success:
                message = Localisation.GetText(multipleInvites ? "Feedback_InviteSent_Plural" : "Feedback_InviteSent_Singular");
                UIManager.ShowFeedback(message);
                break;
            case eActionState.Unable:
                if (button != null)
                {
                    message = Localisation.GetText("Friends_UnableToInvite");
                    Panel_TextTooltip.Spawn(button.Rect, panel, string.Empty, message);
                }

                break;
            case eActionState.LimitHit:
                if (button != null)
                {
                    // The <LIMIT> token is replaced with the same limit that caused LimitHit.
                    message = LocalisationKeys.FriendsTooManyFriendsSelected.LocaliseWithReplacement("<LIMIT>", @limit.ToString());
                    Panel_TextTooltip.Spawn(button.Rect, panel, string.Empty, message);
                }

                break;
            case eActionState.AlreadySent:
                if (button != null)
                {
                    Panel_TextTooltip.Spawn(button.Rect, panel, string.Empty, LocalisationKeys.FriendsFriendsInvitedRecently);
                }

                break;
            case eActionState.Locked:
                if (button != null)
                {
                    Panel_TextTooltip.Spawn(button.Rect, panel, string.Empty, LocalisationKeys.LockApartmentToolTipDefault);
                }
                break;
        }
    }

    // =============================================================================================
    // - MESSAGE
    // =============================================================================================

    public static void SendMessage(Friend friend)
    {
        // Opens the new-mail state with this friend's id as the only recipient.
        var contact = new List<string>() { friend.DratavanID };
        Services.GameStateManager.Push<State_MailNewMessage>(contact);
    }

    public static eActionState SendMessage(List<Friend> friendList, int limit)
    {
        // Recipient ids are gathered before the limit check. On LimitHit the list is discarded and
        // no mail state is pushed.
        var contacts = new List<string>(friendList.Count);
        
        for (int i = 0; i < friendList.Count; i++)
            contacts.Add(friendList[i].DratavanID);

        // If we have more friends selected than the LIMIT amount
        if (friendList.Count > limit)
        {
            return eActionState.LimitHit;
        }

        Services.GameStateManager.Push<State_MailNewMessage>(contacts);

        return eActionState.Success;
    }

    // =============================================================================================
    // - FRIENDSHIP
    // =============================================================================================

    // REQUEST
    // -----------------------------------------------------------------------------------------------------
    public static void RequestAccept(Friend friend, Action<FriendsManager.UIResponseState> callback)
    {
        // A null friend or callback does nothing, with no spinner and no request. The spinner is
        // pushed before the request, and the result is delivered through the callback passed to
        // FriendsManager.
        if (friend != null && callback != null)
        {
            UIManager.PushSpinner("FriendResponse");
            FriendsManager.ApproveRequest(friend, callback);
        }
    }

    // REJECT
    // -----------------------------------------------------------------------------------------------------
    public static void RequestReject(Friend friend, Action<FriendsManager.UIResponseState> callback)
    {
        if (friend != null && callback != null)
        {
            UIManager.PushSpinner("FriendResponse");
            FriendsManager.RejectRequest(friend, callback);
        }
    }

    public static eActionState RequestReject(List<Friend> friendList, int limit, Action<FriendsManager.UIResponseState> callback)
    {
        // if we have more friends selected than the LIMIT amount
        if (friendList.Count > limit)
        {
            return eActionState.LimitHit;
        }
        else
        {
            // <TOTAL> is replaced with the number of selected requests. The rejection only runs
            // from the popup's right-hand action, so Success here means the confirmation was
            // shown, not that anything was rejected.
            string extra = LocalisationKeys.RejectRequestMessageMulti.LocaliseWithReplacement("<TOTAL>", friendList.Count.ToString());

            DisplayPopup(PopupDataFactory.eButtonType.NoYes, extra, () =>
            {
                UIManager.PushSpinner("FriendResponse");
                FriendsManager.RejectRequests(friendList, callback);
            });

            return eActionState.Success;
        }
    }

    // CANCEL
    // -----------------------------------------------------------------------------------------------------
    public static void RequestCancel(Friend friend, Action<FriendsManager.UIResponseState> callback)
    {
        // This helper has no guard: the spinner is pushed and the friend and callback are passed
        // to FriendsManager as given.
        UIManager.PushSpinner("FriendResponse");
        FriendsManager.CancelRequest(friend, callback);
    }

    // BLOCK
    // -----------------------------------------------------------------------------------------------------
    public static void BlockRequest(Friend friend, Action<FriendsManager.UIResponseState> callback)
    {
        if (friend != null && callback != null)
        {
            Localisation.RemoveReplacement("<NAME>"); // clear first to make sure correct username is used
            // The name uses ProcessedNickname, falling back to Nickname when that is null. The
            // processed text is also passed to the popup so its message body can use it.
            var processedText = ProcessedTextFactory.GetProcessedTextWithReplacements(Localisation.GetText("BlockUserMessage"), new KeyValuePair<string, string>("<NAME>", friend.ProcessedNickname ?? friend.Nickname));
            DisplayPopup(PopupDataFactory.eButtonType.NoYes, processedText.Text, () =>
            {
                UIManager.PushSpinner("FriendResponse");
                FriendsManager.BlockUser(friend, callback);
            }, null, processedText);
        }
    }

    // UN-BLOCK
    // -----------------------------------------------------------------------------------------------------
    public static void UnBlockRequest(Friend friend, Action<FriendsManager.UIResponseState> callback)
    {
        if (friend != null && callback != null)
        {
            // Same guard as RequestAccept: a null friend or callback leaves no spinner and makes
            // no unblock call.
            UIManager.PushSpinner("FriendResponse");
            FriendsManager.UnblockUser(friend, callback);
        }
    }

    // FAVOURITE
    // -----------------------------------------------------------------------------------------------------
    public static eActionState SetFavourite(Friend friend)
    {
        if (friend == null)
        {
            return eActionState.Unable;
        }

        bool isFavourite = Services.User.FavouriteFriends.Contains(friend.DratavanID);

        // A false result from UpdateFavourites is reported as LimitHit, and a true result as
        // Success.
        if (!Services.User.UpdateFavourites(friend.DratavanID)) //whenever favourites are updated, they get notified in various places (profile panel)
        {
            return eActionState.LimitHit;
        }
        else
        {
            return eActionState.Success;
        }
    }

    // REMOVE
    // -----------------------------------------------------------------------------------------------------
    public static eActionState RemoveFriend(List<Friend> friends, int limit, Action<FriendsManager.UIResponseState> callback)
    {
        // Returns Unable for a null or empty input or a missing callback.
        if (friends == null || friends.Count == 0 || callback == null)
        {
            return eActionState.Unable;
        }

        // Validate
        for (int i = 0; i < friends.Count; i++)
        {
            // Only friends can be removed
            if (friends[i].Friendship != Friend.eState.friend)
            {
                // Non-friends are removed from the caller's own list, not from a copy. After this
                // loop the passed list, which the Remove action below also uses, holds only
                // confirmed friends.
                friends.RemoveAt(i);
                i--;
            }
        }

        if (friends.Count == 0)
        {
            return eActionState.Unable;
        }

        // if we have more friends selected than the LIMIT amount
        if (friends.Count > limit)
        {
            // The limit is checked after filtering, so non-friends in the selection do not count
            // toward it.
            return eActionState.LimitHit;
        }

        // The title picks singular or plural from the filtered count.
        string title = Localisation.GetText(friends.Count == 1 ? "Friends_RemoveSingular" : "Friends_RemovePlural");
        string text = Localisation.GetText("Friends_RemoveMessage");

        // Setup UI
        PopupData popupData = new PopupData()
        {
            TopData = new PopupTopData_Generic() { Title = title },
            BodyData = new PopupBodyData_Message() { Text = text },
            PreferedWidth = 936,
            PreferedHeight = 504,

            BottomData = new PopupBottomData_ColoredButton()
            {
                ButtonDataList =
            {
                new PopupBottomData_ColoredButton.ColoredButtonData()
                {
                    m_ButtonText = Localisation.GetText("Remove"),
                    m_CustomBackgroundColor = FriendsDetailData.DeclineColor,
                    m_CustomTextColor = Color.white,
                    m_Callback = () =>
                    {
                        // This runs only when Remove is pressed. UpdateFavourites is called with
                        // true for each friend, and UserEntry.Push runs once if any of those calls
                        // returned true, before the spinner and the delete request.
                        bool clearFav = false;

                        for (int i = 0; i < friends.Count; i++)
                        {
                            if (Services.User.UpdateFavourites(friends[i].DratavanID, true))
                                clearFav = true;
                        }

                        if (clearFav)
                            UserEntry.Push();

                        UIManager.PushSpinner("FriendResponse");
                        Brivator.FriendsManager.DeleteFriends(friends, callback);
                    }
                },
                new PopupBottomData_ColoredButton.ColoredButtonData()
                {
                    m_ButtonText = LocalisationKeys.Cancel.Localise(),
                    m_CustomBackgroundColor = FriendsDetailData.GreyColor,
                    m_CustomTextColor = Color.black,
                    m_Callback = null
                }
            }
            },
            OnDeviceBackPressedEvent = null,
            VisualStyle = PopupData.Style.eTheme.White,
            AutoDismiss = true
        };

        // Success means the confirmation popup is shown. Cancel has no callback, so dismissing the
        // popup changes nothing.
        PopupController.Show(popupData);

        return eActionState.Success;
    }

    // -----------------------------------------------------------------------------------------------------
    public static void AddFriend(Friend friend, Action<FriendsManager.UIResponseState> callback)
    {
        // A request can only be sent to someone with no existing relationship. The nickname is
        // registered as the <NAME> replacement before sending.
        if (friend != null && callback != null && friend.Friendship == Friend.eState.none)
        {
            Localisation.AddReplacement("<NAME>", friend.Nickname);
            UIManager.PushSpinner("FriendResponse");
            FriendsManager.SendRequest(friend, callback);
        }
    }
}
