/*
 * Runs the new-user customise step as a state that hosts an item picker over the live avatar. On
 * enter it stops the avatar and snapshots its config for reverting. It then asynchronously builds
 * an editable copy, shows a loading transition, places the avatar at the spawn location, pushes a
 * hidden customise panel and pushes State_ItemPicker onto its own state machine with a single
 * starting route. The picker's filtered-data event fades the panel and category board in. Its next
 * and back callbacks lead to validation, which requires a non-default torso and, unless the torso
 * excludes legs, non-default legs before passing the config to OnAcceptAction and popping the
 * state. AttachSelectData turns a parameter dictionary into the settings all of this reads, so
 * AttachData must run before OnEnter.
 */
using DG.Tweening;
using Cysharp.Threading.Tasks;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using Brivator;
using UnityEngine;
using System.Collections.Generic;
using JetBrains.Annotations;
using System;
using States.ItemPicker;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.FTUE;
using GARRAREX.Tech;
using GARRAREX.Metrics;

namespace States.FTUE
{
    public class State_FTUECustomise : StateWithStateMachine
    {
        private Panel_FTUECustomise Panel
        {
            get;
            set;
        }

        private AttachSelectData StateData
        {
            get;
            set;
        }

        private EditableAvakin EditableAvatar
        {
            get;
            set;
        }

        /// <summary>
        /// Clone of the live avatar's config taken in OnEnter before any editing, so OnBackAction
        /// can restore the look the player started with.
        /// </summary>
        private AvakinConfig RevertConfig
        {
            get;
            set;
        }

        /// <summary>
        /// Id of the starting route; OnCategoryPressed compares a pressed category's parent against
        /// it to tell top-level categories from their subcategories.
        /// </summary>
        private string CategoryID
        {
            get;
            set;
        }

        /// <summary>
        /// Category and subcategory last navigated to, with postfixes removed; both are sent with
        /// item-select metrics and are reset on every category press.
        /// </summary>
        private string CurrentCategory { get; set; }
        private string CurrentSubCategory { get; set; }

        private const string IdKey = "State_FTUECustomise";
        /// <summary>
        /// Metric key passed with every missing-item speech popup.
        /// </summary>
        private const string MissingItemMetricKey = "NUX2_NewUserCustomise_MissingItem";

        public State_FTUECustomise()
        {
            Id = IdKey;
        }

        /// <summary>
        /// Anything that is not AttachSelectData is ignored, leaving StateData unchanged.
        /// </summary>
        public override void AttachData(object obj)
        {
            if (obj is AttachSelectData attachData)
            {
                StateData = attachData;
            }
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            // The avatar is stopped and its config cloned synchronously, before the async setup
            // starts, so the revert snapshot holds the pre-edit config.
            Services.LifeClient.LiveAvatar.StopImmediate();
            RevertConfig = Services.LifeClient.LiveAvatar.Avakin.m_AvakinConfig.Clone();
            // Fire-and-forget: OnEnter returns before the picker is pushed.
            Initialise().Forget();
        }

        protected override void OnExit()
        {
            base.OnExit();
            // Removes the static filter subscription added in InitialiseItemPicker, so the exited
            // instance stops receiving the event.
            BaseItemPickerDataHolder.OnItemDataFiltered -= OnItemDataFiltered;
            UIManager.Pop<Panel_FTUECustomise>();
        }

        private async UniTask Initialise()
        {
            //setup live avatar 
            Services.LifeClient.LiveAvatar.OverrideConfig = true;
            // The editable copy is built from the live avatar's current config; its
            // ModifiableConfig is what validation later reads and passes on.
            EditableAvatar = await EditableAvakin.GenerateAsync(Services.LifeClient.LiveAvatar.Avakin, Services.LifeClient.LiveAvatar.Avakin.m_AvakinConfig);


            //push loading transition
            UIManager.Push<Panel_LoadingTransition>().PlayInstant();

            //delay frame waiting for loading in
            await UniTask.DelayFrame(2);

            // Positioning happens two frames after the loading transition is shown, so it takes
            // place behind it.
            InitialiseAvatarPosition();

            //push customise panel
            Panel = UIManager.Push<Panel_FTUECustomise>();
            // Pushed hidden; FadePanelsIn shows it once the picker has filtered its items.
            Panel.HidePanel();
            Panel.ShowInformationBox(StateData.ShowInfoBox);
            Panel.SetLocalisation(StateData.Localisation);

            //push item picker
            InitialiseItemPicker();
        }

        private void InitialiseAvatarPosition()
        {
            // Uses localPosition but world eulerAngles, both taken from the attached spawn
            // location.
            Services.LifeClient.LiveAvatar.transform.localPosition = StateData.SpawnLocation.Position;
            Services.LifeClient.LiveAvatar.transform.eulerAngles = StateData.SpawnLocation.Rotation;
        }

