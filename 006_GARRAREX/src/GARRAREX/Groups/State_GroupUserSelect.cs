/*
 * Shows a pushed panel where the user picks people, either friends to invite to a group or another
 * member to receive group ownership. AttachData has to run before the state is entered: otherwise
 * SelectionType is still None and building SetupData throws. OnEnter wires the panel callbacks,
 * builds the list, locks notifications and subscribes to friend or group changes, and OnExit
 * undoes all of that. GenerateData rebuilds m_ScrollData from friends or members that match
 * FilterUserName, while cell taps toggle entries in m_SelectedData. OnAddPressed then sends the
 * invites or the ownership transfer asynchronously and reacts to each response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using EnhancedUI.EnhancedScroller;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;

namespace GARRAREX.Groups
{
    public class State_GroupUserSelect : State
    {
        /// <summary>
        /// Holds the localised panel texts for one selection type. OwnershipTransfer leaves
        /// EmptyTitle and EmptySubtitle null, and None or any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public class SetupData
        {
            public string Title { get; }
            public string Description { get; }
            public string AddButton { get; }
            public string EmptyTitle { get; }
            public string EmptySubtitle { get; }
            
            public SetupData(eSelectionType type)
            {
                switch (type)
                {
                    case eSelectionType.Invite:
                        Title         = LocalisationKeys.InviteFriends.Localise();
                        Description   = LocalisationKeys.GroupsInviteDescription.Localise();
                        AddButton     = LocalisationKeys.InviteButton.Localise();
                        EmptyTitle    = LocalisationKeys.ChatEmptyAddFriendsTitle.Localise();
                        EmptySubtitle = LocalisationKeys.ChatEmptyAddFriendsSubtitle.Localise();
                        break;
                    case eSelectionType.OwnershipTransfer:
                        Title       = LocalisationKeys.ChatAddNewOwnerTitle.Localise();
                        Description = LocalisationKeys.ChatAddNewOwnerDescription.Localise();
                        AddButton   = LocalisationKeys.ChatAddNewOwnerButton.Localise();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(type), type, null);
                }
            }
        }

        /// <summary>
        /// Payload that AttachData expects; an object of any other type is ignored and leaves the
        /// previous values in place.
        /// </summary>
        public class UserSelectAttachData
        {
            public State_Groups.GroupStateData Data { get; set; }
            public eSelectionType SelectionType { get; set; }
        }
        
        public enum eSelectionType
        {
            /// <summary>
            /// None is the value before AttachData runs, and SetupData, GenerateData and the
            /// throwing switches all reject it.
            /// </summary>
            None  = -1,
            Invite,
            OwnershipTransfer
        }

        private const string                    IdKey             = "State_GroupUserSelect";

        private Panel_GroupUserSelect                        m_Panel;
        private List<GroupUserSelectionData>                 m_ScrollData;
        /// <summary>
        /// Chosen entries, matched by Id. GenerateData clears only m_ScrollData, so selections
        /// survive filtering and reloads; the only place that clears this list is the invite
        /// failure path.
        /// </summary>
        private readonly List<GroupUserSelectionData>        m_SelectedData = new List<GroupUserSelectionData>(10);
        /// <summary>
        /// Every selection cell handed to OnCellCreated, so a view can later be found by user Id.
        /// The list only grows, which is why GetActiveCell also checks activeInHierarchy.
        /// </summary>
        private readonly List<GroupUserSelectionCell>        m_Cells        = new List<GroupUserSelectionCell>(8);
        
        private State_Groups.GroupStateData Data        { get; set; }
        private eSelectionType              SelectionType { get; set; } = eSelectionType.None;
        /// <summary>
        /// Trimmed, lowercased search text, or null when cleared. It is matched as a substring of
        /// each lowercased nickname.
        /// </summary>
        private string FilterUserName { get; set; }
        /// <summary>
        /// Set on every GenerateData: the group's AvailableSlots for invites, and 1 for ownership
        /// transfer.
        /// </summary>
        private int MaxSelectionCount { get; set; }

        public State_GroupUserSelect()
        {
            Id = IdKey;
        }

        public override void AttachData(object obj)
        {
            if (obj is UserSelectAttachData attachData)
            {
                Data            = attachData.Data;
                SelectionType   = attachData.SelectionType;
            }
        }

        protected override void OnEnter()
        {
            // Show the user selection panel
            m_Panel = Services.UIManager.Push<Panel_GroupUserSelect>();
            // Throws if AttachData did not supply a valid SelectionType.
            m_Panel.Initialise(new SetupData(SelectionType));
            m_Panel.OnCellCreated       = OnCellCreated;
            m_Panel.OnAddAction         = OnAddPressed;
            m_Panel.OnCancelAction      = OnCancelPressed;
            m_Panel.OnFilterInputEnded  = OnFilterInputEnded;

            // Must run before ShowSearchBar and OnFinaliseSelection, because it creates
            // m_ScrollData and both of those read its Count.
            GenerateData(false, false);
            m_Panel.ShowSearchBar(m_ScrollData.Count);

            OnFinaliseSelection();
            
            // Block any new notifications appearing
            Services.UIManager.NotificationManager.Lock(this);

            // Only one event is subscribed, depending on the mode; OnExit removes both, which is
            // harmless because removing a handler that was never added does nothing.
            switch (SelectionType)
            {
                case eSelectionType.Invite:
                    FriendsManager.OnFriendStateChange += OnFriendStateChange;
                    break;
                case eSelectionType.OwnershipTransfer:
                    Data.GroupData.GroupUpdateAction += OnGroupUpdateAction;
                    break;
            }
            
            // The device back action pops through OnClosePressed and is tied to the panel's
            // GameObject, so OnExit deregisters it by the same key.
            Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnClosePressed);
        }

        /// <summary>
        /// Reverses OnEnter in turn: back delegate, event handlers, notification lock and finally
        /// the panel itself.
        /// </summary>
        protected override void OnExit()
        {
            // Remove back action
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);            
            
            FriendsManager.OnFriendStateChange  -= OnFriendStateChange;
            Data.GroupData.GroupUpdateAction    -= OnGroupUpdateAction;

            // Unblock new notifications appearing
            Services.UIManager.NotificationManager.Unlock(this);            
            Services.UIManager.Pop<Panel_GroupUserSelect>(true);
        }

        private async UniTaskVoid InviteUsers(List<long> usersList)
        {
            // Counted before the request so that a failure can tell whether the set of friends
            // already in groups changed while the call was pending.
            int friendCount = Services.GroupManager.FriendsAlreadyInGroups.Count;
            
            GroupData.InviteResponse response = await Data.GroupData.SendInviteViaUserId(usersList);

            switch (response)
            {
                case GroupData.InviteResponse.Successful:
                    Services.UIManager.ShowFeedback(LocalisationKeys.GroupsInvitesSent);
                    // A successful invite closes this state through PopExact.
                    OnCancelPressed();
                    break;
                case GroupData.InviteResponse.SuccessfulWithErrors:
                    GroupData.DisplayPopup(PopupDataFactory.eButtonType.Confirm, LocalisationKeys.GroupsInviteSuccessWithErrors);
                    Services.UIManager.ShowFeedback(Localisation.GetText("Groups_InvitesSent"));
                    OnCancelPressed();
                    break;
                case GroupData.InviteResponse.AlreadySent:
                    GroupData.DisplayPopup(PopupDataFactory.eButtonType.Confirm, LocalisationKeys.GroupsInviteAlreadySent);
                    break;
                case GroupData.InviteResponse.FailureInviteLimitReached:
                    // The state closes before the error popup appears, so the popup is not left
                    // above the selection panel.
                    OnClosePressed();
                    GroupData.DisplayErrorPopup(LocalisationKeys.GroupsInviteLimitReached, Data.GroupData.LastErrorMessage);
                    break;
                case GroupData.InviteResponse.Failure:
                case GroupData.InviteResponse.FailureInvitesNotSent:
                    GroupData.DisplayPopup(PopupDataFactory.eButtonType.Confirm, LocalisationKeys.GroupsInviteFailed);
                    
                    // If the count moved, the selection is dropped and the list is rebuilt in
                    // place, so each entry's HasGroup flag reflects the new group membership.
                    if (friendCount != Services.GroupManager.FriendsAlreadyInGroups.Count)
                    {
                        m_SelectedData.Clear();
                        GenerateData(true, true);
                    }
                    break;
                case GroupData.InviteResponse.FailureRequest:
                    GroupData.DisplayErrorPopup(LocalisationKeys.GenericError, Data.GroupData.LastErrorMessage);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

        }

        /// <summary>
        /// On success the state does not pop itself; it raises the LeaveGroup action through
        /// Data.OnGroupAction. A Locked response is silently ignored, and any unlisted response
        /// shows the generic error.
        /// </summary>
        private async UniTaskVoid TransferOwnership(long userId)
        {
            GroupData.TransferOwnershipResponse response = await Data.GroupData.TransferOwnership(userId);

            switch (response)
            {
                case GroupData.TransferOwnershipResponse.Successful:
                    Data.OnGroupAction.AttemptInvoke(State_Groups.GroupStateData.eAction.LeaveGroup, Data.GroupData);
                    break;
                case GroupData.TransferOwnershipResponse.FailureTransferToMember:
                    GroupData.DisplayErrorPopup(LocalisationKeys.GroupsTransferOwnershipError, Data.GroupData.LastErrorMessage);
                    break;
                case GroupData.TransferOwnershipResponse.Locked:
                    break;
                default:
                    GroupData.DisplayErrorPopup(LocalisationKeys.GenericError, Data.GroupData.LastErrorMessage);
                    break;
            }
        }

        /// <summary>
        /// Refills m_ScrollData for the current mode and filter, then reloads the scroller. For
        /// invites, friends are sorted by CompareOnlineTimes and favourites are moved to the front.
        /// Example: B is online, while A (a favourite) and C are offline with A accessed more
        /// recently. The sort gives B, A, C and the final list is A, B, C. When there are no
        /// friends, SetUserCount is not called.
        /// </summary>
        private void GenerateData(bool instant, bool keepPosition)
        {
            m_ScrollData ??= new List<GroupUserSelectionData>();
            m_ScrollData.Clear();
            
            switch (SelectionType)
            {
                case eSelectionType.Invite:
                    MaxSelectionCount = Data.GroupData.AvailableSlots;
                    
                    if (FriendsManager.FriendsCount > 0)
                    {
                        // Sort friends
                        List<Friend> friends = new List<Friend>(FriendsManager.FriendsList);
                        friends.Sort(CompareOnlineTimes);
                        
                        // Find any favourites
                        List<Friend> favourites = friends.FindAll(f => Services.User.FavouriteFriends.Contains(f.SouqaID));

                        // Put any favourites first
                        if (favourites.Count > 0)
                        {
                            foreach (Friend friend in favourites)
                            {
                                // Removed even when the filter rejects the favourite, so the
                                // second loop can neither add it twice nor bring back a
                                // filtered-out favourite.
                                friends.Remove(friend);

                                if (CanInviteFriend(friend))
                                {
                                    bool hasGroup = Services.GroupManager.FriendInGroup(friend.UserID);
                                    m_ScrollData.Add(new GroupUserSelectionData(friend).SetHasGroup(hasGroup));
                                }
                            }
                        }
                        
                        // As friends are already sorted, then just add filtered ones as usual
                        if (friends.Count > 0)
                        {
                            foreach (Friend friend in friends.Where(CanInviteFriend))
                            {
                                bool hasGroup = Services.GroupManager.FriendInGroup(friend.UserID);
                                m_ScrollData.Add(new GroupUserSelectionData(friend).SetHasGroup(hasGroup));
                            }
                        }

                        m_Panel.SetUserCount(m_ScrollData.Count, true);
                    }
                    break;
                case eSelectionType.OwnershipTransfer:
                    MaxSelectionCount = 1;
                    
                    // Members flagged IsUser are skipped. The name filter is applied inline
                    // because CanInviteFriend holds the invite rules.
                    foreach (GroupMember member in Data.GroupData.MemberList.Where(member => !member.IsUser))
                    {
                        Friend person = GroupData.GetPerson(member.UserId);
                        bool   filterOk = string.IsNullOrEmpty(FilterUserName) || person.Nickname.ToLower().Contains(FilterUserName);
                        
                        if (filterOk)
                        {
                            // Ownership rows hide the online status indicator.
                            m_ScrollData.Add(new GroupUserSelectionData(person).SetShowStatus(false));
                        }
                    }

                    m_Panel.SetUserCount(m_ScrollData.Count, false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            ReloadScroller(instant, keepPosition);
        }

        /// <summary>
        /// Sorts online friends first, then the most recently accessed, with a descending ordinal
        /// SouqaID as the final tie-break so the order is stable. Example: if x is online and y is
        /// offline, false.CompareTo(true) gives -1, so x sorts first.
        /// </summary>
        private static int CompareOnlineTimes(Friend x, Friend y)
        {
            int result = y.Online.CompareTo(x.Online);
            if (result != 0) 
                return result;
            
            return x.LastAccessed == y.LastAccessed ? 
                String.CompareOrdinal(y.SouqaID, x.SouqaID) :
                y.LastAccessed.CompareTo(x.LastAccessed);
        }
        
        /// <summary>
        /// The group's own invite rule is checked before the name filter. The filter passes every
        /// friend when it is null or empty.
        /// </summary>
        private bool CanInviteFriend(Person friend)
        {
            if (!Data.GroupData.CanInviteFriend(friend))
            {
                return false;
            }
            
            return string.IsNullOrEmpty(FilterUserName) || friend.Nickname.ToLower().Contains(FilterUserName);
        }

        private void ReloadScroller(bool instant = true, bool keepPosition = false)
        {
            // The reload is fire-and-forget, and its result is not awaited.
            m_Panel.Reload(GARRAREXAbstractScrollData.CastToInterface<GroupUserSelectionData>(m_ScrollData), instant, keepPosition).Forget();
        }

        /// <summary>
        /// Runs for each cell the scroller sets up. It restores the checked state from
        /// m_SelectedData by Id, because the cell views are rebuilt on reload and keep no selection
        /// of their own.
        /// </summary>
        private void OnCellCreated(EnhancedScrollerCellView cell, int index)
        {
            if (!(cell is GroupUserSelectionCell settingsCell))
                return;

            if(!m_Cells.Contains(settingsCell))
                m_Cells.Add(settingsCell);

            GroupUserSelectionData selectionData = m_ScrollData[index];

            bool selected = m_SelectedData.Find(x => x.Id == selectionData.Id) != null;

            // The GameObject is renamed to the user Id, which makes cells identifiable in the
            // hierarchy.
            settingsCell.name = selectionData.Id;
            settingsCell.Initialise(selectionData, selected);
            
            switch (SelectionType)
            {
                case eSelectionType.Invite:
                    // Friends already in a group get a tooltip handler instead of a selection
                    // toggle.
                    settingsCell.OnSelectionAction = selectionData.HasGroup ? OnSelectionUnavailablePressed : OnSelectionPressed;
                    break;
                case eSelectionType.OwnershipTransfer:
                    settingsCell.OnSelectionAction = OnOwnershipSelectionPressed;
                    break;
            }
        }

        /// <summary>
        /// Returns null when no live cell currently shows that Id, for example after it scrolled
        /// out of view.
        /// </summary>
        private GroupUserSelectionCell GetActiveCell(string id)
        {
            return m_Cells.Find(cell => cell.Data.Id == id && cell.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Toggles one entry. The limit is checked only when adding. Example: with 2 available
        /// slots and 2 already chosen, a third tap opens a NUX message with MemberCapacity
        /// substituted for &lt;SIZE&gt;, and nothing changes.
        /// </summary>
        private void OnSelectionPressed(GroupUserSelectionCell cell)
        {
            GroupUserSelectionData selectData = m_SelectedData.Find(m => m.Id == cell.Data.Id);

            if (selectData == null)
            {
                // Just add extra friends
                if (m_SelectedData.Count >= MaxSelectionCount)
                {
                    string text = LocalisationKeys.ChatMaxGroupSizeExisting.LocaliseWithReplacement("<SIZE>", Data.GroupData.MemberCapacity.ToString());
                    Services.NUXManager.OpenNUX(new []{text});
                    return;
                }
            
                m_SelectedData.Add(cell.Data);    
                cell.SetSelection(true);
            }
            else
            {
                m_SelectedData.Remove(selectData);
                cell.SetSelection(false);
            }

            OnFinaliseSelection();
        }

        private void OnSelectionUnavailablePressed(GroupUserSelectionCell cell)
        {
            // Empty title, so only the unavailable message is shown, anchored to the cell's
            // tooltip rect.
            Panel_TextTooltip.Spawn(cell.ToolTipRect, m_Panel, String.Empty, LocalisationKeys.GroupsInviteUnavailableTooltip.Localise());
        }
        
        /// <summary>
        /// Makes the list single-choice. Any previous owner pick is removed and its visible cell
        /// unchecked. Tapping the same person again ends with nothing selected; tapping someone
        /// else falls through to OnSelectionPressed, where the count is now 0 and below the limit
        /// of 1.
        /// </summary>
        private void OnOwnershipSelectionPressed(GroupUserSelectionCell cell)
        {
            if (m_SelectedData.Count == 1)
            {
                // Switch the selection Data
                GroupUserSelectionData oldData = m_SelectedData[0];
                m_SelectedData.RemoveAt(0);
                
                GroupUserSelectionCell oldSelectedCell = GetActiveCell(oldData.Id);
                oldSelectedCell?.SetSelection(false);
                
                if (oldData.Id == cell.Data.Id)
                {
                    OnFinaliseSelection();
                    return;
                }
            }

            // Add new owner
            OnSelectionPressed(cell);
        }

        /// <summary>
        /// The add button is interactive only with at least one selection. The count is shown
        /// against the number of listed entries for invites and against 1 for ownership transfer.
        /// </summary>
        private void OnFinaliseSelection()
        {
            bool invitePlural  = m_SelectedData.Count > 0;
            m_Panel.SetAddButtonInteractive(invitePlural);
            
            switch (SelectionType)
            {
                case eSelectionType.Invite:
                    m_Panel.SetSelectedCount(m_SelectedData.Count, m_ScrollData.Count);
                    break;
                case eSelectionType.OwnershipTransfer:
                    m_Panel.SetSelectedCount(m_SelectedData.Count, 1);
                    break;
            }
        }

        /// <summary>
        /// Text such as "  Ann " becomes "ann" and triggers a rebuild. Empty or whitespace input
        /// rebuilds only if a filter was active, so repeated empty searches cost nothing.
        /// </summary>
        private void OnFilterInputEnded(string inputName)
        {
            if (!string.IsNullOrWhiteSpace(inputName))
            {
                inputName = inputName.Trim();
            
                if (!string.IsNullOrEmpty(inputName))
                {
                    inputName = inputName.ToLower();
                }

                FilterUserName = inputName;
            
                GenerateData(true, true);
            }
            else if (!string.IsNullOrEmpty(FilterUserName))
            {
                FilterUserName = null;
                GenerateData(true, true);
            }
        }
        
        private void OnFriendStateChange(Friend friend, Friend.eState stateFrom, Friend.eState stateTo, bool userAction)
        {
            // Only changes into or out of the friend state matter here.
            if (stateTo != Friend.eState.friend && stateFrom != Friend.eState.friend)
            {
                return;
            }
            
            if (stateFrom == Friend.eState.friend)
            {
                // Friend is no longer a friend, remove from list and reload
                GroupUserSelectionData selectData = m_SelectedData.FirstOrDefault(personData => personData.Person.UserID == friend.UserID);
                // If the former friend was not selected, selectData is null, and removing it does
                // nothing.
                m_SelectedData.Remove(selectData);
                OnFinaliseSelection();
            }
            
            // We'll catch friends added by refreshing the whole list
            GenerateData(true, true);
        }

        private void OnGroupUpdateAction(GroupData.eUpdateAction action)
        {
            if(action != GroupData.eUpdateAction.Members)
                return;

            // With just one member left there is no one to take ownership, so the state closes and
            // explains why.
            if (Data.GroupData.MemberCount == 1)
            {
                OnCancelPressed();
                GroupData.DisplayPopup(PopupDataFactory.eButtonType.Confirm, LocalisationKeys.GroupsLastMemberLeft);
                return;
            }

            // Drops the pending pick if that member left the group, so the transfer cannot target
            // a non-member.
            if (m_SelectedData.Count == 1 && !Data.GroupData.IsMember(m_SelectedData[0].Id))
            {
                m_SelectedData.RemoveAt(0);
                OnFinaliseSelection();                
            }
            
            GenerateData(true, true);
        }
        
        /// <summary>
        /// Closes through the owning manager's generic Pop, unlike OnCancelPressed, which pops this
        /// state type exactly.
        /// </summary>
        private void OnClosePressed()
        {
            m_OwningManager.Pop(null, true);
        }

        private void OnAddPressed()
        {
            // With nothing selected, Add behaves like Cancel.
            if(m_SelectedData == null || m_SelectedData.Count == 0)
            {
                OnCancelPressed();
                return;
            }
            
            switch (SelectionType)
            {
                case eSelectionType.Invite:
                    List<long> usersList = new List<long>(m_SelectedData.Count);
                    // Entries without a Person are skipped, so the invite list can be shorter than
                    // the selection.
                    usersList.AddRange(m_SelectedData.Where(selectData => selectData.Person != null).Select(selectData => selectData.Person.UserID));
                    InviteUsers(usersList).Forget();
                    break;
                case eSelectionType.OwnershipTransfer:
                    // Ownership transfer allows only one selection, so the first entry is the
                    // chosen member.
                    TransferOwnership(m_SelectedData[0].Person.UserID).Forget();
                    break;
            }
        }
        
        private void OnCancelPressed()
        {
            m_OwningManager.PopExact<State_GroupUserSelect>();
        }
    }
}
