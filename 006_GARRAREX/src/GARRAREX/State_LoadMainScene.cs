/*
 * Runs the post-login loading sequence as a state that shows a loading screen and walks a bar from
 * 0 to 100 percent. OnEnter needs AttachData to have supplied a Main; it pushes the loading screen
 * and starts LoadAsync without awaiting it. LoadAsync first applies configuration and profile data
 * synchronously, then starts several tasks early and awaits them later in a fixed order, raising
 * the bar before each wait. The static fields filled while applying configuration (challenge id,
 * disabled features, relation limits) are read by later steps, so that order matters. When
 * everything is done the state pops itself, and OnExit closes the timing event and enters the
 * frontend.
 */
using Cysharp.Threading.Tasks;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using GARRAREX.Reward;
using GARRAREX.Telemetry;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Smartfox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Brivator;
using MovementSystem;
using UI;
using Unity.Services.Core;
using Unity.Services.Core.Environments;
using Cysharp.Text;
using UnityEngine;

#pragma warning disable CA1822 // This method has no side effects.
#pragma warning disable IDE0060 // Remove unused parameter.

namespace GARRAREX
{
    /// <summary>
    /// Single-use loading state; each entry runs LoadAsync once and ends by popping itself from the
    /// game state manager.
    /// </summary>
    public sealed class State_LoadMainScene : StateWithStateMachine
    {
        /// <summary>
        /// Data handed in through AttachData. Its Main is used in OnEnter, LoadAsync, several
        /// loaders and OnExit, so it must be set before the state is entered.
        /// </summary>
        public class AttachementData
        {
            public Main Main;
        }

        private const float LOAD_CONFIG_TIMEOUT = 3f;

        /// <summary>
        /// One shared timeline for every instance; each named event below opens on it and closes
        /// when its using scope ends, so the recorded spans show where loading time goes.
        /// </summary>
        private static readonly Telemetry.Timeline s_Timeline = TelemetrySystem.Timeline(nameof(State_LoadMainScene));

        /// <summary>
        /// Stays null unless AttachData received a non-null object, in which case OnEnter fails on
        /// its first access to Main.
        /// </summary>
        private AttachementData m_AttachementData;
        private Panel_LoadingScreen m_LoadingScreen;
        private ProcessTime m_ProcessTime;
        private IDisposable m_LoadCompleted;
        private Panel_Popup m_NeverAskPopup;
        private bool m_ShownExplain;
        /// <summary>
        /// Static challenge id taken from the Versions config and passed to both challenge loads in
        /// LoadPostLogin. If Versions is absent, or the device time check returns early, the value
        /// left from an earlier run (or 0) is used.
        /// </summary>
        private static int m_Challenge;
        /// <summary>
        /// Filled from the DisabledFeatures config in ApplyRestrictedEntryData and read later in
        /// LoadAsync to decide whether the contest list is requested.
        /// </summary>
        private static DisabledFeatures m_DisabledFeatures;
        /// <summary>
        /// Filled from the RelationLimits config; FinishLoadProfile passes its enabled flag and
        /// load cap to the friends load.
        /// </summary>
        private static RelationLimits m_RelationLimits;
        /// <summary>
        /// Static, so it stays true for later instances of this state in the same run and the
        /// presence setup in LoadAsync happens once.
        /// </summary>
        private static bool s_PresenceHintsSetUp;

        /// <summary>
        /// Starts at 0 for each new instance and is only raised by UpdateLoadPercentage, which
        /// keeps it increasing.
        /// </summary>
        private int LoadPercentage { get; set; }

        /// <summary>
        /// Moves the loading bar forward and logs why. It expects strictly rising values; the
        /// reason is only used for the log, and the localisation key goes to the screen.
        /// </summary>
        public void UpdateLoadPercentage(int percentage, string reason, string localisation = "Loading")
        {
            // Without the loading screen nothing is recorded, so LoadPercentage keeps its old
            // value.
            if (m_LoadingScreen == null)
            {
                DebugAssert.Message("Loading screen is null, cannot update load percentage");
                return;
            }

            // A value equal to or below the current one is rejected. For example, after 21, a
            // second call with 21 only raises the assert and leaves the screen unchanged.
            if (percentage > LoadPercentage)
            {
                LoadPercentage = percentage;
                m_LoadingScreen.UpdatePercent(localisation, percentage);

                if (!string.IsNullOrEmpty(reason))
                {
                    LogService.Log(ZString.Format("Load percentage updated: {0}% - {1}", percentage, reason));
                }
            }
            else
            {
                DebugAssert.Message($"Trying to update load percentage with a lower value. Current: {LoadPercentage}, New: {percentage}");
            }
        }

        /// <summary>
        /// A null argument is ignored and any data attached earlier is kept.
        /// </summary>
        public override void AttachData(object obj)
        {
            if (obj != null)
            {
                m_AttachementData = (AttachementData)obj;
            }
        }

        protected override void OnEnter()
        {
            // The event log is replaced before the loading screen is pushed, and the loading
            // screen is pushed before LoadAsync starts, because UpdateLoadPercentage needs
            // m_LoadingScreen.
            base.OnEnter();

            // Clear the event log here, in case there were errors during configuration.
            m_AttachementData.Main.EventLog = new EventLog();

            // Must be after configuration, because configuration sets game settings.
            m_LoadingScreen = Panel_LoadingScreen.GetOrPush(true, LoadProgress.LoadingType.post_login);
            // The process timer started here is stopped in OnExit, so it measures the whole stay
            // in this state.
            m_ProcessTime = new ProcessTime(Id);

            // Held open until OnExit disposes it, so the LoadCompleted span covers the full load.
            m_LoadCompleted = s_Timeline.NewEvent("LoadCompleted");

            // Not awaited. OnEnter returns at once while loading continues over later frames, and
            // the state machine learns of completion only through the PopExact call at the end of
            // LoadAsync.
            LoadAsync(Services.User.m_ProfileData).Forget();
        }

        protected override void OnExit()
        {
            // Disposes objects created in OnEnter, so OnExit assumes OnEnter has run.
            m_LoadCompleted.Dispose();

            m_ProcessTime.Stop();

            // The travel context is set before EnterFrontend so that it is already in place while
            // the frontend is entered.
            TravelIntentUtils.CurrentContext = TravelIntentUtils.Context.post_login;

            // Move to intended scene.
            m_AttachementData.Main.EnterFrontend();
        }

