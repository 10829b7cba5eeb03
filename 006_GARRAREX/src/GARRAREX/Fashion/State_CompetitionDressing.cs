/*
 * Runs the dressing step of a fashion contest. It starts the contest timer, covers scene setup
 * with a loading screen, builds a contest-ready outfit on the avatar, and opens an item picker
 * limited by the contest's level, tags and requirements. Setup runs as a coroutine chain on the
 * loading panel: DelayedEntry, GenerateWorld, PrepareConfig, GenerateEditableAvakin,
 * GenerateCustomiseData, then ChangeState. A counted task built with KillLoadingScreen collects
 * increments from the timed waits, the backdrop scene, the avatar load and the picker's filter
 * event. Each item press sends the outfit for prerequisite validation, and the reply drives the
 * requirement list and Enter label through m_CurrentRequirement and m_CanEnter; Next repeats that
 * gate, validates, optionally checks basic outfit rules, and pushes the photo state.
 */
using UnityEngine;
using Brivator;
using GARRAREX;
using GARRAREX.Contests;
using GARRAREX.ConfigurationClasses;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Inventory;
using Inventory.Interfaces;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using System;
using ItemCategory;
using GARRAREX.Async;
using GARRAREX.Network;
using GARRAREX.UI.Panels;
using GARRAREX.WebService;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using States.ItemPicker;
using UnityEngine.Serialization;
using GARRAREX.Metrics;
namespace GARRAREX.Fashion
{
    /// <summary>
    /// Pushes the item picker and the rules overlay on its own m_StateMachine. The photo state and
    /// the return to the competition front go through m_OwningManager instead.
    /// </summary>
    public class State_CompetitionDressing : StateWithStateMachine
    {
        /// <summary>
        /// ChangeState acts only on Customise. None is the value held before OnEnter runs.
        /// </summary>
        private enum State
        {
            None,
            Customise,
            Pose
        }

        /// <summary>
        /// Values reported by FashionManager.OnTimerTick. OnContestTimerTick warns on ThirtyMinutes
        /// and FiveMinutes, ends the session on Finished, and ignores None.
        /// </summary>
        public enum TimerState
        {
            None,
            ThirtyMinutes,
            FiveMinutes,
            Finished
        }

        /// <summary>
        /// Built lazily on the first OnEnter and shared by every instance. For each contest level
        /// it holds the shop tag indices of higher levels, so CustomiseItemLockCheck can lock any
        /// item carrying one. Bronze lists Silver and Gold, Silver lists Gold, and Gold lists none.
        /// </summary>
        private static Dictionary<eContestLevel, List<int>> ContestInvalidList = null;
        /// <summary>
        /// For each contest level, the tag indices an item may carry, cumulative upward.
        /// PrepareConfig keeps a candidate item only if it has at least one of them, so a Silver
        /// contest accepts Bronze- or Silver-tagged items.
        /// </summary>
        private static Dictionary<eContestLevel, List<int>> ContestValidList = null;

        private const string IdKey = "State_CompetitionDressing";

        /// <summary>
        /// Tag names given to the picker as required tags. GenerateCustomiseData adds them
        /// cumulatively by contest level.
        /// </summary>
        private const string BronzeTag = "FEATURE_Fashion_Game_Bronze";
        private const string SilverTag = "FEATURE_Fashion_Game_Silver";
        private const string GoldTag = "FEATURE_Fashion_Game_Gold";

        private const string MetricsKey = "ItemPicker";
        private const string MetricString = "ItemPicker_{0}_{1}";
        private const string MetricRequirementKey = "RuleDeeplink";
        private const string MetricRulesPressedKey = "RulesPressed";
        private const string MetricCustomiseBackKey = "minigame_fashion_cancelled_submission";
        private const string MetricCustomiseBackPayload = "contest_id";

        private const string AvakinKey = "TypeAvakin";
        private const string CustomiseNextKey = "Fashion_ItemPickerContinue";

        private const string AvakinEffect = "Change";

        /// <summary>
        /// Gender values compared with each saved config's Gender in GetCorrectConfig. They also
        /// build a fresh config when the user has none of that gender.
        /// </summary>
        private const string MaleDefaultKey = "male01";
        private const string FemaleDefaultKey = "female01";

        private const string NUXClothesChangedKey = "Fashion_NUX_ClothesChanged";

        private static readonly List<string> NonRemovableSlots = new List<string>()
        {
            "skin",
            "ears",
            "eyebrows",
            "eyes",
            "facialhair",
            "hair",
            "hair2",
            "head",
            "mouths",
            "rhair",
            "fingernails"
        };

        /// <summary>
        /// When an item is equipped in this slot, its default colour is also applied to Hair2Key so
        /// both hair slots match.
        /// </summary>
        private const string HairKey = "hair";
        private const string Hair2Key = "hair2";
        private const string UnderwearKey = "underwear";

        /// <summary>
        /// Spinner id pushed while OnCustomiseNextPressed waits for validation. It is popped in
        /// that request's callback.
        /// </summary>
        private const string ValidateItemsSpinner = "ValidateItems";
        private const string ValidateItemsFailKey = "Fashion_ServerError_ValidateItems";
        private const string BackWarningTitleKey = "Warning";
        private const string BackWarningBodyKey = "Fashion_ItemPickerExit";

        /// <summary>
        /// Separators of a requirement's ItemPicker string: '/' between entries, '|' between key
        /// and value, and ',' between multiple values.
        /// </summary>
        private const char SplitSlash = '/';
        private const char SplitPipe = '|';
        private const char SplitComma = ',';

        /// <summary>
        /// Prefix of the clone key for a requirement's picker data. The requirement title follows
        /// it.
        /// </summary>
        private const string RequirementDataKey = "Requirement";
        /// <summary>
        /// Entry keys recognised in a requirement's ItemPicker string. An entry with any other key
        /// is ignored.
        /// </summary>
        private const string CategoryRequirementKey = "category";
        private const string BrandRequirementKey = "brand";
        private const string ItemRequirementKey = "item";
        private const string TagRequirementKey = "tag";

        
        private const string PoseDataKey = "Pose";
        private const string PoseTitleKey = "Fashion_PoseTitle";
        private const string PoseNextKey = "Fashion_PoseNextButton";

        /// <summary>
        /// Sub-state that OnResume reapplies through ChangeState.
        /// </summary>
        private State m_State = State.None;
        /// <summary>
        /// Taken from the attached FashionData. Everything from OnEnter onward reads it without a
        /// null check, so contest data must be attached before the state is entered.
        /// </summary>
        private Contest m_SelectedContest = null;

        /// <summary>
        /// Loading panel that also runs the setup coroutines. It is cleared by KillLoadingScreen
        /// and OnExitCallback.
        /// </summary>
        private Panel_LoadingScreen m_Loading = null;

        /// <summary>
        /// Picker setup built once per entry by GenerateCustomiseData and reused whenever
        /// ShowCustomiseItemPicker pushes the picker. Its InitialData is also the template cloned
        /// for requirement pickers.
        /// </summary>
        private ItemPickerSetupData m_SetupData = null;

