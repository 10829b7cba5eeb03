// GARRAREX.Tutorial is named Tutorial by files outside GARRAREX that do not import it (Tutorial.TutorialManager).
global using Tutorial = GARRAREX.Tutorial;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BrunoMikoski.DebugTools;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using JsonFx.Json;
using GARRAREX.Async;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using GARRAREX.Tech.Utils;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using Brivator;
using Services = GARRAREX.Services;

namespace GARRAREX.Tutorial
{
    [DebuggableClass(SubTitle = "Debug options for controlling the tutorial system")]
    [ServiceImplementation]
    public class TutorialManager : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Each value's integer is what gets stored in the saved progression list, so the order
        /// fixes the saved numbers. With None at -1 the rest count up from 0, so NUX_InScene2 is
        /// stored as 5 and NUX_InScene3 as 6.
        /// </summary>
        public enum TutorialNUX
        {
            None = -1,
            NUX_Frontend,
            NUX_InScene1,
            /// <summary>
            /// FTUE Tour feature has been disabled, (kept for enum order).
            /// </summary>
            [Obsolete("FTUE Tour feature has been disabled, (kept for enum order).")]
            NUX_FTUETour,

            /// <summary>
            /// Is no longer used, (kept for enum order).
            /// </summary>
            [Obsolete("Is no longer used, (kept for enum order).")]
            NUX_DailyTasks,

            /// <summary>
            /// Is no longer used, (kept for enum order).
            /// </summary>
            [Obsolete("Is no longer used, (kept for enum order).")]
            NUX_DailyTasks_TourComplete,

            NUX_InScene2,
            NUX_InScene3,
        }
        
        /// <summary>
        /// Decided once at start-up by LoadProgressionData. NewUser triggers an immediate save.
        /// ExistingUser_NoData is the only status under which UpgradeProgressionData marks
        /// tutorials as done.
        /// </summary>
        private enum UserStatus
        {
            NewUser = 0,
            ExistingUser_NoData = 1,
            ExistingUser_WithData = 2,
            NoTutorialData = 3,
            DisableTutorial = 4,
        }
    
        /// <summary>
        /// Key of the user entry holding the saved progression, a dictionary with a version number
        /// and a list of completed NUX integers.
        /// </summary>
        private const string USER_ENTRY_NAME = "tutorial_data";
        private const string SAVE_DATA_VERSION_KEY = "version";
        private const string SAVE_DATA_ENUM_KEY = "enum";
        public const string TUTORIAL_SHOP_ITEM_TAG = "FTUE_tutorial";

        /// <summary>
        /// Built when the type is first used. ProcessTutorialShopItems uses it to look up the shop
        /// items tagged for the first in-scene tutorial.
        /// </summary>
        private static readonly ShopItemIndex TutorialTag = ShopItemIndex.Get(TUTORIAL_SHOP_ITEM_TAG, ShopItemIndex.eType.Tag);
        
        /// <summary>
        /// The three NUX values that AutoCompleteInSceneTutorial records together.
        /// </summary>
        public static readonly TutorialNUX[] InSceneTutorialNUX =
        {
            TutorialNUX.NUX_InScene1,
            TutorialNUX.NUX_InScene2,
            TutorialNUX.NUX_InScene3,
        };

        /// <summary>
        /// Metric actions: the start action is sent when a tutorial panel is pushed, and the other
        /// two by CompleteProgression and FailedProgression.
        /// </summary>
        private const string MetricStart = "00_Start";
        private const string MetricComplete = "99_Complete";
        private const string MetricFailed = "XX_Failed";
        
        /// <summary>
        /// Version read from the tutorial data, -1 until ProcessTutorialData finds a version entry.
        /// SetProgressionVersion and the debug resets copy it into ProgressionVersion, and metric
        /// ids embed it.
        /// </summary>
        private int DataVersion { get; set; } = -1;
        /// <summary>
        /// Version stored with the user's progression. Zero or less means it has not been set yet,
        /// so ProcessTutorialData skips its per-version filtering and SetProgressionVersion adopts
        /// DataVersion.
        /// </summary>
        private int ProgressionVersion { get; set; } = 0;
        /// <summary>
        /// Integers of completed or failed NUX values, in the order they were recorded. Capacity is
        /// the count of enum values, None included. A value present here blocks the NUX from
        /// triggering again.
        /// </summary>
        private List<int> ProgressionEnum { get; } = new(Enum.GetValues(typeof(TutorialNUX)).Length);
        /// <summary>
        /// Setups still available to show. Entries are removed when their NUX is recorded, so
        /// lookups by NUX id or state name only find unfinished tutorials.
        /// </summary>
        private List<TutorialSetup> TutorialSetup { get; } = new();
        /// <summary>
        /// Names of pushed game states that have a matching setup, kept without duplicates by the
        /// broadcast receivers and polled by ProcessState.
        /// </summary>
        private List<string> StateTracker { get; } = new();
        /// <summary>
        /// Created only when some setup triggers automatically, and cancelled in OnDestroy to stop
        /// the ProcessState loop.
        /// </summary>
        private CancellationTokenSource ProcessCancelToken { get; set; } = null;
        private UserStatus CurrentUserStatus { get; set; } = UserStatus.NewUser;
        
