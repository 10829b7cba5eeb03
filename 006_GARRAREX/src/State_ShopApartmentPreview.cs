/*
 * Runs the shop detail screen for one apartment item. OnEnter pushes a billboard panel, connects
 * its buttons to the handlers below and calls RefreshUI, which fills in price or level lock,
 * ownership, wishlist, gift state and the image gallery from m_Data.PreviewItem. Images load
 * asynchronously: each loaded image fills its gallery slot, and the one at m_MainImageIdx also
 * becomes the main image and starts a 4.5-second rotation timer that steps through the list.
 * Purchases go through the base class; on success the panel switches to owned and offers to enter
 * the apartment once it is among the owned apartments. OnExit unloads the images, removes the back
 * handler and pops the panel.
 */
using Cysharp.Text;
using Brivator;
using GARRAREX;
using GARRAREX.BundlesService;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using static GARRAREX.StateMachine;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

public class State_ShopApartmentPreview : State_ShopBaseItemDetail
{
    Panel_ShopBillboard m_Panel;
    string m_BundleId;
    /// <summary>
    /// Index into AdditionalImageParams.ImageList of the image shown large; it also picks which of
    /// the three gallery slots is highlighted.
    /// </summary>
    int m_MainImageIdx;
    /// <summary>
    /// Created once, on the first RefreshUI, and left stopped until a main image is ready to show.
    /// </summary>
    Timer m_TimerImageRotation;

    #region State

    public State_ShopApartmentPreview()
    {
        // Id is the type name, used as the key when this state hides or shows the top bar.
        Id = GetType().Name;
    }