        /// <summary>
        /// Outfit being edited. On entry it is the contest-filtered config from PrepareConfig; on
        /// later Customise re-entries it is replaced by a clone of what the controller wears.
        /// </summary>
        private AvakinConfig m_CurrentConfig = null;
        /// <summary>
        /// Config captured when Next is pressed. ContinueToPhoto later applies it to the editable
        /// avatar.
        /// </summary>
        private AvakinConfig m_FinalConfig = null;
        /// <summary>
        /// Visible item ids sent with the submission to the photo state.
        /// </summary>
        private List<string> m_CurrentItemIds = null;

        private EditableAvakin m_EditableAvakin = null;

        /// <summary>
        /// Set by attaching a bool true. It makes the next OnResume skip ChangeState once, and
        /// OnResume then clears it.
        /// </summary>
        private bool m_Shutdown = false;
        private AvakinController m_Controller = null;

        /// <summary>
        /// Progress shown on the loading screen. It starts at 5 in GenerateWorld and gains 25 for
        /// each of: the enforced wait, the entry delay, the finished avatar load, and (with a
        /// backdrop) the scene load.
        /// </summary>
        private float m_LoadingPercent = 0;

        /// <summary>
        /// Counts setup steps. It is built in GenerateWorld with KillLoadingScreen before the
        /// enforced wait or the avatar load can call Increment.
        /// </summary>
        private Task m_LoadingTask = null;

        /// <summary>
        /// Whether the next Next press may submit. OnButtonPressChecks sets it and pushes a picker
        /// instead of submitting while it is false.
        /// </summary>
        private bool m_CanEnter = false;

        /// <summary>
        /// Requirement the Enter label is tracking. It stays null until a validation or press finds
        /// an unmet one.
        /// </summary>
        private ContestPrerequisite m_CurrentRequirement = null;

        /// <summary>
        /// Last FashionData attached. Its Data supplies the contest, and its Back action is used
        /// for leaving and passed on to the photo state.
        /// </summary>
        private FashionData m_Data = null;

        /// <summary>
        /// Pending prerequisite request. It is handed to the rules overlay as CurrentRequest and
        /// cleared whenever a validation callback runs.
        /// </summary>
        private IWebRequest m_CurrentValidation = null;

        public State_CompetitionDressing()
        {
            Id = IdKey;
        }

        /// <summary>
        /// Accepts either a FashionData, which replaces m_Data, or a bool, which sets m_Shutdown;
        /// any other object changes neither. The contest is then re-read from m_Data, so a bool
        /// attach keeps the contest from data attached earlier.
        /// </summary>
        public override void AttachData(object obj)
        {
            base.AttachData(obj);

            if (obj != null)
            {
                FashionData data = obj as FashionData;
                if (data != null)
                {
                    m_Data = data;
                }
                
                if (obj is bool)
                {
                    m_Shutdown = (bool)obj;
                }
            }
            
            if (m_Data != null)
            {
                // Only a Contest payload sets the contest; any other payload leaves the previous
                // one in place.
                if (m_Data.Data is Contest)
                {
                    m_SelectedContest = (Contest)m_Data.Data;
                }
            }
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            
            // Subscribed before the picker exists so that its first filter event counts toward the
            // loading task.
            BaseItemPickerDataHolder.OnItemDataFiltered += OnItemPickerFiltered;

            // The tables are static and checked for null, so they are built once and reused by
            // later entries.
            if (ContestInvalidList == null)
            {
                ContestInvalidList = new Dictionary<eContestLevel, List<int>>
                {
                    {
                        eContestLevel.Bronze,
                        new List<int>
                            { ShopItemIndex.FashionSilverTag.Index(), ShopItemIndex.FashionGoldTag.Index() }
                    },
                    { eContestLevel.Silver, new List<int> { ShopItemIndex.FashionGoldTag.Index() } },
                    { eContestLevel.Gold, new List<int>() }
                };
            }

            if (ContestValidList == null)
            {
                ContestValidList = new Dictionary<eContestLevel, List<int>>
                {
                    {
                        eContestLevel.Bronze,
                        new List<int> { ShopItemIndex.FashionBronzeTag.Index() }
                    },
                    {
                        eContestLevel.Silver,
                        new List<int> { ShopItemIndex.FashionBronzeTag.Index(), ShopItemIndex.FashionSilverTag.Index() }
                    },
                    {
                        eContestLevel.Gold, new List<int>
                        {
                            ShopItemIndex.FashionBronzeTag.Index(), 
                            ShopItemIndex.FashionSilverTag.Index(),
                            ShopItemIndex.FashionGoldTag.Index()
                        }
                    }
                };
            }

            // Removed again in OnExit, or earlier when the timer reports Finished. The timer
            // itself is started for the selected contest just below.
            Services.FashionManager.OnTimerTick += OnContestTimerTick;

            m_State = State.Customise;
            Services.FashionManager.BeginContestTimeout(m_SelectedContest);
            
            Services.NUXManager.OpenNUX(NUXManager.eActiveProgression.Fashion_ItemPicker);

            // Flags the loading screen as handled here. The coroutine chain then drives its
            // percentage, and KillLoadingScreen removes it.
            Panel_LoadingScreen.LoadingScreenHandledExternally = true;
            m_Loading = Panel_LoadingScreen.GetOrPush(true, LoadProgress.LoadingType.fashion_enter);
            // Runs on the loading panel's coroutine runner. Passing firstTime as true keeps the
            // prepared config and opens the rules overlay at the end of setup.
            m_Loading.StartCoroutine(DelayedEntry(State.Customise, true));
        }

        /// <summary>
        /// Unhooks the filter and timer events, stops the timeout, and returns the avatar
        /// controller to the user's saved config with no action animation or mood.
        /// </summary>
        protected override void OnExit()
        {
            base.OnExit();
            BaseItemPickerDataHolder.OnItemDataFiltered -= OnItemPickerFiltered;

            Services.FashionManager.OnTimerTick -= OnContestTimerTick;
            Services.FashionManager.StopContestTimeout();
            m_Controller.StopActionAnimation();
            m_Controller.ChangeMood(eMood.None);
            m_Controller.AvakinChange(Services.User.CurrentConfig.Config, AvakinEffect);

            List<ContestBackdrop> backdrops = m_SelectedContest.BackDrops;
            // With a backdrop, the frontend scene is loaded again behind a new loading screen, and
            // OnExitCallback runs when loading reports back. Without one, the callback runs at
            // once with Success.
            if (backdrops != null && backdrops.Count > 0)
            {
                Panel_LoadingScreen.LoadingScreenHandledExternally = true;
                m_Loading = Panel_LoadingScreen.GetOrPush(true, LoadProgress.LoadingType.fashion_exit);
                FrontendController.LoadScene(OnExitCallback, true);
            }
            else
            {
                OnExitCallback(FrontendController.eSceneLoadStatus.Success);
            }
            
        }

        /// <summary>
        /// Re-subscribes the filter event removed in OnSuspend, then re-enters the current
        /// sub-state. For Customise this re-pushes the picker only if it is not already on top.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            BaseItemPickerDataHolder.OnItemDataFiltered += OnItemPickerFiltered;

