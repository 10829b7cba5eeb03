/*
 * Drives the shop screen that previews one bundle. The attached data names the bundle item, whose
 * member item IDs are resolved to shop items, sorted, and shown either as a horizontal strip
 * beside a main image or as a vertical grid. OnEnter pushes and wires a Panel_ShopBillboard.
 * RefreshUI rebuilds the resolved list, the description and the view, and ToggleGridView switches
 * panel elements according to m_ShowGridBundle. Scroller cell callbacks and item presses all index
 * into the same sorted list, so that list must be rebuilt before either scroller is refreshed.
 * Purchase and share presses record bundle metrics and hand off to the base class or to other
 * states.
 */
using System.Collections.Generic;
using System.Text;
using Cysharp.Text;
using EnhancedUI.EnhancedScroller;
using Google.Protobuf.Collections;
using JetBrains.Annotations;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;
using GARRAREX.BundlesService;

/// <summary>
/// Overrides OnPurchaseComplete and OnItemPurchaseSuccess to react to the purchase that
/// OnPurchasePressed starts through PurchaseItems.
/// </summary>
public class State_ShopBundlePreview : State_ShopBaseItemDetail
{
    /// <summary>
    /// Set only by AttachData. RefreshUI returns early while it or its PreviewItem is null, which
    /// leaves the panel unfilled.
    /// </summary>
    private AttachmentData m_AttachmentData;
    private Panel_ShopBillboard m_Panel;
    /// <summary>
    /// False selects the main view (main image plus horizontal scroller) and true selects the grid.
    /// RefreshUI and OnResume never reset it, so a rebuilt view keeps the last choice.
    /// </summary>
    private bool m_ShowGridBundle = false;

    /// <summary>
    /// Grid cell descriptors built lazily by ToggleGridView the first time the grid is shown, then
    /// reused. RefreshUI sets this back to null so the cells are rebuilt from the new item list.
    /// </summary>
    [CanBeNull]
    private List<ShopTypeCellData<ShopItem>> m_GridCellData;

    /// <summary>
    /// Reused buffer for the line-separated item names that go into the description.
    /// </summary>
    private readonly StringBuilder m_StringBuilder = new StringBuilder();
    /// <summary>
    /// Bundle members resolved from their IDs and sorted by ItemSort. Scroller cell indices and the
    /// index handed to State_ItemPreview are positions in this list.
    /// </summary>
    private readonly List<ShopItem> m_BundledItems = new List<ShopItem>();

    public State_ShopBundlePreview()
    {
        // The class name is also the key this state uses when hiding and showing the top bar.
        Id = GetType().Name;
    }

    protected override void OnEnter()
    {
        base.OnEnter();

        // Matched by the removal in OnExit.
        MaintenanceMonitor.MaintenanceStatusChangedEventHandler += DefaultMaintenanceHandler;

        var topBarManager = Services.UIManager.TopBarManager;
        topBarManager.ToggleVisiblity(Id, false);

        m_Panel = Services.UIManager.Push<Panel_ShopBillboard>();
        m_Panel.OnBtnBackEvent = OnBackPressed;
        // useClose decides whether the back button or the close button is visible. Both are routed
        // to OnBackPressed, so the behaviour is the same either way.
        m_Panel.BottomBarController.BtnBack.gameObject.SetActive(!m_AttachmentData.useClose);
        m_Panel.OnBtnCloseEvent = OnBackPressed;
        m_Panel.CloseButtonController.gameObject.SetActive(m_AttachmentData.useClose);
        m_Panel.OnBtnPurchaseEvent = OnPurchasePressed;
        m_Panel.OnBtnToggleViewEvent = OnToggleViewPressed;
        m_Panel.OnSharePressed = OnSharePressed;
        m_Panel.OnHorizontalScrollerCellHandling = OnHorizontalScrollerCellHandling;
        m_Panel.OnVerticalScrollerCellHandling = OnVerticalScrollerCellHandling;
        m_Panel.SetBtnToggleViewActive(true);
        m_Panel.SetCustomizable(false);
        m_Panel.SetBtnGiftActive(false);
        m_Panel.SetWishList(false, false, false);
        m_Panel.ShowDefaultPreview();
        m_Panel.SetGalleryImagesActive(false);
        m_Panel.SetPreviewText(Localisation.GetText("ItemsInBundle"));
        m_Panel.SetShare(ShopUtils.ShareSettings.shareEnabled);

        // Runs after the defaults above, so ownership, price and view settings from RefreshUI are
        // applied on top of them.
        RefreshUI();

        // The panel's GameObject is the key for the device back handler, and OnExit deregisters
        // with the same object.
        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);

