/*
 * Runs the shop as a root state that hosts its own nested state machine of shop screens. OnEnter
 * resets the shared ShopUtils filter and dirty-item state, loads the frontend configuration and
 * dynamic filters the first time they are missing, sets up the top bar, camera and ducked audio,
 * and then calls ProcessAttachmentData. ProcessAttachmentData reads the AttachmentData stored by
 * AttachData and pushes one child state: an apartment, bundle or item preview, a storefront, or
 * the default shop frontend. It then clears the stored data, so OnResume and OnReset process again
 * only when new data has been attached since. OnExit reverses the top bar, audio and maintenance
 * subscription, and a maintenance signal pops this state.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using GARRAREX.UI;

[KInsert]
public class State_ShopMaster : GameStateWithStateMachine
{
    /// <summary>
    /// Carries deeplink parameters into the shop. ProcessAttachmentData reads Origin, OriginUrl,
    /// Category, Item, ItemId, ItemIds, Items and Index, and hands the whole object to
    /// ShopUtils.GetStateShopDataByDeeplinkID for storefront links.
    /// </summary>
    public class DeeplinkData
    {
        public DeepLinking.Service.eOrigin Origin;
        public string OriginUrl;
        public string Category;
        public string ShopType;
        public string ShopSubtype;

        public ItemPickerCategory ItemPickerCategory;
        public string ItemId;
        public ShopItem Item;
        public List<string> ItemIds;
        public List<ShopItem> Items;
        public int? Index;

        public BrandItem BrandItem;

        public string TabId;
        public List<string> Filters;
    }

    /// <summary>
    /// Payload shared by the shop child states. Callers fill in the metric source, the close
    /// behaviour and metric key/value pairs, and may supply back and purchase callbacks.
    /// </summary>
    public class AttachmentBase
    {
        public string MetricSource { get; set; }
        public Action BackPressed;
        public Action<ShopItem> OnItemPurchased;
        public bool useClose;
        public Dictionary<string, object> MetricData = new Dictionary<string, object>(12);

        public DeeplinkData DeeplinkData;

        /// <summary>
        /// Copies only the two delegates. MetricSource, useClose, MetricData and DeeplinkData stay
        /// as they are, so each child payload built in ProcessAttachmentData sets those itself.
        /// </summary>
        public void CopyCallbacks(AttachmentBase other)
        {
            BackPressed = other.BackPressed;
            OnItemPurchased = other.OnItemPurchased;
        }
    }

    /// <summary>
    /// EntranceType picks the branch in ProcessAttachmentData. Item and Storefront have routes, and
    /// every other value falls through to the shop frontend.
    /// </summary>
    public class AttachmentData : AttachmentBase
    {
        public ShopUtils.eShopEntranceType EntranceType;
    }
    
    /// <summary>
    /// Set by AttachData and cleared at the end of every ProcessAttachmentData path. A non-null
    /// value is the only thing that makes OnResume and OnReset process again.
    /// </summary>
    private AttachmentData m_AttachedData;
    
    public State_ShopMaster() : base()
    {
        Id = "State_ShopMaster";
    }
    
    public static uint sk() { return 3365082659; }
    
    /// <summary>
    /// Any object that is not an AttachmentData, including null, is ignored and the previously
    /// stored data is kept.
    /// </summary>
    public override void AttachData(object obj)
    {
        var data = obj as AttachmentData;
        if (data != null)
            m_AttachedData = data;
    }
    
    protected override void OnEnter()
    {
        base.OnEnter();
        new ClientNavigation(ClientNavigation.eSource.shop, true).Send();
        // Each entry starts with no dirty items and an empty filter map. OnExit clears the items
        // again and sets the filter map to null.
        ShopUtils.DirtyItems.Clear();
        ShopUtils.CurrentFilters = new Dictionary<string, ShopUtils.ShopSettings>();

        // Frontend data is loaded lazily and kept in static ShopUtils fields, so later entries
        // skip this block once it succeeds.
        if (ShopUtils.ShopFrontendData == null)
        {
            Services.Configuration.GetValue("ShopFrontend_V2", out ShopFrontend frontendData);

            // On missing or empty frontend data, OnEnter returns here. The top bar, audio,
            // maintenance subscription and child state push that follow do not run for this entry.
            if (frontendData.Frontend == null || frontendData.Frontend.Length == 0)
            {
                DebugAssert.Message("Shop Frontend data is missing or empty. Check the configuration for ShopFrontend.");
                return;
            }
            
            // Categories are deserialised before the restricted entry data is built from the
            // frontend array. ShopConfig is filled only when it is still null.
            ItemPickerCategoryData.DeserialiseCategories(frontendData.Categories);
            ShopUtils.ShopFrontendData = new ShopUtils.ShopFrontendRestrictedEntryData(frontendData.Frontend);
            if (ShopUtils.ShopConfig == null)
            {
                ShopUtils.ShopConfig = new ShopUtils.ShopConfigData(frontendData.Config);
            }
        }

        // Dynamic filters are parsed once. If GetRestrictedEntry returns null they stay null and
        // the lookup is tried again on the next entry.
        if (ShopUtils.DynamicFilters == null)
        {
            var shopFilters = ShopFilters.GetRestrictedEntry();
            if (shopFilters is not null)
            {
                ShopUtils.DynamicFilters = ShopUtils.DynamicFilter.ParseDynamicFilters(shopFilters.DynamicFilters);
            }
        }
        
        Services.UIManager.TopBarManager.AddToQueue(TopBarManager.Type.Shop);
        State_ShopItemViewer.ResetFocus();

        Services.CameraManager.GetCamera(CameraSystem2.eCameraType.Frontend).DisableLookAtComponentIfAttached();
        // Music and ambient audio are unmuted and then ducked. OnExit, OnSuspend and OnPause
        // remove the duck, and OnResume applies it again.
        Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
        Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Scene);
        Services.AudioManager.DuckMusicAndAmbient(this);

        // Paired with the unsubscribe in OnExit, so the handler is only live while this state is
        // on the stack.
        MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceStatusChanged;
        // Pushes the first child state, which is a deeplink target or the frontend, before the
        // camera is told a root state is being entered.
        ProcessAttachmentData();
        Services.CameraManager.SignalEnteringRootState();
        // Adds one to the "store" daily task on every entry into the shop.
        TaskManager.UpdateDailyTasks("store", 1);
    }

    protected override void OnExit()
    {
        base.OnExit();
        new ClientNavigation(ClientNavigation.eSource.shop, false).Send();
        ShopUtils.ResetAreaAndAttribution();
        ShopUtils.DirtyItems.Clear();
        ShopUtils.CurrentFilters = null;

        Services.UIManager.TopBarManager.RemoveFromQueue(TopBarManager.Type.Shop);
        Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
        Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Scene);
        Services.AudioManager.UnDuckMusicAndAmbient(this);

        MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenanceStatusChanged;
        // Exit re-enables the frontend avatar. The live third-person camera is restored only when
        // the app state is Live.
        FrontendController.FrontEndAvatar.gameObject.SetActive(true);
        if (Services.Main.AppState == Main.eAppState.Live)
            Services.CameraManager.SetLiveThirdPersonCamera(false);
        Services.CameraManager.SignalExitingRootState();
    }

    protected override void OnResume()
    {
        // The fullscreen UI camera is set before base.OnResume runs. The equip popup is closed and
        // the shop top bar is queued again.
        Services.CameraManager.SetFrontendDisplayingFullscreenUICamera();
        base.OnResume();
        Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
        Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Scene);
        Services.AudioManager.DuckMusicAndAmbient(this);
        State_ShopItemViewer.ToggleEquipPopup(false);
        Services.UIManager.TopBarManager.AddToQueue(TopBarManager.Type.Shop);

        // we have to do a second data process on a resume if the attachment data is not null
        // this is due to an issue with the deeplink into the shop master when the app is killed
        // we currently always process on enter, additionally we have attachment data for a reason (deeplinks) so there should
        // not be an issue with double processing if we check the attachment data is not null
        if (m_AttachedData != null)
        {
            ProcessAttachmentData();
        }
    }

    /// <summary>
    /// Suspend and pause both unmute and remove the ducking. The audio is ducked again only in
    /// OnResume or on a fresh OnEnter.
    /// </summary>
    protected override void OnSuspend()
    {
        base.OnSuspend();
        Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
        Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Scene);
        Services.AudioManager.UnDuckMusicAndAmbient(this);
    }

    protected override void OnPause()
    {
        base.OnPause();
        Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
        Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Scene);
        Services.AudioManager.UnDuckMusicAndAmbient(this);
    }
    
    protected override void OnReset()
    {
        // Reset is called when any of the side states are popped. This should ony happen when we go into
        // a side state from the frontend.

        // If there is no attachment data, we can assume that we have come back from a side state into
        // the frontend state and do not need to process again.
        base.OnReset();
        if (m_AttachedData != null)
            ProcessAttachmentData();
    }
    
    /// <summary>
    /// Builds the payload for the child state. With no attached data a fresh AttachmentData is
    /// used, and it always ends in the frontend push at the bottom.
    /// </summary>
    private void ProcessAttachmentData()
    {
        AttachmentData finalData = m_AttachedData ?? new AttachmentData();
        var data = finalData;
        // A BackPressed callback supplied by the caller is kept. Only a missing one defaults to
        // OnBackPressed, which pops inside this shop.
        data.BackPressed ??= OnBackPressed;
        if (m_AttachedData is not null)
        {
            // Each successful branch pushes exactly one state, clears m_AttachedData and returns.
            // A break means the link could not be resolved, and control falls through to the shop
            // frontend.
            switch (m_AttachedData.EntranceType)
            {
                case ShopUtils.eShopEntranceType.Item:
                    // A ready ShopItem wins over ItemId. A failed ItemId lookup breaks to the
                    // frontend, while a null Item with an empty ItemId leaves item null and moves
                    // on to the list handling below.
                    ShopItem item = null;
                    // We can have a deeplink for a single Item OR deeplink for a List of items
                    // The list will default to pointing to a list for now
                    if (m_AttachedData.DeeplinkData.Item != null)
                    {
                        item = m_AttachedData.DeeplinkData.Item;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(m_AttachedData.DeeplinkData.ItemId))
                        {
                            if (!TryGetShopItemForDeeplink(m_AttachedData.DeeplinkData.ItemId, out item))
                                break;
                        }
                    }

                    if (item is not null)
                    {
                        // The apartment category is checked before IsBundle, so an apartment item
                        // always opens the apartment preview even if it is flagged as a bundle.
                        if (item.Category == ShopItemIndex.ApartmentCategory.Index())
                        {
                            // The child receives a fresh DeeplinkData that holds only OriginUrl.
                            // The scope becomes ShopApartmentMarketingFeed for a MarketingFeed
                            // origin, Profile for a Profile origin, and ShopApartment otherwise.
                            State_ShopBaseItemDetail.AttachmentData apartmentAttachedData = new State_ShopBaseItemDetail.AttachmentData
                            {
                                PreviewItem = item,
                                CurrentIndex = 0, // hardcoded as we may not have the options to actually set the items list
                                ItemCount = 1,
                                DeeplinkData = new DeeplinkData(),
                                PurchasingScope = GetPurchaseScopeForOrigin(m_AttachedData.DeeplinkData.Origin, PurchaseManager.eScope.ShopApartment),
                                useClose = true,
                                MetricSource = "deeplink_shop_apartment",
                            };
                            apartmentAttachedData.MetricData.Add(ShopUtils.MetricKeys.Category, "deeplink");
                            apartmentAttachedData.MetricData.Add(ShopUtils.MetricKeys.ItemID, item.ID);
                            apartmentAttachedData.DeeplinkData.OriginUrl = m_AttachedData?.DeeplinkData?.OriginUrl;

                            // We need to make sure we carry over any callbacks that had been specified for the attached data
                            apartmentAttachedData.CopyCallbacks(finalData);
                            m_StateMachine.Push<State_ShopApartmentPreview>(apartmentAttachedData);

                            m_AttachedData = null;
                            return;
                        }

                        // The bundle preview follows the same pattern, with the ShopBundles scope
                        // and the "deeplink_shop_bundles" metric source.
                        if (item.IsBundle)
                        {
                            State_ShopBaseItemDetail.AttachmentData bundleAttachedData = new State_ShopBaseItemDetail.AttachmentData
                            {
                                PreviewItem = item,
                                CurrentIndex = 0, // hardcoded as we may not have the options to actually set the items list
                                ItemCount = 1,
                                DeeplinkData = new DeeplinkData(),
                                PurchasingScope = GetPurchaseScopeForOrigin(m_AttachedData.DeeplinkData.Origin, PurchaseManager.eScope.ShopBundles),
                                useClose = true,
                                MetricSource = "deeplink_shop_bundles"
                            };

                            // We need to make sure we carry over any callbacks that had been specified for the attached data
                            bundleAttachedData.CopyCallbacks(finalData);

                            bundleAttachedData.MetricData.Add(ShopUtils.MetricKeys.ItemID, item.ID);
                            bundleAttachedData.MetricData.Add(ShopUtils.MetricKeys.Category, "deeplink");
                            bundleAttachedData.DeeplinkData.OriginUrl = m_AttachedData?.DeeplinkData?.OriginUrl;
                            m_StateMachine.Push<State_ShopBundlePreview>(bundleAttachedData);

                            m_AttachedData = null;
                            return;
                        }

                        // for individual items just pass a single "IT_" item id
                        int defaultIndex = 0;
                        // A plain item is wrapped in a one-element list with index 0, so
                        // State_ItemPreview shows it like a one-entry list.
                        List<ShopItem> singleItem = new() { item };

                        State_ItemPreview.StateData deeplinkItemPreview = new State_ItemPreview.StateData(defaultIndex, singleItem, null)
                        {
                            DeeplinkData = new DeeplinkData(),
                            PurchasingScope = GetPurchaseScopeForOrigin(m_AttachedData.DeeplinkData.Origin, PurchaseManager.eScope.Shop),
                            useClose = true,
                            MetricSource = "deeplink_shop_item",
                        };

                        // We need to make sure we carry over any callbacks that had been specified for the attached data
                        deeplinkItemPreview.CopyCallbacks(finalData);
                        deeplinkItemPreview.MetricData.Add(ShopUtils.MetricKeys.ItemID, item.ID);
                        deeplinkItemPreview.MetricData.Add(ShopUtils.MetricKeys.Category, "deeplink");
                        deeplinkItemPreview.DeeplinkData.OriginUrl = m_AttachedData?.DeeplinkData?.OriginUrl;

                        m_StateMachine.Push<State_ItemPreview>(deeplinkItemPreview);
                        m_AttachedData = null;
                        return;
                    }

                    // Case where we are deeplinking to a list of items in the shop
                    int defaultDeeplinkIndex = 0;
                    // The list case starts at Index when it is present, otherwise 0. The index is
                    // not range-checked here.
                    if (m_AttachedData.DeeplinkData.Index.HasValue)
                    {
                        defaultDeeplinkIndex = m_AttachedData.DeeplinkData.Index.Value;
                    }
                    
                    List<ShopItem> shopItems = null;
                    // Non-empty ItemIds take precedence over Items. Ids that fail to resolve are
                    // logged and skipped. For example, ids a, b, c with b unknown give the list
                    // [a, c], where Index 1 selects c. Only when no id resolves does the code
                    // break to the frontend.
                    if (m_AttachedData.DeeplinkData.ItemIds?.Count > 0)
                    {
                        if (m_AttachedData.DeeplinkData.ItemIds != null && !TryGetShopItemListForDeeplink(m_AttachedData.DeeplinkData.ItemIds, out shopItems))
                        {
                            break;
                        }
                    }
                    else if (m_AttachedData.DeeplinkData.Items?.Count > 0)
                    {
                        shopItems = m_AttachedData.DeeplinkData.Items;
                    }

                    if (shopItems is not null)
                    {
                        // Unlike the single-item path, no DeeplinkData or ItemID metric is set,
                        // and only the Category metric is recorded.
                        State_ItemPreview.StateData deeplinkItemPreview = new State_ItemPreview.StateData(defaultDeeplinkIndex, shopItems, null)
                        {
                            PurchasingScope = GetPurchaseScopeForOrigin(m_AttachedData.DeeplinkData.Origin, PurchaseManager.eScope.Shop),
                            useClose = true,
                            MetricSource = "deeplink_items"
                        };
                        deeplinkItemPreview.CopyCallbacks(finalData);
                        deeplinkItemPreview.MetricData.Add(ShopUtils.MetricKeys.Category, "deeplink");

                        m_StateMachine.Push<State_ItemPreview>(deeplinkItemPreview);
                        m_AttachedData = null;
                        return;
                    }
                    break;

                case ShopUtils.eShopEntranceType.Storefront:
                    // For storefront links, Category is the deeplink id. An empty id or an unknown
                    // id, where the lookup returns null, falls through to the shop frontend.
                    var storefront = m_AttachedData.DeeplinkData.Category;
                    if(!string.IsNullOrEmpty(storefront))
                    {
                        var shopData = ShopUtils.GetStateShopDataByDeeplinkID(storefront, m_AttachedData.DeeplinkData);
                        if (shopData is not null)
                        {
                            shopData.CopyCallbacks(finalData);
                            shopData.useClose = true;

                            // An ordinal match with the bundles category id routes to
                            // State_BundleStorefront with the ShopBundles scope. Every other
                            // category opens State_Shop with the Shop scope.
                            if (shopData.ItemPickerCategory.Id.Equals(ShopUtils.CategoryIDBundles, StringComparison.Ordinal))
                            {
                                shopData.PurchasingScope = GetPurchaseScopeForOrigin(m_AttachedData.DeeplinkData.Origin, PurchaseManager.eScope.ShopBundles);
                                m_StateMachine.Push<State_BundleStorefront>(shopData);
                            }
                            else
                            {
                                shopData.PurchasingScope = GetPurchaseScopeForOrigin(m_AttachedData.DeeplinkData.Origin, PurchaseManager.eScope.Shop);
                                m_StateMachine.Push<State_Shop>(shopData);
                            }

                            m_AttachedData = null;
                            return;
                        }
                    }
                    break;
            }
        }
        
        // Here m_AttachedData is either null, so DeeplinkData becomes null on the fresh payload,
        // or an unresolved link that is the same object as finalData, so the assignment keeps its
        // own DeeplinkData.
        finalData.DeeplinkData = m_AttachedData?.DeeplinkData;
        m_StateMachine.Push<State_ShopFrontend>(finalData);
        m_AttachedData = null;
    }

    /// <summary>
    /// Entering maintenance pops exactly this shop state from the owning manager. Leaving
    /// maintenance does nothing.
    /// </summary>
    void OnMaintenanceStatusChanged(bool inMaintenance)
    {
        if (inMaintenance)
            m_OwningManager.PopExact<State_ShopMaster>();
    }

    /// <summary>
    /// A MarketingFeed origin maps Shop, ShopApartment and ShopBundles to their marketing-feed
    /// variants and leaves other scopes unchanged. A Profile origin always gives Profile, and any
    /// other origin returns intendedScope. For example, (Profile, ShopBundles) gives Profile.
    /// </summary>
    public static PurchaseManager.eScope GetPurchaseScopeForOrigin(DeepLinking.Service.eOrigin deeplinkOrigin, PurchaseManager.eScope intendedScope)
    {
        return deeplinkOrigin switch
        {
            DeepLinking.Service.eOrigin.MarketingFeed => intendedScope switch
            {
                PurchaseManager.eScope.Shop => PurchaseManager.eScope.ShopMarketingFeed,
                PurchaseManager.eScope.ShopApartment => PurchaseManager.eScope.ShopApartmentMarketingFeed,
                PurchaseManager.eScope.ShopBundles => PurchaseManager.eScope.ShopBundlesMarketingFeed,
                _ => intendedScope
            },
            DeepLinking.Service.eOrigin.Profile => PurchaseManager.eScope.Profile,
            _ => intendedScope
        };
    }

    /// <summary>
    /// Handles the logic for getting the ShopItem by its ItemID
    /// </summary>
    /// <param name="id">The id of the shop item we are searching for</param>
    /// <param name="item">The item found, if we don't find it we return false and leave this as null</param>
    /// <returns>True if we find the item.</returns>
    private static bool TryGetShopItemForDeeplink(string id, out ShopItem item)
    {
        // Looks the item up synchronously through the shop service. A null result is logged under
        // the "DeepL" tag with the id, and the method returns false.
        item = Services.Shop.GetItemSync(id);
        if (item is null)
        {
            LogService.LogError("DeepL", ZString.Format("Failed to find the item with the ItemID in the deeplink: {0}", id));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true when at least one id resolves, keeping the order of the resolved items. A
    /// duplicate id adds the same item twice.
    /// </summary>
    private static bool TryGetShopItemListForDeeplink(ICollection<string> ids, out List<ShopItem> items)
    {
        items = new(ids.Count);
        foreach (string itemID in ids)
        {
            if(TryGetShopItemForDeeplink(itemID, out ShopItem item))
                items.Add(item);
        }
        return (items.Count > 0);
    }

    /// <summary>
    /// Back pops only the top inner shop state while the nested machine holds more than one state.
    /// At one or fewer, the whole shop master is popped from the owning manager.
    /// </summary>
    private void OnBackPressed()
    {
        if (m_StateMachine.StateCount > 1)
        {
            m_StateMachine.Pop();
        }
        else
        {
            m_OwningManager.Pop();
        }
    }
}
