/*
 * Runs the bundle storefront screen. Entering pushes the panel under a spinner and queries the
 * bundles service. When the reply arrives, BundleServiceQueriedAsync processes item status,
 * resolves each entry to an unowned shop item and lays the items out as single and double scroller
 * rows; it can also open a deeplinked bundle straight away. m_Bundles is the list that scroll
 * data, cell presses, metrics and the exit report all index into, and currentIndex remembers the
 * last pressed bundle. OnExit nulls m_Panel, and the async path checks for that after each await
 * so it stops touching a closed panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using EnhancedUI.EnhancedScroller;
using Brivator;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.BundlesService;
using GARRAREX.Metrics;
using static GARRAREX.StateMachine;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

public class State_BundleStorefront : State
{
    public State_BundleStorefront()
    {
        // Id also keys the top bar visibility toggles in enter, exit, suspend and resume.
        Id = nameof(State_BundleStorefront);

        // Starts empty so BundleCount and the check in OnExit work before the service replies.
        m_Bundles = new List<ShopItem>();
    }
    
    private Panel_BundleStorefront m_Panel;
    private List<ShopItem> m_Bundles;
    private List<BaseCellData> m_ScrollData;
    private State_Shop.AttachmentData m_AttachedData;
    /// <summary>
    /// Position in m_Bundles of the last pressed bundle; it stays 0 until a cell is pressed, and
    /// the leave_store metric in OnExit reports it.
    /// </summary>
    private int currentIndex = 0;

    public int BundleCount { get { return m_Bundles.Count; } }
    public int CurrentIndex { get { return currentIndex; } }

    public override void AttachData(object obj)
    {
        // A null argument keeps earlier data, and any non-null object that is not an
        // AttachmentData makes the cast throw; OnEnter dereferences m_AttachedData, so data must
        // be attached before entering.
        if (obj != null)
        {
            m_AttachedData = (State_Shop.AttachmentData)obj;
        }
    }

    protected override void OnEnter()
    {
        MaintenanceMonitor.MaintenanceStatusChangedEventHandler += DefaultMaintenanceHandler;

        GARRAREX.Services.UIManager.TopBarManager.ToggleVisiblity(Id, false);
        
        m_Panel = GARRAREX.Services.UIManager.Push<Panel_BundleStorefront>(null, eShowType.SHOW);
        // Close, panel back and the application back delegate registered below all lead to the
        // caller's BackPressed.
        m_Panel.OnClosePressed += m_AttachedData.BackPressed;
        m_Panel.OnBackPressed += m_AttachedData.BackPressed;
        m_Panel.CloseButtonController.gameObject.SetActive(m_AttachedData.useClose);

        // The spinner stays up until bundle status processing finishes in
        // BundleServiceQueriedAsync, or until the state exits.
        GARRAREX.Services.UIManager.PushSpinner(m_Panel.gameObject);

        BundleMetrics.RecordEvent(BundleMetrics.Opened, GARRAREX.Services.UserStats.IAPBought.ToString());

        // The callback can arrive after the state has exited, which BundleServiceQueriedAsync
        // guards against by checking m_Panel.
        GARRAREX.BundlesService.BundlesService.QueryService(OnBundleServiceQueried);

        GARRAREX.Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, () => m_AttachedData.BackPressed.AttemptInvoke());
        GARRAREX.Services.UINavigationHandler.RegisterDelegate(m_Panel, m_Panel.HandleUINavigation);

        GARRAREX.Services.CameraManager.SetFrontendDisplayingFullscreenUICamera();
        GARRAREX.Services.QualitySettingsController.RemindUserOfQualitySettings();
    }
    
    protected override void OnExit()
    {
        if (m_Panel != null)
        {
            GARRAREX.Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
            GARRAREX.Services.UINavigationHandler.DeregisterDelegate(m_Panel, m_Panel.HandleUINavigation);
            // Popping the spinner here covers an exit before the bundle query has finished.
            GARRAREX.Services.UIManager.PopSpinner(m_Panel.gameObject);

            GARRAREX.Services.UIManager.Pop(m_Panel);
            // Nulling the panel is what tells a still-running BundleServiceQueriedAsync to stop
            // after its next await.
            m_Panel = null;
        }

        MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= DefaultMaintenanceHandler;

        GARRAREX.Services.UIManager.TopBarManager.ToggleVisiblity(Id, true);
        
        // Reports the last viewed bundle (index 0 if none was pressed); the count check avoids
        // indexing an empty list when nothing was served.
        if (m_Bundles != null && m_Bundles.Count > 0)
        {
            new UserRetailShopBundlesStore(m_Bundles[currentIndex].ID, m_Bundles[currentIndex].Cost, currentIndex, m_Bundles.Count, m_Bundles[currentIndex].BundleItems.Count, "leave_store").Send();
        }
    }

    protected override void OnResume()
    {
        // The top bar stays hidden while this state is active and is shown again on suspend and
        // exit.
        GARRAREX.Services.UIManager.TopBarManager.ToggleVisiblity(Id, false);

        if (m_Panel != null)
        {
            m_Panel.Show();
        }

        GARRAREX.Services.CameraManager.SetFrontendDisplayingFullscreenUICamera();
    }

    protected override void OnSuspend()
    {
        GARRAREX.Services.UIManager.TopBarManager.ToggleVisiblity(Id, true);

        if (m_Panel != null)
        {
            m_Panel.Hide();
        }
    }

    private void OnBundleServiceQueried(Future<List<BundleServiceData>> future)
    {
        // Forget starts the async processing without awaiting it, so this callback returns at
        // once.
        BundleServiceQueriedAsync(future.Get()).Forget();
    }

    private async UniTask BundleServiceQueriedAsync(List<BundleServiceData> bundleServiceData)
    {
        await ShopUtils.ProcessBundleItemsStatusAsync(bundleServiceData);

        // The state may have exited during the await, leaving m_Panel null.
        if (m_Panel == null)
        {
            return;
        }

        GARRAREX.Services.UIManager.PopSpinner(m_Panel.gameObject);
        
        if (bundleServiceData == null || bundleServiceData.Count == 0)
        {
            // With no bundles the popup's confirm button runs the caller's BackPressed, leaving
            // the store.
            PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Confirm,
                GARRAREX.LocalisationKeys.Error.Localise(),
                Localisation.GetText("BundleShopEmpty"),
                m_AttachedData.BackPressed));

            return;
        }

        // Capacity is only an upper bound because unfound or already owned items are skipped.
        m_Bundles = new List<ShopItem>(bundleServiceData.Count);

        foreach (var bundle in bundleServiceData)
        {
            Future<ShopItem> itemFuture = GARRAREX.Services.Shop.FindByIDAsync(bundle.ItemID);
            // Lookups run one after another, so the order of m_Bundles follows the service's
            // order.
            await itemFuture.ToUniTask();

            ShopItem shopItem = itemFuture.Get();

            if (shopItem != null && !shopItem.IsOwned)
            {
                m_Bundles.Add(shopItem);
            }
        }

        if (m_Panel == null)
        {
            return;
        }

        BundleMetrics.RecordEvent(BundleMetrics.NumberServed, m_Bundles.Count.ToString(), null, m_Bundles.Count);
        // Reset for each visit; CellPressed increments it on each selection.
        BundleMetrics.SelectionCountBeforePurchase = 0;

        GenerateScrollData(m_Bundles);
        m_Panel.Setup(m_Bundles);

        // If every bundle is owned, m_Bundles is empty, GenerateScrollData returns early without
        // setting m_ScrollData, and the scroller is not populated.
        if (m_Bundles.Count > 0)
        {
            var base_list = m_ScrollData.Cast<iEnhancedScrollerCellInformation>().ToList();
            m_Panel.PopulateScroller(base_list, CellHandling);
        }
        
        // Matches IDs case-insensitively and opens only the first match, exactly as if its cell
        // had been pressed.
        if (m_AttachedData != null && !string.IsNullOrEmpty(m_AttachedData.DeeplinkItemID))
        {
            string deeplinkItemID = m_AttachedData.DeeplinkItemID;
            foreach (ShopItem shopItem in m_Bundles)
            {
                if (shopItem.ID.Equals(deeplinkItemID, StringComparison.OrdinalIgnoreCase))
                {
                    CellPressed(shopItem);
                    break;
                }
            }
        }

        GARRAREX.Services.NUXManager.OpenNUX(NUXManager.eActiveProgression.Bundle_Store_Open);
    }

    /// <summary>
    /// cellIdx indexes m_ScrollData, in the same order as the list given to PopulateScroller;
    /// single and double cell views each set themselves up from the row at that index.
    /// </summary>
    private void CellHandling(EnhancedScrollerCellView cellView, int cellIdx)
    {
        {
            if (cellView is BundleSingleCell singleCell)
            {
                singleCell.Setup(m_ScrollData[cellIdx]);
                return;
            }
        }
        
        {
            if (cellView is BundleDoubleCell doubleCell)
            {
                doubleCell.Setup(m_ScrollData[cellIdx]);
            }
        }
    }

    /// <summary>
    /// Builds one row per scroller cell, with the first one or two bundles in single rows and the
    /// rest paired into double rows, so every bundle appears exactly once. With three or fewer
    /// bundles, every bundle gets its own single row.
    /// </summary>
    private void GenerateScrollData(IReadOnlyList<ShopItem> bundles)
    {
        if (bundles == null || bundles.Count == 0)
        {
            return;
        }

        m_ScrollData = new List<BaseCellData>();
        if (bundles.Count <= 3)
        {
            for (int i = 0; i < bundles.Count; i++)
            {
                m_ScrollData.Add(new BundleCellSingle(bundles[i].ID, bundles[i], CellPressed));
            }

            return;
        }

        ShopItem shopItemA = null;
        // An even count of four or more keeps two singles and pairs the remaining even number; for
        // 6 bundles, singles hold 0 and 1 and doubles hold (2,3) and (4,5), making 4 rows.
        if (bundles.Count % 2 == 0)
        {
            for (int i = 0; i < bundles.Count; i++)
            {
                if (i <= 1)
                {
                    m_ScrollData.Add(new BundleCellSingle(bundles[i].ID, bundles[i], CellPressed));
                }
                else
                {
                    if (shopItemA == null)
                    {
                        shopItemA = bundles[i];
                    }
                    else
                    {
                        m_ScrollData.Add(new BundleCellDouble(shopItemA.ID, shopItemA, bundles[i], CellPressed));
                        shopItemA = null;
                    }
                }
            }
        }
        else
        {
            // An odd count of five or more keeps one single and pairs the remaining even number;
            // for 7 bundles, the single holds 0 and doubles hold (1,2), (3,4) and (5,6), making 4
            // rows.
            for (int i = 0; i < bundles.Count; i++)
            {
                if (i == 0)
                {
                    m_ScrollData.Add(new BundleCellSingle(bundles[i].ID, bundles[i], CellPressed));
                }
                else
                {
                    if (shopItemA == null)
                    {
                        shopItemA = bundles[i];
                    }
                    else
                    {
                        m_ScrollData.Add(new BundleCellDouble(shopItemA.ID, shopItemA, bundles[i], CellPressed));
                        shopItemA = null;
                    }
                }
            }
        }
    }

    private void CellPressed(ShopItem item)
    {
        // IndexOf returns the bundle's position in the served list, which is the index used by the
        // metrics and the preview state.
        int itemIndex = m_Bundles.IndexOf(item);

        Dictionary<string, object> metricData = new()
        {
            { ShopUtils.MetricKeys.ItemID, item.ID },
            { ShopUtils.MetricKeys.ItemIndex, itemIndex },
            { ShopUtils.MetricKeys.ItemCount, m_Bundles.Count },
            { ShopUtils.MetricKeys.Category, ShopUtils.CategoryIDBundles },
            { ShopUtils.MetricKeys.Source, ShopUtils.MetricKeys.Bundle },
            { ShopUtils.MetricKeys.ShopType, "none" },
            { ShopUtils.MetricKeys.ShopSubType, "none" },
            { ShopUtils.MetricKeys.NewFlag, item.New },
            { ShopUtils.MetricKeys.RecommendationFlag, item.Recommended },
            { ShopUtils.MetricKeys.Action, ShopUtils.MetricKeys.PreviewItem }
        };

        if (item.Recommended)
        {
            // The recommendation index is added only for recommended items.
            metricData.Add(ShopUtils.MetricKeys.RecommendationIndex, item.RecommendedIndex);
        }

        new UserRetailShopItemPreviewed(metricData).Send();

        // The same metric dictionary is handed to the preview state, so preview events carry this
        // context.
        State_ShopBaseItemDetail.AttachmentData data = new()
        {
            PreviewItem = item,
            CurrentIndex = itemIndex,
            ItemCount = m_Bundles.Count,
            MetricData = metricData
        };

        // Copies the caller's callbacks so the preview can lead back the same way as the
        // storefront.
        data.CopyCallbacks(m_AttachedData);

        BundleMetrics.SelectionPosition = itemIndex;
        // Remembered for the leave_store metric sent in OnExit.
        currentIndex = itemIndex;

        BundleMetrics.RecordEvent(BundleMetrics.Selected, itemIndex.ToString(), BundleMetrics.GetPriceBanding(item.Cost));
        BundleMetrics.SelectionCountBeforePurchase++;

        m_OwningManager.Push<State_ShopBundlePreview>(data);
    }
}