        /// <summary>
        /// Split loading sequence to match with loading bar percentage
        /// For front ends of this inherited class, pls maintain the desired sequence as score and progression will be based on this stable flow.
        /// </summary>
        private async UniTaskVoid LoadAsync(Dictionary<string, object> profileData)
        {
            // Closes when LoadAsync returns, so this event spans the whole sequence, including
            // every await.
            using var _load = s_Timeline.NewEvent(nameof(LoadAsync));

            // Set here from the login type and read again at the end, where only new accounts
            // check deep links.
            Services.User.NewAccount = Services.User.m_CurrentLoginDetails.LoginType == Brivator.LoginHandler.eLoginType.NewUser;

            m_LoadingScreen.RefreshLoadingImages(false);

            var configuration = Services.Configuration;
            // Order matters: ApplyConfiguration picks the server environment that
            // ApplyRestrictedEntryData switches on, and the user's restricted entries are loaded
            // into the configuration after that.
            ApplyConfiguration(configuration);
            ApplyRestrictedEntryData(configuration);
            ApplyUserRestrictedEntries(configuration, profileData);
            // The mail, group and daily-task managers take the presence hints, once per run (each
            // SetupPresenceServer adds one more subscription).
            if (!s_PresenceHintsSetUp)
            {
                s_PresenceHintsSetUp = true;
                Services.MessageManager.SetupPresenceServer();
                Services.GroupManager.SetupPresenceServer();
                TaskManager.SetupPresenceServer();
            }

            // Runs only after the configuration steps above, once per entry to this state.
            Services.PetkinApi.Initialize();

            UpdateLoadPercentage(4, "Load Enhanced Graphics/Sales Data/Push Notification");
            // Started now but awaited only at the 25 percent step, so graphics configuration loads
            // while the profile is applied.
            var loadEnhancedGraphicsTask = LoadEnhancedGraphicsAsync();
            ApplySaleData(profileData);
            ApplyAppleIcons();
            LoadProfile();

            // LoadProfileCallback runs only when the profile has a user_entries dictionary;
            // otherwise its settings, managers and event are skipped and only the assert is
            // raised.
            if (profileData.GetValidEntry("user_entries", out Dictionary<string, object> userEntryData))
            {
                LoadProfileCallback(userEntryData);
            }
            else
            {
                DebugAssert.Message("No user entries found in profile data.");
            }

            // Three tasks start together. The config and post-login tasks are awaited right away,
            // in that order; the push preference task is awaited later at 23 percent.
            var pushNotificationsTask = LoadPushNotifications();
            var beginConfigTask = BeginLoadingConfigs();
            // LoadPostLogin reads m_Challenge, which ApplyRestrictedEntryData set above.
            var hubTask = LoadPostLogin();

            UpdateLoadPercentage(9, "Waiting For Begin Loading Configs");
            await beginConfigTask;
            UpdateLoadPercentage(11, "Waiting For Load Post Login");
            await hubTask;

            ReferralManager.IdentifyUser(Services.User.DratavanID);
            // Must follow the config load because FinishLoadProfile reads m_RelationLimits.
            FinishLoadProfile();

            if (PoolAssets.Instance != null)
            {
                PoolAssets.Instance.Initialise();
            }

            UpdateLoadPercentage(13, "Initialise UGC/Groups/Areas");
            // Group initialisation is awaited at 61 percent and area setup at 21 percent, so both
            // overlap the UGC and config steps between.
            var groupInitializeTask = InitialiseGroups();
            var setupAreasTask = SetupAreas();

            using (s_Timeline.NewEvent("UGCItemControllerInitialise"))
            {
                // Awaited here, before the later waits on InitProgress and IsInitComplete.
                await Services.UgcItemController.Initialise();
            }

            using (s_Timeline.NewEvent("ValidateCurrentConfig"))
            {
                UpdateLoadPercentage(17, "Validate Current Config");
                await Services.User.ValidateCurrentConfig();
            }

            Services.UIManager.TopBarManager.Initialise();

            // The contest list is requested only when the feature is not disabled. The call is not
            // awaited, so its progress is not tracked by the bar.
            if (!m_DisabledFeatures.fashion_contest)
            {
                // does not need to show contest progress on loading screen
                // window still 0-19 %
                UpdateLoadPercentage(19, "Start Loading Fashion Contest");
                Contests.ContestManager.Instance.GetContestList();
            }

            Services.XPManager.Initialise();
            Services.FashionManager.RegisterXP();
            Brivator.Petkin.FileVersion = Globals.PetkinVersion;

            if (ScheduleNotifications.Instance != null)
            {
                ScheduleNotifications.Instance.SetupNUXNotification();
            }

            // These three waits run in a fixed order. The bar stays at a step until that task
            // finishes, even if a later one has already finished.
            using (s_Timeline.NewEvent("MainGameLoad_21-25"))
            {
                UpdateLoadPercentage(21, "Waiting for Area Setup Task");
                await setupAreasTask;
                UpdateLoadPercentage(23, "Waiting for Push Notifications Task");
                await pushNotificationsTask;
                UpdateLoadPercentage(25, "Waiting for Enhanced Graphics Task");
                await loadEnhancedGraphicsTask;
            }

            Services.Shop.ShowFreeSubscriptionItems();

            // Frontend scene and avatar loading start here and are awaited last, at 97 and 93
            // percent, so they overlap the friends, stats and UGC waits.
            var frontendSceneTask = LoadFrontendScene();
            var frontendAvakinTask = LoadFrontendAvakin();

            using (s_Timeline.NewEvent("WaitForFriendsManager"))
            {
                UpdateLoadPercentage(27, "Waiting for friends manager");
                // Checked once per Update frame; loading continues only once the friends list
                // state becomes Loaded.
                await UniTask.WaitUntil(() => Brivator.FriendsManager.State == Brivator.FriendsManager.eListState.Loaded,
                    PlayerLoopTiming.Update);
            }

            using (s_Timeline.NewEvent("MainGameLoad_34-37"))
            {
                UpdateLoadPercentage(31, "Initialise in-game stats");
                m_AttachementData.Main.InitStats();
                UpdateLoadPercentage(33, "Initialise in-game state timers");
                m_AttachementData.Main.InitInternalStatsTimerUpdate();
                UpdateLoadPercentage(35, "Initialise push-woosh notification");
                InitPushwoosh();
                UpdateLoadPercentage(37, "Initialise on-demand manager");
                m_AttachementData.Main.InitOnDemandManager();
            }

            using (s_Timeline.NewEvent("LoadUserData"))
            {
                // The following requests for loading user data requires ugc item controller to pause and wait 
                // until the entire process is complete. This includes checking stats for current user stats. 
                // This measure is to add option for these requests to resume once data check is complete.
                Services.UgcItemController.PauseUgcItemLoading = true;
                UpdateLoadPercentage(41, "Load user data");
                await LoadUserData();
                // Cleared once the user data load has finished, so UGC item loading can resume.
                Services.UgcItemController.PauseUgcItemLoading = false;
            }

            UpdateLoadPercentage(51, "Initialise earn coins manager");
            // Earn-coins data is set up only when that manager exists.
            if (Services.Ref.EarnCoinsManager.Exists)
            {
                Services.EarnCoinsManager.SetupDataList();
            }

            using (s_Timeline.NewEvent("WaitForOnDemandManager"))
            {
                UpdateLoadPercentage(57, "Waiting for on-demand manager");
                // Waits for the on-demand manager started by InitOnDemandManager at the 37 percent
                // step.
                await m_AttachementData.Main.WaitForOnDemandManager();
            }

            using (s_Timeline.NewEvent("WaitForGroup"))
            {
                UpdateLoadPercentage(61, "Waiting for Group Initialization Task");
                await groupInitializeTask;
            }

            UpdateLoadPercentage(63, "Process shop hierarchies");
            // Runs after the group wait.
            ProcessShopHierarchies();

            using (s_Timeline.NewEvent("MainGameLoad_65_93"))
            {
                UpdateLoadPercentage(65, "Waiting for UGC initialisation");
                // Each wait links a UGC progress threshold to the next bar value. Progress above
                // 0.6 moves the bar to 67, above 0.7 to 69, above 0.8 to 71, above 0.9 to 73, and
                // completion to 91. Once IsInitComplete is true, every remaining wait is already
                // satisfied.
                await UniTask.WaitUntil(() => Services.UgcItemController.IsInitComplete || Services.UgcItemController.InitProgress > 0.6, PlayerLoopTiming.Update);
                UpdateLoadPercentage(67, "Waiting for UGC initialisation");
                await UniTask.WaitUntil(() => Services.UgcItemController.IsInitComplete || Services.UgcItemController.InitProgress > 0.7, PlayerLoopTiming.Update);
                UpdateLoadPercentage(69, "Waiting for UGC initialisation");
                await UniTask.WaitUntil(() => Services.UgcItemController.IsInitComplete || Services.UgcItemController.InitProgress > 0.8, PlayerLoopTiming.Update);
                UpdateLoadPercentage(71, "Waiting for UGC initialisation");
                await UniTask.WaitUntil(() => Services.UgcItemController.IsInitComplete || Services.UgcItemController.InitProgress > 0.9, PlayerLoopTiming.Update);
                UpdateLoadPercentage(73, "Waiting for UGC initialisation");
                await UniTask.WaitUntil(() => Services.UgcItemController.IsInitComplete, PlayerLoopTiming.Update);
                UpdateLoadPercentage(91, "Waiting for UGC initialisation - completed");
            }

            using (s_Timeline.NewEvent("WaitForFrontend"))
            {
                UpdateLoadPercentage(93, "Waiting for Avatar Generation");
                // The avatar is awaited before the scene; both were started at the 25 percent
                // step.
                await frontendAvakinTask;
                UpdateLoadPercentage(97, "Waiting for Frontend Scene");
                await frontendSceneTask;
            }

            UpdateLoadPercentage(100, "Completed");

            // Starts only after the bar reaches 100.
            m_AttachementData.Main.InitTimerUpdate();

            if (Services.User.NewAccount)
            {
                // Deep links are checked and the pending one cleared only for accounts created by
                // this login.
                Services.DeepLinkingService.CheckForFBDeepLink();
                Services.DeepLinkingService.ClearPendingDeepLink();
            }

            // Final step: removes this exact state from the game state manager, which leads to
            // OnExit and entry to the frontend.
            Services.GameStateManager.PopExact<State_LoadMainScene>();
        }