        /// <summary>
        /// Set only by the debug menu. Nothing here sets it back, so once enabled it stays on and
        /// ProcessTutorialRewards stops pruning setups for the rest of the run.
        /// </summary>
        public static bool DebugReward { get; private set; } = false;
        /// <summary>
        /// True while a tutorial panel is active in the UI manager, whichever NUX it shows.
        /// </summary>
        public static bool IsTutorialActive => Services.UIManager.IsActive<Panel_Tutorial>();
        
        public void Awake()
        {
            // The manager is the game's TutorialManager service while it lives.
            ServiceLocator.Instance.RegisterInstance(this);
            // Runs unawaited, so callers may reach the query methods before any setups exist.
            // Until then CanTriggerNUX returns false for every NUX.
            Initialise().Forget();
        }

        private async UniTask Initialise()
        {
            // Progression must load first: ProcessTutorialData filters setups against
            // ProgressionVersion and ProgressionEnum.
            var userStatus = await LoadProgressionData();
            CurrentUserStatus = userStatus;
            
            // A disabled tutorial returns before any data load or event subscription, leaving
            // TutorialSetup empty.
            if (CurrentUserStatus == UserStatus.DisableTutorial)
            {
                LogService.LogWarning("TM: Tutorial is disabled by configuration");
                return;
            }

            LogService.Log(ZString.Format("TM: Current User Status: {0}", CurrentUserStatus));
            
            // Writes the version-0, empty progression straight away, so the next start finds an
            // entry and is not classed as a new user again.
            if (CurrentUserStatus == UserStatus.NewUser)
            {
                SaveProgressionData();
            }

            // State tracking is set up only when tutorial data was found and processed.
            if (await LoadTutorialData())
            {
                InitialiseStateTracking();
            }
            
            MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceStatusChanged;
            Services.LifeClient.OnDisconnected += OnSFSConnectionLost;
        }
        
        public void OnDestroy()
        {
            ServiceLocator.Instance.UnregisterInstance(this);
            // Unregisters the state receivers even when InitialiseStateTracking never registered
            // them.
            Services.Broadcaster.Unregister(StatePushReceiver);
            Services.Broadcaster.Unregister(StatePopReceiver);
            
            // Null when no automatic tutorial existed, in which case there is no loop to stop.
            ProcessCancelToken?.Cancel();
            ProcessCancelToken?.Dispose();

            MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenanceStatusChanged;
            Services.LifeClient.OnDisconnected -= OnSFSConnectionLost;
        }

        private static void OnSFSConnectionLost()
        {
            // A lost connection closes an open tutorial panel everywhere except the frontend app
            // state.
            if (Services.Main.AppState != Main.eAppState.Frontend && IsTutorialActive)
            {
                Services.UIManager.Pop<Panel_Tutorial>(true);
            }
        }

        private static void OnMaintenanceStatusChanged(bool isInMaintenance)
        {
            // Only the switch into maintenance closes the panel. Leaving maintenance does nothing
            // here.
            if (isInMaintenance)
            {
                Services.UIManager.Pop<Panel_Tutorial>(true);
            }
        }
        
        public static bool IsNUXActive(TutorialNUX nuxID)
        {
            // Compares the panel's active NUX string with the enum name, e.g. "NUX_InScene1".
            if (!IsTutorialActive) return false;
            
            var tutorial = Services.UIManager.Get<Panel_Tutorial>();
            return tutorial != null && tutorial.ActiveNUX == nuxID.ToString();
        }
        
        /// <summary>
        /// Needs both a loaded setup and no recorded progress. A NUX whose setup was never loaded,
        /// was disabled, or was already removed therefore reports false.
        /// </summary>
        public bool CanTriggerNUX(TutorialNUX nuxID)
        {
            if (!HasTutorialByNuxID(nuxID.ToString())) return false;
            
            return !ProgressionEnum.Contains((int)nuxID);
        }

        /// <summary>
        /// Counts a NUX as completed whenever CanTriggerNUX is false, which includes having no
        /// loaded setup. An empty argument list returns true.
        /// </summary>
        public bool HasAllCompleted(params TutorialNUX[] nuxIDs)
        {
            return nuxIDs.All(nuxID => !CanTriggerNUX(nuxID));
        }

        /// <summary>
        /// Same completion test as HasAllCompleted. An empty argument list returns false.
        /// </summary>
        public bool HasAnyCompleted(params TutorialNUX[] nuxIDs)
        {
            return nuxIDs.Any(nuxID => !CanTriggerNUX(nuxID));
        }

