/*
 * Runs an item picker session over a list of shop items that a remote life action requests, and
 * reports the player's choice back to that action. ShowPanel reads the action's parameters into a
 * new handler, then pushes a Panel_ItemPicker. Once the panel arrives, OpenPanel builds the setup
 * data, dresses the avatar, sets up the buttons and pushes State_ItemPicker. The panel's item,
 * next and back callbacks lead through EquipItem, PurchaseItem and the save prompts to
 * CloseItemPicker, which notifies the success ref with the selected item, ownership and worn
 * state. The static config snapshot and editable avatar are shared by all instances and by the
 * static callbacks, and GenerateItemPickerSetupData resets them for each session.
 */
using Cysharp.Threading.Tasks;
using States.ItemPicker;
using System;
using System.Collections.Generic;
using System.Linq;
using Brivator;
using GARRAREX;
using static GARRAREX.Services;
using static GARRAREX.StateMachine;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Inventory.Interfaces;
using Cysharp.Text;

namespace Smartfox.Networking.Components.UI
{
    public class ShopItemPickerHandler
    {
        /// <summary>
        /// Clone of the user's current config, taken when setup data is generated. BackCallback
        /// compares against it and RevertAvakin restores it, and OnSaveConfirm replaces it after a
        /// successful save prompt.
        /// </summary>
        static AvakinConfig m_InitialConfig;
        /// <summary>
        /// Avatar being edited during the session. GenerateItemPickerSetupData clears it and
        /// OpenPanel assigns it. RevertAvakin dereferences it whenever a snapshot exists.
        /// </summary>
        static EditableAvakin m_EditableAvakin;

        // Action parameters
        private string m_OnSuccessRef = "";
        /// <summary>
        /// Notified only when OpenPanel gets no setup data; every other ending notifies
        /// m_OnSuccessRef through CloseItemPicker.
        /// </summary>
        private string m_OnFailureRef = "";
        /// <summary>
        /// Controls what Next does with a selected item: none closes at once; own and offerOwn also
        /// drop already owned items from the list; wear and offerWear prompt to save unsaved
        /// changes; offerOwn and offerWear close when a purchase is declined.
        /// </summary>
        private ConfirmRequirement m_ConfirmRequirement = ConfirmRequirement.wear;
        private bool m_ShowPrices = true;

        private bool m_CheckHidden = true;
        private bool m_RequiresDressingRoom = true;
        /// <summary>
        /// Copied to ItemPickerData.ExitHasItemChecks and NextActionHasItemChecks in OpenPanel,
        /// overriding the true defaults set during setup.
        /// </summary>
        private bool m_onExitItemCheck = false;
        private bool m_onNextItemCheck = false;

        /// <summary>
        /// Shop ids taken from the "items" parameter, fetched in order by GenerateSetupData.
        /// </summary>
        private List<string> m_ItemPickerItems = new List<string>();

        /// <summary>
        /// Set on every item press, and null when the pressed item is not a ShopItem.
        /// CloseItemPicker reports it, and the purchase and equip paths act on it.
        /// </summary>
        private ShopItem m_SelectedItem = null;

        private ItemPickerSetupData m_SetupData;

        /// <summary>
        /// Only non-null between PurchaseItem pushing the confirm panel and
        /// HandleOnPurchaseConfirmed popping it.
        /// </summary>
        private Panel_ItemPickerPurchase m_PurchasePanel;

        string m_TitleText = "";
        string m_NoItemsText = "";
        string m_NextButtonIcon = "";
        string m_NextButtonText = "";

        string m_WarningText = "";
        string m_SaveChangesText = "";
        string m_ConfirmPurchaseText = "";

        /// <summary>
        /// When null, OpenPanel shows a fixed default set of buttons. Otherwise each name is parsed
        /// into a ButtonTypes flag and every flag that is not named gets hidden.
        /// </summary>
        string[] m_ButtonsToShow;
        private ItemPickerState m_State = ItemPickerState.Single;
        private SortState m_Sort = SortState.Id;
        /// <summary>
        /// Built in ShowPanel only when both overlay parameters are present, and passed to the
        /// setup data unchanged.
        /// </summary>
        private Func<IItemPickerItem, string> m_OnItemOverlayCheck;

        int m_InteractionsLock = -1;

