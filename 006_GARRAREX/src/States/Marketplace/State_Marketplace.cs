/*
 * Runs the marketplace screen where the player browses and buys user-made clothing for the avatar
 * being edited. On enter, OnEditPressed builds an EditableAvakin and the item picker data; only
 * after it finishes does Setup create the MarketplaceDataHolder, move the camera, push the main
 * panel and build the filters. Setup and OnEditPressed share their results through _setupData,
 * _editableAvakin and _dataHolder. A nested state machine swaps between the category, item list
 * and filter child states whenever the data holder's filter pass completes. The static CurrentItem
 * ties the buy, leave-warning, equip, details and report flows together, while separate handlers
 * switch, add, delete and rename the player's avatar configs.
 */
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Inventory;
using Inventory.Interfaces;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using static GARRAREX.StateMachine;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Popup;
using GARRAREX.Utils.Extensions;
using GARRAREX.UserReporting;
using Pathfinding;
using System;
using System.Collections.Generic;
using Ugc.Core;
using Ugc.Marketplace;
using UI.Overhaul.Panel.Marketplace;
using UI.Overhaul.Panel.Shop;
using UnityEngine;
using UgcMarketplaceController = Ugc.Marketplace.UgcMarketplaceController;
using States.ItemPicker;
using Localisation = Brivator.Localisation;

namespace States.Marketplace
{
    /// <summary>
    /// Two state stacks are in play: m_StateMachine holds this state's child states (categories,
    /// item list, filter), while m_OwningManager is the outer stack this state is pushed on and
    /// popped from, and also receives the edit-create and filter screens.
    /// </summary>
    public class State_Marketplace : GameStateWithStateMachine
    {
        const string IdKey = "State_Marketplace";
        /// <summary>
        /// Used only as the scope string in the buy metrics; the picker itself runs with the Edit
        /// state set in OnEditPressed.
        /// </summary>
        const ItemPicker.ItemPickerState _itemPickerState = ItemPicker.ItemPickerState.Marketplace;
        /// <summary>
        /// Delay given to every Brivator.Timer that calls OnScreenRecheck; because the recheck
        /// re-arms itself, this is the repeat interval for as long as the state is active.
        /// </summary>
        const float CameraResetDelay = 2.0f;

        /// <summary>
        /// Rebuilt on every Setup call, so anything holding the previous holder sees stale data
        /// after an avatar switch.
        /// </summary>
        MarketplaceDataHolder _dataHolder;
        /// <summary>
        /// Built by OnEditPressed and cleared by OnExit; Setup, ProcessEquipItems and
        /// UpdateAvakinData all read it.
        /// </summary>
        MarketplaceSetupData _setupData;
        /// <summary>
        /// When non-null during a reset, OnResetSuccess installs this as the current picker data
        /// and then clears it.
        /// </summary>
        private ItemPickerData m_DeepLinkInfo;

        Brivator.Timer _timer;

        Panel_Marketplace _panelMarketplace;
        Panel_MarketplaceDetails _panelMarketplaceDetails;
        Panel_MarketplacePurchase m_PurchasePanel;
        /// <summary>
        /// Static, so it is visible outside this instance; OnEnter and WaitForItemRemoval set it to
        /// null. The buy, details, report and equip handlers dereference it without a null check.
        /// </summary>
        public static MarketplaceItem CurrentItem;
        /// <summary>
        /// Continuation stored by SpawnPurchasePanel; it is run once and cleared after a purchase,
        /// a declined purchase or a removed item.
        /// </summary>
        private Action _onAttemptLeaveContinue;
        /// <summary>
        /// True when the purchase panel was opened from the leave warning; passed on to the item
        /// list state when a purchase completes.
        /// </summary>
        private bool _leavingWithItemPurchase;

        readonly MarketplaceExternalHandler _marketplaceExternalHandler = new MarketplaceExternalHandler();

        private ShopUtils.SortType _shopSortingType;

        /// <summary>
        /// Passed by ref to EnterItemPickerCamera, so the camera manager can replace this value.
        /// </summary>
        CameraSystem2.eCameraType m_CameraType = CameraSystem2.eCameraType.Frontend;
        /// <summary>
        /// Last picker type sent to the camera; reset to None in OnExit so the first selection
        /// after re-entry configures the item viewer camera again.
        /// </summary>
        private BaseItemPickerData.PickerType m_CameraPickerType;

        /// <summary>
        /// Set by SetBalance and handed to the purchase and details panels for display.
        /// </summary>
        private string _currencyType;
        GARRAREX.UI.Components.GARRAREXCurrency _currencyObj;

        Panel_Popup m_EquipPopup;

        State_EditAvakin.EditAvakinStateData _editAvakinStateData;
        EditableAvakin _editableAvakin;

        /// <summary>
        /// Stops a second AttemptPurchase from starting while one is still awaiting the controller.
        /// </summary>
        bool _isPurchasing;
        
        /// <summary>
        /// Index into User.Configs of the avatar shown; the panel counter shows it plus one.
        /// </summary>
        int m_CurrentIndex;
        /// <summary>
        /// Filled by BuildFilters and replaced wholesale by FiltersApplied with the list returned
        /// by the filter screen.
        /// </summary>
        private List<FilterData> _filterDataList = new();
        /// <summary>
        /// Actions run when the player navigates back a layer; FiltersApplied keeps exactly one
        /// UpdateFilters entry in it.
        /// </summary>
        private Action _filterResumeActions;

        /// <summary>
        /// Id of the colour filter; each colour value below is also a localisation key once
        /// prefixed with "ItemPicker_Tag_".
        /// </summary>
        private const string ColourFilter = "colour_filter";
        private readonly string[] _colourValues =
        {
            "PRIMARYCOLOUR_black", "PRIMARYCOLOUR_white", "PRIMARYCOLOUR_red", "PRIMARYCOLOUR_blue",
            "PRIMARYCOLOUR_brown", "PRIMARYCOLOUR_pink", "PRIMARYCOLOUR_green", "PRIMARYCOLOUR_grey",
            "PRIMARYCOLOUR_gold", "PRIMARYCOLOUR_multicoloured", "PRIMARYCOLOUR_beige", "PRIMARYCOLOUR_yellow",
            "PRIMARYCOLOUR_silver", "PRIMARYCOLOUR_blonde", "PRIMARYCOLOUR_purple", "PRIMARYCOLOUR_orange",
        };

        /// <summary>
        /// Id of the style filter; each style value below is used directly as its own localisation
        /// key.
        /// </summary>
        private const string StyleFilter = "style_filter";

        private readonly string[] _styleValues =
        {
            "STYLE_athleisure", "STYLE_streetwear", "STYLE_retro", "STYLE_vintagerevival", "STYLE_grunge", 
            "STYLE_chic", "STYLE_bohemian", "STYLE_preppy", "STYLE_gothic", "STYLE_kawaii", "STYLE_sportswear", 
            "STYLE_partywear", "STYLE_luxury", "STYLE_basics", "STYLE_punk", "STYLE_festival", "STYLE_novelty", 
            "STYLE_fantasy", "STYLE_scifi", "STYLE_casual", "STYLE_occasion", "STYLE_holidays", "STYLE_minimalist", 
            "STYLE_eclectic", "STYLE_romantic", "STYLE_highfashion", "STYLE_androgynous", "STYLE_avantgarde", 
            "STYLE_bohochic", "STYLE_utility", "STYLE_globalfusion", "STYLE_cosplay", "STYLE_westerncowboy", "STYLE_cyberpunk"
        };

        #region State Machine
        /// <summary>
        /// Sets the id the state machines use to identify this state.
        /// </summary>
        public State_Marketplace()
        {
            Id = IdKey;
        }

        /// <summary>
        /// The payload is ignored; everything this state needs is built from the user's current
        /// config in OnEnter.
        /// </summary>
        public override void AttachData(object obj) { }

