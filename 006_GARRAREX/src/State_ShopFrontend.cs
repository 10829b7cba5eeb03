/*
 * Runs the shop's landing screen. On entry it picks one of two panel layouts depending on whether
 * ShopFrontendLayout loads. It then builds one cell per category from the ShopUtils frontend
 * entries that DisplayCategory accepts. Pressing a cell records which section was entered and
 * pushes the matching child state. OnResume uses that section to decide which badges to refresh,
 * then clears it, which also re-enables cell presses. Sale, new and expiring-offer badges come
 * from ShopUtils, the wish list and the IAP manager, and search runs through SwagSE behind a
 * cancellable spinner.
 */
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Tutorial;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;
using GARRAREX.BundlesService;
using GARRAREX.ConfigurationClasses;
using TutorialManager = GARRAREX.Tutorial.TutorialManager;

public class State_ShopFrontend : GARRAREX.State
{
    private Panel_ShopFrontendBase m_Panel;
    /// <summary>
    /// Accepted in AttachData only when the object's exact type is State_ShopMaster.AttachmentData.
    /// It supplies callbacks, deeplink data and the back handler.
    /// </summary>
    private State_ShopMaster.AttachmentData m_AttachedData;

    /// <summary>
    /// Category data in the order the cells were created. Badge refreshes look entries up here by
    /// ID.
    /// </summary>
    private List<ShopFrontendCategoryData> m_FrontendCategoryData;

    /// <summary>
    /// True when the layout data loaded and the second panel was pushed. It is passed to
    /// DisplayCategory to filter categories.
    /// </summary>
    private bool IsShopV2 { get; set; }
    /// <summary>
    /// ID of the category whose child state was pushed. While it is non-empty, further cell presses
    /// are rejected; OnResume clears it.
    /// </summary>
    private string SectionEntered { get; set; }
    public State_ShopFrontend()
    {
        Id = "State_ShopFrontend";
    }

    public override void AttachData(object obj)
    {
        base.AttachData(obj);
        // The GetType equality test rejects null and also rejects subclasses of the attachment
        // type.
        if (obj != null && obj.GetType() == typeof(State_ShopMaster.AttachmentData))
        {
            m_AttachedData = (State_ShopMaster.AttachmentData) obj;
        }
    }