        /// <summary>
        /// Every parameter has a default except items and buttons_to_show, which may come back null
        /// and are handled later. The handler is fully configured before the panel is requested, so
        /// the panel callback only has to run OpenPanel.
        /// </summary>
        public static void ShowPanel(string actorID, LifeAction action, Action<int, Panel> onPanelAddedCallback)
        {
	        action.m_Params.GetValidEntry("failure_ref", out string onFailureRef, "failure");
	        action.m_Params.GetValidEntry("confirm_requirement", out string confirmRequirement, "wear");
	        // Parsed case-insensitively, so "Wear" and "wear" both work. An unknown name makes
	        // Enum.Parse throw before any panel is pushed.
	        ConfirmRequirement confirmValue = (ConfirmRequirement)Enum.Parse(typeof(ConfirmRequirement), confirmRequirement, true);

	        action.m_Params.GetValidEntry("on_exit_item_check", out bool onExitItemCheck, false);
	        action.m_Params.GetValidEntry("on_next_item_check", out bool onNextItemCheck, false);
	        action.m_Params.GetValidEntry("show_prices", out bool showPrices, true);
	        action.m_Params.GetValidEntry("requires_dressing_room", out bool requiresDressingRoom, true);
	        action.m_Params.GetValidEntry("check_hidden", out bool checkHidden, true);

	        action.m_Params.GetValidEntry("title_text", out string titleText, string.Empty);
	        action.m_Params.GetValidEntry("no_items_text", out string noItemsText, string.Empty);

	        action.m_Params.GetValidEntry("confirm_button_text", out string nextButtonText, string.Empty);
	        action.m_Params.GetValidEntry("confirm_button_icon", out string nextButtonIcon, string.Empty);

	        action.m_Params.GetValidEntry("warning_text", out string warningText, Localisation.GetText("Warning"));
	        action.m_Params.GetValidEntry("sort", out string sort, "Id");
	        action.m_Params.GetValidEntry("state", out string state, "Single");

	        action.m_Params.GetValidEntry("save_changes_text", out string saveChangesText, Localisation.GetText("SaveChangesQuestion"));
	        action.m_Params.GetValidEntry("confirm_purchase_text", out string confirmPurchaseText, Localisation.GetText("ItemPicker_ConfirmBuy"));
	        action.m_Params.GetValidEntry("success_ref", out string onSuccessRef, "success");
	        // No default is given, so tempItems can be null here.
	        action.m_Params.GetValidEntry("items", out string[] tempItems);

	        // A null or empty array gives an empty list, so GenerateSetupData fetches nothing and
	        // the gender falls back to the current config.
	        List<string> itemPickerItems = tempItems.IsNullOrEmpty() ? new List<string>() : new List<string>(tempItems);

	        action.m_Params.GetValidEntry("change_item_overlay_uuid", out string itemUuid, "");
	        action.m_Params.GetValidEntry("change_item_overlay_name", out string overlayName, "");

	        action.m_Params.GetValidEntry("buttons_to_show", out string[] buttonsToShow);

	        Func<IItemPickerItem, string> onItemOverlayCheck = null;

	        // Both values are required. With uuid "a1" and name "new", item a1 maps to "new" and
	        // every other item maps to an empty string.
	        if (!itemUuid.IsNullOrWhiteSpace() && !overlayName.IsNullOrWhiteSpace())
	        {
		        onItemOverlayCheck = (item) => item.ID == itemUuid ? overlayName : string.Empty;
	        }

	        // Sort and state use Enum.Parse without ignoreCase, so "id" would throw while "Id"
	        // parses. Both defaults match the enum names exactly.
	        ShopItemPickerHandler itemPickerHandler = new ShopItemPickerHandler
	        {
		        m_OnSuccessRef = onSuccessRef,
		        m_OnFailureRef = onFailureRef,
		        m_ConfirmRequirement = confirmValue,
		        m_onExitItemCheck = onExitItemCheck,
		        m_onNextItemCheck = onNextItemCheck,
		        m_CheckHidden = checkHidden,
		        m_ShowPrices = showPrices,
		        m_ItemPickerItems = itemPickerItems,
		        m_TitleText = titleText,
		        m_NoItemsText = noItemsText,
		        m_NextButtonIcon = nextButtonIcon,
		        m_NextButtonText = nextButtonText,
		        m_WarningText = warningText,
		        m_SaveChangesText = saveChangesText,
		        m_ConfirmPurchaseText = confirmPurchaseText,
		        m_RequiresDressingRoom = requiresDressingRoom,
		        m_OnItemOverlayCheck = onItemOverlayCheck,
		        m_ButtonsToShow = buttonsToShow,
		        m_Sort = (SortState)Enum.Parse(typeof(SortState), sort),
		        m_State = (ItemPickerState)Enum.Parse(typeof(ItemPickerState), state),
	        };

	        // Copied into a local so the panel callback reports the same action id that requested
	        // the panel.
	        int actionID = action.m_ID;
	        // The callback runs when the panel is created. onPanelAddedCallback fires only for a
	        // Panel_ItemPicker, and only after OpenPanel's task has completed, including the path
	        // where setup fails and the failure ref is notified.
	        UIManager.NetActorController.PushPanel<Panel_ItemPicker>(actionID, actorID, (panel) =>
	        {
		        if (panel is Panel_ItemPicker itemPickerPanel)
		        {
			        itemPickerHandler.OpenPanel(itemPickerPanel)
			                         .ContinueWith(() =>
			                         {
				                         onPanelAddedCallback?.Invoke(actionID, itemPickerPanel);
			                         });
		        }
	        }, eShowType.HIDE, eLetterboxStyle.NONE);
        }