        private void OnItemDataFiltered()
        {
            // Runs on every raise of the static filter event while subscribed.
            FadePanelsIn().Forget();
        }

        private async UniTask FadePanelsIn() {
            //wait for categories to load
            await UniTask.WaitUntil(() => UIManager.GetActive<Panel_ItemPickerCategories>(), PlayerLoopTiming.Update);

            // Fetches the categories panel again after the wait; if it has no CanvasGroup, only
            // the customise panel fades in.
            CanvasGroup Board = UIManager.GetActive<Panel_ItemPickerCategories>().GetComponent<CanvasGroup>();
            Panel.ShowPanel(0.5f);

            if (Board != null)
            {
                // Alpha is forced to zero first so the 0.5 second DOFade always runs from fully
                // transparent, in step with ShowPanel(0.5f).
                Board.alpha = 0;
                Board.DOFade(1, 0.5f);
            }
        }

        private void InitialiseItemPicker()
        {
            ItemPickerData configData = new ItemPickerData("Avakin");
            // Gender is FEMALE when the config's Gender string contains the lowercase substring
            // "female", otherwise MALE; for example "male" gives MALE.
            configData.ChangeGender(EditableAvatar.ModifiableConfig.Gender.Contains("female") ? ShopItem.eGender.FEMALE : ShopItem.eGender.MALE);
            // Only this one route is added, so the picker starts at the attached category.
            ItemPickerCategory startingRoute = StateData.GetCategory();
            CategoryID = startingRoute.Id;
            configData.AddRoute(startingRoute);
            configData.PriceDisplayType = ItemPickerData.PriceDisplay.Never;
            configData.TitleState = State_ItemPicker.TitleState.None;
            configData.ButtonsToHide = ItemPickerData.ButtonTypes.CloseSearchBar |
                                       ItemPickerData.ButtonTypes.AddToOutfit |
                                       ItemPickerData.ButtonTypes.Exit |
                                       ItemPickerData.ButtonTypes.BuyItems |
                                       ItemPickerData.ButtonTypes.ShowMarket |
                                       ItemPickerData.ButtonTypes.Dressuponly |
                                       ItemPickerData.ButtonTypes.ShowCart;
            configData.ExitHasItemChecks = false;
            configData.IgnoreEmptyCategories = false;
            configData.RequiredTags = new BaseItemPickerData.TagList(new List<string>
            {
                StateData.FilteredTag
            });
            configData.Snap = ItemPickerData.SnapType.SnapToFirst;
            configData.NoItemsText = LocalisationKeys.ItemPickerNoItems.Localise();
            // Without a next button, the picker's next is driven externally and its label is
            // empty; item presses then call ItemPickerExternalHandler.EnterChanged with false.
            configData.NextControlledExternally = !StateData.ShowNextButton;
            configData.NextButtonText = StateData.ShowNextButton ? LocalisationKeys.Next.Localise() : "";
            // Subscribed before the picker is pushed; OnExit removes it.
            BaseItemPickerDataHolder.OnItemDataFiltered += OnItemDataFiltered;


            //data setup for item picker state 
            ItemPickerSetupData itemPickerData = new ItemPickerSetupData()
            {
                EditableAvakin = EditableAvatar,
                ItemPickerState = ItemPicker.ItemPickerState.Edit,
                Sort = SortState.Id,
                Camera = CameraManager.GetCamera(CameraSystem2.eCameraType.Live),
                ShowPlayerCard = false,
                SnapCamera = false,
                HandleCameraExit = false,
                RequiresDressingRoom = false,
                PanelOverride = Panel
            };

            // Copied into a new list so the picker data does not share the attached array.
            if (StateData.BlockedCategories != null)
            {
                configData.DisabledCategoryIds = new List<string>(StateData.BlockedCategories);
            }

            itemPickerData.InitialData = configData;
            // Every item press reports the change to ItemPickerExternalHandler; a metric is sent
            // only for a non-null item, tagged with the last navigated category and subcategory.
            itemPickerData.OnItemPressed = (item, ids) => {
                ItemPickerExternalHandler.EnterChanged(StateData.ShowNextButton);
                if (item != null) new LoginNewAvakinCustom(CurrentCategory, CurrentSubCategory, item.ID, "select").Send();
            };
            itemPickerData.OnCategoryPressed = (category) => {
                CurrentCategory = null;
                CurrentSubCategory = null;

                // Example: with starting route "TypeAvakin", a pressed category whose parent is
                // that route counts as top level, so only CurrentCategory is set and the
                // subcategory stays null. Deeper presses record the parent as the category and the
                // pressed one as the subcategory.
                if (category.Parent.Id == CategoryID)
                {
                    CurrentCategory = State_NewUserCustomise.RemoveCategoryPostfix(category.Id);
                    new LoginNewAvakinCustom(CurrentCategory, string.Empty, string.Empty, "navigate").Send();
                    return;
                }

                CurrentCategory = State_NewUserCustomise.RemoveCategoryPostfix(category.Parent.Id);
                CurrentSubCategory = State_NewUserCustomise.RemoveCategoryPostfix(category.Id);
                new LoginNewAvakinCustom(CurrentCategory, CurrentSubCategory, string.Empty, "navigate").Send();
            };

            // Both picker callbacks discard their config and completion arguments; the state reads
            // EditableAvatar directly instead.
            itemPickerData.OnBackPressed = (AvakinConfig a, Action<bool> b) => OnBackAction();
            itemPickerData.OnNextPressed = (AvakinConfig a, Action<bool> b) => OnAcceptAction();
            //push item picker
            m_StateMachine.Push<State_ItemPicker>(itemPickerData);

        }