        /// <summary>
        /// Reads the server environment name and the SSL flag from configuration into LifeClient.
        /// Each setting is changed only when its key is present.
        /// </summary>
        private static void ApplyConfiguration(Configuration configuration)
        {
            if (configuration.GetValue("main.sfs_environment", out string env))
            {
                LifeClient lifeClient = Services.LifeClient;

                lifeClient.m_SFSEnvironment = LifeClient.GetSFSType(env);
                // A Custom environment needs main.sfs_custom_url. Without it the environment falls
                // back to Live. With it, a server entry named "custom" is added for
                // ApplyRestrictedEntryData to select.
                if (lifeClient.m_SFSEnvironment == LifeClient.eSFSEnvironment.Custom)
                {
                    if (configuration.GetValue("main.sfs_custom_url", out string sfsCustomURI))
                    {
                        // Splits the custom URL into host, port and SSL port. The zone is always
                        // "Life", and the URL is also recorded as a Crashlytics custom key.
                        SmartFoxConnection.SFSDecomposeURI(sfsCustomURI, out string host, out int serverPort, out int serverSSLPort);
                        lifeClient.m_ServerConfigs.Add("custom", new LifeServer()
                        {
                            m_Server = host,
                            m_Port = serverPort,
                            m_SSLPort = serverSSLPort,
                            m_Zone = "Life"
                        });
                        lifeClient.m_SFSEnvironment = LifeClient.eSFSEnvironment.Custom;

                        Services.FirebaseHandler.SetCrashlyticsCustomKey(FirebaseHandler.CrashlyticsCustomKeys.Custom_SFS_URI, sfsCustomURI);
                    }
                    else
                    {
                        lifeClient.m_SFSEnvironment = LifeClient.eSFSEnvironment.Live;
                    }
                }
            }

            if (configuration.GetValue("main.sfs_ssl", out bool sfsSsl))
            {
                Services.LifeClient.m_useSSL = sfsSsl;
            }
        }