        /// <summary>
        /// Registered as OnCameraReady only when no dressing room is needed. The matching Unlock of
        /// the same key is in CloseItemPicker under the same condition.
        /// </summary>
        private void OnCameraReady()
        {
	        UIManager.SceneLockManager.Lock("shop_item_picker", false);
        }

        /// <summary>
        /// The setup data must exist before the avatar is dressed or the state is pushed. On
        /// failure, only the failure notification is sent and no state changes.
        /// </summary>
        async UniTask OpenPanel(Panel_ItemPicker panelOverride)
        {
            // Attempt to generate the setup data first, if this fails we don't want to open the panel
            var setupData = await GenerateSetupData(m_ItemPickerItems, m_ConfirmRequirement, m_CheckHidden);

            m_SetupData = setupData;

            if (m_SetupData != null)
            {
                ConfigHolder holder = Services.User.CurrentConfig;

                // The dressing room path uses the frontend avatar, swaps its body if needed and
                // switches to the active exclusive camera. The other path edits whichever avatar
                // is live and keeps the frontend camera chosen during setup.
                if (m_RequiresDressingRoom)
                {
                    var itemConfig = holder.Config;
                    var playerAvakin = FrontendController.FrontEndAvatar.Avakin;

                    // If wrong body is on switch to the correct one
                    AvakinConfig config;
                    // The config's own gender is passed, so a swap happens only when Gender
                    // disagrees with IsFemale. Otherwise a clone is used and isInitial stays true.
                    bool isInitial = PrepareConfig(itemConfig, itemConfig.Gender, out config);
                    playerAvakin.AvakinChange(config, "Change");

                    m_SetupData.AvakinController = playerAvakin;
                    m_SetupData.ConfigHolder = config;

                    // Populated a second time now that AvakinController and ConfigHolder are set;
                    // GenerateSetupData already populated it once without them.
                    await m_SetupData.PopulateEditableAvakin();
                    m_EditableAvakin = m_SetupData.EditableAvakin;

                    // The original holder is linked only when the body was not swapped, so a
                    // substitute config from GetCorrectConfig is not tied to the user's current
                    // holder.
                    if (isInitial) m_EditableAvakin.SetOriginalHolder(holder);

                    m_SetupData.Camera = CameraManager.GetCamera(CameraManager.GetActiveExclusiveCameraType());
                }
                else
                {
                    // Prefers the in-world avatar when it exists and is active and enabled, and
                    // otherwise falls back to the frontend avatar.
                    var playerAvakin = Services.LifeClient.LiveAvatar != null && Services.LifeClient.LiveAvatar.isActiveAndEnabled ? Services.LifeClient.LiveAvatar.Avakin : FrontendController.FrontEndAvatar.Avakin;

                    m_EditableAvakin = await EditableAvakin.GenerateAsync(playerAvakin, playerAvakin.m_AvakinConfig);
                    m_EditableAvakin.SetOriginalHolder(holder);
                }

                // Data assignment
                m_SetupData.OnBackPressed = OnPanelBackCallback;
                m_SetupData.OnNextPressed = OnPanelNextCallback;
                m_SetupData.OnItemPressed = OnPanelItemPressedCallback;
                m_SetupData.InitialData.NextButtonIcon = m_NextButtonIcon;
                m_SetupData.InitialData.NextButtonText = m_NextButtonText;
                m_SetupData.InitialData.IsOneShot = true;
                m_SetupData.InitialData.OverrideTitle = m_TitleText;
                // An empty no_items_text keeps whatever default the ItemPickerData already holds.
                m_SetupData.InitialData.NoItemsText = m_NoItemsText != string.Empty ? m_NoItemsText : m_SetupData.InitialData.NoItemsText;

                if (m_ButtonsToShow == null)
                {
	                // Inverting the mask hides every button except these six.
	                m_SetupData.InitialData.ButtonsToHide = ~(ItemPickerData.ButtonTypes.Cart |
	                                                      ItemPickerData.ButtonTypes.Feature_Banner |
	                                                      ItemPickerData.ButtonTypes.Left |
	                                                      ItemPickerData.ButtonTypes.Make_Up |
	                                                      ItemPickerData.ButtonTypes.Right |
	                                                      ItemPickerData.ButtonTypes.Sort);
                }
                else
                {
	                ItemPickerData.ButtonTypes shown = ItemPickerData.ButtonTypes.None;

	                for (var i = 0; i < m_ButtonsToShow.Length; i++)
	                {
		                // An unknown name leaves val at the enum's zero value, so it adds nothing
		                // to the mask. For example, ["cart","SORT"] gives Cart|Sort, and every
		                // other flag becomes hidden.
		                Enum.TryParse<ItemPickerData.ButtonTypes>(m_ButtonsToShow[i], true, out var val);
		                shown |= val;
	                }

	                m_SetupData.InitialData.ButtonsToHide = ~shown;
                }

                m_SetupData.InitialData.ExitHasItemChecks = m_onExitItemCheck;
                m_SetupData.InitialData.NextActionHasItemChecks = m_onNextItemCheck;
                m_SetupData.InitialData.AlwaysTryAndSelect = true;
                m_SetupData.InitialData.NextControlledExternally = true;
                m_SetupData.InitialData.PriceDisplayType = m_ShowPrices ? ItemPickerData.PriceDisplay.Shop : ItemPickerData.PriceDisplay.None;
                // Overrides the SelectFirst snap set in GenerateItemPickerSetupData.
                m_SetupData.InitialData.Snap = ItemPickerData.SnapType.EquipFirst;
                m_SetupData.PanelOverride = panelOverride;
                m_SetupData.RequiresDressingRoom = m_RequiresDressingRoom;
                m_SetupData.EditableAvakin = m_EditableAvakin;
                m_SetupData.ItemPickerState = m_State;
                m_SetupData.Sort = m_Sort;
                m_SetupData.OnItemOverlayCheck = m_OnItemOverlayCheck;

                //Start Metrics Scope
                Services.PurchaseManager.SetMetricData(PurchaseManager.eScope.GatedSpaces, ShopUtils.GetScenePath());

                // Hidden for the whole session; CloseItemPicker, BackCallback and OnSaveConfirm
                // turn it back on.
                UIManager.TopBarManager.ToggleVisiblity("IP", false);

                if (!m_RequiresDressingRoom)
	                m_SetupData.OnCameraReady = OnCameraReady;

                // REPLACE swaps the current state for the picker state rather than stacking it.
                Services.GameStateManager.Push<State_ItemPicker>(m_SetupData, PushState.REPLACE);
            }
            else
            {
                // If the generation of the setup data fails then send back the failure
                var output = new Dictionary<string, object>() {{"error", "Failed to generate setup data"}};
                Services.LifeClient.NotifyRemote(m_OnFailureRef, output);
            }
        }