    protected override void OnEnter()
    {
        // A successful layout load selects Panel_ShopFrontend2; otherwise the original panel is
        // used. Both are handled through the shared base type.
        if (ShopFrontendLayout.LoadData())
        {
            m_Panel = Services.UIManager.Push<Panel_ShopFrontend2>();
            IsShopV2 = true;
        }
        else
        {
            m_Panel = Services.UIManager.Push<Panel_ShopFrontend>();
            IsShopV2 = false;
        }
        m_Panel.OnCellPressed = OnCellPressed;
        m_Panel.OnBackPressed = OnBackPressed;
        
        ShopUtils.DirtyItems.Clear();
        m_Panel.OnSearchPressed = OnSearchPressed;
        m_Panel.Initialise();

        // Create Frontend Cell Data
        m_FrontendCategoryData = new List<ShopFrontendCategoryData>(ShopUtils.ShopFrontendData.Length);
        for (int i = 0; i < ShopUtils.ShopFrontendData.Length; ++i)
        {
            ShopUtils.ShopFrontendRestrictedEntryData.FrontendEntry shopEntry = ShopUtils.ShopFrontendData.Entries[i];
            string categoryId = ShopUtils.ShopFrontendData.Entries[i].Id;

            // Categories rejected by DisplayCategory get neither a cell nor a data entry. The
            // default ignoreEntriesCheck skips the membership search, which these entries would
            // pass anyway.
            if (!DisplayCategory(categoryId, IsShopV2))
            {
                continue;
            }

            // Defaults to a delegate that always reports no expiring offers. Only the Avacoins
            // category is given the IAP manager's offer-alert check.
            var hasExpiringOffers = new ShopFrontendCategoryData.HasExpiringOffersDelegate(() => false);
            if (categoryId.Equals(ShopUtils.CategoryIDAvacoins, System.StringComparison.Ordinal))
            {
                hasExpiringOffers = new ShopFrontendCategoryData.HasExpiringOffersDelegate(Services.StoreFront.IAPManager.ShowOfferAlerts);
            }

            State_Shop.AttachmentData stateShopData;
            // Always show Avacoins and Marketplace as categories, even if no items are available.
            if (categoryId.Equals(ShopUtils.CategoryIDAvacoins, System.StringComparison.Ordinal) || categoryId.Equals(ShopUtils.CategoryIDMarketplace, System.StringComparison.Ordinal))
            {
                // Fixed categories get no shop state data and no sale or new flags.
                ShopFrontendCategoryData fixedCategoryData = ShopUtils.ShopFrontendData.GetShopFrontendCategoryData(i, null, false, false, hasExpiringOffers);

                m_FrontendCategoryData.Add(fixedCategoryData);
                m_Panel.CreateCell(fixedCategoryData);
            }
            else
            {
                // Create State_Shop.AttachmentData if shop category has items available.
                stateShopData = ShopUtils.GetStateShopDataByIndex(i);

                // Categories without state data are dropped from the frontend.
                if (stateShopData != null)
                {
                    // Each category's state data inherits this state's callbacks and deeplink data
                    // before it is stored in its cell.
                    stateShopData.CopyCallbacks(m_AttachedData);
                    stateShopData.DeeplinkData = m_AttachedData.DeeplinkData;
                    bool hasSaleItems = CategoryHasSaleItems(shopEntry);
                    bool hasNewItems = CategoryHasNewItems(shopEntry);

                    ShopFrontendCategoryData categoryData = ShopUtils.ShopFrontendData.GetShopFrontendCategoryData(i, stateShopData, hasSaleItems, hasNewItems, null);
                    m_FrontendCategoryData.Add(categoryData);
                    m_Panel.CreateCell(categoryData);
                }
            }
        }

        // Cells are finalised once, after every accepted category has been added.
        m_Panel.FinaliseCells();
        m_Panel.SetSaleDiscountBanners();

        // Show the flash sale if the Dealmaster panel is not open or about to be opened.
        if (!TutorialManager.IsTutorialActive && !Services.Main.OnDemandManager.ShowPlacement(Brivator.OnDemandManager.ePlacement.Shop_Launch))
        {
            Services.PurchaseManager.FlashSale.Show(GARRAREX.Sales.FlashSale.eScope.ShopOpen);
        }

        new GARRAREX.Metrics.UserRetailShopOpened().Send();

        // The panel GameObject keys the back delegate, and OnExit deregisters with the same
        // object.
        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);
        CameraManager.SetFrontendDisplayingFullscreenUICamera();