        public bool TriggerNUX(TutorialNUX nuxID, Action onComplete = null)
        {
            // Every refusal path runs the caller's callback at once, so callers can continue as
            // though the tutorial had finished.
            bool TriggerComplete()
            {
                onComplete.AttemptInvoke();
                return false;
            }

            if (!FindTutorialViaNuxID(nuxID.ToString(), out var tutorialSetup)) return TriggerComplete();
            // Automatic setups are refused here because the ProcessState loop pushes them when
            // their state becomes active.
            if (tutorialSetup.TriggerAutomatically) return TriggerComplete();
            
            return PushTutorialNUX(tutorialSetup, onComplete);
        }

        /// <summary>
        /// Final gate before display: the setup's own CanTriggerNUX check decides, and a refusal
        /// still invokes onComplete.
        /// </summary>
        private bool PushTutorialNUX(TutorialSetup tutorial, Action onComplete)
        {
            if (tutorial == null)
            {
                onComplete.AttemptInvoke();
                return false;
            }

            if (tutorial.CanTriggerNUX())
            {
                return DisplayTutorial(new TutorialData(tutorial, onComplete));
            }

            onComplete.AttemptInvoke();
            return false;
        }

        /// <summary>
        /// Used by ProcessState, which resolves the setup by state name again just before pushing.
        /// </summary>
        private bool PushTutorialNUX(string state, Action onComplete = null)
        {
            if (FindTutorialViaState(state, out var tutorial))
            {
                return PushTutorialNUX(tutorial, onComplete);
            }

            onComplete.AttemptInvoke();
            return false;
        }
        
        internal bool IsNUXComplete(string nuxName)
        {
            // Unknown names map to None, which reports not complete.
            var nuxId = GetTutorialNux(nuxName);
            if (nuxId == TutorialNUX.None) return false;
            
            return ProgressionEnum.Contains((int)nuxId);
        }
        
        public void AutoCompleteInSceneTutorial()
        {
            // The count is compared afterwards so the save happens only when at least one in-scene
            // NUX was newly added. With NUX_InScene1 already recorded, two values are added and
            // one save follows.
            var originalCount = ProgressionEnum.Count;
            
            foreach (var nuxId in InSceneTutorialNUX)
            {
                if (!ProgressionEnum.Contains((int)nuxId))
                {
                    ProgressionEnum.Add((int)nuxId);
                    // Dropping the setup keeps CanTriggerNUX and the state tracking from offering
                    // the tutorial again in this session.
                    RemoveTutorialSetup(nuxId.ToString());
                }
            }
            
            if (originalCount != ProgressionEnum.Count)
            {
                SaveProgressionData();
            }
        }
        
        /// <summary>
        /// None and already-recorded NUX values are ignored, so the metric is sent at most once per
        /// recorded NUX. With trackProgress false the NUX is not recorded, and a later call can
        /// send the metric again.
        /// </summary>
        internal void CompleteProgression(bool trackProgress, bool sendMetric, TutorialNUX nuxID)
        {
            if (nuxID == TutorialNUX.None) return;
            if (ProgressionEnum.Contains((int)nuxID)) return;
            
            if (sendMetric)
            {
                SendMetric(nuxID, MetricComplete);
            }
            
            if (trackProgress)
            {
                ProgressionEnum.Add((int)nuxID);
                RemoveTutorialSetup(nuxID.ToString());
                SaveProgressionData();
            }
        }

        /// <summary>
        /// Mirrors CompleteProgression but sends the failed action. With trackProgress true the
        /// failure is recorded in ProgressionEnum like a completion, so the NUX will not trigger
        /// again.
        /// </summary>
        public void FailedProgression(bool trackProgress, bool sendMetric, TutorialNUX nuxID)
        {
            if (nuxID == TutorialNUX.None) return;
            if (ProgressionEnum.Contains((int)nuxID)) return;
            
            if (sendMetric)
            {
                SendMetric(nuxID, MetricFailed);
            }

            if (trackProgress)
            {
                ProgressionEnum.Add((int)nuxID);
                RemoveTutorialSetup(nuxID.ToString());
                SaveProgressionData();
            }
        }
        