        /// <summary>
        /// When the user confirms on the buy panel do this
        /// </summary>
        void HandleOnPurchaseConfirmed(bool state, Action<bool> callback)
        {
            // The confirm panel is popped whatever the answer, before the result is acted on.
            UIManager.Pop(m_PurchasePanel);
            m_PurchasePanel = null;

            if (state)
            {
                ShopItem item = m_SelectedItem;
                if (item != null)
                {
                    // A successful purchase goes through EquipItem, which may still prompt to
                    // save. Any other purchase state closes, so the remote still gets a result,
                    // with owns reflecting whether the item is now owned.
                    Services.PurchaseManager.AttemptPurchase(new List<ShopItem>(){item}, null, (purchaseState, lShopItem) =>
                    {
                        if (purchaseState == PurchaseManager.ePurchaseState.Success)
                        {
                            EquipItem(callback);
                        }
                        else
                        {
                            CloseItemPicker(callback);
                        }
                    }, scope:PurchaseManager.eScope.GatedSpaces, scopePath:ShopUtils.GetScenePath());
                }
                else
                {
                    LogService.LogError(ZString.Concat("Cannot attempt to purchase an item that is not a shop item: ", m_SelectedItem.ID));
                }
            }
            else if (m_ConfirmRequirement == ConfirmRequirement.offerOwn || m_ConfirmRequirement == ConfirmRequirement.offerWear)
            {
                // A declined purchase closes only in the offer modes. With own or wear the picker
                // stays open so another item can be chosen.
                CloseItemPicker(callback);
            }
        }

