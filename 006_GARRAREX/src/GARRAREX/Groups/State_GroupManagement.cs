/*
 * Shows and manages the people of one group in three tabs: members, received join requests and
 * sent invites. OnEnter pushes the panel and wires its callbacks, then builds the tab buttons. It
 * then either follows a pending deeplink to a user or opens the Members tab, and subscribes to
 * group updates; OnExit undoes the subscription, the back handler and the panel. SetState turns
 * the chosen tab into user ids and wraps each as a cell row in m_ScrollData before reloading the
 * scroller, which calls OnCellCreated for each row. Tapping a person pushes a details state whose
 * callbacks open confirmation popups that call the group data and then pop the details state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using EnhancedUI.EnhancedScroller;
using Brivator;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using static GARRAREX.LocalisationKeys;

namespace GARRAREX.Groups
{
    public class State_GroupManagement : GameStateWithStateMachine
    {
        private const string IdKey = "State_GroupManagement";

        //ID keys for the Left-Hand side buttons
        private const string MembersKey = "members";
        /// <summary>
        /// The Key constants double as the tab button ids and the ids passed to SetTopBarDetails;
        /// the Sprite constants name each button's icon.
        /// </summary>
        private const string MembersSprite = "memberlist";

        private const string ReceivedKey = "received";
        private const string ReceivedSprite = "icon_invite";

        private const string SentKey = "sent";
        private const string SentSprite = "InviteIcon";

        /// <summary>
        /// None is the default of CurrentState, so the first SetState(Members) always passes the
        /// tab-change check.
        /// </summary>
        private enum eStates
        {
            None = 0,
            Members = 1,
            Received = 2,
            Sent = 3,
        }

        /// <summary>
        /// Rows for the current tab, cleared and refilled in place by GenerateScrollData; an index
        /// here is the scroller's cell index in OnCellCreated and HighlightUser.
        /// </summary>
        private List<GroupUserCellData> m_ScrollData;

        private Panel_GroupManagement Panel { get; set; }
        /// <summary>
        /// Set only by AttachData; OnEnter uses it without a null check, so a GroupStateData must
        /// be attached before the state is entered.
        /// </summary>
        private State_Groups.GroupStateData Data { get; set; }

        private eStates CurrentState { get; set; }
        /// <summary>
        /// Set when a group update arrives while the state is not resumed, and consumed by
        /// OnResume.
        /// </summary>
        private bool RefreshUI { get; set; }

        /// <summary>
        /// Role flags cached on enter and compared again on each Members update to detect a role
        /// change.
        /// </summary>
        private bool IsAdmin { get; set; }
        private bool IsOwner { get; set; }

        public State_GroupManagement()
        {
            Id = IdKey;
        }

        /// <summary>
        /// Any object that is not a GroupStateData is ignored and Data keeps its previous value.
        /// </summary>
        public override void AttachData(object obj)
        {
            if (obj is State_Groups.GroupStateData data)
            {
                Data = data;
            }
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            // Roles are read before the panel is set up because Initialise and the visibility of
            // the admin-only tabs depend on IsAdmin.
            IsAdmin = Data.GroupData.IsAdmin();
            IsOwner = Data.GroupData.IsOwner();

            Panel = Services.UIManager.Push<Panel_GroupManagement>();
            Panel.Initialise(IsAdmin);
            Panel.OnBackAction = OnClosePressed;
            Panel.OnInviteAction = OnInviteAction;
            Panel.OnLeaveAction = OnLeavePressed;
            Panel.OnCellCreated = OnCellCreated;

            // The tab buttons must exist before a tab is selected; a deeplink that finds its user
            // takes priority over the default Members tab.
            GenerateLHSButtons();
            if (!ProcessDeeplink())
            {
                SetState(eStates.Members);
            }
            
            // Subscribed after the first tab is built; OnExit removes the same handler.
            Data.GroupData.GroupUpdateAction += OnGroupUpdateAction;
            UpdateButtonCounts();

            // The back delegate is keyed by the panel's game object, which OnExit uses to
            // deregister it.
            Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnClosePressed);
        }

        protected override void OnExit()
        {
            base.OnExit();

            // Mirrors OnEnter, so the handler and back delegate do not outlive the panel.
            Data.GroupData.GroupUpdateAction -= OnGroupUpdateAction;
            Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
            Services.UIManager.Pop<Panel_GroupManagement>();
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (Panel != null)
            {
                Panel.Show();
            }

            // The flag is cleared before refreshing so one deferred refresh covers any number of
            // updates received while suspended.
            if (RefreshUI)
            {
                RefreshUI = false;

                ForceRefresh();
            }
        }

        protected override void OnSuspend()
        {
            base.OnSuspend();

            if (Panel != null)
            {
                Panel.Hide();
            }
        }

        /// <summary>
        /// Re-checks the deeplink when the state is reset; the result is ignored, so with no
        /// matching user the current tab stays as it is.
        /// </summary>
        protected override void OnReset()
        {
            ProcessDeeplink();
        }

        /// <summary>
        /// Returns true only when a highlight was started. The deeplink is cleared before the
        /// search, so it is used once even if the user is in no list. Lists are searched in order
        /// members, received requests, sent invites; a user id found in both received and sent
        /// opens the Received tab.
        /// </summary>
        private bool ProcessDeeplink()
        {
            if (Data.GroupDeeplink == null)
            {
                return false;
            }

            // A zero or negative id is treated as no deeplink and returns before the deeplink is
            // cleared.
            if (Data.GroupDeeplink.UserId <= 0)
            {
                return false;
            }

            var userId = Data.GroupDeeplink.UserId;
            Data.GroupDeeplink = null;

            if (Data.GroupData.MemberList.Any(member => member.UserId == userId))
            {
                HighlightUser(eStates.Members, userId).Forget();
                return true;
            }
            if (Data.GroupData.ReceivedJoinRequestList.Any(request => request.UserId == userId))
            {
                HighlightUser(eStates.Received, userId).Forget();
                return true;
            }
            
            if (Data.GroupData.SentInviteList.Any(invite => invite.ReceiverId == userId))
            {
                HighlightUser(eStates.Sent, userId).Forget();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Highlights a user in a particular state on the UI
        /// </summary>
        /// <param name="state">The tab to switch to</param>
        /// <param name="userId">The user to highlight</param>
        private async UniTaskVoid HighlightUser(eStates state, long userId)
        {
            // The tab is rebuilt only when it differs; otherwise the rows already in m_ScrollData
            // are searched.
            if (CurrentState != state)
            {
                SetState(state);
            }

            // With no rows there is nothing to highlight, so no wait, scroll or details push
            // happens.
            if (m_ScrollData is { Count: > 0 })
            {
                //Must wait a couple frames for the UI to properly instantiate the cells
                await UniTask.DelayFrame(2);

                // A user missing from the rebuilt list ends the highlight quietly.
                var userIndex = m_ScrollData.FindIndex(x => x.Id == userId);
                if (userIndex < 0)
                {
                    return;
                }
                await Panel.ScrollerJumpToData(userIndex);
                // Opens the person's details exactly as a cell tap would.
                OnPersonPressed(m_ScrollData[userIndex]);
            }
        }

        /// <summary>
        /// Does nothing when the tab is unchanged unless force is set; ForceRefresh uses force to
        /// rebuild the same tab from fresh group data.
        /// </summary>
        private void SetState(eStates state, bool force = false)
        {
            if (CurrentState != state || force)
            {
                CurrentState = state;
                var data    = GetScrollData(state);
                // A null id list counts as zero.
                var countStr= (data?.Count ?? 0).ToString();
                switch (state)
                {
                    case eStates.Members:
                        // With 7 ids and a capacity of 20 this gives "7/20", which replaces
                        // <COUNT> in the localised count text.
                        var capacityStr = ZString.Format("{0}/{1}", countStr, Data.GroupData.MemberCapacity);
                        Panel.SetTopBarDetails(MembersKey, GroupsGroupMembers.Localise(), GroupsMembersCount.LocaliseWithReplacement("<COUNT>", capacityStr));
                        break;
                    case eStates.Received:
                        var receivedCount = GroupsReceivedCount.LocaliseWithReplacement("<COUNT>", countStr);
                        Panel.SetTopBarDetails(ReceivedKey, GroupsJoinRequests.Localise(), receivedCount);
                        // Empty-list texts are set only for the Received and Sent tabs; the
                        // Members tab sets none.
                        Panel.EmptyScroller.SetText(GroupsReceivedEmptyTitle, GroupsReceivedEmptySubtitle);
                        break;
                    case eStates.Sent:
                        var sentCount = GroupsSentCount.LocaliseWithReplacement("<COUNT>", countStr);
                        Panel.SetTopBarDetails(SentKey, GroupsInvitesSent.Localise(), sentCount);
                        Panel.EmptyScroller.SetText(GroupsInviteSentEmptyTitle, GroupsInviteSentEmptySubtitle);
                        break;
                }

                GenerateScrollData(data);
                // Rebuilt tabs reload with animation and start from the top rather than keeping
                // the old scroll position.
                ReloadScroller(instant: false, keepPosition: false);
            }
        }

        /// <summary>
        /// While resumed, MetaData updates are ignored and every other action rebuilds the current
        /// tab. A Members update first refreshes the cached roles when they changed. While not
        /// resumed, any action, MetaData included, only marks a refresh for OnResume.
        /// </summary>
        private void OnGroupUpdateAction(GroupData.eUpdateAction action)
        {
            if (Internal == InternalState.Resumed)
            {
                switch (action)
                {
                    case GroupData.eUpdateAction.Members:
                        if (IsOwner != Data.GroupData.IsOwner() || IsAdmin != Data.GroupData.IsAdmin())
                        {
                            IsOwner = Data.GroupData.IsOwner();
                            IsAdmin = Data.GroupData.IsAdmin();
                            // The admin-only tabs and the invite button follow the new admin flag.
                            Panel.OptionList.SetVisibility(ReceivedKey, IsAdmin);
                            Panel.OptionList.SetVisibility(SentKey, IsAdmin);
                            
                            Panel.SetInviteButton(IsAdmin);
                        }
                        break;
                    case GroupData.eUpdateAction.MetaData:
                        return;
                }
                
                ForceRefresh();
            }
            else
            {
                RefreshUI = true;
            }
        }

        /// <summary>
        /// Rebuilds the current tab and the button counts together so both reflect the latest group
        /// data.
        /// </summary>
        private void ForceRefresh()
        {
            SetState(CurrentState, true);
            UpdateButtonCounts();
        }

        /// <summary>
        /// Three tab buttons with 80 by 80 icons; each press selects its tab through SetState.
        /// </summary>
        private void GenerateLHSButtons()
        {
            List<GroupOptionButton.ButtonSetup> buttonSetups = new List<GroupOptionButton.ButtonSetup>
            {
                new GroupOptionButton.ButtonSetup
                {
                    Id            = MembersKey,
                    SpriteId      = MembersSprite,
                    SpriteSize    = new Vector2(80f, 80f),
                    OnPressAction = OnMemberPressed
                },
                new GroupOptionButton.ButtonSetup
                {
                    Id            = ReceivedKey,
                    SpriteId      = ReceivedSprite,
                    SpriteSize    = new Vector2(80f, 80f),
                    OnPressAction = OnReceivedPressed
                },
                new GroupOptionButton.ButtonSetup
                {
                    Id            = SentKey,
                    SpriteId      = SentSprite,
                    SpriteSize    = new Vector2(80f, 80f),
                    OnPressAction = OnSentPressed
                }
            };
            Panel.OptionList.InitialiseButtons(buttonSetups);
            // Received and Sent stay hidden for non-admins.
            Panel.OptionList.SetVisibility(ReceivedKey, IsAdmin);
            Panel.OptionList.SetVisibility(SentKey, IsAdmin);
        }

        private void UpdateButtonCounts()
        {
            // The Members count comes from MemberCount, while the other two use the raw list
            // sizes.
            Panel.OptionList.SetCount(MembersKey, Data.GroupData.MemberCount);
            Panel.OptionList.SetCount(ReceivedKey, Data.GroupData.ReceivedJoinRequestList.Count);
            Panel.OptionList.SetCount(SentKey, Data.GroupData.SentInviteList.Count);
        }

        private void OnMemberPressed()
        {
            SetState(eStates.Members);
        }

        private void OnReceivedPressed()
        {
            SetState(eStates.Received);
        }

        private void OnSentPressed()
        {
            SetState(eStates.Sent);
        }

        /// <summary>
        /// Only shows a confirmation; the member is removed only when the remove button is pressed.
        /// </summary>
        private void OnKickGroupMember(Brivator.Friend friend)
        {
            if (friend != null)
            {
                var removeButton = new Panel_GroupPopup.ButtonData(Remove.Localise())
                {
                    ColorText = Color.white,
                    ColorBackground = "FF5A00".FromHexString(),
                    Action = () => OnRemoveUser(friend).Forget()
                };
                Panel_GroupPopup.ShowPopup(ChatRemoveUserTitle.LocaliseWithReplacement("<USERNAME>", friend.Nickname),
                                           GroupsRemoveUserBody.Localise(), removeButton,
                                           Panel_GroupPopup.ButtonData.Cancel);
            }
        }

        /// <summary>
        /// On failure the error popup is shown only while the group feature is available; the
        /// details state is popped whether or not the removal succeeded.
        /// </summary>
        private async UniTaskVoid OnRemoveUser(Person person)
        {
            if (person != null)
            {
                if (!await Data.GroupData.RemoveMember(person.UserID))
                {
                    if (Services.GroupManager.IsFeatureAvailable)
                    {
                        GroupData.DisplayErrorPopup(GenericError, Data.GroupData.LastErrorMessage);
                    }   
                }
                m_StateMachine.PopExact<State_FriendsDetails>();
            }
        }

        /// <summary>
        /// The popup toggles the friend's current role: an admin is offered demotion, anyone else
        /// promotion.
        /// </summary>
        private void OnAdminRightChanged(Brivator.Friend friend)
        {
            //Toggle admin rights
            if (Data.GroupData.IsAdmin(friend.UserID))
            {
                var popupButton = new Panel_GroupPopup.ButtonData(GroupsDemote.Localise())
                {
                    Action = () => PromoteAdminRights(friend, false).Forget()
                };
                Panel_GroupPopup.ShowPopup(GroupsDemoteAdminTitle.LocaliseWithReplacement("<username>", friend.Nickname),
                                           GroupsDemoteAdminBody.Localise(), popupButton, Panel_GroupPopup.ButtonData.Cancel);
            }
            else
            {
                var popupButton = new Panel_GroupPopup.ButtonData(GroupsPromote.Localise())
                {
                    Action = () => PromoteAdminRights(friend, true).Forget()
                };
                Panel_GroupPopup.ShowPopup(GroupsPromoteAdminTitle.LocaliseWithReplacement("<username>", friend.Nickname),
                                           GroupsPromoteAdminBody.Localise(), popupButton, Panel_GroupPopup.ButtonData.Cancel);
            }
        }

        /// <summary>
        /// On success the details state is popped and feedback for promote or demote is shown.
        /// </summary>
        private async UniTaskVoid PromoteAdminRights(Person person, bool promote)
        {
            var status = await Data.GroupData.ChangeAdminRight(person.UserID, promote);
            if (status)
            {
                m_StateMachine.PopExact<State_FriendsDetails>();
                Services.UIManager.ShowFeedback(promote ? GroupsPromoteFeedback : GroupsDemoteFeedback);
            }
            else
            {
                // On failure nothing is shown or logged unless the group feature is available.
                if (Services.GroupManager.IsFeatureAvailable)
                {
                    GroupData.DisplayPopup(PopupDataFactory.eButtonType.Confirm,
                                           "Unfortunately this feature hasn't been implemented yet!\n" +
                                           "\n" + "Coming Phase 2");
                    LogService.LogError($"State_GroupManagement: Unable to change admin rights on user id:{person.UserID}");   
                }
            }
        }

        /// <summary>
        /// At the member limit, a tooltip is spawned at the button's rect on the details panel and
        /// no popup opens.
        /// </summary>
        private void AcceptJoinRequest(Brivator.Friend friend, FriendCellButton.Data buttonData)
        {
            if (Data.GroupData.MemberLimitReached)
            {
                var detailsPanel = Services.UIManager.Get<Panel_FriendsDetail>();
                Panel_TextTooltip.Spawn(buttonData.ToolTipRect, detailsPanel, string.Empty,
                                        GroupsMemberLimitTooltip, null);
                return;
            }

            var cancelButton = new Panel_GroupPopup.ButtonData(Cancel.Localise())
            {
                ColorBackground = Panel_GroupPopup.ButtonData.ColorWarning,
                ColorText = Color.white
            };

            var acceptButton = new Panel_GroupPopup.ButtonData(Accept.Localise())
            {
                Action = () => OnAcceptJoinAction(friend).Forget()
            };
            Panel_GroupPopup.ShowPopup(GroupsAcceptJoinTitle.LocaliseWithReplacement("<username>", friend.Nickname), 
                                       GroupsAcceptJoinBody.Localise(), acceptButton, cancelButton);
        }

        private void DeclineJoinRequest(Brivator.Friend friend)
        {
            if (friend != null)
            {
                var declineButton = new Panel_GroupPopup.ButtonData(Decline.Localise())
                {
                    ColorBackground = Panel_GroupPopup.ButtonData.ColorWarning,
                    ColorText = Color.white,
                    Action = () => OnDeclineJoinAction(friend).Forget()
                };
                Panel_GroupPopup.ShowPopup(GroupsDeclineJoinTitle.LocaliseWithReplacement("<username>", friend.Nickname),
                                           GroupsDeclineJoinBody.Localise(), declineButton,
                                           Panel_GroupPopup.ButtonData.Cancel);
            }
        }

        /// <summary>
        /// On success the tabs are rebuilt before the details state is popped. Unlike removal, the
        /// error popup here does not depend on feature availability.
        /// </summary>
        private async UniTask OnAcceptJoinAction(Person person)
        {
            if (await Data.GroupData.AcceptJoinRequest(person.UserID))
            {
                ForceRefresh();
                m_StateMachine.PopExact<State_FriendsDetails>();
            }
            else
            {
                GroupData.DisplayErrorPopup(GenericError, Data.GroupData.LastErrorMessage);
            }
        }

        private async UniTask OnDeclineJoinAction(Person person)
        {
            if (await Data.GroupData.RejectJoinRequest(person.UserID))
            {
                ForceRefresh();
                m_StateMachine.PopExact<State_FriendsDetails>();
            }
            else
            {
                GroupData.DisplayErrorPopup(GenericError, Data.GroupData.LastErrorMessage);
            }
        }

        private void CancelInviteRequest(Brivator.Friend friend)
        {
            if (friend != null)
            {
                var cancelButton = new Panel_GroupPopup.ButtonData(Yes.Localise())
                {
                    ColorBackground = Panel_GroupPopup.ButtonData.ColorWarning,
                    ColorText = Color.white,
                    Action = () => OnCancelInviteAction(friend).Forget()
                };

                Panel_GroupPopup.ShowPopup(GroupsCancelInviteTitle.LocaliseWithReplacement("<username>",
                                                  friend.Nickname),
                                           GroupsCancelInviteBody.Localise(), cancelButton, Panel_GroupPopup.ButtonData.No);
            }
        }

        /// <summary>
        /// Unlike accept and decline, no ForceRefresh is called, so the Sent tab is rebuilt only by
        /// a later group update.
        /// </summary>
        private async UniTask OnCancelInviteAction(Person person)
        {
            if (await Data.GroupData.RevokeSentInviteRequest(person.UserID))
            {
                m_StateMachine.PopExact<State_FriendsDetails>();
            }
            else
            {
                if (Services.GroupManager.IsFeatureAvailable)
                {
                    GroupData.DisplayErrorPopup(GenericError, Data.GroupData.LastErrorMessage);   
                }
            }
        }

        /// <summary>
        /// The list object is reused and always cleared, so a null or empty input leaves an empty
        /// list that ReloadScroller can still use. Ids keep their input order and each is resolved
        /// through GetPerson.
        /// </summary>
        private void GenerateScrollData(IReadOnlyCollection<long> data)
        {
            m_ScrollData ??= new List<GroupUserCellData>();
            m_ScrollData.Clear();
            if (data == null || data.Count == 0)
            {
                return;
            }
            foreach (var personId in data)
            {
                m_ScrollData.Add(new GroupUserCellData(GetPerson(personId)));
            }
        }

        /// <summary>
        /// Called by the scroller for each cell index into m_ScrollData.
        /// </summary>
        private void OnCellCreated(EnhancedScrollerCellView cell, int index)
        {
            if (cell is GroupMemberCell myCell && m_ScrollData[index] != null)
            {
                var thumbUrl = ZString.Format("user://{0}", m_ScrollData[index].Id);
                myCell.name = m_ScrollData[index].Id.ToString();
                myCell.Initialise(thumbUrl, thumbUrl, string.Empty, m_ScrollData[index]);
                // The tap handler is attached only to rows whose IsUser is false.
                if (!m_ScrollData[index].IsUser)
                {
                    myCell.OnCustomButtonPressed = OnPersonPressed;
                }

                // Member-specific details are set only for ids that are group members, so request
                // and invite rows skip this.
                if (Data.GroupData.IsMember(m_ScrollData[index].Id))
                {
                    myCell.SetGroup(Data.GroupData.GetMember(m_ScrollData[index].Id));
                }
            }
        }

        private void ReloadScroller(bool instant = true, bool keepPosition = false)
        {
            // The reload is started without awaiting, so callers continue before the scroller
            // finishes.
            Panel.Reload(m_ScrollData.CastToInterface(), instant, keepPosition).Forget();
        }

        /// <summary>
        /// An empty Received or Sent list returns null. Received entries without a user id are
        /// dropped, so the tab can hold fewer rows than requests. With 3 requests, one lacking an
        /// id, the top bar shows 2 while the tab button shows 3.
        /// </summary>
        private List<long> GetScrollData(eStates state)
        {
            switch (state)
            {
                case eStates.Members:
                    return Data.GroupData.GetMembershipIdList();
                case eStates.Received:
                    var receivedRequests = Data.GroupData.ReceivedJoinRequestList;
                    if (receivedRequests == null || receivedRequests.Count == 0)
                    {
                        return null;
                    }

                    List<long> receivedRequestsList = new(receivedRequests.Count);
                    receivedRequestsList.AddRange(receivedRequests.Where(entry => entry.HasUserId).Select(entry => entry.UserId));
                    return receivedRequestsList;
                case eStates.Sent:
                    var sentRequests = Data.GroupData.SentInviteList;
                    if (sentRequests == null || sentRequests.Count == 0)
                    {
                        return null;
                    }

                    List<long> sentRequestsList = new(sentRequests.Count);
                    sentRequestsList.AddRange(sentRequests.Select(invite => invite.ReceiverId));
                    return sentRequestsList;
            }

            return null;
        }

        /// <summary>
        /// Looks the id up first as a friend and then as a known person. Otherwise it creates a
        /// Friend holding only the id and registers it, so later lookups of the same id find that
        /// one.
        /// </summary>
        private static Friend GetPerson(long userId)
        {
            var id = userId.ToString();
            var friend = FriendsManager.GetFriend(id);
            if (friend != null)
            {
                return friend;
            }

            friend = FriendsManager.GetPerson(id);
            if (friend != null)
            {
                return friend;
            }

            friend = new Friend(id);
            FriendsManager.AddPerson(friend);
            return friend;
        }

        private void OnClosePressed()
        {
            // Closing is left to whoever supplied OnClose in the group data.
            Data.OnClose.AttemptInvoke();
        }

        /// <summary>
        /// Uses the cached IsOwner flag. An owner who is the only member gets a disband button that
        /// leaves the group. An owner with other members is sent to pick a new owner first. A
        /// non-owner gets a plain leave confirmation.
        /// </summary>
        private void OnLeavePressed()
        {
            if (IsOwner)
            {
                Panel_GroupPopup.ButtonData data;
                if (Data.GroupData.MemberCount == 1)
                {
                    data = new Panel_GroupPopup.ButtonData(GroupsDisband.Localise())
                    {
                        ColorBackground = Panel_GroupPopup.ButtonData.ColorWarning,
                        ColorText = Color.white,
                        Action = OnConfirmLeaveAction
                    };
                }
                else
                {
                    data = new Panel_GroupPopup.ButtonData(Yes.Localise())
                    {
                        Action = () =>
                        {
                            var attachData = new State_GroupUserSelect.UserSelectAttachData
                            {
                                Data          = Data,
                                SelectionType = State_GroupUserSelect.eSelectionType.OwnershipTransfer
                            };
                            m_StateMachine.Push<State_GroupUserSelect>(attachData);
                        }
                    };
                }

                Panel_GroupPopup.ShowPopup(GroupsLeaveGroupTitle,
                                           Data.GroupData.MemberCount == 1
                                               ? GroupsDisbandGroupBody
                                               : GroupsTransferOwnershipBody, data, Panel_GroupPopup.ButtonData.No);
            }
            else
            {
                var data = new Panel_GroupPopup.ButtonData(Yes.Localise())
                {
                    Action = OnConfirmLeaveAction
                };

                Panel_GroupPopup.ShowPopup(GroupsLeaveGroupTitle, GroupsLeaveGroupBody, data,
                                           Panel_GroupPopup.ButtonData.No);
            }

            // Shared by the disband and leave buttons; the leave itself is carried out by the
            // OnGroupAction handler.
            void OnConfirmLeaveAction()
            {
                Data.OnGroupAction.AttemptInvoke(State_Groups.GroupStateData.eAction.LeaveGroup, Data.GroupData);
            }
        }

        private void OnInviteAction()
        {
            // The invite limit is checked before the member limit, so at most one tooltip appears,
            // anchored to the invite button.
            if (Data.GroupData.InviteLimitReached)
            {
                Panel_TextTooltip.Spawn(Panel.BtnInviteRectT, Panel, string.Empty, GroupsInviteLimitTooltip);
                return;
            }

            if (Data.GroupData.MemberLimitReached)
            {
                Panel_TextTooltip.Spawn(Panel.BtnInviteRectT, Panel, string.Empty, GroupsMemberLimitTooltip);
                return;
            }

            // The invite state is pushed only when the state machine has none, so repeated presses
            // do not stack it.
            if (m_StateMachine.GetState<State_GroupInviteUsers>() == null)
            {
                m_StateMachine.Push<State_GroupInviteUsers>(Data);
            }
        }

        private void OnPersonPressed(GroupUserCellData data)
        {
            // Rows without a Person are ignored. The pushed details state gets callbacks that lead
            // back to the popups in this class.
            if (data.Person != null)
            {
                var loadData = new FriendsDetailGroup(data.Person, Data.GroupData, null)
                {
                    OnRemoveFromGroupAction    = OnKickGroupMember,
                    OnAdminRightsAction        = OnAdminRightChanged,
                    OnAcceptJoinRequest        = AcceptJoinRequest,
                    OnDeclineJoinRequest       = DeclineJoinRequest,
                    OnCancelInviteRequest      = CancelInviteRequest,
                };
                m_StateMachine.Push<State_FriendsDetails>(loadData);
            }
        }
    }
}
