/*
 * Runs the customise step of a new-user setup flow. On enter it pushes a customise panel, loads
 * the shop category hierarchy, and pushes an item picker onto this state's own nested state
 * machine. The picker is configured from the sign-up config and sends navigation and selection
 * metrics. The data attached beforehand supplies the avatar being edited, the panel texts and the
 * flow's next and back callbacks, so AttachData must run before OnEnter. Pressing next checks the
 * edited avatar asynchronously: it needs a torso and, unless the torso excludes them, legs, before
 * the flow's next action is called.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Brivator;
using GARRAREX.Metrics;
using States.ItemPicker;
using UnityEngine;

namespace GARRAREX
{
    public class State_NewUserCustomise : StateWithStateMachine
    {
		private const string IdKey = "State_NewUserCustomise";
        /// <summary>
        /// Passed to the speech popup shown when a required item is missing.
        /// </summary>
        private const string MissingItemMetricKey = "NUX2_NewUserCustomise_MissingItem";
        /// <summary>
        /// Stripped from category ids before they are sent in metrics, so ids with and without it
        /// report the same name.
        /// </summary>
        private const string ItemCategoryPostfix = "_NA";
        
        /// <summary>
        /// Set only by AttachData; OnEnter and the picker callbacks dereference it, so they fail if
        /// no matching data was attached.
        /// </summary>
        private State_NewUserSetupFlow.StateAttachData StateData { get; set; }
        private State_NewUser.Data NewUserData { get; set; }

        private Panel_NewUserCustomise Panel { get; set; }

        private GARRAREX.ConfigurationClasses.SignUpFlow Config { get; }

        /// <summary>
        /// True while a next-press check is running; OnNextPressed ignores presses until it clears.
        /// </summary>
        private bool IsProcessConfig { get; set; } = false;

        private Panel_LoadingTransition LoadingTransition { get; set; }

        /// <summary>
        /// Id of the picker's root category, used to tell top-level categories from subcategories
        /// when a category is pressed.
        /// </summary>
        private string CategoryID { get; set; }
        /// <summary>
        /// Last category and subcategory navigated to; item-selection metrics report them, and they
        /// are null until a category has been pressed.
        /// </summary>
        private string CurrentCategory { get; set; }
        private string CurrentSubCategory { get; set; }

        public State_NewUserCustomise()
        {
            Id = IdKey;
            Config = GARRAREX.ConfigurationClasses.SignUpFlow.GetConfig();
        }
        
        /// <summary>
        /// Any object that is not the setup flow's attach data is ignored, which leaves the
        /// previous StateData and NewUserData in place.
        /// </summary>
        public override void AttachData(object obj)
        {
            if (obj is State_NewUserSetupFlow.StateAttachData stateData)
            {
                StateData = stateData;
                NewUserData = StateData.NewUserData;
            }
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            
            // The panel must exist before InitialiseItemPicker, which reads its back button and
            // shares its next handler.
            Panel = Services.UIManager.Push<Panel_NewUserCustomise>();
            Panel.OnNextAction = OnNextPressed;
            
            Panel.SetPanelOrder(StateData.GetPanelIndexText(State_NewUserSetupFlow.State.Customise));
            Panel.SetNextButtonText(StateData.GetButtonText(State_NewUserSetupFlow.State.Customise));
            
			// The hierarchy is deserialised before the picker state is pushed, so the categories
			// are in place before the picker is set up.
			LoadCustomisationItemPicker();
			InitialiseItemPicker();
		}

        protected override void OnExit()
        {
            base.OnExit();
            
            // The filter event is static and would otherwise keep calling into this exited state.
            BaseItemPickerDataHolder.OnItemDataFiltered -= HandleItemDataFiltered;
            Services.UIManager.Pop<Panel_NewUserCustomise>(true);
        }

        protected override void OnResume()
        {
            base.OnResume();
            Panel.Show(false);
            // Stops any reaction animation on the selected avatar when returning from a state
            // pushed above this one.
            NewUserData.GetSelectedAvakin.StopReaction();
        }

        protected override void OnSuspend()
        {
            base.OnSuspend();
            Panel.Hide();
        }

        /// <summary>
        /// Builds the picker data and setup data and pushes State_ItemPicker onto the nested state
        /// machine, so the picker runs as a child of this state.
        /// </summary>
        private void InitialiseItemPicker()
        {
            var data = new ItemPickerData("Avakin");
            
            LoadingTransition = Services.UIManager.Get<Panel_LoadingTransition>();
            // A missing transition panel is only logged; HandleItemDataFiltered then does nothing
            // because of its null-conditional call.
            if (LoadingTransition == null) 
                LogService.LogError("Loading transition panel not found.");
            
            EditableAvakin avakin = NewUserData.GetEditableAvakin;

            // Any gender string containing "female" selects the female catalogue, and every other
            // value falls back to male.
            data.ChangeGender(avakin.ModifiableConfig.Gender.Contains("female") ? ShopItem.eGender.FEMALE : ShopItem.eGender.MALE);
            
            var rootCategory = Config.ItemPicker.GetCategory();

            CategoryID = rootCategory.Id;
            data.AddRoute(rootCategory);

            data.PriceDisplayType = ItemPickerData.PriceDisplay.Never;
            data.TitleState = State_ItemPicker.TitleState.None;
            // Every flag except Exit and Next is set, so the picker hides all buttons but those
            // two.
            data.ButtonsToHide = ~(ItemPickerData.ButtonTypes.Exit | ItemPickerData.ButtonTypes.Next);
            data.ExitHasItemChecks = false;
            data.IgnoreEmptyCategories = false;
            data.RequiredTags = new BaseItemPickerData.TagList(new (){Config.ItemPicker.FilteredTag});
            data.Snap = ItemPickerData.SnapType.SnapToFirst;
            data.NextButtonText = LocalisationKeys.Next.Localise();
            data.NoItemsText = LocalisationKeys.ItemPickerNoItems.Localise();
            // Removing before adding keeps exactly one subscription even if this method runs
            // again.
            BaseItemPickerDataHolder.OnItemDataFiltered -= HandleItemDataFiltered;
            BaseItemPickerDataHolder.OnItemDataFiltered += HandleItemDataFiltered;

            var setupData = new ItemPickerSetupData
            {
                EditableAvakin = avakin,
                ItemPickerState = ItemPickerState.NewAccount,
                Sort = SortState.Id,
                Camera = Services.CameraManager.GetCamera(CameraSystem2.eCameraType.SignUp),
                ShowPlayerCard = false,
                SnapCamera = true,
                BackButtonOverride = Panel.GetBackButton
            };
            
            // A null blocked list leaves the picker's disabled categories at their default.
            if (Config.ItemPicker.BlockedCategories != null)
            {
                data.DisabledCategoryIds = new List<string>(Config.ItemPicker.BlockedCategories);
            }

            setupData.InitialData = data;
            setupData.OnItemPressed = (item, lockedIds) =>
            {
                // Each item press marks the avatar as changed, including a press with a null item,
                // which sends no metric.
                ItemPickerExternalHandler.EnterChanged(true);

                if (item != null)
                {
                    new LoginNewAvakinCustom(CurrentCategory, CurrentSubCategory, item.ID, "select").Send();
                }
            };
            setupData.OnCategoryPressed = category =>
            {
                // Both fields are cleared first so a subcategory from an earlier press never leaks
                // into a top-level navigation.
                CurrentCategory = null;
                CurrentSubCategory = null;
                
                // A category whose parent is the root counts as top level. For example, "Tops_NA"
                // under the root gives CurrentCategory "Tops" and no subcategory.
                if (category.Parent.Id == CategoryID)
                {
                    // Top most category
                    CurrentCategory = RemoveCategoryPostfix(category.Id);
                    new LoginNewAvakinCustom(CurrentCategory, string.Empty, string.Empty, "navigate").Send();
                }
                else
                {
                    // Sub category
                    CurrentCategory = RemoveCategoryPostfix(category.Parent.Id);
                    CurrentSubCategory = RemoveCategoryPostfix(category.Id);
                    new LoginNewAvakinCustom(CurrentCategory, CurrentSubCategory, string.Empty, "navigate").Send();
                }
            };
            setupData.OnBackPressed = (config, resultAction) =>
            {
                new LoginNewAvakinCustom(string.Empty, string.Empty, string.Empty, "back").Send();

                // The flow's back callback runs first, and then the picker is popped from this
                // state's own machine.
                StateData.OnBackAction.Invoke();
                m_StateMachine.Pop();
            };

            // Lets the flow prepare the avatar before the picker starts editing it.
            StateData.ReadyAvatarForCustomisation();
            m_StateMachine.Push<State_ItemPicker>(setupData);
        }

        /// <summary>
        /// Each hierarchy JSON string is deserialised into a dictionary and fed to the category
        /// data. A string that fails to parse is logged and skipped, so the remaining strings still
        /// load.
        /// </summary>
        private static void LoadCustomisationItemPicker()
        {
            foreach(var raw_json in Services.Shop.HierarchyData)
            {
                Dictionary<string, object> data = null;
                try
                {
                    data = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(raw_json);
                }
                catch (Exception e)
                {
                    LogService.LogError(ZString.Format("Unable to deserialize JSON hierarchy data: {0}.", e.Message));
                    continue;
                }

                ItemPickerCategoryData.Deserialise(data);
            }
        }

        /// <summary>
        /// The finally block clears the flag even if validation throws, so next presses are not
        /// blocked for good.
        /// </summary>
        private async UniTask StartProcessConfigValidation()
        {
            IsProcessConfig = true;
            try
            {
                await ProcessConfigValidation();
            }
            finally
            {
                IsProcessConfig = false;
            }
        }

        /// <summary>
        /// Called when the picker finishes filtering its items; it tells the loading transition to
        /// delay.
        /// </summary>
        private void HandleItemDataFiltered()
        {
            LoadingTransition?.TriggerDelay();
        }

        private async UniTask ProcessConfigValidation()
        {
            // Reads the modifiable config before Reset, so the user's edits are the ones applied
            // and checked.
            var config = NewUserData.GetEditableAvakin.ModifiableConfig;
            if (config == null)
            {
                LogService.LogError("Config is null.");
                return;
            }

            // revert visually to model editableAvakin.Config. 
            NewUserData.GetEditableAvakin.Reset();
            // Awaited so the details read next reflect the applied config.
            await EquipmentManager.UpdateConfig(config);
            var configDetails = config.GetDetails();
            
            // Check for torso, then check if torso excludes legs slot.
            var torso = await GetSlotItem(configDetails, "torso");
            // A missing, inactive or default torso stops the flow and shows a popup, and the next
            // action is not called.
            if (torso == null || torso.IsDefaultItem)
            {
                ShowNUXPopup(LocalisationKeys.NewAccountCustomiseMissingTorso.Localise());
                return;
            }

            // exclude leg object 
            if (torso.ItemExcludes <= 0 || (64 & torso.ItemExcludes) == 0)
            {
                // check if legs are valid.
                var legs = await GetSlotItem(configDetails, "legs");
                if (legs == null || legs.IsDefaultItem)
                {
                    ShowNUXPopup(LocalisationKeys.NewAccountCustomiseMissingLegs.Localise());
                    return;
                }
            }
            
            // Reached only when every required slot holds a non-default item; the continue metric
            // is sent before the flow advances.
            new LoginNewAvakinCustom(string.Empty, string.Empty, string.Empty, "continue").Send();
            StateData.OnNextAction.Invoke();
        }

        /// <summary>
        /// Returns null when the slot is absent, has no active item or has no item id; otherwise it
        /// awaits the shop lookup by item id.
        /// </summary>
        private static async UniTask<ShopItem> GetSlotItem(List<ItemDetails> configDetails, string slotName)
        {
            var item = configDetails.Find(x => x.SlotName == slotName);
            if (item == null)
            {
                return null;
            }
            
            if (item.HasActiveItem == false || item.HasItemId == false)
            {
                return null;
            }
            
            return await Services.Shop.GetItem(item.ItemId);
        }

        private static void ShowNUXPopup(string message)
        {
            // Dismissing the popup pops the speech panel it pushed.
            var speechData = new GARRAREX.UI.Panels.SpeechData(GARRAREX.UI.Panels.SpeechData.eSpeechType.Generic, message, MissingItemMetricKey)
            {
                OnDismiss = () => Services.UIManager.Pop<GARRAREX.UI.Panels.Panel_Speech>(true)
            };
            
            var speechPanel = Services.UIManager.Push<GARRAREX.UI.Panels.Panel_Speech>(null, GARRAREX.UI.Panels.eShowType.HIDE);
            speechPanel.Setup(speechData);
            speechPanel.Show();
        }

        /// <summary>
        /// Null or empty ids are returned unchanged. Replace removes every occurrence, not only a
        /// trailing one; for example, "Hair_NA" becomes "Hair".
        /// </summary>
        public static string RemoveCategoryPostfix(string categoryId)
        {
            return string.IsNullOrEmpty(categoryId) ? categoryId : categoryId.Replace(ItemCategoryPostfix, string.Empty);
        }

        private void OnNextPressed()
        {
            if (IsProcessConfig == false)
            {
                // Runs without awaiting; the IsProcessConfig flag is the only guard against a
                // second start.
                StartProcessConfigValidation().Forget();
            }
        }
    }
}