            // A bool true attached before resuming skips exactly this one re-entry.
            if (!m_Shutdown)
            {
                ChangeState(m_State);
            }

            m_Shutdown = false;
        }

        protected override void OnSuspend()
        {
            base.OnSuspend();
            BaseItemPickerDataHolder.OnItemDataFiltered -= OnItemPickerFiltered;
        }

        /// <summary>
        /// On Finished the handler also unsubscribes, so no later tick reaches this state. Closing
        /// that final message sends the player back to the competition front.
        /// </summary>
        private void OnContestTimerTick(TimerState state)
        {
            switch (state)
            {
                case TimerState.ThirtyMinutes:
                    Services.NUXManager.OpenNUX(new string[] {Localisation.GetText("Fashion_ThirtyMinWarning")});
                    break;
                case TimerState.FiveMinutes:
                    Services.NUXManager.OpenNUX(new string[] {Localisation.GetText("Fashion_FiveMinWarning")});
                    break;
                case TimerState.Finished:
                    Services.FashionManager.StopContestTimeout();
                    Services.FashionManager.OnTimerTick -= OnContestTimerTick;
                    Services.NUXManager.OpenNUX(new string[] { Localisation.GetText("Fashion_ContestEndedWarning") }, onComplete: OnNUXPressed);
                    break;
            }
        }

        private void OnNUXPressed(bool onclosed)
        {
            // Unwinds the owning manager down to State_FashionCompetitionFront, removing this
            // state with everything above it.
            m_OwningManager.PopUntil<State_FashionCompetitionFront>();
        }

        /// <summary>
        /// Starts the parallel loads and prepares the outfit, and the order matters. m_LoadingTask
        /// must exist before EnforcedWait and the avatar callback call Increment, and PrepareConfig
        /// must set m_CurrentConfig before AvakinChange and GenerateEditableAvakin read it.
        /// </summary>
        private IEnumerator GenerateWorld()
        {
            m_LoadingPercent = 5f;

            m_Loading.UpdatePercent("Loading", m_LoadingPercent);

            // One count each for EnforcedWait, DelayedEntry, OnAvakinLoaded and
            // OnItemPickerFiltered. A backdrop adds OnFrontEndLoaded, making five.
            int taskCount = 4;
            if (m_SelectedContest.BackDrops != null && m_SelectedContest.BackDrops.Count > 0)
            {
                taskCount += 1;
                // Loads only the first backdrop's dressing room scene; its completion calls
                // OnFrontEndLoaded.
                FrontendController.LoadScene(m_SelectedContest.BackDrops[0].DressingRoom, OnFrontEndLoaded, false);
            }

            m_LoadingTask = new Task(taskCount, KillLoadingScreen);

            // Runs alongside the remaining steps, so the loading screen stays up for at least 1.5
            // seconds.
            m_Loading.StartCoroutine(EnforcedWait());

            m_Controller = FrontendController.FrontEndAvatar.Avakin;

            yield return PrepareConfig(m_Controller);

            // OnAvakinLoaded adds its count only when this change reports Finished.
            m_Controller.AvakinChange(m_CurrentConfig, AvakinEffect, OnAvakinLoaded);

            // Bridges the UniTask into the coroutine so DelayedEntry waits for m_EditableAvakin
            // before building the picker data.
            yield return GenerateEditableAvakin().ToCoroutine();   
        }

        /// <summary>
        /// Builds the editable avatar from the controller and prepared config. The picker uses it,
        /// and it is later handed to the photo state.
        /// </summary>
        private async UniTask GenerateEditableAvakin()
        {
            m_EditableAvakin = await EditableAvakin.GenerateAsync(m_Controller, m_CurrentConfig);
        }

        /// <summary>
        /// Minimum display time for the loading screen. When it ends it adds 25 to the progress and
        /// one count.
        /// </summary>
        private IEnumerator EnforcedWait()
        {
            yield return new WaitForSeconds(1.5f);

            m_LoadingPercent = m_LoadingPercent + 25f;
            m_Loading.UpdatePercent(m_LoadingPercent);
            m_LoadingTask.Increment();
        }

        /// <summary>
        /// Clearing the field makes later progress callbacks that check it, such as
        /// OnFrontEndLoaded, skip their update.
        /// </summary>
        private void KillLoadingScreen()
        {
            Services.UIManager.Pop(m_Loading, false);
            m_Loading = null;
        }

        /// <summary>
        /// Top of the entry chain. World and outfit come first, then picker data, then a
        /// half-second pause worth one count and 25 percent, and finally the sub-state.
        /// </summary>
        private IEnumerator DelayedEntry(State state, bool firstTime = false)
        {
            yield return GenerateWorld();

            GenerateCustomiseData();

            yield return new WaitForSeconds(0.5f);

            m_LoadingPercent += 25f;
            m_Loading.UpdatePercent(m_LoadingPercent);
            m_LoadingTask.Increment();

            ChangeState(state, firstTime);
        }
        
        /// <summary>
        /// For Customise it levels the camera roll, clears animation and mood, and shows the
        /// picker. With firstTime the config from PrepareConfig is kept; later calls clone whatever
        /// the controller wears, so outfit changes made meanwhile carry over.
        /// </summary>
        private void ChangeState(State state, bool firstTime = false)
        {
            m_State = state;
            if (m_State == State.Customise)
            {
                CameraSystem2.CameraBase camera = (CameraSystem2.CameraBase)Services.CameraManager.GetCamera(CameraSystem2.eCameraType.Frontend);
                camera.SetRollClamped(0f);
                m_Controller.StopActionAnimation();
                m_Controller.ChangeMood(eMood.None);
                if (!firstTime)
                {
                    m_CurrentConfig = m_Controller.m_AvakinConfig.Clone();
                }

                ShowCustomiseItemPicker();

                if (firstTime)
                {
                    ShowRules();
                }
            }
        }

        /// <summary>
        /// Pushes the rules as an overlay on top of the picker. It passes the contest, the
        /// requirement handler and the pending validation request.
        /// </summary>
        private void ShowRules()
        {
            State_CompetitionRules.SetupData data = new State_CompetitionRules.SetupData
            {
                Contest = m_SelectedContest,
                OnRequirementPressed = OnRequirementPressed,
                CurrentRequest = m_CurrentValidation
            };
            
            m_StateMachine.Push<State_CompetitionRules>(data, StateMachine.PushState.Overlay);
        }

