/*
 * Lets the user pick people for an existing chat thread in one of three modes: friends who are not
 * yet members, members without admin rights, or one member to become owner. AttachData must supply
 * the thread before OnEnter; without it, or for a draft thread, the state pops itself. OnEnter
 * pushes the panel, wires its callbacks, builds the list and subscribes to friend changes, and
 * OnExit undoes each of these. The selection lives in m_SelectedData and survives every list
 * rebuild caused by filtering or friend changes. On Add, the chosen user ids go to the thread
 * asynchronously, and on success OnUpdateAction runs and the state pops.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using EnhancedUI.EnhancedScroller;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;

namespace GARRAREX.LibChat
{
    public class State_ConversationAddUsers : State
    {
        /// <summary>
        /// Used both as the state Id and as the key for pushing and popping the loading spinner.
        /// </summary>
        const string IdKey = "State_ConversationAddUsers";

        /// <summary>
        /// Friend lists friends outside the thread, Admin lists members lacking admin rights, and
        /// Owner lists all members with single selection.
        /// </summary>
        public enum eSelectionType
        {
            Admin,
            Friend,
            Owner
        }

        Panel_ConversationAddUsers m_Panel;

        /// <summary>
        /// Rebuilt from scratch by GenerateScrollData; its indices are the scroller cell indices
        /// that OnCellCreated reads.
        /// </summary>
        List<ChatAddFriendCellDataWrapper> m_ScrollData;
        /// <summary>
        /// Kept across rebuilds, so a selected person stays selected even while a name filter hides
        /// them from m_ScrollData.
        /// </summary>
        List<ChatAddFriendCellDataWrapper> m_SelectedData = new List<ChatAddFriendCellDataWrapper>(10);

        eSelectionType m_SelectionType = eSelectionType.Friend;

        ChatThread m_EditThread;
        System.Action OnUpdateAction;
        /// <summary>
        /// Replaced by the thread's MaxMembers in OnEnter; caps the selection count in
        /// OnSelectionPressed.
        /// </summary>
        int m_MaxGroupSize = 16;

        public State_ConversationAddUsers()
        {
            Id = IdKey;
        }

        public override void AttachData(object obj)
        {
            // Any object that is not AttachData is ignored, leaving the previous thread, mode and
            // callback in place.
            AttachData data = obj as AttachData;
            if (data != null)
            {
                m_EditThread = data.EditThread;
                m_SelectionType = data.SelectionType;
                OnUpdateAction = data.OnUpdateAction;
            }
        }

        protected override void OnEnter()
        {
            // Leaving before the panel push keeps m_Panel unset, so GenerateScrollData never runs
            // against a missing thread.
            if (m_EditThread == null || m_EditThread.IsDraft)
            {
                m_OwningManager.PopExact<State_ConversationAddUsers>();
                return;
            }

            m_Panel = Services.UIManager.Push<Panel_ConversationAddUsers>(null, eShowType.SHOW, eLetterboxStyle.NONE);
            m_Panel.Initialise(m_SelectionType);

            m_Panel.OnCellCreated = OnCellCreated;

            m_Panel.OnCancelAction = OnCancelPressed;
            m_Panel.OnAddAction = OnAddPressed;
            m_Panel.OnFilterInputEnded = OnFilterInputEnded;

            // Must follow the panel push, because GenerateScrollData calls m_Panel.SetUserCount.
            GenerateScrollData();
            ReloadScroller(false);

            // Set after the first build but before OnFinaliseSelection, so the initial counter
            // shows the thread's real limit.
            m_MaxGroupSize = m_EditThread.MaxMembers;
            m_Panel.ShowSearchBar(m_ScrollData.Count);
            OnFinaliseSelection();

            // Notifications stay locked while the picker is open; OnExit unlocks with the same
            // owner.
            Services.UIManager.NotificationManager.Lock(this);

            FriendsManager.OnFriendStateChange += OnFriendStateChange;
            Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnCancelPressed);
        }

        protected override void OnExit()
        {
            if(m_Panel != null)
            {
                Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
                Services.UIManager.Pop<Panel_ConversationAddUsers>();
            }

            Services.UIManager.NotificationManager.Unlock(this);
            FriendsManager.OnFriendStateChange -= OnFriendStateChange;
        }

        void ReloadScroller(bool instant = true)
        {
            // The first load in OnEnter passes false, while rebuilds from filtering or friend
            // changes reload instantly.
            m_Panel.Reload(GARRAREXAbstractScrollData.CastToInterface(m_ScrollData), instant);
        }

        void GenerateScrollData()
        {
            // m_FilterUserName is already lowercased by OnFilterInputEnded, and null or
            // whitespace-only text means no filter.
            bool filter = !string.IsNullOrWhiteSpace(m_FilterUserName);

            m_ScrollData = new List<ChatAddFriendCellDataWrapper>();
            switch (m_SelectionType)
            {
                case eSelectionType.Owner:

                    if(m_EditThread.UserList != null && m_EditThread.UserList.Count > 0)
                    {
                        var users = m_EditThread.UserList;
                        for (var k = 0; k < users.Count; k++)
                        {
                            // GetFriend makes a placeholder for members not yet known, so every
                            // member can reach AddPersonToList.
                            AddPersonToList(GetFriend(users[k]), filter);
                        }

                        // SetUserCount is only called when the thread has members; an empty user
                        // list leaves the panel count untouched.
                        m_Panel.SetUserCount(m_ScrollData.Count, false);
                    }
                    break;

                case eSelectionType.Admin:

                    if(m_EditThread.UserList != null && m_EditThread.UserList.Count > 0)
                    {
                        var users = m_EditThread.UserList;
                        for(var k = 0; k < users.Count; k++)
                        {
                            if(!m_EditThread.HasAdminRights(users[k]))
                            {
                                AddPersonToList(GetFriend(users[k]), filter);
                            }
                        }

                        m_Panel.SetUserCount(m_ScrollData.Count, false);
                    }

                    break;

                // Favourites come first, then everyone else, each group ordered by
                // CompareOnlineTimes; e.g. an offline favourite A, online B and offline C list as
                // A, B, C.
                case eSelectionType.Friend:

                    if(FriendsManager.FriendsCount > 0)
                    {
                        var iterateList = FriendsManager.FriendsList.ToList();
                        var favourites = iterateList.FindAll(f => Services.User.FavouriteFriends.Contains(f.SouqaID));
                        if(favourites.Count > 0)
                        {
                            favourites.Sort(CompareOnlineTimes);
                            foreach(var fav in favourites)
                            {
                                // Taking each favourite out of iterateList stops it from being
                                // added a second time in the normal pass.
                                iterateList.Remove(fav);
                                AddPersonToList(fav, filter);
                            }
                        }

                        if(iterateList.Count > 0)
                        {
                            iterateList.Sort(CompareOnlineTimes);
                            foreach (var normal in iterateList)
                            {
                                AddPersonToList(normal, filter);
                            }
                        }

                        m_Panel.SetUserCount(m_ScrollData.Count, true);
                    }

                    break;
            }
        }

        void AddPersonToList(Friend friend, bool filterName)
        {
            // The filter is a substring match on the lowercased nickname, and people without a
            // chat id are never listed in any mode.
            if ((filterName && !friend.Nickname.ToLower().Contains(m_FilterUserName))
                || !Services.LibChatManager.HasChatId(friend.SouqaID))
                return;

            switch (m_SelectionType)
            {
                case eSelectionType.Owner:
                case eSelectionType.Admin:

                    // Owner and Admin list only current members, while Friend lists only
                    // non-members.
                    if (m_EditThread.UserList.Contains(friend.UserID))
                    {
                        m_ScrollData.Add(new ChatAddFriendCellDataWrapper(friend.SouqaID, friend));
                    }
                    break;
                case eSelectionType.Friend:

                    if (!m_EditThread.UserList.Contains(friend.UserID))
                    {
                        m_ScrollData.Add(new ChatAddFriendCellDataWrapper(friend.SouqaID, friend));
                    }
                    break;
            }
        }

        void OnCellCreated(EnhancedScrollerCellView cell, int index)
        {
            var personCellView = cell as SelectablePersonCell;
            if (personCellView == null) return;

            // The wrapper is looked up by index, so the scroller must be reloaded after every
            // change to m_ScrollData.
            var chatPersonData = m_ScrollData[index];
            if (chatPersonData != null)
            {
                var formattedChatPersonId = ZString.Format("user://{0}", chatPersonData.Id);

                personCellView.name = m_ScrollData[index].Id;
                personCellView.Initialise(formattedChatPersonId, formattedChatPersonId, string.Empty, chatPersonData);

                // Recycled cells get their highlight back by matching the Id against
                // m_SelectedData rather than keeping state on the cell.
                var personMatchingIdFilter = m_SelectedData.Find(person => person.Id == chatPersonData.Id) != null;
                personCellView.SetSelected(personMatchingIdFilter);
                personCellView.SetMultiSelected(personMatchingIdFilter);

                // Owner mode routes both press callbacks to the single-selection handler.
                if (m_SelectionType == eSelectionType.Owner)
                {
                    personCellView.OnPressed = OnSingleSelectionPressed;
                    personCellView.OnSelectionPressed = OnSingleSelectionPressed;
                }
                else
                {
                    personCellView.OnPressed = OnSelectionPressed;
                    personCellView.OnSelectionPressed = OnSelectionPressed;
                }

                personCellView.SetChatNew(true);
            }
        }

        #region Select/De-select

        void OnSelectionPressed(SelectablePersonScrollData data)
        {
            // The cell may be scrolled out of view and null; the selection list is still updated,
            // and OnCellCreated restores the visuals later.
            var cellView = m_Panel.GetActiveCell<SelectablePersonCell>(data.Id);

            var isPersonAlreadySelected = m_SelectedData.Find(m => m.Id == data.Id);

            if (isPersonAlreadySelected == null)
            {
                // In Friend mode the count includes existing members: with 14 members, a limit of
                // 16 and 2 selected, 16 >= 16 blocks a third pick and shows the limit message.
                if (GetCurrentSelectionCount() >= m_MaxGroupSize)
                {
                    var text = LocalisationKeys.ChatMaxGroupSizeExisting.LocaliseWithReplacement("<SIZE>", m_MaxGroupSize.ToString());
                    Services.NUXManager.OpenNUX(new string[] { text });
                    return;
                }

                // Only additions are capped; deselecting always goes through.
                m_SelectedData.Add(data as ChatAddFriendCellDataWrapper);
                if(cellView != null)
                {
                    cellView.SetMultiSelected(true);
                    cellView.SetSelected(true);
                }
            }
            else
            {
                m_SelectedData.Remove(isPersonAlreadySelected);
                if (cellView != null)
                {
                    cellView.SetMultiSelected(false);
                    cellView.SetSelected(false);
                }
            }

            OnFinaliseSelection();
        }

        void OnSingleSelectionPressed(SelectablePersonScrollData data)
        {

            // This specific selection method only has 1 selection, therefore
            // pressing another cell would de-select the current cell
            var currentSelectionCount = m_SelectedData.Count;
            if (currentSelectionCount == 1)
            {
                var personAlreadySelected = m_SelectedData[0];
                m_SelectedData.RemoveAt(0);

                // The previous cell is cleared before any new pick, so at most one cell shows as
                // selected.
                var prevCellView = m_Panel.GetActiveCell<SelectablePersonCell>(personAlreadySelected.Id);
                if (prevCellView != null)
                {
                    prevCellView.SetMultiSelected(false);
                    prevCellView.SetSelected(false);
                }

                // If pressing the same cell, then return immediately
                if (personAlreadySelected.Id == data.Id)
                {
                    OnFinaliseSelection();
                    return;
                }
            }

            // Continue onto normal selection mode
            OnSelectionPressed(data);
        }

        void OnFinaliseSelection()
        {
            // Add is only enabled with at least one selection.
            m_Panel.SetAddButtonInteractive(m_SelectedData.Count > 0);
            // The counter reads selected/1 for Owner, selected/listed for Admin, and (selected
            // plus existing members)/limit for Friend.
            switch (m_SelectionType)
            {
                case eSelectionType.Owner:
                    m_Panel.SetSelectedCount(m_SelectedData.Count, 1);
                    break;
                case eSelectionType.Admin:
                    m_Panel.SetSelectedCount(m_SelectedData.Count, m_ScrollData.Count);
                    break;
                case eSelectionType.Friend:
                    m_Panel.SetSelectedCount(m_SelectedData.Count + m_EditThread.UserList.Count, m_MaxGroupSize);
                    break;
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Looks the person up by the id's string form; if none is found, it creates a Friend with
        /// the given nickname, empty by default, and registers it so later lookups return the same
        /// object.
        /// </summary>
        static Friend GetFriend(long userId, string nickName = "")
        {
            var friend = FriendsManager.GetPerson(userId.ToString());
            if (friend != null) return friend;

            friend = new Friend(userId.ToString(), nickName, false);
            FriendsManager.AddPerson(friend);
            return friend;
        }

        int GetCurrentSelectionCount()
        {
            switch (m_SelectionType)
            {
                case eSelectionType.Owner:
                case eSelectionType.Admin:
                    return m_SelectedData.Count;
                case eSelectionType.Friend:
                    return m_SelectedData.Count + m_EditThread.UserList.Count;
            }

            // Reached only for a selection type outside the three cases.
            return 0;
        }

        /// <summary>
        /// Orders online before offline, then the most recent LastAccessed first, then SouqaID
        /// descending by ordinal order; e.g. two offline friends with LastAccessed 100 and 50 sort
        /// as 100, then 50.
        /// </summary>
        static int CompareOnlineTimes(Friend x, Friend y)
        {
            var onlineCompare = y.Online.CompareTo(x.Online);
            if (onlineCompare == 0)
            {
                if (x.LastAccessed == y.LastAccessed)
                    return string.Compare(y.SouqaID, x.SouqaID, System.StringComparison.Ordinal);
                else return y.LastAccessed.CompareTo(x.LastAccessed);
            }
            return onlineCompare;
        }
        void OnFriendStateChange(Friend friend, Friend.eState stateFrom, Friend.eState stateTo, bool userAction)
        {
            // Only reacts in Friend mode, and only to changes that enter or leave the friend
            // state.
            if (m_SelectionType != eSelectionType.Friend || (stateTo != Friend.eState.friend && stateFrom != Friend.eState.friend))
                return;

            if(stateFrom == Friend.eState.friend)
            {
                // Someone who stops being a friend is dropped from the selection, so they cannot
                // be sent in an add request.
                var userSelected = m_SelectedData.FirstOrDefault(personData => personData.Person.UserID == friend.UserID);
                m_SelectedData.Remove(userSelected);
            }

            // The list is rebuilt so new friends appear and former friends vanish, using the
            // current filter.
            GenerateScrollData();
            ReloadScroller();
        }

        /// <summary>
        /// Admin mode shows this notice instead of sending a request; its Continue button runs
        /// OnUpdateAction and closes this state.
        /// </summary>
        void ShowComingSoonPopup()
        {
            var message = "requires libchat/backend support... coming soon";

            PopupController.Show(new PopupData
            {
                PreferedWidth = PopupData.ExtraSmallSize.x,
                PreferedHeight = 450,
                VisualStyle = PopupData.Style.eTheme.White,
                AutoDismiss = true,
                BodyData = new PopupBodyData_Message { Text = message },
                BottomData = new PopupBottomData_ColoredButton
                {
                    ButtonDataList =
                    {
                        new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.Continue.Localise(), PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm, () => {
                            OnUpdateAction.AttemptInvoke();
                            m_OwningManager.PopExact<State_ConversationAddUsers>();
                        }, startupDelay: 0f)
                    }
                }
            });
        }

        /// <summary>
        /// Keeps only the requested ids that now appear in the thread's user list, then reports one
        /// person by name or several with a plural message.
        /// </summary>
        void DisplayUserAddFeedback(List<long> usersToAdd)
        {
            if (usersToAdd == null || usersToAdd.Count == 0)
            {
                return;
            }

            for (int i = 0; i < usersToAdd.Count; i++)
            {
                if (!m_EditThread.UserList.Contains(usersToAdd[i]))
                {
                    // Stepping i back after RemoveAt re-checks the element that shifted into slot
                    // i; e.g. for [5, 7] where only 7 is a member, 5 is removed and 7 is still
                    // checked. This alters the list passed in.
                    usersToAdd.RemoveAt(i);
                    i--;
                }
            }

            var count = usersToAdd.Count;
            if (count != 0)
            {
                if (count == 1)
                {
                    var friend = FriendsManager.GetFriend(usersToAdd[0].ToString());
                    if (friend != null)
                    {
                        // The processed nickname is preferred, and the raw nickname is the
                        // fallback.
                        var name = !string.IsNullOrEmpty(friend.ProcessedNickname)
                            ? friend.ProcessedNickname
                            : friend.Nickname;
                        if (!string.IsNullOrEmpty(name))
                        {
                            Services.UIManager.ShowFeedback(LocalisationKeys.ChatAddedToGroupName.LocaliseWithReplacement("<USERNAME>", name));
                            return;
                        }
                    }

                    // Used when the single person is unknown or has no usable name.
                    Services.UIManager.ShowFeedback(LocalisationKeys.ChatAddedToGroupName);
                }
                else
                {
                    Services.UIManager.ShowFeedback(LocalisationKeys.ChatAddedToGroupFriend);
                }
            }
        }
        #endregion

        #region Input Handlers

        void OnCancelPressed()
        {
            // Pops whatever state is on top, while the success paths use PopExact on this state.
            m_OwningManager.Pop();
        }

        void OnAddPressed()
        {
            if (m_SelectedData == null)
            {
                OnCancelPressed();
                return;
            }

            // Entries with no Person are skipped; if none remain, the picker closes as if
            // cancelled.
            var formattedIds = new List<long>(m_SelectedData.Count);
            foreach (var data in m_SelectedData)
            {
                if (data.Person != null)
                {
                    formattedIds.Add(data.Person.UserID);
                }
            }

            if (formattedIds.Count == 0)
            {
                OnCancelPressed();
                return;
            }

            switch (m_SelectionType)
            {
                case eSelectionType.Admin:
                    ShowComingSoonPopup();
                    return;

                case eSelectionType.Friend:
                    AsyncOnAddFriends(formattedIds).Forget();
                    break;

                case eSelectionType.Owner:
                    // In Owner mode the one selected user becomes OWNER and the current user drops
                    // to NONE in a single request.
                    AsyncOnChangeUserRole(new List<(string, global::LibChat.API.AuthLevel)>()
                    {
                        (formattedIds[0].ToString(), global::LibChat.API.AuthLevel.OWNER),
                        (Services.User.UserID.ToString(), global::LibChat.API.AuthLevel.NONE)
                    }).Forget();
                    break;

                default:
                    OnCancelPressed();
                    return;
            }
        }

        void OnFilterInputEnded(string inputName)
        {
            if (!string.IsNullOrEmpty(inputName))
            {
                // The text is lowercased once here so AddPersonToList can compare it with
                // lowercased nicknames.
                inputName = inputName.ToLower();
            }

            m_FilterUserName = inputName;
            GenerateScrollData();
            ReloadScroller();
        }
        #endregion

        #region LibChat HTTP Methods

        private string m_FilterUserName;

        /// <summary>
        /// The spinner covers the request; on failure the state stays open with the selection
        /// intact. On success, feedback is shown after the state is popped.
        /// </summary>
        public async UniTask AsyncOnAddFriends(List<long> usersToAdd)
        {
            Services.UIManager.PushSpinner(IdKey);

            // The thread API takes user ids as strings, so the longs are converted.
            var addSuccess = await m_EditThread.GroupAddUserRangeTask(usersToAdd.ConvertAll(i => i.ToString()));
            Services.UIManager.PopSpinner(IdKey);

            if (addSuccess)
            {
                OnUpdateAction.Invoke();
                m_OwningManager.PopExact<State_ConversationAddUsers>();
                DisplayUserAddFeedback(usersToAdd);
            }
        }

        /// <summary>
        /// Same spinner-then-pop flow as AsyncOnAddFriends, but with no feedback message; on
        /// failure the picker stays open.
        /// </summary>
        public async UniTask AsyncOnChangeUserRole(List<(string userID, global::LibChat.API.AuthLevel auth)> ownerToSet)
        {
            Services.UIManager.PushSpinner(IdKey);

            var setSuccess = await m_EditThread.GroupChangeUserRoles(ownerToSet);
            Services.UIManager.PopSpinner(IdKey);
            if (setSuccess)
            {
                OnUpdateAction.AttemptInvoke();
                m_OwningManager.PopExact<State_ConversationAddUsers>();
            }
        }
        #endregion

    }
}
