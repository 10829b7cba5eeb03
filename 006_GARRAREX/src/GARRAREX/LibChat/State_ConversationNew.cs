/*
 * Drives the screen for picking friends to start a direct or group chat thread. It runs as a state
 * on a state machine, and AttachData must supply the thread before entry. OnEnter builds the panel
 * and wires its callbacks only for draft threads. The visible list is rebuilt from the friends
 * manager when the filter text or a friendship changes, while m_SelectedPeople keeps choices
 * across rebuilds, matched by Id. For groups, a typed name is checked by a web request, and
 * CanCreateThread combines selection, name state and icon colours to decide whether the continue
 * button is enabled.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using LibChat.API;
using GARRAREX.UI;
using GARRAREX.UI.Data;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator;
using UnityEngine;

namespace GARRAREX.LibChat
{


    public class State_ConversationNew : StateWithStateMachine
    {
        private const string IdKey = "State_ConversationNew";

        private const float PersonCellSize = 128f;
        private const string PersonCellIdentifier = "Person";

        private Panel_ConversationNew m_Panel;
        private Panel_ChatColour m_PanelColour;

        /// <summary>
        /// Set by AttachData; OnEnter dereferences it with no null check, so a ChatThread must be
        /// attached before the state is entered.
        /// </summary>
        private ChatThread m_NewConversation;
        /// <summary>
        /// Rows currently given to the panel; cells index into it by position, so it must match
        /// what the panel was last reloaded with.
        /// </summary>
        private List<SelectablePersonScrollData> m_PeopleData;
        /// <summary>
        /// Lives apart from m_PeopleData so a person selected and then filtered out of view stays
        /// selected.
        /// </summary>
        private List<SelectablePersonScrollData> m_SelectedPeople = new List<SelectablePersonScrollData>(10);

        /// <summary>
        /// Pending group name; trimmed before validation, then replaced by the text returned with
        /// the validation response.
        /// </summary>
        private string m_TempGroupName;
        private bool m_IsGroupNameValid;
        /// <summary>
        /// True while a validation request is outstanding; CanCreateThread refuses live threads
        /// during that time.
        /// </summary>
        private bool m_IsValidatingName;
        private bool m_IgnoreGroupNameCheck;

        private string m_FilterUserName;
        /// <summary>
        /// Size of the unfiltered list, only updated when no filter is active, so the panel can
        /// show the total while filtered.
        /// </summary>
        private int m_TotalUserCount;

        private string[] m_ThreadIconColors;

        /// <summary>
        /// Overwritten on entry from the thread's MaxMembers and, for drafts, reduced by one:
        /// MaxMembers 16 allows 15 selections.
        /// </summary>
        private int m_MaxGroupSize = 16;

        public State_ConversationNew()
        {
            Id = IdKey;
        }

        /// <summary>
        /// Objects that are not a ChatThread are ignored, leaving any earlier thread in place.
        /// </summary>
        public override void AttachData(object obj)
        {
            if (obj is ChatThread thread)
            {
                m_NewConversation = thread;
            }
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            m_MaxGroupSize = m_NewConversation.MaxMembers;

            // Non-draft threads get no panel and go straight to OnExitPressed; m_Panel stays null,
            // so OnExit, OnSuspend and OnResume skip their panel work.
            if (m_NewConversation.IsDraft)
            {
                m_Panel = Services.UIManager.Push<Panel_ConversationNew>();
                m_Panel.Initialise(m_NewConversation.ThreadType);
                m_Panel.OnCancelAction = OnExitPressed;
                m_Panel.OnCellCreated = OnCellCreated;
                m_Panel.OnCreateConversation = OnCreateConversationPressed;
                m_Panel.OnFilterInputEnded = OnFilterInputEnded;
                m_Panel.OnGroupNameInputEnded = OnGroupNameInputEnded;

                // Must run before SetUserCount below, which reads the list it builds.
                GenerateScrollData();

                if (m_NewConversation.ThreadType == ThreadType.Group)
                {
                    m_Panel.ThreadIconChanged = OnThreadIconChanged;
                    m_Panel.SetGroupName(string.Empty);
                    m_Panel.DefaultGroupColor();

                    // Kept so CanCreateThread can compare the chosen colours with the thread's
                    // stored ones.
                    m_ThreadIconColors = m_Panel.GetGroupColors();

                    m_Panel.SetGroupIconInteractive(true);
                }

                m_MaxGroupSize--;
                m_Panel.SetUserCount(m_PeopleData.Count);
                m_Panel.SetSelectionCount(GetThreadMemberCount(), m_MaxGroupSize);

                Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnExitPressed, true);

                // Removed again in OnExit.
                Brivator.FriendsManager.OnFriendStateChange += OnFriendStateChange;

                ReloadScroller(false);
            }
            else
            {
                OnExitPressed();
            }
        }

        protected override void OnExit()
        {
            base.OnExit();

            if (m_Panel != null)
            {
                Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
                Services.UIManager.Pop<Panel_ConversationNew>();
            }

            // Runs even when no panel was made; removing a handler that was never added does
            // nothing.
            Brivator.FriendsManager.OnFriendStateChange -= OnFriendStateChange;
        }

        protected override void OnSuspend()
        {
            base.OnSuspend();

            if (m_Panel != null)
            {
                m_Panel.Hide();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (m_Panel != null)
            {
                m_Panel.Show();
            }
        }

        /// <summary>
        /// Called by the panel for a row at the given index into m_PeopleData; selection visuals
        /// come from m_SelectedPeople, so a recreated row shows its earlier choice.
        /// </summary>
        private void OnCellCreated(SelectablePersonCell cell, int index)
        {
            string trackingId = ZString.Format("user://{0}", m_PeopleData[index].Id);
            cell.name = m_PeopleData[index].Id;

            cell.Initialise(trackingId, trackingId, string.Empty, m_PeopleData[index]);

            bool selectedPerson = m_SelectedPeople.Find(person => person.Id == m_PeopleData[index].Id) != null;

            cell.SetSelected(selectedPerson);
            cell.SetMultiSelected(selectedPerson);
            cell.SetBgSelection(selectedPerson);

            // Pressing the row and pressing its selection control both toggle the same way.
            cell.OnPressed = OnSelectionPressed;
            cell.OnSelectionPressed = OnSelectionPressed;

            cell.SetChatNew(m_NewConversation.ThreadType == ThreadType.Group);
        }

        /// <summary>
        /// Direct threads create the conversation on the first pick; a repeat tap on a selected
        /// person only retries creation. Group threads toggle membership up to m_MaxGroupSize and
        /// refresh the button and counter.
        /// </summary>
        private void OnSelectionPressed(SelectablePersonScrollData data)
        {
            if(m_NewConversation.ThreadType == ThreadType.Direct)
            {
                // The cell is null when the row is not active; the selection list still changes
                // and OnCellCreated restores the visuals later.
                SelectablePersonCell cell = m_Panel.GetActiveCell<SelectablePersonCell>(data.Id);
                if (m_SelectedPeople.Find((m) => m.Id == data.Id) == null)
                {
                    m_SelectedPeople.Add(data);

                    if (cell != null)
                    {
                        cell.SetMultiSelected(true);
                        cell.SetSelected(true);
                        cell.SetBgSelection(true);
                    }
                }

                OnCreateConversationPressed();
            }
            else
            {
                SelectablePersonCell cell = m_Panel.GetActiveCell<SelectablePersonCell>(data.Id);

                SelectablePersonScrollData otherData = m_SelectedPeople.Find((m) => m.Id == data.Id);
                if (otherData == null)
                {
                    // With m_MaxGroupSize 15 and 15 members counted, the message gets "15" for
                    // <SIZE> and nobody is added.
                    if (GetThreadMemberCount() >= m_MaxGroupSize)
                    {
                        string message = Localisation.GetTextWithReplacements(m_NewConversation.IsDraft ? "Chat_MaxGroupSize_New" : "Chat_MaxGroupSize_Existing",
                            new KeyValuePair<string, string>("<SIZE>", m_MaxGroupSize.ToString()));

                        Services.NUXManager.OpenNUX(new string[] { message }, null, null, null, null, null, null);
                        return;
                    }

                    m_SelectedPeople.Add(data);

                    if(cell != null)
                    {
                        cell.SetMultiSelected(true);
                        cell.SetSelected(true);
                        cell.SetBgSelection(true);
                    }
                }
                else
                {
                    m_SelectedPeople.Remove(otherData);

                    if (cell != null)
                    {
                        cell.SetMultiSelected(false);
                        cell.SetSelected(false);
                        cell.SetBgSelection(false);
                    }
                }

                m_Panel.SetContinueBtnInteractive(CanCreateThread());
                m_Panel.SetSelectionCount(GetThreadMemberCount(), m_MaxGroupSize);
            }
        }

        /// <summary>
        /// Drafts count only the selection; other threads add their existing members, so 3 selected
        /// plus 4 in UserList gives 7.
        /// </summary>
        private int GetThreadMemberCount()
        {
            int userCount = m_SelectedPeople.Count;

            if(!m_NewConversation.IsDraft)
            {
                userCount += m_NewConversation.UserList.Count;
            }

            return userCount;
        }

        /// <summary>
        /// Draft: with no name, needs at least one selection; with a name, needs both a selection
        /// and a validated name. Live: an unchanged name falls back to the selection, a pending or
        /// rejected name gives false, otherwise true.
        /// </summary>
        private bool CanCreateThread()
        {
            bool validUserList = m_SelectedPeople.Count > 0;

            //Check if the thread is live and its icon colours have changed
            if (m_NewConversation.IsLive && m_NewConversation.ThreadData != null && !m_NewConversation.ThreadData.IconColorMatch(m_ThreadIconColors))
            {
                validUserList = true;
            }

            if (m_IgnoreGroupNameCheck)
            {
                return validUserList;
            }

            if (string.IsNullOrEmpty(m_TempGroupName))
            {
                return validUserList;
            }

            if(m_NewConversation.IsLive)
            {
                if (!string.IsNullOrEmpty(m_TempGroupName) && m_NewConversation.Name == m_TempGroupName)
                {
                    return validUserList;
                }

                if (!m_IsGroupNameValid || m_IsValidatingName)
                {
                    return false;
                }

                // The check above has already ensured m_IsGroupNameValid is true, so this returns
                // true.
                return validUserList || m_IsGroupNameValid;
            }

            return validUserList && m_IsGroupNameValid;
        }

        /// <summary>
        /// Defaults to an instant reload; OnEnter passes false for the first fill.
        /// </summary>
        private void ReloadScroller(bool instant = true)
        {
            m_Panel.Reload(m_PeopleData.CastToInterface<SelectablePersonScrollData>(), instant, m_TotalUserCount);
        }

        /// <summary>
        /// Favourites come first and the remaining friends follow, each group sorted by
        /// CompareOnlineTimes. Each friend passes through AddPersonToEditList for filtering and
        /// exclusion.
        /// </summary>
        private void GenerateScrollData()
        {
            m_PeopleData = new List<SelectablePersonScrollData>();

            if (Brivator.FriendsManager.FriendsCount == 0)
            {
                // With no friends the list is empty and the total is zero, even while a filter is
                // set.
                m_TotalUserCount = 0;
                return;
            }

            List<Friend> friends = new List<Friend>(Brivator.FriendsManager.FriendsList);
            bool filterName = !string.IsNullOrWhiteSpace(m_FilterUserName);

            //get the favourites friends
            List<Friend> favouriteFriends = friends.FindAll(f => Services.User.FavouriteFriends.Contains(f.SouqaID));

            if (favouriteFriends.Count > 0)
            {
                favouriteFriends.Sort(CompareOnlineTimes);

                for (int x = 0; x < favouriteFriends.Count; ++x)
                {
                    Friend friend = favouriteFriends[x];

                    // Removing favourites here stops them appearing a second time in the main
                    // loop.
                    friends.Remove(friend);

                    AddPersonToEditList(friend, filterName);
                }
            }

            friends.Sort(CompareOnlineTimes);

            for (int x = 0; x < friends.Count; ++x)
            {
                Friend friend = friends[x];

                AddPersonToEditList(friend, filterName);
            }

            // Filtered rebuilds leave the total from the last unfiltered one.
            if (!filterName)
            {
                m_TotalUserCount = m_PeopleData.Count;
            }
        }

        private void AddPersonToEditList(Friend friend, bool filterName)
        {
            // The filter is lowercased by OnFilterInputEnded, so the match ignores case. Only
            // friends with a chat id who are not already in the thread's UserList are listed.
            if (!filterName || friend.Nickname.ToLower().Contains(m_FilterUserName))
            {
                if (Services.LibChatManager.HasChatId(friend.SouqaID))
                {
                    bool canAdd = false;
                    if (!m_NewConversation.UserList.Contains(friend.UserID))
                    {
                        canAdd = true;
                    }

                    if (canAdd)
                    {
                        m_PeopleData.Add(new SelectablePersonScrollData(friend.SouqaID, friend, PersonCellSize, PersonCellIdentifier));
                    }
                }
            }
        }

        /// <summary>
        /// Sorts by Online descending, then by more recent LastAccessed, then by SouqaID in reverse
        /// case-insensitive order. Two friends with equal Online values are ordered with the
        /// later-accessed one first.
        /// </summary>
        private static int CompareOnlineTimes(Friend x, Friend y)
        {
            int compareResult = y.Online.CompareTo(x.Online);
            if (compareResult == 0)
            {
                if (x.LastAccessed == y.LastAccessed)
                {
                    return string.Compare(y.SouqaID, x.SouqaID, System.StringComparison.OrdinalIgnoreCase);
                }

                return y.LastAccessed.CompareTo(x.LastAccessed);
            }

            return compareResult;
        }

        /// <summary>
        /// An empty selection does nothing. A direct thread closes this state and opens the thread
        /// asynchronously. A group first copies the selection into UserList, then either asks for a
        /// name or stores the name and colours and moves on to State_Conversation.
        /// </summary>
        private void OnCreateConversationPressed()
        {
            if(m_SelectedPeople.Count == 0)
            {
                return;
            }


            if(m_NewConversation.ThreadType == ThreadType.Direct)
            {
                // More than one selection is only logged; the first person is still used.
                if (m_SelectedPeople.Count != 1)
                {
                    LogService.LogError(ZString.Format("Error: There were too many people selected when trying to create a direct message chat count: {0}", m_SelectedPeople.Count));
                }

                m_OwningManager.PopExact<State_ConversationNew>();

                // Forget starts the task without awaiting it, so this method returns at once.
                OpenChatDirectMessageAsync(m_SelectedPeople[0].Person.UserID).Forget();
            }
            else if (m_NewConversation.ThreadType == ThreadType.Group)
            {
                // Clear replaces whatever UserList held with exactly the selected people.
                m_NewConversation.UserList.Clear();

                for (int x = 0; x < m_SelectedPeople.Count; ++x)
                {
                    SelectablePersonScrollData data = m_SelectedPeople[x];
                    m_NewConversation.UserList.Add(data.Person.UserID);
                }

                if (string.IsNullOrEmpty(m_TempGroupName))
                {
                    // The popup's OK focuses the name input; the state stays open.
                    FriendShared.DisplayPopup(PopupDataFactory.eButtonType.OK, Localisation.GetText("Chat_SetGroupNameQuestion"), OnSelectGroupNameInput);
                }
                else
                {
                    m_NewConversation.SetName(m_TempGroupName);
                    m_NewConversation.ThreadData = new GroupThreadData(m_TempGroupName, m_ThreadIconColors);

                    m_OwningManager.PopExact<State_ConversationNew>();
                    // Pushed relative after this state is popped, with the now-named thread as
                    // data.
                    Services.GameStateManager.Push<State_Conversation>(m_NewConversation, StateMachine.PushState.RELATIVE);
                }
            }
        }

        private async UniTask OpenChatDirectMessageAsync(long userId)
        {
            await Services.LibChatManager.OpenOrStartDirectMessageThread(userId);
        }

        private void OnThreadIconChanged(string[] colors)
        {
            m_ThreadIconColors = colors;
            m_Panel.SetContinueBtnInteractive(CanCreateThread());
        }

        /// <summary>
        /// Checks in order: a name equal to the thread's current name is accepted without a
        /// request; blank input clears the pending name and restores the thread's name; a repeat of
        /// a name already valid or being validated sends nothing; anything else starts validation.
        /// </summary>
        private void OnGroupNameInputEnded(string groupName)
        {
            if (m_NewConversation == null || m_NewConversation.Name == groupName)
            {
                m_TempGroupName = groupName;
                m_Panel.SetContinueBtnInteractive(CanCreateThread());
                return;
            }

            if (string.IsNullOrWhiteSpace(groupName))
            {
                m_TempGroupName = string.Empty;
                m_IsGroupNameValid = true;

                m_Panel.SetGroupName(m_NewConversation.Name);
                m_Panel.SetContinueBtnInteractive(CanCreateThread());
                return;
            }

            // Do not check if the name has already been checked
            if(m_TempGroupName == groupName && (m_IsGroupNameValid || m_IsValidatingName))
            {
                m_Panel.SetContinueBtnInteractive(CanCreateThread());
                return;
            }

            // Blocks the button until OnValidateGroupName reports back.
            m_Panel.SetInputState(Panel_ConversationNew.IconType.Validating);
            m_IsGroupNameValid = false;
            m_IsValidatingName = true;
            m_Panel.SetContinueBtnInteractive(false);

            m_TempGroupName = groupName.Trim();
            WebServices.ValidateTextWithSift(WebServices.eSiftType.ChatGroup, m_TempGroupName, OnValidateGroupName);
        }

        /// <summary>
        /// Flags are reset first, so every path that does not read a result ends invalid. A
        /// rejected name shows a popup whose Retry refocuses the input. The end always updates the
        /// button and icon and re-enables input.
        /// </summary>
        private void OnValidateGroupName(IWebRequest request)
        {
            m_IsGroupNameValid = false;
            m_IsValidatingName = false;

            if (request.ResponseStatus == eResponseStatus.OK)
            {
                string error;
                request.ResponseData.GetValidEntry("error", out error);

                if (string.IsNullOrEmpty(error))
                {
                    // A missing "valid" entry defaults to false.
                    request.ResponseData.GetValidEntry("valid", out m_IsGroupNameValid, false);
                    
                    if (!m_IsGroupNameValid)
                    {
                        PopupData popup = new PopupData()
                        {
                            PreferedWidth = PopupData.ExtraSmallSize.x,
                            PreferedHeight = 450,
                            VisualStyle = PopupData.Style.eTheme.White,
                            AutoDismiss = true,
                            BodyData = new PopupBodyData_Message()
                            {
                                Text = Localisation.GetText("Chat_GroupNameValidation")
                            },
                            BottomData = new PopupBottomData_ColoredButton()
                            {
                                ButtonDataList =
                                {
                                    new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.Cancel.Localise(),
                                        PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline, null, true, false, 0f),
                                    new PopupBottomData_ColoredButton.ColoredButtonData(Localisation.GetText("Retry"), "FF5A00".FromHexString(), OnSelectGroupNameInput, true, false)
                                    {
                                        m_CustomTextColor = Color.white,
                                    },
                                }
                            }
                        };

                        PopupController.Show(popup);
                    }

                    string responseObject = (string)request.AdditionalData;
                    // The pending name becomes the unescaped returned text, or empty if none came
                    // back, whether or not the name was accepted.
                    m_TempGroupName = string.IsNullOrEmpty(responseObject) ? string.Empty : responseObject.UnescapeUTF16();

                    m_Panel.SetGroupName(m_TempGroupName);
                }
                else
                {
                    LogService.LogError(ZString.Format("Error: OnValidateGroupName - Failed with error: {0}", error));
                }
            }
            else
            {
                LogService.LogError(ZString.Format("Error: OnValidateGroupName - Failed with status code: {0}", request.StatusCode));

                //Show error if rate-limited
                if(request.StatusCode == 429)
                {
                    FriendShared.DisplayPopup(PopupDataFactory.eButtonType.OK, Localisation.GetText("Chat_GroupNameRateLimit"));
                }
            }

            m_Panel.SetContinueBtnInteractive(CanCreateThread());
            m_Panel.SetInputState(m_IsGroupNameValid ? Panel_ConversationNew.IconType.Good : Panel_ConversationNew.IconType.Bad);
            m_Panel.SetInputInteractive(true);
        }

        /// <summary>
        /// Null or empty input clears the filter, so the next rebuild also refreshes the total
        /// count.
        /// </summary>
        private void OnFilterInputEnded(string inputName)
        {
            if (!string.IsNullOrEmpty(inputName))
            {
                inputName = inputName.ToLower();
            }

            m_FilterUserName = inputName;

            GenerateScrollData();
            ReloadScroller();

            m_Panel.SetUserCount(m_PeopleData.Count);
        }

        private void OnExitPressed()
        {
            // A live thread whose admin has edits that CanCreateThread accepts gets a confirm
            // popup, and OK pops the state; otherwise the state pops at once.
            if (m_NewConversation.IsLive && m_NewConversation.HasAdminRights(Services.User.UserID) && CanCreateThread())
            {
                PopupData cancelPopup = new PopupData()
                {
                    PreferedWidth = PopupData.ExtraSmallSize.x,
                    PreferedHeight = 450,
                    VisualStyle = PopupData.Style.eTheme.White,
                    AutoDismiss = true,
                    TopData = new PopupTopData_Generic()
                    {
                        Title = Localisation.GetText("Chat_UnsavedChanges")
                    },
                    BodyData = new PopupBodyData_Message()
                    {
                        Text = Localisation.GetText("Chat_UnsavedChangesQuestion"),
                    },
                    BottomData = new PopupBottomData_ColoredButton()
                    {
                        ButtonDataList =
                        {
                            new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.Cancel.Localise(),
                                PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline, null, true, false, 0f),
                            new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.Ok.Localise(), "FF5A00".FromHexString(),
                                () => m_OwningManager.PopExact<State_ConversationNew>(),
                                true, false)
                            {
                                m_CustomTextColor = Color.white,
                            },
                        },
                    },
                };

                PopupController.Show(cancelPopup);
            }
            else
            {
                m_OwningManager.PopExact<State_ConversationNew>();
            }
        }

        /// <summary>
        /// Only draft threads react, and only to changes into or out of the friend state.
        /// </summary>
        private void OnFriendStateChange(Friend friend, Friend.eState stateFrom, Friend.eState stateTo, bool userAction)
        {
            if(m_NewConversation.IsDraft)
            {
                if(stateFrom == Friend.eState.friend || stateTo == Friend.eState.friend)
                {
                    // removeSelection is true when the person stopped being a friend.
                    RemoveFromSelection(friend, stateFrom == Friend.eState.friend);
                }
            }
        }

        /// <summary>
        /// For groups, an ex-friend is dropped from the selection by UserID; the list is rebuilt
        /// and reloaded and the button is refreshed.
        /// </summary>
        private void RemoveFromSelection(Friend friend, bool removeSelection)
        {
            if(m_NewConversation.ThreadType == ThreadType.Group && removeSelection)
            {
                SelectablePersonScrollData data = m_SelectedPeople.FirstOrDefault(personData => personData.Person.UserID == friend.UserID);

                if (data != null)
                {
                    m_SelectedPeople.Remove(data);
                }
            }

            if(m_NewConversation.IsDraft || m_IgnoreGroupNameCheck)
            {
                GenerateScrollData();
                m_Panel.SetUserCount(m_PeopleData.Count);
            }

            ReloadScroller();
            m_Panel.SetContinueBtnInteractive(CanCreateThread());
        }

        private void OnSelectGroupNameInput()
        {
            m_Panel.SelectGroupNameInput();
        }
    }
}
