/*
 * Runs one entry of a per-user context menu, whose State picks the action the local player takes
 * on the user identified by SouqaId: open a profile, send or approve a friend request, whisper,
 * gift, start an animation interaction, inspect an outfit, kick or report. The constructor sets
 * the starting label, enabled flag, visibility tags and priority. After that, the menu polls
 * CheckForActiveChange to show or hide the entry and relabel it as presence, friendship and block
 * state change. It calls IsExecutable to gate the entry with a tooltip and Execute to run the
 * action. Whether friend requests are allowed is read from live user data if there is any;
 * otherwise it comes from a person record, whose privacy settings are fetched once in the
 * background and cached in m_AllowFriendRequests. Static helpers turn animation shop items into
 * InteractionDocument entries with thumbnail URLs.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Inventory;
using Inventory.Interfaces;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using static GARRAREX.StateMachine;
using GARRAREX.UserReporting;
using Brivator;
using UnityEngine;

public class AvakinInteractionEvent : BaseInteractionEvent
{
    /// <summary>
    /// The order of these values matters because the constructor derives Priority from them (20
    /// minus the value), so reordering them changes every entry's priority.
    /// </summary>
    public enum State
    {
        None,
        Profile,
        Add,
        Whisper,
        Animation,
        Gift,
        Inspect,
        Like,
        Kick,
        Report,
    }

    /// <summary>
    /// Labels are localised once here so CheckFriendActiveState and the animation refresh can swap
    /// text later without localising again.
    /// </summary>
    private string m_AddString = string.Empty;
    private string m_ApproveString = string.Empty;
    private string m_InteractString = string.Empty;
    private string m_UnblockInteractString = string.Empty;

    private State m_State;
    /// <summary>
    /// True while the friendship state is pending, which turns the entry from sending a request
    /// into approving one.
    /// </summary>
    private bool m_ApproveFriend;
    /// <summary>
    /// Cached friend-request permission, returned by AllowFriendRequest while no live data or
    /// privacy settings are available; it starts false.
    /// </summary>
    private bool m_AllowFriendRequests;
    /// <summary>
    /// Set once the profile fetch has been started, so AcquirePrivacySettings asks for privacy
    /// settings at most once per instance.
    /// </summary>
    private bool m_AcquirePrivacySettings;
    /// <summary>
    /// Blacklist state last seen, compared on each poll to notice when the Unblock/Interact label
    /// must change.
    /// </summary>
    private bool m_BlockedInteractions;

    public string SouqaId { get; }
    private AvakinConfig m_Config;
    private string m_Nickname;

    public AvakinInteractionEvent(string text, string icon, ItemInteraction parent, string souqaId, State state) : base(text, icon, parent)
    {
        SouqaId = souqaId;
        m_State = state;

        // The config and nickname are captured now as fallbacks: Inspect uses m_Config if the
        // controller is gone later, and the friend feedback messages use m_Nickname when no user
        // data is found.
        var controller = Services.LifeClient.GetActionController(SouqaId);
        if (controller != null && controller.AvakinController != null)
        {
            m_Config = controller.AvakinController.m_AvakinConfig;
            m_Nickname = controller.NickName;
        }

        // Only Add, Kick and Animation need setup here; the other states keep the text passed to
        // the base constructor.
        switch (m_State)
        {
            case State.Add:

                m_ApproveString = LocalisationKeys.InteractionApproveFriend.Localise();
                m_AddString = LocalisationKeys.InteractionAddFriend.Localise();
                // May start the one-off privacy fetch, and then returns the cached value (false at
                // first).
                m_AllowFriendRequests = AllowFriendRequest();
                m_ApproveFriend = false;

                var person = FriendsManager.GetPerson(SouqaId);
                // No person record, or friendship none, enables sending; pending enables
                // approving; any other friendship state disables the entry.
                if (person != null)
                {
                    if (person.Friendship == Brivator.Friend.eState.none)
                    {
                        SetEnabled(true);
                    }
                    else if (person.Friendship == Brivator.Friend.eState.pending)
                    {
                        SetEnabled(true);
                        m_ApproveFriend = true;
                    }
                    else
                    {
                        SetEnabled(false);
                    }
                }
                else
                {
                    SetEnabled(true);
                }

                LocalisedText = m_ApproveFriend ? m_ApproveString : m_AddString;
                break;
            case State.Kick:
                //Only if we own the current area
                AddVisiblityTags("sv.owns_area");
                break;
            case State.Animation:
                m_InteractString = LocalisationKeys.InteractionAnimation.Localise();
                m_UnblockInteractString = LocalisationKeys.InteractCsmUnblock.Localise();

                // The label starts as Unblock when this user is already blacklisted, otherwise as
                // the normal interact text.
                m_BlockedInteractions = Services.InteractionManager.IsBlacklisted(SouqaId);
                LocalisedText = m_BlockedInteractions ? m_UnblockInteractString : m_InteractString;
                break;
        }

        // Every state gets this tag, whatever the switch above added.
        AddVisiblityTags("!show_avakin_events");
        // For example Add (2) gets priority 18 and Report (9) gets 11.
        Priority = 20 - (int)m_State;

        // Targeting the local user always disables the entry, overriding any SetEnabled(true)
        // above.
        if (SouqaId == Services.User.SouqaID)
            SetEnabled(false);
    }



    /// <summary>
    /// Builds a 128-size thumbnail URL as
    /// root/thumbnails/&lt;path&gt;&lt;category&gt;_&lt;bundle&gt;_128, with category and bundle
    /// lowercased. Areas items use type/category/subcategory/ as the path, animation-category items
    /// use type/Animation/, and all others use the bundle path. For example, type Areas, category
    /// Home, subcategory Beach and bundle Villa give
    /// root/thumbnails/Areas/Home/Beach/home_villa_128.
    /// </summary>
    private static string GetShopItemImageURL(ShopItem item)
    {
        string path = item.BundlePathAsString;
        if (item.TypeAsString.Equals(ShopItem.eType.Areas.ToString(), StringComparison.InvariantCultureIgnoreCase))
        {
            path = ZString.Format("{0}/{1}/{2}/", item.TypeAsString, item.CategoryAsString, item.SubcategoryAsString);
        }
        else if (item.CategoryAsString.Equals(ShopItemIndex.AnimationCategory.Name,

        StringComparison.InvariantCultureIgnoreCase))
        {
            path = ZString.Format("{0}/{1}/", item.TypeAsString, "Animation");
        }
        return ZString.Format("{0}/thumbnails/{1}{2}_{3}_128", Globals.RootContentDataURL, path, item.CategoryAsString.ToLower(), item.BundleName.ToLower());
    }

    /// <summary>
    /// Reads the shop list synchronously, filtered by the animation category name and the
    /// "interaction" string, and converts each item in order; an empty shop result gives an empty
    /// list.
    /// </summary>
    public static List<InteractionDocument> GetInteractionItems()
    {
        List<InteractionDocument> items = new List<InteractionDocument>();
        List<ShopItem> animationItems = Services.Shop.GetItemListSync(true, false, null, ShopItemIndex.AnimationCategory.Name, "interaction", null, null, null,
                                     null, null, null, false, false);
        for (int i = 0; i < animationItems.Count; i++)
        {
            ShopItem si = animationItems[i];
            items.Add(ShopItemToInteractionDocument(si));
        }
        return items;
    }

    /// <summary>
    /// The keys here are what InteractionDocument receives for an Animation entry; "img" is left
    /// empty because the full thumbnail URL goes in "imgDir".
    /// </summary>
    public static InteractionDocument ShopItemToInteractionDocument(ShopItem item)
    {
        Dictionary<string, object> document = new Dictionary<string, object>();
        string img_dir = GetShopItemImageURL(item);
        document.Add("imgDir", img_dir);
        document.Add("img", "");
        document.Add("id", item.ID);
        document.Add("name", item.Name);
        document.Add("desc", item.Description);
        document.Add("coins", item.Cost);
        document.Add("pick", true);
        return new InteractionDocument(InteractionDocument.Type.Animation, document);
    }

    public override bool IsExecutable()
    {
        // Cleared on every call, so a reason from an earlier failed check does not stay on the
        // tooltip.
        ToolTip = null;

        switch (m_State)
        {
            case State.Add:

                // Approving a pending request is allowed whatever the privacy setting; only
                // sending depends on AllowFriendRequest, which may still return the cached false
                // while the privacy fetch is in flight.
                if (m_ApproveFriend)
                    return true;

                if (!AllowFriendRequest())
                {
                    ToolTip = LocalisationKeys.FriendRequestDisabled;
                    return false;
                }

                return true;

            case State.Whisper:
                // The other user's setting is checked before ours, so when both block messages the
                // tooltip names the other user.
                if (!PrivacySettings.PrivateMessageCanUserReceiveMessage(SouqaId))
                {
                    ToolTip = LocalisationKeys.PrivateMessagesOtherUserDisabled;
                    return false;
                }

                if (!PrivacySettings.PrivateMessageCanWeSendReceiveMessage(SouqaId))
                {
                    ToolTip = LocalisationKeys.PrivateMessagesUserDisabled;
                    return false;
                }
                return true;
        }
        // Profile, Gift, Animation, Inspect, Kick, Like, Report and None are always executable
        // here; their availability comes from CheckForActiveChange.
        return true;
    }

    public override void Execute()
    {
        switch (m_State)
        {
            case State.Profile:
                Services.GameStateManager.Push<State_Profile>(SouqaId);
                break;

            case State.Add:
                // Makes sure a person record exists before the friend request, registering a new
                // one if needed.
                var person = FriendsManager.GetPerson(SouqaId);
                if (person == null)
                {
                    person = new Brivator.Friend(SouqaId, string.Empty, false);
                    FriendsManager.AddPerson(person);
                }
                // Read before the asynchronous callbacks; if it is null, they show m_Nickname
                // instead of the display name.
                LifeUserData userData = Services.LifeClient.GetUserData(person.SouqaID);
                if (m_ApproveFriend)
                {
                    // The entry is disabled before the approval answer arrives;
                    // CheckForActiveChange enables it again if the friendship goes back to none or
                    // pending.
                    ToggleEnabledBasedOnParent(false);
                    FriendsManager.ApproveRequest(person, (state) =>
                    {
                        if (state == FriendsManager.UIResponseState.Success)
                            Services.UIManager.ShowFeedback(LocalisationKeys.FeedbackAddedAsFriend.LocaliseWithReplacement("<USERNAME>", userData?.DisplayName ?? m_Nickname));
                    });
                }
                else
                {
                    var response = FriendsManager.SendRequest(person, (state) =>
                    {
                        switch (state)
                        {
                            case FriendsManager.UIResponseState.Success: Services.UIManager.ShowFeedback(LocalisationKeys.FeedbackFriendRequestSent.LocaliseWithReplacement("<USERNAME>", userData?.DisplayName ?? m_Nickname)); break;
                            case FriendsManager.UIResponseState.FailedDisabled: Services.UIManager.ShowFeedback(LocalisationKeys.FriendRequestDisabled.Localise()); break;
                        }
                    });

                    // The entry is disabled only when SendRequest returns something. Callback
                    // states other than Success and FailedDisabled show no feedback.
                    if (response != null)
                    {
                        ToggleEnabledBasedOnParent(false);
                    }
                }
                break;

            case State.Whisper:
                Services.LifeClient.ChatSystem.UI.SetSelectedUser(SouqaId);
                break;

            case State.Gift:
                // The gift picker opens only when no State_MarketFeed state is current; otherwise
                // this does nothing.
                if (Services.GameStateManager.GetCurrentState<State_MarketFeed>() == null)
                {
                    Services.GameStateManager.Push<State_InteractionSelection>(new State_InteractionSelection.StateData()
                    {
                        SouqaID = SouqaId,
                        TitleText = LocalisationKeys.InteractionSelectGift.Localise(),
                        ButtonText = LocalisationKeys.Buy.Localise(),
                        NoSelectionText = LocalisationKeys.InteractionNoSelection.Localise(),
                        NoItemsText = string.Empty,
                        DisplayPrices = true,
                        Items = Services.InteractionManager.Data
                    });

                    Services.NUXManager.OpenNUX(NUXManager.eActiveProgression.Gifting_Select);
                }

                break;

            case State.Animation:
                // Checked in order: a blacklisted user gets an unblock confirmation, the user
                // already in the HUD gets it reopened, an open or running interaction with someone
                // else needs confirmed cancellation before opening as sender, and anyone else
                // opens directly.
                if (Services.InteractionManager.IsBlacklisted(SouqaId))
                {
                    string title = LocalisationKeys.InteractUnblockPopupTitle.Localise();
                    string body = LocalisationKeys.InteractUnblockPopupBody.LocaliseWithReplacement("<USERNAME>", m_Nickname);
                    PopupController.ShowMessage(PopupDataFactory.eButtonType.NoYes, title, body, () => Services.InteractionManager.RemoveSouqaIdFromBlacklist(SouqaId));
                }
                else if (Services.UIInteractionHUD.OtherUserSouqaId == SouqaId)
                {
                    //ReOpen if already other user or interacting with them
                    Services.UIInteractionHUD.OpenCurrent();
                }
                else if (Services.InteractionManager.HasOpenInteractions ||
                    Services.UIInteractionHUD.CurrentContext == UIInteractionHUD.eContextView.PERFORMING_RECEIVER ||
                    Services.UIInteractionHUD.CurrentContext == UIInteractionHUD.eContextView.PERFORMING_SENDER)
                {
                    string title = LocalisationKeys.InteractCancelPopupTitle.Localise();
                    string body = LocalisationKeys.InteractCancelPopupBody.Localise();
                    PopupController.ShowMessage(PopupDataFactory.eButtonType.NoYes, title, body, () =>
                    {
                        Services.UIInteractionHUD.OnCancelClick();
                        Services.UIInteractionHUD.OpenAsSender(SouqaId);
                    });
                }
                else
                {
                    Services.UIInteractionHUD.OpenAsSender(SouqaId);

                }

                break;

            case State.Inspect:

                var controller = Services.LifeClient.GetActionController(SouqaId);
                // Prefers the user's live config and falls back to the one captured at
                // construction when the controller or config is gone.
                var config = controller != null && controller.AvakinController != null && controller.AvakinController.m_AvakinConfig != null ? controller.AvakinController.m_AvakinConfig : m_Config;

                if (config != null)
                    ItemManager.GetConfigItems(config).ContinueWith(StateInspectCallback);
                else
                    LogService.LogError("Avakin Interaction failed to inspect avakin as could not find config");
                break;

            case State.Kick:
                // The kick request is sent first, and then the context menu is minimised.
                Services.LifeClient.RequestKickUser(SouqaId);
                Services.ContextInteractionManager.ForceMinimise();

                break;

            case State.Like:
                break;

            case State.Report:
                //Reporting
                Dictionary<string, object> additionals = new Dictionary<string, object>
                {
                    ["log"] = Services.Main.ReportEventLogCallback(),
                    ["sfs_language"] = Services.LifeClient.LanguageSelection.Selection
                };

                // The report data is built with the event log and language selection, and
                // OnUserReportReady pushes the reporting state once it is ready.
                new Data_UserReporting(SouqaId, DataReport.eReportLocation.inscene_csm, additionals, OnUserReportReady);
                break;
        }
    }

    private static void OnUserReportReady(DataReport reportData)
    {
        Services.GameStateManager.Push<State_UserReporting>(reportData);
    }

    private void StateInspectCallback(List<IItemPickerItem> currentItems)
    {
        // An empty outfit opens nothing.
        if (currentItems.Count < 1)
            return;

        int skinIndex = ShopItemIndex.Get("skin").Index();

        List<IItemPickerItem> items = new List<IItemPickerItem>(currentItems.Count);
        foreach (var item in currentItems)
        {
            // Default items, skin-subcategory items and shop items that the shop rejects are left
            // out of the inspect list.
            if (item.IsDefaultItem || item.Subcategory == skinIndex)
                continue;

            if (item is ShopItem && !Shop.ValidItemToAdd((ShopItem)item))
                continue;

            items.Add(item);
        }

        // The picker opens only if at least one item is left after filtering.
        if (items.Count != 0)
        {
            FashionInspectItemPickerGenerator.GenerateSetupData(items).ContinueWith(setupData =>
            {
                setupData.InitialData.OverrideTitle = LocalisationKeys.TheLookTitle.Localise();

                //Hide the home button on TP so that we can't back out
                Services.UIManager.TopBarManager.ToggleVisiblity("IP", false);
                Services.GameStateManager.Push<State_ItemPicker>(setupData);
            });
        }
    }

    /// <summary>
    /// Changes the enabled flag only when this entry is registered with ContextInteractionManager
    /// and the flag differs, then TriggerChange tells the entry to refresh; if it is unregistered,
    /// nothing changes.
    /// </summary>
    private void ToggleEnabledBasedOnParent(bool state)
    {
        InteractionEntry interaction = Services.ContextInteractionManager.GetInteraction(Interaction, this);
        if (interaction != null && m_Enabled != state)
        {
            SetEnabled(state);
            interaction.TriggerChange();
        }
    }

    /// <summary>
    /// Returns true when visibility or the label changed, so the caller knows to refresh. A locked
    /// interaction for this state hides the entry before any per-state rule runs.
    /// </summary>
    public override bool CheckForActiveChange()
    {
        if (Services.InteractionManager.IsInteractionLocked(m_State))
        {
            if (m_Active == false)
                return false;

            SetActive(false);
            return true;
        }

        switch (m_State)
        {
            case State.Whisper:
                // Shown while the user is found by LifeClient.GetUser and hidden otherwise;
                // ShowAsInteractable follows whether a private message is possible.
                if (Services.LifeClient.GetUser(SouqaId) != null)
                {
                    ShowAsInteractable = PrivacySettings.PrivateMessageIsAvailable(SouqaId);
                    if (!m_Active)
                    {
                        SetActive(true);
                        return true;
                    }
                }
                else if (m_Active)
                {
                    SetActive(false);
                    return true;
                }
                break;

            case State.Gift:
                if (Services.LifeClient.GetUser(SouqaId) != null)
                {
                    // Visibility follows AllowedToGift while the user is present, and the entry is
                    // hidden once they are gone.
                    bool setState = Services.InteractionManager.AllowedToGift(SouqaId);
                    if ((m_Active != setState))
                    {
                        SetActive(setState);
                        return true;
                    }
                }
                else if (m_Active)
                {
                    SetActive(false);
                    return true;
                }
                break;

            case State.Profile:
            case State.Inspect:
            case State.Report:
                // These entries are shown when the user is present and are never hidden by this
                // method.
                if (Services.LifeClient.GetUser(SouqaId) != null)
                {
                    if (!m_Active)
                    {
                        SetActive(true);
                        return true;
                    }
                }
                break;

            case State.Animation:
                if (Services.LifeClient.GetUser(SouqaId) != null)
                {
                    // The entry is hidden while the local avatar's animations are locked.
                    if (Services.LifeClient.LiveAvatar.Animation.LockAnims == true)
                    {
                        if (m_Active)
                        {
                            SetActive(false);
                            return true;
                        }
                    }
                    else
                    {
                        if (!m_Active)
                            SetActive(true);


                        //Update the blocked string
                        bool isPoked = Services.InteractionManager.IsBlacklisted(SouqaId);
                        // When the blacklist state has changed, the label is swapped between
                        // Unblock and Interact. If the entry is not found, the cached flag keeps
                        // its old value, so the next poll tries again.
                        if (m_BlockedInteractions != isPoked)
                        {
                            var interaction = Services.ContextInteractionManager.GetInteraction(Interaction, this);
                            if (interaction != null)
                            {
                                m_BlockedInteractions = isPoked;
                                LocalisedText = m_BlockedInteractions ? m_UnblockInteractString : m_InteractString;

                                interaction.DisplayName = LocalisedText;
                            }
                            return true;
                        }
                    }
                }
                else if (m_Active)
                {
                    SetActive(false);
                    return true;
                }

                return false;

            case State.Kick:
                // Kick entries change visibility only while enabled.
                if (Enabled)
                {
                    if (Services.LifeClient.GetUser(SouqaId) != null)
                    {
                        if (!m_Active)
                        {
                            SetActive(true);
                            return true;
                        }
                    }
                    else if (m_Active)
                    {
                        SetActive(false);
                        return true;
                    }
                }

                break;

            case State.Add:

                // Keeps the earlier approve flag so CheckFriendActiveState can tell whether the
                // label needs to switch between Add and Approve.
                bool state = m_ApproveFriend;
                var person = FriendsManager.GetPerson(SouqaId);

                if (person != null)
                {
                    if (person.Friendship == Brivator.Friend.eState.none)
                    {
                        ToggleEnabledBasedOnParent(true);
                        m_ApproveFriend = false;
                        return CheckFriendActiveState(state);
                    }
                    else if (person.Friendship == Brivator.Friend.eState.pending)
                    {
                        ToggleEnabledBasedOnParent(true);
                        m_ApproveFriend = true;
                        return CheckFriendActiveState(state);
                    }
                    else
                    {
                        // Any other friendship state disables the entry and reports no change.
                        ToggleEnabledBasedOnParent(false);
                    }
                }
                else
                {
                    ToggleEnabledBasedOnParent(true);
                    m_ApproveFriend = false;
                    return CheckFriendActiveState(state);
                }

                break;
        }

        return false;
    }

    private bool AllowFriendRequest()
    {
        // Checked in order: live user data, then the person record's privacy settings, then the
        // cached value. For example, a user with no live data and no settings gives false while
        // the profile fetch runs; the callback sets the cache to true if their setting turns out
        // to be Everyone.
        LifeUserData userData = Services.LifeClient.GetUserData(SouqaId);
        if (userData != null)
            return userData.FriendRequestsFrom == PrivacySettings.eOptions.Everyone;

        Person person = GetPerson();
        if (person == null)
        {
            return m_AllowFriendRequests;
        }
        if (person.UserEntry.HasFriendRequestFromSet)
        {
            return person.UserEntry.FriendRequestFrom == PrivacySettings.eOptions.Everyone;
        }
        else
        {
            AcquirePrivacySettings(person);
        }
        return m_AllowFriendRequests;
    }

    private Person GetPerson()
    {
        // Looks in the friend list first and then in the person list; if both miss, it creates and
        // registers a Friend with state none, so calling this adds a record.
        Person person = FriendsManager.GetFriend(SouqaId) ?? FriendsManager.GetPerson(SouqaId);
        if (person != null)
            return person;

        Friend friend = new Friend(SouqaId, Friend.eState.none);
        FriendsManager.AddPerson(friend);
        return friend;
    }

    private void AcquirePrivacySettings(Person person)
    {
        if (m_AcquirePrivacySettings == false)
        {
            m_AcquirePrivacySettings = true;
            // The privacy_settings key is added to the widget before the profile request, so the
            // fetch includes it.
            person.UserEntry.AddKeys(new List<string> { Data.eKeys.privacy_settings.ToString() });
            GARRAREX.WebService.WebServices.GetProfile(new GARRAREX.WebService.WebServices.ProfileGetConfig()
            {
                SouqaId = person.UserID,
                Person = person,
                Callback = AcquirePrivacySettingsCallback,
                Widgets = new List<Person.ProfileWidget>
                {
                    person.UserEntry
                }
            });
        }
    }

    private void AcquirePrivacySettingsCallback(bool success)
    {
        // A failed fetch leaves m_AcquirePrivacySettings set, so no further fetch is tried for
        // this instance.
        if (success)
        {
            m_AllowFriendRequests = AllowFriendRequest();
        }
    }

    private bool CheckFriendActiveState(bool currentState)
    {
        // While a request is pending, the entry is hidden in send mode and shown in approve mode.
        // Otherwise it is shown, and AllowFriendRequest decides whether it looks interactable. In
        // both cases a switch between send and approve mode relabels the entry.
        if (FriendsManager.IsFriendPending(SouqaId))
        {
            if (!m_ApproveFriend)
            {
                //Shouldn't show as we have a request pending
                if (m_Active == true)
                {
                    SetActive(false);
                    return true;
                }
            }
            else
            {
                if (m_Active == false)
                {
                    SetActive(true);
                    return true;
                }
            }

            // The label is rewritten only when the mode flipped since the caller's saved value;
            // true is returned even if the entry is not found.
            if (m_ApproveFriend != currentState)
            {
                InteractionEntry interaction = Services.ContextInteractionManager.GetInteraction(Interaction, this);
                if (interaction != null)
                {
                    LocalisedText = m_ApproveFriend ? m_ApproveString : m_AddString;
                    interaction.DisplayName = LocalisedText;
                }

                return true;
            }

        }
        else
        {
            if (m_Active == false)
            {
                SetActive(true);
                return true;
            }

            //Check by both privacy settings and if we have is friend enabled
            ShowAsInteractable = AllowFriendRequest();

            if (m_ApproveFriend != currentState)
            {
                InteractionEntry interaction = Services.ContextInteractionManager.GetInteraction(Interaction, this);
                if (interaction != null)
                {
                    LocalisedText = m_ApproveFriend ? m_ApproveString : m_AddString;
                    interaction.DisplayName = LocalisedText;
                }

                return true;
            }
        }

        return false;
    }
}