        /// <summary>
        /// Applies the shared configuration: feature flags, presence config, server list and
        /// selection, app rating, latest version, device time check, challenge id and movement
        /// settings. Most of this runs in order, but a failed device time check ends it early.
        /// </summary>
        private static void ApplyRestrictedEntryData(Configuration configuration)
        {
            DebugAssert.IsNotNull(configuration, $"{nameof(ApplyRestrictedEntryData)} has null configuration");

            configuration.GetValue("DisabledFeatures", out m_DisabledFeatures);
            configuration.GetValue("RelationLimits", out m_RelationLimits);

            if (configuration.GetValue("PresenceConfig", out Dictionary<string, object> presenceConfig))
            {
                try
                {
                    // The presence client gets debug mode when the user is a debug client or a
                    // developer account.
                    Services.Client.LoadConfig(presenceConfig, Services.User.DebugClient || Services.User.DeveloperAccount);
                }
                catch (Exception e)
                {
                    // Exceptions from the presence config are logged and not rethrown, so loading
                    // continues.
                    LogService.LogError($"Exception on Presence Load Config : {e.Message}");
                }
            }

            configuration.GetValue("SFSConfig", out Dictionary<string, object> sfsConfig);
            if (sfsConfig != null)
            {
                LifeClient client = Services.LifeClient;

                foreach (var sfsEntry in sfsConfig)
                {
                    // Only keys not already present are added, so an entry added earlier, such as
                    // "custom" from ApplyConfiguration, is kept over a config entry with the same
                    // key.
                    if (!client.m_ServerConfigs.ContainsKey(sfsEntry.Key))
                    {
                        client.m_ServerConfigs.Add(sfsEntry.Key, new LifeServer(sfsEntry.Value as Dictionary<string, object>));
                    }
                }
                // Chooses the active server from the environment set in ApplyConfiguration.
                // WebDriven picks "dev" or "live" depending on the session's DevServer flag, and
                // each other case picks its named entry.
                switch (client.m_SFSEnvironment)
                {
                    case LifeClient.eSFSEnvironment.WebDriven:
                        client.SetServerConfig(client.m_ServerConfigs[WebServices.Session.DevServer ? "dev" : "live"]);
                        break;
                    case LifeClient.eSFSEnvironment.Local:
                        // The Local case always adds a localhost server with fixed ports 9600 and
                        // 9599 and zone "Life".
                        client.m_ServerConfigs.Add("local", new LifeServer()
                        {
                            m_Server = "localhost",
                            m_Port = 9600,
                            m_Zone = "Life",
                            m_SSLPort = 9599
                        });
                        client.SetServerConfig(client.m_ServerConfigs["local"]);
                        break;
                    case LifeClient.eSFSEnvironment.Test:
                        client.SetServerConfig(client.m_ServerConfigs["test"]);
                        break;
                    case LifeClient.eSFSEnvironment.Development:
                        client.SetServerConfig(client.m_ServerConfigs["dev"]);
                        break;
                    case LifeClient.eSFSEnvironment.Staging:
                        client.SetServerConfig(client.m_ServerConfigs["staging"]);
                        break;
                    case LifeClient.eSFSEnvironment.Live:
                        client.SetServerConfig(client.m_ServerConfigs["live"]);
                        break;
                    case LifeClient.eSFSEnvironment.Custom:
                        // In the case of reconnect, and a custom sfs URL is given, this must be done to set the environment correctly,
                        // due to the fact that the SessionConnect callback is not executed in this case
                        client.SetServerConfig(client.m_ServerConfigs["custom"]);
                        break;
                }
            }

            // App rate settings
            configuration.GetValue("AppRate", out Dictionary<string, object> appRatingsEntries);
            // Assigned whatever GetValue leaves when AppRate is missing.
            Services.User.AppRatingsEntries = appRatingsEntries;

            if (configuration.GetValue("LatestVersion", out Dictionary<string, object> latestVersionEntries))
            {
                // Setting the latest version ASAP for the version check
                Hub.SetLatestAppVersion(latestVersionEntries);
            }

            // With DateTimeCheck set and an invalid device time, the method returns here.
            // m_Challenge, the scene enter timeout and the movement config fetch are then all
            // skipped.
            if (configuration.GetValue("Versions", out Versions versions))
            {
                if (versions.DateTimeCheck)
                {
                    Hub.ImmediateDeviceDateTimeCheck();
                    if (!Hub.m_DeviceTimeValid)
                    {
                        Hub.m_LoginDeviceTimeValid = false;
                        return;
                    }
                }

                m_Challenge = versions.Challenge;
            }

            // movement
            configuration.GetValue("SFSSetup", out SFSSetup sfsSetup);
            // The timeout is read from sfsSetup even when GetValue did not find SFSSetup.
            Services.LifeClient.m_SceneEnterTimeout = sfsSetup.scene_enter_timeout;

            // Next time, the request for MovementConfig during login in ParallelLoadState_Main and ParallelLoadState_Login will
            //   use the new config value
            Movement.Configuration.FetchMovementConfigPRE();
        }

        /// <summary>
        /// Merges the profile's restricted entries into the configuration, then reads the name
        /// change total and debug flag from it.
        /// </summary>
        private static void ApplyUserRestrictedEntries(Configuration config, Dictionary<string, object> profileData)
        {
            if (profileData.GetValidEntry("restricted_entries", out Dictionary<string, object> userRestrictedEntries))
            {
                // Loaded before the two lookups below so that they see the user's values.
                config.LoadUserRestrictedEntries(userRestrictedEntries);

                config.GetValue("nmchnglev", out int nameChangeTotal);
                // Assigned whatever GetValue leaves in the out value, even when the key is
                // missing.
                Services.User.NameChangeTotal = nameChangeTotal;

                // DebugClient changes only when the key exists and holds a value; otherwise the
                // previous value stays.
                if (config.GetValue("debug_client", out bool? debugClient) && debugClient.HasValue)
                {
                    Services.User.DebugClient = debugClient.Value;
                }
            }
            else
            {
                DebugAssert.Message("No user restricted entries found in profile data.");
            }
        }