        /**
        Gets flattened list of config items and checks for pants, skirt, dress or all in one.
        Shows NUX popup if missing important items like leg/torso when next / exit is pressed
        */
        private async UniTask ProcessConfigValidation()
        {
            // Validation reads the editable avatar's modified config, not the live avatar's.
            AvakinConfig customisedConfig = EditableAvatar.ModifiableConfig;

            if (customisedConfig == null)
            {
                LogService.LogError("Config is null.");
                return;
            }

            EditableAvatar.Reset();
            // Awaited so the equipment update completes before slot details are checked and before
            // the config is passed on.
            await EquipmentManager.UpdateConfig(customisedConfig).ToUniTask();

            List<ItemDetails> configDetails = customisedConfig.GetDetails();
            // A missing, inactive or default torso blocks continuing: the popup shows and the
            // state stays active.
            ShopItem torso = await GetSlotItem(configDetails, "torso");
            if (torso == null || torso.IsDefaultItem)
            {
                ShowNUXPopup(LocalisationKeys.NewAccountCustomiseMissingTorso.Localise());
                return;
            }

            //if torso doesn't remove legs, check for legs
            if (torso.ItemExcludes <= 0 || (torso.ItemExcludes & 64) == 0)
            {
                // Reached when ItemExcludes is zero or negative, or has bit 64 clear; for example
                // 72 has bit 64 set and skips this check, while 8 does not.
                ShopItem legs = await GetSlotItem(configDetails, "legs");
                if (legs == null || legs.IsDefaultItem)
                {
                    ShowNUXPopup(LocalisationKeys.NewAccountCustomiseMissingLegs.Localise());
                    return;
                }
            }

            // Only a config passing both checks gets here; the external next state is cleared
            // before the continue metric and the hand-off.
            ItemPickerExternalHandler.EnterChanged(false);

            new LoginNewAvakinCustom(string.Empty, string.Empty, string.Empty, "continue").Send();
            // Save the config that was used in the item picker
            StateData.OnAcceptAction.AttemptInvoke(EditableAvatar.ModifiableConfig);
            // Popping this exact state runs OnExit, which removes the filter subscription and the
            // customise panel.
            Services.GameStateManager.PopExact<State_FTUECustomise>();
        }

        private static async UniTask<ShopItem> GetSlotItem(List<ItemDetails> configDetails, string slotName)
        {
            // The first detail with a matching slot name is used; a slot with no detail, no active
            // item or no item id yields null, which callers treat like a default item.
            ItemDetails itemDetails = configDetails.Find(x => x.SlotName == slotName);

            if (itemDetails == null)
            {
                return null;
            }
            if (!itemDetails.HasActiveItem || !itemDetails.HasItemId)
            {
                return null;
            }

            //now get itemId from inventory holding
            return await Services.Shop.GetItem(itemDetails.ItemId);
        }

        private static void ShowNUXPopup(string message)
        {
            // Generic speech bubble tagged with the missing-item metric key; dismissing it only
            // pops the speech panel, leaving the picker open for more edits.
            SpeechData speechData = new SpeechData(SpeechData.eSpeechType.Generic, message, MissingItemMetricKey);
            speechData.OnDismiss = () => {
                UIManager.Pop<Panel_Speech>();
            };

            Panel_Speech panel = UIManager.Push<Panel_Speech>(null, eShowType.HIDE);
            panel.Setup(speechData);
            panel.Show();
        }