        /// <summary>
        /// Builds the picker configuration from the contest. The level decides prices, required
        /// tags and the lock check; the contest supplies restricted, excluded and disabled lists
        /// and whether hidden items count.
        /// </summary>
        private void GenerateCustomiseData()
        {
            // Tracks the first unmet requirement before any validation reply arrives.
            m_CurrentRequirement = GetFirstIncompleteRequirement();

            ItemPickerData data = new ItemPickerData(AvakinKey);
            // A gender string containing "female" selects the female catalogue. Anything else,
            // including "male01", selects male.
            data.ChangeGender(m_CurrentConfig.Gender.Contains("female") ? ShopItem.eGender.Female : ShopItem.eGender.Male);
            data.AddRoute(ItemPickerCategoryData.GetCategory(AvakinKey));
            // Only Gold contests show prices. For the other levels the Info button is hidden as
            // well.
            data.PriceDisplayType =  m_SelectedContest.ContestLevel == eContestLevel.Gold ? ItemPickerData.PriceDisplay.Default : ItemPickerData.PriceDisplay.Never;
            data.NextControlledExternally = true;
            data.NextActionHasItemChecks = true;
            data.AlwaysIncludeTags = new BaseItemPickerData.TagList(new List<string>{"FEATURE_Fashion_Game_AlwaysInclude"});
            // Required tags grow with the level: Bronze gives [Bronze], Silver gives [Bronze,
            // Silver], and Gold gives all three, matching ContestValidList.
            List<string> requiredTags = new List<string>{BronzeTag};
            if (m_SelectedContest.ContestLevel == eContestLevel.Silver)
            {
                requiredTags.Add(SilverTag);
            }
            else if(m_SelectedContest.ContestLevel == eContestLevel.Gold)
            {
                requiredTags.Add(SilverTag);
                requiredTags.Add(GoldTag);
            }
            data.RequiredTags = new BaseItemPickerData.TagList(requiredTags);
            data.RestrictedTags = new BaseItemPickerData.TagList(m_SelectedContest.RestrictedTags);
            data.ExcludeTags = new BaseItemPickerData.TagList(m_SelectedContest.ExcludedTags);
            data.DisabledCategoryIds = m_SelectedContest.DisabledIds;
            data.AllowLevelLockedItems = false;
            data.OwnershipCheck = BaseItemPickerData.OwnedState.All;
            data.AllowHiddenItems = m_SelectedContest.AllowHiddenItems;
            data.ButtonsToHide =  data.PriceDisplayType == ItemPickerData.PriceDisplay.Never ? ItemPickerData.ButtonTypes.Info : ItemPickerData.ButtonTypes.None;
            data.IgnoreHiddenForOwnershipCheck = m_SelectedContest.AllowHiddenItems;

            ItemPickerExternalHandler.LastEnterState = true;

            m_SetupData = new ItemPickerSetupData
            {
                EditableAvakin = m_EditableAvakin,
                ItemPickerState = ItemPickerState.Fashion,
                Sort = SortState.Fashion,
                InitialData = data,
                OnBackPressed = OnCustomiseBackPressed,
                OnNextPressed = OnCustomiseNextPressed,
                OnItemPressed = OnCustomiseItemSelected,
                OnInfoPressed = OnInfoPressed,
                OnExtraReturnAction = OnExtraReturnAction
            };

            // Gold contests get no lock check; ContestInvalidList lists nothing above Gold anyway.
            if (m_SelectedContest.ContestLevel != eContestLevel.Gold)
            {
                m_SetupData.OnItemLockCheck = CustomiseItemLockCheck;
            }

            m_SetupData.Camera = Services.CameraManager.GetCamera(CameraSystem2.eCameraType.Frontend);
        }