        private async UniTask<UserStatus> LoadProgressionData()
        {
            // The configuration flag wins over any saved data. Progression is cleared and no user
            // entry is read.
            if (Services.Configuration.GetValue("tutorial.disable", out bool disableTutorial) && disableTutorial)
            {
                ProgressionVersion = 0;
                ProgressionEnum.Clear();
                
                return UserStatus.DisableTutorial;
            }
            
            var future = Services.UserEntry.Get(USER_ENTRY_NAME);
            await future.ToUniTask();
            
            // A failed read leaves ProgressionVersion and ProgressionEnum untouched and gives
            // NoTutorialData, which neither saves nor upgrades.
            if (!future.IsSuccess)
            {
                DebugAssert.Message("Failed to load tutorial progression data");
                return UserStatus.NoTutorialData;
            }
            
            ProgressionVersion = 0;
            ProgressionEnum.Clear();
            
            var progressData = future.Get();
            // No saved entry: the login type decides between a fresh user, whose empty record is
            // saved, and an existing user, whose tutorials may later be auto-completed by
            // UpgradeProgressionData.
            if (progressData == null) return Services.User.m_CurrentLoginDetails.LoginType == Brivator.LoginHandler.eLoginType.NewUser ? UserStatus.NewUser : UserStatus.ExistingUser_NoData;
            
            var collection = progressData.ValueAsDocument;
            // A missing version entry leaves ProgressionVersion at 0, so SetProgressionVersion
            // will later adopt DataVersion.
            if (collection.GetValidEntry(SAVE_DATA_VERSION_KEY, out int version, 0))
            {
                ProgressionVersion = version;
            }

            if (collection.GetValidEntry(SAVE_DATA_ENUM_KEY, out int[] enums, null))
            {
                ProgressionEnum.AddRange(enums);
            }

            return UserStatus.ExistingUser_WithData;
        }

        /// <summary>
        /// Runs after the setups are loaded, because UpgradeProgressionData looks them up. Example:
        /// ProgressionVersion 0 and DataVersion 5 set the version to 5, upgrade, then save. If
        /// DataVersion is also 0 or below, nothing changes.
        /// </summary>
        private void SetProgressionVersion()
        {
            if (ProgressionVersion <= 0)
            {
                if (DataVersion <= 0)
                {
                    LogService.LogWarning("TM: No tutorial data version found");
                    return;
                }

                ProgressionVersion = DataVersion;
                UpgradeProgressionData();
                SaveProgressionData();
            }
        }

        private void SaveProgressionData()
        {
            LogService.Log(ZString.Format("TM: Saving progression data - Version: {0}", ProgressionVersion));
            
            // Overwrites the whole entry with the current version and full completed list each
            // time. No result of the write is checked here.
            Services.UserEntry.Set(USER_ENTRY_NAME, UserEntryService.Options.Default, new Dictionary<string, object>
            {
                { SAVE_DATA_VERSION_KEY, ProgressionVersion },
                { SAVE_DATA_ENUM_KEY, ProgressionEnum }
            });
        }
        
        private void UpgradeProgressionData()
        {
            // Only existing users without saved data are upgraded. Other statuses keep whatever
            // progression they loaded.
            if (CurrentUserStatus != UserStatus.ExistingUser_NoData) return;
            
            // If the user is an existing user, but has no data, we assume they have completed all tutorials
            // This is to prevent the tutorial from triggering for users who have already completed the tutorial
            
            LogService.Log(ZString.Format("TM: Saving all progression data - Version: {0}", ProgressionVersion));
            
            // Rebuilds the list from scratch. A NUX counts as done when it has no loaded setup or
            // its setup's Version is above 0, so only unversioned setups stay open for these
            // users.
            ProgressionEnum.Clear();
            foreach (TutorialNUX nuxId in Enum.GetValues(typeof(TutorialNUX)))
            {
                if (nuxId != TutorialNUX.None)
                {
                    if (!FindTutorialViaNuxID(nuxId.ToString(), out var setup))
                    {
                        ProgressionEnum.Add((int)nuxId);
                    }
                    else if (setup.Version > 0)
                    {
                        ProgressionEnum.Add((int)nuxId);
                    }
                }
            }
        }

        private async UniTask<bool> LoadTutorialData()
        {
            var config = TutorialConfig.GetConfig();
            Dictionary<string, object> collection = null;
            
            // A missing flag leaves local false. Local data is also used whenever the config is
            // absent or has no tutorial URL.
            Services.Configuration.GetValue("tutorial.tutorial_local", out bool local);
            if (local || config == null || !config.HasTutorialURL)
            {
                var json = UnityEngine.Resources.Load<UnityEngine.TextAsset>("UI/Overhaul/JSON/TutorialData");
                collection = JsonReader.Deserialize<Dictionary<string, object>>(json.text);
                // The text asset is unloaded once its JSON has been deserialized into the
                // dictionary.
                UnityEngine.Resources.UnloadAsset(json);
            }
            else if (config.HasTutorialURL)
            {
                collection = await DownloadTutorialData(config.TutorialURL, config.TutorialVersion);
            }

            // Download failures arrive here as null, so every failure path ends with false and no
            // setups.
            if (collection == null || collection.Count == 0)
            {
                DebugAssert.Message("No tutorial data found");
                return false;
            }
            
            ProcessTutorialData(collection);
            return true;
        }