        private void OnBackAction()
        {
            // Back is ignored while the loading transition panel is active.
            if (!UIManager.IsActive<Panel_LoadingTransition>())
            {
                // With a next button, back reverts the editable avatar to RevertConfig, returns
                // config control to the live avatar, notifies the caller and leaves; without one,
                // back acts as accept and runs validation.
                if (StateData.ShowNextButton)
                {
                    new LoginNewAvakinCustom(string.Empty, string.Empty, string.Empty, "back").Send();
                    EditableAvatar.ChangeAvakin(RevertConfig);
                    Services.LifeClient.LiveAvatar.OverrideConfig = false;
                    StateData.OnBackAction.Invoke();
                    Services.GameStateManager.PopExact<State_FTUECustomise>();
                    return;
                }

                OnAcceptAction();
            }
        }

        private void OnAcceptAction()
        {
            ProcessConfigValidation().Forget();
        }

        /// <summary>
        /// Parsed settings for this state, read from nested dictionary entries; anything absent
        /// keeps its default.
        /// </summary>
        public class AttachSelectData
        {
            private const string DefaultCategory = "TypeAvakin";

            public Action OnBackAction { get; set; }

            public Action<AvakinConfig> OnAcceptAction { get; set; }

            private string CategoryName { get; }

            private Dictionary<string, object> HierarchyConfig { get; }

            public string FilteredTag { get; }

            public string[] BlockedCategories { get; }

            public bool ShowNextButton { get; }

            public bool ShowInfoBox { get; }

            public AvatarLocation SpawnLocation { get; }

            public Dictionary<string, object> Localisation { get; }


            public AttachSelectData(Dictionary<string, object> parameters)
            {
                // A null or empty dictionary returns here, leaving every property at its default,
                // including a null Localisation and SpawnLocation.
                if (parameters == null || parameters.Count == 0)
                {
                    DebugAssert.Message("No parameters sent to FTUE Item Picker state");
                    return;
                }

                if (!parameters.GetValidEntry("localisation", out Dictionary<string, object> localisation))
                {
                    // A missing localisation entry becomes an empty dictionary rather than null.
                    localisation = new Dictionary<string, object>();
                }

                Localisation = localisation;

                if (parameters.GetValidEntry("show_next_button", out bool showNext))
                {
                    ShowNextButton = showNext;
                }

                if (parameters.GetValidEntry("show_info_box", out bool showInfo))
                {
                    ShowInfoBox = showInfo;
                }

                if (parameters.GetValidEntry("hierarchy_config", out Dictionary<string, object> hierarchyConfig))
                {
                    if (hierarchyConfig.GetValidEntry("category", out string category))
                    {
                        CategoryName = category;
                    }

                    // The DefaultCategory fallback here applies only when hierarchy_config is
                    // present; without it CategoryName stays null and GetCategory supplies the
                    // default instead.
                    if (string.IsNullOrEmpty(CategoryName))
                    {
                        DebugAssert.Message("ItemPickerConfig - Category name is null or empty");
                        CategoryName = DefaultCategory;
                    }

                    if (hierarchyConfig.GetValidEntry("hierarchy", out Dictionary<string, object> hierarchy))
                    {
                        HierarchyConfig = hierarchy;
                    }
                }

                if (parameters.GetValidEntry("config", out Dictionary<string, object> itemConfig))
                {
                    if (itemConfig.GetValidEntry("filter_tag", out string tag))
                    {
                        FilteredTag = tag;
                    }

                    if (itemConfig.GetValidEntry("blocked_categories", out string[] blockedCategories))
                    {
                        BlockedCategories = blockedCategories;
                    }
                }

                // AvatarLocation reads the spawn position and rotation from the top-level
                // parameters.
                SpawnLocation = new AvatarLocation(parameters);
            }

            /// <summary>
            /// Looks the category up by name. If it is unknown, the attached hierarchy is
            /// deserialised into ItemPickerCategoryData and the lookup retried, so a category
            /// defined only in the parameters becomes available. Any remaining failure falls back
            /// to DefaultCategory.
            /// </summary>
            public ItemPickerCategory GetCategory()
            {
                if (string.IsNullOrEmpty(CategoryName))
                {
                    DebugAssert.Message("ItemPickerConfig - Category name is null or empty");
                    return ItemPickerCategoryData.GetCategory(DefaultCategory);
                }

                ItemPickerCategory category = ItemPickerCategoryData.GetCategory(CategoryName);
                if (category != null)
                {
                    return category;
                }

                if (HierarchyConfig != null && HierarchyConfig.Count > 0)
                {
                    ItemPickerCategoryData.Deserialise(HierarchyConfig);
                    category = ItemPickerCategoryData.GetCategory(CategoryName);

                    if (category != null)
                    {
                        return category;
                    }
                }

                DebugAssert.Message("Error: ItemPickerConfig - Category not found: " + CategoryName);
                return ItemPickerCategoryData.GetCategory(DefaultCategory);
            }
        }

    }
}