        /// <summary>
        /// Returns true when the item carries any tag belonging to a level above the contest's. For
        /// a Bronze contest, an item tagged Silver or Gold returns true.
        /// </summary>
        private bool CustomiseItemLockCheck(IItemPickerItem item)
        {
            List<int> invalidTags = ContestInvalidList[m_SelectedContest.ContestLevel];
            for (int index = 0; index < invalidTags.Count; index++)
            {
                if (item.ContainsTag(invalidTags[index]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Pushes only when the picker is not already the current state, so a resume does not stack
        /// a second picker.
        /// </summary>
        private void ShowCustomiseItemPicker()
        {
            if (!(m_StateMachine.GetCurrentState() is State_ItemPicker))
            {
                Services.PurchaseManager.SetMetricData(PurchaseManager.eScope.Fashion_ItemPicker, m_SelectedContest.ContestID.ToString());
                m_StateMachine.Push<State_ItemPicker>(m_SetupData);
                // Validates the current outfit immediately, with no item pressed. This sets the
                // requirement state and Enter label before the player changes anything.
                OnCustomiseItemSelected(null, m_CurrentConfig.VisibleItemArray());
            }
        }

        /// <summary>
        /// Returns the user's saved config with the lowest RootId whose Gender matches exactly.
        /// Sorting a copy leaves Services.User.Configs in its own order; with no match, a new
        /// config is built from the gender value alone.
        /// </summary>
        private AvakinConfig GetCorrectConfig(string desiredGender)
        {
            List<ConfigHolder> configs = new List<ConfigHolder>(Services.User.Configs);
            configs.Sort((x, y) => x.RootId.CompareTo(y.RootId));
            for (int index = 0; index < configs.Count; index++)
            {
                if (configs[index].Config.Gender == desiredGender)
                {
                    return configs[index].Config;
                }
            }

            return new AvakinConfig(new AvakinConfigJson(desiredGender));
        }

        /// <summary>
        /// Builds the starting outfit from the user's current config. It switches to a saved config
        /// of the contest's gender when the controller wears the other gender, then applies
        /// per-slot instructions from the FashionContest configuration. Any slot not kept or
        /// equipped is reverted to its default, and the config is flagged for cleaning.
        /// </summary>
        private IEnumerator PrepareConfig(AvakinController controller)
        {
            AvakinConfig config = Services.User.CurrentConfig.Config.Clone();
            // Contests whose gender is neither Male nor Female keep the user's current config
            // unchanged.
            switch (m_SelectedContest.Gender)
            {
                case Contest.eGender.Male:
                    config = controller.m_AvakinConfig.IsFemale
                        ? GetCorrectConfig(MaleDefaultKey).Clone()
                        : config;
                    break;
                case Contest.eGender.Female:
                    config = !controller.m_AvakinConfig.IsFemale
                        ? GetCorrectConfig(FemaleDefaultKey).Clone()
                        : config;
                    break;
            }

            ShopItem shopItem = null;
            List<ItemDetails> details = config.GetDetails();
            List<int> valid = ContestValidList[m_SelectedContest.ContestLevel];

            Services.Configuration.GetValue<FashionContest>("FashionContest", out FashionContest fashionContest);
            // Copied into a new dictionary so the slots added below do not alter the
            // configuration's own default setup.
            Dictionary<string, string> itemSlots = new Dictionary<string, string>(config.IsFemale
                ? fashionContest.fashionData.FemaleDefaultSetup
                : fashionContest.fashionData.MaleDefaultSetup);

            //Grab anything else that's already currently on the avakin, but isn't in the itemslots

            for (int index = 0; index < details.Count; index++)
            {
                if (details[index].HasItem && !itemSlots.ContainsKey(details[index].SlotName))
                {
                    itemSlots.Add(details[index].SlotName, "Remove");
                }
            }

            // Slot instructions: "Remove" or an empty value reverts the slot, and "Check" keeps
            // the worn item only if it passes validation. "Ignore" leaves the slot exactly as it
            // is, and any other value is treated as an item id to equip if it passes. "Validate"
            // and "Equip" fetch no item here, so they also end in the revert.
            foreach (string slot in itemSlots.Keys)
            {
                bool validate = false;
                bool equip = false;
                shopItem = null;
                switch (itemSlots[slot])
                {
                    case "Remove":
                        break;
                    case "Check":
                        // If the slot has no active item or no id, nothing is fetched and the slot
                        // falls through to the revert.
                        ItemDetails detail = config.TryGetDetails(slot);
                        if (detail != null && detail.HasActiveItem && !string.IsNullOrEmpty(detail.ItemId))
                        {
                            Future<ShopItem> shopItemFuture = Services.Shop.GetItemAsync(detail.ItemId);
                            yield return shopItemFuture;
                            shopItem = shopItemFuture.Get();
                            validate = true;
                        }
                        break;
                    case "Validate":
                        validate = true;
                        break;
                    case "Equip":
                        equip = true;
                        break;
                    case "Ignore":
                        continue;
                    default:
                        if (!string.IsNullOrEmpty(itemSlots[slot]))
                        {
                            Future<ShopItem> shopItemFuture = Services.Shop.GetItemAsync(itemSlots[slot]);
                            yield return shopItemFuture;
                            shopItem = shopItemFuture.Get();
                            validate = true;
                        }
                        break;
                }

                // An item passes when it has at least one tag from ContestValidList for the level
                // and is not hidden, unless the contest allows hidden items. A Silver contest
                // keeps a Bronze-tagged item but rejects one tagged only Gold.
                if (validate && shopItem != null)
                {
                    bool isValid = false;
                    for (int i = 0; i < valid.Count; i++)
                    {
                        if (shopItem.ContainsTag(valid[i]))
                        {
                            isValid = true;
                            break;
                        }
                    }

                    if (!m_SelectedContest.AllowHiddenItems && shopItem.Hidden)
                    {
                        isValid = false;
                    }

                    if (isValid)
                    {
                        // A checked item that passes is already worn, so the slot is left as it
                        // is.
                        if (itemSlots[slot] == "Check")
                        {
                            continue;
                        }

                        equip = true;
                    }
                }

                if (equip && shopItem != null)
                {
                    // Waits for the equip, then sets the item's default colour on the slot.
                    yield return EquipmentManager.EquipItem(config, slot, shopItem);
                    EquipmentManager.ChangeColour(config, slot, shopItem.DefaultColor);

                    if (slot == HairKey)
                    {
                        EquipmentManager.ChangeColour(config, Hair2Key, shopItem.DefaultColor);
                    }
                    continue;
                }

                // Every slot that was not kept, ignored or equipped ends here.
                config.RevertToDefault(slot);
                config.RequiresCleaning = true;
            }
            
            // The finished config becomes m_CurrentConfig, which GenerateWorld then puts on the
            // avatar.
            config.SetState(AvakinConfig.VisibilityState.Reset);
            
            m_CurrentConfig = config;
        }

        /// <summary>
        /// Returns the first requirement in list order whose Satisfied is false. Returns null when
        /// the contest has no requirements or all are met.
        /// </summary>
        private ContestPrerequisite GetFirstIncompleteRequirement()
        {
            if (m_SelectedContest.HasRequirements)
            {
                for (int index = 0; index < m_SelectedContest.RequirementList.Count; index++)
                {
                    if (!m_SelectedContest.RequirementList[index].Satisfied)
                    {
                        return m_SelectedContest.RequirementList[index];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the Enter label from requirement state and returns whether entry is allowed. While
        /// a requirement is tracked it always returns false: the label shows the first unmet
        /// requirement's title, or the create-outfit text once all are met. In that last case
        /// m_CanEnter is also cleared, so the next press takes OnButtonPressChecks' picker step.
        /// </summary>
        private bool CheckButtonStates()
        {
            
            if (m_CurrentRequirement != null)
            {
                if (!m_CurrentRequirement.Satisfied)
                {
                    ItemPickerExternalHandler.ToggleInfo(true);
                    ItemPickerExternalHandler.UpdateEnterText(m_CurrentRequirement.Title);
                    ItemPickerExternalHandler.EnterChanged(true);
                    return false;
                }
                ItemPickerExternalHandler.ToggleInfo(true);
                ItemPickerExternalHandler.EnterChanged(true);
                ContestPrerequisite requirement = GetFirstIncompleteRequirement();

                if (requirement != null)
                {
                    ItemPickerExternalHandler.UpdateEnterText(requirement.Title);
                    return false;
                }
                
                m_CanEnter = false;
                ItemPickerExternalHandler.UpdateEnterText(Localisation.GetText("Fashion_CreateOutfit"));
                return false;
            }

            // A contest without requirements can always enter. Otherwise m_CanEnter keeps whatever
            // the press and validation handlers last set.
            if (!m_SelectedContest.HasRequirements)
            {
                m_CanEnter = true;
            }
            
            ItemPickerExternalHandler.ToggleInfo(true);
            ItemPickerExternalHandler.EnterChanged(true);
            if (m_CanEnter)
            {
                ItemPickerExternalHandler.UpdateEnterText(Localisation.GetText("EnterContest"));
                return true;
            }

            ItemPickerExternalHandler.UpdateEnterText(Localisation.GetText("Fashion_CreateOutfit"));

            return false;
        }

        /// <summary>
        /// Gate for the Next press; returns true only when entry was already unlocked. An unmet
        /// requirement opens its own picker instead. The first press after requirements are met (or
        /// when none is tracked) sets m_CanEnter and pushes a plain item picker, so submission
        /// happens on the following press.
        /// </summary>
        private bool OnButtonPressChecks()
        {
            if (m_CurrentRequirement != null)
            {
                // Re-read so a requirement met since it was tracked is passed over.
                m_CurrentRequirement = GetFirstIncompleteRequirement();

                if (m_CurrentRequirement != null && !m_CurrentRequirement.Satisfied)
                {
                    ItemPickerExternalHandler.ToggleInfo(true);
                    ItemPickerExternalHandler.EnterChanged(true);
                    OnRequirementPressed(m_CurrentRequirement);
                    return false;
                }

                ItemPickerExternalHandler.ToggleInfo(true);
                ItemPickerExternalHandler.EnterChanged(true);

                m_CurrentRequirement = GetFirstIncompleteRequirement();

                if (m_CurrentRequirement != null)
                {
                    ItemPickerExternalHandler.UpdateEnterText(m_CurrentRequirement.Title);
                    OnRequirementPressed(m_CurrentRequirement);
                    return false;
                }

                ItemPickerExternalHandler.UpdateEnterText(Localisation.GetText("EnterContest"));

                if (!m_CanEnter)
                {
                    m_CanEnter = true;
                    m_StateMachine.Push<State_ItemPicker>();
                    return false;
                }
            }
            else if (!m_CanEnter)
            {
                ItemPickerExternalHandler.UpdateEnterText(Localisation.GetText("EnterContest"));
                m_CanEnter = true;
                m_StateMachine.Push<State_ItemPicker>();
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Checks the outfit against the configured basic rules; used only when the contest
        /// disallows unclothed avatars. Any worn item listed in DisallowedIds fails it; otherwise
        /// at least one rule must have all its conditions met. Rules with null conditions are
        /// skipped, a rule with an empty list passes, and null Rules fails. On failure a message is
        /// shown and the callback is not invoked.
        /// </summary>
        private async UniTaskVoid ValidateUnClothedAvakin(AvakinConfig config, List<string> itemIds, Action<bool> callback)
        {
            Services.Configuration.GetValue<FashionContest>("FashionContest", out FashionContest fashionContest);
            Dictionary<string, ItemDetails> itemDetails = config.Json.ItemDetails;
            bool rulesPassed = true;
            string[] disallowedItems = fashionContest.fashionData.OutfitRules.DisallowedIds;

            // Only slots with an active item are compared, and by item id.
            if (disallowedItems != null)
            {
                foreach (string key in itemDetails.Keys)
                {
                    if (itemDetails[key].HasActiveItem && disallowedItems.Contains(itemDetails[key].ItemId))
                    {
                        rulesPassed = false;
                        break;
                    }
                }
            }

            if (rulesPassed)
            {
                rulesPassed = false;

                List<FashionBasicOutfitRules.Rule> rules = fashionContest.fashionData.OutfitRules.Rules;
                if (rules != null)
                {
                    //cycle rules until we get a pass
                    for (int ruleIndex = 0; ruleIndex < rules.Count; ruleIndex++)
                    {
                        List<FashionBasicOutfitRules.Condition> conditions = rules[ruleIndex].Conditions;
                        if (conditions != null)
                        {
                            bool succeededCondition = true;
                            for (int conditionIndex = 0; conditionIndex < conditions.Count; conditionIndex++)
                            {
                                // Each condition needs a slot name that exists in the config's
                                // item details; otherwise the condition fails.
                                if (string.IsNullOrEmpty(conditions[conditionIndex].Slot))
                                {
                                    succeededCondition = false;
                                    break;
                                }

                                if (!itemDetails.TryGetValue(conditions[conditionIndex].Slot,
                                    out ItemDetails detail))
                                {
                                    succeededCondition = false;
                                    break;
                                }

                                // When AllowedTags is set, the slot must hold an active item
                                // carrying at least one of those tags. An empty slot or an empty
                                // tag array fails, and the item is fetched again for each tag
                                // tried.
                                if (conditions[conditionIndex].AllowedTags != null)
                                {
                                    bool tagExists = false;
                                    for (int tagRulesIndex = 0;
                                        tagRulesIndex < conditions[conditionIndex].AllowedTags.Length;
                                        tagRulesIndex++)
                                    {
                                        if (detail.HasActiveItem)
                                        {
                                            Future<ShopItem> itemFuture = Services.Shop.GetItemAsync(detail.ItemId);
                                            await itemFuture.ToUniTask();

                                            ShopItem item = itemFuture.Get();
                                            if (item != null && item.ContainsTag(conditions[conditionIndex].AllowedTags[tagRulesIndex]))
                                            {
                                                tagExists = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (!tagExists)
                                    {
                                        succeededCondition = false;
                                        break;
                                    }
                                }

                                // A required slot is met when it holds an active item other than
                                // the gender's default bundle. Otherwise IsExcludedBy, naming
                                // another slot, can still satisfy it if that slot exists and is
                                // empty, or its item's ItemExcludes is not None and IsItemExcluded
                                // reports this slot's item excluded. Example: slot A empty, but
                                // slot B's item excludes A, so the condition passes.
                                if (conditions[conditionIndex].Required)
                                {
                                    if (detail.HasActiveItem &&
                                        AvakinConfigJson.GetDefaultItem(conditions[conditionIndex].Slot, config.IsFemale) !=
                                        detail.BundleName)
                                    {
                                        continue;
                                    }

                                    // With no excluding slot named, an unmet required slot fails
                                    // the condition.
                                    if (string.IsNullOrEmpty(conditions[conditionIndex].IsExcludedBy))
                                    {
                                        succeededCondition = false;
                                        break;

                                    }
                                    
                                    if (itemDetails.TryGetValue(conditions[conditionIndex].IsExcludedBy, out ItemDetails excludedBy))
                                    {
                                        if (excludedBy.HasActiveItem)
                                        {
                                            Future<ShopItem> itemFuture = Services.Shop.GetItemAsync(excludedBy.ItemId);
                                            await itemFuture.ToUniTask();
                                            ShopItem item = itemFuture.Get();
                                            
                                            if (item != null && item.ItemExcludes != (int)ItemCategories.None &&
                                                EquipmentManager.IsItemExcluded(detail, item.ItemExcludes))
                                            {
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }

                                    
                                    // Reached when the named excluding slot is missing from the
                                    // details, or its item does not exclude this one.
                                    succeededCondition = false;
                                    break;
                                }
                            }

                            // Rules are alternatives: the first rule whose conditions all hold
                            // ends the search with a pass.
                            if (succeededCondition)
                            {
                                rulesPassed = true;
                                break;
                            }
                        }
                    }
                }
            }

            if (!rulesPassed)
            {
                // Accepting only pops this panel. The outfit stays as it is, and no submission
                // callback is reported.
                SpeechData speechData =
                    new SpeechData(SpeechData.eSpeechType.Generic, Localisation.GetText($"EnterWithBadOutfit"))
                    {
                        OnAccept = () =>
                        {
                            Services.UIManager.Pop<Panel_Speech>(true);
                        }
                    };
                Panel_Speech speech = Services.UIManager.Push<Panel_Speech>();
                speech.Setup(speechData);
                return;
            }

            ContinueToPhoto(itemIds, callback);
        }

        /// <summary>
        /// Runs the press gate, then continues only when there is no editable avatar or its
        /// controller is in the Normal state. A press during an avatar change therefore does
        /// nothing and leaves the callback uninvoked. It then closes the rules overlay, records the
        /// outfit, and requests validation of the visible items; an empty outfit reports false at
        /// once.
        /// </summary>
        private void OnCustomiseNextPressed(AvakinConfig config, Action<bool> callback)
        {
            if (OnButtonPressChecks())
            {
                if (m_EditableAvakin == null || m_EditableAvakin.Controller.m_AvakinState == AvakinController.eAvakinState.Normal)
                {
                    m_StateMachine.PopExact<State_CompetitionRules>();
                    m_FinalConfig = config;
                    List<string> itemIds = config.VisibleItemArray();
                    if (itemIds != null && itemIds.Count > 0)
                    {
                        Services.UIManager.PushSpinner(ValidateItemsSpinner, "");
                        // On success, goes to the unclothed check unless the contest allows
                        // unclothed avatars, otherwise straight to ContinueToPhoto. On failure,
                        // fills the info panel with the failures, reopens the rules, reports
                        // false, and shows a general error when no specific invalid items were
                        // returned.
                        m_CurrentValidation = Services.FashionManager.ValidatePrerequisites(m_SelectedContest.ContestID,
                            itemIds, (success, invalidItems, failures) =>
                            {
                                m_CurrentValidation = null;
                                Services.UIManager.PopSpinner(ValidateItemsSpinner);

                                if (success)
                                {
                                    if (!m_SelectedContest.AllowUnClothedAvakins)
                                    {
                                        ValidateUnClothedAvakin(config, itemIds, callback).Forget();
                                    }
                                    else
                                    {
                                        ContinueToPhoto(itemIds, callback);    
                                    }
                                }
                                else
                                {
                                    OnValidatedRequirements(true, invalidItems, failures);
                                    OnInfoPressed();
                                    callback.AttemptInvoke(false);

                                    if (invalidItems == null || invalidItems.Length == 0)
                                    {
                                        Services.NUXManager.OpenNUX(new string[]{Localisation.GetText(ValidateItemsFailKey)});
                                    }
                                }


                            });
                    }
                    else
                    {
                        callback.AttemptInvoke(false);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the recorded outfit to the editable avatar only if it differs from what the
        /// controller wears; otherwise it resets the editable avatar. It then stops any camera
        /// tween and passes contest, item ids and editable avatar to the photo state, along with
        /// the Back action this state received.
        /// </summary>
        private void ContinueToPhoto(List<string> itemIds, Action<bool> callback)
        {
            m_CurrentItemIds = itemIds;

            if (!m_FinalConfig.Equals(m_EditableAvakin.Controller.m_AvakinConfig))
            {
                m_EditableAvakin.UpdateConfig(m_FinalConfig);
            }
            else
            {
                m_EditableAvakin.Reset();
            }

            Services.CameraManager.GetCamera(CameraSystem2.eCameraType.Frontend).StopTween(false);

            callback.AttemptInvoke(false);

            FashionSubmissionData data = new FashionSubmissionData
            {
                Contest = m_SelectedContest,
                Items = m_CurrentItemIds,
                EditableAvakin = m_EditableAvakin
            };

            callback.AttemptInvoke(true);

            m_OwningManager.Push<State_FashionCompetitionPhoto>(new FashionData(m_Data.Back, data));
            
            Services.NUXManager.OpenNUX(NUXManager.eActiveProgression.Fashion_Pose);
        }

        /// <summary>
        /// Asks for confirmation before leaving. The only action given to the popup runs
        /// OnCustomiseBackConfirm with true, so the callback is reported only if that action fires.
        /// </summary>
        private void OnCustomiseBackPressed(AvakinConfig config, Action<bool> callback)
        {
            PopupController.ShowMessage(PopupDataFactory.eButtonType.NoYes, Localisation.GetText(BackWarningTitleKey),
                Localisation.GetText(BackWarningBodyKey), () => { OnCustomiseBackConfirm(true, callback); });
        }

        /// <summary>
        /// Confirmed exit: reports true to the picker, then runs the Back action from the attached
        /// data. Finally it sends a cancellation metric keyed by the contest id.
        /// </summary>
        private void OnCustomiseBackConfirm(bool success, Action<bool> callback)
        {
            if (success)
            {
                callback.AttemptInvoke(true);
                OnBackPressed();
                
                //Metric for fashion customise item picker exit
                Dictionary<string, object> body = new Dictionary<string, object>();
                body.Add(MetricCustomiseBackPayload, m_SelectedContest.ContestID);
                WebServices.SubmitMetric(MetricCustomiseBackKey, body);
            }
        }

        /// <summary>
        /// Does nothing when no FashionData was ever attached.
        /// </summary>
        private void OnBackPressed()
        {
            if (m_Data != null)
            {
                m_Data.Back.AttemptInvoke();
            }
        }

        private void OnInfoPressed()
        {
            ShowRules();
        }

        /// <summary>
        /// Assigned as the picker's OnExtraReturnAction. It unlocks entry and sets the Enter label
        /// if every requirement is now met, and it always closes the rules overlay.
        /// </summary>
        private void OnExtraReturnAction()
        {
            ContestPrerequisite requirement = GetFirstIncompleteRequirement();
            if (requirement == null)
            {
                m_CanEnter = true;
                ItemPickerExternalHandler.UpdateEnterText(Localisation.GetText("EnterContest"));
            }

            m_StateMachine.PopExact<State_CompetitionRules>();
        }

        /// <summary>
        /// Sends the whole visible item list, not only the pressed item, for prerequisite
        /// validation. The new request replaces m_CurrentValidation, and OnValidatedRequirements
        /// handles the reply.
        /// </summary>
        private void OnCustomiseItemSelected(IItemPickerItem item, List<string> items)
        {
            m_CurrentValidation = Services.FashionManager.ValidatePrerequisites(m_SelectedContest.ContestID, items, OnValidatedRequirements);
        }

        /// <summary>
        /// Reads the Satisfied flags once validation replies and starts tracking the first unmet
        /// requirement if none is tracked. It then refreshes the Enter label and fills the info
        /// panel with one satisfied flag per requirement.
        /// </summary>
        private void OnValidatedRequirements(bool success, string[] invalidItems, List<FailedRequirements> failures)
        {
            m_CurrentValidation = null;
            ContestPrerequisite newRequirement = null;
            if (m_SelectedContest.HasRequirements)
            {
                for (int index = 0; index < m_SelectedContest.RequirementList.Count; index++)
                {
                    if (!m_SelectedContest.RequirementList[index].Satisfied)
                    {
                        newRequirement = m_SelectedContest.RequirementList[index];
                        break;
                    }
                }
            }

            // A tracked requirement is never replaced here; only the press and requirement
            // handlers move it on. Entry is locked at the moment tracking starts.
            if (m_CurrentRequirement == null && newRequirement != null)
            {
                m_CurrentRequirement = newRequirement;
                m_CanEnter = false;
            }

            CheckButtonStates();


            // A contest without requirements shows a single satisfied entry.
            List<bool> showStates = new List<bool>();
            if (m_SelectedContest.HasRequirements)
            {
                for (int reqIndex = 0; reqIndex < m_SelectedContest.RequirementList.Count; reqIndex++)
                {
                    showStates.Add(m_SelectedContest.RequirementList[reqIndex].Satisfied);
                }
            }
            else
            {
                showStates.Add(true);
            }


            // Title choice: success or an unmet requirement gives the requirements title. Failures
            // give the unowned title if any failed as NotOwned, otherwise the invalid title, and
            // invalid ids alone also give the invalid title. With no information at all, an error
            // is logged and the generic error shows with no entries.
            string title = string.Empty;
            if (success || newRequirement != null)
            {
                title = Localisation.GetText("Requirements");
            }
            else if (failures != null)
            {
                bool hasUnOwned = false;
                for (int index = 0; index < failures.Count; index++)
                {
                    if (failures[index].Reason == FailedRequirements.FailedReason.NotOwned)
                    {
                        hasUnOwned = true;
                        break;
                    }
                }
                
                title = hasUnOwned ? Localisation.GetText("Fashion_UnownedItems") : Localisation.GetText("Fashion_InvalidItems");
            }
            else if (invalidItems != null)
            {
                title = Localisation.GetText("Fashion_InvalidItems");
            }
            else
            {
                LogService.LogError("Something strange is going on!?");
                showStates.Clear();
                title = Localisation.GetText("GenericError");
            }

            ItemPickerExternalHandler.UpdateInfo(!success, title, showStates);
            
        }

        /// <summary>
        /// Fire-and-forget wrapper, so synchronous callers such as the rules overlay and
        /// OnButtonPressChecks can open a requirement picker.
        /// </summary>
        private void OnRequirementPressed(ContestPrerequisite requirement)
        {
            OnRequirementPressedAsync(requirement).Forget();
        }

        /// <summary>
        /// Locks entry and refreshes the label against the previously tracked requirement, then
        /// tracks the pressed one. Behind a spinner it builds and pushes a one-shot picker from the
        /// requirement's ItemPicker string. A null requirement does nothing.
        /// </summary>
        private async UniTask OnRequirementPressedAsync(ContestPrerequisite requirement)
        {
            if (requirement != null)
            {
                m_CanEnter = false;
                CheckButtonStates();
                m_CurrentRequirement = requirement;

                Services.UIManager.PushSpinner(Id, "");

                // Clones the main picker data and narrows it by each entry of the string. Example:
                // "category|A/tag|x,y" gives two entries; the first adds category A, found by name
                // or else by key, and the second adds a route over tags x and y. Entries that do
                // not split into exactly two parts are skipped.
                async UniTask<ItemPickerData> CreateRequirementData()
                {
                    string[] items = requirement.ItemPicker.Split(SplitSlash);
                    if (items.Length == 0)
                    {
                        return null;
                    }

                    // The cloned data is keyed by the prefix plus the requirement title.
                    ItemPickerData data = m_SetupData.InitialData.Clone(RequirementDataKey + requirement.Title);
                    data.IsOneShot = true;
                    data.OverrideTitle = requirement.Title;
                    data.TitleState = State_ItemPicker.TitleState.Exit;
                    // Uses the same price and Info button rules as the main picker.
                    data.PriceDisplayType = m_SelectedContest.ContestLevel == eContestLevel.Gold ? ItemPickerData.PriceDisplay.Default : ItemPickerData.PriceDisplay.Never;
                    data.ButtonsToHide =  data.PriceDisplayType == ItemPickerData.PriceDisplay.Never ? ItemPickerData.ButtonTypes.Info : ItemPickerData.ButtonTypes.None;
                    
                    foreach (string item in items)
                    {
                        string[] split = item.Split(SplitPipe);
                        if (split.Length == 2)
                        {
                            string key = split[0].Trim();
                            if (key == CategoryRequirementKey)
                            {
                                ItemPickerCategory category = ItemPickerCategoryData.GetCategory(split[1]);

                                if (category == null)
                                {
                                    category = ItemPickerCategoryData.GetCategoryByKey(split[1]);
                                }

                                if (category != null)
                                {
                                    data.AddRoute(category);
                                    data.IsDirty = true;
                                }
                            }
                            else if (key == BrandRequirementKey)
                            {
                                // Brand names match exactly and case-sensitively, and only the
                                // first matching brand is added. A missing brand is logged, and
                                // the remaining entries are still processed.
                                string brandName = split[1].Trim();
                                bool brandFound = false;
                                using (Dictionary<string, BrandItem>.Enumerator brandEnumerator = Services.Shop.BrandIDToBrandItem.GetEnumerator())
                                {
                                    while (brandEnumerator.MoveNext())
                                    {
                                        BrandItem brandItem = brandEnumerator.Current.Value;
                                        if (brandItem.Name.Equals(brandName, StringComparison.Ordinal))
                                        {
                                            data.BrandIDs.Add(brandItem.ID);
                                            brandFound = true;
                                            break;
                                        }
                                    }
                                }
                                if (!brandFound)
                                {
                                    LogService.LogError(ZString.Format("Unable to find the brand item for {0}!", brandName));
                                }
                            }
                            else if (key == ItemRequirementKey)
                            {
                                // Each id is trimmed and fetched in turn. An item is added only if
                                // it exists, is visible (or is hidden, owned, and the contest
                                // allows hidden items), and its category string equals the
                                // editable avatar's gender string.
                                string[] itemSplit = split[1].Split(SplitComma);
                                if (itemSplit.Length == 0)
                                {
                                    continue;
                                }

                                for (int itemIndex = 0; itemIndex < itemSplit.Length; itemIndex++)
                                {
                                    UniTask<ShopItem> itemTask = Services.Shop.GetItem(itemSplit[itemIndex].Trim());
                                    ShopItem shopItem = await itemTask;

                                    if (shopItem != null &&
                                        (!shopItem.Hidden || (m_SelectedContest.AllowHiddenItems && Services.User.IsItemOwned(shopItem, true))))
                                    {
                                        if (shopItem.CategoryAsString == m_EditableAvakin.AvakinGenderString)
                                        {
                                            data.AddOverrideItem(shopItem);
                                        }
                                    }
                                }
                            }
                            else if (key == TagRequirementKey)
                            {
                                // Tag values are passed exactly as split, without the trimming
                                // that item ids get.
                                string[] tagSplit = split[1].Split(SplitComma);
                                if (tagSplit.Length == 0)
                                {
                                    continue;
                                }

                                data.AddRoute(new MultiTagItemPickerCategory(tagSplit));
                                data.IsDirty = true;
                            }
                        }
                    }
                    return data;
                }

                // The spinner stays up through all the shop lookups until the data is built.
                ItemPickerData itemPickerData = await CreateRequirementData();
                
                Services.UIManager.PopSpinner(Id);
                m_StateMachine.Push<State_ItemPicker>(itemPickerData);
            }
        }

        /// <summary>
        /// Counts the backdrop scene load whatever its status. The null check covers the case where
        /// the loading screen has already been removed.
        /// </summary>
        private void OnFrontEndLoaded(FrontendController.eSceneLoadStatus status)
        {
            m_LoadingTask.Increment();
            m_LoadingPercent = m_LoadingPercent + 25f;

            if (m_Loading != null)
            {
                m_Loading.UpdatePercent(m_LoadingPercent);
            }
        }

        /// <summary>
        /// Only the Finished progress report counts; earlier reports are ignored.
        /// </summary>
        private void OnAvakinLoaded(GameObject lAvakin, AvakinController.eStateProgress lProgress)
        {
            if (lProgress == AvakinController.eStateProgress.Finished)
            {
                m_LoadingTask.Increment();
                m_LoadingPercent = m_LoadingPercent + 25f;
                m_Loading.UpdatePercent(m_LoadingPercent);
            }
        }

        /// <summary>
        /// Every filter event while subscribed adds a count, including filters after the loading
        /// screen is gone.
        /// </summary>
        private void OnItemPickerFiltered()
        {
            m_LoadingTask.Increment();
        }

        /// <summary>
        /// Used by both exit paths: it removes the exit loading screen and levels the frontend
        /// camera's roll.
        /// </summary>
        private void OnExitCallback(FrontendController.eSceneLoadStatus status)
        {
            Services.UIManager.Pop(m_Loading, true);
            m_Loading = null;

            CameraSystem2.CameraBase camera = (CameraSystem2.CameraBase)Services.CameraManager.GetCamera(CameraSystem2.eCameraType.Frontend);
            camera.SetRollClamped(0f);
        }
    }
}