        private static void ApplySaleData(Dictionary<string, object> profileData)
        {
            // SalesData.Init is called whether or not sale_items exists, with whatever
            // GetValidEntry leaves in saleData.
            profileData.GetValidEntry("sale_items", out Dictionary<string, object> saleData);
            SalesData.Init(saleData);
        }

        private static void ApplyAppleIcons()
        {
        }

        /// <summary>
        /// Loads enhanced graphics configuration, giving up after 30 seconds.
        /// </summary>
        private static async UniTask LoadEnhancedGraphicsAsync()
        {
            using var _load = s_Timeline.NewEvent(nameof(LoadEnhancedGraphicsAsync));
            var ct = new TimeoutController();
            var timeout = TimeSpan.FromSeconds(30);
            // Skipped when no enhanced graphics controller exists; the task then completes at
            // once.
            if (Services.Ref.EnhancedGraphicsController.Exists)
            {
                try
                {
                    await Services.EnhancedGraphicsController.LoadConfiguration().WithCancellation(ct.Timeout(timeout));
                }
                catch (OperationCanceledException)
                {
                    // A timeout is logged and not rethrown. Other exceptions reach LoadAsync,
                    // which awaits this at 25 percent.
                    LogService.LogError("Enhanced graphics configuration load timed out.");
                }
            }

            // Resets the timeout controller on every path out of the check above.
            ct.Reset();
        }

        private static void LoadProfile()
        {
            Services.BuildMachineManager.RetrieveBuildMachines();

            Services.User.LoadChallengeState();
            Services.User.LoadPlayerStartOptions();
            Services.User.LoadSessionCountEntry();
        }

        /// <summary>
        /// Applies the profile's user entries to the local managers and settings. It logs, reads
        /// settings, loads each optional section, and then raises OnProfileUserEntriesLoadedEvent
        /// for other listeners.
        /// </summary>
        public void LoadProfileCallback(Dictionary<string, object> lEntries)
        {
            // Event logging should be supressed until the log is created/managed here.
            m_AttachementData.Main.EventLog.SetBasetime(WebServices.ServerTime);
            // Runs before QualitySettingsController.Initialise further down, which depends on this
            // result.
            Services.QualitySettingsController.ProcessBlacklistDevice();

            Services.AdvertManager.Initialize();
            Services.InteractionManager.LoadConfig();

            Dictionary<string, object> validEntry = null;

            // Each optional section is loaded only when its key holds a valid dictionary; missing
            // ones leave that manager untouched.
            if (lEntries.GetValidEntry("apartment_rewards", out validEntry))
            {
                Services.RewardNodeManager.LoadRewards(validEntry);
            }

            if (lEntries.GetValidEntry("Favourites", out validEntry))
            {
                Services.FavouritesManager.PopulateFavourites(validEntry);
            }

            if (lEntries.GetValidEntry("wishlist_items", out validEntry))
            {
                Services.WishListManager.LoadEntries(validEntry).Forget();
            }

            if (lEntries.GetValidEntry("feed_video_history", out validEntry))
            {
                FeedController.SetFeedVideoHistory(validEntry);
            }
            else
            {
                // A missing history is passed as null rather than skipped, so FeedController still
                // receives a value.
                FeedController.SetFeedVideoHistory(null);
            }

            lEntries.GetValidEntry("life_settings", out Main.m_Settings);
            // Missing life_settings become an empty dictionary, so LoadSettings and later users of
            // Main.m_Settings never see null.
            if (Main.m_Settings == null)
            {
                Main.m_Settings = new Dictionary<string, object>();
            }

            LifeSettings.LoadSettings(Main.m_Settings);
            // After the device blacklist above, as Initialise requires: the settings just read are applied.
            Services.QualitySettingsController.Initialise();

            // This is used in the Android app to undo the temporary frame rate setting due to boost usage.
            Services.Configuration.TryToRevertFrameRate();

            // Favourite friends are set only when the entry has a nested value array of strings.
            if (lEntries.GetValidEntry("favourite_friends", out validEntry) &&
                validEntry.GetValidEntry("value", out string[] fav))
            {
                Services.User.FavouriteFriends = new List<string>(fav);
            }

            Services.LifeClient.LoadSettings();
            PetkinUserSettings.LoadSettings(lEntries);

            Services.BadgesManager.LoadLocalUserSettings(lEntries);
            // Read after the badges manager has loaded this user's settings, so the selected badge
            // comes from the profile.
            Services.User.SelectedBadgeId = Services.BadgesManager.SelectedBadge;

            Services.NUXManager.Load(lEntries);
            Services.User.LoadUserEntry(lEntries);

            // Raised after NUX and user entry data are loaded, so listeners see those values.
            Main.OnProfileUserEntriesLoadedEvent?.Invoke(lEntries);

            if (Services.Ref.EnhancedGraphicsController.Exists)
            {
                Services.EnhancedGraphicsController.Initialize();
            }

            Services.PurchaseManager.Initialise();
            Services.TravelHistory.Initialise();
        }

        /// <summary>
        /// Finishes profile loading after the configs and challenges are loaded: profile widgets,
        /// seasonal audio, the friends list, and the help desk login.
        /// </summary>
        private void FinishLoadProfile()
        {
            LoadProfileConfigData();

            if (m_AttachementData.Main.m_SeasonalAudio != null)
            {
                m_AttachementData.Main.m_SeasonalAudio.gameObject.SetActive(true);
            }

            // Fire and forget this because we don't rely on the response.
            FriendsManager.LoadFriends(m_RelationLimits.enabled, null, false, m_RelationLimits.hard_cap_on_load);
            Services.HelpshiftHandler.Login(Services.User.DratavanID, Services.User.Nickname, WebServices.Session.HelpshiftHMAC);
        }