    protected override void OnEnter()
    {
        // base.OnEnter is not called, so the maintenance handler is subscribed here, and OnExit
        // removes it.
        MaintenanceMonitor.MaintenanceStatusChangedEventHandler += DefaultMaintenanceHandler;
        UIManager.TopBarManager.ToggleVisiblity(Id, false);

        m_Panel = UIManager.Push<Panel_ShopBillboard>(null, eShowType.SHOW, eLetterboxStyle.NONE, "", false);
        m_Panel.OnBtnBackEvent = OnBackPressed;
        // The back and close buttons are mutually exclusive, depending on useClose, and both route
        // to OnBackPressed.
        m_Panel.BottomBarController.BtnBack.gameObject.SetActive(!m_Data.useClose);

        m_Panel.OnBtnCloseEvent = OnBackPressed;
        m_Panel.CloseButtonController.gameObject.SetActive(m_Data.useClose);

        m_Panel.OnBtnPurchaseEvent = OnPurchasePressed;
        m_Panel.OnBtnVisitEvent = OnVisitPressed;
        m_Panel.OnBtnQuickJoinEvent = OnQuickJoinPressed;
        m_Panel.OnBtnGiftEvent = OnGiftPressed;
        m_Panel.OnBtnGalleryEvent = OnGalleryImagePressed;
        m_Panel.OnSharePressed = OnSharePressed;
        m_Panel.OnBtnWishlistEvent = OnWishlistPressed;
        // These are defaults; RefreshUI later sets gift interactability and wishlist visibility
        // from the item itself.
        m_Panel.SetBtnGiftActive(true);
        m_Panel.SetBtnGiftInteractable(true);
        m_Panel.SetBtnToggleViewActive(false);
        m_Panel.SetHorizontalScrollerActive(false);
        m_Panel.SetVerticalScrollerActive(false);
        m_Panel.SetMainImageActive(true);
        m_Panel.SetGalleryImagesActive(true);
        m_Panel.SetPreviewText(Localisation.GetText("Preview"));
        m_Panel.SetShare(ShopUtils.ShareSettings.shareEnabled);
        m_Panel.SetWishList(false, false);

        if (m_Data.MetricData != null)
        {
            // The action key is written into the caller's metric dictionary before the preview
            // event is sent.
            m_Data.MetricData[ShopUtils.MetricKeys.Action] = ShopUtils.MetricKeys.PreviewItem;
            new UserRetailShopItemPreviewed(m_Data.MetricData).Send();
        }

        RefreshUI();

        // The panel's GameObject is the key for the device back button; OnExit deregisters with
        // the same key.
        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed, true);
    }

    protected override void OnResume()
    {
        base.OnResume();
        UIManager.TopBarManager.ToggleVisiblity(Id, false);

        if (m_Panel != null)
        {
            m_Panel.Show(true);
            if (m_Data != null)
            {
                // Re-checks ownership on return from another state, for example a purchase flow;
                // it can only switch the panel to owned, never back.
                if (Services.User.IsItemOwned(m_Data.PreviewItem, false))
                {
                    m_Panel.SetOwned(true);
                    m_Panel.SetBtnPurchaseInteractable(false);
                }
            }
        }
    }

    protected override void OnSuspend()
    {
        base.OnSuspend();
        UIManager.TopBarManager.ToggleVisiblity(Id, true);

        if (m_Panel != null)
        {
            m_Panel.Hide(false, false);
        }
    }

    protected override void OnExit()
    {
        DisposeImages();
        UIManager.TopBarManager.ToggleVisiblity(Id, true);

        // A destroyed Unity object compares equal to null, so a panel that is already gone is
        // neither deregistered nor popped.
        if (m_Panel != null && m_Panel.gameObject != null)
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
            UIManager.Pop(m_Panel, true);
        }

        MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= DefaultMaintenanceHandler;
    }

    protected override void OnReset()
    {
        base.OnReset();
        RefreshUI();
    }

    public override void AttachData(object obj)
    {
        // base.AttachData already casts obj and stores it in m_Data before the comparison below.
        base.AttachData(obj);

        if (obj != null)
        {
            var data = (AttachmentData)obj;
            if (m_Data != null)
            {
                if (m_Data.PreviewItem.ID != data.PreviewItem.ID)
                {
                    DisposeImages();
                }
            }
            m_Data = data;
        }
    }
    #endregion

    #region Event Handlers

    protected override async void OnItemPurchaseSuccess(List<ShopItem> items)
    {
        // The base records metrics and dirty items and invokes the caller's OnItemPurchased for
        // each item.
        base.OnItemPurchaseSuccess(items);
        if (m_Panel == null)
        {
            return;
        }

        // PurchaseItems in this state always passes a one-item list, so the first entry is the
        // apartment just bought.
        var item = items[0];

        m_Panel.SetOwned(true);
        m_Panel.SetBtnPurchaseInteractable(false);
        m_Panel.ShowEnterApartmentPreview(true);

        // Returns false while the owned-apartment list does not yet contain the purchase; the
        // local handler then removes itself on the first update and retries the prompt once.
        bool ownsApartment = AttemptPromptJoinApartment(item);
        if (!ownsApartment)
        {
            void OnOwnedApartmentsUpdated()
            {
                OwnedApartments.OwnedApartmentsUpdated -= OnOwnedApartmentsUpdated;
                AttemptPromptJoinApartment(item);
            }

            OwnedApartments.OwnedApartmentsUpdated += OnOwnedApartmentsUpdated;
        }
    }
    #region View Helpers
    private void RefreshUI()
    {
        var item = m_Data?.PreviewItem;
        if (item == null)
        {
            return;
        }

        m_Panel.SetTitle(item.Name);
        m_Panel.SetDescription(item.Description);
        // For example, at XP level 5 an item of level 8 is locked, which shows the lock instead of
        // the price and disables purchase.
        var levelLocked = Services.User.XPLevel < item.Level;

        if (m_Data.ViewingOnly)
        {
            m_Panel.HidePrice();
        }
        else if (levelLocked)
        {
            m_Panel.SetLevelLocked(item);
        }
        else
        {
            m_Panel.SetPrice(item);
        }

        m_Panel.SetDisplayTag(item);
        m_BundleId = BundlesService.IsApartmentInBundle(item.ID);

        bool ownsIt = Services.User.IsItemOwned(item, false);
        m_Panel.SetOwned(ownsIt);
        // Purchase stays enabled only when the item is not owned, not level-locked, not view-only
        // and not hidden.
        m_Panel.SetBtnPurchaseInteractable(!(ownsIt || levelLocked || m_Data.ViewingOnly || item.Hidden));

        if (Services.WishListManager.IsFeatureEnabled)
        {
            // The wishlist button shows only for items that are not owned, not hidden and not
            // bundles.
            m_Panel.SetWishList(!ownsIt && !item.Hidden && !item.IsBundle, item.IsWishListed);
        }
        else
        {
            m_Panel.SetWishList(false, false);
        }


        // Hidden, free, bundle and view-only items can never be gifted; any other non-giftable
        // case gets a tooltip instead of a disabled button.
        if (item.Hidden || item.IsFree || item.IsBundle || m_Data.ViewingOnly)
        {
            m_Panel.SetBtnGiftInteractable(false);
        }
        else if (item.CanGiftItem() == PurchaseManager.eGiftable.YES)
        {
            m_Panel.SetBtnGiftInteractable(true);
        }
        else
        {
            m_Panel.SetBtnGiftToolTip();
        }

        m_Panel.SetHiddenInfo(item.Hidden);
        m_Panel.SetTimeLimit(item.m_ExpiryTime);

        m_Panel.ShowEnterApartmentPreview(ownsIt);

        if (item.AreaParams != null)
        {
            // When AreaParams is null the customizable flag is left as the panel had it.
            m_Panel.SetCustomizable(item.AreaParams.HasFeature("paintable"));
        }

        // A refresh always starts the gallery from the first image.
        m_MainImageIdx = 0;

        UpdateGalleyImageScale();

        if (m_TimerImageRotation == null)
        {
            m_TimerImageRotation = new Timer(4.5f, OnImageRotationTimer, Timer.eMode.TimeDelta);
            m_TimerImageRotation.Stop();
        }

        // These need to be set to a neutral state first.
        m_Panel.SetMainImageLoading();
        m_Panel.SetGalleryImagesLoading();
        // OnImageLoaded is called once per image; this instance is the owner later passed to
        // UnloadImages in DisposeImages.
        item.AdditionalImageParams.LoadAllImages(OnImageLoaded, this);
    }

    void OnImageLoaded(bool success, WebPImage webp)
    {
        // Results for images that are not in the current item's list, or that failed, are ignored.
        int index = m_Data.PreviewItem.AdditionalImageParams.ImageList.IndexOf(webp);
        if (index >= 0 && success)
        {
            // Only the image at the current main index starts the rotation timer; the others just
            // fill their gallery slot.
            if (index == m_MainImageIdx)
            {
                m_Panel.SetMainImage(webp.Texture);
                m_TimerImageRotation.Start();
            }

            m_Panel.SetGalleryImage(webp.Texture, index);
        }
    }

    void DisposeImages()
    {
        if (m_Data != null)
        {
            m_Data.PreviewItem?.AdditionalImageParams.UnloadImages(this);
        }
    }

    bool AttemptPromptJoinApartment(ShopItem item)
    {
        // Matches the purchased shop item's ID against the owned apartments; true means the enter
        // prompt was shown.
        HeaderData apartment = OwnedApartments.FindOwnedApartment(x => x.shopItem != null && x.shopItem.ID == item.ID);
        if (apartment == null)
        {
            return false;
        }


        // OK on this CancelOK popup calls EnterPromptSuccess, which travels while skipping the
        // in-scene check.
        PopupController.ShowMessage(
            PopupDataFactory.eButtonType.CancelOK,
            item.Name,
            Localisation.GetText("ApartmentPurchasedEnter"),
            EnterPromptSuccess,
            null,
            true
        );

        return true;
    }

    void OnImageRotationTimer(Timer timer)
    {
        var item = m_Data?.PreviewItem;
        if (item?.AdditionalImageParams?.ImageList != null)
        {
            // Wraps around, for example with three images index 2 becomes 3, which is not below
            // Count, so it resets to 0.
            m_MainImageIdx++;
            if (m_MainImageIdx >= item.AdditionalImageParams.ImageList.Count)
            {
                m_MainImageIdx = 0;
            }

            RefreshMainImage();
        }
    }

    void RefreshMainImage()
    {
        if (m_Panel == null || m_Data == null)
        {
            return;
        }
        var item = m_Data.PreviewItem;

        if (item != null && item.AdditionalImageParams != null && item.AdditionalImageParams.ImageList != null)
        {
            // Callers keep the index below Count: the timer wraps it and gallery presses check the
            // upper bound.
            WebPImage webP = item.AdditionalImageParams.ImageList[m_MainImageIdx];
            // An image that is still loading leaves the previous main image in place, and the
            // timer is not started from here.
            if (webP.State == WebPImage.eState.READY)
            {
                m_Panel.SetMainImage(webP.Texture);
                m_TimerImageRotation.Start();
                UpdateGalleyImageScale();
            }
        }
    }

    void UpdateGalleyImageScale()
    {
        if (m_Panel == null)
        {
            return;
        }

        // The gallery has three fixed slots; only the slot equal to m_MainImageIdx gets true, so
        // any index above 2 highlights none.
        for (int i = 0; i < 3; ++i)
        {
            m_Panel.SetGalleryImageScale(i == m_MainImageIdx, i);
        }
    }
    #endregion

    void OnPurchasePressed()
    {
        if (m_Data.PreviewItem != null)
        {
            // Subscription items cannot be bought by non-subscribers; they are sent to the
            // subscription screen instead.
            if (m_Data.PreviewItem.Subscription && !Services.User.IsSubscribed)
            {
                var location = State_Subscription.eEntryLocation.Shop;
                var data = new State_Subscription.AttachSubscriptionData(location, null);
                Services.GameStateManager.Push<State_Subscription>(data);
            }
            else
            {
                // The scope may differ from the attached one, because GetPurchaseScope can replace
                // it from configuration.
                PurchaseItems(new List<ShopItem> { m_Data.PreviewItem }, GetPurchaseScope(m_Data.PreviewItem));
            }
        }
    }

    protected override void OnPurchaseComplete(PurchaseManager.ePurchaseState state, List<ShopItem> shopItems)
    {
        base.OnPurchaseComplete(state, shopItems);
        if (state == PurchaseManager.ePurchaseState.Success)
        {
            // A purchased item is owned, so the wishlist button is hidden.
            m_Panel.SetWishList(false, false);

            TriggerMetrics();
        }
    }

    /// <summary>
    /// Sent on every successful purchase made from this screen, to both AppsFlyer and Firebase.
    /// </summary>
    void TriggerMetrics()
    {
        var appsFlyer = GARRAREXMetrics.GetPlatform(Brivator.Metrics.GARRAREXMetrics.Platform.AppsFlyer);
        appsFlyer.SendAppEvent("af_purchase_first_apartment", null, true);

        var firebase = GARRAREXMetrics.GetPlatform(Brivator.Metrics.GARRAREXMetrics.Platform.Firebase);
        firebase.SendAppEvent("fb_purchase_first_apartment", null, true);
    }

    void OnGiftPressed()
    {
        if (m_Data.PreviewItem != null)
        {
            // Gifting uses the attached scope directly, without the GetPurchaseScope override used
            // for buying.
            GiftItem(m_Data.PreviewItem, m_Data.PurchasingScope, m_Panel, m_Panel.GiftBtnRectTransform);
        }
    }

    private void OnSharePressed()
    {
        if (ShopUtils.ShareSettings.shareEnabled)
        {
            string categoryLoc = "Share_ShopCategory_Apartment";
            string itemLoc = "Share_ShopItem_Apartment";
            string nativeLoc = "Share_ShopItem_NativeTitle";

            ShopItem item = m_Data.PreviewItem;
            // Shares with the apartment localisation keys and the Area picker type, then logs a
            // metric with the item's category, subcategory and hidden flag.
            ReferralManager.ShareShopItem(item, categoryLoc, itemLoc, nativeLoc, BaseItemPickerData.PickerType.Area.ToString(), true);

            string eventName = "shop_item_share_pressed";
            Dictionary<string, object> metrics = new Dictionary<string, object>();
            metrics.Add("item_category", item.CategoryAsString);
            metrics.Add("item_subcategory", item.SubcategoryAsString);
            metrics.Add("item_hidden", item.Hidden);

            MetricsManager.Brivator(eventName, metrics);
        }
    }

    void OnWishlistPressed()
    {
        var item = m_Data.PreviewItem;
        if (item == null)
        {
            return;
        }
        
        bool inList = item.IsWishListed;

        // Adding is blocked at the wishlist limit and shows a tooltip; removing is always
        // attempted.
        if (!inList && Services.WishListManager.ReachedLimit)
        {
            Panel_TextTooltip.Spawn(m_Panel.BtnWishListRectT, m_Panel, string.Empty, Localisation.GetText("Wishlist_ReachLimit_Tooltip"));
        }
        else
        {
            // Metrics source must be set before AddItem or RemoveItem so that the change is
            // attributed to this screen.
            Services.WishListManager.SetupMetricsData("apartment_preview", m_Data.MetricSource);

            var success = inList ? Services.WishListManager.RemoveItem(item) : Services.WishListManager.AddItem(item);
            if (success)
            {
                // The panel and feedback update only when the manager reports success, showing the
                // new, flipped state.
                m_Panel.SetWishList(true, !inList, true);
                WishListManager.ShowFeedback(!inList);
            }
        }

        
    }

    void EnterPromptSuccess() => TravelToScene(true);
    void OnVisitPressed() => TravelToScene();

    /// <summary>
    /// Does nothing unless the player owns an apartment made from this shop item; it then joins
    /// that instance as a user space under its owner.
    /// </summary>
    void TravelToScene(bool ignoreEntryCheck = false)
    {
        HeaderData apartment = OwnedApartments.FindOwnedApartment(x => x.shopItem != null && x.shopItem.ID == m_Data.PreviewItem.ID);
        if (apartment != null)
        {
            // The leave intention is set before the travel state is pushed.
            LifeClient.LeaveAreaEvent.Set(LifeClient.LeaveAreaEvent.eIntention.travel);
            State_BeginTraveling.PushNew(new State_BeginTraveling.SceneJoinData()
            {
                AreaId = apartment.areaInstanceId,
                OwnerId = apartment.ownerId,
                SpaceType = AreaData.Types.eSpaceType.User,
                IgnoreInSceneCheck = ignoreEntryCheck,
                TravelIntentContext = TravelIntentUtils.Context.apartment_preview
            });
        }
    }

    async void OnQuickJoinPressed()
    {
        MetricsManager.Brivator("shop_apartment_preview", new Dictionary<string, object>() { { "item_id", m_Data.PreviewItem.ID } });

        var areaPath = m_Data.PreviewItem.AreaParams.AreaPath;
        LifeClient.eSceneListResponse response;
        var areaList = new List<Area>();

        var tcs = new TaskCompletionSource<bool>();
        // Asks for up to 20 scenes for the item's area path, sorted by "Rating" from offset 0; it
        // counts as a success only with a Success response and a non-empty list.
        Services.LifeClient.RequestSceneList(areaPath, "Rating", 20, 0,
        (_areaList, _response, _jsonData, _lObject) =>
        {
            bool success = _response == LifeClient.eSceneListResponse.Success && _areaList != null && _areaList.Count > 0;
            if (success)
            {
                areaList = _areaList;
                response = _response;
            }
            tcs.SetResult(success);
        }, null, false);
        await tcs.Task;

        // If the above fails, show anyway.
        if (!tcs.Task.Result)
        {
            // The second request drops the sort key; tcs is replaced, so the check below reads the
            // result of this attempt.
            tcs = new TaskCompletionSource<bool>();
            Services.LifeClient.RequestSceneList(areaPath, null, 20, 0,
            (_areaList, _response, _jsonData, _lObject) =>
            {
                bool success = _response == LifeClient.eSceneListResponse.Success && _areaList != null && _areaList.Count > 0;
                if (success)
                {
                    areaList = _areaList;
                    response = _response;
                }
                tcs.SetResult(success);
            }, null, false);
            await tcs.Task;
        }

        if (tcs.Task.Result)
        {
            LifeClient.LeaveAreaEvent.Set(LifeClient.LeaveAreaEvent.eIntention.travel);

            // The int overload of Random.Range excludes its maximum, so with 20 results the index
            // is 0 to 19.
            var area = areaList[UnityEngine.Random.Range(0, areaList.Count)];

            State_BeginTraveling.PushNew(new State_BeginTraveling.SceneJoinData()
            {
                AreaId = area.areaId,
                OwnerId = area.ownerId,
                SpaceType = m_Data.PreviewItem.AreaParams.SpaceType,
                TravelIntentContext = TravelIntentUtils.Context.apartment_preview
            });
        }
        else
        {
            PopupController.ShowMessage(PopupDataFactory.eButtonType.Continue, "",
                Localisation.GetText("SFSSceneListError"), null, null, false);
        }
    }
    void OnGalleryImagePressed(int idx)
    {
        var item = m_Data?.PreviewItem;
        // Only the upper bound is checked; the index comes from the panel's gallery buttons.
        if (item?.AdditionalImageParams?.ImageList != null && idx < item.AdditionalImageParams.ImageList.Count)
        {
            m_MainImageIdx = idx;
            RefreshMainImage();
        }
    }

    void OnBackPressed()
    {
        // Leaving is left to the caller through its BackPressed callback; this state does not pop
        // itself.
        m_Data.BackPressed.AttemptInvoke();
    }
    #endregion
}