        #region Data Setup

        /// <summary>
        /// Items are fetched one at a time in list order. With confirm requirement none, any item
        /// found is kept unfiltered; otherwise ValidItemToAdd decides. Items that are missing or
        /// invalid are logged and skipped rather than failing the whole list.
        /// </summary>
        private static async UniTask<ItemPickerSetupData> GenerateSetupData(List<string> shopIds, ConfirmRequirement confirmRequirement, bool checkHidden)
        {
            List<ShopItem> shopList = new List<ShopItem>();

            foreach (var shopId in shopIds)
            {
                var item = await Services.Shop.GetItem(shopId);
                if (item != null)
                {
	                if (confirmRequirement == ConfirmRequirement.none)
	                {
		                shopList.Add(item);
                    }
	                else if (ValidItemToAdd(item, checkHidden, confirmRequirement))
	                {
		                shopList.Add(item);
	                }
	                else
	                {
		                LogService.LogError(ZString.Concat("Shop item not valid in shop: ", shopId));
	                }
                }
                else
                {
	                LogService.LogError(ZString.Concat("Shop item not found: ", shopId));
                }
            }

            ItemPickerSetupData setupData = GenerateItemPickerSetupData(shopList);
            // Populated before the avatar controller and config are assigned; OpenPanel populates
            // again on the dressing room path once they are.
            await setupData.PopulateEditableAvakin();

            return setupData;
        }

        /// <summary>
        /// Takes a fresh snapshot, clears the shared editable avatar, dresses the frontend avatar
        /// for the items' gender and builds the default picker data. OpenPanel then overrides many
        /// of these defaults.
        /// </summary>
        private static ItemPickerSetupData GenerateItemPickerSetupData(List<ShopItem> shopList)
        {
	        var currentConfigHolder = Services.User.CurrentConfig;
	        m_InitialConfig = currentConfigHolder.Config.Clone();
            m_EditableAvakin = null;

            // The first item's category decides the body: "female01" forces a female body even if
            // the user is male. An empty list keeps the current config's gender.
            string gender = shopList.Count > 0 ? shopList[0].CategoryAsString : currentConfigHolder.Config.Gender;

            var playerAvakin = FrontendController.FrontEndAvatar.Avakin;

            // If wrong body is on switch to the correct one
            AvakinConfig config;
            // The isInitial result is ignored here; only OpenPanel's dressing room path uses it.
            PrepareConfig(currentConfigHolder.Config, gender, out config);
            playerAvakin.AvakinChange(config, "Change");

            ItemPickerData initialData = new ItemPickerData("Avakin");
            // "female01" contains "female" and maps to Female, while "male01" does not and maps to
            // Male.
            initialData.ChangeGender(config.Gender.Contains("female") ? ShopItem.eGender.Female : ShopItem.eGender.Male);
            initialData.AddOverrideItems(shopList);
            initialData.OverrideTitle = Localisation.GetText("ItemPicker_Tag_Avakin");
            initialData.PriceDisplayType = ItemPickerData.PriceDisplay.Shop;
            initialData.TitleState = State_ItemPicker.TitleState.None;
            initialData.ButtonsToHide = ItemPickerData.ButtonTypes.Equipped;
            initialData.ExitHasItemChecks = true;
            initialData.NextActionHasItemChecks = true;
            initialData.Snap = ItemPickerData.SnapType.SelectFirst;
            initialData.IsOneShot = true;

            // OpenPanel later replaces the state, sort, back handler and, on the dressing room
            // path, the camera. The level lock check is kept.
            return new ItemPickerSetupData()
            {
                ItemPickerState = ItemPickerState.Inspect,
                Sort = SortState.Id,
                OnBackPressed = BackCallback,
                InitialData = initialData,
                Camera = CameraManager.GetCamera(CameraSystem2.eCameraType.Frontend),
                OnItemLockCheck = ItemPickerCellLockCheck
            };
        }

