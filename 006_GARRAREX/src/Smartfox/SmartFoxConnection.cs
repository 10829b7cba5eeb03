/*
 * Runs one SmartFox client session against a single target server, from fetching a login token
 * through zone login and a platform-data handshake to sending a join request for a game area.
 * JoinArea, RequestSceneList and RequestSceneDetails call Connect when the session is DISCONNECTED
 * and otherwise park their work until the session has advanced far enough. Handlers hooked in
 * StartConnect move the private State through TOKEN_REQUESTED, CONNECTING, CONNECTED, AUTHORIZED
 * and READY. Extension responses are dispatched by their "r" field through m_Processors, and the
 * "pld" reply makes the session READY and releases the parked work. Each stage reports through
 * m_StatusCB, which is called without a null check, so it must be set before any connect starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cysharp.Text;
using Brivator;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Telemetry;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using SmartFoxClientAPI.Data;
using UnityEngine;
using Timer = Brivator.Timer;
using Utils = Brivator.Utils;

namespace Smartfox {
    //stuff that happen when connection is ready and before it really starts
    //also stores the target game to join.
    public class SmartFoxConnection : PlayServerConnection {
        /// <summary>
        /// Only stores the server. No connection starts here; Connect runs later from JoinArea or
        /// from a scene request.
        /// </summary>
        public SmartFoxConnection(LifeServer mTargetServer) {
            m_TargetServer = mTargetServer;

            // Each connection has its own timeline, and the State setter adds one named event to
            // it on every change.
            m_TelemetryTimeline = TelemetrySystem.Timeline("SmartFoxConnection");
        }

        public const int DEFAULT_SFS_PORT     = 9600;
        public const int DEFAULT_SSL_SFS_PORT = 9599;

        /// <summary>
        /// Sent as the "comp" login parameter in SFSOnConnection. Because it is a mutable static,
        /// changing it affects every later login by any instance.
        /// </summary>
        public static string COMPRESSION_VERSION = "2";

        private const string DEBUGVU_PAGE           = "SFS";
        /// <summary>
        /// Seconds that SendPlatformData waits for the "pld" reply before OnPlatformDataTimeout
        /// runs.
        /// </summary>
        private const float  PLATFORM_DATA_TIMEOUT  = 8f;

        private readonly Timeline    m_TelemetryTimeline;
        private          IDisposable m_TelemetryStateEvent;

        /// <summary>
        /// Extension-response handlers, keyed by the command in a reply's "r" field.
        /// SFSOnReceivedData treats the "default" and "always" keys specially, and the hook methods
        /// own the "pld" and "chal" entries.
        /// </summary>
        private readonly Dictionary<string, Processor> m_Processors = new();

        private SfsState __State;
        /// <summary>
        /// Setting the same value does nothing. A real change disposes the previous telemetry event
        /// and opens one named after the new state, so each state spans one timeline event from
        /// entry to exit.
        /// </summary>
        private SfsState  State {
            get => __State;
            set {
                if (__State != value) {
                    m_TelemetryStateEvent?.Dispose();
                    m_TelemetryStateEvent = m_TelemetryTimeline.NewEvent(value.ToString());
                    __State               = value;
                }
            }
        }

        /// <summary>
        /// m_TargetGame is the pending join request. TryJoinArea consumes it and sets it to null
        /// once State reaches READY.
        /// </summary>
        private LifeServer m_TargetServer;
        private JoinData   m_TargetGame;

        /// <summary>
        /// The status, join and leave callbacks are invoked without null checks, so each one must
        /// be set before the events that use it can fire.
        /// </summary>
        private StatusCB       m_StatusCB;
        private UserJoinedCB   m_UserJoinCB;
        private UserLeftCB     m_UserLeftCB;
        /// <summary>
        /// Holds the pending token request. Disconnect detaches its handler so that a late reply is
        /// ignored.
        /// </summary>
        private IWebRequest    m_TokenRequest;
        private string         m_LoginToken;
        /// <summary>
        /// Mirrors the wrapper's draining flag and is reset to false on each StartConnect.
        /// </summary>
        private bool           m_IsDraining;
        /// <summary>
        /// Starts as true and is never changed in this class, so SSL is used whenever the server
        /// has an SSL port other than -1.
        /// </summary>
        private bool           m_useSSL = true;
        private LifeLanguages  m_LanguageSelection;

        /// <summary>
        /// State for the platform-data handshake: the timeout timer, a scene request waiting for
        /// the session, and a caller callback that runs once, on either the reply or the timeout.
        /// </summary>
        private Timer  m_PlatformDataTimer;
        private Action m_SceneListAction;
        private Action m_OnPlatformDataAction;

        public void SetLanguages(LifeLanguages lLanguages) {
            m_LanguageSelection = lLanguages;
        }

        /// <summary>
        /// Once authorized, this resends the platform data and holds the callback until the reply
        /// or the timeout. Before that, the callback runs at once, because SFSOnLoggedIn will send
        /// the data after login anyway.
        /// </summary>
        public void OnPlatformDataChanged(Action lCallback) {
            if (State >= SfsState.AUTHORIZED)
                SendPlatformData(lCallback);
            else
                lCallback.AttemptInvoke();
        }

        /// <summary>
        /// The order matters. State becomes DISCONNECTED first, so OnLoginToken, SendPlatformData
        /// and a still-running platform-data timer treat any late call as stale. The token handler
        /// is detached and events are unhooked before the wrapper disconnects, so nothing the
        /// wrapper raises while disconnecting reaches these handlers.
        /// </summary>
        public void Disconnect() {
            State = SfsState.DISCONNECTED;

            m_TargetGame = null;

            if (m_TokenRequest != null) {
                m_TokenRequest.OnFinished = null;
                m_TokenRequest = null;
            }

            m_LoginToken = null;

            UnHookSFSEvents();
            Services.SmartFoxWrapper.Disconnect(true);
        }

        public bool IsDraining() => m_IsDraining;

        public bool IsDisconnected() => State == SfsState.DISCONNECTED;

        /// <summary>
        /// True for AUTHORIZED and for any later state, such as READY, by the enum ordering that
        /// the comparison relies on.
        /// </summary>
        public bool IsAuthorized() => State >= SfsState.AUTHORIZED;

        /// <summary>
        /// When disconnected, this stores the target and starts the full connect; TryJoinArea sends
        /// the join after platform data arrives. With a live session, a target equal to the pending
        /// one (checked with object.Equals) is ignored. Any other target is sent now if READY, or
        /// kept for OnPlatformDataRecieved.
        /// </summary>
        public void JoinArea(JoinData lTargetGame, bool lForceLogin) {
            if (State == SfsState.DISCONNECTED) {
                m_TargetGame = lTargetGame;
                Connect();
                return;
            }

            if (!Equals(m_TargetGame, lTargetGame)) {
                m_TargetGame = lTargetGame;
                TryJoinArea();
            }
        }

        /// <summary>
        /// Builds a fresh map keyed by each user's SmartFox id in the current room, and returns an
        /// empty map when there is no room. Dictionary.Add throws if two users report the same id.
        /// </summary>
        public Dictionary<int, ServerUser> GetUserList() {
            var users = new Dictionary<int, ServerUser>();
            var room  = Services.SmartFoxWrapper.CurrentRoom;

            if (room == null)
                return users;

            foreach (SmartFoxClientAPI.Data.User user in room.Users) {
                var id = user.GetId();
                users.Add(id, new ServerUser {
                    id    = id,
                    name  = user.GetName(),
                    variables = user.GetVariables(),
                    isMod = user.IsModerator(),
                    isSpec = user.IsSpectator(),
                    pId = user.GetPlayerId(),
                });
            }

            return users;
        }

        /// <summary>
        /// Replaces any processor registered for the command. HookSFSEvents overwrites "pld" and
        /// "chal" and UnHookSFSEvents removes them, so processors set under those keys do not
        /// survive a connect.
        /// </summary>
        public void SetProcessor(string command, Processor proc) {
            m_Processors[command] = proc;
        }

        public void SetStatusCB(StatusCB lStatusCB) {
            m_StatusCB = lStatusCB;
        }

        public void SetUserJoinedCB(UserJoinedCB lUserCB) {
            m_UserJoinCB = lUserCB;
        }

        public void SetUserLeftCB(UserLeftCB lUserCB) {
            m_UserLeftCB = lUserCB;
        }

        /// <summary>
        /// First step of the connect chain. It asks web services for a login token and parks in
        /// TOKEN_REQUESTED, and OnLoginToken continues only while that state holds.
        /// </summary>
        private void Connect() {
            m_StatusCB(StatusEvent.ACQUIRING_LOGIN_TOKEN, null);

            m_TokenRequest = WebServices.GetSFSLoginToken();
            m_TokenRequest.OnFinished += OnLoginToken;

            State = SfsState.TOKEN_REQUESTED;
        }

        /// <summary>A fresh login token (after the account changed, e.g. its age was verified), for the next login.</summary>
        public void SetLoginToken(string lToken) {
            m_LoginToken = lToken;
        }

        /// <summary>
        /// Returns at once if State has moved on, for example after Disconnect, so a stale reply
        /// cannot open a socket. A ResponseStatus of 0 counts as success, and the "signature" entry
        /// becomes the password that SFSOnConnection sends.
        /// </summary>
        public void OnLoginToken(IWebRequest lWebRequest) {
            if (State != SfsState.TOKEN_REQUESTED) {
                return;
            }

            if (lWebRequest.ResponseStatus == 0) {
                if (lWebRequest.ResponseData.GetValidEntry("signature", out m_LoginToken)) {
                    StartConnect();
                    return;
                }

                LogService.Log(DEBUGVU_PAGE, "Couldn't get signature field from SFS login token");
            } else {
                LogService.Log(DEBUGVU_PAGE, "Couldn't get SFS login token from web services");
            }

            // Both failure paths end here. State goes back to DISCONNECTED, so a later JoinArea or
            // scene request starts again from Connect.
            State = SfsState.DISCONNECTED;
            m_StatusCB(StatusEvent.FAILED_TO_ACQUIRE_TOKEN, null);
        }

        /// <summary>
        /// Events are hooked before the wrapper's Connect is called, so an OnConnected or m_OnError
        /// raised during the attempt is caught.
        /// </summary>
        private void StartConnect() {
            m_IsDraining = false;

            LogService.Log(DEBUGVU_PAGE, "Hooking SocialRoom Callbacks to SmartFoxWrapper");
            HookSFSEvents();

            Services.SmartFoxWrapper.HeartBeatExtension =
                "me"; //\-You MUST have "<extension id="me" ...." this tag in the SFSHub extensions.xml for heartbeats to work

            // SSL is chosen when the server lists an SSL port. For example, m_SSLPort 9599
            // connects to 9599, while m_SSLPort -1 falls back to m_Port.
            bool useSSL = m_TargetServer.m_SSLPort != -1 && m_useSSL;
            LogService.Log(DEBUGVU_PAGE, ZString.Format("Attempting connect to SFS {0}:{1}", m_TargetServer.m_Server, useSSL ? m_TargetServer.m_SSLPort : m_TargetServer.m_Port));

            // use_alternative_ssl and the debug flag are passed straight to the wrapper. Debug is
            // on if either the session or the debug_vu.enabled setting says so.
            Services.Configuration.GetValue("SFSSetup", out SFSSetup sfsSetup);
            bool useAlternate = sfsSetup.use_alternative_ssl;
            Services.Configuration.GetValue("debug_vu.enabled", out bool debug);
            bool debugEnabled = WebServices.Session.IsDebug || debug;
            
            if (Services.SmartFoxWrapper.Connect(m_TargetServer.m_Server, useSSL ? m_TargetServer.m_SSLPort : m_TargetServer.m_Port, m_TargetServer.m_BlueBox, m_TargetServer.m_SendTimeout, useSSL, useAlternate, debugEnabled)) {
                m_StatusCB(StatusEvent.CONNECTING, null);
                State = SfsState.CONNECTING;
                return;
            }

            // A false return from Connect means no attempt is under way. Events are unhooked, and
            // DISCONNECTED then FAILED_TO_CONNECT are reported in that order.
            LogService.Log(DEBUGVU_PAGE, "Unhooking SocialRoom Callbacks to SmartFoxWrapper");
            UnHookSFSEvents();
            m_StatusCB(StatusEvent.DISCONNECTED, null);
            State = SfsState.DISCONNECTED;
            m_StatusCB(StatusEvent.FAILED_TO_CONNECT, null);
        }

        /// <summary>
        /// Unhooks first, so a repeated StartConnect never subscribes a handler twice, which would
        /// deliver each event twice. Chat submit events reach the LifeClient senders only while
        /// this session is hooked.
        /// </summary>
        private void HookSFSEvents() {
            UnHookSFSEvents();
            TestEvents.Emit(TestEvents.Event.SFSEventsHooked);
            Services.SmartFoxWrapper.m_OnError += SFSOnError;

            Services.SmartFoxWrapper.OnEnterRoom += SFSOnEnterRoom;
            Services.SmartFoxWrapper.OnLeaveRoom += SFSOnLeaveRoom;

            Services.SmartFoxWrapper.OnConnected += SFSOnConnection;
            Services.SmartFoxWrapper.OnLoggedIn += SFSOnLoggedIn;

            Services.SmartFoxWrapper.OnReceivedMessage += SFSOnReceivedMsg;
            Services.SmartFoxWrapper.OnReceivedPrivateMessage += SFSOnReceivedPrivateMsg;
            Services.SmartFoxWrapper.OnReceivedExtensionResponse += SFSOnReceivedData;

            Services.SmartFoxWrapper.m_OnAdminMessageCallback += SFSOnAdminMessageCallback;
            Services.SmartFoxWrapper.OnDrainingChanged += SFSOnDrainingChanged;

            Services.LifeClient.ChatSystem.PublicMessageSubmit += Services.LifeClient.SendChatMsg;
            Services.LifeClient.ChatSystem.PrivateMessageSubmit += Services.LifeClient.SendPrivateChatMsg;

            m_Processors["pld"] = OnPlatformDataRecieved;
            m_Processors["chal"] = OnAC;
        }

        /// <summary>
        /// Mirrors HookSFSEvents. Removing a handler that is not subscribed, or a key that is
        /// absent, does nothing, so calling this while already unhooked has no effect.
        /// </summary>
        private void UnHookSFSEvents() {
            TestEvents.Emit(TestEvents.Event.SFSEventsUnhooked);
            Services.SmartFoxWrapper.m_OnError -= SFSOnError;

            Services.SmartFoxWrapper.OnEnterRoom -= SFSOnEnterRoom;
            Services.SmartFoxWrapper.OnLeaveRoom -= SFSOnLeaveRoom;

            Services.SmartFoxWrapper.OnConnected -= SFSOnConnection;
            Services.SmartFoxWrapper.OnLoggedIn -= SFSOnLoggedIn;

            Services.SmartFoxWrapper.OnReceivedMessage -= SFSOnReceivedMsg;
            Services.SmartFoxWrapper.OnReceivedPrivateMessage -= SFSOnReceivedPrivateMsg;
            Services.SmartFoxWrapper.OnReceivedExtensionResponse -= SFSOnReceivedData;

            Services.SmartFoxWrapper.m_OnAdminMessageCallback -= SFSOnAdminMessageCallback;
            Services.SmartFoxWrapper.OnDrainingChanged -= SFSOnDrainingChanged;

            Services.LifeClient.ChatSystem.PublicMessageSubmit -= Services.LifeClient.SendChatMsg;
            Services.LifeClient.ChatSystem.PrivateMessageSubmit -= Services.LifeClient.SendPrivateChatMsg;

            m_Processors.Remove("pld");
            m_Processors.Remove("chal");
        }

        /// <summary>
        /// Any error ends the session. The platform-data timer is dropped so its timeout cannot
        /// fire, State becomes DISCONNECTED, and DISCONNECTED is reported before a more specific
        /// status. Events stay hooked until the next StartConnect or Disconnect. A LoginFailed
        /// whose message is exactly "already_logged_in" maps to ALREADY_LOGGED_IN, and every other
        /// login failure maps to LOGIN_FAILED.
        /// </summary>
        private void SFSOnError(eSFSError lError, string lMessage) {
            LogService.Log(DEBUGVU_PAGE, ZString.Format("Error : {0} , Connecting : {1}", lError, State));
            if (m_PlatformDataTimer != null) {
                m_PlatformDataTimer.Stop();
                m_PlatformDataTimer.Remove();
                m_PlatformDataTimer = null;
            }

            State = SfsState.DISCONNECTED;
            m_StatusCB(StatusEvent.DISCONNECTED, null);
            switch (lError) {
                case eSFSError.ConnectionFailed:
                    m_StatusCB(StatusEvent.FAILED_TO_CONNECT, null);
                    break;
                case eSFSError.LoginFailed:
                    if (!string.IsNullOrEmpty(lMessage) && lMessage.Equals("already_logged_in")) {
                        m_StatusCB(StatusEvent.ALREADY_LOGGED_IN, null);
                    }
                    else {
                        m_StatusCB(StatusEvent.LOGIN_FAILED, null);
                    }

                    break;
                case eSFSError.ConnectionLost:
                    m_StatusCB(StatusEvent.CONNECTION_LOST, null);
                    break;
                default:
                    m_StatusCB(StatusEvent.UNKNOWN_ERROR, null);
                    break;
            }
        }

        /// <summary>
        /// The test event is emitted for every entry. Another user is reported by the decimal text
        /// of their numeric SmartFox id.
        /// </summary>
        private void SFSOnEnterRoom(object lSender, EnterRoomEventArgs lEvent) {
            TestEvents.Emit(TestEvents.Event.PlayerEntersRoom);
            if (lEvent.NewUserID == Services.SmartFoxWrapper.ID) {
                //Glad we made it - join the scene and extract the info
                //Put up a loading screen and start loading the scene we're in
                m_StatusCB(StatusEvent.ENTERING_SCENE, null);
            }
            else {
                //It must be another user, so trigger the callback
                m_UserJoinCB($"{lEvent.NewUserID}");
            }
        }

        /// <summary>
        /// Unlike SFSOnEnterRoom, which passes the numeric SmartFox id, this reports a leaving user
        /// by SouqaId.
        /// </summary>
        private void SFSOnLeaveRoom(object lSender, LeaveRoomEventArgs lEvent) {
            if (lEvent.Person.SmartFoxID == Services.SmartFoxWrapper.ID) {
                LogService.Log(DEBUGVU_PAGE, "Ive been removed");
                m_StatusCB(StatusEvent.LEFT_SCENE, null);
            }
            else {
                LogService.Log(DEBUGVU_PAGE, "Someone Left the room");
                m_UserLeftCB(lEvent.Person.SouqaId);
            }
        }

        /// <summary>
        /// The socket is up, so this logs into the target zone with the user's SouqaID and the
        /// login token as password. A new "mduid" is generated for every login. CONNECTED is set as
        /// soon as the request is sent, not on success: success arrives in SFSOnLoggedIn, and
        /// failure arrives through SFSOnError as LoginFailed.
        /// </summary>
        private void SFSOnConnection(object lSender, EventArgs lEvent) {
            LogService.Log(DEBUGVU_PAGE, "Attempting Login");

            string lUsername = Services.User.SouqaID;
            string lPassword = m_LoginToken;

            Dictionary<string, string> lParams = new Dictionary<string, string>() {
                    {"mduid", Utils.Key.GenerateMicroUniqueIdentifer()},
                    {"comp", COMPRESSION_VERSION},
                    {"version", BuildData.BuildVersion}
                };
            Services.SmartFoxWrapper.LoginToZone(m_TargetServer.m_Zone, lUsername, lPassword, lParams);

            State = SfsState.CONNECTED;
            m_StatusCB(StatusEvent.CONNECTED, null);
        }

        /// <summary>
        /// When the address in the login reply parses, its host and ports go to the status callback
        /// as ServerParams along with AUTHORIZED; otherwise null is passed. The post-login messages
        /// follow: "bv", up to 16 blocked users as "ub", the platform data that leads to READY, and
        /// a monitor flag for monitored users.
        /// </summary>
        private void SFSOnLoggedIn(object lSender, LoginEventArgs lEvent) {
            LogService.Log(DEBUGVU_PAGE, "Logged in to Social Zone.");

            Services.User.SetRoom(lEvent.SFSAddr);

            ServerParams serverParams = null;

            if (SFSDecomposeURI(lEvent.SFSAddr, out string host, out int port, out int sslPort)) {
                bool useSSL = sslPort != -1 && m_useSSL;

                serverParams = new ServerParams {
                    m_Port = port,
                    m_SSLPort = sslPort,
                    m_Server = host,
                };

                LogService.Log(DEBUGVU_PAGE, ZString.Format("Set SFS server to {0}:{1} ({2})", host, (useSSL ? sslPort : port), useSSL ? "SSL" : "non-SSL"));
            }


            State = SfsState.AUTHORIZED;
            m_StatusCB(StatusEvent.AUTHORIZED, serverParams);

            // Runs after the AUTHORIZED callback, so the room is set from whatever
            // Services.User.SFSAddr holds once that callback returns.
            Services.User.SetRoom(Services.User.SFSAddr);

            Services.SmartFoxWrapper.SendXt("me", "bv", new Hashtable());

            // Only the first 16 blocked users are sent. With 20 blocked, indices 0 to 15 go out
            // and the rest are dropped; the list's capacity matches that cap.
            if (Brivator.FriendsManager.BlockedCount > 0) {
                var blockedUsers = new List<string>(16);
                for (int i = 0; i < Brivator.FriendsManager.BlockedCount && i < 16; ++i) {
                    blockedUsers.Add(Brivator.FriendsManager.BlockedList[i].SouqaID);
                }

                Services.SmartFoxWrapper.SendXt("me", "ub", new Hashtable {
                    { "users", blockedUsers },
                });
            }

            // Starts the handshake whose "pld" reply triggers OnPlatformDataRecieved. Passing null
            // here discards any callback still pending from an earlier send.
            SendPlatformData(null);

            if (Services.User.MonitorUser) {
                Services.SmartFoxWrapper.SendXt("me", "", new Hashtable {
                    { "m", 1 },
                });
            }
        }

        /// <summary>
        /// Sends the pending join only once READY; until then m_TargetGame is kept for
        /// OnPlatformDataRecieved to retry. Each JoinData subtype maps to one request, and a
        /// subtype not listed sends nothing but is still cleared.
        /// </summary>
        private void TryJoinArea() {
            if (State < SfsState.READY || m_TargetGame == null)
                return;

            switch (m_TargetGame) {
                case JoinByAreaIdData data:
                    JoinByAreaID(data);
                    break;
                case JoinByAreaTagData byAreaData:
                    JoinByAreaTag(byAreaData);
                    break;
                case JoinByFriendIdData friendIdData:
                    JoinByFriendID(friendIdData);
                    break;
                case JoinByInviteData inputData:
                    JoinByInvite(inputData);
                    break;
                case JoinRandomSceneData joinRandomData:
                    JoinRandom(joinRandomData);
                    break;
            }

            // Clearing the target makes each one send once. Calling JoinArea later with the same
            // target sends it again, because it no longer equals the cleared field.
            m_TargetGame = null;
        }

        /// <summary>
        /// Chat and admin messages are forwarded unchanged to LifeClient.
        /// </summary>
        private void SFSOnReceivedMsg(object lSender, StringEventArgs lEvent) {
            Services.LifeClient.SFSOnReceivedMsg(lSender, lEvent);
        }

        private void SFSOnReceivedPrivateMsg(object lSender, PrivateMsgEventArgs lEvent) {
            Services.LifeClient.SFSOnReceivedPrivateMsg(lSender, lEvent);
        }

        private void SFSOnAdminMessageCallback(string lMessage) {
            Services.LifeClient.SFSOnAdminMessageCallback(lMessage);
        }

        /// <summary>
        /// Only "json" responses are dispatched. The command in "r" picks the processor, and
        /// "default" handles commands with none registered; the "always" processor then sees every
        /// json response. The cast and the "r" lookup throw if the payload is not a dictionary or
        /// has no "r".
        /// </summary>
        private void SFSOnReceivedData(object lSender, ResponseEventArgs lEvent) {
            if (lEvent.message.Equals("json")) {
                var resp = (Dictionary<string, object>)lEvent.obj;
                var cmd = resp["r"].ToString();

                if (m_Processors.TryGetValue(cmd, out Processor proc))
                    proc(resp);
                else if (m_Processors.TryGetValue("default", out proc))
                    proc(resp);

                if (m_Processors.TryGetValue("always", out proc))
                    proc(resp);
            }
        }

        private void SFSOnDrainingChanged(object lSender, DrainingEventArgs lEvent) {
            LogService.Log(DEBUGVU_PAGE, ZString.Format("SFSOnDrainingChanged : {0}", lEvent.IsDraining));
            m_IsDraining = lEvent.IsDraining;
        }

        /// <summary>
        /// Any earlier timer is stopped and removed first, so only one timeout is pending at a
        /// time, and the new callback replaces one that has not yet run. While DISCONNECTED nothing
        /// is sent and the callback is dropped without running.
        /// </summary>
        private void SendPlatformData(Action lCallback) {
            if (State != SfsState.DISCONNECTED) {
                if (m_PlatformDataTimer != null) {
                    m_PlatformDataTimer.Stop();
                    m_PlatformDataTimer.Remove();
                    m_PlatformDataTimer = null;
                }

                m_PlatformDataTimer = new Timer(PLATFORM_DATA_TIMEOUT, OnPlatformDataTimeout);
                m_PlatformDataTimer.Start();
                m_OnPlatformDataAction = lCallback;

                var pld = GetPlatformData();
                Services.SmartFoxWrapper.SendXt("me", "pld", pld);
            }
        }

        /// <summary>
        /// Fires eight seconds after a send that got no reply. The pending callback still runs, so
        /// OnPlatformDataChanged callers are not left waiting. State is not changed, so a parked
        /// join or scene request is not released.
        /// </summary>
        private void OnPlatformDataTimeout(Timer lTimer) {
            if (State != SfsState.DISCONNECTED) /*no need to trigger all this if we are not connected*/
            {
                if (m_PlatformDataTimer != null) {
                    m_PlatformDataTimer.Stop();
                    m_PlatformDataTimer.Remove();
                    m_PlatformDataTimer = null;
                }

                LogService.Log(DEBUGVU_PAGE, "platform data post, timed out");
                LogService.Log("OnPlatformDataTimeout");
                m_OnPlatformDataAction?.Invoke();
                m_OnPlatformDataAction = null;
                m_StatusCB(StatusEvent.PLATFORM_DATA_TIMEOUT, null);
            }
        }

        /// <summary>
        /// The "pld" reply completes the handshake. The timer stops and State becomes READY. The
        /// caller's callback, the parked scene request and the pending join then run in that order,
        /// and PLATFORM_DATA is reported last.
        /// </summary>
        private void OnPlatformDataRecieved(Dictionary<string, object> lJsonData) {
            if (m_PlatformDataTimer != null) {
                m_PlatformDataTimer.Stop();
                m_PlatformDataTimer.Remove();
                m_PlatformDataTimer = null;
            }

            LogService.Log("OnPlatformDataRecieved");
            State = SfsState.READY;
            m_OnPlatformDataAction?.Invoke();
            m_OnPlatformDataAction = null;
            m_SceneListAction?.Invoke();
            m_SceneListAction = null;
            TryJoinArea();
            m_StatusCB(StatusEvent.PLATFORM_DATA, null);
        }

        #region PlatformData

        /// <summary>
        /// Desktop and editor builds listed here report "Web", and Android splits on
        /// Hub.AmazonBuild. Any other platform sends its RuntimePlatform name; LinuxPlayer, for
        /// example, is not listed and so reports "LinuxPlayer".
        /// </summary>
        private static string GetSystem() {
            switch (Application.platform) {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.LinuxEditor:
                case RuntimePlatform.WSAPlayerX86:
                case RuntimePlatform.WSAPlayerX64:
                case RuntimePlatform.WSAPlayerARM:
                    return "Web";
                case RuntimePlatform.Android:
                    return Hub.AmazonBuild ? "Amazon" : "Android";
                default:
                    return Application.platform.ToString();
            }
        }

        private static Hashtable GetSystemInfo() {
            var systemInfo = new Hashtable();
            DeviceIdentifier.PopulateSystemInfo(systemInfo);
            return systemInfo;
        }

        /// <summary>
        /// Milliseconds between the given time and UnixTime.DateTimeSeed, truncated toward zero by
        /// the long cast.
        /// </summary>
        private long UnixTime(DateTime lDateTime) {
            return (long)(lDateTime - GARRAREX.Utils.UnixTime.DateTimeSeed).TotalMilliseconds;
        }

        /// <summary>
        /// Builds the "pld" payload: a fixed set of short keys, then "cl" and "theme" only when
        /// present, then device and feature tables, and "dob" only when a suspected birthday is
        /// known. Hashtable.Add throws on a repeated key, so every key added must be unique.
        /// </summary>
        public Hashtable GetPlatformData() {
            var pd = new Hashtable {
                    { "p", GetSystem() },
                    { "os", HostPlatform.GetOS().ToString() },
                    { "os_class", HostPlatform.GetOSClass().ToString() },
                    { "platform", HostPlatform.GetPlatform().ToString() },
                    { "b", true },
                    { "d", WebServices.Session.Developer },
                    { "v", BuildData.BuildVersion },
                    { "m", Services.User.MonitorUser },
                    { "l", Services.User.Locale },
                    { "i", false },
                    { "dl", Application.systemLanguage.ToString() },
                    { "db", Globals.DatabaseVersion }
                };

            if (m_LanguageSelection.SelectionCount > 0)
                pd.Add("cl", m_LanguageSelection.Selection);

            if (!string.IsNullOrEmpty(Services.ThemeManager.CurrentTheme.Scenes.PublicSceneKey))
                pd.Add("theme", Services.ThemeManager.CurrentTheme.Scenes.PublicSceneKey);

            pd.Add("si", GetSystemInfo());

            // Every public instance field of DeviceIdentifier.Info is copied by reflection under
            // its field name. A new field on DeviceInfo therefore adds a key to "lvs" with no
            // change here.
            var lFeatures = new Hashtable();
            DeviceIdentifier.DeviceInfo lHardwareData = DeviceIdentifier.Info;
            FieldInfo[] lFields = typeof(DeviceIdentifier.DeviceInfo).GetFields(BindingFlags.Instance | BindingFlags.Public);
            foreach (FieldInfo lField in lFields) {
                lFeatures.Add(lField.Name, lField.GetValue(lHardwareData));
            }

            pd.Add("lvs", lFeatures);
            
            pd.Add("ft", FeatureVersions.ToHashTable());
            
            // ChatTranslation adds its own keys to the same table. A key it adds that is also
            // added below, such as "vr", makes that later Add throw.
            Valmetix.ChatTranslation.AddClientParams(pd);
            
            // Voice chat not currently supported on Unity app previously sent if microphone was available 
            pd.Add("vr", false);
            
            if (Services.User.AdditionalData.HasSuspectedBirthday)
            {
                // Sent as milliseconds from UnixTime.DateTimeSeed, using the UnixTime helper
                // above.
                pd.Add("dob", UnixTime(Services.User.AdditionalData.SuspectedBirthdayDateTime));
            }

            return pd;
        }

        #endregion

        public static bool SFSDecomposeURI(string lSFSAddr, out string lHostName, out int lPort, out int lSSLPort) {
            // valid url forms = "sf://host:port", "sf://host:port?ssl_port=sslPort" and "sfs://host:sslPort"
            bool lResult = false;
            lHostName = null;
            lPort = -1;
            lSSLPort = -1;

            if (lSFSAddr != null) {
                try {
                    Uri uri = new Uri(lSFSAddr);
                    bool sf = uri.Scheme == "sf";
                    bool sfs = uri.Scheme == "sfs";

                    if (sf || sfs) {
                        int port = uri.Port;

                        if (port == -1) {
                            port = sfs ? DEFAULT_SSL_SFS_PORT : DEFAULT_SFS_PORT;
                        }

                        if (sfs) {
                            lSSLPort = port;
                        }
                        else {
                            lPort = port;

                            if (!string.IsNullOrEmpty(uri.Query)) {
                                // The query starts with '?', hence Substring(1), and a pair
                                // without '=' maps to null. ToDictionary throws on a repeated key
                                // such as two ssl_port entries. The catch then returns false even
                                // though lPort has already been set.
                                var lParams = uri.Query
                                    .Substring(1)
                                    .Split('&')
                                    .Select(q => q.Split('='))
                                    .ToDictionary(q => q.FirstOrDefault(), q => q.Skip(1).FirstOrDefault());

                                if (lParams.TryGetValue("ssl_port", out string sslPort)) {
                                    if (int.TryParse(sslPort, out int ssl_port)) {
                                        lSSLPort = ssl_port;
                                    }
                                }
                            }
                        }

                        lHostName = uri.Host;
                        lResult = true;
                    }
                }
                catch (Exception e) {
                    LogService.LogError(DEBUGVU_PAGE, ZString.Format("Couldn't parse SFS URI\n{0}\n{1}", e.Message, e.StackTrace));
                }
            }

            return lResult;
        }
        
        /// <summary>
        /// Handles the "chal" challenge. The entries "a" and "b" and the op name "o" are all
        /// required, and if any is missing nothing happens. An "o" that names no eAuthChallengeOp
        /// member makes Enum.Parse throw, and the catch discards it, so no exception reaches the
        /// dispatcher. Only the XOR op configures HMAC: keys derived by LifeClient.sk from a and b
        /// are XORed and appended to the login token.
        /// </summary>
        private void OnAC(Dictionary<string, object> lJsonData) {
            try {
                if (!lJsonData.GetValidEntry("a", out int architecture, 0) ||
                    !lJsonData.GetValidEntry("b", out int build, 0) ||
                    !lJsonData.GetValidEntry("o", out string op, null)) {
                    
                    return;
                }

                eAuthChallengeOp theOp = (eAuthChallengeOp)Enum.Parse(typeof(eAuthChallengeOp), op);

                uint serverXORKey = LifeClient.sk(architecture);
                uint buildXORKey = LifeClient.sk(build);

                uint localXORKey = 0;

                bool computeHMAC = false;

                switch (theOp) {
                    case eAuthChallengeOp.XOR:
                        localXORKey = serverXORKey ^ buildXORKey;
                        computeHMAC = true;
                        break;
                    case eAuthChallengeOp.Map:
                        break;
                    case eAuthChallengeOp.PropertyRead:
                        break;
                    case eAuthChallengeOp.Onload:
                        break;
                    case eAuthChallengeOp.Load:
                        break;
                    case eAuthChallengeOp.Unload:
                        break;
                    case eAuthChallengeOp.Evaluate:
                        break;
                    case eAuthChallengeOp.Method:
                        break;
                    case eAuthChallengeOp.Reply:
                        break;
                    case eAuthChallengeOp.ReplyKey:
                        break;
                }

                if (computeHMAC) {
                    // The key text is the login token followed by the decimal localXORKey; for
                    // example, a token "abc" and key 5 give "abc5".
                    Services.SmartFoxWrapper.Client.ConfigureHMAC($"{m_LoginToken}{localXORKey}");
                }
            }
            catch (Exception) {}
        }

        /// <summary>
        /// Wraps the "rl" request in an action. It runs now once AUTHORIZED; otherwise it is parked
        /// in m_SceneListAction, replacing any earlier parked request, and OnPlatformDataRecieved
        /// runs it. From DISCONNECTED this also starts Connect, while a connect already in progress
        /// picks the action up.
        /// </summary>
        public void RequestSceneList(string scenePath, string filter, int limit, int offset, bool includeHidden, string[] friendList) {
            Action action = () => {
                var data = new Hashtable {
                    { "d", WebServices.Session.Developer },
                    { "f", friendList },
                    { "fl", filter },
                    { "l", limit },
                    { "o", offset }
                };
                if (includeHidden) {
                    data.Add("include_hidden", true);
                }

                if (scenePath != null) {
                    data.Add("s", scenePath);
                }

                Services.SmartFoxWrapper.SendXt("me", "rl", data);
                m_StatusCB(StatusEvent.REQUESTING_SCENE_LIST, null);
            };

            if (State >= SfsState.AUTHORIZED) {
                action.Invoke();
            }
            else {
                m_SceneListAction = action;

                if (State == SfsState.DISCONNECTED) {
                    Connect();
                }
            }
        }

        /// <summary>
        /// Uses the same deferral as RequestSceneList and shares its single parked slot, so a
        /// request made before login replaces a pending list request and vice versa. It sends the
        /// same "rl" command, keyed by "a" with the area ids.
        /// </summary>
        public void RequestSceneDetails(int[] areaIDArray, bool showWaitPanel) {
            Action action = () => {
                var data = new Hashtable {
                    { "d", WebServices.Session.Developer },
                    { "a", areaIDArray }
                };
                Services.SmartFoxWrapper.SendXt("me", "rl", data);

                if (showWaitPanel) {
                    m_StatusCB(StatusEvent.REQUESTING_SCENE_LIST, null);
                }
            };

            if (State >= SfsState.AUTHORIZED) {
                action.Invoke();
            }
            else {
                m_SceneListAction = action;

                if (State == SfsState.DISCONNECTED) {
                    Connect();
                }
            }
        }

        #region JoinFunctions

        /// <summary>
        /// A non-empty matchmaking.tag from configuration is added to the "rr" request.
        /// JoinByAreaTag sends the same command with "at" tags in place of "id".
        /// </summary>
        private void JoinByAreaID(JoinByAreaIdData lTargetGame) {
            var data = new Hashtable {
                { "id", lTargetGame.AreaId },
                { "ri", lTargetGame.RoomIndex },
                { "f", lTargetGame.FriendList },
                { "d", WebServices.Session.Developer },
            };

            if (Services.Configuration.GetValue("matchmaking.tag", out string tag)
                && !string.IsNullOrEmpty(tag)) {
                data.Add("tag", tag);
            }

            Services.SmartFoxWrapper.SendXt("me", "rr", data);
        }

        private void JoinByAreaTag(JoinByAreaTagData lTargetGame) {
            var data = new Hashtable {
                { "at", lTargetGame.AreaTags },
                { "ri", lTargetGame.RoomIndex },
                { "d", WebServices.Session.Developer },
            };

            if (Services.Configuration.GetValue("matchmaking.tag", out string tag)
                && !string.IsNullOrEmpty(tag)) {
                data.Add("tag", tag);
            }

            Services.SmartFoxWrapper.SendXt("me", "rr", data);
        }

        private void JoinByFriendID(JoinByFriendIdData lTargetGame) {
            var data = new Hashtable {
                { "f", lTargetGame.m_FriendID },
            };

            Services.SmartFoxWrapper.SendXt("me", "rf", data);
        }

        /// <summary>
        /// Optional keys are added only when they carry a value: an area id above -1, a dupdate
        /// above 0, non-null room and owner ids, and non-empty requester and invite strings.
        /// </summary>
        private void JoinByInvite(JoinByInviteData lTargetGame) {
            var data = new Hashtable {
                { "i", lTargetGame.m_RoomIndex },
                { "f", lTargetGame.m_FriendList },
                { "d", lTargetGame.m_Developer }
            };

            if (lTargetGame.m_AreaId > -1) {
                data.Add("id", lTargetGame.m_AreaId);
            }

            if (lTargetGame.m_DUpdate > 0) {
                data.Add("dupdate", lTargetGame.m_DUpdate);
            }

            if (lTargetGame.m_RoomID != null) {
                data.Add("r", lTargetGame.m_RoomID);
            }

            if (lTargetGame.m_OwnerDratavanID != null) {
                data.Add("o", lTargetGame.m_OwnerDratavanID);
            }

            if (!string.IsNullOrEmpty(lTargetGame.m_Requester)) {
                data.Add("s", lTargetGame.m_Requester);
            }

            if (!string.IsNullOrEmpty(lTargetGame.m_Invite)) {
                data.Add("si", lTargetGame.m_Invite);
            }

            Services.SmartFoxWrapper.SendXt("me", "ri", data);
        }

        private void JoinRandom(JoinRandomSceneData lTargetGame) {
            var data = new Hashtable {
                { "d", lTargetGame.m_Developer },
                { "s", lTargetGame.m_ScenePath },
            };

            Services.SmartFoxWrapper.SendXt("me", "rrr", data);
        }

        /// <summary>
        /// Acts only while a target is still pending, meaning TryJoinArea has not consumed it. With
        /// a live session the target equals itself, so JoinArea does nothing; when DISCONNECTED,
        /// JoinArea reconnects from Connect.
        /// </summary>
        public void RestartForced() {
            if (m_TargetGame != null) {
                JoinArea(m_TargetGame, true);
            }
        }

        #endregion
    }
}