        private static async UniTask<Dictionary<string, object>> DownloadTutorialData(string url, int version)
        {
            // Download the json data from the url and process it
            var options = GARRAREX.Data.Resources.ResourceOptions.Default();
            // Reads from the CDN with the config's version and the silent behaviour option before
            // evaluating the URL through Globals.
            options.SetReadMode(GARRAREX.Data.Resources.ResourceOptions.ReadMode.CDN);
            options.SetBehaviour(GARRAREX.Data.Resources.ResourceOptions.Behaviour.SILENT);
            options.SetVersion(version);

            var future = Services.ResourceManager.Get<string>(Globals.EvaluateCDNUrl(url), options);
            await future.ToUniTask();

            if (!future.IsSuccess)
            {
                DebugAssert.Message("Failed to download tutorial data");
                return null;
            }
            
            try
            {
                var safeJson = future.Get();
                // An empty body, a parse failure or any thrown exception all yield null.
                // Exceptions are only logged as warnings.
                if (string.IsNullOrEmpty(safeJson))
                {
                    DebugAssert.Message("No tutorial data found");
                    return null;
                }

                if (safeJson.TryGetJsonData(out Dictionary<string, object> collection))
                {
                    return collection;
                }
                
                DebugAssert.Message("Failed to parse tutorial data");
            }
            catch (Exception e)
            {
                LogService.LogWarning(e.Message);
            }

            return null;
        }

        private void ProcessTutorialData(Dictionary<string, object> data)
        {
            // Without a "Version" entry nothing is processed: no setups, no progression version,
            // no rewards or shop handling.
            if (data.GetValidEntry(nameof(Version), out int version, 0))
            {
                DataVersion = version;

                if (data.GetValidEntry("Tutorials", out Dictionary<string, object>[] tutorials, null))
                {
                    foreach (var tutorial in tutorials)
                    {
                        var setup = new TutorialSetup(tutorial);
                        // Disabled setups are skipped before the duplicate check, so a later
                        // enabled setup with the same NUX id can still be added.
                        if (!setup.Enabled)
                        {
                            LogService.Log(ZString.Format("TM: ProcessTutorialData - Tutorial setup {0} is disabled", setup.NuxID));
                            continue;
                        }
                        
                        // Filtering by version and completion happens only when the user already
                        // has a progression version. A user at version 0 gets every enabled setup
                        // here, and UpgradeProgressionData decides afterwards.
                        if (ProgressionVersion > 0)
                        {
                            if (!setup.IsVersionCompliant(ProgressionVersion))
                            {
                                LogService.Log(ZString.Format("TM: ProcessTutorialData - Tutorial: {0} version {1} is greater than user progression version {2}", setup.NuxID, setup.Version, ProgressionVersion));
                                continue;
                            }
                            
                            if (!setup.CanTriggerNUX())
                            {
                                LogService.Log(ZString.Format("TM: ProcessTutorialData - Tutorial: {0} has already been completed", setup.NuxID));
                                continue;
                            }
                        }

                        // The first setup for a NUX id wins. Later ones with the same id are
                        // logged and dropped.
                        if (!HasTutorialByNuxID(setup.NuxID))
                        {
                            LogService.Log(ZString.Format("TM: ProcessTutorialData - Adding Tutorial: {0}", setup.NuxID));
                            TutorialSetup.Add(setup);
                        }
                        else
                        {
                            LogService.LogWarning(ZString.Format("TM: ProcessTutorialData - Duplicate tutorial setup found: {0}", setup.NuxID));
                        }
                    }
                }
                else
                {
                    DebugAssert.Message("No tutorial data found");
                }
                
                // Order matters: the version is settled before the reward pruning, and the shop
                // check runs unawaited after the setups list is final.
                SetProgressionVersion();
                ProcessTutorialRewards();
                ProcessTutorialShopItems().Forget();
                
                // If the frontend NUX can still trigger, the email verification settings feature
                // is switched off.
                if (Services.TutorialManager.CanTriggerNUX(TutorialNUX.NUX_Frontend))
                {
                    State_EmailVerificationSettings.FeatureDisabled = true;
                }
            }
            else
            {
                DebugAssert.Message("No tutorial data version found");
            }
        }

        private void ProcessTutorialRewards()
        {
            // Skipped entirely while the debug reward flag is on, so every reward-giving setup
            // stays available.
            if (TutorialSetup == null || TutorialSetup.Count == 0) return;
            if (DebugReward)
            {
                LogService.Log("TM: Debug Reward is enabled");
                return;
            }

            // ToList copies the matching setups, so TutorialSetup can be modified inside the loop
            // below.
            var rewards = TutorialSetup.Where(tutorialSetup => tutorialSetup.GivesRewards()).ToList();
            if (rewards.Count == 0) return;
            
            LogService.Log(ZString.Format("TM: ProcessTutorialRewards - count: {0}", rewards.Count));

            foreach (var reward in rewards)
            {
                // A setup is removed as soon as any of its reward challenges is complete. Further
                // completed rewards only repeat the log and a removal that finds nothing.
                foreach (var rewardId in reward.GetRewards().Where(ChallengeManager.IsChallengeComplete))
                {
                    LogService.Log(ZString.Format("TM: ProcessTutorialRewards - Reward: {0} has already been claimed in {1}", rewardId, reward.NuxID));
                    TutorialSetup.Remove(reward);
                }
            }
        }