        /// <summary>
        /// On back pressed, offer to save any changes
        /// </summary>
        private static void BackCallback(AvakinConfig config, Action<bool> callback)
        {
	        // If there has been a change, show the confirm save panel
	        if (!config.Equals(m_InitialConfig) && config.Gender == m_InitialConfig.Gender)
	        {
		        // The prompt appears only when the config differs from the snapshot and the gender
		        // is unchanged. A change of body alone takes the revert branch instead.
		        PopupController.ShowMessage(PopupDataFactory.eButtonType.NoYes, Localisation.GetText("Warning"), Localisation.GetText("SaveChangesQuestion"),
		                                    () => { OnSaveConfirm(true, callback); }, () => { OnSaveConfirm(false, callback); }, false);
	        }
	        else
	        {
		        // The callback runs before the revert, so the caller is released even if reverting
		        // changes the avatar afterwards.
		        callback.AttemptInvoke(true);

		        RevertAvakin();
		        UIManager.TopBarManager.ToggleVisiblity("IP", true);
	        }
        }

        private static void OnSaveConfirm(bool yes, Action<bool> callback)
        {
	        if (yes)
	        {
		        UIManager.PushSpinner("Saving", "PleaseWait");
		        // The callback ignores the save result: the snapshot, reset, callback and spinner
		        // pop happen on failure too.
		        SaveAvakin(m_EditableAvakin, result =>
		        {
			        UIManager.TopBarManager.ToggleVisiblity("IP", true);
			        // Making the saved config the new snapshot means a later RevertAvakin returns
			        // to the saved look and not to the pre-session one.
			        m_InitialConfig = m_EditableAvakin.ModifiableConfig.Clone();
			        m_EditableAvakin.Reset();
			        callback.AttemptInvoke(true);
			        UIManager.PopSpinner("Saving");
		        }).Forget();
	        }
	        else
	        {
		        callback.AttemptInvoke(true);

		        RevertAvakin();
		        UIManager.TopBarManager.ToggleVisiblity("IP", true);
	        }
        }

        /// <summary>
        /// Changes the player back to initial config
        /// </summary>
        private static void RevertAvakin()
        {
            // Without a snapshot nothing happens. The snapshot's visibility state is reset before
            // it is applied to the editable avatar.
            if (m_InitialConfig != null)
            {
                m_InitialConfig.SetState(AvakinConfig.VisibilityState.Reset);
                m_EditableAvakin.ChangeAvakin(m_InitialConfig, false);
            }
        }