        /// <summary>
        /// Requests the profile widgets for favourite dances, subscription visibility and privacy
        /// settings, then applies dance and privacy settings when the request succeeds.
        /// </summary>
        private static void LoadProfileConfigData()
        {
            // Does nothing on failure. On success it loads dance settings, and it saves privacy
            // settings only when reverting or applying defaults changed something.
            Action<bool> OnGetProfileLoaded = delegate (bool successful)
            {
                if (!successful)
                {
                    return;
                }

                DanceRoutineUserSettings.Instance.Load();

                // Because of the short-circuit, SetDefaultValues is not called when
                // RevertPrivacySettings already returned true.
                if (PrivacySettings.RevertPrivacySettings() ||
                    PrivacySettings.SetDefaultValues())
                {
                    PrivacySettings.SaveSettings();
                }
            };

            // The keys are added before GetProfile so that the request includes these widget
            // fields.
            Services.User.UserEntry.AddKeys(new List<string>
            {
                "favourite_dances",
                "subscription_public",
                "privacy_settings"
            });

            WebServices.GetProfile(new WebServices.ProfileGetConfig()
            {
                DratavanId = Services.User.UserID,
                Person = Services.User,
                Callback = OnGetProfileLoaded,
                Widgets = new List<Brivator.Person.ProfileWidget> { Services.User.UserEntry }
            });

            // Starts at once, without waiting for the profile callback above.
            DanceRoutineUserSettings.Instance.LoadAnimationSequencesAsync().Forget();
        }

        /// <summary>
        /// Reads push notification preferences from the server into paired current and original
        /// flags on the user.
        /// </summary>
        private static async UniTask LoadPushNotifications()
        {
            using var _load = s_Timeline.NewEvent(nameof(LoadPushNotifications));

            IWebRequest getRequest = WebServices.PushPreferencesGet();
            await getRequest.ToUniTask();

            // Preferences are applied only on HTTP 200; any other status is logged and the flags
            // keep their earlier values.
            if (getRequest.StatusCode == 200)
            {
                if (getRequest.ResponseData.GetValidEntry("preferences", out Dictionary<string, object> preferences))
                {
                    if (preferences.GetValidEntry("mail_notify", out bool mailPref, false))
                    {
                        Services.User.PushMails = mailPref;
                        Services.User.OriginalPushMails = mailPref;
                    }

                    // Daily tasks is the one key that defaults to true when missing; the other
                    // keys leave their flags unchanged.
                    if (preferences.GetValidEntry("daily_tasks_notify", out bool dailyTasksPref, false))
                    {
                        Services.User.PushDailyTasks = dailyTasksPref;
                        Services.User.OriginalPushDailyTasks = dailyTasksPref;
                    }
                    else
                    {
                        Services.User.PushDailyTasks = true;
                        Services.User.OriginalPushDailyTasks = true;
                    }

                    if (preferences.GetValidEntry("gift_notify", out bool giftPref, false))
                    {
                        Services.User.PushGift = giftPref;
                        Services.User.OriginalPushGift = giftPref;
                    }

                    if (preferences.GetValidEntry("buddyreq_notify", out bool friendsPref, false))
                    {
                        Services.User.PushFriends = friendsPref;
                        Services.User.OriginalPushFriends = friendsPref;
                    }

                    if (preferences.GetValidEntry("chat_notify", out bool chatPref, false))
                    {
                        Services.User.PushChat = chatPref;
                        Services.User.OriginalPushChat = chatPref;
                    }
                }
                else
                {
                    // Defaults to true
                    WebServices.PushPreferencesSet(true, true, true, true, true);
                    // Without a preferences block, the server is told to turn on all five
                    // notification types, and the mail, gift, friends and chat flags are set true
                    // locally.
                    Services.User.PushMails = true;
                    Services.User.OriginalPushMails = true;
                    Services.User.PushGift = true;
                    Services.User.OriginalPushGift = true;
                    Services.User.PushFriends = true;
                    Services.User.OriginalPushFriends = true;
                    Services.User.PushChat = true;
                    Services.User.OriginalPushChat = true;
                }
            }
            else
            {
                getRequest.LogResponseError("PushSocial");
            }
        }

        private static async UniTask InitialiseGroups()
        {
            using var _load = s_Timeline.NewEvent(nameof(InitialiseGroups));
            await Services.GroupManager.GetCurrentGroup();
        }

        /// <summary>
        /// Updates the locale, loads outfit configs, initialises Unity Services, and then starts
        /// store requests. LoadAsync awaits this before the post-login task.
        /// </summary>
        private static async UniTask BeginLoadingConfigs()
        {
            using var _load = s_Timeline.NewEvent(nameof(BeginLoadingConfigs));

            Services.User.CheckUpdateLocale();

            await LoadNewConfigsAsync();

            // Initiate unity services.
            using (s_Timeline.NewEvent(nameof(UnityServices)))
            {
                try
                {
                    // Initialisation failures are logged under IAP and not rethrown, so the store
                    // requests below still run.
                    await UnityServices.InitializeAsync(new InitializationOptions().SetEnvironmentName("production"));
                }
                catch (Exception e)
                {
                    LogService.LogError("IAP", $"Error - unable to initialise UnityServices: {e.Message}");
                }
            }

            // Request offers from store front.
            Services.StoreFront.RequestStoreFront().Forget();
            Services.StoreFront.IAPSubscription.RequestSubscribedOffers().Forget();

            ShopItemIndex.CacheTagTypes();
            ReferralManager.IdentifyUser(Services.User.DratavanID);
        }

        /// <summary>
        /// Runs the two config loads one after the other: root outfit configs first, then the new
        /// config id check.
        /// </summary>
        private static async UniTask LoadNewConfigsAsync()
        {
            using (s_Timeline.NewEvent("LoadRootOutfitConfigsAsync"))
            {
                await Services.User.LoadRootOutfitConfigsAsync();
            }

            using (s_Timeline.NewEvent("CheckNewConfigIds"))
            {
                await Services.User.CheckNewConfigIds();
            }
        }

        /// <summary>
        /// Starts avatar generation and completes once it has finished and the app is in the
        /// frontend.
        /// </summary>
        private async UniTask LoadFrontendAvakin()
        {
            bool isReadyForFrontend = false;
            using var _load = s_Timeline.NewEvent(nameof(LoadFrontendAvakin));

            FrontendController.GenerateAvakin((progress, avatar) =>
            {
                // The flag is set only when generation is Finished and the app state is
                // InFrontend. Otherwise the wait below keeps polling.
                if (progress == AvakinController.eStateProgress.Finished)
                {
                    m_AttachementData.Main.MovePlayerControllerToDressingRoom(true);

                    if (m_AttachementData.Main.AppState == Main.eAppState.InFrontend)
                    {
                        isReadyForFrontend = true;
                    }
                }
            });

            await UniTask.WaitUntil(() => isReadyForFrontend, PlayerLoopTiming.Update);
        }