        CameraManager.SetFrontendDisplayingFullscreenUICamera();
    }

    protected override void OnExit()
    {
        base.OnExit();

        //restore top panel
        var topBarManager = Services.UIManager.TopBarManager;
        topBarManager.ToggleVisiblity(Id, true);

        // Only deregisters and pops when a panel was pushed and its GameObject is still present.
        if (m_Panel != null && m_Panel.gameObject != null)
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
            Services.UIManager.Pop(m_Panel);
        }

        MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= DefaultMaintenanceHandler;
    }

    protected override void OnSuspend()
    {
        base.OnSuspend();

        var topBarManager = Services.UIManager.TopBarManager;
        // While suspended, the top bar is made visible under this Id; OnResume hides it again.
        topBarManager.ToggleVisiblity(Id, true);

        if (m_Panel != null)
        {
            m_Panel.Hide();
        }
    }

    protected override void OnResume()
    {
        base.OnResume();

        var topBarManager = Services.UIManager.TopBarManager;
        topBarManager.ToggleVisiblity(Id, false);

        if (m_Panel != null)
        {
            m_Panel.Show(false);

            if (m_AttachmentData != null)
            {
                // Only the owned case is applied here. The purchase button is not re-enabled when
                // the item is unowned.
                if (Services.User.IsItemOwned(m_AttachmentData.PreviewItem))
                {
                    m_Panel.SetOwned(true);
                    m_Panel.SetBtnPurchaseInteractable(false);
                }

                // Rebuilds the current view while keeping its scroll position.
                ToggleGridView(true);
            }
        }

        CameraManager.SetFrontendDisplayingFullscreenUICamera();
    }

    protected override void OnReset()
    {
        base.OnReset();
        // Re-populates the panel from the current attachment data.
        RefreshUI();
    }

    public override void AttachData(object obj)
    {
        base.AttachData(obj);

        if (obj is AttachmentData)
        {
            // Images of the previously attached bundle are unloaded before the reference is
            // replaced. On the first attach there is no previous data, and the call is skipped.
            m_AttachmentData?.PreviewItem.AdditionalImageParams.UnloadImages(this);
            m_AttachmentData = obj as AttachmentData;
        }
    }

    protected override void OnItemPurchaseSuccess(List<ShopItem> items)
    {
        base.OnItemPurchaseSuccess(items);

        // The first purchased item is taken as the bundle, and its BundleItems count is reported
        // as the number of items included.
        var bundle = items[0];
        BundleMetrics.RecordEvent(BundleMetrics.Purchased, BundleMetrics.GetPriceBanding(bundle.Cost), m_ShowGridBundle ? "grid" : "main", bundle.BundleItems.Count);
        BundleMetrics.RecordEvent(BundleMetrics.SelectedBeforePurchase, BundleMetrics.SelectionCountBeforePurchase.ToString(), BundleMetrics.SelectionPosition.ToString());
        new GARRAREX.Metrics.ShopBundlesPurchased(BundleMetrics.GetPriceBanding(bundle.Cost), m_ShowGridBundle, bundle.ID, bundle.Cost).SetItemsIncluded(bundle.BundleItems.Count).SetSource("Store_Bundles").Send();
        // Reset after being reported, so the next purchase counts its selections from zero.
        BundleMetrics.SelectionCountBeforePurchase = 0;

        m_Panel.SetOwned(true);
        m_Panel.SetBtnPurchaseInteractable(false);
        // Switches to owned and redraws the view in place, keeping the scroll position.
        ToggleGridView(true);
    }

    void RefreshUI()
    {
        // Nothing is shown until data with a PreviewItem has been attached.
        if (m_AttachmentData == null) return;

        if (m_AttachmentData.PreviewItem == null) return;

        m_Panel.SetTitle(m_AttachmentData.PreviewItem.Name);
        // Compares the user's XP level with the item's required level. For example, level 4
        // against a required 5 shows the lock instead of a price and disables buying.
        var isLevelLocked = Services.User.XPLevel < m_AttachmentData.PreviewItem.Level;
        if (isLevelLocked)
        {
            m_Panel.SetLevelLocked(m_AttachmentData.PreviewItem);
        }
        else
        {
            m_Panel.SetPrice(m_AttachmentData.PreviewItem);
        }

        var isOwned = Services.User.IsItemOwned(m_AttachmentData.PreviewItem);

        m_Panel.SetOwned(isOwned);
        // Buying is enabled only when the bundle is neither owned nor level locked.
        m_Panel.SetBtnPurchaseInteractable(!isOwned && !isLevelLocked);

        m_Panel.SetHiddenInfo(m_AttachmentData.PreviewItem.Hidden);
        // Loads additional image 0 asynchronously. OnMainImageLoaded puts it on the panel only if
        // loading succeeded.
        m_AttachmentData.PreviewItem.AdditionalImageParams.LoadImage(0, OnMainImageLoaded);

        m_BundledItems.Clear();
        // Dropping the cached grid cells forces ToggleGridView to rebuild them for the new list.
        m_GridCellData = null;

        var shop = Services.Shop;
        var bundleItems = m_AttachmentData.PreviewItem.BundleItems;
        for (var i = 0; i < bundleItems.Count; i++)
        {
            // IDs for which GetItemSync returns null are skipped, so the list can hold fewer items
            // than BundleItems.
            var item = shop.GetItemSync(bundleItems[i]);
            if (item != null) m_BundledItems.Add(item);
        }

        // Sorting before the description and scrollers are built keeps the text order and the cell
        // indices consistent.
        m_BundledItems.Sort(ItemSort);

        m_StringBuilder.Clear();
        for (var i = 0; i < m_BundledItems.Count; i++)
        {
            m_StringBuilder.AppendLine(m_BundledItems[i].Name);
        }

        // AppendLine ends every name with a line break. The final '\n' is removed so the
        // description does not end with an empty line.
        if (m_StringBuilder.Length > 0 && m_StringBuilder[m_StringBuilder.Length - 1] == '\n')
        {
            m_StringBuilder.Remove(m_StringBuilder.Length - 1, 1);
        }

        // Produces the bundle description, a blank line, the localised heading, then one name per
        // line.
        var description = ZString.Format("{0}\n\n{1}\n{2}", m_AttachmentData.PreviewItem.Description, Localisation.GetText("BundleContains"), m_StringBuilder.ToString());

        m_Panel.SetDescription(description);

        // Passes false so the scroll position is not kept, because the list may have changed.
        ToggleGridView(false);
    }

    void ToggleGridView(bool keepPos)
    {
        // The grid view hides the main image and horizontal strip and clears the time limit and
        // display tags, which are shown only in the main view.
        if (m_ShowGridBundle)
        {
            m_Panel.SetMainImageActive(false);
            m_Panel.SetHorizontalScrollerActive(false);
            m_Panel.SetVerticalScrollerActive(true);
            m_Panel.SetGridBundleSprite(true);
            m_Panel.SetTimeLimit(null);
            m_Panel.HideDisplayTags();

            // Built once per RefreshUI. Later toggles reuse the same descriptors.
            if (m_GridCellData == null)
            {
                m_GridCellData = new List<ShopTypeCellData<ShopItem>>(m_BundledItems.Count);
                var cell = "ShopItemCell";
                // Every grid cell uses the same cell identifier and a fixed 224 by 296 size.
                var size = new Vector2(224, 296);
                for (var i = 0; i < m_BundledItems.Count; i++)
                {
                    m_GridCellData.Add(new ShopTypeCellData<ShopItem>(m_BundledItems[i].ID, cell, size, 1));
                }
            }

            m_Panel.RefreshVerticalScroller(GARRAREXAbstractScrollData.CastToInterface(m_GridCellData), keepPos);
        }
        else
        {
            m_Panel.SetGridBundleSprite(false);
            m_Panel.SetMainImageActive(true);
            m_Panel.SetHorizontalScrollerActive(true);
            m_Panel.SetVerticalScrollerActive(false);

            var item = m_AttachmentData.PreviewItem;
            // The main view shows the bundle's own expiry and display tag. The strip is sized to
            // one cell per resolved item.
            m_Panel.SetTimeLimit(item.m_ExpiryTime);
            m_Panel.SetDisplayTag(item);
            m_Panel.RefreshHorizontalScroller(m_BundledItems.Count, keepPos);
        }
    }

    /// <summary>
    /// Orders by Type, except that when types differ, an item whose Type equals the AreaType index
    /// sorts before any other type. Items of the same type are ordered by Category. For example,
    /// with area item a and non-area item b, planetSortValue = true.CompareTo(false) = 1, which is
    /// negated to -1, so a comes first. Two different non-area types fall back to the Type
    /// comparison.
    /// </summary>
    int ItemSort(ShopItem a, ShopItem b)
    {
        var ret = a.Type.CompareTo(b.Type);
        if (ret != 0)
        {
            var planetSortValue = (a.Type == ShopItemIndex.AreaType.Index()).CompareTo(b.Type == ShopItemIndex.AreaType.Index());
            if (planetSortValue != 0)
            {
                return -planetSortValue;
            }
        }
        else
        {
            ret = a.Category.CompareTo(b.Category);
        }

        return ret;
    }

    void OnMainImageLoaded(bool success, WebPImage webp)
    {
        if (success)
        {
            m_Panel.SetMainImage(webp.Texture);
        }
    }

    void OnHorizontalScrollerCellHandling(EnhancedScrollerCellView cellView, int idx)
    {
        // Cells of any other type are left unconfigured.
        if (cellView is ShopItemSquaredCell cell)
        {
            // idx is a position in m_BundledItems, because the horizontal scroller was sized with
            // its Count.
            ShopItemSquaredCell.Data data = new ShopItemSquaredCell.Data
            {
                Index = idx,
                Item = m_BundledItems[idx],
                OnPressedEvent = OnItemPressed
            };
            cell.Init(data);
        }
    }

    void OnVerticalScrollerCellHandling(EnhancedScrollerCellView cellView, int idx)
    {
        if (cellView is ShopItemCell cell)
        {
            cell.name = m_BundledItems[idx].BundleName;
            cell.InitialiseForBundleItem(m_BundledItems[idx], OnItemPressed);
            // Index is stored on the cell so that a press reported with the cell maps back to the
            // same list position.
            cell.Index = idx;
        }
    }

    void OnItemPressed(int idx)
    {
        PreviewItems(idx);
    }

    /// <summary>
    /// Presses with a null cell are ignored.
    /// </summary>
    void OnItemPressed(ShopBaseCell cell)
    {
        if (cell != null)
        {
            PreviewItems(cell.Index);
        }
    }

    void PreviewItems(int idx)
    {
        BundleMetrics.RecordEvent(BundleMetrics.ItemPressed, idx.ToString(), m_ShowGridBundle ? "grid" : "main");
        // The preview state receives the whole sorted list plus the start index, so it opens at
        // the pressed item within the bundle's contents.
        var data = new State_ItemPreview.StateData(idx, m_BundledItems)
        {
            Bundle = m_AttachmentData.PreviewItem,
            MetricSource = "bundle_preview",
            MetricData = m_AttachmentData.MetricData,
            DisableBrandLink = true
        };
        // Callbacks from this state's attachment data are forwarded to the pushed preview state.
        data.CopyCallbacks(m_AttachmentData);

        m_OwningManager.Push<State_ItemPreview>(data, GARRAREX.StateMachine.PushState.Join);
    }

    void OnPurchasePressed()
    {
        if (m_AttachmentData?.PreviewItem == null) return;

        // Subscription-only bundles open the subscription screen for unsubscribed users instead of
        // starting a purchase.
        if (m_AttachmentData.PreviewItem.Subscription && !Services.User.IsSubscribed)
        {
            Services.GameStateManager.Push<State_Subscription>(new State_Subscription.AttachSubscriptionData(State_Subscription.eEntryLocation.Shop));
            return;
        }

        // The previewed-item metric is sent only when metric data was attached, and its action key
        // is overwritten first.
        if (m_AttachmentData.MetricData != null)
        {
            m_AttachmentData.MetricData[ShopUtils.MetricKeys.Action] = ShopUtils.MetricKeys.BuyItemButton;
            new GARRAREX.Metrics.UserRetailShopItemPreviewed(m_AttachmentData.MetricData).Send();
        }

        BundleMetrics.RecordEvent(BundleMetrics.PurchasedPressed, BundleMetrics.GetPriceBanding(m_AttachmentData.PreviewItem.Cost), m_ShowGridBundle ? "grid" : "main");

        // Buys the bundle as a one-item list, using the scope that GetPurchaseScope chooses for
        // it.
        PurchaseItems(new List<ShopItem> { m_AttachmentData.PreviewItem }, GetPurchaseScope(m_AttachmentData.PreviewItem));
    }

    protected override void OnPurchaseComplete(PurchaseManager.ePurchaseState state, List<ShopItem> shopItems)
    {
        base.OnPurchaseComplete(state, shopItems);

        string action;

        // Maps the result both to an action label for the bundles-store metric and to an action
        // value written into MetricData. Any state other than Success or Cancelled counts as
        // failed.
        switch (state)
        {
            case PurchaseManager.ePurchaseState.Success:
                action = "preview_buy_now";
                m_AttachmentData.MetricData[ShopUtils.MetricKeys.Action] = "buy_item_confirm";
                break;
            case PurchaseManager.ePurchaseState.Cancelled:
                action = "cancelled_purchase";
                m_AttachmentData.MetricData[ShopUtils.MetricKeys.Action] = "buy_item_cancel";
                break;
            default:
                action = "failed_purchase";
                m_AttachmentData.MetricData[ShopUtils.MetricKeys.Action] = "failed_purchase";
                break;
        }

        // Metrics are sent only if the purchase reported items, and the first item is treated as
        // the bundle.
        if (shopItems.Count > 0)
        {
            var shopItem = shopItems[0];
            var selectedIndex = -1;
            var totalCount = -1;

            // Index and count come from the bundle storefront state when the owning manager has
            // one. Otherwise both stay -1.
            var parentState = m_OwningManager.GetState<State_BundleStorefront>();
            if (parentState != null)
            {
                selectedIndex = parentState.CurrentIndex;
                totalCount = parentState.BundleCount;
            }

            new GARRAREX.Metrics.UserRetailShopBundlesStore(shopItem.ID, shopItem.Cost, selectedIndex, totalCount, shopItem.BundleItems.Count, action).Send();
            new GARRAREX.Metrics.UserRetailShopItemPreviewed(m_AttachmentData.MetricData).Send();
        }
    }

    void OnToggleViewPressed()
    {
        // Recorded before the flip, so from the main view the label is to_grid.
        BundleMetrics.RecordEvent(BundleMetrics.ToggleView, m_ShowGridBundle ? "to_main" : "to_grid", m_BundledItems.Count.ToString());
        m_ShowGridBundle = !m_ShowGridBundle;
        ToggleGridView(false);
    }

    void OnBackPressed()
    {
        // Back and close are handed to the callback in the attachment data. This state does not
        // pop itself here.
        m_AttachmentData.BackPressed.AttemptInvoke();
    }

    private void OnSharePressed()
    {
        // Does nothing while sharing is disabled.
        if (ShopUtils.ShareSettings.shareEnabled)
        {
            var categoryKey = "Share_ShopCategory_Bundle";
            var itemKey = "Share_ShopItem_Bundle";
            var title = "Share_ShopItem_NativeTitle";
            var item = m_AttachmentData.PreviewItem;

            // Passes the bundle-specific text keys and picker type to the share call.
            ReferralManager.ShareShopItem(item, categoryKey, itemKey, title, BaseItemPickerData.PickerType.Bundle.ToString());
        
            // A separate analytics event records the item's category, subcategory and hidden flag.
            const string Command = "shop_item_share_pressed";
            var prop = new Dictionary<string, object>();
            prop.Add("item_category", item.CategoryAsString);
            prop.Add("item_subcategory", item.SubcategoryAsString);
            prop.Add("item_hidden", item.Hidden);
            MetricsManager.Lockwood(Command, prop);
        }
    }
}