        /// <summary>
        /// Makes the front-end avatar visible, wraps the current config in an EditableAvakin and
        /// builds the root picker data from the marketplace categories, storing both in _setupData
        /// for Setup. The account-link status request is started without being awaited, so a later
        /// purchase may still have to confirm the link itself.
        /// </summary>
        private async UniTask OnEditPressed()
        {
            FrontendController.FrontEndAvatar.gameObject.SetActive(true);
            _editableAvakin = await EditableAvakin.GenerateAsync(FrontendController.FrontEndAvatar.Avakin, User.CurrentConfig.Config);
            _editableAvakin.SetOriginalHolder(User.CurrentConfig);
            Services.UgcMarketplaceController.AccountLinking.GetAccountLinkStatus().Forget();
            UIManager.TopBarManager.ToggleVisiblity("EditAvakin", false);

            // Unowned restricts the listing to items the user does not own, and hidden or
            // level-locked items are excluded; the Save button is driven externally, not by the
            // picker.
            var initialData = new ItemPickerData("TypeMarketplace")
            {
                ExitHasItemChecks = false,
                NextActionHasItemChecks = false,
                OwnershipCheck = BaseItemPickerData.OwnedState.Unowned,
                Snap = ItemPickerData.SnapType.SnapToFirst,
                NextControlledExternally = true,
                NextButtonText = Localisation.GetText("Save"),
                NoItemsText = Localisation.GetText("ItemPicker_NoItems"),
                AllowLevelLockedItems = false,
                AllowHiddenItems = false,
                IgnoreHiddenForOwnershipCheck = false,
                IgnoreEmptyCategories = true
            };
            // Items are filtered by the avatar's gender, so a female avatar only lists items
            // matching ShopItem.eGender.female.
            initialData.ChangeGender(_editableAvakin.IsGenderFemale
                                         ? ShopItem.eGender.female
                                         : ShopItem.eGender.male);

            ItemPickerCategory categories = Services.UgcMarketplaceController.GetCategories();
            initialData.AddRoute(categories);

            _setupData = new MarketplaceSetupData
            {
                EditableAvakin = _editableAvakin,
                ItemPickerState = ItemPicker.ItemPickerState.Edit,
                Sort = ItemPicker.SortState.ShopNewtoOld,
                InitialData = initialData
            };
            // Sets the purchase metric scope before any buy can happen in this state.
            Services.PurchaseManager.SetMetricData(PurchaseManager.eScope.EditAvakin_Clothes, null, null);
        }

        /// <summary>
        /// Both this and OnEditRequiresRefresh just report whether the avatar now differs from its
        /// saved state, so the picker can reflect it.
        /// </summary>
        private void OnEditAvakinItemPressed(IItemPickerItem item, List<string> ids)
        {
            ItemPickerExternalHandler.EnterChanged(_editableAvakin.HasUnSavedChanges);
        }

        private void OnEditRequiresRefresh()
        {
            ItemPickerExternalHandler.EnterChanged(_editableAvakin.HasUnSavedChanges);
        }

        /// <summary>
        /// Calls action with true when leaving may go ahead and false when it is cancelled. With
        /// unsaved edits a No/Yes popup decides: Yes reverts and restores the top bar, No leaves
        /// the edits in place. Without edits it reverts and proceeds straight away.
        /// </summary>
        private void OnEditAvakinBackPressed(Action<bool> action)
        {
            if (_editableAvakin.HasUnSavedChanges)
            {
                PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.NoYes, Localisation.GetText("Warning"), Localisation.GetText("AvakinEditExit"), () =>
                {
                    _editableAvakin.ForceRevert();
                    action?.Invoke(true);
                    UIManager.TopBarManager.ToggleVisiblity("EditAvakin", true);
                }, () =>
                {
                    action?.Invoke(false);
                }, false));
                return;
            }

