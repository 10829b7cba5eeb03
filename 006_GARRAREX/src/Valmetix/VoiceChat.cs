/*
 * Runs positional voice chat for the current room: the server supplies the room's channel and
 * signs the tokens the voice service asks for, and this class takes the service from off through
 * sign-in to joining that channel. Server messages arrive through OnChannel, which either settles
 * a queued token request by its nonce or stores the channel and calls Refresh, which decides
 * whether to start, sign out, join or leave. A runner object calls Tick, which sends queued token
 * requests over the live connection, times them out, asks for the room's channel, and retries
 * failures. While in a channel, Tick also reads the push-to-talk key, pushes the player's position
 * and mirrors the block list. ApplyTalk merges the on-screen button and the V key and is the only
 * place the microphone is unmuted. The remaining methods build the talk button, the name tag
 * speaker icons and the profile mute buttons, and keep locally muted users in player prefs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Settings;
using Brivator;
using TMPro;
using Unity.Services.Core;
using Unity.Services.Bellelia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#pragma warning disable 4014
#pragma warning disable 0108

namespace Valmetix
{
    /// <summary>
    /// Bellelia-pohjainen läheisyysäänichat. Palvelin antaa huoneen kanavan ja allekirjoittaa kirjautumistunnisteet.
    /// </summary>
    public static class VoiceChat
    {
        /// <summary>
        /// Cell key of the toggle row added by AddSettingsRow.
        /// </summary>
        public const string SettingKey = "Valmetix_VoiceChat";

        /// <summary>
        /// Stored as 1 or 0; a missing pref reads as 0, so voice stays off until the player turns
        /// it on.
        /// </summary>
        const string WantedPref = "valmetix.voice_chat.on";
        /// <summary>
        /// Comma-joined list of locally muted user ids, read once into s_Muted and rewritten whole
        /// by ToggleMute.
        /// </summary>
        const string MutedPref = "valmetix.voice_chat.muted";
        const string TokenUri = "remote:///norravik/voice/token";
        const string RoomUri = "remote:///norravik/voice/room";
        /// <summary>
        /// Identifier for the services instance that Start creates once and keeps in s_Services.
        /// </summary>
        const string ServicesId = "valmetix-voice";
        /// <summary>
        /// These object names are looked up with Transform.Find, so they also mark an already built
        /// element and stop a second copy.
        /// </summary>
        const string TalkButtonName = "ValmetixVoiceTalkButton";
        const string MemoButtonName = "ValmetixVoiceMemoButton";
        const string TagIconName = "ValmetixVoiceIcon";
        const string ProfileButtonName = "ValmetixVoiceProfileButton";

        public const string SpeakerSprite = "Chat/speaker_icon";
        public const string MutedSprite = "Chat/mute_icon";
        public const string CircleSprite = "Common/Circle";

        /// <summary>
        /// Seconds a token request may wait, counted from when it was queued, before PruneTokens
        /// fails it with a timeout.
        /// </summary>
        const float TokenWaitSeconds = 10f;
        /// <summary>
        /// Delay after a failed start or join before Refresh or Tick tries again.
        /// </summary>
        const float RetrySeconds = 20f;
        /// <summary>
        /// Position is sent four times a second; the block list is re-synced every five seconds.
        /// </summary>
        const float PositionSeconds = 0.25f;
        const float BlockSyncSeconds = 5f;
        /// <summary>
        /// The room's channel is asked for at most four times, four seconds apart; OnLeaveScene
        /// resets the count for the next scene.
        /// </summary>
        const float RoomAskSeconds = 4f;
        const int RoomAsks = 4;

        /// <summary>
        /// RequestToken, Answer, CancelPending and PruneTokens take this lock before touching
        /// s_Waiting or s_Nonce.
        /// </summary>
        static readonly object s_Lock = new object();
        /// <summary>
        /// Token requests keyed by nonce until they are answered, cancelled or timed out.
        /// </summary>
        static readonly Dictionary<string, Pending> s_Waiting = new Dictionary<string, Pending>();
        /// <summary>
        /// Player ids whose speech is currently detected; Decorate reads it for remote name tags.
        /// </summary>
        static readonly HashSet<string> s_Speaking = new HashSet<string>();
        /// <summary>
        /// Ids this login has blocked on the voice service; SyncBlocks compares it with the friends
        /// block list, and Start clears it after each login.
        /// </summary>
        static readonly HashSet<string> s_Blocked = new HashSet<string>();
        static HashSet<string> s_Muted;

        static IUnityServices s_Services;
        static IBelleliaService s_Bellelia;
        /// <summary>
        /// Set once the token provider and participant handlers are attached, so a retry after a
        /// failed service InitializeAsync does not attach the handlers a second time.
        /// </summary>
        static bool s_Hooked;
        static VoiceChatRunner s_Runner;

        /// <summary>
        /// Moves Off to Starting to Ready, or to Failed with s_RetryAt set; SignOut goes back
        /// through Starting to Off.
        /// </summary>
        static State s_State;
        static float s_RetryAt;

        /// <summary>
        /// Null means the channel has not been given yet, and AskRoom keeps asking; an empty string
        /// means the server answered without a channel, and Refresh then leaves.
        /// </summary>
        static string s_Channel;
        /// <summary>
        /// Last reason text from the server; Hold shows it in place of the generic off message.
        /// </summary>
        static string s_Reason;
        /// <summary>
        /// Joined channel; it is cleared before each leave, so InChannel turns false as soon as a
        /// leave begins.
        /// </summary>
        static string s_Joined;
        /// <summary>
        /// True while a Join is awaiting, so Refresh and Tick do not start a second join.
        /// </summary>
        static bool s_Joining;
        /// <summary>
        /// Player id of the last login; Refresh signs out when the current user's id differs.
        /// </summary>
        static string s_SignedInAs;
        /// <summary>
        /// Incremented under s_Lock; its invariant-culture string is the nonce that pairs a server
        /// answer with its request, so the first request gets "1".
        /// </summary>
        static int s_Nonce;
        /// <summary>
        /// Either push-to-talk source being held keeps the microphone open; see ApplyTalk.
        /// </summary>
        static bool s_ButtonHeld;
        static bool s_KeyHeld;
        static bool s_Talking;
        static float s_NextPosition;
        static float s_NextBlockSync;
        static int s_RoomAsked;
        static float s_NextRoomAsk;

        enum State
        {
            Off,
            Starting,
            Ready,
            Failed,
        }

        /// <summary>
        /// One token request: SentAt stays -1 until PruneTokens has sent it, so each request is
        /// sent once, and AskedAt drives the timeout.
        /// </summary>
        sealed class Pending
        {
            public TaskCompletionSource<string> Answer;
            public Dictionary<string, object> Details;
            public float AskedAt;
            public float SentAt = -1f;
        }

        // Bellelia pyytää tunnisteet tätä kautta; palvelin allekirjoittaa ne
        sealed class ServerTokens : IBelleliaTokenProvider
        {
            /// <summary>
            /// Only action, fromUserUri and channelUri reach the server; the other parameters are
            /// ignored.
            /// </summary>
            public Task<string> GetTokenAsync(string issuer = null, TimeSpan? expiration = null, string targetUserUri = null, string action = null, string channelUri = null, string fromUserUri = null, string realm = null)
            {
                return RequestToken(action, fromUserUri, channelUri);
            }
        }

        /// <summary>
        /// Reads the server configuration through Flag, so it is false when the configuration is
        /// missing, the key is absent or the read throws.
        /// </summary>
        public static bool Enabled
        {
            get { return Flag("Valmetix_Feature_VoiceChat"); }
        }

        public static bool Wanted
        {
            get { return PlayerPrefs.GetInt(WantedPref, 0) == 1; }
        }

        public static bool InChannel
        {
            get { return s_Joined != null && s_Bellelia != null; }
        }

        public static bool Talking
        {
            get { return s_Talking; }
        }

        // palvelimen viesti: joko vastaus tunnistepyyntöön tai huoneen kanava
        public static void OnChannel(Dictionary<string, object> data)
        {
            // Creating the runner here starts Tick once the first server message arrives.
            if (data == null) return;

            EnsureRunner();
            object nonce;
            // A message that carries the nonce key is always treated as a token answer, even if it
            // also has a channel.
            if (data.TryGetValue("Valmetix_NonceKey", out nonce))
            {
                Answer(nonce as string, Text(data, "token"), Text(data, "reason"));
                return;
            }
            if (data.ContainsKey("channel"))
            {
                // A missing or non-string channel value becomes an empty string, which Refresh
                // treats as no voice in this room.
                s_Channel = Text(data, "channel") ?? string.Empty;
                s_Reason = Text(data, "reason");
                Refresh();
            }
        }

        public static void OnLeaveScene()
        {
            // Clearing the channel stops Refresh and Tick from rejoining, and the reset count lets
            // AskRoom ask again in the next scene. Failing the waiting tokens ends any awaiting
            // login or join now instead of after the timeout.
            s_Channel = null;
            s_RoomAsked = 0;
            s_NextRoomAsk = 0f;
            CancelPending("scene left");
            Leave();
        }

        public static void SetWanted(bool on)
        {
            // Refresh below applies the choice at once: on may start and join, while off leaves
            // the channel.
            PlayerPrefs.SetInt(WantedPref, on ? 1 : 0);
            PlayerPrefs.Save();
            if (on)
            {
                VoiceMemo.Feedback("valmetix.voice.feedback.enabled");
                VoiceMemo.MicrophoneAllowed("valmetix.voice.microphone.voice");
            }
            else
            {
                VoiceMemo.Feedback("valmetix.voice.feedback.disabled");
            }
            Refresh();
        }

        public static void AddSettingsRow(PageData_Scroller page)
        {
            if (!Enabled || page == null || page.ScrollerCellDataList == null) return;

            page.ScrollerCellDataList.Add(new ScrollerCellData_SectionDivider());
            // The row's cell key is SettingKey, the key the audio page's toggle handler answers to.
            page.ScrollerCellDataList.Add(new ScrollerCellData_Toggle(SettingKey, "valmetix.voice.settings.title", Wanted, wide: false));
        }

        /// <summary>
        /// The runner survives scene loads, so Tick keeps running from room to room.
        /// </summary>
        static void EnsureRunner()
        {
            if (s_Runner != null) return;

            GameObject runner = new GameObject("ValmetixVoiceChatRunner");
            UnityEngine.Object.DontDestroyOnLoad(runner);
            s_Runner = runner.AddComponent<VoiceChatRunner>();
        }

        /// <summary>
        /// While Starting, nothing here matches; the running Start or SignOut calls Refresh when it
        /// ends. For example, if the player is Ready as A and the current user is B, SignOut runs,
        /// returns to Off and calls Refresh, which then starts as B.
        /// </summary>
        static void Refresh()
        {
            if (!Enabled || !Wanted || string.IsNullOrEmpty(s_Channel))
            {
                Leave();
                // Dropping Failed to Off when voice is turned off lets a later turn-on start at
                // once instead of waiting for s_RetryAt.
                if (!Wanted && s_State == State.Failed) s_State = State.Off;
                return;
            }

            string me = Services.User?.SouqaID;
            if (s_State == State.Ready && s_SignedInAs != me)
            {
                SignOut();
                return;
            }
            if (s_State == State.Ready)
            {
                if (s_Joined != s_Channel && !s_Joining) Join(s_Channel);
                return;
            }
            if (s_State == State.Off || (s_State == State.Failed && Time.realtimeSinceStartup >= s_RetryAt)) Start();
        }

        /// <summary>
        /// Any failure, such as missing configuration or no signed-in user, leaves Failed with a
        /// retry 20 seconds on. Creating and initializing the service happens only while s_Bellelia
        /// is null; later starts only log in. On success, Refresh runs again, which joins the
        /// channel.
        /// </summary>
        static async void Start()
        {
            s_State = State.Starting;
            try
            {
                string server = ServerString("Valmetix_Bellelia_Server");
                string domain = ServerString("Valmetix_Bellelia_Domain");
                string issuer = ServerString("Valmetix_Bellelia_Issuer");
                if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(domain) || string.IsNullOrEmpty(issuer))
                    throw new InvalidOperationException("voice chat is not configured");

                if (s_Bellelia == null)
                {
                    if (s_Services == null) s_Services = UnityServices.CreateServices(ServicesId);
                    if (s_Services.State != ServicesInitializationState.Initialized)
                        await s_Services.InitializeAsync(new InitializationOptions().SetBelleliaCredentials(server, domain, issuer, ""));

                    IBelleliaService bellelia = s_Services.GetBelleliaService();
                    if (!s_Hooked)
                    {
                        bellelia.SetTokenProvider(new ServerTokens());
                        bellelia.ParticipantAddedToChannel += OnParticipantAdded;
                        bellelia.ParticipantRemovedFromChannel += OnParticipantRemoved;
                        s_Hooked = true;
                    }
                    await bellelia.InitializeAsync(new BelleliaConfigurationOptions { DisableAudioDucking = true });
                    s_Bellelia = bellelia;
                }

                string me = Services.User?.SouqaID;
                if (string.IsNullOrEmpty(me)) throw new InvalidOperationException("not signed in");

                await s_Bellelia.LoginAsync(new LoginOptions { PlayerId = me, ParticipantUpdateFrequency = ParticipantPropertyUpdateFrequency.StateChange });
                s_SignedInAs = me;
                // The microphone is muted right after login, so push-to-talk begins closed.
                s_Bellelia.MuteInputDevice();
                // Clearing the mirror makes the first SyncBlocks after this login apply the whole
                // block list again.
                s_Blocked.Clear();
                s_NextBlockSync = 0f;
                s_State = State.Ready;
                Debug.Log("[Valmetix] voice ready");
            }
            catch (Exception e)
            {
                s_State = State.Failed;
                s_RetryAt = Time.realtimeSinceStartup + RetrySeconds;
                Debug.LogWarning("[Valmetix] voice start failed: " + e.Message);
                return;
            }
            Refresh();
        }

        /// <summary>
        /// The channel is left before logout; even if logout throws, the state returns to Off, so
        /// Refresh can start again as the current user.
        /// </summary>
        static async void SignOut()
        {
            s_State = State.Starting;
            try
            {
                Leave();
                await s_Bellelia.LogoutAsync();
            }
            catch (Exception e) { Debug.LogWarning("[Valmetix] voice sign-out failed: " + e.Message); }

            s_SignedInAs = null;
            s_State = State.Off;
            Refresh();
        }

        /// <summary>
        /// A previous channel is left first, with s_Joined cleared before the await, so InChannel
        /// is false during the switch.
        /// </summary>
        static async void Join(string channel)
        {
            s_Joining = true;
            try
            {
                if (s_Joined != null)
                {
                    string previous = s_Joined;
                    s_Joined = null;
                    await s_Bellelia.LeaveChannelAsync(previous);
                }

                // Falls back to an audible distance of 25, a conversational distance of 5, a fade
                // intensity of 1 and inverse-by-distance fade when the configuration lacks a key;
                // the fade model is stored as an int and cast to the enum.
                Channel3DProperties properties = new Channel3DProperties(
                    ServerInt("Valmetix_VoiceChat_AudibleDistance", 25),
                    ServerInt("Valmetix_VoiceChat_ConversationalDistance", 5),
                    ServerFloat("Valmetix_VoiceChat_FadeIntensity", 1f),
                    (AudioFadeModel)ServerInt("Valmetix_VoiceChat_FadeModel", (int)AudioFadeModel.InverseByDistance));
                await s_Bellelia.JoinPositionalChannelAsync(channel, ChatCapability.AudioOnly, properties, null);
                s_Joined = channel;
                // Zeroing both timers makes the next Tick send the position and sync blocks at
                // once.
                s_NextPosition = 0f;
                s_NextBlockSync = 0f;
                Debug.Log("[Valmetix] voice joined " + channel);
            }
            catch (Exception e)
            {
                Debug.LogWarning("[Valmetix] voice join failed " + channel + ": " + e.Message);
                // The state stays Ready, so Tick sees the channel mismatch and calls Refresh again
                // after the retry delay.
                s_RetryAt = Time.realtimeSinceStartup + RetrySeconds;
                s_Joining = false;
                return;
            }
            s_Joining = false;
            Refresh();
        }

        /// <summary>
        /// Talk is released first so the microphone is muted before leaving, and speaking marks are
        /// cleared so no tag icons linger. s_Joined is cleared before the await, so a second Leave
        /// does not leave the same channel twice.
        /// </summary>
        static async void Leave()
        {
            ReleaseTalk();
            s_Speaking.Clear();
            if (s_Joined == null || s_Bellelia == null) return;

            string channel = s_Joined;
            s_Joined = null;
            try { await s_Bellelia.LeaveChannelAsync(channel); }
            catch (Exception e) { Debug.LogWarning("[Valmetix] voice leave failed " + channel + ": " + e.Message); }
        }

        /// <summary>
        /// Only queues the request; PruneTokens sends it on a later Tick. Continuations run
        /// asynchronously, so TrySetResult in Answer returns without running the voice service's
        /// awaiting code inline.
        /// </summary>
        static Task<string> RequestToken(string action, string fromUserUri, string channelUri)
        {
            TaskCompletionSource<string> answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            Dictionary<string, object> details = new Dictionary<string, object>
            {
                { "action", action ?? string.Empty },
                { "from", fromUserUri ?? string.Empty },
            };
            if (!string.IsNullOrEmpty(channelUri)) details["channel"] = channelUri;

            lock (s_Lock)
            {
                string nonce = (++s_Nonce).ToString(CultureInfo.InvariantCulture);
                details["Valmetix_NonceKey"] = nonce;
                s_Waiting[nonce] = new Pending { Answer = answer, Details = details, AskedAt = Time.realtimeSinceStartup };
            }
            return answer.Task;
        }

        static void Answer(string nonce, string token, string reason)
        {
            Pending pending;
            lock (s_Lock)
            {
                // An unknown or already removed nonce, such as a late answer after a timeout or a
                // scene leave, is ignored.
                if (nonce == null || !s_Waiting.TryGetValue(nonce, out pending)) return;
                s_Waiting.Remove(nonce);
            }

            // An empty token means refusal; the reason is kept for Hold and fails the awaiting
            // call.
            if (!string.IsNullOrEmpty(token))
            {
                pending.Answer.TrySetResult(token);
                return;
            }
            s_Reason = reason;
            pending.Answer.TrySetException(new InvalidOperationException(reason ?? "voice token refused"));
        }

        /// <summary>
        /// Requests are taken out under the lock but failed outside it, so code that continues from
        /// them does not run while the lock is held.
        /// </summary>
        static void CancelPending(string reason)
        {
            List<Pending> cancelled;
            lock (s_Lock)
            {
                cancelled = new List<Pending>(s_Waiting.Values);
                s_Waiting.Clear();
            }
            foreach (Pending pending in cancelled) pending.Answer.TrySetException(new InvalidOperationException(reason));
        }

        /// <summary>
        /// Each server configuration helper swallows exceptions and returns its fallback;
        /// ServerString falls back to null and Flag to false.
        /// </summary>
        static int ServerInt(string key, int fallback)
        {
            try
            {
                Configuration configuration = Services.Configuration;
                int value;
                if (configuration != null && configuration.GetValue(key, out value)) return value;
            }
            catch (Exception) { }
            return fallback;
        }

        /// <summary>
        /// A double is tried after float, since the configuration may hold the number as a double.
        /// </summary>
        static float ServerFloat(string key, float fallback)
        {
            try
            {
                Configuration configuration = Services.Configuration;
                float value;
                if (configuration != null && configuration.GetValue(key, out value)) return value;
                double doubled;
                if (configuration != null && configuration.GetValue(key, out doubled)) return (float)doubled;
            }
            catch (Exception) { }
            return fallback;
        }

        static bool Flag(string key)
        {
            try
            {
                Configuration configuration = Services.Configuration;
                bool value;
                if (configuration != null && configuration.GetValue(key, out value)) return value;
            }
            catch (Exception) { }
            return false;
        }

        static string ServerString(string key)
        {
            try
            {
                Configuration configuration = Services.Configuration;
                string value;
                if (configuration != null && configuration.GetValue(key, out value)) return value;
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// A value that is not a string reads as null.
        /// </summary>
        static string Text(Dictionary<string, object> data, string key)
        {
            object value;
            if (!data.TryGetValue(key, out value)) return null;
            return value as string;
        }

        /// <summary>
        /// Called by the runner; the channel work below runs only while InChannel.
        /// </summary>
        internal static void Tick()
        {
            float now = Time.realtimeSinceStartup;
            PruneTokens(now);
            AskRoom(now);

            // Retries a failed start, or a join that did not reach the room's channel, once the
            // retry delay has passed and a channel is known.
            if ((s_State == State.Failed || (s_State == State.Ready && s_Joined != s_Channel && !s_Joining)) && now >= s_RetryAt && !string.IsNullOrEmpty(s_Channel)) Refresh();

            if (!InChannel) return;

            Hotkey();
            if (now >= s_NextPosition)
            {
                s_NextPosition = now + PositionSeconds;
                Position();
            }
            if (now >= s_NextBlockSync)
            {
                s_NextBlockSync = now + BlockSyncSeconds;
                SyncBlocks();
            }
        }

        /// <summary>
        /// The overdue check comes first, so an expired request is failed even if it was never
        /// sent. For example, a request asked at 100 and checked at 110.5 has waited 10.5 seconds,
        /// more than 10, and fails with a TimeoutException.
        /// </summary>
        static void PruneTokens(float now)
        {
            List<Pending> unsent = null;
            List<Pending> overdue = null;
            lock (s_Lock)
            {
                foreach (KeyValuePair<string, Pending> entry in s_Waiting)
                {
                    if (now - entry.Value.AskedAt > TokenWaitSeconds)
                    {
                        (overdue ?? (overdue = new List<Pending>())).Add(entry.Value);
                    }
                    else if (entry.Value.SentAt < 0f)
                    {
                        (unsent ?? (unsent = new List<Pending>())).Add(entry.Value);
                    }
                }
                // The nonce is read back from Details, where RequestToken stored it.
                if (overdue != null) foreach (var gone in overdue) s_Waiting.Remove((string)gone.Details["Valmetix_NonceKey"]);
            }
            if (overdue != null) foreach (var gone in overdue) gone.Answer.TrySetException(new TimeoutException("voice token request timed out"));

            if (unsent == null) return;

            LifeClient life = Services.LifeClient;
            // Unsent requests stay queued until the live connection has an avatar; their timeout
            // still counts from AskedAt.
            if (life == null || life.LiveAvatar == null) return;   // yhteys ei ole vielä auki
            foreach (Pending pending in unsent)
            {
                pending.SentAt = now;
                life.NotifyRemoteNoPos("VoiceAsk", pending.Details);
            }
        }

        /// <summary>
        /// Asks only while no channel is known, voice is enabled and wanted, the live connection
        /// has an avatar and the camera is in a scene; each call uses up one of the four asks.
        /// </summary>
        static void AskRoom(float now)
        {
            if (s_Channel != null || s_RoomAsked >= RoomAsks || now < s_NextRoomAsk || !Enabled || !Wanted) return;
            LifeClient life = Services.LifeClient;
            if (life == null || life.LiveAvatar == null) return;
            CameraSystem2.CameraManager cameras = Services.CameraManager;
            if (cameras == null || !cameras.IsInScene) return;    // ei valmistettua huonetta, johon kanava nojaisi

            s_RoomAsked++;
            s_NextRoomAsk = now + RoomAskSeconds;
            life.NotifyRemoteNoPos("VoiceRoom", null);
        }

        /// <summary>
        /// The avatar's position is used for both the speaker and the listener.
        /// </summary>
        static void Position()
        {
            LiveAvatarContainer me = Services.LifeClient?.LiveAvatar;
            if (me == null) return;

            Vector3 position = me.transform.position;
            Camera camera = Services.CameraManager?.GetCurrentActiveUnityCamera();
            Vector3 forward = camera != null ? camera.transform.forward : me.transform.forward;
            // Facing comes from the camera when there is one, flattened onto the horizontal plane.
            forward.y = 0f;
            // A camera looking straight down gives (0,-1,0), which becomes zero once y is cleared;
            // its squared length is below 0.0001, so world forward is used.
            forward = forward.sqrMagnitude < 0.0001f ? Vector3.forward : forward.normalized;

            try { s_Bellelia.Set3DPosition(position, position, forward, Vector3.up, s_Joined, true); }
            catch (Exception e) { Debug.LogWarning("[Valmetix] voice position failed: " + e.Message); }
        }

        /// <summary>
        /// Builds the wanted set from the friends block list, blocks ids that are missing and
        /// unblocks extra ones.
        /// </summary>
        static async void SyncBlocks()
        {
            HashSet<string> wanted = new HashSet<string>();
            List<Friend> blocked = FriendsManager.BlockedList;
            if (blocked != null) foreach (Friend friend in blocked) if (friend != null && !string.IsNullOrEmpty(friend.SouqaID)) wanted.Add(friend.SouqaID);

            try
            {
                // Each id enters or leaves s_Blocked only after its call succeeds, so after a
                // failure the rest is retried by the next sync five seconds later.
                foreach (string id in wanted) if (!s_Blocked.Contains(id)) { await s_Bellelia.BlockPlayerAsync(id); s_Blocked.Add(id); }
                // Iterates a copy because s_Blocked is modified inside the loop.
                foreach (string id in new List<string>(s_Blocked)) if (!wanted.Contains(id)) { await s_Bellelia.UnblockPlayerAsync(id); s_Blocked.Remove(id); }
            }
            catch (Exception e) { Debug.LogWarning("[Valmetix] voice block sync failed: " + e.Message); }
        }

        /// <summary>
        /// The local player is skipped. A stored local mute is applied as soon as a participant
        /// appears, and the speech handler keeps s_Speaking current for Decorate.
        /// </summary>
        static void OnParticipantAdded(BelleliaParticipant participant)
        {
            if (participant == null || participant.IsSelf) return;
            if (Muted.Contains(participant.PlayerId)) participant.MutePlayerLocally();
            participant.ParticipantSpeechDetected += () =>
            {
                if (participant.SpeechDetected) s_Speaking.Add(participant.PlayerId);
                else s_Speaking.Remove(participant.PlayerId);
            };
        }

        static void OnParticipantRemoved(BelleliaParticipant participant)
        {
            if (participant != null) s_Speaking.Remove(participant.PlayerId);
        }

        /// <summary>
        /// Loaded lazily from MutedPref; empty pieces from the split are dropped, so an empty pref
        /// gives an empty set.
        /// </summary>
        static HashSet<string> Muted
        {
            get
            {
                if (s_Muted == null)
                {
                    s_Muted = new HashSet<string>();
                    foreach (string id in PlayerPrefs.GetString(MutedPref, string.Empty).Split(',')) if (!string.IsNullOrEmpty(id)) s_Muted.Add(id);
                }
                return s_Muted;
            }
        }

        public static bool IsMuted(string userId)
        {
            return !string.IsNullOrEmpty(userId) && Muted.Contains(userId);
        }

        /// <summary>
        /// The change is saved at once.
        /// </summary>
        public static void ToggleMute(string userId)
        {
            if (string.IsNullOrEmpty(userId)) return;

            bool on = !Muted.Contains(userId);
            if (on) Muted.Add(userId); else Muted.Remove(userId);
            PlayerPrefs.SetString(MutedPref, string.Join(",", Muted));
            PlayerPrefs.Save();

            // A participant already in the joined channel is muted or unmuted live; others pick up
            // the stored mute in OnParticipantAdded when they appear.
            if (InChannel && s_Bellelia.ActiveChannels.TryGetValue(s_Joined, out var ears))
                foreach (BelleliaParticipant ear in ears) if (ear.PlayerId == userId) { if (on) ear.MutePlayerLocally(); else ear.UnmutePlayerLocally(); }

            VoiceMemo.Feedback(on ? "valmetix.voice.muted" : "valmetix.voice.unmuted");
        }

        /// <summary>
        /// A press while out of a channel only shows feedback and is not recorded; a release is
        /// always applied.
        /// </summary>
        public static void Hold(bool held)
        {
            if (held && !InChannel)
            {
                VoiceMemo.Feedback(string.IsNullOrEmpty(s_Reason) ? "valmetix.voice.feedback.off" : s_Reason);
                return;
            }
            // Microphone permission is checked on each press, not on release.
            if (held && !VoiceMemo.MicrophoneAllowed("valmetix.voice.microphone.voice")) return;

            s_ButtonHeld = held;
            ApplyTalk();
        }

        /// <summary>
        /// Skipped on mobile. V counts as held only without Ctrl or Command and while no text field
        /// has focus, and ApplyTalk runs only when that changes.
        /// </summary>
        static void Hotkey()
        {
            if (StreamingFiles.OnMobile) return;

            bool keyDown = Input.GetKey(KeyCode.V) && !Typing()
                && !Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl)
                && !Input.GetKey(KeyCode.LeftCommand) && !Input.GetKey(KeyCode.RightCommand);
            if (keyDown != s_KeyHeld)
            {
                s_KeyHeld = keyDown;
                ApplyTalk();
            }
        }

        /// <summary>
        /// Both TextMeshPro and legacy input fields are checked.
        /// </summary>
        static bool Typing()
        {
            EventSystem system = EventSystem.current;
            GameObject focus = system != null ? system.currentSelectedGameObject : null;
            if (focus == null) return false;

            TMP_InputField field = focus.GetComponent<TMP_InputField>();
            if (field != null && field.isFocused) return true;

            InputField legacy = focus.GetComponent<InputField>();
            return legacy != null && legacy.isFocused;
        }

        /// <summary>
        /// Clears both push-to-talk sources, which mutes the microphone if it was open.
        /// </summary>
        internal static void ReleaseTalk()
        {
            s_ButtonHeld = false;
            s_KeyHeld = false;
            ApplyTalk();
        }

        static void ApplyTalk()
        {
            // The microphone opens only while in a channel, so a held key or button does nothing
            // outside one.
            bool on = (s_ButtonHeld || s_KeyHeld) && InChannel;
            if (on == s_Talking) return;

            s_Talking = on;
            try
            {
                // The mute path checks for the service because a release can arrive after the
                // service is gone or before it exists.
                if (on) s_Bellelia.UnmuteInputDevice();
                else if (s_Bellelia != null) s_Bellelia.MuteInputDevice();
            }
            catch (Exception e) { Debug.LogWarning("[Valmetix] voice mic toggle failed: " + e.Message); }
        }

        /// <summary>
        /// Returns early when there is no input parent or the button already exists.
        /// </summary>
        public static void AttachTalkButton(TMP_InputField input, Graphic background)
        {
            Transform parent = input != null ? input.transform.parent : null;
            if (parent == null || parent.Find(TalkButtonName) != null) return;

            GameObject talk = new GameObject(TalkButtonName, typeof(RectTransform)) { layer = parent.gameObject.layer };
            talk.transform.SetParent(parent, false);
            RectTransform talkRect = (RectTransform)talk.transform;
            talkRect.anchorMin = new Vector2(1f, 0.5f);
            talkRect.anchorMax = new Vector2(1f, 0.5f);
            talkRect.pivot = new Vector2(0.5f, 0.5f);
            talkRect.sizeDelta = new Vector2(54f, 54f);
            // The 54 by 54 circle is centred 105 units left of the parent's right edge, midway
            // down.
            talkRect.anchoredPosition = new Vector2(-105f, 0f);

            Image image = talk.AddComponent<Image>();
            image.sprite = VoiceMemo.Sprite(CircleSprite);
            image.color = VoiceTalkButton.Idle;
            // Both images start disabled; VoiceTalkButton receives them, together with the sibling
            // memo button, the background and the text viewport.
            image.enabled = false;

            GameObject glyphObject = new GameObject("Glyph", typeof(RectTransform)) { layer = talk.layer };
            glyphObject.transform.SetParent(talk.transform, false);
            RectTransform glyphRect = (RectTransform)glyphObject.transform;
            glyphRect.anchorMin = new Vector2(0.5f, 0.5f);
            glyphRect.anchorMax = new Vector2(0.5f, 0.5f);
            glyphRect.sizeDelta = new Vector2(32.4f, 32.4f);
            Image glyph = glyphObject.AddComponent<Image>();
            glyph.sprite = VoiceMemo.Sprite(SpeakerSprite);
            glyph.preserveAspect = true;
            glyph.raycastTarget = false;
            glyph.enabled = false;

            talk.AddComponent<VoiceTalkButton>().Setup(input, image, glyph, parent.Find(MemoButtonName), background != null ? background.rectTransform : null, input.textViewport);
            // As the last sibling, it draws above the other elements of the input row.
            talk.transform.SetAsLastSibling();
        }

        /// <summary>
        /// The local player's tag follows its own talk state, and remote tags follow speech
        /// detection. The icon is hidden when not needed, built on first use, and its sprite is
        /// swapped only when it differs, showing the muted sprite for muted users.
        /// </summary>
        public static void Decorate(NameTag tag)
        {
            if (tag == null) return;

            bool show = tag.IsLocalPlayer ? s_Talking : s_Speaking.Contains(tag.UserId);
            Transform icon = tag.transform.Find(TagIconName);
            if (!show)
            {
                if (icon != null && icon.gameObject.activeSelf) icon.gameObject.SetActive(false);
                return;
            }

            if (icon == null) icon = TagIcon(tag.transform);
            Image image = icon.GetChild(0).GetComponent<Image>();
            Sprite sprite = VoiceMemo.Sprite(IsMuted(tag.UserId) ? MutedSprite : SpeakerSprite);
            if (image.sprite != sprite) image.sprite = sprite;
            if (!icon.gameObject.activeSelf) icon.gameObject.SetActive(true);
        }

        /// <summary>
        /// With a bottom pivot, the 34 unit circle sits above the name tag. Decorate fills the
        /// glyph sprite.
        /// </summary>
        static Transform TagIcon(Transform tag)
        {
            GameObject round = new GameObject(TagIconName, typeof(RectTransform)) { layer = tag.gameObject.layer };
            round.transform.SetParent(tag, false);
            RectTransform roundRect = (RectTransform)round.transform;
            roundRect.anchorMin = new Vector2(0.5f, 0.5f);
            roundRect.anchorMax = new Vector2(0.5f, 0.5f);
            roundRect.pivot = new Vector2(0.5f, 0f);
            roundRect.sizeDelta = new Vector2(34f, 34f);
            roundRect.anchoredPosition = new Vector2(0f, 30f); // nimilapun yläpuolelle

            Image circle = round.AddComponent<Image>();
            circle.sprite = VoiceMemo.Sprite(CircleSprite);
            circle.color = VoiceTalkButton.Idle;
            circle.raycastTarget = false;

            GameObject glyphObject = new GameObject("Glyph", typeof(RectTransform)) { layer = round.layer };
            glyphObject.transform.SetParent(round.transform, false);
            RectTransform glyphRect = (RectTransform)glyphObject.transform;
            glyphRect.anchorMin = new Vector2(0.5f, 0.5f);
            glyphRect.anchorMax = new Vector2(0.5f, 0.5f);
            glyphRect.sizeDelta = new Vector2(22f, 22f);
            Image glyph = glyphObject.AddComponent<Image>();
            glyph.preserveAspect = true;
            glyph.raycastTarget = false;

            return round.transform;
        }

        /// <summary>
        /// The button is hidden for the local player, for a missing id, and when voice is not
        /// enabled or not wanted. An existing clone is reused and pointed at the new user.
        /// </summary>
        public static void ShowProfileButton(GameObject block, string userId)
        {
            if (block == null || block.transform.parent == null) return;

            Transform existing = block.transform.parent.Find(ProfileButtonName);
            bool relevant = Enabled && Wanted && !string.IsNullOrEmpty(userId) && userId != Services.User?.SouqaID;
            if (!relevant)
            {
                if (existing != null) existing.gameObject.SetActive(false);
                return;
            }

            GameObject clone = existing != null ? existing.gameObject : ProfileButton(block);
            if (clone == null) return;

            VoiceProfileButton component = clone.GetComponent<VoiceProfileButton>();
            component.UserId = userId;
            component.ShowLabel();
            clone.SetActive(true);
        }

        /// <summary>
        /// Clones the block next to itself. A block without a Button is destroyed, and null is
        /// returned.
        /// </summary>
        static GameObject ProfileButton(GameObject block)
        {
            GameObject clone = UnityEngine.Object.Instantiate(block, block.transform.parent, false);
            clone.name = ProfileButtonName;
            clone.transform.SetSiblingIndex(block.transform.GetSiblingIndex() + 1);

            Button button = clone.GetComponent<Button>();
            if (button == null) { UnityEngine.Object.Destroy(clone); return null; }

            // A fresh click event drops the handlers copied from the original block, so a click
            // only toggles the voice setting.
            button.onClick = new Button.ButtonClickedEvent();
            VoiceProfileButton component = clone.AddComponent<VoiceProfileButton>();
            component.Label = clone.GetComponentInChildren<GARRAREXTextMeshProUGUI>(true);
            button.onClick.AddListener(component.Toggle);
            return clone;
        }
    }
}
