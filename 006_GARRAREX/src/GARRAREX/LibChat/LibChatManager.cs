/*
 * Connects the chat library to the game's shared web socket. Awake subscribes to chat envelopes
 * and builds a storage service, and that service's completion creates the cache provider, which
 * then starts WebSocketConnectionAsync. From then on every CONNECTED state does one of three
 * things: it creates the library connection, initialises the thread manager, or reconnects.
 * Outgoing chat packets are wrapped in Envelope requests, and their replies are turned into tasks.
 * Incoming chat envelopes are passed to the connection's HandlePacket. Public helpers create,
 * resolve and delete threads, and report the results through Future objects that task
 * continuations complete.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using Google.Protobuf;
using GARRAREX.Async;
using GARRAREX.LibChat.Payload;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using GARRAREX.WebService.Models.Pipeline;
using Newtonsoft.Json.Linq;
using LibChat;
using LibChat.API;
using LibChat.API.SimpleEvents;
using LogLevel = LibChat.Logging.LogLevel;
using ThirdParty.LibChat.API.Events.EventTypes.Events;
using LibChat.Extensions;
using static DeepLinking.Service;
using ChatThread = GARRAREX.LibChat.ChatThread;
using Extensions = GARRAREX.Utils.Extensions.ListExtensions;

namespace GARRAREX.LibChat
{  
    [ServiceImplementation]
    public class LibChatManager : MonoBehaviour
    {
        /// <summary>
        /// Static, so listeners survive the instance. Raised when the library reports maintenance,
        /// and when CheckMaintenanceAsync has no connection to ping.
        /// </summary>
        public static event Action OnMaintenanceMode;

        /// <summary>
        /// Relays web socket states. WebConnectionStateChange raises it for every state except when
        /// it starts a reconnect; in that case Reconnect raises it afterwards if the socket is
        /// still connected.
        /// </summary>
        public static event Action<WebConnectionState> OnWebSocketConnection;

        public ChatThreadManager ChatManager { get; private set; }

        private ConnectionFactory m_ConnectionFactory;
        private ILibChatConnection m_Connection;
        private Transport m_Transport;

        /// <summary>
        /// Set only inside the storage service callback in Awake. InitialiseLibChat falls back to a
        /// new provider while this is still null.
        /// </summary>
        private ClientChatCacheProvider m_CacheProvider;
       
        /// <summary>
        /// Null until the storage service callback has created the cache provider.
        /// </summary>
        public ChatStorageService ChatStorage => m_CacheProvider?.Service;
        public ChatSettings ChatSettings { get; private set; }

        public Action<long> OnNotificationCountChange;

        public ILibChatConnection GetConnection() { return m_Connection; }


        /// <summary>
        /// Reads the provider back from the live connection, so it can only be used after
        /// InitialiseLibChat has stored m_Connection.
        /// </summary>
        private ClientChatCacheProvider CacheProvider =>
            m_Connection.ChatCacheProvider as ClientChatCacheProvider;

        private ChatStorageService m_StorageService;

        private WebSocketClient m_WebSocket;
        /// <summary>
        /// Tokens returned by Subscribe, kept so that OnDestroy can unsubscribe each one.
        /// </summary>
        private List<WebConnectionSubscriptionToken>  m_WebConnectionSubscriptions;

        public Info Info => m_Connection.Info;
        /// <summary>
        /// Set true by OnMaintenanceEvent and cleared only by a successful ping in
        /// CheckMaintenanceAsync.
        /// </summary>
        public static bool InMaintenanceMode { get; private set; }

        public bool IsEnabled => true;

        /// <summary>
        /// Reports DOWNTIME while the socket has no base connection yet.
        /// </summary>
        public WebConnectionState WebSocketState =>
            m_WebSocket.BaseConnection?.CurrentState ?? WebConnectionState.DOWNTIME;

        /// <summary>
        /// Thread that Reconnect closes first. It is cleared only when the close succeeds, so a
        /// failed close is retried on the next reconnect.
        /// </summary>
        public ChatThread ThreadClosed { get; set; }
        
        private void Awake()
        {
            if (!IsEnabled)
            {
                LogService.Log("LibChat is disabled");
                return;
            }

            m_WebSocket =  WebServices.WebSocket;
            if (m_WebSocket == null)
            {
                LogService.LogError("Failed to get web socket connection");
                return;
            }
            
            // Only the Chat payload case is routed to WebConnectionReceiver; other envelope types
            // never reach the chat library.
            m_WebConnectionSubscriptions = new List<WebConnectionSubscriptionToken>(2);
            m_WebConnectionSubscriptions.Add(m_WebSocket.Subscribe(Envelope.PayloadOneofCase.Chat, WebConnectionReceiver));

            ChatManager = new ChatThreadManager(this);
            
            // The callback runs when storage setup finishes. The cache provider is created even
            // after a failure, so chat still starts once the error is logged.
            m_StorageService = new ChatStorageService(future =>
            {
                if (!future.IsSuccess)
                {
                    LogService.LogError("Chat", "Failed initialising chat storage service");
                }

                m_CacheProvider = new ClientChatCacheProvider();
                // The provider calls this delegate when its own init is done, which starts
                // watching the socket without awaiting it.
                m_CacheProvider.Init(this, m_StorageService, () => WebSocketConnectionAsync().Forget());
            });
        }

        /// <summary>
        /// The router unsubscriptions and ChatManager.Close run before the null socket check, so
        /// they happen even when Awake never obtained a socket.
        /// </summary>
        private void OnDestroy()
        {
            LibChatEventSubscriptionRouter.Unsubscribe<OnConnectionMaintenanceEvent>( OnConnectionMaintenanceEvent );
            LibChatEventSubscriptionRouter.Unsubscribe<MaintenanceEvent>( OnMaintenanceEvent );
            if (ChatManager != null)
            {
                ChatManager.Close();
            }

            if (m_WebSocket == null)
            {
                return;
            }

            if (m_WebConnectionSubscriptions != null)
            {
                for (int i = 0; i < m_WebConnectionSubscriptions.Count; i++)
                {
                    m_WebSocket.Unsubscribe(m_WebConnectionSubscriptions[i]);
                }
                m_WebConnectionSubscriptions.Clear();
            }
            
            if (m_WebSocket.BaseConnection != null)
            {
                // Removes the handler that WebSocketConnectionAsync attached.
                m_WebSocket.BaseConnection.OnStateChange -= WebConnectionStateChange;
            }
        }

        /// <summary>
        /// Builds connection options from ChatSettings, creates the transport and factory,
        /// subscribes to maintenance events and sends language data with the user's SouqaID when
        /// creating the connection.
        /// </summary>
        private async UniTask InitialiseLibChat()
        {
            // Load settings
            if( ChatSettings == null )
            {
                ChatSettings = new ChatSettings();
            }

            var options = ConnectionFactory.GetDefaultOptions;
            options.ChatCacheProvider = m_CacheProvider ?? new ClientChatCacheProvider();
            options.Verbose = true;
            options.RequestTimeout = ChatSettings.WebSocketTimeOut;
            options.TypingNotificationDebounceTimer = ChatSettings.IsTypingTime;
            options.PersistHistoryCacheAmount = ChatSettings.CacheSize;
            options.LogCallback = LogCallback;
            
            // The transport sends every packet through SendAndWaitForResponseHandler and gets the
            // clock from server time marked as UTC.
            m_Transport = new Transport(SendAndWaitForResponseHandler,
                () => DateTime.SpecifyKind(WebServices.ServerTime, DateTimeKind.Utc));
            m_ConnectionFactory = new ConnectionFactory();
            
            LibChatEventSubscriptionRouter.Subscribe<OnConnectionMaintenanceEvent>(OnConnectionMaintenanceEvent );
            LibChatEventSubscriptionRouter.Subscribe<MaintenanceEvent>(OnMaintenanceEvent );

            // Stays empty when the user has no language selection; only the first selection is
            // ever sent.
            string langOverride = "";
            if (Services.LifeClient.LanguageSelection.Selection.Length > 0)
            {
                if (Services.LifeClient.LanguageSelection.Selection.Length > 1)
                {
                    LogCallback(LogLevel.Warning, "There were multiple selection languages when sending the chat language to the backend, Right now we only use index 0");
                }
                
                langOverride = Services.LifeClient.LanguageSelection.Selection[0];
            }
            
            // Carries the system language as a two-letter code, the localisation code with its
            // country, and the override.
            var callData = new LanguagesPayloadData(
                global::GARRAREX.LibChat.Utils.LanguageHelper.Get2LetterISOCodeFromSystemLanguage(Application.systemLanguage),
                global::LifeLanguages.GetLocalisationIsoCodeWithCountryCode(Brivator.Localisation.GetLanguage),
				langOverride
			);
            
            // A null result leaves m_Connection null, so the next CONNECTED state calls
            // InitialiseLibChat again.
            var connection = await m_ConnectionFactory.CreateConnection(m_Transport, options, Services.User.SouqaID, callData);
            if (connection != null)
            {
                m_Connection = connection;
                // The socket may already have been connected before the await finished. Rerunning
                // the handler lets the thread manager initialise now that m_Connection exists,
                // instead of waiting for another state change.
                if (m_WebSocket.BaseConnection.CurrentState == WebConnectionState.CONNECTED)
                {
                    WebConnectionStateChange(WebConnectionState.CONNECTED);
                }
            }
        }

        /// <summary>
        /// Closes any pending thread before calling the library's reconnect. Because
        /// WebConnectionStateChange returns without raising OnWebSocketConnection when it starts a
        /// reconnect, the event is raised here, and only if the socket is still connected.
        /// </summary>
        private async UniTask Reconnect()
        {
            await CloseThread();
            
            var reconnect = m_Connection.Reconnect();
            await reconnect;
            
            if (!reconnect.IsCompleted)
            {
                LogService.LogWarning("Chat", "LibChat: unable to reconnect");
            }

            if (WebSocketState == WebConnectionState.CONNECTED)
            {
                OnWebSocketConnection .AttemptInvoke(WebSocketState);
            }
        }

        /// <summary>
        /// Closes ThreadClosed when it is set; does nothing when it is null.
        /// </summary>
        private async UniTask CloseThread()
        {
            if (ThreadClosed != null)
            {
                if (await ThreadClosed.CloseThreadAsync())
                {
                    ThreadClosed = null;
                }
                else
                {
                    LogService.LogWarning("Chat", "LibChat: unable to close previous thread");
                }
            }
        }
        
        private async UniTask WebSocketConnectionAsync()
        {
            // Polls on each Update frame until the web socket has a base connection to attach to.
            await UniTask.WaitUntil(() => m_WebSocket.BaseConnection != null, PlayerLoopTiming.Update);
            
            // Removing the handler before adding it keeps exactly one subscription if this method
            // runs more than once.
            m_WebSocket.BaseConnection.OnStateChange -= WebConnectionStateChange;
            m_WebSocket.BaseConnection.OnStateChange += WebConnectionStateChange;

            // A socket that connected before the handler was attached would never raise the event
            // for this, so the CONNECTED path runs here directly.
            if (m_WebSocket.BaseConnection.CurrentState == WebConnectionState.CONNECTED)
            {
                WebConnectionStateChange(WebConnectionState.CONNECTED);
            }
        }

        /// <summary>
        /// For CONNECTED, the first applicable branch wins. With no factory or connection it calls
        /// InitialiseLibChat. Otherwise it calls ChatManager.Initialise when CanInitialise is set,
        /// or Reconnect when IsAvailable is set. Every other state is just logged and relayed.
        /// </summary>
        private void WebConnectionStateChange(WebConnectionState state)
        {
            LogService.Log("Chat", $"WebSocket Connection State:{state}");
            if (state == WebConnectionState.CONNECTED)
            {
                if (m_ConnectionFactory == null || m_Connection == null)
                {
                    InitialiseLibChat().Forget();
                }
                else if (ChatManager.CanInitialise)
                {
                    ChatManager.Initialise(m_Connection).Forget();
                }
                else if (ChatManager.IsAvailable)
                {
                    Reconnect().Forget();
                    // Skips the relay; Reconnect raises the event itself once it finishes.
                    return; 
                }
            }

            OnWebSocketConnection .AttemptInvoke(state);
        }
        
        private void OnConnectionMaintenanceEvent( OnConnectionMaintenanceEvent connectionMaintenanceEvent )
        {
            // A connection maintenance event only marks the user as not verified; it does not set
            // InMaintenanceMode.
            ChatManager.SetUserNotVerified();
        }

        private void OnMaintenanceEvent(MaintenanceEvent maintenanceEvent)
        {
            LogCallback( LogLevel.Info, "Still in maintenance" );
            InMaintenanceMode = true;
            OnMaintenanceMode.AttemptInvoke();
        }
        
        /// <summary>
        /// Stores the callback while the manager is initialising. When it can initialise, it stores
        /// the callback and starts the CONNECTED path if the socket is up. In any other manager
        /// state the callback is not stored.
        /// </summary>
        public void StateInitialiseChat(Action< bool > callback)
        {
            if (ChatManager.IsInitialising)
            {
                ChatManager.SetInitialisationCallback(callback);
            }
            else
            {
                if (ChatManager.CanInitialise)
                {
                    ChatManager.SetInitialisationCallback(callback);
                    if (m_WebSocket.BaseConnection.CurrentState == WebConnectionState.CONNECTED)
                    {
                        WebConnectionStateChange(WebConnectionState.CONNECTED);
                    }
                }
            }
        }

        public async UniTask<bool> CheckMaintenanceAsync()
        {
            // The null-conditional makes pingTask null when there is no connection yet.
            var pingTask = m_Connection?.Ping();
            
            if (pingTask == null)
            {
                OnMaintenanceMode.AttemptInvoke();
                return false;
            }
            await pingTask;

            // Only a first tuple item of true counts as being out of maintenance; any other
            // completed ping returns false and leaves the flag unchanged.
            if ( pingTask.IsCompleted && pingTask.Result.Item1 )
            {
                InMaintenanceMode = false;
                return true;
                
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string instead of throwing when the server cannot supply the version.
        /// </summary>
        public async UniTask<string> GetVersionInfoAsync()
        {
            var versionTask = m_Connection.Info.GetVersionAsync();
            try
            {
                await versionTask;
                return versionTask.IsCompleted ? versionTask.Result : string.Empty;
            }
            catch (Exception e)
            {
                LogService.LogError("Chat", $"The version was not retrievable from the server Error: {e}");
                return string.Empty;
            }
        }

        public async UniTask<bool> GetEnabledChatUsers( List< string > userList )
        {
            // Returns false without contacting the server for a null or empty list.
            if( userList == null || userList.Count == 0 )
                return false;

            var enabledTask = m_Connection.Users.EnabledCheck( userList );
            await enabledTask;
            
           // True only when the check finished with a non-null result.
           return (enabledTask.IsCompleted && enabledTask.Result != null);
        }

        public async UniTask<bool> RequestInitialItinerary()
        {
           // Result is whether the task finished; the itinerary data itself is not returned.
           var itineraryTask = m_Connection.User.GetInitialItineraryAsync("user");
           await itineraryTask;

           return itineraryTask.IsCompleted;
        }

        /// <summary>
        /// Hands back the finished task so that the caller can read its result.
        /// </summary>
        public async UniTask<Task<bool>> RequestItineraryAsync(int direction = 1)
        {
            var itineraryTask = m_Connection.User.GetItinerary("user", direction);
            await itineraryTask;

            return itineraryTask;
        }

        /// <summary>
        /// Each thread helper starts a library call and passes the Future as continuation state.
        /// CreateThreadContinuation then copies the task's outcome into it, and that reaches the
        /// callback given to Create.
        /// </summary>
        public Future<global::LibChat.API.Thread> CreateDirectThread(long userId, Action<Future<global::LibChat.API.Thread>> callback = null)
        {
            var threadTask = m_Connection.Threads.CreateAsync(userId.ToString(), true);
            var future = Future<global::LibChat.API.Thread>.Create(callback);

            threadTask.ContinueWith(CreateThreadContinuation, future);
            return future;
        }

        public Future<global::LibChat.API.Thread> CreateGroupThread(Action<Future<global::LibChat.API.Thread>> callback = null)
        {
            // The group is requested with a null argument.
            var threadTask = m_Connection.Threads.CreateGroupAsync(null);
            var future = Future<global::LibChat.API.Thread>.Create(callback);

            threadTask.ContinueWith(CreateThreadContinuation, future);
            return future;
        }


        public Future<global::LibChat.API.Thread> ResolveDirectThread(long userId, Action<Future<global::LibChat.API.Thread>> callback = null)
        {
            var threadTask = m_Connection.Threads.ResolveAsync(userId.ToString());
            var future = Future<global::LibChat.API.Thread>.Create(callback);

            threadTask.ContinueWith(CreateThreadContinuation, future);
            return future;
        }

        /// <summary>
        /// Deletion results carry no value, so the plain Future is completed by GenericHandleTask.
        /// </summary>
        public Future DeleteDirectMessageThreadByThreadId(string threadId, Action<Future> callback = null)
        {
            var threadTask = m_Connection.Threads.DeleteDmThreadByThreadId(threadId);
            var future = Future.Create(callback);

            threadTask.ContinueWith(GenericHandleTask, future);
            return future;
        }
        public Future DeleteDirectMessageThreadBySouqaID(string souqaId, Action<Future> callback = null)
        {
            var threadTask = m_Connection.Threads.DeleteDmThreadSouqaID(souqaId);
            var future = Future.Create(callback);
            
            threadTask.ContinueWith(GenericHandleTask, future);
            return future;
        }

        /// <summary>
        /// Resolves the direct thread and waits on it with WaitUntil. A resolved thread is opened
        /// through a deep link. A success with no thread reuses a matching draft or creates one and
        /// pushes the conversation state. A failed resolve is only logged, and any exception is
        /// caught and logged.
        /// </summary>
        public async Task OpenOrStartDirectMessageThread(long userId)
        {
            try
            {
                var resolveTask = ResolveDirectThread(userId);
                
                var until = new WaitUntil(() => resolveTask.IsDone);
                await until;
            
                if (resolveTask.IsSuccess)
                {
                    // Open conversation with thread
                    var thread = resolveTask.Get();

                    if (thread != null)
                    {
                        // Builds a chat deep link from the thread id and hands it to the deep
                        // linking service.
                        var payload = $"avakinlife://chat/{thread.Id}";
                        
                        Services.DeepLinkingService.ProcessDeepLinkAsync(payload, true,
                            eOrigin.None);
                    }
                    else
                    {
                        // This lookup, by the other user alone, only logs; the flow continues and
                        // creates a draft anyway.
                        var foundInDraftThread = ChatManager.FindDraftThread(new List<long> { userId });

                        if (foundInDraftThread != null)
                        {
                            LogService.LogError($"We already have an existing thread for the user {userId}");
                        }
                    
                        // Error, no threads found, we need to create a new draft thread!
                        var tempThread = new ChatThread(ThreadType.DIRECT);
                        tempThread.AddUserId(userId);
                        tempThread.AddUserId(Services.User.UserID);
                    
                        // The lookup uses the pair of users, so an existing draft for the same two
                        // users is reused instead of adding a duplicate.
                        var draftThread =  ChatManager.FindDraftThread(tempThread.UserList);

                        // test for existing draft thread
                        if (draftThread == null)
                        {
                            ChatManager.AddTempThread(tempThread);
                        
                            Services.GameStateManager.Push<State_Conversation>(tempThread, StateMachine.PushState.DEFAULT);
                        }
                        else
                        {
                            Services.GameStateManager.Push<State_Conversation>(draftThread, StateMachine.PushState.DEFAULT);
                        }
                    }
                }
                else if (resolveTask.IsFailure)
                {
                    LogFutureFailure("GenerateNewConversation: failed to resolve dm thread", resolveTask);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        public bool HasChatId(string userId)
        {
            // Returns false before a connection exists; otherwise checks the connection's
            // external-id map.
            return m_Connection != null && m_Connection.Users.ExternalToUserId.ContainsKey(userId);
        }

        public string GetPlayersChatId()
        {
            // Reads the cached local item stored under the key "userid"; needs a live connection
            // to reach the provider.
            return CacheProvider.GetLocalItem<string>("userid");
        }

        /// <summary>
        /// State of any other type fails the cast and the task result is dropped.
        /// </summary>
        private static void GenericHandleTask(Task task, object future)
        {
            var f = future as Future;
            f?.SetFromTask(task);
        }

        /// <summary>
        /// Same as GenericHandleTask, but it passes the resolved thread through to the typed
        /// Future.
        /// </summary>
        private static void CreateThreadContinuation(Task<global::LibChat.API.Thread> threadTask, object future)
        {
            var f = future as Future<global::LibChat.API.Thread>;
            f?.SetFromTask(threadTask);
        }

        private void WebConnectionReceiver(Envelope lMessage)
        {
            if( lMessage.PayloadCase == Envelope.PayloadOneofCase.Chat )
            {
                var payload = lMessage.Chat;
                // Packets that arrive before the library connection exists are dropped.
                m_Connection?.HandlePacket( payload.Payload.ToByteArray() );
            }
        }

        /// <summary>
        /// Wraps a chat packet in an Envelope and returns a task that the request callback
        /// completes. A server error becomes an exception carrying its message, and a chat reply
        /// becomes its bytes (null when the payload is missing). A reply with neither becomes a
        /// bare exception, a cancel cancels the task, a timeout becomes a new TimeoutException, and
        /// any other failure is passed on unchanged.
        /// </summary>
        private Task< byte[] > SendAndWaitForResponseHandler( byte[] lChatPacket, int lTimeout )
        {
            var lRequest = new Envelope
            {
                Chat = new GARRAREX.WebService.Models.Pipeline.Chat
                {
                    Payload = ByteString.CopyFrom( lChatPacket ) 
                    
                }
            };

            // The TrySet calls complete it at most once, so a repeated callback cannot throw.
            TaskCompletionSource< byte[] > lTaskCompletionSource = new TaskCompletionSource< byte[] >();

            m_WebSocket.SendRequest( lRequest, lTimeout, lResult =>
            {
                if (lResult.IsSuccess)
                {
                    var payload = lResult.Get();
                    
                    if( payload.Error != null )
                    {
                        lTaskCompletionSource.TrySetException(new Exception(payload.Error.Message));
                    }
                    else if( payload.Chat != null )
                    {
                        lTaskCompletionSource.TrySetResult(payload.Chat.Payload?.ToByteArray());
                    }
                    else
                    {
                        lTaskCompletionSource.TrySetException(new Exception());
                    }
                }
                else if (lResult.IsCancelled)
                {
                    lTaskCompletionSource.TrySetCanceled();
                }
                else if (lResult.IsFailure)
                {
                    if (lResult.GetFailure() is TimeoutException)
                    {
                        lTaskCompletionSource.TrySetException(new TimeoutException());
                    }
                    else
                    {
                        lTaskCompletionSource.TrySetException(lResult.GetFailure());
                    }
                }
            } );

            return lTaskCompletionSource.Task;
        }

        /// <summary>
        /// Logs nothing for null or successful futures. A failure is logged with its exception, and
        /// any other state is logged with the message alone.
        /// </summary>
        public static void LogFutureFailure(string message, IFuture future)
        {
            if (future == null) return;
            if (future.IsSuccess) return;
            
            if (future.IsFailure)
            {
                LogService.LogError("Chat", ZString.Format("{0} - exception:{1}", message, future.GetFailure() ));
            }
            else
            {
                LogService.LogError("Chat", message);
            }
        }

        /// <summary>
        /// Routes library log levels to LogService under the "Chat" tag. Empty messages are
        /// dropped, and any level other than the three handled throws ArgumentOutOfRangeException.
        /// </summary>
        private void LogCallback(LogLevel level, string message)
        {
            if (string.IsNullOrEmpty(message)) return;
            switch (level)
            {
                case LogLevel.Info:
                    {
                        LogService.Log("Chat", message);
                        break;
                    }
                case LogLevel.Warning:
                    {
                        LogService.LogWarning("Chat", message);
                        break;
                    }
                case LogLevel.Error:
                    {
                        LogService.LogError("Chat", message);
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException(nameof(level), level, null);
            }
        }
    }
}