            _editableAvakin.ForceRevert();
            action?.Invoke(true);
            UIManager.TopBarManager.ToggleVisiblity("EditAvakin", true);
        }

        /// <summary>
        /// base.OnEnter only runs after OnEditPressed has finished, because Setup reads the
        /// _setupData and _editableAvakin that it creates; Setup itself is started without being
        /// awaited.
        /// </summary>
        protected override void OnEnter()
        {
            OnEditPressed()
                .ContinueWith(() =>
                {
                    ToggleHubLock(true);

                    base.OnEnter();
                    CurrentItem = null;

                    Setup().Forget();
                });
        }

        /// <summary>
        /// Undoes what Setup and InitPanel registered: camera, events, panels, timer and hub lock.
        /// Both filter handlers are removed here as well, because they only remove themselves once
        /// they fire, and a filter pass may still be pending.
        /// </summary>
        protected override void OnExit()
        {
            CameraManager.ExitItemPickerCamera(m_CameraType);
            _setupData = null;
            m_CameraPickerType = BaseItemPickerData.PickerType.None;
            AdjustableEvents(false);
            OneShotEvents(false);
            MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenance;

            if (_panelMarketplace != null)
                UIManager.Pop(_panelMarketplace, true);
            if (_panelMarketplaceDetails != null)
                UIManager.Pop(_panelMarketplaceDetails, true);
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Remove();
            }

            if (UIManager.TopBarManager != null)
            {
                UIManager.TopBarManager.ToggleVisiblity("IP", true);
            }

            base.OnExit();
            ItemPicker.BaseItemPickerDataHolder.OnItemDataBeginFiltering -= HandleBeginFilter;
            ItemPicker.BaseItemPickerDataHolder.OnItemDataFiltered -= HandleFilterComplete;

            ToggleHubLock(false);
            _marketplaceExternalHandler.Clear();
            _marketplaceExternalHandler.LastEnterState = false;
        }

        /// <summary>
        /// Runs when another state covers this one; the panel and any open purchase panel are
        /// hidden and the resize and back hooks released so they do not act behind the new state.
        /// </summary>
        protected override void OnSuspend()
        {
            ToggleHubLock(false);
            _panelMarketplace.Hide();
            AdjustableEvents(false);

            if (m_PurchasePanel != null)
            {
                m_PurchasePanel.Hide();
            }

            base.OnSuspend();
        }

        /// <summary>
        /// After returning from the avatar create screen, a different Editable in
        /// _editAvakinStateData (compared by reference) means a new avatar was made. It is adopted,
        /// re-indexed, the delete, add and arrow buttons refreshed, and UpdateAvakinData rebuilds
        /// the marketplace around it.
        /// </summary>
        private async UniTask CheckNewAvakinAdded()
        {
            if (_editAvakinStateData is { Editable: not null })
            {
                if (_editableAvakin != _editAvakinStateData.Editable)
                {
                    _editableAvakin = _editAvakinStateData.Editable;
                    _setupData.EditableAvakin = _editAvakinStateData.Editable;
                    _editableAvakin.SetOriginalHolder(User.CurrentConfig);
                    ResetCurrentIndex();
                    _panelMarketplace.ToggleDelete(User.Configs.Count > 1);
                    _panelMarketplace.ToggleAdd(AddAvakinConfigAvailable());
                    _panelMarketplace.ToggleArrows(User.Configs.Count > 1, User.Configs.Count > 1);
                    await UpdateAvakinData();
                }
            }
        }

        /// <summary>
        /// The hub lock is taken at once, but the panel, hooks and camera come back only after
        /// CheckNewAvakinAdded, so they reflect any newly adopted avatar; the item picker camera is
        /// resumed last with the picker type remembered from before the suspend.
        /// </summary>
        protected override void OnResume()
        {
            ToggleHubLock(true);
            CheckNewAvakinAdded()
                .ContinueWith(() =>
                {
                    _panelMarketplace.Show(false);
                    AdjustableEvents(true);
                    ResetCamera();

                    if (m_PurchasePanel != null)
                    {
                        m_PurchasePanel.Show(false);
                    }

                    base.OnResume();

                    CameraManager.ResumeItemPickerCamera(m_CameraType, m_CameraPickerType);
                });
        }

        /// <summary>
        /// Routed through OnChangeArea so an unowned item on the avatar triggers the purchase
        /// warning before the reset goes ahead.
        /// </summary>
        protected override void OnReset()
        {
            OnChangeArea(OnResetSuccess);
        }

        /// <summary>
        /// ContainsMoreThanOne returns the extra data layer, or null when only one exists. With a
        /// deep link equal to that layer nothing changes; otherwise the layer is dropped and the
        /// deep link becomes current. Without a deep link the layer is dropped and the holder falls
        /// back to its previous current data. The filter handlers are subscribed first so the
        /// resulting pass rebuilds the child state; each removes itself after one call.
        /// </summary>
        private void OnResetSuccess()
        {
            var data = _dataHolder.ContainsMoreThanOne();
            if (m_DeepLinkInfo != null)
            {
                if (data != null && m_DeepLinkInfo.Id == data.Id)
                {
                    m_DeepLinkInfo = null;
                    return;
                }

                if (data != null)
                {
                    _dataHolder.RemoveData(data);
                    _dataHolder.DirtyNextData(data);
                    _dataHolder.UpdateItemData();
                }

                ItemPicker.BaseItemPickerDataHolder.OnItemDataBeginFiltering += HandleBeginFilter;
                ItemPicker.BaseItemPickerDataHolder.OnItemDataFiltered += HandleFilterComplete;
                _dataHolder.AddData(m_DeepLinkInfo);
                _dataHolder.SetCurrentData(m_DeepLinkInfo.Id);
                m_DeepLinkInfo = null;
                return;
            }

            if (data != null)
            {
                _dataHolder.RemoveData(data);
                _dataHolder.DirtyNextData(data);
                _dataHolder.UpdateItemData();

                ItemPicker.BaseItemPickerDataHolder.OnItemDataBeginFiltering += HandleBeginFilter;
                ItemPicker.BaseItemPickerDataHolder.OnItemDataFiltered += HandleFilterComplete;
                _dataHolder.SetCurrentData();
                m_DeepLinkInfo = null;
            }
        }

        /// <summary>
        /// Acts only when the main service exists; this state passes itself as the owner of the
        /// lock.
        /// </summary>
        private void ToggleHubLock(bool state)
        {
            if (Services.Ref.Main.Exists)
            {
                if (state)
                    Services.Main.LockHUB(this);
                else
                    Services.Main.UnLockHUB(this);
            }
        }

        #endregion

        #region Core

        /// <summary>
        /// Called on enter and again on every avatar switch. The UGC item refresh starts first and
        /// is awaited last, so it overlaps the rest of the setup while the "PickerSetup" spinner
        /// stays up. The new data holder calls OnItemSelected on selection and starts with the sort
        /// from _setupData.
        /// </summary>
        async UniTask Setup()
        {
            UIManager.PushSpinner("PickerSetup");
            var itemRefreshTask = UgcItemController.RefreshItems();
            _dataHolder = new MarketplaceDataHolder(OnItemSelected)
            {
                SortStyle = _setupData.Sort
            };
            _dataHolder.SetEditableAvakin(_setupData.EditableAvakin);

            // Extra picker info is keyed by the avatar's gender string, so switching gender
            // changes what is listed.
            _setupData.InitialData.UpdateExtraInfo(_setupData.EditableAvakin.AvakinGenderString);

            var avakinTransform = _dataHolder.EditableAvakin.Controller.transform;
            // The item picker camera is framed on the avatar's position and yaw only; pitch and
            // roll are ignored.
            CameraManager.EnterItemPickerCamera(ref m_CameraType, avakinTransform.position,
                avakinTransform.rotation.eulerAngles.y);

            // Subscribed before AddData so that the first filter pass ends in
            // HandleFilterComplete, which pushes the first child state (categories or item list).
            ItemPicker.BaseItemPickerDataHolder.OnItemDataFiltered += HandleFilterComplete;
            _dataHolder.AddData(_setupData.InitialData);
            
            // Must follow the data holder's creation, since InitPanel's UpdateSort writes the
            // holder's SortStyle.
            InitPanel();
            SetBalance();
            await ProcessEquipItems();
            FinaliseSetup();
            BuildFilters();
            await itemRefreshTask;
            UIManager.PopSpinner("PickerSetup");
        }

        /// <summary>
        /// Pre-equips the avatar's current clothing in the holder. Every item that has an id is
        /// fetched concurrently; with PriceDisplay.Always each fetched item is equipped, otherwise
        /// only owned ones are. Items that fail to load come back null and are skipped.
        /// </summary>
        private async UniTask ProcessEquipItems()
        {
            // Edit and Single pickers skip pre-equipping and leave the holder's equip list as it
            // is.
            if (_setupData.ItemPickerState is ItemPicker.ItemPickerState.Edit or ItemPicker.ItemPickerState.Single)
            {
                return;
            }
            
            _dataHolder.ResetEquipList();

            List<ItemDetails> itemDetails = _dataHolder.EditableAvakin.ModifiableConfig.GetDetails();
            List<UniTask<IItemPickerItem>> itemTasks = new();
            foreach (var details in itemDetails)
            {
                if (!details.HasItem)
                {
                    continue;
                }
            
                var itemTask = ItemManager.GetItem(details.ItemId);
                itemTasks.Add(itemTask);
            }

            var itemTasksAll = UniTask.WhenAll(itemTasks);
         
            var items = await itemTasksAll;
            foreach (var item in items)
            {
                if (item == null)
                {
                    continue;
                }
                
                if (_setupData.InitialData.PriceDisplayType == ItemPickerData.PriceDisplay.Always)
                {
                    _dataHolder.Equip(true, item);
                    continue;
                }
                
                if (User.IsItemOwned(item))
                {
                    _dataHolder.Equip(true, item);
                }
            }
        }

        /// <summary>
        /// Pushes and wires the main panel only while _panelMarketplace is null, so later Setup
        /// calls reuse the existing panel and its handlers.
        /// </summary>
        void InitPanel()
        {
            if (_panelMarketplace == null)
            {
                _panelMarketplace = UIManager.Push<Panel_Marketplace>();
                _panelMarketplace.OnBackPressed = OnBackPressed;
                _panelMarketplace.OnBuyPressed = OnBuyPressed;
                _panelMarketplace.OnInfoPressed = OnInfoPressed;
                _panelMarketplace.ItemPanel.OnToggleUnderwearPressed = OnToggleUnderwear;
                _panelMarketplace.OnDeletePressed = OnDeletePressed;
                _panelMarketplace.OnLeftPressed = OnLeftPressed;
                _panelMarketplace.OnRightPressed = OnRightPressed;
                _panelMarketplace.OnAddPressed = OnAddPressed;
                _panelMarketplace.OnRenamePressed = OnRenamePressed;
                _panelMarketplace.OnRenameEditFinishedEvent = OnRenameEditFinished;
                _panelMarketplace.OnSortPressed = OnSortClick;
                // The assignment inside the call stores NewToOld as the current sort and applies
                // it to the holder and the sort icon.
                UpdateSort(_shopSortingType = ShopUtils.SortType.NewToOld);
                _panelMarketplace.OnFilterPressed = OnFilterClick;

                ResetCurrentIndex();
                // With one avatar, delete and both arrows are hidden. With index 0 of 3 avatars
                // the counter shows "1/3".
                bool hasMultipleAvakins = User.AvakinCount > 1;
                _panelMarketplace.ToggleDelete(hasMultipleAvakins);
                _panelMarketplace.ToggleAdd(AddAvakinConfigAvailable());
                _panelMarketplace.UpdateName(_editableAvakin.AvakinName);
                _panelMarketplace.UpdateAvakinCount(ZString.Format("{0}/{1}", m_CurrentIndex + 1, User.AvakinCount));
                _panelMarketplace.ToggleArrows(hasMultipleAvakins, hasMultipleAvakins);
                
                Services.Main.OnDemandManager.ShowPlacement(Brivator.OnDemandManager.ePlacement.EditAvakinLaunch, false);
            
                // Added once with the panel and removed in OnExit.
                MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenance;
                _panelMarketplace.Show(true);
            }
        }
        
        /// <summary>
        /// Fixes the currency key shown by the purchase and details panels; affordability is
        /// checked against the wallet in HasSufficientFunds, not against this value.
        /// </summary>
        void SetBalance()
        {
            _currencyType = "craft_coins";
        }

        void OnCloseDetails()
        {
            _panelMarketplaceDetails.Hide();
        }

        /// <summary>
        /// Only the start of maintenance (state true) is handled: unsaved edits are reverted and
        /// the editable avatar reset. The end of maintenance is ignored.
        /// </summary>
        void OnMaintenance(bool state)
        {
            if (state)
            {
                _editableAvakin.RevertAvakin(false);
                _editableAvakin.Reset();
            }
        }

        /// <summary>
        /// Unregister-then-register keeps a single subscription even though Setup runs again on
        /// each avatar switch. Any earlier recheck timer is stopped and removed before a new one
        /// starts, so only one loop runs.
        /// </summary>
        void FinaliseSetup()
        {
            FinalisePanel();
            AdjustableEvents(false);
            AdjustableEvents(true);
            ResetCamera();
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Remove();
            }
            _timer = new Brivator.Timer(CameraResetDelay, OnScreenRecheck);
            _timer.Start();
            OneShotEvents(false);
            OneShotEvents(true);
        }

        /// <summary>
        /// Drops any look-at target, applies the focus setting named "_INVALID" if the settings
        /// list has one, then reapplies the screen-based avatar offset.
        /// </summary>
        private void ResetCamera()
        {
            CameraManager.GetCamera(m_CameraType).DisableLookAtComponentIfAttached();
            var focus = EAConstants.ItemPickerSettings.Find(x => x.Name.Equals("_INVALID"));
            focus?.SetCameraFocus(m_CameraType, CameraFocusSetting.eFocus.ItemPicker);
            AdjustCameraOffsetScreenChangedCallback();
        }

        /// <summary>
        /// The item panel starts empty: all sub-views hidden, the current data's button mask
        /// applied and equip off. The purchase state is cleared only after the async underwear
        /// toggle update completes.
        /// </summary>
        private void FinalisePanel()
        {
            var currentData = _dataHolder.GetCurrent();
            _panelMarketplace.SetPlayerCardVisibility(true);
            _panelMarketplace.ItemPanel.HideAll();
            _panelMarketplace.ItemPanel.SetButtonMask(currentData.ButtonsToHide);
            _panelMarketplace.ItemPanel.ToggleEquip(false);
            _panelMarketplace.ItemPanel.UpdateUnderwearToggle(_dataHolder.EditableAvakin).ContinueWith(() =>
            {
                _panelMarketplace.ItemPanel.UpdatePurchaseState(null);
            });
        }

        /// <summary>
        /// Resize and back-button hooks that are dropped while suspended and restored on resume.
        /// Panel-specific hooks are skipped when no panel exists yet. Removing a delegate that was
        /// never added does nothing in C#, so calling with false first is harmless.
        /// </summary>
        void AdjustableEvents(bool register)
        {
            if (register)
            {
                ItemPickerResizeHelper.OnScreenSizeChanged += AdjustCameraOffsetScreenChangedCallback;
                UIManager.OnScreenSizeChanged += OnScreenSizeChanged;
                if (_panelMarketplace != null)
                {
                    ItemPickerResizeHelper.OnScreenSizeChanged += _panelMarketplace.OnScreenSizeChanged;
                    Services.ApplicationBackHandler.RegisterBackDelegate(_panelMarketplace.gameObject, OnBackPressed);
                }
            }
            else
            {
                ItemPickerResizeHelper.OnScreenSizeChanged -= AdjustCameraOffsetScreenChangedCallback;
                UIManager.OnScreenSizeChanged -= OnScreenSizeChanged;
                if (_panelMarketplace != null)
                {
                    ItemPickerResizeHelper.OnScreenSizeChanged -= _panelMarketplace.OnScreenSizeChanged;
                    Services.ApplicationBackHandler.DeregisterBackDelegate(_panelMarketplace.gameObject);
                }
            }
        }

        /// <summary>
        /// Connects the external handler's info toggle and update events to the panel; with no
        /// panel nothing is wired.
        /// </summary>
        void OneShotEvents(bool register)
        {
            if (_panelMarketplace == null)
                return;

            if (register)
            {
                _marketplaceExternalHandler.OnToggleInfo += _panelMarketplace.InfoText.ToggleView;
                _marketplaceExternalHandler.OnUpdateInfo += _panelMarketplace.UpdateInfo;
            }
            else
            {
                _marketplaceExternalHandler.OnToggleInfo -= _panelMarketplace.InfoText.ToggleView;
                _marketplaceExternalHandler.OnUpdateInfo -= _panelMarketplace.UpdateInfo;
            }
        }

        /// <summary>
        /// Reads UIManager.ScreenSize for its getter's effect and discards the value, then replaces
        /// the finished timer with a new one, so the check repeats every CameraResetDelay until
        /// OnExit stops _timer.
        /// </summary>
        void OnScreenRecheck(Brivator.Timer timer)
        {
            _ = UIManager.ScreenSize;

            if (timer != null)
            {
                timer.Stop();
                timer.Remove();
            }

            _timer = new Brivator.Timer(CameraResetDelay, OnScreenRecheck);
            _timer.Start();
        }

        /// <summary>
        /// Bridges UIManager's resize notification into ItemPickerResizeHelper.
        /// </summary>
        void OnScreenSizeChanged()
        {
            ItemPickerResizeHelper.ScreenSizeChanged();
        }

        /// <summary>
        /// Writes the avatar-size offset into the camera's target settings; ForceRefreshOffset
        /// makes the camera apply it right away.
        /// </summary>
        void AdjustCameraOffsetScreenChangedCallback()
        {
            float offset = ItemPickerResizeHelper.ResizeHelperCalculateAvatarSizeOffset();

            CameraSystem2.ICameraBase camera = CameraManager.GetCamera(m_CameraType);
            camera.TargetCameraSettings.Offset = offset;
            camera.ForceRefreshOffset = true;
        }

        #endregion

        #region Stuff

        /// <summary>
        /// Always Avakin, so OnItemSelected reconfigures the camera only on the first selection
        /// after entry, when m_CameraPickerType is still None.
        /// </summary>
        public static BaseItemPickerData.PickerType GetItemType()
        {
            return BaseItemPickerData.PickerType.Avakin;
        }

        /// <summary>
        /// Below the top layer, back goes up one layer through OnChangeArea (which may first demand
        /// a buy-or-leave decision), closes the details panel and runs any pending filter refresh.
        /// On the top layer it starts the leave flow, which exits only after
        /// OnEditAvakinBackPressed confirms.
        /// </summary>
        void OnBackPressed()
        {
            if (!_dataHolder.IsOnLastLayer())
            {
                OnChangeArea(OnReturnSuccess);

                if (_panelMarketplaceDetails != null)
                {
                    UIManager.Pop(_panelMarketplaceDetails, true);
                }

                // Runs at once, not after the OnChangeArea callback, so the filter refresh can
                // begin before the layer change finishes.
                _filterResumeActions?.Invoke();
                return;
            }

            OnEditAvakinBackPressed(OnExitConfirm);
        } 

        /// <summary>
        /// Lets callback run only when the current item is not UGC, is absent, or is already owned.
        /// For an unowned UGC item it opens the purchase panel in warning mode, whose continuation
        /// re-runs this check, so the player either buys it (now owned) or drops it before leaving.
        /// </summary>
        private void OnChangeArea(Action callback)
        {
            if (CurrentItem == null || !CurrentItem.ID.IsUgcItem())
            {
                callback?.Invoke();
                return;
            }

            if (CurrentItem.ID.IsUgcItem())
            {
                UgcItemController.HasOwnedItem(CurrentItem.ID).ContinueWith(owned =>
                {
                    if (owned)
                    {
                        callback?.Invoke();
                        return;
                    }

                    SpawnPurchasePanel(true, () =>
                    {
                        OnChangeArea(callback);
                    });
                    LogService.LogWarning("Leaving with unowned item");
                });
                return;
            }
            
            SpawnPurchasePanel(true, () =>
            {
                OnChangeArea(callback);
            });
            LogService.LogWarning("Leaving with unowned item");
        }

        /// <summary>
        /// The filter handlers are added before popping a layer so the pop's filter pass rebuilds
        /// the child state. If nothing was popped, they are removed again and HandleFilterComplete
        /// is called directly so the child state still matches the current data.
        /// </summary>
        private void OnReturnSuccess()
        {
            ItemPicker.BaseItemPickerDataHolder.OnItemDataBeginFiltering += HandleBeginFilter;
            ItemPicker.BaseItemPickerDataHolder.OnItemDataFiltered += HandleFilterComplete;
            if (!_dataHolder.PopLastCheckingData())
            {
                ItemPicker.BaseItemPickerDataHolder.OnItemDataBeginFiltering -= HandleBeginFilter;
                ItemPicker.BaseItemPickerDataHolder.OnItemDataFiltered -= HandleFilterComplete;
                HandleFilterComplete();
            }
        }

        /// <summary>
        /// One-shot: shows the filter spinner and removes itself, so it needs re-adding before each
        /// pass.
        /// </summary>
        private void HandleBeginFilter()
        {
            UIManager.PushSpinner("Filter");
            ItemPicker.BaseItemPickerDataHolder.OnItemDataBeginFiltering -= HandleBeginFilter;
        }

        /// <summary>
        /// Chooses which child state shows the current data layer, then hides the spinner and
        /// removes itself.
        /// </summary>
        private void HandleFilterComplete()
        {
            var currentData = _dataHolder.GetCurrent();
            var category = currentData.GetLast();
            var isFilter = false;
            // A filter screen on top is popped first and remembered, so the item list beneath it
            // is kept instead of being swapped for categories.
            if (m_StateMachine.GetCurrentState() is State_ItemPickerFilter)
            {
                isFilter = true;
                m_StateMachine.Pop(null, false);
            }

            // Override items, or a last category with no visible child categories, go straight to
            // the item list. A category whose only contents are items therefore opens as a list,
            // not as a category grid.
            if (currentData.HasOverrideItems || !category.HasVisibleChildren(currentData))
            {
                m_StateMachine.Push<State_MarketplaceItemBase>(_dataHolder);
            }
            else
            {
                // Leaving an item list for a category view resets the sort to NewToOld; when
                // coming from a filter the list below is not popped.
                if (!isFilter && m_StateMachine.GetCurrentState() is State_MarketplaceItemBase)
                {
                    UpdateSort(ShopUtils.SortType.NewToOld);
                    m_StateMachine.Pop(null, false);
                }

                m_StateMachine.Push<State_MarketplaceCategories>(new MarketplaceCategoriesConfig
                {
                    dataHolder = _dataHolder,
                    switchAvakinActive = _panelMarketplace.SwitchAvakinActive,
                    onViewItems = OnViewItems
                });
            }

            UIManager.PopSpinner("Filter");
            ItemPicker.BaseItemPickerDataHolder.OnItemDataFiltered -= HandleFilterComplete;
        }

        /// <summary>
        /// Passed to the category state so it can open the item list for the current data.
        /// </summary>
        void OnViewItems()
        {
            m_StateMachine.Push<State_MarketplaceItemBase>(_dataHolder);
        }

        /// <summary>
        /// Only a confirmed leave pops this state from the outer stack; a cancelled one leaves
        /// everything as it is.
        /// </summary>
        void OnExitConfirm(bool state)
        {
            if (state)
            {
                m_OwningManager.Pop(true);
            }
        }
        #endregion

        #region Items

        /// <summary>
        /// Every selection, including a null one, reports the unsaved state. Only a non-null item
        /// can retarget the item viewer camera, and only when the picker type has changed since the
        /// last one.
        /// </summary>
        private void OnItemSelected(IItemPickerItem item, List<string> items)
        {
            OnEditAvakinItemPressed(item, items);

            if (item != null)
            {
                BaseItemPickerData.PickerType newType = GetItemType();
                if (m_CameraPickerType != newType)
                {
                    m_CameraPickerType = newType;
                    CameraSystem2.CameraManager cameraManager = CameraManager;
                    cameraManager.SetItemViewerCamera(m_CameraType, newType);

                    float cameraOffset = ItemPickerResizeHelper.ResizeHelperCalculateCameraOffset();
                    cameraManager.SetItemViewerCameraOffset(m_CameraType, newType, cameraOffset);
                }
            }
        }

        /// <summary>
        /// Only one purchase may be in flight, and a null item plays the fail sound instead of
        /// buying. The deep-link metric is sent before the purchase is attempted, whatever its
        /// outcome.
        /// </summary>
        private async UniTask AttemptPurchase(MarketplaceItem currentItem)
        {
            if (!_isPurchasing && currentItem != null)
            {
                _isPurchasing = true;
                MetricsManager.SendMarketFeedDeepLink(currentItem.ID);
                await PurchaseItem(currentItem);
                _isPurchasing = false;
            }
            else
            {
                PlayFailed();
            }
        }

        /// <summary>
        /// Three gates run in order: the seller check below, the funds check, then the controller
        /// purchase behind the "Purchasing_Item" spinner. Each outcome gives its own sound and
        /// popup.
        /// </summary>
        private async UniTask PurchaseItem(MarketplaceItem item)
        {
            //Don't buy Souqa's items
            if (item.ItemDetails.UserId == User.SouqaID)
            {
                PopupController.ShowMessage(
                    PopupDataFactory.eButtonType.Continue,
                    Localisation.GetText("ActionNotCompleteTitle"),
                    Localisation.GetText("ActionNotCompleteMessage"));
                return;
            }

            // When funds are short the wallet's own prompt has already been shown, so this returns
            // without a further message.
            if (await HasSufficientFunds(item) == false)
            {
                return;
            }
            
            UIManager.PushSpinner("Purchasing_Item");
            var purchaseResult = await Services.UgcMarketplaceController.PurchaseItem(item);
            UIManager.PopSpinner("Purchasing_Item");
            switch (purchaseResult)
            {
                case UgcMarketplaceController.PurchaseState.Success:
                    // Overwriting the seller id with the value the opening check rejects means a
                    // repeat attempt on this same item object stops at that check.
                    item.ItemDetails.UserId = User.SouqaID;
                    PlaySuccess();
                    OnItemPurchased(item);
                    break;
                case UgcMarketplaceController.PurchaseState.NotAvailable:
                    PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, "",
                        Localisation.GetText("MarketplaceNotAvailable"));
                    PlayFailed();
                    // The item list refreshes so an item that is no longer for sale disappears.
                    m_StateMachine.GetState<State_MarketplaceItemBase>()?.RefreshItems();
                    break;
                default:
                    PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, "",
                        Localisation.GetText("MarketplaceError"));
                    PlayFailed();
                    break;
            }
        }

        /// <summary>
        /// With cost 50 and balance 30 the insufficient-funds prompt is awaited and the balance
        /// read again; if the player topped up to 60 during it, the result is true and the purchase
        /// continues, otherwise false.
        /// </summary>
        private async UniTask<bool> HasSufficientFunds(MarketplaceItem currentItem)
        {
            int cost = currentItem.ItemDetails.Cost;
            if (Services.UgcMarketplaceController.Wallet.Balance < cost)
            {
                await Services.UgcMarketplaceController.Wallet.ShowInsufficientFunds(cost);
                return Services.UgcMarketplaceController.Wallet.Balance >= cost;
            }
            return true;
        }

        private static void PlaySuccess()
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.PurchaseSuccess);
        }

        private void PlayFailed()
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.PurchaseFail);
        }

        /// <summary>
        /// Sends the buy metric with a fresh GUID for each press when an item is selected, then
        /// opens the purchase panel in plain purchase mode with no continuation.
        /// </summary>
        private void OnBuyPressed()
        {
            if(CurrentItem != null)
                new ItemPickerBuyPressed(_itemPickerState.GetString(), Guid.NewGuid().ToString(), CurrentItem.ID).Send();
            
            SpawnPurchasePanel(false);
        }

        /// <summary>
        /// Replaces any previous continuation and pushes a new panel. Leave mode shows the purchase
        /// warning instead of the plain purchase view. CurrentItem must be non-null here, since its
        /// cost is read for the panel.
        /// </summary>
        private void SpawnPurchasePanel(bool isLeaving, Action onComplete = null)
        {
            _onAttemptLeaveContinue = onComplete;
            m_PurchasePanel = UIManager.Push<Panel_MarketplacePurchase>(null, eShowType.SHOW);
            m_PurchasePanel.OnBuyConfirmPressed = OnBuyConfirmPressed;
            m_PurchasePanel.OnLeaveConfirmPressed = OnLeaveConfirmPressed;
            _leavingWithItemPurchase = isLeaving;
            Panel_ItemPickerPurchase.State purchasePanelState =
                isLeaving ? Panel_ItemPickerPurchase.State.PurchaseWarning : Panel_ItemPickerPurchase.State.Purchase;
            m_PurchasePanel.Initialise(_currencyType, CurrentItem.ItemDetails.Cost, purchasePanelState);
        }

        /// <summary>
        /// Closes the panel and asks the item list state to remove the current item;
        /// WaitForItemRemoval runs when that finishes and carries on with the pending continuation.
        /// </summary>
        private void LeaveWithoutPurchase()
        {
            UIManager.Pop(m_PurchasePanel, true);
            m_PurchasePanel = null;
            
            State_MarketplaceItemBase itemBaseState = m_StateMachine.GetState<State_MarketplaceItemBase>();
            itemBaseState?.OnItemRemoved(CurrentItem, WaitForItemRemoval).Forget();
        }

        /// <summary>
        /// Confirming buys only once the account link is confirmed as Linked; the continuation is
        /// kept for OnItemPurchased to run after a successful buy. Declining runs the continuation
        /// straight away.
        /// </summary>
        private void OnBuyConfirmPressed(bool state)
        {
            if(CurrentItem != null)
                new ItemPickerBuyConfirmPressed(_itemPickerState.GetString(), state, Guid.NewGuid().ToString(), CurrentItem.ID).Send();
            
            UIManager.Pop(m_PurchasePanel, true);
            m_PurchasePanel = null;

            if (state)
            {
                Services.UgcMarketplaceController.AccountLinking.ConfirmAccountLinked(linkStatus =>
                {
                    if (linkStatus == MarketplaceAccountLinking.AccountLinkStatus.Linked)
                    {
                        AttemptPurchase(CurrentItem).Forget();
                    }
                });
                return;
            }
            
            _onAttemptLeaveContinue?.Invoke();
            _onAttemptLeaveContinue = null;
        }

        /// <summary>
        /// Updates the panels and notifies the item list state, passing whether the buy came from
        /// the leave warning. The equip prompt follows, then the continuation runs once and is
        /// cleared.
        /// </summary>
        private void OnItemPurchased(MarketplaceItem item)
        {
            _panelMarketplace.ItemPanel.UpdatePurchaseState(null);
            _panelMarketplace.ToggleBuyBtn(false);

            if (_panelMarketplaceDetails != null)
            {
                _panelMarketplaceDetails.Hide();
            }
            UIManager.ShowFeedback(Localisation.GetText("Feedback_Purchased"), _panelMarketplace.ItemPanel.ItemNameRect, new Vector2(0, 160), 0.25f, 0.25f);
 
            m_StateMachine.GetState<State_MarketplaceItemBase>()?.OnPurchaseComplete(item, _leavingWithItemPurchase);
            
            EquipPopupWindow();
            _onAttemptLeaveContinue?.Invoke();
            _onAttemptLeaveContinue = null;
            
        }

        /// <summary>
        /// No equip prompt appears while a lightning sale state exists in the game state manager,
        /// or when the avatar is a temporary one.
        /// </summary>
        private void EquipPopupWindow()
        {
            
            if (!Services.GameStateManager.HasState<State_LightningSale>()
                && !_dataHolder.EditableAvakin.IsTempAvakin)
            {   
                m_EquipPopup = PopupController.Show(PopupDataFactory.GetEquipPrompt(LocalisationKeys.FlashSaleEquipItemMessage, 
                    LocalisationKeys.Equip, LocalisationKeys.NfCancel,OnEquipPressed,OnCancelPopup));
            }
        }

        /// <summary>
        /// Equips the bought item and saves the avatar, but only if it resolves to an equipment
        /// item the user owns. The "MarketplaceSaveOutfit" spinner is popped on every branch, after
        /// the save completes when one is attempted.
        /// </summary>
        private void OnEquipPressed()
        {
            UIManager.PushSpinner("MarketplaceSaveOutfit");
            UgcItemController.GetItem(CurrentItem.ID).ContinueWith(ugcItem =>
            {
                if (ugcItem is IEquipmentItem item)
                {
                    if (User.IsItemOwned(item))
                    {
                        _dataHolder.Equip(true, item);
                        _dataHolder.EditableAvakin.SaveAvakinAsync().ContinueWith(result =>
                        {
                            if (result != EditableAvakin.SaveResults.Success)
                            {
                                LogService.LogError($"Failed to save modified avakin with UGC item.");
                            }
                            UIManager.PopSpinner("MarketplaceSaveOutfit");
                        });
                    }
                    else
                    {
                        LogService.LogError("Failed to equip and save UGC item after purchasing as item is not owned.");
                        UIManager.PopSpinner("MarketplaceSaveOutfit");
                    }
                }
                else
                {
                    LogService.LogError($"Selected item is not a UGC equipment item: {CurrentItem.ID}");
                    UIManager.PopSpinner("MarketplaceSaveOutfit");
                }

                m_EquipPopup = null;
            });
        }

        /// <summary>
        /// Only clears the stored popup reference.
        /// </summary>
        private void OnCancelPopup()
        {
            m_EquipPopup = null;
        }

        /// <summary>
        /// On the leave warning, true means buy before leaving (same account-link gate as
        /// OnBuyConfirmPressed, with the continuation kept for OnItemPurchased); false leaves and
        /// drops the item from the avatar.
        /// </summary>
        private void OnLeaveConfirmPressed(bool state)
        {
            if (state)
            {
                UIManager.Pop(m_PurchasePanel, true);
                m_PurchasePanel = null;
                
                Services.UgcMarketplaceController.AccountLinking.ConfirmAccountLinked(linkStatus =>
                {
                    if (linkStatus == MarketplaceAccountLinking.AccountLinkStatus.Linked)
                    {
                        AttemptPurchase(CurrentItem).Forget();
                    }
                });
                return;
            }
            
            LeaveWithoutPurchase();
        }

        /// <summary>
        /// Re-sends the holder's selection so the avatar updates, then refreshes the underwear
        /// toggle, clears the item panel and runs the pending continuation once.
        /// </summary>
        private void WaitForItemRemoval()
        {
            _dataHolder.OnItemSelected?.Invoke(CurrentItem, _marketplaceExternalHandler.Selected);
            _panelMarketplace.ItemPanel.UpdateUnderwearToggle(_dataHolder.EditableAvakin).ContinueWith(() =>
            {
                _panelMarketplace.ItemPanel.UpdateWithItem(BaseItemPickerData.PickerType.None, null);
                _onAttemptLeaveContinue?.Invoke();
                _onAttemptLeaveContinue = null;
            });

            CurrentItem = null;
        }

        /// <summary>
        /// The details panel is created and wired once, then reused; each press refills it from
        /// CurrentItem.
        /// </summary>
        void OnInfoPressed()
        {
            if (_panelMarketplaceDetails == null)
            {
                _panelMarketplaceDetails = UIManager.Push<Panel_MarketplaceDetails>();
                _panelMarketplaceDetails.OnBackPressed = OnCloseDetails;
                _panelMarketplaceDetails.OnBuyPressed = OnBuyPressed;
                _panelMarketplaceDetails.OnReportPressed = OnReportPressed;
            }

            _panelMarketplaceDetails.UpdateDetails(CurrentItem.ItemDetails, _currencyType, CurrentItem);
            _panelMarketplaceDetails.Show(true);
        }

        /// <summary>
        /// The toggle changes the avatar's edit state, so after the panel updates the picker is
        /// told whether unsaved changes exist.
        /// </summary>
        void OnToggleUnderwear()
        {
            _dataHolder.EditableAvakin.ToggleUnderwear();
            _panelMarketplace.ItemPanel.UpdateUnderwearToggle(_dataHolder.EditableAvakin).ContinueWith(OnEditRequiresRefresh);
        }

        /// <summary>
        /// A missing "UserReporting_UGC" config counts as enabled. The report object is built with
        /// the owner, item id, name and extra log data, and delivers itself through OnReportReady;
        /// nothing here keeps a reference to it.
        /// </summary>
        void OnReportPressed()
        {
            Services.Configuration.GetValue("UserReporting_UGC", out UserReporting reportConfig);
            if (reportConfig == null || reportConfig.EnabledAvacraft)
            {
                string ownerID = CurrentItem.ItemDetails.UserId;
                string itemName = CurrentItem.ItemDetails.ItemName;
                string[] itemIDs = { CurrentItem.ID };

                var extraData = new Dictionary<string, object>
                {
                    { "log", Services.Main.ReportEventLogCallback() },
                    { "sfs_language", Services.LifeClient.LanguageSelection.Selection },
                    { "avacraft_items", itemIDs },
                    { "item_name", itemName }
                };

                new Data_AvacraftMarketplaceReporting(
                    ownerID,
                    CurrentItem.ID,
                    itemName,
                    DataReport.eReportLocation.marketplace,
                    extraData,
                    OnReportReady
                );
            }
        }

        /// <summary>
        /// Opens the reporting state on the global game state manager, not on this state's child
        /// machine.
        /// </summary>
        static void OnReportReady(DataReport reportData)
        {
            Services.GameStateManager.Push<State_UserReporting>(reportData);
        }

        #endregion

        #region Avakin Actions

        /// <summary>
        /// Finds the current config by RootId; when it is missing (-1) the index falls back to 0 so
        /// the list is never indexed with -1.
        /// </summary>
        void ResetCurrentIndex()
        {
            m_CurrentIndex = User.Configs.FindIndex(c => c.RootId == User.CurrentConfig.RootId);
            if (m_CurrentIndex == -1)
            {
                m_CurrentIndex = 0;
            }
        }

        /// <summary>
        /// With only one config nothing is deleted and the buttons are refreshed; otherwise a
        /// No/Yes popup calls DeleteAvakin on Yes.
        /// </summary>
        void OnDeletePressed()
        {
            if (User.Configs.Count <= 1)
            {
                _panelMarketplace.ToggleDelete(User.AvakinCount > 1);
                _panelMarketplace.ToggleAdd(AddAvakinConfigAvailable());
                return;
            }

            PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.NoYes, Localisation.GetText("Warning"), Localisation.GetText("AreYouSureDeleteAvakin"), DeleteAvakin, null, false));
        }

        /// <summary>
        /// Starts the camera's smooth turn to the avatar's front, then runs the delete without
        /// awaiting it.
        /// </summary>
        private void DeleteAvakin()
        {
            var cameraManager = CameraManager;
            cameraManager.GetActiveExclusiveCamera().GetCurrentMode().SetAlignToFrontOfTargetSmooth();
            
            DeleteAvakinAsync().Forget();
        }

        /// <summary>
        /// Deletes the config at m_CurrentIndex, then switches to its left neighbour. With configs
        /// A, B, C and C deleted the list is A, B and index max(0, 2 - 1) = 1 selects B; deleting A
        /// picks max(0, -1) = 0, the new first config. On a backend failure the configs are
        /// reloaded from the server, an error shown, and the same neighbour switch runs.
        /// </summary>
        private async UniTaskVoid DeleteAvakinAsync()
        {
            // Without a loaded avatar controller nothing is deleted.
            if (_editableAvakin.Controller == null) { return; }
            var config = User.Configs[m_CurrentIndex];
            if (config == null)
            {
                LogService.LogError(ZString.Format("Error: Unable to delete config at index: {0}", m_CurrentIndex));
                PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Confirm,
                    LocalisationKeys.Error.Localise(), Localisation.GetText("GenericErrorShort"), null, null, false));
                return;
            }
            
            LogService.Log("DELETING a found config");
            UIManager.PushSpinner("Delete");
            //If config deleted successfully
            if (await config.Delete())
            {
                User.Configs.Remove(config);
            }
            else
            {
                LogService.LogError(ZString.Format("Error: Failure to delete config from backend: RootId: {0} - OutfitId: {1}", config.RootId, config.OutfitId));
                
                await User.LoadRootOutfitConfigsAsync();

                PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Confirm,
                    LocalisationKeys.Error.Localise(), Localisation.GetText("GenericErrorShort"), null, null, false));
            }

            //Switch config somewhere
            ConfigHolder newConfig = User.Configs[Mathf.Max(0, m_CurrentIndex - 1)];
            User.ChangeNewConfigId(newConfig);
            
            ResetCurrentIndex();

            await UpdateAvakinData();

            _panelMarketplace.ToggleDelete(User.AvakinCount > 1);
            _panelMarketplace.ToggleArrows(User.AvakinCount > 1, User.AvakinCount > 1);
            _panelMarketplace.ToggleAdd(AddAvakinConfigAvailable());
            _editableAvakin.UpdateSmartFoxLifeData();
            
            UIManager.PopSpinner("Delete");
        }

        /// <summary>
        /// Wraps left: index 0 with three configs becomes 2.
        /// </summary>
        void OnLeftPressed()
        {
            m_CurrentIndex--;
            if (m_CurrentIndex < 0)
            {
                m_CurrentIndex = User.Configs.Count - 1;
            }

            UpdateAvakinData().Forget();
        }

        /// <summary>
        /// Wraps right: index 2 with three avatars becomes 0.
        /// </summary>
        void OnRightPressed()
        {
            m_CurrentIndex++;
            if (m_CurrentIndex >= User.AvakinCount)
            {
                m_CurrentIndex = 0;
            }

            UpdateAvakinData().Forget();
        }

        /// <summary>
        /// Makes the config at m_CurrentIndex current, resets the editable avatar to it and updates
        /// name, counter and gender, then reruns the whole Setup so the listing and camera match
        /// the new avatar.
        /// </summary>
        private async UniTask UpdateAvakinData()
        {
            User.ChangeNewConfigId(User.Configs[m_CurrentIndex]);
            await _editableAvakin.Reset(User.CurrentConfig);
            _panelMarketplace.UpdateName(_editableAvakin.AvakinName);
            _panelMarketplace.UpdateAvakinCount(ZString.Format("{0}/{1}", m_CurrentIndex + 1, User.AvakinCount));

            _setupData.InitialData.ChangeGender(_editableAvakin.IsGenderFemale
                                                    ? ShopItem.eGender.female
                                                    : ShopItem.eGender.male);

            await Setup();
        }

        /// <summary>
        /// Shared data for the create screen, built once. Its OnBack pops the outer stack when this
        /// state has a single child state, or a child state otherwise. The current editable is
        /// handed over so CheckNewAvakinAdded can tell by reference whether a new one came back.
        /// </summary>
        void OnAddPressed()
        {
            if (_editAvakinStateData == null)
            {
                _editAvakinStateData = new State_EditAvakin.EditAvakinStateData
                {
                    OnBack = () =>
                    {
                        if (m_StateMachine.StateCount == 1)
                        {
                            m_OwningManager.Pop();
                            return;
                        }

                        m_StateMachine.Pop();
                    }
                };
            }

            _editAvakinStateData.Editable = _editableAvakin;
            m_OwningManager.Push<State_EditAvakinCreate>(_editAvakinStateData);
        }

        void OnRenamePressed()
        {
            _panelMarketplace.SelectInputField(true);
        }

        /// <summary>
        /// Handles each availability result reported by the name input field. Loading shows a
        /// spinner keyed by the panel object, which every other result removes.
        /// </summary>
        void OnRenameEditFinished(GARRAREXFilteredInputField.eChangeAvailability state, string text)
        {
            // Popups here are restyled: no top data or background, white theme, extra small size.
            void DisplayPopupData(PopupData popupData2)
            {
                if (popupData2 != null)
                {
                    popupData2.TopData = null;
                    popupData2.UseBackground = false;
                    popupData2.VisualStyle = PopupData.Style.eTheme.White;
                    popupData2.SetSizeToExtraSmall();
                    PopupController.Show(popupData2);
                }
            }

            void OnCancel()
            {
                _panelMarketplace.UpdateName(_editableAvakin.AvakinName);
                _panelMarketplace.SelectInputField(false);
            }

            void OnRetry()
            {
                _panelMarketplace.SelectInputField(true, true);
            }

            // Closes the "Saving" spinner and confirms success; a failed save is only logged by
            // SaveAvakin.
            void OnSaveAvakin(EditableAvakin.SaveResults result)
            {
                UIManager.PopSpinner("Saving");
                if (result == EditableAvakin.SaveResults.Success)
                {
                    var popupData2 = PopupDataFactory.GetMessage(
                        PopupDataFactory.eButtonType.OK,
                        string.Empty,
                        LocalisationKeys.ChangeAvakinNameSuccess.Localise(),
                        null,
                        null,
                        true);
                    DisplayPopupData(popupData2);
                }
            }
            
            
            switch (state)
            {
                case GARRAREXFilteredInputField.eChangeAvailability.Loading:
                    UIManager.PushSpinner(_panelMarketplace.gameObject);
                    break;
                // The save runs only when the name actually changed, but the panel shows the
                // submitted text and closes the field either way.
                case GARRAREXFilteredInputField.eChangeAvailability.Success:
                    if (_editableAvakin.AvakinName != text)
                    {
                        _editableAvakin.AvakinName = text;
                        UIManager.PushSpinner("Saving");
                        SaveAvakin(OnSaveAvakin).Forget();
                    }

                    UIManager.PopSpinner(_panelMarketplace.gameObject);
                    _panelMarketplace.UpdateName(text);
                    _panelMarketplace.SelectInputField(false);
                    break;
                // Fail and RequestFail show different messages; both let the player retry
                // (reopening the field) or cancel (restoring the saved name).
                case GARRAREXFilteredInputField.eChangeAvailability.Fail:
                    UIManager.PopSpinner(_panelMarketplace.gameObject);
                    DisplayPopupData(PopupDataFactory.GetMessage(
                        string.Empty,
                        Localisation.GetText("ChangeAvakinNameGuidelineFail"),
                        Localisation.GetText("Retry"),
                        OnRetry,
                        LocalisationKeys.Cancel.Localise(),
                        OnCancel,
                        true));
                    break;
                case GARRAREXFilteredInputField.eChangeAvailability.RequestFail:
                    UIManager.PopSpinner(_panelMarketplace.gameObject);
                    DisplayPopupData(PopupDataFactory.GetMessage(
                        string.Empty,
                        Localisation.GetText("ChangeAvakinNameRequestFail"),
                        Localisation.GetText("Retry"),
                        OnRetry,
                        LocalisationKeys.Cancel.Localise(),
                        OnCancel,
                        true));
                    break;
            }
        }

        /// <summary>
        /// Saves the avatar, logs any result other than Success, and always hands the result to
        /// callback.
        /// </summary>
        private async UniTask SaveAvakin(Action<EditableAvakin.SaveResults> callback)
        {
            var result = await _editableAvakin.SaveAvakinAsync();

            if (result != EditableAvakin.SaveResults.Success)
            {
                LogService.LogError("Problem trying to save modified avakin.");
            }

            callback?.Invoke(result);
        }

        /// <summary>
        /// Compares the avatar count with the "ObjectLimitEntry" outfit limit: with a limit of 5,
        /// four avatars allow another and five do not.
        /// </summary>
        private static bool AddAvakinConfigAvailable()
        {
            Services.Configuration.GetValue("ObjectLimitEntry", out ObjectLimitEntry limitConfig);
            return User.AvakinCount < limitConfig.outfit;
        }

        #endregion

        #region Sorting

        /// <summary>
        /// Offers four sort orders with the current one highlighted; the panel's close callback
        /// applies the choice.
        /// </summary>
        void OnSortClick()
        {
            var sortData = new SortingData(new List<SortingData.SortType>
            {
                SortingData.SortType.NewToOld,
                SortingData.SortType.OldToNew,
                SortingData.SortType.HighToLow,
                SortingData.SortType.LowToHigh
            })
            {
                OnSortSprite = _panelMarketplace.OnSortSprite
            };

            new PanelRelationships().AddOwners(_panelMarketplace);

            var panel = UIManager.Push<Panel_Sorting>();
            panel.Initialise(sortData);
            panel.SetCurrentSort(SortingData.GetSortType(_shopSortingType));
            panel.OnClose = UpdateSortAndRefresh;
            panel.Show(true);
        }

        /// <summary>
        /// Only a changed sort is applied and forwarded to the item list state, so closing with the
        /// same choice does no work.
        /// </summary>
        private void UpdateSortAndRefresh(SortingData.SortType sortType)
        {
            var sortTypeConverted = SortingData.GetSortType<ShopUtils.SortType>(sortType);
            if (_shopSortingType != sortTypeConverted)
            {
                UpdateSort(sortTypeConverted);
                m_StateMachine.GetState<State_MarketplaceItemBase>()?.OnItemSort(_dataHolder.SortStyle);
            }
        }

        /// <summary>
        /// Maps the shop sort to the holder's sort state and icon; unknown values fall back to
        /// NewToOld.
        /// </summary>
        void UpdateSort(ShopUtils.SortType sortType = ShopUtils.SortType.NewToOld)
        {
            _shopSortingType = sortType;
            switch (sortType)
            {
                case ShopUtils.SortType.NewToOld:
                    _dataHolder.SortStyle = ItemPicker.SortState.ShopNewtoOld;
                    _panelMarketplace.SetSortIcon(_panelMarketplace.SortNewToOldIconPathSprite);
                    break;
                case ShopUtils.SortType.OldToNew:
                    _dataHolder.SortStyle = ItemPicker.SortState.ShopOldtoNew;
                    _panelMarketplace.SetSortIcon(_panelMarketplace.SortOldToNewIconPathSprite);
                    break;
                case ShopUtils.SortType.HighToLow:
                    _dataHolder.SortStyle = ItemPicker.SortState.ShopHighLow;
                    _panelMarketplace.SetSortIcon(_panelMarketplace.SortHighToLowIconPathSprite);
                    break;
                case ShopUtils.SortType.LowToHigh:
                    _dataHolder.SortStyle = ItemPicker.SortState.ShopLowHigh;
                    _panelMarketplace.SetSortIcon(_panelMarketplace.SortLowToHighIconPathSprite);
                    break;
                default:
                    _dataHolder.SortStyle = ItemPicker.SortState.ShopNewtoOld;
                    _panelMarketplace.SetSortIcon(_panelMarketplace.SortNewToOldIconPathSprite);
                    break;
            }
        }
        #endregion
        
        #region UGC Filtering
        /// <summary>
        /// Opens the filter screen on the outer stack with the current filter list; the new
        /// selection returns through FiltersApplied.
        /// </summary>
        private void OnFilterClick()
        {
            var filterData = new State_MarketplaceFilter.Filter_AttachmentData
            {
                OnUpdateFilters = FiltersApplied,
                AvailableFilters = _filterDataList,
                HeaderText = "Avacraft"
            };

            m_OwningManager.Push<State_MarketplaceFilter>(filterData);
        }

        /// <summary>
        /// Filters the open item list and shows its count, or 0 when no item list state exists.
        /// Removing before adding keeps a single UpdateFilters queued for the next back navigation.
        /// </summary>
        private void FiltersApplied(List<FilterData> data)
        {
            _filterDataList = data;
            var foundItems = m_StateMachine.GetState<State_MarketplaceItemBase>()?.OnItemFilter(_filterDataList);
            _panelMarketplace.SetFilterCount(foundItems ?? 0);
            
            _filterResumeActions -= UpdateFilters;
            _filterResumeActions += UpdateFilters;
        }
        
        /// <summary>
        /// Marks the current data dirty and refreshes it with one-shot spinner and completion
        /// handlers, then removes itself from the back-navigation actions.
        /// </summary>
        void UpdateFilters()
        {
            var currentData = _dataHolder.GetCurrent();
            if (currentData != null)
            {
                currentData.IsDirty = true;
                ItemPicker.BaseItemPickerDataHolder.OnItemDataBeginFiltering += PushSpinner;
                ItemPicker.BaseItemPickerDataHolder.OnItemDataFiltered += OnDataRefresh;
                _dataHolder.RefreshCurrent();
            }
            _filterResumeActions -= UpdateFilters;
        }
        
        /// <summary>
        /// One-shot spinner for a data refresh; it removes itself when called.
        /// </summary>
        void PushSpinner()
        {
            UIManager.PushSpinner("DataRefresh");
            ItemPicker.BaseItemPickerDataHolder.OnItemDataBeginFiltering -= PushSpinner;
        }

        /// <summary>
        /// Once the refresh completes the filters are rebuilt, which also clears the selection and
        /// the count.
        /// </summary>
        void OnDataRefresh()
        {
            UIManager.PopSpinner("DataRefresh");
            BuildFilters();
            ItemPicker.BaseItemPickerDataHolder.OnItemDataFiltered -= OnDataRefresh;
        }
        
        /// <summary>
        /// Resets all selections and the count. The colour filter is always offered; the style
        /// filter only when the controller's EnableStyleTag flag is set.
        /// </summary>
        void BuildFilters()
        {
            _filterDataList.Clear();
            _panelMarketplace.SetFilterCount(0);
            _filterDataList.Add(BuildColourFilter());
            if (Services.UgcMarketplaceController.EnableStyleTag)
            {
                _filterDataList.Add(BuildStyleFilter());
            }
        }

        /// <summary>
        /// Every colour starts unselected. Labels use the localised text when it exists, else the
        /// raw key: "PRIMARYCOLOUR_red" looks up "ItemPicker_Tag_PRIMARYCOLOUR_red".
        /// </summary>
        private ListFilterData BuildColourFilter()
        {
            List<string> filterValues = new List<string>();
            Dictionary<string, bool> values = new Dictionary<string, bool>();
            foreach (string filterValue in _colourValues)
            {
                values[filterValue] = false;
                string key = "ItemPicker_Tag_" + filterValue;
                filterValues.Add(Localisation.IsKeyLocalised(key) ? Localisation.GetText(key) : key);
            }
            return new ListFilterData(ColourFilter, "Shop_Filters_Colours", "local://Shop/colour", "color", values, filterValues);
        }

        /// <summary>
        /// Same as the colour filter, except each style value is its own localisation key with no
        /// prefix.
        /// </summary>
        private ListFilterData BuildStyleFilter()
        {
            List<string> filterValues = new List<string>();
            Dictionary<string, bool> values = new Dictionary<string, bool>();
            foreach (string filterValue in _styleValues)
            {
                values[filterValue] = false;
                string key = filterValue;
                filterValues.Add(Localisation.IsKeyLocalised(key) ? Localisation.GetText(key) : key);
            }
            return new ListFilterData(StyleFilter, "ItemPicker_Tag_SHOPSUBTYPE", "local://Common/Avakins", "style", values, filterValues);
        }

        #endregion
    }
}