        private async UniTask ProcessTutorialShopItems()
        {
            // Waits for the database before querying the shop. All following work concerns only
            // the NUX_InScene1 setup.
            await UniTask.WaitUntil(DatabaseLoader.IsReady);
            
            if (TutorialSetup == null || TutorialSetup.Count == 0) return;
            
            var tutorial = TutorialSetup.Find(setup => setup.NuxID == TutorialNUX.NUX_InScene1.ToString());
            if (tutorial == null)
            {
                LogService.Log("TM: ProcessTutorialShopItems - Tutorial has been completed");
                return;
            }
            
            var shopItems = await Services.Shop.GetItemsWithTag(TutorialTag.Index());
            // With no tagged items the in-scene setup is dropped for this session without
            // recording progress.
            if (shopItems == null || shopItems.Count == 0)
            {
                HandleCleanUp(ZString.Format("TM: ProcessTutorialShopItems - No items found with the tag: {0}", TUTORIAL_SHOP_ITEM_TAG));
                return;
            }
            
            var ownedItem = shopItems.FirstOrDefault(shopItem => shopItem.IsOwned);
            // An already owned item means the tutorial's purchase has happened. The NUX is
            // recorded without a metric, subject to the setup's TriggerProgression flag, and the
            // setup is removed.
            if (ownedItem != null)
            {
                HandleCleanUp(ZString.Format("TM: ProcessTutorialShopItems - Item: {0} has already been purchased", ownedItem.Name), true);
                return;
            }
            
            foreach (var shopItem in shopItems)
            {
                // Unhides every tagged item so the first in-scene tutorial can use them.
                shopItem.Hidden = false;
            }
            
            LogService.Log("TM: ProcessTutorialShopItems - Items found");
            
            return;

            void HandleCleanUp(string reason, bool complete = false)
            {
                if (complete)
                {
                    // Resolves the setup's string id back to the enum. A name that does not parse
                    // becomes None, and CompleteProgression then ignores it.
                    CompleteProgression(tutorial.TriggerProgression, false, GetTutorialNux(tutorial.NuxID));
                }
                
                TutorialSetup.Remove(tutorial);
                LogService.Log(reason);
            }
        }
        
        private void InitialiseStateTracking()
        {
            // Receivers and the polling loop exist only if at least one setup triggers
            // automatically. Manually triggered setups rely on TriggerNUX.
            if (TutorialSetup.Any(setup => setup.TriggerAutomatically))
            {
                Services.Broadcaster.Register(StatePushReceiver, BroadcastEvent.StatePush);
                Services.Broadcaster.Register(StatePopReceiver, BroadcastEvent.StatePop);

                ProcessCancelToken = new CancellationTokenSource();
                // The external cancellation and the token inside ProcessState both come from the
                // same source, which OnDestroy cancels.
                ProcessState().AttachExternalCancellation(ProcessCancelToken.Token).Forget();
            }
        }

        private void StatePushReceiver(BroadcastEvent e, Dictionary<string, object> data, bool LogTime)
        {
            if (e != BroadcastEvent.StatePush) return;
            // Broadcasts carry the state in a "state_name" entry. States without a matching setup
            // are never tracked.
            if (!data.GetValidEntry("state_name", out string stateName, null)) return;
            if (!HasTutorialByState(stateName)) return;
            if (StateTracker.Contains(stateName)) return;
            
            StateTracker.Add(stateName);
        }

        private void StatePopReceiver(BroadcastEvent e, Dictionary<string, object> data, bool LogTime)
        {
            if (e != BroadcastEvent.StatePop) return;
            if (!data.GetValidEntry("state_name", out string stateName, null)) return;
            // Popping a state that was never tracked is ignored.
            if (!StateTracker.Contains(stateName)) return;
            
            StateTracker.Remove(stateName);
        }
        
