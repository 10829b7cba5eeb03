/*
 * Runs the in-app purchase store as a game state with its own sub-state machine. Callers pass
 * AttachStoreData through AttachData before entry. OnEnter first checks that the store front's
 * coin packs are ready; if not, it shows a popup and pops itself. Otherwise it opens Panel_Store
 * and subscribes to panel, store-front and maintenance events, which OnExit undoes before
 * reporting whether a purchase succeeded. Viewing an offer's items pushes State_Store_Popup, then
 * State_ItemPreview, through OpenShopAsync. The m_PushedShopState flag and the static
 * RequiresDressingRoom flag let OnResume, OnExit and the back action unwind those preview states
 * and camera signals.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.IAP;
using GARRAREX.Metrics;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using Unity;
using UnityEngine;
using UnityEngine.Serialization;

public class State_Store : GameStateWithStateMachine
{
    /// <summary>
    /// Used as this state's Id and as the key for every top bar visibility toggle, so hides and
    /// shows pair up.
    /// </summary>
    private const string IdKey = "State_Store";
    private Panel_Store m_Panel;
    /// <summary>
    /// Set true only by a successful OnPurchase and passed to the exit callback in OnExit.
    /// </summary>
    private bool m_Purchased;
    private Action<bool> OnExitEvent;
    private List<string> m_StoreTag;
    /// <summary>
    /// True after OpenShopAsync has pushed an item preview; OnResume clears it and pops the preview
    /// states.
    /// </summary>
    private bool m_PushedShopState;
    private bool m_DisplayOnDemand;
    /// <summary>
    /// Static, so it is shared by every store instance. OpenShopAsync sets it when a preview opens
    /// outside the frontend, and ReturnFromItemPreview clears it while signalling the camera.
    /// </summary>
    public static bool RequiresDressingRoom { get; set; }

    /// <summary>
    /// Copied from AttachStoreData; when false, the popup gets no item-view action.
    /// </summary>
    private bool m_ShowViewItemOption = true;

    public class AttachStoreData
    {
        public string OpenFrom { get; }
        public Action<bool> OnExit { get; }
        public List<string> StoreTag { get; }
        public DeepLinking.Service.eOrigin Origin { get; }
        public string OriginUrl { get; }
        public bool DisplayOnDemand { get; }
        /// <summary>
        /// Starts true and is changed only in the constructor through ShowViewItemButton.
        /// </summary>
        public bool ShowViewButton { get; private set; } = true; 

        public AttachStoreData(string from, 
                               Action<bool> onExit = null, 
                               List<string> storeTags = null, 
                               DeepLinking.Service.eOrigin origin = DeepLinking.Service.eOrigin.None,
                               string originUrl = null,
                               bool displayOnDemand = true)
        {
            OpenFrom = from;
            OnExit = onExit;
            StoreTag = storeTags;
            Origin = origin;
            OriginUrl = originUrl;
            DisplayOnDemand = displayOnDemand;
            ShowViewItemButton();
        }

        /// <summary>
        /// Reads the UI when the data object is built, not when the store opens. If a
        /// Panel_FashionCompetitionTiers exists, the button shows only while that panel is active
        /// and enabled; otherwise it stays true.
        /// </summary>
        private void ShowViewItemButton()
        {
            Panel_FashionCompetitionTiers tiersPanel = Services.UIManager.Get<Panel_FashionCompetitionTiers>();
            if (tiersPanel != null)
            {
                ShowViewButton = tiersPanel.isActiveAndEnabled;
            }
        }
    }

    public State_Store()
    {
        Id = IdKey;
    }

    /// <summary>
    /// Only AttachStoreData is accepted; any other object leaves the fields as they were. OpenFrom,
    /// Origin and OriginUrl are not copied.
    /// </summary>
    public override void AttachData(object obj)
    {
        if (obj is AttachStoreData storeData)
        {
            OnExitEvent = storeData.OnExit;
            m_StoreTag = storeData.StoreTag;
            m_DisplayOnDemand = storeData.DisplayOnDemand;
            m_ShowViewItemOption = storeData.ShowViewButton;
        }
    }

    protected override void OnEnter()
    {
        // The top bar is hidden before the availability check, so this also happens on the path
        // where OnInitialise pops the state.
        Services.UIManager.TopBarManager.ToggleVisiblity(Id, false);
        if (OnInitialise())
        {
            // base.OnEnter and everything after it run only when the coin packs are ready.
            base.OnEnter();

            Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Items);
            Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);

            new ClientNavigation((ClientNavigation.eSource.iap_store), true).Send();

            if (m_DisplayOnDemand)
            {
                Services.Main.OnDemandManager.ShowPlacement(OnDemandManager.ePlacement.IAPStore);
            }

            MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceChanged;
            // Assigned with = rather than +=, so it replaces any earlier error handler; OnExit
            // sets it back to null.
            Services.StoreFront.OnErrorEvent = OnStoreFailed;

            // A null or empty tag list falls back to BaseOffer.DefaultTags.
            if (m_StoreTag == null || m_StoreTag.Count == 0)
            {
                m_StoreTag = BaseOffer.DefaultTags;
            }

            m_Panel = Services.UIManager.Push<Panel_Store>();
            m_Panel.Initialise(m_StoreTag);
            m_Panel.SetManageSubscriptionButton(false);
            m_Panel.SetRestorePurchaseButton(false);
            m_Panel.SetInfoText(LocalisationKeys.StoreInformation.Localise());
            m_Panel.IsIapStore = true;
            m_Panel.SetNoAdvertBanner();
            m_Panel.ShowSubscriptionBanner(false);
            m_Panel.OnBackPressed += OnBackPressed;
            m_Panel.OnHelpshiftPressed += OnHelpshiftPressed;
            m_Panel.OnItemSelected += OnItemSelected;
            m_Panel.OnViewItemSelected += OnViewItemSelected;
            m_Panel.OnFreeItemSelected += OnFreeItemSelected;

            // These two are added here and removed in OnExit, so entry and exit must stay paired
            // to avoid double handlers.
            Services.StoreFront.PurchaseEventHandler += OnPurchase;
            Services.StoreFront.PurchaseCancelledEventHandler += OnPurchaseCancelled;

            // The link status is fetched fire-and-forget, ahead of craft coin pack purchases,
            // which confirm linking in OnItemSelected.
            Services.UgcMarketplaceController.AccountLinking.GetAccountLinkStatus().Forget();      
            Services.UINavigationHandler.RegisterDelegate(m_Panel, m_Panel.HandleUINavigation);

            Services.LifeClient.StopAvatar();

            Services.QualitySettingsController.RemindUserOfQualitySettings();
        }
    }

    protected override void OnExit()
    {
        // Undoes the preview camera signal first, if a preview set RequiresDressingRoom.
        ReturnFromItemPreview();

        Services.StoreFront.OnErrorEvent = null;
        Services.StoreFront.OnInitialiseCallback = null;
        Services.StoreFront.PurchaseEventHandler -= OnPurchase;
        Services.StoreFront.PurchaseCancelledEventHandler -= OnPurchaseCancelled;

        // m_Panel is set only when OnEnter got past OnInitialise, so the leave navigation metric
        // and the panel teardown happen only for a store that actually opened.
        if (m_Panel != null)
        {
            new ClientNavigation(ClientNavigation.eSource.iap_store, false).Send();
            Services.UINavigationHandler.DeregisterDelegate(m_Panel, m_Panel.HandleUINavigation);
            Services.UIManager.Pop(m_Panel, true);
            m_Panel = null;
        }

        // The exit callback gets true only if a purchase succeeded while the store was open.
        OnExitEvent.AttemptInvoke(m_Purchased);
        MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenanceChanged;
        Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Items);
        Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
        Services.UIManager.TopBarManager.RemoveFromQueue(TopBarManager.Type.Currency);
        Services.UIManager.TopBarManager.ToggleVisiblity(Id, true);
        new UserRetailShopAvacoinsBundles(string.Empty, decimal.Zero, string.Empty, 0, "leave_store").Send();
    }

    protected override void OnSuspend()
    {
        base.OnSuspend();

        Services.UIManager.TopBarManager.ToggleVisiblity(Id, true);

        if (m_Panel != null)
        {
            m_Panel.IsHiddenDueToFullscreen = false;
            m_Panel.Hide(false);
        }
    }

    protected override void OnResume()
    {
        base.OnResume();

        Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Items);
        Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);

        if (m_Panel != null)
        {
            m_Panel.Show(false);
            Services.UIManager.TopBarManager.ToggleVisiblity(Id, false);
            Services.LifeClient.StopAvatar();

            // When resuming after a preview this state pushed, the item and apartment preview
            // states are popped by exact type and the frontend avatar is shown again.
            if (m_PushedShopState)
            {
                m_PushedShopState = false;
                Services.GameStateManager.PopExact<State_ItemPreview>();
                Services.GameStateManager.PopExact<State_ShopApartmentPreview>();
                FrontendController.FrontEndAvatar.gameObject.SetActive(true);
            }
        }
    }

    protected override void OnReset()
    {
        base.OnReset();

        if (m_Panel != null)
        {
            m_Panel.Show(true);
            Services.LifeClient.StopAvatar();
        }
    }

    /// <summary>
    /// Pops from this state's own sub-state machine, whereas the back button pops the whole store
    /// from the owning manager.
    /// </summary>
    public void CloseStateStorePopup() { m_StateMachine.PopExact<State_Store_Popup>(); }

    private void OnBackPressed()
    {
        m_OwningManager.PopExact<State_Store>();
    }

    private static void OnHelpshiftPressed()
    {
        if (Services.Ref.HelpshiftHandler.Exists)
        {
            Services.HelpshiftHandler.ShowHelp(HelpshiftHandler.EntryPoints.IAPStore, true);
        }
    }

    /// <summary>
    /// The store opens only once its coin packs are set up with the platform's store; otherwise the
    /// player is told it is unavailable (or still loading) and the state leaves at once.
    /// </summary>
    private bool OnInitialise()
    {
        if (Services.StoreFront.IsCoinPacksInitialised())
        {
            return true;
        }

        // The popup says Store_Loading while the store front is still initialising, otherwise
        // Store_Unavailable.
        string body = Brivator.Localisation.GetText(Services.StoreFront.IsInitialising() ? "Store_Loading" : "Store_Unavailable");
        PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK, LocalisationKeys.Error.Localise(), body));
        m_OwningManager.PopExact<State_Store>();
        return false;
    }

    private void OnStoreFailed()
    {
        m_OwningManager.PopExact<State_Store>();
    }

    /// <summary>
    /// Offers tagged "craft_coin_packs" are bought only once account linking reports Linked; any
    /// other status ends without a purchase. Other offers are bought straight away.
    /// </summary>
    private static void OnItemSelected(IAPOffer itemData)
    {
        if (itemData.Tag == "craft_coin_packs")
        {
            Services.UgcMarketplaceController.AccountLinking.ConfirmAccountLinked((linkStatus) =>
                                         {
                                             if (linkStatus == Ugc.Marketplace.MarketplaceAccountLinking.AccountLinkStatus.Linked)
                                             {
                                                 Buy();
                                             }
                                         });
        }
        else
        {
            Buy();
        }

        // After starting the purchase, one metric is sent by goody kind, checked in order: items
        // give a bundle event, coins above zero give a coinpack event, and currency keys give a
        // hard-currency event using the first key. Only the first match is sent.
        void Buy()
        {
            Services.StoreFront.PurchaseProduct(itemData, StoreFront.eMetricScope.Store);

            if (itemData.Goody != null)
            {
                if (itemData.Goody.HasItems)
                {
                    new UserRetailShopAvacoinsBundles(itemData.UniqueID, itemData.ItemProduct.metadata.localizedPrice, itemData.ItemProduct.metadata.isoCurrencyCode, itemData.Goody.Items.Count, "immediate_buy_now").Send();
                }
                else if (itemData.Goody.Coins > 0)
                {
                    new UserRetailShopAvacoinsCoinpacks(itemData.UniqueID, itemData.ItemProduct.metadata.localizedPrice, itemData.ItemProduct.metadata.isoCurrencyCode, "select_item").Send();
                }
                else if (itemData.Goody.CurrencyKeys.Count > 0)
                {
                    new UserRetailShopAvacoinsHardCurrency(itemData.UniqueID, itemData.ItemProduct.metadata.localizedPrice, itemData.ItemProduct.metadata.isoCurrencyCode, itemData.Goody.CurrencyKeys[0], "select_item").Send();
                }
            }
        }
    }

    /// <summary>
    /// Opens the offer popup in the sub-state machine. itemData.Goody must be non-null, since its
    /// Items count is read for the metric.
    /// </summary>
    private void OnViewItemSelected(IAPOffer itemData)
    {
        Action<IAPOffer> viewsItems = OnViewPopupItems;

        if(m_ShowViewItemOption == false)
        {
            viewsItems = null;
        }

        m_StateMachine.Push<State_Store_Popup>(new State_Store_Popup.AttachStorePopupData(itemData, viewsItems));

        new UserRetailShopAvacoinsBundles(itemData.UniqueID, itemData.ItemProduct.metadata.localizedPrice, itemData.ItemProduct.metadata.isoCurrencyCode, itemData.Goody.Items.Count, "preview_bundle").Send();
    }

    /// <summary>
    /// Only offers whose goody has items lead to a preview; anything else does nothing.
    /// </summary>
    private void OnViewPopupItems(IAPOffer iapOffer)
    {
        if (iapOffer?.Goody != null && iapOffer.Goody.HasItems)
        {
            OpenShopAsync(iapOffer.UniqueID, iapOffer.Goody.Items).Forget();
        }
    }

    /// <summary>
    /// Items are fetched one at a time, each awaited before the next. Failed fetches and null
    /// results are dropped and the order is kept. For example, three IDs with the second failing
    /// give a two-item preview; if none succeed, only an assert message is raised.
    /// </summary>
    async UniTask OpenShopAsync(string id, List<string> shopItemIds)
    {
        List<ShopItem> shopItems = new List<ShopItem>( shopItemIds.Count );

        foreach(string shopItemId in shopItemIds)
        {
            Future<ShopItem> fetchItemTask = Services.Shop.GetItemAsync(shopItemId, null);
            await fetchItemTask;
            if (fetchItemTask.IsSuccess == true)
            {
                ShopItem shopItem = fetchItemTask.Get();
                if(shopItem != null)
                {
                    shopItems.Add( shopItem );
                }
            }
        }

        if(shopItems.Count == 0)
        {
            DebugAssert.Message("No items to preview");
            return;
        }

        State_ItemPreview.StateData stateData = new State_ItemPreview.StateData(0, shopItems)
        {
            DisableBrandLink = true,
            ViewingOnly = true,
            PreviewedFromSearch = false,
            BackPressed = OnShopBackAction,
            MetricSource = nameof(ClientNavigation.eSource.iap_store)
        };

        // A second guard, applied to the items as the constructed StateData reports them.
        if (stateData.SelectedItems == null || stateData.SelectedItems.Count == 0)
        {
            DebugAssert.Message("No items to preview");
            return;
        }

        // Outside the frontend, the camera is switched once for the preview; the flag stops a
        // second preview from signalling again until ReturnFromItemPreview clears it.
        if (Services.Main.AppState != Main.eAppState.Frontend && RequiresDressingRoom == false)
        {
            RequiresDressingRoom = true;
            Services.CameraManager.SignalEnteringRootState();
            Services.CameraManager.SetFrontendDisplayingFullscreenUICamera();
        }

        // Set before the push so OnResume knows this state owns the preview it must pop.
        m_PushedShopState = true;
        Services.GameStateManager.Push<State_ItemPreview>(stateData);

        MetricsManager.Brivator(
            "shop_iap_item_preview",
            new Dictionary<string, object> { { "unique_id", id } });
    }

    /// <summary>
    /// IDs starting with "jb_coins_" (ordinal match) also open an external page. The claim below
    /// runs for every call, whatever the ID.
    /// </summary>
    private static void OnFreeItemSelected(IAPOffer itemData)
    {
        if(itemData != null && itemData.UniqueID != null && itemData.UniqueID.StartsWith("jb_coins_", StringComparison.Ordinal))
        {
            Application.OpenURL("https://discord.com/invite/creators");
        }

        Services.StoreFront.ClaimFreeProduct(itemData, StoreFront.eMetricScope.Store);
    }

    /// <summary>
    /// The camera is restored only when an item preview is the current state; the top state is then
    /// popped in either case.
    /// </summary>
    private static void OnShopBackAction()
    {
        if (Services.GameStateManager.GetCurrentState<State_ItemPreview>() != null)
        {
            ReturnFromItemPreview();
        }

        Services.GameStateManager.Pop();
    }

    /// <summary>
    /// The flag makes this safe to call repeatedly: the camera gets one exit signal per entering
    /// signal.
    /// </summary>
    private static void ReturnFromItemPreview()
    {
        if (RequiresDressingRoom)
        {
            RequiresDressingRoom = false;
            Services.CameraManager.SignalExitingRootState();
        }
    }

    /// <summary>
    /// Failed purchases are ignored here; only success marks m_Purchased and notifies the IAP
    /// manager.
    /// </summary>
    private void OnPurchase(bool success, IAPOffer iapOffer)
    {
        if (success)
        {
            m_Purchased = true;
            Services.StoreFront.IAPManager.OfferPurchased(iapOffer);
        }
    }

    /// <summary>
    /// Uses the same goody-kind order as Buy, with "cancelled_purchase" as the action.
    /// </summary>
    private static void OnPurchaseCancelled(IAPOffer iapOffer)
    {
        if (iapOffer.Goody != null)
        {
            if (iapOffer.Goody.HasItems)
            {
                new UserRetailShopAvacoinsBundles(iapOffer.UniqueID, iapOffer.ItemProduct.metadata.localizedPrice, iapOffer.ItemProduct.metadata.isoCurrencyCode, iapOffer.Goody.Items.Count, "cancelled_purchase").Send();
            }
            else if (iapOffer.Goody.Coins > 0)
            {
                new UserRetailShopAvacoinsCoinpacks(iapOffer.UniqueID, iapOffer.ItemProduct.metadata.localizedPrice, iapOffer.ItemProduct.metadata.isoCurrencyCode, "cancelled_purchase").Send();
            }
            else if (iapOffer.Goody.CurrencyKeys.Count > 0)
            {
                new UserRetailShopAvacoinsHardCurrency(iapOffer.UniqueID, iapOffer.ItemProduct.metadata.localizedPrice, iapOffer.ItemProduct.metadata.isoCurrencyCode, iapOffer.Goody.CurrencyKeys[0], "cancelled_purchase").Send();
            }
        }
    }

    /// <summary>
    /// Only a change to true (maintenance on) closes the store, popping immediately.
    /// </summary>
    private void OnMaintenanceChanged(bool state)
    {
        if (state)
        {
            m_OwningManager.Pop(immediate: true);
        }
    }

    /// <summary>
    /// Returns true when Steam is not initialised or the store front reports Steam online.
    /// Otherwise it shows a small auto-dismissing popup whose button runs onAcceptPressed, and
    /// returns false.
    /// </summary>
    public static bool CheckIsSteamOnline(Action onAcceptPressed)
    {
        if (SteamManager.Initialized == false || Services.StoreFront.IsSteamOnline())
        {
            return true;
        }

        PopupData popupData = PopupDataFactory.GetMessage(string.Empty,
                           Localisation.GetText("SteamOffline"),
                           LocalisationKeys.Ok.Localise(), onAcceptPressed);

        popupData.VisualStyle = PopupData.Style.eTheme.White;
        popupData.TopData = null;
        popupData.AutoDismiss = true;
        popupData.SetSizeToExtraSmall();
        PopupController.Show(popupData);

        return false;
    }

    /// <summary>
    /// Re-runs the whole OnEnter when Steam is back online; otherwise the store pops itself.
    /// </summary>
    private void OnConfirmSteamOnline()
    {
        if (Services.StoreFront.IsSteamOnline())
        {
            OnEnter();
        }
        else
        {
            m_OwningManager.PopExact<State_Store>();
        }
    }
}
