/*
 * Opens an avatar-editing item picker for a networked actor, driven by a remote action, and
 * reports the player's choice back to that action's reference. Static Show checks the action
 * parameters, loads and filters shop items, gets an editable avatar and pushes this state with a
 * StateParams bundle. AttachData unpacks that bundle through Setup into the base picker's setup
 * data and this instance's fields. OnEnter and OnExit run the push and pop callbacks, and OnExit
 * undoes the top bar hiding and scene lock applied in Setup and OnCameraReady. Both the Back and
 * Next buttons end in CloseItemPicker, which notifies the remote and then confirms to the picker.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using CameraSystem2;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Inventory.Interfaces;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using Brivator;
using States.ItemPicker;
using UnityEngine;

namespace Smartfox.Networking.Components.UI
{
    public class State_AvatarBuilder : State_ItemPicker
    {
        public State_AvatarBuilder()
        {
            // Id is set to the base picker's name, "State_ItemPicker", not to this class's own
            // name.
            Id = nameof(State_ItemPicker);
        }

        /// <summary>
        /// These fields are filled only in Setup, so OnEnter, OnExit and the picker callbacks rely
        /// on AttachData having run first.
        /// </summary>
        private int _panelId;
        private Action<int, UIMiniGameProxyComponent.StateNetworkData> _onPushCallback;
        private Action<int, State> _onPopCallback;
        private AvakinAssetComponent _avakinAssetComponent;
        /// <summary>
        /// Degrees added to the avatar's yaw in OnCameraReady. The value comes from the integer
        /// "camera_adjust" parameter.
        /// </summary>
        private float _cameraAdjust;
        private string _actionRef;
        /// <summary>
        /// Holds the full requested id set, including ids whose shop items were rejected. The Next
        /// handler uses it to report only equipped items that were offered here.
        /// </summary>
        private HashSet<string> _itemIds;


        protected override void OnEnter()
        {
            base.OnEnter();

            // Hands the push callback this state and OnUpdate as the handler for later state data.
            var data = new UIMiniGameProxyComponent.StateNetworkData()
            {
                StateRef = this,
                UpdateStateDataCallback = OnUpdate
            };

            _onPushCallback.AttemptInvoke(_panelId, data);
        }

        protected override void OnExit()
        {
            // The "IP" top bar key and the "avatar_builder" lock key must match those used in
            // Setup and OnCameraReady, or the bar stays hidden and the scene stays locked.
            Services.UIManager.TopBarManager.ToggleVisiblity("IP", true);
            Services.UIManager.SceneLockManager.Unlock("avatar_builder");
            // Forget starts the avatar reset without awaiting it, so exit continues while the
            // reset runs.
            _avakinAssetComponent.ResetAvatar().Forget();
            base.OnExit();
            _onPopCallback.AttemptInvoke(_panelId, this);
        }

        private void OnUpdate(Dictionary<string, object> data)
        {
            
        }

        /// <summary>
        /// Each failed check returns without pushing any state. Once action_ref is known, failures
        /// are also sent to the remote through LogError.
        /// </summary>
        public new static async UniTask Show(
            string parentActorID,
            LifeAction action,
            Action<int, UIMiniGameProxyComponent.StateNetworkData> onStatePushCallback,
            Action<int, State> onStatePopCallback
        )
        {
            int panelId = action.m_ID;

            // action_ref is read first because every later error is reported to it. Without it,
            // the failure is only logged locally.
            if (!action.m_Params.GetValidEntry("action_ref", out string actionRef))
            {
                LogService.LogError("'AvatarBuilder' panel cannot be shown without 'action_ref'");
                return;
            }

            if (!action.m_Params.GetValidEntry("actor_id", out string actorId))
            {
                LogError(actionRef, "'AvatarBuilder' panel cannot be shown without 'action_id'");
                return;
            }

            var avakinAssetComponent = FindAvakinAssetComponent(actorId);
            if (avakinAssetComponent == null)
            {
                LogError(actionRef, ZString.Concat("'AvatarBuilder' failed to find 'AvakinController' for 'actor_id': '", actorId, "'"));
                return;
            }

            // Optional parameters fall back to the defaults given here. For example, a missing
            // item_ids gives an empty set, and that later fails the shop item check.
            action.m_Params.GetValidEntry("camera_adjust", out int cameraAdjust, 0);
            action.m_Params.GetValidEntry("item_ids", out string[] itemIds, Array.Empty<string>());
            action.m_Params.GetValidEntry("check_hidden", out bool checkHidden, true);
            action.m_Params.GetValidEntry("confirm_button_text", out string nextButtonText, LocalisationKeys.Apply.Localise());
            action.m_Params.GetValidEntry("confirm_button_icon", out string nextButtonIcon, "");
            action.m_Params.GetValidEntry("title_text", out string titleText, "");
            action.m_Params.GetValidEntry("no_items_text", out string noItemsText, "");
            action.m_Params.GetValidEntry("show_player_card", out bool showPlayerCard, false);

            // The set drops duplicate ids, so ["a","a","b"] leads to two shop lookups.
            var itemIdSet = new HashSet<string>(itemIds);
            var shopItems = await PrepareShopItems(itemIdSet, checkHidden, avakinAssetComponent.IsFemale);
            if (shopItems.Count == 0)
            {
                LogError(actionRef, "'AvatarBuilder' found no valid shop items");
                return;
            }

            // An unparsable "sort_state" leaves sortState at its BundleAtoZ default.
            var sortState = SortState.BundleAtoZ;
            if (action.m_Params.GetValidEntry("sort_state", out string sortStateString))
            {
                if (Enum.TryParse(sortStateString, out SortState parsedSortState)) sortState = parsedSortState;
            }

            // The editable avatar is fetched before the push so that Setup can pass it straight to
            // the picker.
            var editableAvakin = await avakinAssetComponent.GetEditableAvakin();

            var stateParams = new StateParams()
            {
                PanelId = panelId,
                OnStatePushCallback = onStatePushCallback,
                OnStatePopCallback = onStatePopCallback,
                ActionRef = actionRef,
                ItemIds = itemIdSet,
                NextButtonText = nextButtonText,
                NextButtonIcon = nextButtonIcon,
                TitleText = titleText,
                NoItemsText = noItemsText,
                AvakinAssetComponent = avakinAssetComponent,
                CameraAdjust = cameraAdjust,
                ShowPlayerCard = showPlayerCard,
                ShopItems = shopItems,
                SortState = sortState,
                EditableAvakin = editableAvakin
            };

            // stateParams is the type AttachData requires; any other object makes AttachData pop
            // the state.
            Services.UIManager.NetActorController.PushGameState<State_AvatarBuilder>(panelId, parentActorID, stateParams);
        }

        public override void AttachData(object obj)
        {
            // A null or differently typed object fails the cast, logs an error and pops this
            // state.
            var data = obj as StateParams;
            if (data == null)
            {
                LogService.LogError("State_AvatarBuilder requires 'StateParams' to be attached");
                Services.GameStateManager.PopExact<State_AvatarBuilder>();
                return;
            }

            // Setup stores this instance's fields and builds the picker data before the base class
            // receives it.
            var itemPickerSetupData = Setup(data);
            
            base.AttachData(itemPickerSetupData);
        }

        private ItemPickerSetupData Setup(StateParams stateParams)
        {
            // ButtonsToHide is the complement of Next and Close, so every other button type is
            // hidden. NextControlledExternally hands the Next action to OnPanelNextCallback.
            var initData = new ItemPickerData("Avakin", stateParams.AvakinAssetComponent.IsFemale, stateParams.ShopItems)
            {
                TitleState = TitleState.None,
                ButtonsToHide = ~(ItemPickerData.ButtonTypes.Next | ItemPickerData.ButtonTypes.Close),
                NextButtonIcon = stateParams.NextButtonIcon,
                NextButtonText = stateParams.NextButtonText,
                IsOneShot = true,
                OverrideTitle = stateParams.TitleText,
                NoItemsText = stateParams.NoItemsText,

                ExitHasItemChecks = false,
                NextActionHasItemChecks = false,
                AlwaysTryAndSelect = false,
                SelectedSetExternally = false,
                NextControlledExternally = true,
                PriceDisplayType = ItemPickerData.PriceDisplay.Never,
                Snap = ItemPickerData.SnapType.None
            };
            
            // Hidden here and shown again in OnExit.
            Services.UIManager.TopBarManager.ToggleVisiblity("IP", false);

            var setupData = new ItemPickerSetupData();
            setupData.ItemPickerState = ItemPickerState.Edit;
            setupData.Sort = stateParams.SortState;
            setupData.InitialData = initData;
            setupData.OnItemLockCheck = ItemPickerCellLockCheck;
            setupData.OnBackPressed = OnPanelBackCallback;
            setupData.OnNextPressed = OnPanelNextCallback;
            setupData.OnItemPressed = OnPanelItemPressedCallback;
            setupData.RequiresDressingRoom = false;
            setupData.EditableAvakin = stateParams.EditableAvakin;
            setupData.OnItemOverlayCheck = null;
            setupData.OnCameraReady = OnCameraReady;
            setupData.ShowPlayerCard = stateParams.ShowPlayerCard;

            // Copied into fields for the callbacks, which receive no StateParams of their own.
            _panelId = stateParams.PanelId;
            _onPushCallback = stateParams.OnStatePushCallback;
            _onPopCallback = stateParams.OnStatePopCallback;
            _actionRef = stateParams.ActionRef;
            _avakinAssetComponent = stateParams.AvakinAssetComponent;
            _cameraAdjust = stateParams.CameraAdjust;
            _itemIds = stateParams.ItemIds;

            return setupData;
        }

        private static AvakinAssetComponent FindAvakinAssetComponent(string actorId)
        {
            // A missing actor system or actor gives null through the null-conditional operators,
            // and Show treats null as failure.
            var actor = Services.LifeClient.NetActorSystem?.GetActor(actorId);
            return actor?.gameObject.GetComponent<AvakinAssetComponent>();
        }

        /// <summary>
        /// Items are fetched one after another, each awaited in turn. A missing item and an item
        /// rejected by ValidItemToAdd both take the else branch and log the same message.
        /// </summary>
        private static async UniTask<HashSet<ShopItem>> PrepareShopItems(HashSet<string> itemIds, bool checkHidden, bool isFemale)
        {
            var shopItems = new HashSet<ShopItem>(itemIds.Count);
            
            foreach (var itemId in itemIds)
            {
                var shopItem = await Services.Shop.GetItem(itemId);
                if (shopItem != null && ValidItemToAdd(shopItem, checkHidden, isFemale))
                {
                    shopItems.Add(shopItem);
                }
                else
                {
                    LogService.LogError("Shop item not found: " + itemId);
                }
            }

            return shopItems;
        }
        
        /// <summary>
        /// A cell is locked only when the item's level is above the player's XP level. Level 5
        /// against player level 4 is locked; equal levels are not.
        /// </summary>
        private static bool ItemPickerCellLockCheck(IItemPickerItem item)
        {
            return item.Level > Services.XPManager.Level;
        }
        
        /// <summary>
        /// The rules run in order: hidden (when checked), empty ID, excluded, then gender. Because
        /// &amp;&amp; binds tighter than ||, the gender test reads (female and FEMALE) or (male and
        /// MALE). Any other Gender value is rejected.
        /// </summary>
        private static bool ValidItemToAdd(ShopItem shopItem, bool checkHidden, bool isFemale)
        {
            if (checkHidden && shopItem.Hidden) return false;
            if (string.IsNullOrEmpty(shopItem.ID)) return false;
            if (shopItem.Exclude) return false;
            if (isFemale && shopItem.Gender == ShopItem.eGender.FEMALE ||
                !isFemale && shopItem.Gender == ShopItem.eGender.MALE)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// With an avatar yaw of 90 and a camera_adjust of 180, the camera faces 270 degrees at the
        /// avatar's position. The scene lock is released in OnExit.
        /// </summary>
        private void OnCameraReady()
        {
            var activeCamera = Services.CameraManager.GetActiveExclusiveCamera();
            var rotation = _avakinAssetComponent.gameObject.transform.eulerAngles.y + _cameraAdjust;
            activeCamera.GetCurrentMode().SetRootPositionAndFacingAngle(_avakinAssetComponent.gameObject.transform.position, rotation);
            Services.UIManager.SceneLockManager.Lock("avatar_builder", true);
        }
        
        /// <summary>
        /// Marks the picker as changed on any item press; both arguments are ignored.
        /// </summary>
        private void OnPanelItemPressedCallback(IItemPickerItem iItem, List<string> equippedItemIds)
        {
            ItemPickerExternalHandler.EnterChanged(true);
        }
        
        /// <summary>
        /// Every collection is empty, so the remote receives only {"action":"back"}.
        /// </summary>
        private void OnPanelBackCallback(AvakinConfig config, Action<bool> callback)
        {
            CloseItemPicker(Array.Empty<string>(), Array.Empty<string>(), Array.Empty<Dictionary<string, object>>(), Array.Empty<Dictionary<string, object>>(), callback, "back");
        }
        
        /// <summary>
        /// Each active, requested item is sorted into one of four lists. The root slot check
        /// chooses body or outfit, and details or colour choose a plain id or a definition
        /// dictionary.
        /// </summary>
        private void OnPanelNextCallback(AvakinConfig config, Action<bool> callback)
        {
            var equippedOutfitKeys = new List<string>();
            var equippedBodyKeys = new List<string>();
            
            var equippedOutfitDetails = new List<Dictionary<string, object>>();
            var equippedBodyDetails = new List<Dictionary<string, object>>();
            
            foreach (var detail in config.GetDetails())
            {
                // Skips slots with no active item and items that were not in the requested
                // "item_ids".
                if (!detail.HasActiveItem || !_itemIds.Contains(detail.ItemId)) continue;
                // Items with details or colour become dictionaries holding "id" plus "details"
                // and/or "colour" strings. All others are sent as bare ids.
                if (detail.AllowDetails || detail.HasColour)
                {
                    var itemDef = new Dictionary<string, object>();
                    itemDef.Add("id", detail.ItemId);

                    if (detail.AllowDetails)
                    {
                        var details = detail.GetDetails();
                        itemDef["details"] = Generic.Vector4String(details);
                    }
                    if (detail.HasColour)
                    {
                        itemDef["colour"] = Generic.Color32String(detail.Color);
                    }

                    if (RootConfig.ValidateRootSlot(detail.SlotName))
                    {
                        equippedBodyDetails.Add(itemDef);
                    }
                    else
                    {
                        equippedOutfitDetails.Add(itemDef);
                    }
                }
                else
                {
                    if (RootConfig.ValidateRootSlot(detail.SlotName))
                    {
                        equippedBodyKeys.Add(detail.ItemId);
                    }
                    else
                    {
                        equippedOutfitKeys.Add(detail.ItemId);
                    }
                }
            }
            
            CloseItemPicker(equippedOutfitKeys, equippedBodyKeys, equippedOutfitDetails, equippedBodyDetails, callback, "apply");
        }

        private void CloseItemPicker(
            ICollection<string> outfitItemIds,
            ICollection<string> bodyItemIds,
            ICollection<Dictionary<string, object>> outfitItemDefs,
            ICollection<Dictionary<string, object>> bodyItemDefs,
            Action<bool> callback,
            string action)
        {
            // Empty collections are left out, so the remote sees missing keys rather than empty
            // lists. For example, one outfit id "x" with nothing else gives
            // {"action":"apply","outfit_item_ids":["x"]}.
            var data = new Dictionary<string, object>{{"action", action}};
            if (outfitItemIds.Count > 0) data["outfit_item_ids"] = outfitItemIds;
            if (bodyItemIds.Count > 0) data["body_item_ids"] = bodyItemIds;
            if (outfitItemDefs.Count > 0) data["outfit_item_defs"] = outfitItemDefs;
            if (bodyItemDefs.Count > 0) data["body_item_defs"] = bodyItemDefs;
            Services.LifeClient.NotifyRemote(_actionRef, data);
            // The picker callback always receives true after the notification, whatever was sent.
            callback.AttemptInvoke(true);
        }

        /// <summary>
        /// Logs locally and sends {"error": message} to the given action reference. It is static so
        /// Show can use it before any instance exists.
        /// </summary>
        private static void LogError(string actionRef, string error)
        {
            LogService.LogError(error);
            Services.LifeClient.NotifyRemote(actionRef, new Dictionary<string, object>{{"error", error}});
        }
        
        /// <summary>
        /// Carries everything Show gathers into AttachData. Being a private nested class, only this
        /// state can build it.
        /// </summary>
        private class StateParams
        {
            public int PanelId;
            public Action<int, UIMiniGameProxyComponent.StateNetworkData> OnStatePushCallback;
            public Action<int, State> OnStatePopCallback;

            public string ActionRef;
            public HashSet<ShopItem> ShopItems;
            public HashSet<string> ItemIds;
            public bool CheckHidden;
            public string NextButtonText;
            public string NextButtonIcon;
            public string TitleText;
            public string NoItemsText;
            public AvakinAssetComponent AvakinAssetComponent;
            public float CameraAdjust;
            public bool ShowPlayerCard;
            public SortState SortState;
            public EditableAvakin EditableAvakin;
        }
    }
}