        private async UniTask ProcessState()
        {
            // Reads the token once. The loop ends only when that token is cancelled and a delay is
            // interrupted.
            var token = ProcessCancelToken.Token;
            while (true)
            {
                await UniTask.Delay(100, cancellationToken: token);
                // Polls every 100 ms while no tracked state is pushed.
                if (StateTracker.Count == 0) continue;
                
                var currentState = Services.GameStateManager.GetCurrentState<State>();
                // The current state resolves which tracked state, if any, is active. The setup is
                // then looked up by that state's type name, so state names must match type names.
                State activeState = currentState.FindActiveState(StateTracker);
                if (activeState == null) continue;
                
                if (FindTutorialViaState(activeState.GetType().Name, out var tutorialSetup))
                {
                    // Each pass waits at least 500 ms. A pass with no state wait, no panel wait
                    // and a running state takes 700 ms before the push. Any wait, or a state that
                    // is not running, starts a new pass.
                    while (true)
                    {
                        await UniTask.Delay(500, cancellationToken: token);
                        
                        var stateWait = tutorialSetup.IsStateWait(out string stateWaitName);
                        if (stateWait)
                        {
                            LogService.Log(ZString.Format("TM: Waiting for state: {0}", stateWaitName));
                            continue;
                        }
                        
                        await UniTask.Delay(100, cancellationToken: token);
                        var panelWait = tutorialSetup.IsPanelWait(out string panelWaitName);
                        if (panelWait)
                        {
                            LogService.Log(ZString.Format("TM: Waiting for panel: {0}", panelWaitName));
                            continue;
                        }
                        
                        await UniTask.Delay(100, cancellationToken: token);
                        // Checks the state captured before the inner loop began, not a freshly
                        // fetched current state.
                        if (currentState.Internal != State.InternalState.Running) continue;
                        
                        break;
                    }
                    
                    // A refused push is only logged. The outer loop resumes polling, and the setup
                    // stays in place unless its progress was recorded.
                    if (!PushTutorialNUX(tutorialSetup.State))
                    {
                        LogService.LogWarning(ZString.Format("TM: Failed to push tutorial for state: {0}", tutorialSetup.State));
                    }
                }
            }
        }
        
        /// <summary>
        /// Goes through the registered service to send the start metric, then pushes the panel and
        /// hands it the tutorial data.
        /// </summary>
        private static bool DisplayTutorial(TutorialData data)
        {
            if (data == null || data.TutorialCount == 0)
            {
                DebugAssert.Message("No tutorial data found");
                return false;
            }
            
            Services.TutorialManager.SendMetric(data.NuxID, MetricStart);
            Services.UIManager.Push<Panel_Tutorial>().Initialise(data);
            
            return true;
        }

        public static TutorialNUX GetTutorialNux(string nuxID)
        {
            // Enum.TryParse accepts names and numeric strings, so "NUX_InScene2" and "5" both give
            // NUX_InScene2. Anything else gives None.
            return Enum.TryParse(nuxID, out TutorialNUX nuxId) ? nuxId : TutorialNUX.None;
        }
        
        private bool FindTutorialViaNuxID(string nuxID, out TutorialSetup setup)
        {
            // Returns the first setup whose NuxID matches. ProcessTutorialData keeps ids unique,
            // so at most one can match.
            setup = TutorialSetup.FirstOrDefault(tutorial => tutorial.NuxID == nuxID);
            return setup != null;
        }
        
        private bool FindTutorialViaState(string state, out TutorialSetup setup)
        {
            // State names are not checked for uniqueness when setups load, so the earliest
            // matching setup wins.
            setup = TutorialSetup.FirstOrDefault(tutorial => tutorial.State == state);
            return setup != null;
        }
        
        private void RemoveTutorialSetup(string nuxID)
        {
            if (FindTutorialViaNuxID(nuxID, out var setup))
            {
                TutorialSetup.Remove(setup);
            }
        }

        private bool HasTutorialByNuxID(string nuxId)
        {
            return TutorialSetup.FirstOrDefault(tutorial => tutorial.NuxID == nuxId) != null;
        }
        
        private bool HasTutorialByState(string state)
        {
            return TutorialSetup.FirstOrDefault(tutorial => tutorial.State == state) != null;
        }
        
        /// <summary>
        /// Example: DataVersion 3 and NUX_InScene2 give "NEW_3_NUX_InScene2". Before the data
        /// loads, the version part is -1.
        /// </summary>
        private string GetMetricId(TutorialNUX nuxID)
        {
            return ZString.Format("NEW_{0}_{1}", DataVersion, nuxID);
        }
        
        private void SendMetric(string id, string action)
        {
            SendMetric(GetTutorialNux(id), action);
        }
        
        private void SendMetric(TutorialNUX nuxID, string action)
        {
            // Unknown names and None send nothing.
            if (nuxID == TutorialNUX.None) return;
            
            var metricTutorial = GetMetricId(nuxID);
            if (!string.IsNullOrEmpty(metricTutorial) && !string.IsNullOrEmpty(action))
            {
                LogService.Log(ZString.Format("TM: Metric: {0} - {1}", metricTutorial, action));
                new LoginNewTutorials(metricTutorial, action).Send();
            }
        }
        