        /// <summary>
        /// Loads challenge data, completes challenges that can be decided from the profile at once,
        /// and then marks the user logged in.
        /// </summary>
        private async UniTask LoadPostLogin()
        {
            // Request challenge data from the command.
            using (s_Timeline.NewEvent(nameof(LoadPostLogin)))
            {
                // Both challenge sets load at the same time with the same challenge id, and
                // ProcessList runs only after both finish.
                await UniTask.WhenAll
                (
                    ChallengeManager.LoadChallengeData("AvakinLife", m_Challenge),
                    ChallengeManager.LoadChallengeData("Global", m_Challenge)
                );
            }

            ChallengeManager.ProcessList();

            // Complete coarse challenges.
            if (Services.User.Profile.Likes > 0)
            {
                Hub.CompleteChallenge("Hub_BeenRated");

                if (Services.User.Profile.Likes >= 10)
                {
                    Hub.CompleteChallenge("Hub_GetRatedby10peeps");
                }
            }

            if (!Hub.IsChallengeComplete("Hub_CompAllProInfo"))
            {
                // The profile-completion list is reset only while that challenge is still open.
                Services.User.m_ChallengeCompleteProfile = new List<string>();
            }

            // Complete referral challenges.
            FriendReferralCheckChallenges();

            // Indicate to User services that the user is logged-in.
            Services.User.LoggedIn = true;
            ReferralManager.IdentifyUser(Services.User.DratavanID);
        }

        /// <summary>
        /// Completes each referral challenge whose threshold has been reached. The name uses a
        /// two-digit number, so 1 gives Hub_FriendReferral01 and 20 gives Hub_FriendReferral20.
        /// With 7 accepted referrals, 01, 03 and 05 are completed if still open.
        /// </summary>
        private static void FriendReferralCheckChallenges()
        {
            int[] checkNumbers = { 1, 3, 5, 10, 20 };
            string challengeBuilder;

            for (int i = 0; i < checkNumbers.Length; i++)
            {
                challengeBuilder = ZString.Format("Hub_FriendReferral{0}", checkNumbers[i].ToString("D2"));
                if (Services.User.m_ReferralAccepted >= checkNumbers[i])
                {
                    if (!Hub.IsChallengeComplete(challengeBuilder))
                    {
                        Hub.CompleteChallenge(challengeBuilder);
                    }
                }
            }
        }

        private static async UniTask SetupAreas()
        {
            using var _load = s_Timeline.NewEvent(nameof(SetupAreas));

            await OwnedApartments.UpdateOwnedApartmentsAsync();
        }

        private static void InitPushwoosh()
        {
            LogService.Log("PushSocial", "InitPushwoosh");
            if (Services.Ref.PushwooshNotificator.Exists)
            {
                Services.PushwooshNotificator.RegisterDevice();
                Services.PushwooshNotificator.SetIntTag("In-app Purchase", Services.UserStats.CoinPacksBought);
                Services.PushwooshNotificator.SetIntTag("PlayerLevel", Services.User.XPLevel);
                Services.PushwooshNotificator.SetStringTag("UserNickName", Services.User.Nickname);
                Services.PushwooshNotificator.SetIntTag("Friends", Services.User.FriendCount);

                // Tags the device by user id parity: an id of 42 gives "True" and 43 gives
                // "False".
                bool isEven = Services.User.UserID % 2 == 0;
                Services.PushwooshNotificator.SetStringTag("EvenId", isEven.ToString());
            }
            else
            {
                LogService.LogError("PushSocial", "PushwooshNotificator is null.");
            }
        }

        /// <summary>
        /// Fetches player stats, builds the analytics user data from them, and then runs the
        /// notification, feed, event, daily bonus and spinner steps in order.
        /// </summary>
        private async UniTask LoadUserData()
        {
            LogService.Log("LoadUserData: Started");

            bool gotPlayerStats = await Services.UserStats.GetPlayerStats();
            // Built whether or not the stats request succeeded; the result is only logged.
            m_AttachementData.Main.UserData = GenerateUserData();

            LogService.Log($"LoadUserData: GetPlayerStats: {gotPlayerStats}");

            // Marketplace feed added to Alerts Manager so must go after this.
            Services.UIManager.NotificationManager.CheckDeviceNotifications(true);

            // Call before inventory update so TryShowDiscount has a frame to call Init().
            if (Services.Ref.FeedManager.Exists)
            {
                Services.FeedManager.LoadRestrictedEntries();
            }

            // Runs after the feed's restricted entries are loaded.
            Services.EventManager.UpdateList();

            // Must be after player stats have been gathered as it adds these as extra stats for analytics.
            Services.PushwooshNotificator.UpdateExtraStats(m_AttachementData.Main.UserData);

            // Check that the time since last reward is valid towards the correct flow.
            DetermineCorrectDailyBonusFlow();
            // Loaded after DetermineCorrectDailyBonusFlow has checked which daily bonus flow
            // applies.
            m_AttachementData.Main.LoadDailyBonus();
            LoadRewardSpinner();
        }

        private static void DetermineCorrectDailyBonusFlow()
        {
            // Reads the flow start time from config; without the dictionary or its start_time key,
            // nothing changes.
            Services.Configuration.GetValue("DailyBonus28FlowEpoch", out Dictionary<string, int> flowEpoch);

            if (flowEpoch != null && flowEpoch.TryGetValue("start_time", out int startTime))
            {
                var user = Services.User;
                if (user.ShouldUseNewDailyBonusFlow(startTime))
                {
                    user.ShouldUseNewDailyBonusFlow();
                }
            }
        }

        /// <summary>
        /// Builds the item picker data for dance, shop, apartment editing, the UGC marketplace and
        /// debug views.
        /// </summary>
        private static void ProcessShopHierarchies()
        {
            ItemPickerCategoryData.InitialiseDanceItemPickerData();
            ItemPickerCategoryData.InitialiseShopItemPickerData();
            State_EditApartment.DeserializeEditApartmentItemPickerData();
            Services.UgcMarketplaceController.DeserialiseItemPickerCategories();
            ItemPickerCategoryData.InitialiseDebugItemPickerData();
        }

        [StructLayout(LayoutKind.Auto)]
        private struct MarketFeedTime
        {
            public string marketFeedTimeNow;
        }

