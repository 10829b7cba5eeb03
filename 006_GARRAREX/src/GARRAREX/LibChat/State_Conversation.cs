/*
 * Runs the chat screen as a game state. On entry it either awaits a chat maintenance check or
 * calls Initialise, which confirms the chat manager is available, starting its initialisation
 * behind a cancellable spinner if needed, then pushes the conversation panel and wires its
 * callbacks. The chat manager's threads become scroller cell data, temporary threads first.
 * Refreshes are requested through flags that ActiveUpdate consumes once per frame. A thread passed
 * to AttachData is opened, added locally or resolved on the server, and m_ActiveThread holds the
 * single open thread. Draft threads are registered on the server only when the first message is
 * sent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using GARRAREX.Async;
using GARRAREX.Metrics;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using Brivator;
using static Brivator.NotificationData;
using static Brivator.OnDemandManager;
using LibChat.API;
using UnityEngine;
using Cysharp.Text;

namespace GARRAREX.LibChat
{
    public class State_Conversation : GameStateWithStateMachine
    {
        #region --- members
        /// <summary>
        /// Serves as the state Id, the top bar toggle key and the key for every spinner push and
        /// pop in this class, so each pop targets the spinner this state pushed.
        /// </summary>
        private const string IdKey = "State_Conversation";

        /// <summary>
        /// Stays null until Initialise gets past CheckChatManager, which is why OnExit, OnSuspend
        /// and OnResume test it before use.
        /// </summary>
        private Panel_Conversation m_Panel;
        private Panel_ConversationMaintenance m_PanelMaintenance;
        /// <summary>
        /// Rebuilt in full by GenerateThreadScroller. Scroller cell indices index into this list in
        /// OnThreadCellCreated, so the panel must be given this same list, in this same order.
        /// </summary>
        private List<ThreadCellData> m_ThreadScrollerData;
        /// <summary>
        /// Set by SetRefreshThreadScroller and cleared in ActiveUpdate, so any number of refresh
        /// requests within one frame cost a single refresh.
        /// </summary>
        private bool m_ThreadRefresh;
        /// <summary>
        /// Makes RefreshThreadScroller re-sort and push the list even when SortThreadData finds it
        /// already ordered. It is cleared only after such an update runs.
        /// </summary>
        private bool m_ThreadForce;
        /// <summary>
        /// Carried from SetRefreshThreadScroller to the deferred refresh; when true the scroller
        /// keeps its position instead of scrolling to the active thread.
        /// </summary>
        private bool m_ThreadKeepPosition;

        /// <summary>
        /// Thread handed in through AttachData that is waiting to be shown or created. Each path in
        /// ShowOrCreateConversation and GenerateNewConversation that handles it sets it back to
        /// null.
        /// </summary>
        private ChatThread m_NewThreadData;
        /// <summary>
        /// The one thread whose conversation is open. Every path that replaces it first closes the
        /// previous thread with CloseThreadAsync.
        /// </summary>
        private ChatThread m_ActiveThread;
        private ChatThreadManager m_ChatManager;
        #endregion

        #region --- constructor
        public State_Conversation()
        {
            Id = IdKey;
        }
        #endregion

        #region --- StateMachine
        /// <summary>
        /// An object that is not a ChatThread, or null, is ignored, and any thread attached earlier
        /// stays pending.
        /// </summary>
        public override void AttachData(object obj)
        {
            // : usually when static stage has been clicked but may be when any panel needs to open a conversation
            var thread = obj as ChatThread;
            if (thread != null)
            {
                m_NewThreadData = thread;
            }
        }

        /// <summary>
        /// Subscribes to chat maintenance before picking a path. During maintenance,
        /// ChatMaintenance reaches Initialise only if the server check returns true; otherwise
        /// Initialise runs straight away.
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();
            // Pops the chat message notification type as the chat screen opens.
            Services.UIManager.NotificationManager.PopNotification(eNotificationType.ChatMessage);
            Services.UIManager.TopBarManager.ToggleVisiblity(Id, false);
            LibChatManager.OnMaintenanceMode += OnChatMaintenanceHandler;
            if (LibChatManager.InMaintenanceMode)
            {
                ChatMaintenance().Forget();
            }
            else
            {
                Initialise();
            }
        }

        /// <summary>
        /// Reverses what OnEnter and Initialise set up. The unsubscribes run even when Initialise
        /// never ran, because removing a delegate that was never added leaves a C# event or
        /// delegate unchanged.
        /// </summary>
        protected override void OnExit()
        {
            base.OnExit();
            Services.UIManager.TopBarManager.ToggleVisiblity(Id,true);
            MusicManager.DeregisterSceneMenuMusicObject(this);
            LibChatManager.OnMaintenanceMode -= OnChatMaintenanceHandler;
            MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenanceHandler;
            new ChatDisengage().Send();

            // exit from state without first closing :
            if (m_ActiveThread != null)
            {
                // The close is fire-and-forget because the state is going away and cannot wait for
                // it.
                m_ActiveThread.CloseThreadAsync().Forget();
            }

            if (Services.LibChatManager.ChatManager != null)
            {
                // Checked against null because the chat manager can be missing when
                // CheckChatManager failed and Initialise never subscribed.
                Services.LibChatManager.ChatManager.UnsubscribeToEvents(ThreadEvents);
            }

            if (m_Panel != null)
            {
                m_Panel.Conversation.Close();
                Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
            }

            // Both panel types are popped unconditionally, since either the conversation panel or
            // the maintenance panel may have been pushed.
            Services.UIManager.Pop<Panel_Conversation>(true);
            Services.UIManager.Pop<Panel_ConversationMaintenance>(true);
        }

        /// <summary>
        /// Runs when another state such as State_ConversationNew or State_ConversationEdit is
        /// pushed on top; OnResume shows the panel again.
        /// </summary>
        protected override void OnSuspend()
        {
            base.OnSuspend();
            if (m_Panel != null)
            {
                m_Panel.Hide(false);
            }
        }

        /// <summary>
        /// Handles three cases. A live thread is opened directly. A draft DM becomes a local
        /// temporary thread. Anything else goes to the GenerateNewConversation coroutine. PopExact
        /// closes an open edit state first so the conversation is visible.
        /// </summary>
        private void ShowOrCreateConversation()
        {
            // : addressing a thread that is either non-existent or unopened : both of these end with existing thread instance open and in view (if available)
            if (m_NewThreadData != null)
            {
                // : existing thread ?
                if (m_NewThreadData.IsLive)
                {
                    m_StateMachine.PopExact<State_ConversationEdit>();
                    OnThreadCellPressed(m_NewThreadData);
                    m_NewThreadData = null;
                    return;
                }

                // : new DM thread ?
                if (m_NewThreadData.ThreadType == ThreadType.DM && m_NewThreadData.IsDraft)
                {
                    m_StateMachine.PopExact<State_ConversationEdit>();
                    // The draft DM is only added locally; it reaches the server when the first
                    // message triggers RegisterThread.
                    m_ChatManager.AddTempThread(m_NewThreadData);
                    // Rebuilds the cell data without scheduling a refresh. The forced refresh is
                    // requested only after the thread is selected, so it scrolls to the new active
                    // thread.
                    GenerateThreadScroller(false, false);
                    OnThreadCellPressed(m_NewThreadData);
                    m_ThreadForce = true;
                    SetRefreshThreadScroller();
                    m_NewThreadData = null;
                    return;
                }

                // : otherwise, possibly exists but not opened ? find / create it
                Services.LibChatManager.StartCoroutine(GenerateNewConversation());
            }
        }

        /// <summary>
        /// A thread attached while the state was suspended is processed here, but only if
        /// Initialise had created the panel.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (m_Panel != null)
            {
                m_Panel.Show(false);
                ShowOrCreateConversation();
            }
        }

        /// <summary>
        /// Processes any pending attached thread without showing the panel, unlike OnResume.
        /// </summary>
        protected override void OnReset()
        {
            ShowOrCreateConversation();
        }

        protected override void ActiveUpdate()
        {
            base.ActiveUpdate();

            if (m_ThreadRefresh)
            {
                // The flag is cleared before refreshing, so a refresh requested during the refresh
                // is picked up on the next frame.
                m_ThreadRefresh = false;
                RefreshThreadScroller(m_ThreadKeepPosition);
            }
        }
        #endregion

        #region --- None

        /// <summary>
        /// Can run more than once: from OnEnter, from OnChatManagerInitialised after asynchronous
        /// initialisation, and from ChatMaintenance. When CheckChatManager returns false nothing is
        /// subscribed or pushed.
        /// </summary>
        private void Initialise()
        {
            if (CheckChatManager())
            {
                MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceHandler;
                Services.Main.OnDemandManager.ShowPlacement(ePlacement.Chat_Launch);
                new ChatEngage().Send();
                MusicManager.RegisterSceneMenuMusicObject(this);

                // Panel callbacks are assigned before m_Panel.Initialise so they are in place when
                // the panel sets itself up.
                m_Panel = Services.UIManager.Push<Panel_Conversation>();
                m_Panel.OnExitPressed = OnExitPressed;
                m_Panel.OnSettingsPressed = OnSettingsPressed;
                m_Panel.OnCreateThread = OnCreateThread;
                m_Panel.OnThreadCellCreated = OnThreadCellCreated;
                m_Panel.OnItineraryRequested = OnItineraryRequested;
                m_Panel.Initialise();
                m_Panel.Conversation.OnSendMessageAction = OnSendMessageAction;
                m_Panel.Conversation.Initialise(m_Panel);

                // Forces the first refresh so the list is sorted and shown on the next
                // ActiveUpdate even if it is already ordered.
                m_ThreadForce = true;
                GenerateThreadScroller(false, true);
                // Must follow GenerateThreadScroller because it reads the rebuilt
                // m_ThreadScrollerData.
                SetEmptyListMessage();
                Services.LibChatManager.ChatManager.SubscribeToEvents(ThreadEvents);

                // Auto-open or create a conversation
                if (m_NewThreadData != null)
                {
                    // Runs after the panel and scroller data exist, because opening a thread looks
                    // up cells and sets the panel's active thread.
                    ShowOrCreateConversation();
                }

                //Register back method
                Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnExitPressed);
            }
        }

        /// <summary>
        /// Returns true only when chat is enabled, the manager exists and it reports IsAvailable.
        /// An unavailable manager with a valid version starts initialisation behind a cancellable
        /// spinner, returns false, and waits for OnChatManagerInitialised. All other failures show
        /// a popup whose confirm button exits the state.
        /// </summary>
        private bool CheckChatManager()
        {
            bool chatIsAvailable = false;
            // Stays true when chat is disabled or the manager is null, so those cases use the
            // generic error text. For example, disabled chat logs status Uninitialised with
            // version valid True and shows Chat_ErrorChatService.
            bool pluginVersionMatches = true;
            string message = string.Empty;
            ChatThreadManager.eState chatStatus = ChatThreadManager.eState.Uninitialised;

            if (Services.LibChatManager.IsEnabled)
            {
                if (Services.LibChatManager.ChatManager != null)
                {
                    m_ChatManager = Services.LibChatManager.ChatManager;

                    chatStatus = m_ChatManager.ChatStatus;
                    chatIsAvailable = m_ChatManager.IsAvailable;
                    if (!chatIsAvailable)
                    {
                        if (!m_ChatManager.IsVersionInvalid)
                        {
                            Services.UIManager.PushSpinnerWithCancel(IdKey, OnCancelPressed, Localisation.GetText("Loading"), 5f);
                            Services.LibChatManager.StateInitialiseChat(OnChatManagerInitialised);
                            return false;
                        }
                        
                        // Reached only when the manager is unavailable and reports an invalid
                        // version, so the popup shows the version message instead of the generic
                        // one.
                        pluginVersionMatches = false;
                        if (m_ChatManager.ChatStatus == ChatThreadManager.eState.ServerOutOfDate)
                        {
                            message = Services.User.DeveloperAccount
                                ? "The backend chat service is out of date.\n\nPlease inform QA or a developer via #chat-dev"
                                : Localisation.GetText("Chat_VersionOutOfDate");
                        }
                        else
                        {
                            message = Localisation.GetText("Chat_VersionOutOfDate");
                        }
                    }
                }
            }

            if (!chatIsAvailable)
            {
                string popupMessage = pluginVersionMatches ? Localisation.GetText("Chat_ErrorChatService") : message;
                
                LogService.LogWarning("CheckChatManager",
                    ZString.Format("Unable to start chat : status:{0} version valid:{1}", chatStatus, pluginVersionMatches));
                
                PopupData popup = FriendShared.SetupPopup(PopupDataFactory.eButtonType.Confirm, popupMessage, OnExitPressed);
                popup.PreferedHeight = 450;
                PopupController.Show(popup);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Clears the initialisation callback so OnChatManagerInitialised does not run Initialise
        /// after the state has been popped.
        /// </summary>
        private void OnCancelPressed()
        {
            m_ChatManager.SetInitialisationCallback(null);
            OnExitPressed();
        }
        
        private void OnChatManagerInitialised(bool success)
        {
            // The spinner is popped for both outcomes. On success Initialise runs again and now
            // passes CheckChatManager.
            Services.UIManager.PopSpinner(IdKey);

            if (success)
            {
                Initialise();
                return;
            }
            
            LogService.LogWarning(LogSystems.Chat, ZString.Format("OnChatManagerInitialised : Unable to initialise chat system: {0}", m_ChatManager.ChatStatus));
            FriendShared.DisplayPopup(
                PopupDataFactory.eButtonType.Confirm,
                Localisation.GetText("Chat_ErrorChatService"),
                () => OnExitPressed()
            );
        }

        /// <summary>
        /// : new conversation ? with a friend 1-1 thread check	: otherwise a group thread.
        /// </summary>
        private IEnumerator GenerateNewConversation()
        {
            // : direct thread between two users ?
            if (m_NewThreadData.ThreadType == ThreadType.DM)
            {
                // : two-way check: find existing thread with this user ?
                ChatThread existThread = m_ChatManager.FindDraftThread(m_NewThreadData.UserList); // : find in thread stack
                // The DM path looks for a local draft thread with the same user list first. Only
                // if none is found does it ask the server to resolve the direct thread, holding a
                // spinner while it waits.
                if (existThread == null)
                {
                    //        : find on server : create thread if none exists.
                    Services.UIManager.PushSpinner(IdKey);
                    Future<Thread> resolveTask = Services.LibChatManager.ResolveDirectThread(m_NewThreadData.DirectMessageUsersId());
                    // WaitUntil polls the Future every frame, so the coroutine pauses here without
                    // blocking the frame.
                    yield return new WaitUntil(() => resolveTask.IsDone);
                    Services.UIManager.PopSpinner(IdKey);
                    // On failure, or when the thread is not known locally, existThread stays null
                    // and the code falls through to create a local temporary DM.
                    if (resolveTask.IsSuccess)
                    {
                        Thread thread = resolveTask.Get();
                        if (thread != null)
                        {
                            // Note: cannot query server for limited conversations (SFS thread), so may not have been created even if this call succeeds
                            // Scroller/thread will then wait and update on join room event
                            existThread = m_ChatManager.FindChatThread(thread.Id);
                            if (existThread == null)
                            {
                                LogService.LogWarning(LogSystems.Chat,
                                    ZString.Format("GenerateNewConversation : existing thread not found for id: {0}", thread.Id));
                            }
                        }
                        else
                        {
                            LogService.LogWarning(LogSystems.Chat,
                                ZString.Format("GenerateNewConversation: dm thread for user {0} exists but not returned", m_NewThreadData.DirectMessageUsersId()));
                        }
                    }
                    else if (resolveTask.IsFailure)
                    {
                        LibChatManager.LogFutureFailure($"GenerateNewConversation: failed to resolve dm thread", resolveTask);
                    }
                }

                // : this DM thread already exists / have found it, switch to existing thread view
                if (existThread != null)
                {
                    // A DM thread that already exists is selected instead of creating a duplicate.
                    OnThreadCellPressed(existThread);
                    m_NewThreadData = null;
                    yield break;
                }
            }
            
            // Creating a local temp thread, not server side until there is a message to create it
            // : fall through to add a local thread
            switch (m_NewThreadData?.ThreadType)
            {
                // Reached for a DM only when no thread was found locally or on the server. Group
                // threads are registered on the server at once. The null case covers
                // m_NewThreadData being null, and any other type throws.
                case ThreadType.DM:
                    m_ChatManager.AddTempThread(m_NewThreadData);
                    GenerateThreadScroller(false, false);
                    OnThreadCellPressed(m_NewThreadData);
                    m_ThreadForce = true;
                    SetRefreshThreadScroller();
                    break;
                case ThreadType.Group:
                    RegisterThread(m_NewThreadData);
                    break;
                case null:
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
            m_NewThreadData = null;
        }

        /// <summary>
        /// Only draft threads are registered; a non-draft thread is ignored with no spinner or
        /// callback. A DM with a non-friend goes straight to the callback with FailedDMNotFriends
        /// and never contacts the server.
        /// </summary>
        private void RegisterThread(ChatThread thread, string message = null)
        {
            if (thread.IsDraft)
            {
                // : completed and registered on server :
                if (thread.ThreadType == ThreadType.DM)
                {
                    if (!FriendsManager.IsFriend(thread.DirectMessageUsersId().ToString()))
                    {
                        OnRegisterThreadCallback(ChatThreadManager.eRegisterThread.FailedDMNotFriends, thread);
                        return;
                    }
                }

                Services.UIManager.PushSpinner(IdKey);
                // The spinner pushed here is popped in OnRegisterThreadCallback, which the chat
                // manager invokes when registration completes.
                m_ChatManager.RegisterThread(thread, message, OnRegisterThreadCallback);
            }
        }

        /// <summary>
        /// Success forces a rebuild and opens the thread with the pending message. A non-friend DM
        /// shows a popup and is removed through OnThreadDeletePressed. Any other status logs,
        /// rebuilds, and still selects the thread.
        /// </summary>
        private void OnRegisterThreadCallback(ChatThreadManager.eRegisterThread status, ChatThread thread, string message = null)
        {
            Services.UIManager.PopSpinner(IdKey);

            switch (status)
            {
                case ChatThreadManager.eRegisterThread.Success:
                    m_ThreadForce = true;
                    GenerateThreadScroller(false, true);
                    OnThreadCellSelectAfterRegister(thread, message);
                    break;
                case ChatThreadManager.eRegisterThread.FailedDMNotFriends:
                    FriendShared.DisplayPopup(PopupDataFactory.eButtonType.Confirm, Localisation.GetText("Chat_ErrorDMNotFriends"));
                    OnThreadDeletePressed(thread);
                    GenerateThreadScroller(false, true);
                    break;
                default:
                    LogService.Log(ZString.Format("State_Conversation: Unable to register thread: {0}", status));
                    GenerateThreadScroller(false, true);
                    OnThreadCellSelectAfterRegister(thread, message);
                    break;
            }
        }
        // ==============================================
        #region scroller

        /// <summary>
        /// This handler event also fires when messages are added directly and so does not require a server call.
        /// </summary>
        private void ThreadEvents(ChatThreadManager.eUpdateType updateType, string threadId)
        {
            // ThreadLeft and Reset clear the open conversation when it is the affected thread,
            // then force a rebuild that keeps the scroll position. ThreadUpdated only schedules a
            // refresh, which re-sorts only if SortThreadData finds the order broken. Other update
            // types are ignored.
            switch (updateType)
            {
                case ChatThreadManager.eUpdateType.ThreadLeft:
                case ChatThreadManager.eUpdateType.Reset:
                    if (m_ActiveThread != null && m_ActiveThread.Id == threadId)
                    {
                        m_Panel.SetActiveThread(null);
                        m_ActiveThread = null;
                        SetEmptyListMessage();
                    }

                    m_ThreadForce = true;
                    GenerateThreadScroller(true, true);
                    break;
                case ChatThreadManager.eUpdateType.ThreadUpdated:
                    SetRefreshThreadScroller(true);
                    break;
            }
        }
        #endregion
        
        /// <summary>
        /// Shows the welcome message when there are no cells and the has-threads message otherwise,
        /// so it must run after the cell data is regenerated.
        /// </summary>
        private void SetEmptyListMessage()
        {
            if (m_ThreadScrollerData == null || m_ThreadScrollerData.Count == 0)
            {
                m_Panel.Conversation.SetEmptyListMessage(ChatConversation.eEmptyMessageType.Welcome);
            }
            else
            {
                m_Panel.Conversation.SetEmptyListMessage(ChatConversation.eEmptyMessageType.HasThreads);
            }
        }
        
        /// <summary>
        /// The spinner brackets the maintenance check and the Initialise call that follows when the
        /// check returns true. On false the state stays entered with no conversation panel.
        /// </summary>
        private async UniTask ChatMaintenance()
        {
            //Spinner
            Services.UIManager.PushSpinner(IdKey);

            if (await Services.LibChatManager.CheckMaintenanceAsync())
            { 
                Initialise();
            }

            //Remove Spinner
            Services.UIManager.PopSpinner(IdKey);
        }
        
        private async UniTask ItineraryRequest(int direction)
        {   
            LogService.Log(LogSystems.Chat, $"Requesting Itinerary");
            // The awaited call yields a Task<bool>. Its Result is read only after RanToCompletion,
            // so reading it never blocks. A faulted, cancelled or unfinished task is logged.
            Task<bool> task = await Services.LibChatManager.RequestItineraryAsync(direction);
            // Reset on every outcome so the panel can request another page.
            m_Panel.IsFetchingItinerary = false;
            if (task.Status == TaskStatus.RanToCompletion)
            {
                if (task.Result)
                {
                    Services.LibChatManager.ChatManager.ProcessThreads();
                    // After new threads are processed the cell list is rebuilt with the scroll
                    // position kept, and the refresh runs on the next frame.
                    GenerateThreadScroller(true);
                }
            }
            else
            {
                LogService.LogWarning(LogSystems.Chat,"StateConversation: Failed getting paginated Itinerary");
            }
        }

        #endregion

        #region --- scroller

        /// <summary>
        /// Only sets flags. Several calls in one frame collapse into one refresh, and the last
        /// keepPosition value wins.
        /// </summary>
        private void SetRefreshThreadScroller(bool keepPosition = false)
        {
            m_ThreadRefresh = true;
            m_ThreadKeepPosition = keepPosition;
        }

        private void RefreshThreadScroller(bool keepPosition = false)
        {
            if (m_ChatManager.ThreadCount > 0)
            {
                // Skips the scroller update when nothing is forced and the list is already in
                // descending SortValue order.
                if (m_ThreadForce || SortThreadData())
                {
                    // : check sorting
                    try
                    {
                        // Exceptions thrown while sorting are logged and the update continues with
                        // the list in whatever order Sort left it.
                        m_ThreadScrollerData.Sort(ThreadSort);
                    }
                    catch (System.Exception exception)
                    {
                        LogService.Log($"{exception.Message}");
                    }

                    // -1 means no scroll target. When keepPosition is false, FindIndex also gives
                    // -1 if no cell matches the active thread's Id.
                    int scrollToPosition = keepPosition ? -1 : m_ThreadScrollerData.FindIndex(x => x.Id == m_ActiveThread?.Id);
                    // The panel takes a list of the cell interface, so the typed list is cast and
                    // copied. Indices still match m_ThreadScrollerData.
                    m_Panel.UpdateThreadScroller(m_ThreadScrollerData.Cast<iEnhancedScrollerCellInformation>().ToList(), keepPosition, scrollToPosition);
                    m_ThreadForce = false;
                }
            }
            else
            {
                // With no threads the scroller is cleared; m_ThreadForce is left as it was.
                m_Panel.UpdateThreadScroller(null, false, -1);
            }
        }

        /// <summary>
        /// : temp threads are shown first
        /// </summary>
        private void GenerateThreadScroller(bool keepPosition = false, bool refreshList = true)
        {
            // Rebuilds every cell. Temporary threads come first, keyed by their index as a string,
            // then the manager's threads keyed by thread Id. For example, 2 temporary and 3 stored
            // threads give 5 cells with ids "0", "1" and then the three thread Ids. An empty
            // manager clears the scroller at once instead of deferring.
            if (m_ChatManager.ThreadCount > 0)
            {
                // Creating all the cell data scroller objects again
                m_ThreadScrollerData = new List<ThreadCellData>(m_ChatManager.ThreadCount);

                if (m_ChatManager.TempThreads.Count > 0)
                {
                    int max = m_ChatManager.TempThreads.Count;
                    for (int i = 0; i < max; i++)
                    {
                        m_ThreadScrollerData.Add(GenerateThreadCell(i.ToString(), true, m_ChatManager.TempThreads[i]));
                    }
                }

                if (m_ChatManager.Threads.Count > 0)
                {
                    int max = m_ChatManager.Threads.Count;
                    for (int i = 0; i < max; i++)
                    {
                        ChatThread thread = m_ChatManager.Threads[i];
                        string id = thread.Id;
                        m_ThreadScrollerData.Add(GenerateThreadCell(id, false, thread));
                    }
                }
                
                // Callers pass false when they want to schedule the refresh themselves after
                // selecting a thread.
                if (refreshList)
                {
                    SetRefreshThreadScroller(keepPosition);
                }
            }
            else
            {
                m_ThreadScrollerData = new List<ThreadCellData>();
                m_Panel.UpdateThreadScroller(null, false, -1);
            }
        }

        private ThreadCellData GenerateThreadCell(string id, bool isTemp, ChatThread thread)
        {
            ThreadCellData threadData = new ThreadCellData(id, thread)
            {
                OnPressed = OnThreadCellPressed,
            };

            // Only temporary threads get a delete callback, so only those cells can remove their
            // thread.
            if (isTemp)
            {
                threadData.OnDeletePressed = OnThreadDeletePressed;
            }

            return threadData;
        }

        private void OnThreadCellCreated(ThreadCell cell, int index)
        {
            // The index comes from the scroller and indexes m_ThreadScrollerData, and the cell is
            // named after its thread Id.
            cell.Initialise(m_ThreadScrollerData[index]);
            cell.name = cell.Thread.Id;
            // Selection compares references, so only the exact active ChatThread instance shows as
            // selected.
            cell.Selected(m_ActiveThread == m_ThreadScrollerData[index].Data);
        }

        /// <summary>
        /// Returns true at the first neighbouring pair where SortValue rises, because the list is
        /// kept in descending order. For example, values 30, 20, 25 return true at the third cell,
        /// and 30, 30, 10 return false. Lists with zero or one cell are never re-sorted.
        /// </summary>
        private bool SortThreadData()
        {
            if (m_ThreadScrollerData == null || m_ThreadScrollerData.Count <= 1)
            {
                return false;
            }

            // : find a thead in the list with a older LastChanged date, if so resort, otherwise this thread
            // is already sorted
            ChatThread prevData = m_ThreadScrollerData[0].Data;
            int nthreads = m_ThreadScrollerData.Count;
            for (int i = 1; i < nthreads; i++)
            {
                ChatThread data = m_ThreadScrollerData[i].Data;
                if (prevData.SortValue < data.SortValue)
                {
                    return true;
                }

                prevData = data;
            }

            return false;
        }

        /// <summary>
        /// Null cells sort last and the same reference compares equal. A higher SortValue comes
        /// first: x=100 against y=200 gives 200.CompareTo(100)=1, so x goes after y. Equal values
        /// are ordered by ordinal comparison of thread Id.
        /// </summary>
        private static int ThreadSort(ThreadCellData x, ThreadCellData y)
        {
            if (x == null) return 1;
            if (y == null) return -1;

            if (x == y) return 0;

            // use the precise numerical compare for time sorts
            long xval = x.Data.SortValue;
            long yval = y.Data.SortValue;
            if (xval != yval)
            {
                return yval.CompareTo(xval);
            }

            // fallback if ties : name from thread id
            return string.Compare(x.Data.Id, y.Data.Id, System.StringComparison.Ordinal);
        }
        #endregion

        #region --- OnWhatever

        private void OnItineraryRequested(int dir)
        {
            // Fire-and-forget; the result is handled inside ItineraryRequest when the request
            // completes.
            ItineraryRequest(dir).Forget();
        }

        private void OnSendMessageAction(string message)
        {
            // Expects an active thread to be selected. A draft has no server thread yet, so the
            // message goes through registration instead of being sent directly.
            if (m_ActiveThread.IsDraft)
            {
                // this thread needs to be registered first.
                RegisterThread(m_ActiveThread, message);
            }
            else
            {
                m_ActiveThread.SendMessage(message);
            }
        }

        private void OnExitPressed()
        {
            // Pops this state; all teardown happens in OnExit.
            m_OwningManager.PopExact<State_Conversation>();
        }

        /// <summary>
        /// DM and Group each get a fresh ChatThread of that type, handed to a pushed
        /// State_ConversationNew. Limited and any other value return without closing the new-thread
        /// panel.
        /// </summary>
        private void OnCreateThread(ThreadType threadType)
        {
            ChatThread thread;
            switch (threadType)
            {
                case ThreadType.DM:
                    thread = new ChatThread(ThreadType.DM);
                    break;
                case ThreadType.Group:
                    thread = new ChatThread(ThreadType.Group);
                    break;
                case ThreadType.Limited:
                default:
                    return;
            }

            m_Panel.CloseNewThreadPanel();
            m_StateMachine.Push<State_ConversationNew>(thread);
        }

        private void OnSettingsPressed()
        {
            m_Panel.CloseNewThreadPanel();
            // Opens the edit state for the current active thread, which may be null.
            m_StateMachine.Push<State_ConversationEdit>(m_ActiveThread);
        }

        /// <summary>
        /// Passing null closes and deselects the current thread without opening another. Pressing
        /// the already open thread does nothing. A draft has nothing on the server, so it is shown
        /// at once with an empty list. Other threads show a loading message while OpenThread runs
        /// as a coroutine, and OnThreadOpened finishes the view.
        /// </summary>
        private void OnThreadCellPressed(ChatThread thread)
        {
            // : close old thread and open new thread
            if (m_ActiveThread != null)
            {
                // this thread is already open - cleanup not required
                if (thread != null && m_ActiveThread.Id == thread.Id)
                {
                    return;
                }
                ThreadCell oldCell = m_Panel.GetThreadCell(m_ActiveThread.Id);
                if (oldCell != null)
                {
                    oldCell.Selected(false);
                }
                if (m_ActiveThread != null)
                {
                    m_ActiveThread.CloseThreadAsync().Forget();
                }
                m_Panel.SetActiveThread(null);
            }
            
            m_ActiveThread = thread;

            if (thread != null)
            {
                ThreadCell newCell = m_Panel.GetThreadCell(m_ActiveThread.Id);
                if (newCell != null)
                {
                    newCell.Selected(true);
                }

                if (thread.IsDraft)
                {
                    m_Panel.SetActiveThread(m_ActiveThread);
                    m_Panel.OnSettingsPressed = OnSettingsPressed;
                    m_Panel.Conversation.SetEmptyListMessage(ChatConversation.eEmptyMessageType.EmptyList);
                }
                else
                {
                    m_Panel.Conversation.SetEmptyListMessage(ChatConversation.eEmptyMessageType.LoadingList);
                    Services.LibChatManager.StartCoroutine(thread.OpenThread(OnThreadOpened));
                }
            }
        }

        /// <summary>
        /// Differs from OnThreadCellPressed in three ways: it has no same-thread early return, it
        /// does not deselect the old cell or clear the panel, and it passes the pending message to
        /// OpenThread.
        /// </summary>
        private void OnThreadCellSelectAfterRegister(ChatThread thread, string message)
        {
            // : close old thread and open new thread
            if (m_ActiveThread != null)
            {
                m_ActiveThread.CloseThreadAsync().Forget();
            }
            
            m_ActiveThread = thread;

            if (m_ActiveThread != null)
            {
                ThreadCell newCell = m_Panel.GetThreadCell(m_ActiveThread.Id);
                if (newCell != null)
                {
                    newCell.Selected(true);
                }

                if (thread.IsDraft)
                {
                    m_Panel.SetActiveThread(m_ActiveThread);
                    m_Panel.OnSettingsPressed = OnSettingsPressed;
                    m_Panel.Conversation.SetEmptyListMessage(ChatConversation.eEmptyMessageType.EmptyList);
                }
                else
                {
                    m_Panel.Conversation.SetEmptyListMessage(ChatConversation.eEmptyMessageType.LoadingList);
                    Services.LibChatManager.StartCoroutine(thread.OpenThread(OnThreadOpened, message));
                }
            }
        }
        
        /// <summary>
        /// Callback after a thread attempts to open - including paginated requests
        /// </summary>
        /// <param name="openStatus"></param>
        /// <param name="developerFailureReason"></param>
        private void OnThreadOpened(ChatThread.eOpenThread openStatus, string developerFailureReason)
        {
            // Only the Empty status marks the thread active in the panel and re-highlights its
            // cell. Other statuses switch to the has-threads message, and Failed and NotValid show
            // a popup. Developer accounts see the raw failure reason instead of the localised
            // text.
            if (openStatus == ChatThread.eOpenThread.Empty)
            {
                m_Panel.Conversation.SetEmptyListMessage(ChatConversation.eEmptyMessageType.EmptyList);
                //        : highlight the thread
                ThreadCell threadCell = m_Panel.GetThreadCell(m_ActiveThread.Id);
                if (threadCell != null)
                {
                    threadCell.Selected(true);
                }

                m_Panel.SetActiveThread(m_ActiveThread);
                m_Panel.OnSettingsPressed = OnSettingsPressed;
            }
            else
            {
                m_Panel.Conversation.SetEmptyListMessage(ChatConversation.eEmptyMessageType.HasThreads);

                if (openStatus == ChatThread.eOpenThread.Failed)
                {
                    // : inform the user that the thread could not be opened
                    string description = Localisation.GetText("Chat_ErrorOpenConversation");
                    if (Services.User.DeveloperAccount)
                    {
                        description = developerFailureReason;
                    }

                    FriendShared.DisplayPopup(PopupDataFactory.eButtonType.Confirm, description);
                }

                if (openStatus == ChatThread.eOpenThread.NotValid)
                {
                    // : inform the user that the thread could not be opened
                    string description = Localisation.GetText("Chat_ErrorOpenInvalidConversation");
                    if (Services.User.DeveloperAccount)
                    {
                        description = developerFailureReason;
                    }

                    FriendShared.DisplayPopup(PopupDataFactory.eButtonType.Confirm, description);
                }

                // : ensure any active thread is shut down (eg. chat thread is invalid)
                OnThreadCellPressed(null);
            }
        }

        /// <summary>
        /// Only draft DMs, which exist solely as local temporary threads, can be removed. Other
        /// threads are ignored. It is also used by OnRegisterThreadCallback for DMs with
        /// non-friends.
        /// </summary>
        private void OnThreadDeletePressed(ChatThread thread)
        {
            if (thread != null)
            {
                // : temporary only valid if it is a DM that has not be created on server yet :?
                if (thread.ThreadType == ThreadType.DM && thread.IsDraft)
                {
                    // This is the active thread - clear it
                    if (m_ActiveThread == thread)
                    {
                        m_ActiveThread = null;
                        m_Panel.SetActiveThread(null);
                    }

                    m_ChatManager.RemoveTempThread(thread);
                    m_ThreadForce = true;
                    GenerateThreadScroller(false, true);
                    SetEmptyListMessage();
                }
            }
        }

        /// <summary>
        /// Only the start of global maintenance is acted on, by leaving the state; the end of
        /// maintenance is ignored.
        /// </summary>
        private void OnMaintenanceHandler(bool inMaintenance)
        {
            if (inMaintenance)
            {
                m_OwningManager.PopExact<State_Conversation>();
            }
        }

        private void OnChatMaintenanceHandler()
        {
            // The maintenance panel's close action exits the state, and OnExit pops this panel
            // type.
            m_PanelMaintenance = Services.UIManager.Push<Panel_ConversationMaintenance>();
            m_PanelMaintenance.OnCloseAction = OnExitPressed;
            m_PanelMaintenance.Initialise();
        }

        #endregion
    }
}