        // Reads m_FrontendCategoryData, so it must run after the loop that fills it.
        ProcessExpiringSoonBadges();
    }

    protected override void OnExit()
    {
        // Cancels any pending search before the panel is popped.
        SwagSE.CancelSwagSearch();
        if (m_Panel)
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
            Services.UIManager.Pop(m_Panel);
            // Cleared so the panel checks in OnSuspend and OnResume skip a popped panel.
            m_Panel = null;
        }
    }

    protected override void OnSuspend()
    {
        base.OnSuspend();
        if (m_Panel)
        {
            m_Panel.Hide(true);
        }
    }

    protected override void OnResume()
    {
        base.OnResume();

        // bundles often change while in a different sub-state.
        // check for updated status when resuming from a section.
        if (SectionEntered == ShopUtils.CategoryIDBundles)
        {
            // Forget starts the async refresh without waiting, so its badge update lands only
            // after the status check completes.
            ProcessBundleBadges().Forget();
        }

        // wishlist also changes.
        ProcessWishlistBadges();

        // expiring labels need to be refreshed on resume.
        ProcessExpiringSoonBadges();

        // clean up.
        SectionEntered = null;

        if (m_Panel)
        {
            m_Panel.Show(false);

            // Sale banners are redrawn only when SalesData flags them for refresh.
            if (SalesData.RefreshSaleBanners)
            {
                m_Panel.SetSaleDiscountBanners();
            }

            // Hides the search bar if SwagSE has been disabled since the panel was shown.
            if (!SwagSE.IsEnabled)
            {
                m_Panel.BottomBarController.HideSearchBar();
            }
        }

        CameraManager.SetFrontendDisplayingFullscreenUICamera();
    }

    private async Cysharp.Threading.Tasks.UniTask ProcessBundleBadges()
    {
        // Matches the first category whose ID contains the bundles ID, ignoring case, rather than
        // requiring an exact match.
        ShopFrontendCategoryData data = m_FrontendCategoryData.Find((ShopFrontendCategoryData entry) => entry.ID.Contains(ShopUtils.CategoryIDBundles, System.StringComparison.OrdinalIgnoreCase));
        if (data != null)
        {
            await ShopUtils.ProcessBundleItemsStatusAsync(BundlesService.BundleData);
            bool isNew = ShopUtils.NewBundleItemsAvailable;
            bool isSale = ShopUtils.SaleBundleItemsAvailable;

            // Badges are redrawn only when either flag actually changed.
            if (data.IsNew != isNew || data.IsSale != isSale)
            {
                data.IsNew = isNew;
                data.IsSale = isSale;
                m_Panel.UpdateBadges(data);
            }
        }
    }

    private void ProcessWishlistBadges()
    {
        ShopFrontendCategoryData data = m_FrontendCategoryData.Find((ShopFrontendCategoryData entry) => entry.ID.Contains(ShopUtils.CategoryIDWishlist, System.StringComparison.OrdinalIgnoreCase));
        if (data != null)
        {
            // Both flags are false when no wish list manager exists.
            bool isNew = Ref.WishListManager.Exists && Services.WishListManager.NewItemsAvailable;
            bool isSale = Ref.WishListManager.Exists && Services.WishListManager.OnSaleItemsAvailable;

            if (data.IsNew != isNew || data.IsSale != isSale)
            {
                data.IsNew = isNew;
                data.IsSale = isSale;
                m_Panel.UpdateBadges(data);
            }
        }
    }

    private void ProcessExpiringSoonBadges()
    {
        foreach (ShopFrontendCategoryData data in m_FrontendCategoryData)
        {
            // Only the two fixed categories are checked, and UpdateBadges runs only when their
            // delegate currently reports expiring offers.
            if (data.ID.Equals(ShopUtils.CategoryIDAvacoins, System.StringComparison.Ordinal) || data.ID.Equals(ShopUtils.CategoryIDMarketplace, System.StringComparison.Ordinal))
            {
                if (data.HasExpiringOffers())
                {
                    m_Panel.UpdateBadges(data);
                }
            }
        }
    }

    private void OnSearchPressed(string searchTerm)
    {
        // Search terms that fail validation are dropped without any feedback here.
        if (SwagSE.ValidateSearch(searchTerm) == SwagSE.eDenialType.NoFailure)
        {
            // The spinner is keyed to the panel object. Cancelling it cancels the search, and
            // SearchResults pops it.
            Services.UIManager.PushSpinnerWithCancel(m_Panel.gameObject, OnSearchSpinnerCancel);
            SwagSE.SwagSearch(searchTerm, SearchResults);
        }
    }

    private static void OnSearchSpinnerCancel()
    {
        SwagSE.CancelSwagSearch();
    }

    private void SearchResults(SwagSE.SearchResult results)
    {
        // Popped first so that no result path leaves the spinner up.
        Services.UIManager.PopSpinner(m_Panel.gameObject);

        //Check search is still enabled
        if (!SwagSE.IsEnabled)
        {
            m_Panel.BottomBarController.HideSearchBar();
        }
        else if (SwagSE.SearchCancelled || SwagSE.SearchInProgress)
        {
            // A cancelled or still-running search is ignored. When search is disabled, this check
            // is skipped and the results are still handled below.
            return;
        }

        if (results != null && results.IsValid)
        {
            // Valid results open the search state with the full search type, a till icon and the
            // Shop label, carrying this state's callbacks.
            State_Shop.AttachmentData searchData = ShopUtils.GetSearchStateShopData(results, SwagSE.eSearchType.All, "sprite://Common/till_icon", "Shop");
            searchData.CopyCallbacks(m_AttachedData);

            m_OwningManager.Push<State_ShopSearch>(searchData);
        }
        else
        {
            SwagSE.DisplaySearchFailure();
        }
    }

    private void OnBackPressed()
    {
        // Back is handed to the callback in the attachment data.
        m_AttachedData.BackPressed.AttemptInvoke();
    }

    private void OnCellPressed(ShopFrontendCategoryData data)
    {
        // Rejects a second press while a child section is open, until OnResume clears
        // SectionEntered.
        if (!string.IsNullOrEmpty(SectionEntered))
        {
            LogService.LogWarning(ZString.Format("OnCellPressed called when in section {0}", SectionEntered));
            return;
        }

        // Pass forward any deeplink data.
        if (data.ShopStateData != null)
        {
            data.ShopStateData.DeeplinkData = m_AttachedData.DeeplinkData;
        }

        // A category can name an on-demand placement to show as it opens.
        if (!string.IsNullOrEmpty(data.PlacementName))
        {
            Services.Main.OnDemandManager.ShowPlacement(data.PlacementName);
        }

        new GARRAREX.Metrics.UserRetailShopCategorySelected(data.ID).Send();

        // Set before pushing so that OnResume knows which section was left.
        SectionEntered = data.ID;
        // Avacoins, bundles and marketplace open dedicated states. Every other category opens
        // State_Shop with its own data.
        if (data.ID.Equals(ShopUtils.CategoryIDAvacoins, System.StringComparison.Ordinal))
        {
            new GARRAREX.Metrics.UserRetailShopAvacoinsOpen("retail_shop").Send();
            m_OwningManager.Push<State_Store>();
        }
        else if (data.ID.Equals(ShopUtils.CategoryIDBundles, System.StringComparison.Ordinal))
        {
            m_OwningManager.Push<State_BundleStorefront>(data.ShopStateData);
        }
        else if (data.ID.Equals(ShopUtils.CategoryIDMarketplace, System.StringComparison.Ordinal))
        {
            m_OwningManager.Push<States.Marketplace.State_Marketplace>();
        }
        else
        {
            m_OwningManager.Push<State_Shop>(data.ShopStateData);
        }
    }

    /// <summary>
    /// Entries backed by a database type ask ShopUtils. Otherwise, the wish list and bundles have
    /// dedicated flags, and any other ID reports no sale. A null entry raises a debug assertion
    /// message and returns false.
    /// </summary>
    private static bool CategoryHasSaleItems(ShopUtils.ShopFrontendRestrictedEntryData.FrontendEntry entry)
    {
        if (entry == null)
        {
            GARRAREX.DebugAssert.Message("CategoryHasSaleItems: entry is null.");
            return false;
        }

        if (!string.IsNullOrEmpty(entry.DBTypeName))
        {
            return ShopUtils.HasSaleItems(entry.DBTypeName);
        }

        switch (entry.Id)
        {
            case ShopUtils.CategoryIDWishlist:
                return Ref.WishListManager.Exists && Services.WishListManager.OnSaleItemsAvailable;

            case ShopUtils.CategoryIDBundles:
                return ShopUtils.SaleBundleItemsAvailable;

        }

        return false; //We don't know what this is
    }

    /// <summary>
    /// Follows the same decision order as CategoryHasSaleItems, but uses the new-item flags.
    /// </summary>
    private static bool CategoryHasNewItems(ShopUtils.ShopFrontendRestrictedEntryData.FrontendEntry entry)
    {
        if (entry == null)
        {
            GARRAREX.DebugAssert.Message("CategoryHasNewItems: entry is null.");
            return false;
        }

        if (!string.IsNullOrEmpty(entry.DBTypeName))
        {
            return ShopUtils.HasNewItems(entry.DBTypeName);
        }

        switch (entry.Id)
        {
            case ShopUtils.CategoryIDWishlist:
                return Ref.WishListManager.Exists && Services.WishListManager.NewItemsAvailable;
            case ShopUtils.CategoryIDBundles:
                return ShopUtils.NewBundleItemsAvailable;
        }

        return false;
    }

    /// <summary>
    /// Checks in order: disabled in the v2 layout, wish list outside v2, subscription gated by its
    /// feature setting, then presence in the frontend entries unless ignoreEntriesCheck is true.
    /// For example, the wish list with shopV2 false returns false, a subscription category returns
    /// AllowFeature's answer even when ignoreEntriesCheck is false, and an unknown ID with
    /// ignoreEntriesCheck false returns false after the loop.
    /// </summary>
    public static bool DisplayCategory(string categoryId, bool shopV2, bool ignoreEntriesCheck = true) 
    {
        if (shopV2 && ShopFrontendLayout.IsCategoryDisabled(categoryId))
        {
            return false;
        }

        if (!shopV2 && categoryId.Equals(ShopUtils.CategoryIDWishlist, System.StringComparison.Ordinal))
        {
            return false;
        }

        if (categoryId.Equals(ShopUtils.CategoryIDSubscription, System.StringComparison.Ordinal))
        {
            return GARRAREX.RestrictedEntries.SubscriptionSettings.AllowFeature();
        }
        
        if (ignoreEntriesCheck)
        {
            return true;
        }

        foreach (ShopUtils.ShopFrontendRestrictedEntryData.FrontendEntry frontendEntry in ShopUtils.ShopFrontendData.Entries)
        {
            if (frontendEntry.Id == categoryId)
            {
                return true;
            }
        }

        return false;
    }
}
