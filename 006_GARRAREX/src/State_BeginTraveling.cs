/*
 * Moves the player from the front end or the current area into a new scene, then readies that
 * scene for live play. OnEnter joins at once or first asks the player to confirm leaving the
 * current area. JoinScene sends metrics, may show an interstitial and a leave event, and
 * subscribes to the apartment's failure and finished-loading events. It then issues one travel
 * request chosen from the SceneJoinData fields. A synchronous success starts loading and avatar
 * generation, and the finished-loading event starts ReadyLiveModeCoroutine, which waits on the
 * avatar, UDP, actors and UI before switching to live. The LiveAvatarReady flag and the keyed
 * telemetry timelines are shared across these steps, and each timeline start must be matched by
 * exactly one dispose.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using Assets.Scripts.UI.Data;
using GARRAREX.UI.Panels;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;
using GARRAREX.Tutorial;
using GARRAREX.Async;
using GARRAREX.WebService;
using Brivator;
using Brivator.Metrics;
using Brivator.Commands;
using Brivator.World;
using Brivator.UI.Panels;
using Norravik.Smartfox.Networking;
using Cinemachine;
using CameraSystem2;
using GARRAREX.Telemetry;
using Homebrew.Panels;

public class State_BeginTraveling : GARRAREX.GameState
{
    /// <summary>
    /// Static so the static helpers, such as PrecacheUserInterface, can record events on it too;
    /// each using block closes its event when the block ends.
    /// </summary>
    public static readonly Timeline s_Timeline = TelemetrySystem.Timeline(nameof(State_BeginTraveling));

    /// <summary>
    /// Created in OnSFSConnectionOk and stopped at the end of a successful ReadyLiveModeCoroutine,
    /// keyed by the state Id and the area id; it stays null until a travel request succeeds.
    /// </summary>
    private GARRAREX.ProcessTime m_ProcessTime = null;
    /// <summary>
    /// Set by AttachData before OnEnter and read by almost every later step; OnEnter treats null as
    /// an entry failure.
    /// </summary>
    private SceneJoinData m_JoinData = null;
    /// <summary>
    /// Localisation keys for the leave-current-area popup; they are passed through
    /// Localisation.GetText, not shown directly.
    /// </summary>
    private const string PopupTitleAlreadyInScene = "Exit";
    private const string PopupDescriptionAlreadyInScene = "MapExitMessage";
    /// <summary>
    /// Used instead of the plain description while IsPlayingLocalRewarded reports true.
    /// </summary>
    private const string PopupDescriptionAlreadyInSceneReward = "MapExitMessageReward";
    /// <summary>
    /// Links the avatar creation callback with ReadyLiveModeCoroutine: Loading while an avatar is
    /// being built, Ready once reused or finalised, and Cancelled (set by OnSFSEntryFailure) so a
    /// late avatar removes itself instead of becoming the live avatar.
    /// </summary>
    private eLiveAvatarState LiveAvatarReady { get; set; } = eLiveAvatarState.None;

    /// <summary>
    /// Describes where to travel and what to call back. JoinScene tests AreaPath, AreaData,
    /// SFSAddress and AreaTags in that order and falls back to AreaId, so the first filled field
    /// wins; for example AreaPath "x" with AreaId 5 travels by path, and AreaId then feeds only the
    /// metrics and the room-switch check.
    /// </summary>
    public class SceneJoinData
    {
        public int AreaId;
        public string[] AreaTags = null;
        /// <summary>
        /// A negative index means no particular room, which makes IsRoomSwitching refuse a room
        /// switch unless the apartment has a single room.
        /// </summary>
        public int RoomIndex;
        public string AreaPath = null;
        public LifeGamePlayData AreaData = null;
        public string SFSAddress = null;
        public string Requester = null;
        public string OwnerId = null;
        /// <summary>
        /// Replaced by the area header's value when joining by SFSAddress; Free makes
        /// ReadyLiveModeCoroutine remove overlapping placed objects.
        /// </summary>
        public AreaData.Types.eSpaceType SpaceType = global::AreaData.Types.eSpaceType.Free;
        /// <summary>
        /// When true, OnEnter skips the leave-area popup and joins straight away.
        /// </summary>
        public bool IgnoreInSceneCheck = false;
        public bool IgnoreInterstitial = false;
        public bool StartInEditMode = false;
        /// <summary>
        /// Lets a request for the area the player is already in be handled by a room switch instead
        /// of a full rejoin.
        /// </summary>
        public bool AllowRoomSwitch = false;
        /// <summary>
        /// Invoked once JoinScene has issued its travel request, whether or not that request
        /// succeeded.
        /// </summary>
        public System.Action OnJoin = null;
        /// <summary>
        /// Invoked after the state pops itself when the player cancels the leave-area popup.
        /// </summary>
        public System.Action OnDecline = null;
        /// <summary>
        /// Invoked near the end of ReadyLiveModeCoroutine, once the scene is live.
        /// </summary>
        public System.Action OnComplete = null;
        /// <summary>
        /// When set, a travel intent metric is sent and the shared travel context is reset
        /// afterwards.
        /// </summary>
        public TravelIntentUtils.Context? TravelIntentContext = null;
        /// <summary>
        /// Games and Friends each send a pair of first-time events; any other value sends nothing.
        /// </summary>
        public TravelStateData.eTravelState? ActiveTravelUIState = null;
    }
    /// <summary>
    /// Set only on the SFSAddress route, so OnSFSSceneEnter copies the space type from the joined
    /// area's header.
    /// </summary>
    private bool m_AcquireSpaceType = false;

    /// <summary>
    /// The data must be a SceneJoinData, because AttachData accepts nothing else.
    /// </summary>
    public static void PushNew(SceneJoinData data) => Services.GameStateManager.Push<State_BeginTraveling>(data);

    /// <summary>
    /// Player pref counter of entries made while travel history was empty; reported as entry_count
    /// in the first-scene event.
    /// </summary>
    private const string FirstSceneCountKey = "first_scene_enter_count";
    /// <summary>
    /// Keys for m_TelemetryTimeline; each is started once and disposed once during a successful
    /// join.
    /// </summary>
    private const string TimeTotalKey = "TotalTime";
    private const string TimeJoinKey = "JoinScene";
    private const string TimeLoadApartmentKey = "LoadApartment";
    private const string TimeReadyLiveModeKey = "ReadyLiveMode";
    private const string TimeGenerateAvatarKey = "GenerateAvatar";

    /// <summary>
    /// Captured in JoinScene before any history is added for this trip; decides whether the
    /// new-player event is sent at the end.
    /// </summary>
    private bool m_IsFirstScene;

    // Coroutine.
    IEnumerator m_ReadyLiveModeCoroutine = null;

    /// <summary>
    /// Stored in LiveAvatarReady; Cancelled is reached only through OnSFSEntryFailure.
    /// </summary>
    private enum eLiveAvatarState
    {
        None,
        Loading,
        Ready,
        Cancelled
    }

    /// <summary>
    /// Id is the class name, which also prefixes the ProcessTime key.
    /// </summary>
    public State_BeginTraveling() => Id = GetType().Name;

    /// <summary>
    /// Any other object type raises an assert and leaves m_JoinData unchanged, so OnEnter may still
    /// find it null and take the failure path.
    /// </summary>
    public override void AttachData(System.Object obj)
    {
        if (obj is SceneJoinData newData)
        {
            m_JoinData = newData;
            return;
        }

        DebugAssert.Message("Invalid data attached to State_BeginTraveling. Expected SceneJoinData.");
    }

    protected override void OnEnter()
    {
        // Asserts are suppressed for the whole trip and turned back on in OnExit.
        DebugAssert.SignalNotSafeToAssert();

        // Spans the whole state and is disposed at the end of ReadyLiveModeCoroutine.
        TimelineStart(TimeTotalKey);

        if (m_JoinData != null)
        {
            // Loading images are refreshed only when the theme set up a custom screen and the
            // loading panel is already active.
            if (Services.ThemeManager.SetupCustomLoadingScreenForScene(m_JoinData) && Services.UIManager.IsActive<Panel_LoadingScreen>())
                Panel_LoadingScreen.GetOrPush(true).RefreshLoadingImages(false);

            // Not being in any area, or IgnoreInSceneCheck, joins at once; otherwise the player
            // must confirm leaving the current scene.
            if (Services.Main.AreaState == Main.eAreaState.None || m_JoinData.IgnoreInSceneCheck)
            {
                JoinScene().Forget();
            }
            else
            {
                string desc = Services.AudioMobManager.IsPlayingLocalRewarded ? PopupDescriptionAlreadyInSceneReward : PopupDescriptionAlreadyInScene;

                // OK runs JoinScene and Cancel runs DeclineLeaveScene.
                var popupData = PopupDataFactory.GetMessage(
                    PopupDataFactory.eButtonType.CancelOK,
                    Localisation.GetText(PopupTitleAlreadyInScene),
                    Localisation.GetText(desc),
                    () => JoinScene().Forget(),
                    DeclineLeaveScene,
                    true);

                popupData.VisualStyle = PopupData.Style.eTheme.AuraForge;
                popupData.AutoDismiss = true;
                popupData.PreferedWidth = 700;
                popupData.PreferedHeight = 350;

                PopupController.Show(popupData);
            }
        }
        else
        {
            LogService.LogError("State BeginTraveling failed to enter due to missing 'joinData'");
            // A missing destination is handled like a failed server entry, so the state pops and
            // returns toward the front end.
            OnSFSEntryFailure();
        }

        // Clears any queued movement so the avatar does not keep walking while travel starts.
        if (Services.LifeClient.LiveAvatar)
            Services.LifeClient.LiveAvatar.ClearMovement();
    }

    protected override void OnReset()
    {
        // Unsubscribing before OnEnter runs again stops JoinScene from adding the same handlers a
        // second time.
        Services.Apartment.OnSFSEntryFailure -= OnSFSEntryFailure;
        Services.Apartment.OnFinishedLoading -= OnApartmentFinishedLoading;

        OnEnter();
    }

    protected override void OnExit()
    {
        DebugAssert.SignalSafeToAssert();

        // Removing the handlers here means apartment events fired after the state leaves no longer
        // reach it.
        Services.Apartment.OnSFSEntryFailure -= OnSFSEntryFailure;
        Services.Apartment.OnFinishedLoading -= OnApartmentFinishedLoading;
    }

    private void DeclineLeaveScene()
    {
        // Clears the pending leave intention because the player chose to stay.
        LifeClient.LeaveAreaEvent.Reset();

        m_OwningManager.Pop(null);
        m_JoinData.OnDecline.AttemptInvoke();
    }

    /// <summary>
    /// Sends first-time platform events for the active travel UI tab, and a travel intent metric
    /// when a context was given.
    /// </summary>
    private void TriggerSceneJoinMetrics()
    {
        // Send the be joined state based metric
        if (m_JoinData.ActiveTravelUIState != null)
        {
            switch (m_JoinData.ActiveTravelUIState.Value)
            {
                case TravelStateData.eTravelState.Games:
                    Services.GARRAREXMetrics.GetPlatform(GARRAREXMetrics.Platform.AppsFlyer).SendAppEvent("af_played_first_menu_game");
                    Services.GARRAREXMetrics.GetPlatform(GARRAREXMetrics.Platform.Firebase).SendAppEvent("fb_played_first_menu_game");
                    break;
                case TravelStateData.eTravelState.Friends:
                    Services.GARRAREXMetrics.GetPlatform(GARRAREXMetrics.Platform.AppsFlyer).SendAppEvent("af_first_enter_friends_apartment");
                    Services.GARRAREXMetrics.GetPlatform(GARRAREXMetrics.Platform.Firebase).SendAppEvent("fb_first_enter_friends_apartment");
                    break;
            }
        }

        // Only send if specified.
        if (m_JoinData.TravelIntentContext != null)
        {
            bool success;
            TravelIntent metric;
            // Quick join builds its metric from AreaPath; every other context reports AreaId as a
            // visit_id location.
            if (m_JoinData.TravelIntentContext.Value == TravelIntentUtils.Context.quick_join)
                (success, metric) = TravelIntentUtils.CreateQuickJoinTravelIntentMetric(m_JoinData.AreaPath);
            else
                (success, metric) = TravelIntentUtils.CreateTravelIntentMetric(TravelIntentUtils.LocationType.visit_id, m_JoinData.AreaId.ToString(), m_JoinData.TravelIntentContext.Value);

            if (success)
                metric.Send();

            // The context is reset even when the metric could not be built.
            TravelIntentUtils.ResetCurrentContext();
        }
    }

    /// <summary>
    /// Runs from OnEnter or from the popup's OK. It returns once the travel request is issued, and
    /// the rest of the trip is driven by the travel callback and the apartment events.
    /// </summary>
    private async UniTask JoinScene()
    {
        TriggerSceneJoinMetrics();

        // Prevent Join If Possible Instead.
        if (IsRoomSwitching())
        {
            LifeClient.LeaveAreaEvent.Reset();
            m_OwningManager.PopExact<State_BeginTraveling>(null);
            return;
        }

        SceneJoinData joinData = m_JoinData;
        // Records area id, tags or friend id on the connection events before any travel attempt.
        AssignConnectionMetricParameters(joinData);

        // Only when leaving an existing area: the interstitial and then the leave event are both
        // awaited before the join starts.
        if (Services.Main.AreaState != Main.eAreaState.None)
        {
            // Interstitial.
            if (!joinData.IgnoreInterstitial)
            {
                using (s_Timeline.NewEvent("Interstitial"))
                {
                    await Services.AppLovinInterstitial.ShowSceneInterstitial().ToUniTask();
                }
            }

            // Leave Event.
            using (s_Timeline.NewEvent("LeaveEvent"))
            {
                await Services.LifeClient.LeaveEvent.TriggerSendAsync();
            }
        }

        // Disposed by OnSFSSceneEnter, or by OnSFSEntryFailure if that comes first.
        TimelineStart(TimeJoinKey);

        MusicManager.StopApartmentMusic();

        if (VideoSupport.DeviceSupportsVideoPlayback())
            Services.VideoSystem.Mute(true);

        // Scene-only notifications belong to the area being left, so they are cleared when leaving
        // a live scene.
        if (Services.Main.AppState == Main.eAppState.Live)
            Services.UIManager.NotificationManager.ClearNotificationsByTag(NotificationData.eTag.SceneOnly);

        // Setup Delegates.
        m_AcquireSpaceType = false;
        // Subscribed before the travel call so no event can be missed; removed in OnExit and
        // OnReset.
        Services.Apartment.OnSFSEntryFailure += OnSFSEntryFailure;
        Services.Apartment.OnFinishedLoading += OnApartmentFinishedLoading;

        // For example, a stored count of 2 becomes 3 when history is empty; with history present,
        // nothing changes.
        m_IsFirstScene = Services.TravelHistory.HasNoHistory();
        if (m_IsFirstScene)
        {
            int count = PlayerPrefManager.GetInt(FirstSceneCountKey);
            PlayerPrefManager.Set(FirstSceneCountKey, count + 1, true);
        }

        // Each travel call takes OnSFSSceneEnter as its callback; a true result starts loading
        // through OnSFSConnectionOk, and a false result starts nothing further here.
        if (!string.IsNullOrEmpty(m_JoinData.AreaPath))
        {
            LogService.AddCrumb($"Calling TravelToRandomInstanceOfType({m_JoinData.AreaPath}, ...)");

            if (TravelManager.TravelToRandomInstanceOfType(m_JoinData.AreaPath, OnSFSSceneEnter))
                OnSFSConnectionOk();
        }
        else if (m_JoinData.AreaData != null)
        {
            LogService.AddCrumb($"Calling TravelManager.TravelToSceneByData({UnityEngine.Purchasing.MiniJson.JsonEncode(m_JoinData.AreaData)}, ...)");

            if (TravelManager.TravelToSceneByData(m_JoinData.AreaData, m_JoinData.Requester, OnSFSSceneEnter))
                OnSFSConnectionOk();
        }
        else if (!string.IsNullOrEmpty(m_JoinData.SFSAddress))
        {
            // Marks this route so OnSFSSceneEnter picks up the space type once the area is known.
            m_AcquireSpaceType = true;

            LogService.AddCrumb($"Calling TravelManager.TravelToSceneWithFriend({m_JoinData.SFSAddress}, ...)");

            if (TravelManager.TravelToSceneWithFriend(m_JoinData.SFSAddress, m_JoinData.OwnerId, OnSFSSceneEnter))
                OnSFSConnectionOk();
        }
        else if (!m_JoinData.AreaTags.IsNullOrEmpty())
        {
            LogService.AddCrumb($"Calling TravelManager.TravelToSceneByTag({m_JoinData.AreaTags}, ...)");

            if (TravelManager.TravelToSceneByTag(m_JoinData.AreaTags, m_JoinData.RoomIndex, OnSFSSceneEnter))
                OnSFSConnectionOk();
        }
        else
        {
            // Records the requested area in travel history before the travel call is made.
            Services.TravelHistory.AddHistory(m_JoinData);

            LogService.AddCrumb($"Calling TravelManager.TravelToSceneByID({m_JoinData.AreaId}, ...)");

            if (TravelManager.TravelToSceneByID(m_JoinData.AreaId, m_JoinData.RoomIndex, OnSFSSceneEnter))
                OnSFSConnectionOk();
        }

        m_JoinData.OnJoin?.Invoke();
    }

    /// <summary>
    /// Returns true when the request can be met without rejoining. It requires a live app,
    /// AllowRoomSwitch, an idle apartment and the same AreaId. For example, area 12 with RoomIndex
    /// 2 while room 0 is active sends a transition to room 2's node and returns true, while a
    /// missing node returns false.
    /// </summary>
    private bool IsRoomSwitching()
    {
        if (Services.Main.AppState != Main.eAppState.Live)
            return false;

        if (!m_JoinData.AllowRoomSwitch)
            return false;

        Apartment apartment = Services.Apartment;

        if (apartment == null || apartment.State != Apartment.eApartmentState.Idle)
            return false;

        if (apartment.AreaId != m_JoinData.AreaId)
            return false;

        // With a single room, any RoomIndex counts as already being there.
        if (apartment.HasOnlyOneRoom())
            return true;

        if (m_JoinData.RoomIndex < 0)
            return false;

        if (apartment.IsRoomActive(m_JoinData.RoomIndex))
            return true;

        string transitionNodeName = apartment.GetRoomTransitionNodeNameFromIndex(m_JoinData.RoomIndex);
        if (string.IsNullOrEmpty(transitionNodeName))
            return false;

        // Moves the local user through the target room's transition node instead of reloading the
        // area.
        Services.LifeClient.ActionTransitionUser(Services.User.DratavanID, transitionNodeName);

        return true;
    }

    /// <summary>
    /// Runs only when a travel call returned true. It enters loading, starts the process timer,
    /// clears per-scene overrides and begins building the avatar while the apartment loads.
    /// </summary>
    private void OnSFSConnectionOk()
    {
        Services.Apartment.editModeOnEnter = m_JoinData.StartInEditMode;

        if (Services.Main.m_SeasonalAudio != null)
            Services.Main.m_SeasonalAudio.PlayEnterSceneAudio();

        Services.Main.EnterLoading();
        m_ProcessTime = new GARRAREX.ProcessTime();

        // Cleared so the Wait Net Actors step in ReadyLiveModeCoroutine waits for a fresh signal
        // from this scene.
        Services.LifeClient.ActorsReady = false;

        Services.ContextInteractionManager.ForceMinimise();

        LiveCameraData.OverrideData = null;

        Services.UIManager.TopBarManager.BalanceOverrideClear();

        PetkinManager.BlockNUX = true;

        // Starts the loading bar at 0 with random messages; later steps may only raise it.
        UpdateLoadPercentage(0, null, "join scene and generating avatar", true);

        GenerateLiveAvatar();
    }

    /// <summary>
    /// Travel callback. It moves the telemetry from the join phase to the apartment-load phase,
    /// which OnApartmentFinishedLoading closes. A successful join is recorded in travel history
    /// with its Area; the error arguments are not used here.
    /// </summary>
    private void OnSFSSceneEnter(Area area, bool success, string errorLocaKey, string errorLiteral, Dictionary<string, object> jsonData, System.Object lObject)
    {
        TimelineDispose(TimeJoinKey);
        TimelineStart(TimeLoadApartmentKey);

        // Add travel history Area
        if (success && area != null)
        {
            if (m_AcquireSpaceType)
            {
                // The space type is copied only when every link of the header chain is present;
                // otherwise the requested value stays.
                if (area.header?.shopItem?.AreaParams != null)
                {
                    m_JoinData.SpaceType = area.header.shopItem.AreaParams.SpaceType;
                }
            }
            Services.TravelHistory.AddHistory(m_JoinData, area);
        }
    }

    /// <summary>
    /// Apartment event handler. It preloads the next interstitial, sets 60%, and starts
    /// ReadyLiveModeCoroutine on Services.MonoBehaviourEvents, where a non-null field blocks a
    /// second start.
    /// </summary>
    private void OnApartmentFinishedLoading()
    {
        TimelineDispose(TimeLoadApartmentKey);

        Services.AppLovinInterstitial.LoadInterstitial();

        UpdateLoadPercentage(60, null, "apartment loading finished");

        if (m_ReadyLiveModeCoroutine == null)
        {
            m_ReadyLiveModeCoroutine = ReadyLiveModeCoroutine();
            Services.MonoBehaviourEvents.StartCoroutine(m_ReadyLiveModeCoroutine);
        }
        else
        {
            DebugAssert.Message("ReadyLiveModeCoroutine is already running");
        }
    }

    /// <summary>
    /// Readies the loaded scene for live play. The bar steps through 60, 65, 70, 75, 80, 85, 90, 95
    /// and 99, which must rise because UpdateLoadPercentage rejects lower values. An offline client
    /// goes straight to OnSFSEntryFailure.
    /// </summary>
    IEnumerator ReadyLiveModeCoroutine()
    {
        TimelineStart(TimeReadyLiveModeKey);

        if (Services.LifeClient.IsOnline)
        {
            var cameraManager = Services.CameraManager;

            cameraManager.OnLeaveScene();
            cameraManager.SetLiveLoadingCamera();

            var loading = Panel_LoadingScreen.GetOrPush(true);

            SlashCommands.LoadCommandList();
            Services.LifeClient.ChatSystem.ResetConversation();
            // Started here so the panels load while the steps below run; awaited later in Wait Pre
            // Cache UI.
            UniTask precacheTask = PrecacheUserInterface();

            // The avatar may still be building from OnSFSConnectionOk; it must exist before UDP
            // setup and ReadyLiveAvakin use it.
            if (LiveAvatarReady == eLiveAvatarState.Loading)
            {
                UpdateLoadPercentage(60, loading, "waiting for avatar to finish");

                using (s_Timeline.NewEvent("Waiting For Avatar Generation"))
                {
                    while (LiveAvatarReady == eLiveAvatarState.Loading)
                        yield return null;
                }
            }

            bool UDPScene = false;

            using (s_Timeline.NewEvent("Initialise UDP"))
            {
                if (Services.NetworkUDPManager.GetSceneDataSupportsUDP())
                {
                    UpdateLoadPercentage(65, loading, "waiting for udp support");

                    // Returns after the callback arrives or the wait limit runs out, whichever
                    // comes first.
                    yield return WaitForUdpCallbackCoroutine();

                    // The scene supports udp and we've made a callback to the server.
                    UDPScene = LifeClient.UdpCallbackMade && Services.NetworkUDPManager.CheckCurrentSceneSupportsUPDAndFetchKey();

                    if (Services.LifeClient.LiveAvatar == null)
                    {
                        DebugAssert.Message("LiveAvatar was null when checking if we needed to add a movement prefab. This should be impossible as we wait for avatar generation before this.");
                        OnSFSEntryFailure();
                        yield break;
                    }

                    // Whether a movement prefab is added depends on the UDP result just computed.
                    Brivator.Avakin.CheckRequiresMovementPrefabAdding(Services.LifeClient.LiveAvatar.AvakinController, UDPScene);
                }
            }

            using (s_Timeline.NewEvent("Ready The Scene"))
            {
                UpdateLoadPercentage(70, loading, "ready scene");

                // Turns on life, live and actor objects and turns off edit objects for live play.
                Services.Main.EnableLifeObjects(true);
                Services.Main.EnableLiveObjects(true);
                Services.Main.EnableEditObjects(false);
                Services.Main.EnableActorObjects(true);

                FrontendController.ToggleSceneObject(false);

                Services.Apartment.DestroyEditableGolemObjects();

                // One frame passes after the editable objects are destroyed, before overlap
                // removal and the pathfinding scan.
                yield return null;

                if (m_JoinData.SpaceType == AreaData.Types.eSpaceType.Free)
                    PlacementSystem.RemoveOverlappingObjects();

                // Scanned after objects are removed so paths reflect the final layout.
                Services.Apartment.RunPathFindingScan();

                // The room may have already been queued for transition.
                Services.Apartment.ApplySceneRoom();

                // ReadyLiveAvakin sends a Chrome.LifeActionInit and will move the player to the scene spawn position. If a room is queued for transition that can lead to yoyoing.
                ReadyLiveAvakin(true);

                // Signal scene is ready
                Services.LifeClient.SignalSceneReady();

                // clear any panels that arent in for scene
                Services.UIManager.Pop<Panel_MiniGameHolder>(false);
                // These panels belong to other flows and are removed without animation before the
                // scene appears.
                Services.UIManager.Pop<Panel_Effects>(false);
                Services.UIManager.Pop<Panel_OnDemand>(false);
                Services.UIManager.Pop<Panel_Popup>(false);
                Services.UIManager.Pop<Panel_ApartmentSlider>(false);

                if (Services.TutorialManager.HasAllCompleted(TutorialManager.InSceneTutorialNUX))
                {
                    // For example, area 42 gives "EnterApartment_42"; the general EnterApartment
                    // placement is shown only if that area-specific one was not shown.
                    string placement = $"{OnDemandManager.ePlacement.EnterApartment}_{Services.Apartment.AreaId}";

                    // Show the effect scenario for this apartment, or just the general scenario for apartment if theres no effect scenario
                    if (!Services.Main.OnDemandManager.ShowPlacement(placement))
                    {
                        Services.Main.OnDemandManager.ShowPlacement(OnDemandManager.ePlacement.EnterApartment);
                    }
                }

                if (PurchaseItemController.HasInstance)
                    PurchaseItemController.Instance.Terminate();

                // Clears the other game states once the scene is set up.
                Services.GameStateManager.TerminateAll();
            }

            using (s_Timeline.NewEvent("Wait Net Actors"))
            {
                UpdateLoadPercentage(75, loading, "Wait for net actors");
                // ActorsReady was cleared in OnSFSConnectionOk, so this waits for this scene's
                // actors.
                yield return FutureMonitor.WaitFor(() => Services.LifeClient.ActorsReady);
            }

            using (s_Timeline.NewEvent("Wait For Seating Groups"))
            {
                UpdateLoadPercentage(80, loading, "Wait for seating groups");
                yield return FutureMonitor.WaitFor(() => Services.LifeClient.ChatSystem.SeatingNodeCompleted);
            }

            using (s_Timeline.NewEvent("Wait Net Actors to Fast Forward"))
            {
                UpdateLoadPercentage(85, loading, "wait for net actors to fast forward");
                yield return Services.LifeClient.SetMessageHandlersSceneReady();
            }

            using (s_Timeline.NewEvent("Wait Net Actors pathfinding scan to finish"))
            {
                UpdateLoadPercentage(90, loading, "wait for net actors pathfinding scan to finish");

                NetActorSystem nas = Services.LifeClient.NetActorSystem;
                // A null NetActorSystem skips this wait.
                while (nas != null && nas.IsPathfindingMarkedForScan)
                    yield return null;
            }

            using (s_Timeline.NewEvent("Wait Pre Cache UI"))
            {
                // Chat UI setup needs Panel_Chat and the other panels pushed by
                // PrecacheUserInterface.
                yield return precacheTask.ToCoroutine();
                Services.LifeClient.ChatSystem.SetupUI();
            }

            using (s_Timeline.NewEvent("Finalise Scene"))
            {
                UpdateLoadPercentage(95, loading, "Finalise Scene");

                yield return null;

                // The virtual joystick is turned off unless the scene is UDP and OpenUDP succeeds.
                if (UDPScene)
                {
                    if (!Services.NetworkUDPManager.OpenUDP())
                        Services.UIManager.UseVirtualJoystick(false);
                }
                else
                    Services.UIManager.UseVirtualJoystick(false);

                Services.LifeClient.ResumeActionControllers();


                // ReadyLiveAvakin paused the avatar; it is unpaused only after actors and message
                // handlers are ready.
                Services.LifeClient.LiveAvatar.Paused = false;
                // Runs after unpausing so the avatar can path to an offset start point.
                WalkLiveAvatarToStartPosition();

                LodManager.m_camera = null;

                // Mimic the live avatar with the look at point. This will fix the camera looking at the characters waist when in third person mode next launch, till manual interaction with the controls.
                cameraManager.GetCamera(eCameraType.Live).GetCameraAnchorComponent().SetMimicLookAt(Services.LifeClient.LiveAvatar.Animation.transform, Services.LifeClient.LiveAvatar.Animation.HeadBone);

                cameraManager.SetThirdPersonSpawnViaCameraControlNode();
                cameraManager.SignalFallbackCameraOrbitSceneLoaded();

                if (BenchmarkCamera.Instance != null)
                    BenchmarkCamera.Instance.Activate();

                // All Daily Gems is activated after the apartment has finished loading, otherwise many gems will be slow.
                DailyGem.SpawnAllDailyGems();

                Services.Apartment.OnFinishLoad();
                Services.ProfileImgManager.Unload();

                if (Services.Ref.AvaBeatsManager.Exists)
                    Services.AvaBeatsManager.RefreshSpawnCount();

                // From here OnEnter treats the player as in an area, and IsRoomSwitching can allow
                // room switches.
                Services.Main.AppState = Main.eAppState.Live;
                Services.LifeClient.LiveAvatar.UpdateBlobShadow();

                Services.UILiveHUD.RegisterBackHandler();

                if (Services.Apartment.HeaderData != null)
                {
                    if (!string.IsNullOrEmpty(Services.Apartment.HeaderData.triggerSingularEnter))
                    {
                        Services.GARRAREXMetrics.GetAllPlatforms().SendAppEvent(Services.Apartment.HeaderData.triggerSingularEnter);
                    }

                    if (Services.Ref.EnhancedGraphicsController.Exists && Services.Apartment.HeaderData.shopItem != null)
                        Services.EnhancedGraphicsController.OnSceneChanged(Services.Apartment.HeaderData.shopItem.BundleName);

                    // Visiting your own home counts toward the visit_own_home daily task; a social
                    // spot counts toward visit, keyed by the area id.
                    bool homeVisited = Services.User.IsOwner(Services.Apartment.HeaderData.ownerId);

                    if (homeVisited)
                        TaskManager.UpdateDailyTasks("visit_own_home", 1, "");

                    bool socialSpotVisited = Services.Apartment.HeaderData.IsSocialSpot();

                    if (socialSpotVisited)
                        TaskManager.UpdateDailyTasks("visit", 1, Services.Apartment.AreaId.ToString(), TaskManager.eDuplicateState.Any);
                }

                // Reset area leave intention
                LifeClient.LeaveAreaEvent.Reset();

                Services.LifeClient.LiveAvatar.SetInGameWorldState(true);

                UpdateLoadPercentage(99, loading, "Finalise Scene");

                // We need to wait a frame before opening live chat or we will
                // still be in the near plane culling state at the time of opening
                // and then while the chat parent has that culling state it will
                // hide some chat things.
                //
                yield return null;
                // Opened one frame after the last wait, as the comment above requires.
                Services.UILiveHUD.OnSceneEnter();

                Services.LifeClient.ConnectionEvents.SendSuccess();

                cameraManager.SetLiveThirdPersonCamera(true);
                cameraManager.OnEnterScene();
            }

            Services.RewardNodeManager.Begin();
            // Runs once the scene is live, unlike OnJoin, which fires when travel was only
            // requested.
            m_JoinData.OnComplete.AttemptInvoke();

            PetkinManager.ForceShowPetkinNUX();

            if (VideoSupport.DeviceSupportsVideoPlayback())
                Services.VideoSystem.Mute(false);

            Services.Main.ExitLoading();

            // Cleared only on this success path, which allows the next finished-loading event to
            // start the coroutine again.
            m_ReadyLiveModeCoroutine = null;

            if (Services.Apartment.IsEvent())
                Services.GARRAREXMetrics.IncrementAppMetric(UAMetricTypes.EventsJoined, 1);

            if (m_IsFirstScene)
            {
                // CreatedDT is read as seconds since 1970; an account created 1000 seconds before
                // server time reports 1000.
                DateTime curTime = WebServices.ServerTime;
                DateTime creationTime = new DateTime(1970, 1, 1).AddSeconds(Services.User.CreatedDT);
                double accountAgeSeconds = (curTime - creationTime).TotalSeconds;

                Dictionary<string, string> eventAttributes = new Dictionary<string, string>()
                {
                    { "first_scene_id", Services.Apartment.AreaId.ToString() },
                    { "app_version", 2023000198.ToString() },
                    { "account_age_seconds", accountAgeSeconds.ToString() },
                    { "entry_count", PlayerPrefManager.GetInt(FirstSceneCountKey, 1).ToString() }
                };

                // The entry_count value defaults to 1 when the pref is missing.
                Services.GARRAREXMetrics.GetPlatform(GARRAREXMetrics.Platform.AppsFlyer).SendAppEvent("af_new_player_entered_scene", eventAttributes);
            }

            // The area id key is set only for public scenes, while the area name key is set on
            // every successful join.
            if (Services.Apartment.IsPublicScene)
                Services.FirebaseHandler.SetCrashlyticsCustomKey(FirebaseHandler.CrashlyticsCustomKeys.Apartment_Area_Id, Services.Apartment.AreaId.ToString());

            Services.FirebaseHandler.SetCrashlyticsCustomKey(FirebaseHandler.CrashlyticsCustomKeys.Apartment_Area_Name, Services.Apartment.ApartmentName);

            // Latch the local avatars transform so that we don't still have its old position after moving the character to the start position in JSON.
            if (Services.LifeClient.LiveAvatar)
                Services.LifeClient.LiveAvatar.MovementLatchPlayerTransform();

            // For example, the key becomes "State_BeginTraveling - 42" for area 42.
            m_ProcessTime.SetKey(ZString.Format("{0} - {1}", Id, Services.Apartment.AreaId));
            m_ProcessTime.Stop();

            // Closes the ready and total timelines; TimelineDisposeAll then reports and disposes
            // any that are still open.
            TimelineDispose(TimeReadyLiveModeKey);
            TimelineDispose(TimeTotalKey);
            TimelineDisposeAll();
        }
        else
        {
            DebugAssert.Message("Could not ready live mode for joining apartment as life client is not connected!");
            OnSFSEntryFailure();
        }
    }

    /// <summary>
    /// Waits frame by frame for the UDP callback, using unscaled time so the time scale does not
    /// stretch the wait. With a 3 second limit it gives up after about 3 seconds of frames; if the
    /// callback already arrived it waits no frames at all.
    /// </summary>
    private static IEnumerator WaitForUdpCallbackCoroutine()
    {
        float waitTime = 0;
        float maxWaitTime = Services.NetworkUDPManager.GetWaitTimeForUdpCallback();

        while (!LifeClient.UdpCallbackMade)
        {
            if (waitTime >= maxWaitTime)
                break;

            yield return null;

            waitTime += Time.unscaledDeltaTime;
        }
    }

    /// <summary>
    /// Reuses an existing live avatar as Ready; otherwise it starts an asynchronous build marked
    /// Loading, and the callback finalises or discards the result depending on the state at that
    /// moment.
    /// </summary>
    private void GenerateLiveAvatar()
    {
        // If the avatar already exists, skip this flow as we can already re
        // use the live avatar in the new scene.
        if (Services.LifeClient.LiveAvatar != null)
        {
            LiveAvatarReady = eLiveAvatarState.Ready;
            return;
        }

        LiveAvatarReady = eLiveAvatarState.Loading;

        TimelineStart(TimeGenerateAvatarKey);

        // Create a config based on our current config.
        Brivator.AvakinConfig config = Services.User.CurrentConfig.Config;
        // Reset visibility state for the avatar built from the user's current config.
        config.SetState(Brivator.AvakinConfig.VisibilityState.Reset);

        // Create Avakin.
        Brivator.Avakin.CreateFromConfig(Brivator.AvakinController.eAvatarType.LocalScenePlayer, config, Services.User.DratavanID, QualityOptions.LiveAvakinSelf, "Default", 100, (GameObject avakinObject, Brivator.AvakinController.eStateProgress progress) =>
        {
            // Only the Finished progress acts; in the Ready state the callback does nothing beyond
            // closing the timeline.
            if (progress == Brivator.AvakinController.eStateProgress.Finished)
            {
                switch (LiveAvatarReady)
                {
                    // Avakin is ready to join the scene!
                    case eLiveAvatarState.Loading:
                        {
                            FinalizeAvakin(avakinObject, progress);
                            LiveAvatarReady = eLiveAvatarState.Ready;
                        }
                        break;

                    // Avakin is cancelled, it will just remove itself.
                    case eLiveAvatarState.Cancelled:
                        {
                            // The avatar belongs to a failed trip, so it destroys itself.
                            avakinObject.GetComponent<Brivator.AvakinController>().KillMe();
                        }
                        break;
                }

                // Disposed on Finished whether the avatar was kept or killed.
                TimelineDispose(TimeGenerateAvatarKey);
            }
        });
    }

    /// <summary>
    /// Turns a finished avatar object into the live avatar: renames and tags it, attaches the
    /// LiveAvatarContainer and item interaction, then sets action controllers. If a live avatar
    /// already exists, the new object is destroyed.
    /// </summary>
    private static void FinalizeAvakin(GameObject avakinObject, Brivator.AvakinController.eStateProgress progress)
    {
        if (progress == Brivator.AvakinController.eStateProgress.Finished)
        {
            avakinObject.name = ZString.Format("Avakin_{0}", avakinObject.name);

            // The tag marks the avatar as subject to near-plane culling.
            avakinObject.tag = "NearPlaneCullable";

            if (Services.LifeClient.LiveAvatar == null)
            {
                // Apply LiveAvatar container, but delay the initialization so we can set the Avatar field of the container before spawning.
                Services.LifeClient.LiveAvatar = avakinObject.GetOrAddComponent<LiveAvatarContainer>();
                // Initialise runs before InitPostAvakin, and the nickname, colour and interaction
                // settings are applied after both.
                Services.LifeClient.LiveAvatar.Initialise();
                Services.LifeClient.LiveAvatar.Avakin.InitPostAvakin();

                // Apply Action data.
                Services.LifeClient.LiveAvatar.Action.NickName = Services.User.Nickname;
                Services.LifeClient.LiveAvatar.Action.ProcessedNickName = Services.User.ProcessedNickname;
                Services.LifeClient.LiveAvatar.Action.SetCustomColor(LifeSettings.ChatColour);

                // Apply item interaction.
                ItemInteraction itemInteraction = avakinObject.GetOrAddComponent<ItemInteraction>();
                itemInteraction.RootGameObject = avakinObject;
                itemInteraction.SetOverrideName(Services.User.Nickname);
                itemInteraction.SetOverrideImage("photo://" + Services.User.CleanDratavanID);

                // Runs last, once the container and its action data are in place.
                Services.LifeClient.SetActionControllers();
            }
            else
            {
                DebugAssert.Message("LiveAvatar already exists when trying to create a new one! This should never happen and indicates a problem with the avatar creation process.");
                LogService.LogError("State_BeginTravelling : Duplicate Live Avatar Created - Destroying Extra");

                avakinObject.GetComponent<Brivator.AvakinController>().KillMe();
            }
        }
    }

    /// <summary>
    /// Parents the live avatar under the actor root, resets it to the scene spawn point and queues
    /// an Init action there. A null avatar only raises an assert.
    /// </summary>
    public static void ReadyLiveAvakin(bool pauseActionController)
    {
        if (Services.LifeClient.LiveAvatar == null)
        {
            DebugAssert.Message("State_BeginTravelling : ReadyLiveAvakin called but LiveAvatar is null!");
            return;
        }

        // The fade is fire-and-forget, so it continues while the rest of the setup runs.
        Services.LifeClient.LiveAvatar.NameTag.FadeIn(1f).Forget();

        Services.LifeClient.LiveAvatar.transform.SetParent(Services.Main.GetActorObjectsRoot());

        // Hide it while we move it.
        Services.LifeClient.LiveAvatar.MoveOffScene();

        // Update position and rotation in case it has changed (i.e. remove overlapped objects, setting the avatar in
        // the scene VFX, etc., and re-enable the avatar object.
        Main.ResetAvatarPosition(out Vector3 spawnPosition, out Vector3 faceEuler);
        // Applied after the spawn position and rotation are read from Main.ResetAvatarPosition.
        Services.LifeClient.LiveAvatar.ResetImmediate();

        // We want the action controller to be paused until we have confirmation from the server that we have moved.
        // otherwise if we are already initing and move we will yoyo about.
        Services.LifeClient.LiveAvatar.Paused = pauseActionController;

        // Ensure the live avatar enter path is reset. This was causing an oversized path when travelling away before getting close to the front.
        Services.LifeClient.LiveAvatar.QueueActionClearPrevious(true, LifeAction.Init(spawnPosition, faceEuler));

        // Also clears any item interaction target and edit indicator left over from the previous
        // scene.
        Services.LifeClient.LiveAvatar.UnsetTargetItemInteraction();
        Services.LifeClient.LiveAvatar.Action.NameTag.SetEditIndicator(false);
    }

    /// <summary>
    /// Main.OffsetAvatarPosition may shift the current position through the ref; only when it
    /// returns true does the avatar path there, keeping its current rotation.
    /// </summary>
    public static void WalkLiveAvatarToStartPosition()
    {
        // Offset position before walking to location.
        Vector3 walkPosition = Services.LifeClient.LiveAvatar.transform.position;
        Vector3 walkEulerRotation = Services.LifeClient.LiveAvatar.transform.rotation.eulerAngles;

        if (Main.OffsetAvatarPosition(ref walkPosition))
        {
            LogService.Log("Offsetting avatar position");

            Services.LifeClient.LiveAvatar.PathAndRotate(walkPosition, walkEulerRotation, 1, true);
        }
    }

    /// <summary>
    /// Shared failure path. It pops this state, then either exits the scene to the front end or,
    /// when State_FrontEnd is on the stack, resets app and area state in place.
    /// </summary>
    private void OnSFSEntryFailure()
    {
        LogService.LogError("SFS entry failed to join scene");

        // The join timeline may already be closed by OnSFSSceneEnter, so it is disposed only if
        // still open.
        if (m_TelemetryTimeline.ContainsKey(TimeJoinKey))
            TimelineDispose(TimeJoinKey);

        m_OwningManager.PopExact<State_BeginTraveling>(null);

        if (!Services.GameStateManager.HasState<State_FrontEnd>())
        {
            Services.GameStateManager.PopExact<State_Friends>(null);
            // The leave intention is set to entry_failure before the scene exit starts.
            LifeClient.LeaveAreaEvent.Set(LifeClient.LeaveAreaEvent.eIntention.entry_failure);
            Services.Main.ExitScene(Services.Main.EnterFrontend).Forget();
        }
        else
        {
            if (Services.Main.LiveAvatarCleanUp() == false)
                LiveAvatarReady = eLiveAvatarState.Cancelled;

            Services.Main.AppState = Main.eAppState.Frontend;
            Services.Main.AreaState = Main.eAreaState.None;
            Services.Main.ExitLoading();
        }
    }

    /// <summary>
    /// Pushes the in-scene panels about one per frame to spread the load; Panel_ContextMenu and
    /// Panel_GameFramework share a frame.
    /// </summary>
    private static async UniTask PrecacheUserInterface()
    {
        using (s_Timeline.NewEvent("PrecacheUserInterface"))
        {
            await UniTask.NextFrame();

            Services.UIManager.Push<Panel_Chat>(null, eShowType.SHOW, eLetterboxStyle.NONE, String.Empty, false);
            await UniTask.NextFrame();

            Services.UIManager.Push<Panel_ChatBubble>(null, eShowType.SHOW, eLetterboxStyle.NONE, String.Empty, false);
            await UniTask.NextFrame();

            Services.UIManager.Push<Panel_LiveIndicator>(null, eShowType.SHOW, eLetterboxStyle.NONE, String.Empty, false);
            await UniTask.NextFrame();

            Services.UIManager.Push<Panel_ContextMenu>(null, eShowType.SHOW, eLetterboxStyle.NONE, String.Empty, false);
            Services.UIManager.Push<Panel_GameFramework>(null, eShowType.SHOW, eLetterboxStyle.NONE, String.Empty, false);

            await UniTask.NextFrame();
            Services.UIManager.Push<Panel_LiveDrawer>(null, eShowType.SHOW, eLetterboxStyle.NONE, String.Empty, false);
        }
    }

    /// <summary>
    /// Fills the connection events with area id, tags and friend id. AreaId is used when above 0,
    /// otherwise AreaData.m_AreaId if above 0. For example, a trip given only SFSAddress and
    /// OwnerId sets just the friend id; if nothing is set, it raises an assert.
    /// </summary>
    private static void AssignConnectionMetricParameters(SceneJoinData joinData)
    {
        if (joinData == null)
        {
            DebugAssert.Message("State_BeginTravelling : AssignConnectionMetricParameters called with null joinData");
            return;
        }
        bool isValid = false;

        if (joinData.AreaId > 0)
        {
            Services.LifeClient.ConnectionEvents.SetAreaId(joinData.AreaId);
            isValid = true;
        }
        else
        {
            LifeGamePlayData areaData = joinData.AreaData;
            if (areaData != null && areaData.m_AreaId > 0)
            {
                Services.LifeClient.ConnectionEvents.SetAreaId(joinData.AreaData.m_AreaId);
                isValid = true;
            }
        }

        if (!joinData.AreaTags.IsNullOrEmpty())
        {
            Services.LifeClient.ConnectionEvents.SetAreaTags(joinData.AreaTags);
            isValid = true;
        }

        if (joinData.OwnerId.IsNotNullOrEmpty())
        {
            Services.LifeClient.ConnectionEvents.SetFriendId(joinData.OwnerId);
            isValid = true;
        }

        if (!isValid)
            DebugAssert.Message("State_BeginTravelling : AssignConnectionMetricParameters called with no valid data in joinData");
    }

    /// <summary>
    /// Keeps progress monotonic: 70 after 60 is applied, 60 again is applied, and 60 after 70
    /// raises an assert and is ignored. A null screen is fetched or pushed, and the reason is only
    /// logged.
    /// </summary>
    public void UpdateLoadPercentage(float percentage, Panel_LoadingScreen loadingScreen, string reason, bool toggleMessages = false)
    {
        if (percentage < LoadPercentage)
        {
            DebugAssert.Message($"Trying to update load percentage with a lower value. Current: {LoadPercentage}, New: {percentage}");
            return;
        }

        if (loadingScreen == null)
            loadingScreen = Panel_LoadingScreen.GetOrPush(true);

        LoadPercentage = percentage;
        loadingScreen.UpdatePercent(percentage);

        if (toggleMessages)
            loadingScreen.ToggleRandomMessages(true);

        if (!string.IsNullOrEmpty(reason))
            LogService.Log($"Load percentage updated: {percentage}% - {reason}");
    }

    /// <summary>
    /// Per instance and starts at 0.
    /// </summary>
    float LoadPercentage { get; set; } = 0;

    /// <summary>
    /// Open timeline events by key; TimelineStart adds entries and TimelineDispose closes and
    /// removes them.
    /// </summary>
    private readonly Dictionary<string, System.IDisposable> m_TelemetryTimeline = new();
    /// <summary>
    /// A duplicate key raises an assert and keeps the event that is already open.
    /// </summary>
    private void TimelineStart(string key)
    {
        if (m_TelemetryTimeline.ContainsKey(key))
        {
            DebugAssert.Message($"Timeline with key {key} already exists.");
            return;
        }

        LogService.Log($"Starting telemetry timeline: {key}");

        m_TelemetryTimeline.Add(key, s_Timeline.NewEvent(key));
    }

    /// <summary>
    /// An unknown key raises an assert and does nothing else.
    /// </summary>
    private void TimelineDispose(string key)
    {
        if (!m_TelemetryTimeline.ContainsKey(key))
        {
            DebugAssert.Message($"Timeline with key {key} does not exist.");
            return;
        }

        LogService.Log($"Disposing telemetry timeline: {key}");

        m_TelemetryTimeline[key].Dispose();
        m_TelemetryTimeline.Remove(key);
    }

    /// <summary>
    /// Any entry still present is reported as left open and then disposed.
    /// </summary>
    private void TimelineDisposeAll()
    {
        foreach (var kvp in m_TelemetryTimeline)
        {
            DebugAssert.Message($"Timeline with key {kvp.Key} hasn't been disposed correctly. Please investigate");
            kvp.Value.Dispose();
        }
    }
}