        /// <summary>
        /// Check item level
        /// </summary>
        private static bool ItemPickerCellLockCheck(IItemPickerItem item)
        {
	        // An item is locked only when its level is strictly higher: level 12 with player level
	        // 10 is locked, and level 10 is not.
	        return item.Level > Services.XPManager.Level;
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Make sure character body is the correct gender
        /// </summary>
        static bool PrepareConfig(AvakinConfig initialConfig, string gender, out AvakinConfig config)
        {
	        // Returns false only when the body was swapped. For example, gender "female01" with a
	        // male config takes GetCorrectConfig("female01") and returns false. Any gender other
	        // than the two listed keeps a clone and returns true.
	        bool isInitial = true;

	        switch (gender)
	        {
		        case "male01":
		        {
			        if(initialConfig.IsFemale)
			        {
				        config = GetCorrectConfig("male01");
				        isInitial = false;
			        }
			        else
				        config = initialConfig.Clone();
			        break;
		        }
		        case "female01":
		        {
			        if (!initialConfig.IsFemale)
			        {
				        config = GetCorrectConfig("female01");
				        isInitial = false;
			        }
			        else
				        config = initialConfig.Clone();
			        break;
		        }
		        default:
			        config = initialConfig.Clone();
			        break;
	        }

	        return isInitial;
        }

        private static AvakinConfig GetCorrectConfig(string desiredGender)
        {
            // Sorting a copy by RootId means the matching config with the lowest RootId wins. It
            // is returned as is, without the Clone used in PrepareConfig's other branches.
            var sortedConfigs = new List<ConfigHolder>(Services.User.Configs);
            sortedConfigs.Sort((x, y) => x.RootId.CompareTo(y.RootId));

            for (int i = 0; i < sortedConfigs.Count; i++)
            {
                var config = sortedConfigs[i].Config;
                if (config.Gender == desiredGender)
                {
                    return config;
                }
            }

            // With no stored config of that gender, a new config is built from the gender string
            // alone.
            AvakinConfigJson configJson = new AvakinConfigJson(desiredGender);
            return new AvakinConfig(configJson);
        }

        /// <summary>
        /// Check if the item being added will be shown correct
        /// </summary>
        static bool ValidItemToAdd(ShopItem lItem, bool checkHidden = true, ConfirmRequirement confirmRequirement = ConfirmRequirement.none)
        {
	        // Hidden items are rejected only when checkHidden is set; the remaining checks always
	        // apply.
	        if (checkHidden && lItem.Hidden)
		        return false;

	        // In own and offerOwn, items the user already owns are dropped, so the list only
	        // offers things to buy.
	        if (confirmRequirement == ConfirmRequirement.own || confirmRequirement == ConfirmRequirement.offerOwn)
	        {
		        if (Services.User.IsItemOwned(lItem))
			        return false;
	        }

	        if (string.IsNullOrEmpty(lItem.ID))
		        return false;

	        if (lItem.Exclude)
		        return false;

	        return true;
        }
        #endregion

        #region Panel Callbacks

        /// <summary>
        /// Any item that is not a ShopItem, such as a remove entry, reverts the avatar and clears
        /// the selection. EnterChanged receives whether a real shop item is now selected.
        /// </summary>
        void OnPanelItemPressedCallback(IItemPickerItem iItem, List<string> ids)
        {
            var shopItem = iItem as ShopItem;
            if (shopItem == null)
            {
                // Revert when null id e.g pressing remove
                RevertAvakin();
            }

            // Assigned even when null, so a remove press clears the previous selection.
            m_SelectedItem = shopItem;
            ItemPickerExternalHandler.EnterChanged(shopItem != null);
        }

        /// <summary>
        /// Clearing the selection first makes CloseItemPicker report an empty itemID, an empty id
        /// list and false for owns and wears.
        /// </summary>
        private void OnPanelBackCallback(AvakinConfig config, Action<bool> callback)
        {
            // Revert on back press
            m_SelectedItem = null;
            RevertAvakin();
            CloseItemPicker(callback);
        }

        void CloseItemPicker(Action<bool> callback)
        {
	        // Ownership and worn state are read before any revert below, so they describe the
	        // session's final avatar.
	        bool isOwned = IsItemOwned();
            bool isWorn = IsItemWorn();
            string itemId = m_SelectedItem != null ? m_SelectedItem.ID : "";
            List<string> ids = m_SelectedItem == null ? new List<string>() : new List<string>(new[] {m_SelectedItem.ID});

            var output = new Dictionary<string, object>() 
	        { 
		        {"itemID", itemId},
		        {"item_ids", ids},
		        {"owns", isOwned},
		        {"wears", isWorn}
	        };

            // Sent on every close, including back, cancel and failed purchase; the payload tells
            // the remote which case happened.
            Services.LifeClient.NotifyRemote(m_OnSuccessRef, output);

            callback.AttemptInvoke(true);

            UIManager.TopBarManager.ToggleVisiblity("IP", true);

            // Without a dressing room, the scene lock taken in OnCameraReady is released and the
            // live avatar is restored to the snapshot.
            if (!m_RequiresDressingRoom)
            {
	            UIManager.SceneLockManager.Unlock("shop_item_picker");
	            RevertAvakin();
            }
        }

        private bool IsItemOwned()
        {
            return m_SelectedItem != null && Services.User.IsItemOwned(m_SelectedItem);
        }

        private bool IsItemWorn()
        {
            // Counts as worn only when the edits have been saved and the selected id is among the
            // visible items, so an unsaved try-on reports false.
            return m_SelectedItem != null && !m_SetupData.EditableAvakin.HasUnSavedChanges && m_SetupData.EditableAvakin.ModifiableConfig.VisibleItemArray().Contains(m_SelectedItem.ID);
        }

        private void OnPanelNextCallback(AvakinConfig config, Action<bool> callback)
        {
            // With nothing selected or confirm requirement none, Next just closes. Otherwise owned
            // items go to equipping and unowned items to purchase.
            if (m_SelectedItem != null && m_ConfirmRequirement != ConfirmRequirement.none)
            {
                if (IsItemOwned())
                {
                    //Owned, so go straight to saving the changes
                    EquipItem(callback);
                }
                else
                {
                    //Not owned, so go to the purchase panel
                    PurchaseItem(callback);
                }
            }
            else
            {
                CloseItemPicker(callback);
            }
        }

        #endregion

        #region Utilities

        private void EquipItem(Action<bool> callback)
        {
            // Unsaved changes prompt for a save only in wear and offerWear. In own and offerOwn
            // the picker closes without saving, and with no changes it closes directly.
            if (m_SetupData.EditableAvakin.HasUnSavedChanges)
            {
                if (m_ConfirmRequirement == ConfirmRequirement.wear || m_ConfirmRequirement == ConfirmRequirement.offerWear)
                {
                    PopupController.ShowMessage(PopupDataFactory.eButtonType.NoYes, m_WarningText, m_SaveChangesText, () => { OnSaveAvakinConfigConfirm(true, callback); }, () => { OnSaveAvakinConfigConfirm(false, callback); }, false);
                }
                else
                {
                    CloseItemPicker(callback);
                }
            }
            else
            {
                CloseItemPicker(callback);
            }
        }

        void OnSaveAvakinConfigConfirm(bool confirmed, Action<bool> callback)
        {
	        // After the spinner, the picker closes whatever the save result. A decline closes only
	        // in offerWear; in wear the picker stays open.
	        if (confirmed)
	        {
		        UIManager.PushSpinner("Saving", "PleaseWait");
		        SaveAvakin(m_SetupData.EditableAvakin, result =>
		        {
			        UIManager.PopSpinner("Saving");
			        CloseItemPicker(callback);
		        }).Forget();
	        }
	        else
	        {
		        if (m_ConfirmRequirement == ConfirmRequirement.offerWear) CloseItemPicker(callback);
	        }
        }

        /// <summary>
        /// A null avatar reports Failure without saving. Otherwise, non-success results are logged,
        /// and the callback receives the result in every case.
        /// </summary>
        private static async UniTask SaveAvakin(EditableAvakin editableAvakin, Action<EditableAvakin.SaveResults> callback)
        {
	        if (editableAvakin == null)
	        {
		        callback.AttemptInvoke(EditableAvakin.SaveResults.Failure);
		        return;
	        }

	        var result = await editableAvakin.SaveAvakinAsync();

	        if (result != EditableAvakin.SaveResults.Success)
	        {
		        LogService.LogError("Problem trying to save modified avakin.");
	        }

	        callback.AttemptInvoke(result);
        }

        private void PurchaseItem(Action<bool> callback)
        {
	        if (m_ConfirmRequirement != ConfirmRequirement.none)
	        {
		        // The confirm panel is pushed, its confirm result is routed to
		        // HandleOnPurchaseConfirmed with the same callback, and it is initialised with the
		        // selected item and the confirm text.
		        m_PurchasePanel = UIManager.Push<Panel_ItemPickerPurchase>(null, eShowType.SHOW, eLetterboxStyle.NONE, "");
		        m_PurchasePanel.OnBuyConfirmPressed = (state) => { HandleOnPurchaseConfirmed(state, callback); };
		        m_PurchasePanel.Initialise(m_SelectedItem, Panel_ItemPickerPurchase.State.Confirm, Panel_ItemPickerPurchase.Pos.Center, m_ConfirmPurchaseText);
	        }
	        else
	        {
		        CloseItemPicker(callback);
	        }
        }

        #endregion
    }
}