        internal void SendMetricStep(TutorialNUX nuxId, int step, string description)
        {
            if (nuxId == TutorialNUX.None) return;
            if (string.IsNullOrEmpty(description)) return;
            // Steps start at 1. Zero, negative steps and empty descriptions send nothing.
            if (step <= 0) return;

            var metricTutorial = GetMetricId(nuxId);
            if (!string.IsNullOrEmpty(metricTutorial))
            {
                // Pads the step to two digits: step 4 with description "Tap" becomes "04_Tap".
                var metricStep = ZString.Format("{0}_{1}", step.ToString("00"),description);
               
                LogService.Log(ZString.Format("TM: Metric Step: {0} - {1}", metricTutorial, metricStep));
                new LoginNewTutorials(metricTutorial, metricStep).Send();
            }
        }
        
        [DebuggableMethod(Path = "Reload Tutorial Data")]
        private void DebugResetTutorialData()
        {
            // Only the setups and tracked states are reloaded. Receivers and the polling loop from
            // start-up keep running, and InitialiseStateTracking is not called again.
            TutorialSetup.Clear();
            StateTracker.Clear();
            
            LoadTutorialData().Forget();
        }
        
        [DebuggableMethod(Path = "Reset Progression/All")]
        private void DebugResetProgressionData()
        {
            // Clears all recorded progress at the current data version. Setups removed earlier in
            // this session stay removed until the data is reloaded.
            ProgressionVersion = DataVersion;
            ProgressionEnum.Clear();
            SaveProgressionData();
        }
        
        [DebuggableMethod(Path = "Reset Progression/Frontend")]
        private void DebugResetTutorialFrontend()
        {
            ResetTutorial(TutorialNUX.NUX_Frontend);
        }
        
        [DebuggableMethod(Path = "Reset Progression/InScene Part 1")]
        private void DebugResetTutorialInScene()
        {
            ResetTutorial(TutorialNUX.NUX_InScene1);
        }
        
        [DebuggableMethod(Path = "Reset Progression/InScene Part 2")]
        private void DebugResetTutorialInScene2()
        {
            ResetTutorial(TutorialNUX.NUX_InScene2);
        }
        
        [DebuggableMethod(Path = "Reset Progression/InScene Part 3")]
        private void DebugResetTutorialInScene3()
        {
            ResetTutorial(TutorialNUX.NUX_InScene3);
        }
        
        [DebuggableMethod(Path = "Reset Streaming Music Popup Question")]
        private void DebugResetStreamingMusicPopup()
        {
            var settings = Services.Main.Settings();
            if (settings != null)
            {
                // A missing user settings entry is replaced with a new dictionary before its flag
                // is written. The whole settings object is then saved under "life_settings".
                settings.GetValidEntry("user_settings", out Dictionary<string,object> userSetting,null);
                userSetting ??= new Dictionary<string,object>();
                userSetting["sc"] = false;
                settings["user_settings"] = userSetting;
                settings["StreamingQuestion"] = new Dictionary<string,object>{{"showed", false}};
                Services.UserEntry.Set("life_settings", UserEntryService.Options.Default, settings);   
            }
        }
        
        [DebuggableMethod(Path = "Enabled Fake Reward", SubTitle = "This will enable the fake reward for testing purposes")]
        private void DebugEnableFakeReward()
        {
            DebugReward = true;
        }
        
        [DebuggableMethod(Path = "Tutorial OnDemand", SubTitle = "Display the In-scene OnDemand Tutorial")]
        private void DebugDisplayOnDemandTutorial()
        {
            Services.Main.OnDemandManager.ShowPlacement(OnDemandManager.ePlacement.Tutorial_Inscene);
        }

        [DebuggableMethod(Path = "Complete All Tutorials")]
        private void DebugCompleteTutorial()
        {
            // Records every enum value except None, including the ones kept only for order.
            // Tracked states and setups are cleared so nothing can trigger, and any open tutorial
            // panel is closed.
            TutorialSetup.Clear();
            StateTracker.Clear();
            ProgressionVersion = DataVersion;
            ProgressionEnum.Clear();
            
            foreach (TutorialNUX nuxId in Enum.GetValues(typeof(TutorialNUX)))
            {
                if (nuxId is not TutorialNUX.None)
                {
                    ProgressionEnum.Add((int)nuxId);
                }
            }
            
            SaveProgressionData();
            
            if (IsTutorialActive)
            {
                Services.UIManager.Pop<Panel_Tutorial>(true);
            }
        }

        private void ResetTutorial(TutorialNUX nuxID, bool saveData = true)
        {
            // Returns without saving when the NUX is not recorded. Otherwise it removes that one
            // value and aligns ProgressionVersion with DataVersion. The removed setup is not
            // restored until the data is reloaded.
            if (ProgressionEnum.Count == 0) return;
            if (!ProgressionEnum.Contains((int)nuxID)) return;

            ProgressionVersion = DataVersion;
            ProgressionEnum.Remove((int)nuxID);
            
            if (saveData)
                SaveProgressionData();
        }
    }
}