        /// <summary>
        /// On the first run the key is missing, so the current time is stored and returned. Later
        /// runs return the stored value and write that same value back.
        /// </summary>
        private static string GetMarketFeedLastSeen(ref MarketFeedTime marketFeedTime)
        {
            // Use the last-seen timestamp from a previous session, or the current time if there is none.
            string lastSeenTime = marketFeedTime.marketFeedTimeNow;

            if (PlayerPrefManager.HasKey(PlayerPrefKeys.MarketFeedLastSeen))
            {
                lastSeenTime = PlayerPrefManager.GetString(PlayerPrefKeys.MarketFeedLastSeen);
            }

            PlayerPrefManager.Set(PlayerPrefKeys.MarketFeedLastSeen, lastSeenTime, true);

            return lastSeenTime;
        }

        /// <summary>
        /// Builds the analytics dictionary from user, stats, shop and device values, and adds
        /// market feed counters that persist in player prefs.
        /// </summary>
        private static Dictionary<string, object> GenerateUserData()
        {
            // Counts how often user data is generated: the first call with no stored count returns
            // 1, and each later call adds one and stores it.
            int MarketFeedRequests()
            {
                var requestCount = 0;
                if (PlayerPrefManager.HasKey(PlayerPrefKeys.MarketFeedRequestCount))
                {
                    requestCount = PlayerPrefManager.GetInt(PlayerPrefKeys.MarketFeedRequestCount);
                }

                requestCount++;
                PlayerPrefManager.Set(PlayerPrefKeys.MarketFeedRequestCount, requestCount, false);
                return requestCount;
            }

            // Declared unassigned; its only field is set just before the struct is passed by
            // reference, as C# requires.
            MarketFeedTime marketFeedTime;

            int femaleConfigs = 0;
            int maleConfigs = 0;

            // Configs with no Config object are skipped in the gender count.
            foreach (var config in Services.User.Configs.Where(config => config.Config != null))
            {
                if (config.Config.IsFemale)
                {
                    femaleConfigs++;
                }
                else
                {
                    maleConfigs++;
                }
            }

            // Owning avatars of both genders gives "both".
            string userGender = femaleConfigs > 0 && maleConfigs > 0 ? "both" : femaleConfigs > 0 ? "female" : "male";

            // Stays empty when the user has no current config.
            string currentAvaGender = "";
            if (Services.User.CurrentConfig != null)
            {
                currentAvaGender = Services.User.CurrentConfig.Config.IsFemale ? "female" : "male";
            }

            Shop.OwnedItemCounts ownedItemCounts = Services.Shop.CountOwnedItems();

            var userData = new Dictionary<string, object>
            {
                { "profile_version", 2 },
                { "dratavan_id", Services.User.DratavanID },
                { "xp", Services.User.XP },
                { "level", Services.User.XPLevel },
                { "gender", userGender },
                { "developer", Services.User.DeveloperAccount },
                { "time_in_game", Services.Stats.Get("TimeInGame") },
                { "time_in_scene", Services.Stats.Get("TimeInScene") },
                { "coins", Services.User.Currency.Coins },
                { "coins_spent", Services.UserStats.PurchasesSpentCoins },
                { "coins_tapjoy", Services.UserStats.TapjoyCoinsGiven },
                { "coin_packs", Services.UserStats.CoinPacksBought },
                { "gems", Services.User.Currency.Gems },
                { "gems_spent", Services.UserStats.PurchasesSpentGems },
                { "device", SystemInfo.deviceModel },
                { "host_os", HostPlatform.GetOS() },
                { "host_os_class", HostPlatform.GetOSClass() },
                { "host_os_version", HostPlatform.GetOSVersion() },
                { "android_api_version", DeviceIdentifier.GetAndroidAPILevel() },
                { "number_of_avakins", Services.User.AvakinCount },
                { "avakin_gender", currentAvaGender },
                { "location", Brivator.Location.CountryCode },
                { "locale", Services.User.Locale },
                { "owned_female_clothes", ownedItemCounts.FemaleClothes },
                { "owned_male_clothes", ownedItemCounts.MaleClothes },
                { "owned_furniture", ownedItemCounts.Furniture },
                { "owned_floor_walls", ownedItemCounts.FloorWalls },
                { "owned_apartments", ownedItemCounts.Apartments },
                { "owned_animations", ownedItemCounts.Animations },
                { "owned_petkins", ownedItemCounts.Petkins },
                { "friends", Brivator.FriendsManager.FriendsCount },
                { "mail_received", Services.UserStats.MailReceived },
                { "mail_sent", Services.UserStats.MailSent }
            };

            userData.Add("request_count", MarketFeedRequests());
            // Round-trip ISO 8601 format, so "time_now" and any stored last-seen value share one
            // string format.
            marketFeedTime.marketFeedTimeNow = DateTime.UtcNow.ToString("o");
            userData.Add("time_now", marketFeedTime.marketFeedTimeNow);
            userData.Add("last_seen_date", GetMarketFeedLastSeen(ref marketFeedTime));

            return userData;
        }

        /// <summary>
        /// Starts loading the frontend scene and completes when the load reports Success.
        /// </summary>
        private static async UniTask LoadFrontendScene()
        {
            bool completed = false;
            using var _load = s_Timeline.NewEvent("LoadFrontend");
            // Load the core frontend scene.
            FrontendController.LoadScene(result =>
            {
                // Only Success sets the flag; any other status raises an assert, and the wait
                // below keeps polling.
                if (result == FrontendController.eSceneLoadStatus.Success)
                {
                    completed = true;
                    return;
                }

                DebugAssert.Message($"Failed to load frontend scene with status {result}");
            });

            await UniTask.WaitUntil(() => completed, PlayerLoopTiming.Update);
        }

        /// <summary>
        /// Requests the login-scope reward wheel configuration without awaiting it.
        /// </summary>
        private static void LoadRewardSpinner()
        {
            IWebRequest request = WebServices.RewardSpinnerConfig(Reward.Wheel.eScope.Login);

            // The result handler is attached only when a request object is returned;
            // ProcessWebRequest then handles the finished request.
            if (request != null)
            {
                request.OnFinished = Reward.Wheel.Setup.ProcessWebRequest;
            }
        }
    }
}
