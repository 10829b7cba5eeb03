/*
 * Runs one shop category screen: it pushes Panel_Shop, builds the tabs from the "Shopfronts"
 * config and the filter setup from the ShopFilters entry, then gives a ShopItemPickerDataHolder an
 * ItemPickerData whose route starts at the attached category. Filtering completes through the
 * static BaseItemPickerDataHolder events: OnItemDataBeginFiltering shows a spinner, and
 * OnItemDataFiltered runs OnInitialFilter for the first result or OnDataRefresh after a tab,
 * filter, sort, gender or ownership change, each handler unsubscribing itself. Results are
 * flattened into m_CategoryData (the category tree, following m_Expanded) and
 * m_CurrentItemCellData (the item grid). The user's ShopSettings are kept in
 * ShopUtils.CurrentFilters under the category id, and work that must wait until this state resumes
 * is queued on m_ResumeActions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using EnhancedUI.EnhancedScroller;
using Inventory.Interfaces;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using static GARRAREX.RestrictedEntries;
using static GARRAREX.StateMachine;
using GARRAREX.Tutorial;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using States.ItemPicker;
using UI.Overhaul.Panel.Shop;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Several members are virtual or protected for subclasses, and GetSearchResult shows that
/// State_ShopSearch derives from this class. The constructor sets IsUnique to false, so more than
/// one instance may exist on the state stack.
/// </summary>
public class State_Shop : State {
    #region Sorting Overrides

    /// <summary>
    /// Maps a parent category id to the order its children should appear in. GetChildrenCategories
    /// applies it through SortByList whenever its sort flag is set, which is every tree except
    /// Brands. Children missing from the list go after the listed ones, sorted by id.
    /// </summary>
    private static readonly Dictionary<string, List<string>> CatSortOverrides = new() {
        {"TypeAvakin", new List<string>() {"Top", "Bottoms", "Outfit", "Dress", "Footwear", "Swimwear", "Sleepwear", "Accessory", "Hairstyles", "Features", "Cosmetics", "CosmeticsFacepaintM", "Tattoo"}},
    };

    #endregion

    /// <summary>
    /// Id of the tutorial category that BuildTutorialData puts first under Clothing. SetTutorialTag
    /// also places it on the first item cell.
    /// </summary>
    private const string TutorialId = "ShopTutorial";
    /// <summary>
    /// Id of the sale tab. It is compared against config tab ids, used for the tab ProcessSalesTab
    /// appends, and matched as a toggle filter id in CalculateRestrictedFilters.
    /// </summary>
    private const string TabIdSales = "sale";
    /// <summary>
    /// Spinner key. PushSpinner pushes it and OnInitialFilter / OnDataRefresh pop it, so one key
    /// matches each begin/finish pair of a filter pass.
    /// </summary>
    private const string DataRefreshId = "DataRefresh";

    /// <summary>
    /// Tabs built by BuildTabData. It is not assigned when the Shopfronts config lookup fails.
    /// Selection is kept in each entry's Selected flag.
    /// </summary>
    private List<ShopTabData> m_TabData;
    /// <summary>
    /// Index into m_TabData of the selected tab. ProcessShopTab and OnTabChanged set it, and
    /// ActiveTab and UpdateFilters read it.
    /// </summary>
    private int m_CurrentTab = 0;
    /// <summary>
    /// True when the config gave a "sale" tab or ProcessSalesTab appended one. BuildFilters only
    /// offers the sale toggle when it is set.
    /// </summary>
    private bool m_SaleTabExists = false;
    protected AttachmentData m_AttachedData;
    protected Panel_Shop m_Panel;
    protected ShopItemPickerDataHolder m_DataHolder;
    /// <summary>
    /// Route below the root category still to be restored, root excluded. Deeplink processing or
    /// PrepareForRefresh fills it, and RegeneratePath replays it and then sets it to null.
    /// </summary>
    private List<ItemPickerCategory> m_TempRouteCache;
    /// <summary>
    /// Rows of the category scroller, made by RecurseTree as a depth-first list. Cell index n maps
    /// to entry n.
    /// </summary>
    protected List<ShopCellBaseData> m_CategoryData;
    /// <summary>
    /// Cell data for the item grid, filled by ListItems. A cell's Index matches both this list and
    /// the list GenerateShopItemList returns.
    /// </summary>
    protected List<ShopCellBaseData> m_CurrentItemCellData;
    /// <summary>
    /// True only when the root category has at least one item and every item is of the area type.
    /// In that case ListItems makes apartment cells and presses open the apartment preview.
    /// </summary>
    protected bool m_AllAreasItems;
    /// <summary>
    /// Holds the user's currency filters while a currency tab replaces them in m_ShopSettings.
    /// RestoreCurrencyFilter copies them back.
    /// </summary>
    private List<ShopItem.Types.eCostType> m_StoredCostTypes = new();

    #region Catalog Specific Data

    /// <summary>
    /// NONE until Initialise first reads the user's config. After that it holds MALE or FEMALE and
    /// OnGenderClick flips it.
    /// </summary>
    protected ShopItem.eGender m_Gender = ShopItem.eGender.NONE;
    private const string SaleIcon = "local://Shop/sale";
    private const string NewIcon = "local://Shop/new";
    private const string CurrencyIcon = "local://Shop/currency";
    private const string ColorIcon = "local://Shop/colour";
    private const string MaterialIcon = "local://Shop/material";
    private const string PatternIcon = "local://Shop/pattern";
    private const string BrandsIcon = "local://Shop/brand_header";
    private const string SubscriptionIconAddress = "local://Common/vip_icon";
    private const string ClassicIcon = "local://Shop/classic";
    private const string ColorWheelIcon = "local://EA/color_wheel_icon";
    private const string InteractiveIcon = "local://Common/Interactive";
    /// <summary>
    /// Categories whose children are shown in the tree. RecurseTree only descends into these, and
    /// OnDataRefresh refills their items after each filter pass.
    /// </summary>
    protected HashSet<ItemPickerCategory> m_Expanded = new HashSet<ItemPickerCategory>();
    /// <summary>
    /// Filter, sort and ownership choices for this category. It is written to
    /// ShopUtils.CurrentFilters on exit and on UpdateFilters, so the choices come back the next
    /// time this category is opened.
    /// </summary>
    private ShopUtils.ShopSettings m_ShopSettings;
    /// <summary>
    /// Filter ids the ShopFilters entry enables for this category. BuildFilters only offers a
    /// filter whose id is in this array.
    /// </summary>
    private string[] m_ShopFilters;
    /// <summary>
    /// Config "buckets" entry. Its "colors", "materials" and "patterns" arrays name the tags that
    /// get their own row in the filter lists; every other found tag goes under an Other row.
    /// </summary>
    private Dictionary<string, object> m_FilterBuckets;
    /// <summary>
    /// Filter rows shown by State_Filter. The whole list is replaced by FiltersApplied with the
    /// list the filter state hands back.
    /// </summary>
    private List<FilterData> FilterData { get; set; } = new List<FilterData>(6);
    /// <summary>
    /// Each tag dictionary (colour, material, pattern, brand, currency) maps a tag or currency name
    /// to whether it is selected. Each is paired with a display-text list that BuildFilterLists or
    /// Initialise fills while adding the keys.
    /// </summary>
    protected Dictionary<string, bool> m_ColorFilters = new Dictionary<string, bool>();
    protected List<string> m_ColorsLoca = new List<string>();
    protected Dictionary<string, bool> m_MaterialFilters = new Dictionary<string, bool>();
    protected List<string> m_MaterialsLoca = new List<string>();
    protected Dictionary<string, bool> m_PatternFilters = new Dictionary<string, bool>();
    protected List<string> m_PatternsLoca = new List<string>();
    protected Dictionary<string, bool> m_BrandsFilters = new Dictionary<string, bool>();
    protected List<string> m_BrandsLoca = new List<string>();
    protected Dictionary<string, bool> m_CurrencyFilters = new Dictionary<string, bool>();
    protected List<string> m_CurrencyLoca = new List<string>();
    /// <summary>
    /// Tags found in items but not named in a bucket. GetExcludedFromCategory expands the matching
    /// Other row into these tags.
    /// </summary>
    protected List<string> m_ColorOther = new List<string>();
    protected List<string> m_MaterialOther = new List<string>();
    protected List<string> m_PatternOther = new List<string>();
    protected List<string> m_BrandsOther = new List<string>();
    protected List<string> m_CurrencyOther = new List<string>();
    /// <summary>
    /// Key of the colour Other row. SetColorFiltersListValue and CalculateExcludedFilters use it to
    /// stand for all tags in m_ColorOther.
    /// </summary>
    private const string ColorOthers = "OtherColors";

    #endregion

    #region Attachment Data

    /// <summary>
    /// Data the pushing code attaches before entry. ItemPickerCategory is the root of the browse
    /// tree. HasSales decides whether a sale tab may appear. DbTypesName is passed to the ShopUtils
    /// Has*Items checks that gate some filters.
    /// </summary>
    public class AttachmentData : State_ShopMaster.AttachmentBase {
        public ItemPickerCategory ItemPickerCategory;
        public SwagSE.eSearchType SearchType;
        public string HeaderIconPath;
        public Color HeaderIconColor;
        public string HeaderLocaKey;
        public bool DisableBrandLink;
        public string DeeplinkItemID;
        public string SidebarLoca;
        public string SidebarSubLoca;
        public string Id;
        public string DbTypesName;
        public PurchaseManager.eScope PurchasingScope;
        /// <summary>
        /// When false, a "sale" tab in the config stops BuildTabData, and ProcessSalesTab adds no
        /// tab.
        /// </summary>
        public bool HasSales;
    }

    #endregion

    /// <summary>
    /// Run on every OnResume. CheckItemsChanged is added on entry. UpdateFilters is added when
    /// filters are applied and removes itself after running once.
    /// </summary>
    protected System.Action m_ResumeActions;

    #region Ordering

    /// <summary>
    /// Passed to every m_DataHolder.GetItems call together with m_SaleNewSortOverride.
    /// </summary>
    protected virtual bool AutoSort => true;

    private bool m_SortEnabled;
    private bool m_FilterEnabled;
    /// <summary>
    /// Set by UpdateSort only for the Default sort type. It is passed to GetItems along with the
    /// A-to-Z SortStyle.
    /// </summary>
    private bool m_SaleNewSortOverride;
    private bool m_UserSortApplied; // Only true if the user applied a sort type

    /// <summary>
    /// Id of the first category in the current route, or ShopUtils.UnknownCategory when there is no
    /// holder, no current data or an empty route. Used as the category in metrics.
    /// </summary>
    protected virtual string MetricCategory {
        get {
            if (m_DataHolder == null) {
                return ShopUtils.UnknownCategory;
            }

            var current = m_DataHolder.GetCurrent();
            if (current == null || current.Route.Count == 0) {
                return ShopUtils.UnknownCategory;
            }
            return current.GetFirst().Id;
        }
    }

    #endregion

    public State_Shop() {
        Id = nameof(State_Shop);
        IsUnique = false;
    }

    #region State

    /// <summary>
    /// Only an object whose runtime type is exactly AttachmentData is stored. A null or any other
    /// type, a derived one included, leaves m_AttachedData as it was.
    /// </summary>
    public override void AttachData(object obj) {
        base.AttachData(obj);

        if (obj != null && obj.GetType() == typeof(AttachmentData)) {
            m_AttachedData = (AttachmentData) obj;
        }
    }

    /// <summary>
    /// Rebuilds all data through Initialise on the panel that is already pushed, so m_Panel must
    /// still be set.
    /// </summary>
    protected override void OnReset() {
        base.OnReset();

        Initialise();
    }

    /// <summary>
    /// The panel must be pushed and its callbacks wired before Initialise, because Initialise calls
    /// m_Panel for sort, filter and ownership buttons, the tab scroller and UpdateSort.
    /// </summary>
    protected override void OnEnter() {
        MaintenanceMonitor.MaintenanceStatusChangedEventHandler += DefaultMaintenanceHandler;
        m_Panel = Services.UIManager.Push<Panel_Shop>();
        m_Panel.OnTabCellHandlingEventHandler = TabScollerCellHandling;
        m_Panel.OnCategoryCellHandling = OnCategoryCellHandling;
        m_Panel.OnItemCellHandling = OnShopItemCellHandling;
        m_Panel.OnGenderPressed = OnGenderClick;
        m_Panel.OnSortPressed = OnSortClick;
        m_Panel.OnOwnershipPressed = OnOwnershipClick;
        m_Panel.OnFilterPressed = OnFilterClick;
        m_Panel.OnBackPressed += OnBackPressed;
        // Shows either the back button or the close button, depending on the attachment's
        // useClose. Both run OnBackPressed.
        m_Panel.BottomBarController.BtnBack.gameObject.SetActive(!m_AttachedData.useClose);
        m_Panel.OnClosePressed += OnBackPressed;
        m_Panel.CloseButtonController.gameObject.SetActive(m_AttachedData.useClose);
        m_Panel.OnSearchPressed += OnSearchClick;
        m_Panel.OnSearchAreaExpanded += () => {
            FireUiInteractionMetric("search", "open_search");
        };

        // The panel is initialised before the header, icon and empty-state text are set on it.
        m_Panel.Initialise();

        m_Panel.SetHeaderText(Localisation.GetText(m_AttachedData.HeaderLocaKey));

        if (!string.IsNullOrEmpty(m_AttachedData.HeaderIconPath)) {
            m_Panel.ImgHeaderIcon.LoadImage(m_AttachedData.HeaderIconPath);
            m_Panel.ImgHeaderIcon.color = m_AttachedData.HeaderIconColor;
        }

        m_Panel.EmptyItemState.gameObject.SetActive(false);
        // An empty sidebar key gives an empty string rather than a lookup.
        m_Panel.EmptyCategoryState.SetText(
            string.IsNullOrEmpty(m_AttachedData.SidebarLoca) ? string.Empty : Localisation.GetText(m_AttachedData.SidebarLoca),
            string.IsNullOrEmpty(m_AttachedData.SidebarSubLoca) ? string.Empty : Localisation.GetText(m_AttachedData.SidebarSubLoca));

        Initialise();
        // Makes each later resume re-check items whose data changed while another state was on
        // top.
        m_ResumeActions += CheckItemsChanged;

        // These registrations and the back delegate are removed again in OnExit.
        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed, true);
        Services.ApplicationTabHandler.RegisterTabDelegate(m_Panel, HandleTabKeyPress);
        Services.UINavigationHandler.RegisterDelegate(m_Panel, m_Panel.HandleUINavigation);
        Services.CameraManager.SetFrontendDisplayingFullscreenUICamera();

        // This 0.1f wait is now necessary because we have optimise the Shop Can switch panels
        // instantly without waiting for load so the timing between the hide and show can be fixed by an 'oz'.
        m_Panel.ExecuteAfterDelay(0.1f, () => {
            Services.UIManager.TopBarManager.ToggleVisiblity(Id, true);
        });
    }

    /// <summary>
    /// Subscribes OnInitialFilter again, so the next filter result after resuming gets the full
    /// first-result handling, after which it unsubscribes itself.
    /// </summary>
    protected override void OnResume() {
        Services.UIManager.TopBarManager.ToggleVisiblity(Id, false);
        BaseItemPickerDataHolder.OnItemDataFiltered += OnInitialFilter;

        if (m_Panel != null) {
            m_Panel.Show(false);
        }

        if (!SwagSE.IsEnabled) {
            m_Panel.BottomBarController.HideSearchBar();
        }

        // Sets the active shop id back to this category, since another shop state may have changed
        // it while this one was suspended.
        ShopUtils.ActiveShopId = m_AttachedData.ItemPickerCategory.Id;

        // Runs queued work such as CheckItemsChanged and a pending UpdateFilters from the filter
        // screen.
        m_ResumeActions.AttemptInvoke();
        Services.CameraManager.SetFrontendDisplayingFullscreenUICamera();
    }

    /// <summary>
    /// Removes all three filter-event handlers, so a filter pass run by another state does not
    /// update this hidden screen.
    /// </summary>
    protected override void OnSuspend() {
        Services.UIManager.TopBarManager.ToggleVisiblity(Id, true);
        BaseItemPickerDataHolder.OnItemDataBeginFiltering -= PushSpinner;
        BaseItemPickerDataHolder.OnItemDataFiltered -= OnInitialFilter;
        BaseItemPickerDataHolder.OnItemDataFiltered -= OnDataRefresh;

        if (m_Panel != null) {
            m_Panel.Hide(true, false);
        }
    }

    /// <summary>
    /// Currency choices overridden by a currency tab are restored first, so the settings stored
    /// below keep the user's own currency filters.
    /// </summary>
    protected override void OnExit() {
        RestoreCurrencyFilter();

        if (!string.IsNullOrEmpty(m_AttachedData.Id)) {
            new UserRetailShopCategoryExited(m_AttachedData.Id).Send();
        }

        FireUiInteractionMetric("leave_category");

        Services.UIManager.TopBarManager.ToggleVisiblity(Id, true);
        // Stores the settings under the category id. Initialise reads them back the next time this
        // category opens.
        ShopUtils.CurrentFilters[m_AttachedData.ItemPickerCategory.Id] = m_ShopSettings;
        SwagSE.ClearLastSearchResult();
        SwagSE.CancelSwagSearch();

        m_ResumeActions -= CheckItemsChanged;

        // Clears each item cell's loading handler, which points at this panel's spinner, before
        // the panel is popped.
        if (m_CurrentItemCellData != null) {
            foreach (var data in m_CurrentItemCellData) {
                var cell = m_Panel.GetItemCell(data.Id);
                if (cell != null) {
                    cell.OnLoadingStateChangedEventHandler = null;
                }
            }
        }

        // The deregistrations match those in OnEnter and need the panel, so they run before
        // m_Panel is cleared.
        if (m_Panel != null) {
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject, false);
            Services.ApplicationTabHandler.DeregisterTabDelegate(m_Panel, HandleTabKeyPress);
            Services.UINavigationHandler.DeregisterDelegate(m_Panel, m_Panel.HandleUINavigation);

            Services.UIManager.Pop(m_Panel, true);
            m_Panel = null;
        }

        // Unsubscribes here as well as in OnSuspend, since the state can exit while handlers added
        // after OnResume are still attached.
        BaseItemPickerDataHolder.OnItemDataFiltered -= OnInitialFilter;
        BaseItemPickerDataHolder.OnItemDataFiltered -= OnDataRefresh;
        BaseItemPickerDataHolder.OnItemDataBeginFiltering -= PushSpinner;

        MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= DefaultMaintenanceHandler;
    }
    #endregion

    #region Initialise

    /// <summary>
    /// Order matters: tabs are built before ProcessShopTab, filter config is read before tab tags
    /// use m_FilterEnabled, and the filter events are subscribed before AddData starts filtering.
    /// OnEnter and OnReset both call this.
    /// </summary>
    private void Initialise() {
        //These filters are needed to use timeout variables as they for some reason were initialised by the tabs before the sub state was initialised
        if (m_CurrencyFilters.Count == 0 || m_CurrencyLoca.Count == 0) {
            // Adds one entry per wallet currency definition, each starting unselected, with its
            // display text at the same position in m_CurrencyLoca.
            foreach (var keyValuePair in Wallet.ShopCurrencyDefinitions) {
                m_CurrencyFilters.Add(keyValuePair.Key, false);
                m_CurrencyLoca.Add(keyValuePair.Value.Localisation);
            }
        }

        BuildTabData();

        // A gender already toggled by the user survives OnReset. Otherwise a config gender
        // containing "female" gives FEMALE and anything else, "male" included, gives MALE.
        if (m_Gender != ShopItem.eGender.MALE && m_Gender != ShopItem.eGender.FEMALE) {
            m_Gender = Services.User.CurrentConfig.Config.Gender.Contains("female") ? ShopItem.eGender.FEMALE : ShopItem.eGender.MALE;
        }

        // A fresh holder each time, so routes and filtered items from an earlier Initialise are
        // dropped.
        m_DataHolder = new ShopItemPickerDataHolder(null);

        m_ShopSettings = new ShopUtils.ShopSettings();
        // Saved settings for this category win over deeplink filters. Deeplink filters are only
        // applied when nothing was saved for the category.
        if (ShopUtils.CurrentFilters.ContainsKey(m_AttachedData.ItemPickerCategory.Id)) {
            m_ShopSettings = ShopUtils.CurrentFilters[m_AttachedData.ItemPickerCategory.Id];
        } else {
            if (m_AttachedData.DeeplinkData?.Filters != null) {
                // Each deeplink filter id found in ShopUtils.DynamicFilters adds its id, its tag
                // as a restricted filter and its localised name. Unknown ids are ignored.
                foreach (var filter in m_AttachedData.DeeplinkData.Filters) {
                    if (ShopUtils.DynamicFilters.ContainsKey(filter)) {
                        var f = ShopUtils.DynamicFilters[filter];
                        m_ShopSettings.DynamicFilters.Add(filter);
                        m_ShopSettings.RestrictedFilters.Add(f.Tag);
                        m_ShopSettings.FilterNames.Add(Localisation.GetText(f.Loca));
                    }
                }
            }

            // Stored right away so that later code reading ShopUtils.CurrentFilters sees the
            // deeplink choices.
            ShopUtils.CurrentFilters[m_AttachedData.ItemPickerCategory.Id] = m_ShopSettings;
        }

        ShopUtils.ActiveShopId = m_AttachedData.ItemPickerCategory.Id;
        // Records the saved ownership state in the settings. The new ItemPickerData below takes
        // its OwnershipCheck directly from that state.
        UpdateOwnership(m_ShopSettings.OwnedStatus);
        // Must run after m_DataHolder and m_Panel exist, since it sets the holder's SortStyle and
        // the panel's sort icon.
        UpdateSort(m_ShopSettings.ShopSortingType);

        var itemPickerData = new ItemPickerData("Shop") {
            PriceDisplayType = ItemPickerData.PriceDisplay.Shop,
            AllowLevelLockedItems = true,
            OwnershipCheck = m_ShopSettings.OwnedStatus,
            AllowHiddenItems = ShowHiddenItems(m_ShopSettings.OwnedStatus),
            RemoveAllIfOnlyChild = false,
            AlwaysShowNativeEComItems = NativeEComConfig.ShopIgnoreUnownedFilter()
        };

        var mainCategory = m_AttachedData.ItemPickerCategory;
        // Debug clients get "Missing Types" and "Missing Sub Types" categories, unless the
        // category is Brands or New or has no children. Each goes in at index 0 only if not
        // already present, so "Missing Types", inserted second, ends up first.
        if (Services.User.DebugClient && mainCategory.Id != ShopUtils.CategoryIDBrands && mainCategory.Id != "New" && mainCategory.HasChildren) {
            if (mainCategory.ChildrenCategories.FindIndex(x => x.Id == "Missing Sub Types") == -1) {
                var category = ItemPickerCategoryData.GetCategory("Missing Sub Types");
                mainCategory.InsertChild(category, 0);
            }

            if (mainCategory.ChildrenCategories.FindIndex(x => x.Id == "Missing Types") == -1) {
                var category = ItemPickerCategoryData.GetCategory("Missing Types");
                mainCategory.InsertChild(category, 0);
            }
        }

        // Runs after the debug inserts, so the tutorial category goes in ahead of them at index 0.
        BuildTutorialData(mainCategory);

        itemPickerData.AddRoute(mainCategory);
        itemPickerData.ChangeGender(m_Gender);
        // The extra info string follows the gender: "male01" for MALE, "female01" otherwise.
        itemPickerData.UpdateExtraInfo(m_Gender == ShopItem.eGender.MALE ? "male01" : "female01");

        Services.Configuration.GetValue("ShopFrontend_V2", out ShopFrontend shopFrontendConfig);
        // Disabled category ids come from the ShopFrontend_V2 config entry keyed by this
        // category's id.
        if(shopFrontendConfig.DisabledCategories != null && shopFrontendConfig.DisabledCategories.GetValidEntry(mainCategory.Id, out string[] disabledList, null)) {
            itemPickerData.DisabledCategoryIds = new List<string>(disabledList);
        }

        // Sets m_SortEnabled, m_FilterEnabled, m_ShopFilters and m_FilterBuckets, which
        // ProcessShopTab, the checks below and BuildFilters all read.
        SetupShopFiltersViaRestrictedEntry(mainCategory);

        if (ProcessShopTab(itemPickerData)) {
            LogService.Log("Shop - Shop Tab Found");
        }

        // The filter button is hidden when no filter ids are configured, or when the only id is
        // "ownershipParent", for which BuildFilters adds no row.
        if (m_FilterEnabled) {
            if (m_ShopFilters.Length == 0) {
                m_FilterEnabled = false;
            } else if (m_ShopFilters.Length == 1 && m_ShopFilters[0] == "ownershipParent") {
                m_FilterEnabled = false;
            }
        }

        m_Panel.ShowSort(m_SortEnabled);
        m_Panel.ShowFilters(m_FilterEnabled);
        m_Panel.SetFiltersCount(m_ShopSettings.FilterCount);

        // Wishlist categories hide the ownership button and show wishlist-specific empty-state
        // text.
        if (m_AttachedData.ItemPickerCategory is WishListItemPickerCategory) {
            m_Panel.ShowOwnership(false);
            m_Panel.EmptyItemState.SetText(LocalisationKeys.ShopNoItemsTitle, LocalisationKeys.ShopNoWishlistItemsSubTitle);
        } else {
            m_Panel.ShowOwnership(true);
        }

        m_Panel.ShowDefaultBar();
        // The tab scroller is reloaded after ProcessShopTab has marked the selected tab.
        m_Panel.TabScroller.Reload(m_TabData.Count);

        // Fills m_TempRouteCache with any deeplinked route, which OnInitialFilter replays through
        // RegeneratePath.
        if (ProcessDeeplink(mainCategory)) {
            LogService.Log("Shop - Deeplink Found");
        }

        // Subscribed before AddData so the events raised by the filtering it starts reach this
        // state.
        BaseItemPickerDataHolder.OnItemDataBeginFiltering += PushSpinner;
        BaseItemPickerDataHolder.OnItemDataFiltered += OnInitialFilter;

        m_DataHolder.AddData(itemPickerData);
        // Built now so the filter list is ready. OnInitialFilter rebuilds it once the item tag
        // hashes are collected.
        BuildFilters();
        Services.QualitySettingsController.RemindUserOfQualitySettings();
    }

    /// <summary>
    /// Tabs come from the Shopfronts config in order. A tab is only used when its enabled entry is
    /// read and true, its enabledFor list (if any) includes this category id, and both id and loca
    /// are present.
    /// </summary>
    private void BuildTabData() {
        if(!Services.Configuration.GetValue("Shopfronts", out Shopfronts shopfrontConfig)) {
            return;
        }

        var tabEntries = shopfrontConfig.Tabs;
        m_TabData = new List<ShopTabData>(tabEntries.Length);
        m_SaleTabExists = false;

        foreach (Dictionary<string, object> tab in tabEntries) {
            if (tab.GetValidEntry("enabled", out bool enabled, false)) {
                if (!enabled) {
                    continue;
                }

                tab.GetValidEntry("enabledFor", out string[] enabledFor, null);
                if (enabledFor != null && !enabledFor.Contains(m_AttachedData.ItemPickerCategory.Id)) {
                    continue;
                }

                if (tab.GetValidEntry("id", out string id, null) && tab.GetValidEntry("loca", out string loca, null)) {

                    // When the sale tab comes up for a category without sales, the method returns
                    // at once: later tabs are not added, ProcessSalesTab is skipped and
                    // m_SaleTabExists stays false.
                    if (id == TabIdSales && !m_AttachedData.HasSales) {
                        // No sales in this Item Picker Category/Collection, break back out of the loop as some data is missing
                        return;
                    }

                    // Colours default to white text and a clear background. A clear background
                    // hides the tab's tag image in TabScollerCellHandling.
                    Color labelColour = Color.white;
                    if (tab.GetValidEntry("labelColour", out string tabLabelColour, null)) {
                        labelColour = tabLabelColour.FromHexString();
                    }

                    Color backgroundColour = Color.clear;
                    if (tab.GetValidEntry("tabBackgroundColour", out string tabBackgroundColour, null)) {
                        backgroundColour = tabBackgroundColour.FromHexString();
                    }

                    // Missing tag arrays become empty arrays, so SetupTagsFromTabAndFilter can
                    // copy them without null checks.
                    tab.GetValidEntry("required", out string[] requiredTags, null);
                    tab.GetValidEntry("restricted", out string[] restrictedTags, null);
                    tab.GetValidEntry("always", out string[] alwaysInclude, null);
                    tab.GetValidEntry("exclude", out string[] exclude, null);

                    m_TabData.Add(
                        new ShopTabData {
                            Id = id,
                            CellIdentifier = "ShopTabCell",
                            CellSize = 320,
                            Loca = Localisation.IsKeyLocalised(loca) ? Localisation.GetText(loca) : loca,
                            LabelColour = labelColour,
                            TabBackgroundColour = backgroundColour,
                            PressedCallback = OnTabPressed,
                            RequiredTags = requiredTags ?? Array.Empty<string>(),
                            RestrictedTags = restrictedTags ?? Array.Empty<string>(),
                            AlwaysIncludeTags = alwaysInclude ?? Array.Empty<string>(),
                            ExcludeTags = exclude ?? Array.Empty<string>()
                        });

                    if(id == TabIdSales) {
                        m_SaleTabExists = true;
                    }
                }
            }
        }

        ProcessSalesTab();
    }

    /// <summary>
    /// Moves selection to the next tab and wraps to 0 after the last. With 3 tabs and index 2
    /// selected the next is 0, and with none selected FindIndex gives -1 so the next is also 0.
    /// </summary>
    private void HandleTabKeyPress() {
        if (m_TabData == null || m_TabData.Count == 0) {
            return;
        }

        var index = m_TabData.FindIndex(item => item.Selected);
        var nextIndex = index + 1 < m_TabData.Count ? index + 1 : 0;
        RestoreCurrencyFilter();
        OnTabChanged(m_TabData[nextIndex]);
    }

    /// <summary>
    /// Picks the starting tab and applies its tags to the picker data. It returns false, with no
    /// tab tags applied, when there is no data or there are no tabs.
    /// </summary>
    private bool ProcessShopTab(ItemPickerData itemPickerData) {
        if (itemPickerData == null) {
            return false;
        }

        if (m_TabData == null || m_TabData.Count == 0) {
            return false;
        }

        var index = 0;
        // Check if deeplink has a tab.
        var tabEntry = m_AttachedData?.DeeplinkData?.TabId;
        if (!string.IsNullOrEmpty(tabEntry)) {
            var dlTab = m_TabData.FindIndex(x => x.Id.Equals(tabEntry, StringComparison.Ordinal));
            // A match at index 0 is the default anyway, and -1 (no match) also leaves the first
            // tab selected.
            if (dlTab > 0) {
                index = dlTab;
            }
        }

        m_TabData[index].Selected = true;
        m_CurrentTab = index;

        SetupTagsFromTabAndFilter(m_TabData[index], itemPickerData);

        return true;
    }

    /// <summary>
    /// Tries an item-category deeplink, then a shop type, then a brand. The first one that fills
    /// m_TempRouteCache wins.
    /// </summary>
    private bool ProcessDeeplink(ItemPickerCategory mainCategory) {

        if(m_AttachedData.DeeplinkData == null) {
            return false;
        }


        if (ProcessDeeplinkItemCategory()) {
            return true;
        }

        if(ProcessDeeplinkShopType(mainCategory)) {
            return true;
        }

        if(ProcessDeeplinkBrand(mainCategory)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Walks up from the deeplinked category, putting each one at the front, and stops once the
    /// next entry has no parent, so the root is left out. For root &gt; A &gt; B with B linked, the
    /// cache becomes [A, B], the same shape PrepareForRefresh makes.
    /// </summary>
    private bool ProcessDeeplinkItemCategory() {
        if(m_AttachedData.DeeplinkData.ItemPickerCategory == null) {
            return false;
        }

        var current = m_AttachedData.DeeplinkData.ItemPickerCategory;

        m_TempRouteCache = new List<ItemPickerCategory>(3);

        var categoryEntry = current;
        do {
            m_TempRouteCache.Insert(0, categoryEntry);
            categoryEntry = categoryEntry.Parent;
        }
        while (categoryEntry?.Parent != null);

        return true;
    }

    /// <summary>
    /// Matches the deeplink shop type, and optionally its subtype, against child category Keys (not
    /// Ids). It succeeds once a shop type matches, even when the subtype finds nothing.
    /// </summary>
    private bool ProcessDeeplinkShopType(ItemPickerCategory mainCategory) {
        if (string.IsNullOrEmpty(m_AttachedData.DeeplinkData.ShopType) || !mainCategory.HasChildren) {
            return false;
        }

        // Ensure string starts with "SHOPTYPE_"
        var matchList = new List<string>(3);
        // Builds the accepted keys for one deeplink value. "Top" with prefix "SHOPTYPE_" gives
        // ["Top", "SHOPTYPE_Top", "FEATURE_Export_Top"]; "SHOPTYPE_Top" gives ["SHOPTYPE_Top",
        // "FEATURE_Export_SHOPTYPE_Top"].
        void ProcessEntry(string deeplinkType, string entryType) {
            matchList.Clear();
            matchList.Add(deeplinkType);
            if (!deeplinkType.StartsWith(entryType)) {
                matchList.Add($"{entryType}{deeplinkType}");
            }

            // Covers legacy data
            if (!deeplinkType.StartsWith("FEATURE_Export_")) {
                matchList.Add($"FEATURE_Export_{deeplinkType}");
            }
        }
        
        ProcessEntry(m_AttachedData.DeeplinkData.ShopType, "SHOPTYPE_");

        var current = mainCategory;
        // Takes the first child, in child order, whose Key equals any accepted form using ordinal
        // comparison.
        using var iterator = current.ChildrenCategories.Where(itemPickerCategory => matchList.Find(x => x.Equals(itemPickerCategory.Key, StringComparison.Ordinal)) != null).GetEnumerator();
        if (!iterator.MoveNext()) {
            return false;
        }

        var category = iterator.Current;
        m_TempRouteCache = new List<ItemPickerCategory>(2) { category };

        // If no subType then just confirm flow from shopType is valid
        if (string.IsNullOrEmpty(m_AttachedData.DeeplinkData.ShopSubtype) || !category.HasChildren) {
            return true;
        }

        // Reuses matchList for the subtype and searches only the children of the matched shop
        // type.
        ProcessEntry(m_AttachedData.DeeplinkData.ShopSubtype, "SHOPSUBTYPE_");
        using var subIterator = category.ChildrenCategories.Where(itemPickerCategory => matchList.Find(x => x.Equals(itemPickerCategory.Key, StringComparison.Ordinal)) != null).GetEnumerator();
        if (!subIterator.MoveNext()) {
            return true;
        }

        var subCategory = subIterator.Current;
        m_TempRouteCache.Add(subCategory);

        return true;
    }

    /// <summary>
    /// Only for the Brands category. It selects the child whose Id equals the deeplinked brand
    /// item's ID using ordinal comparison.
    /// </summary>
    private bool ProcessDeeplinkBrand(ItemPickerCategory mainCategory) {
        if (mainCategory.Id != ShopUtils.CategoryIDBrands) {
            return false;
        }

        if (m_AttachedData.DeeplinkData.BrandItem == null || !mainCategory.HasChildren) {
            return false;
        }

        foreach (var shopTypeInCategory in mainCategory.ChildrenCategories) {
            if (shopTypeInCategory.Id.Equals(m_AttachedData.DeeplinkData.BrandItem.ID, StringComparison.Ordinal)) {
                m_TempRouteCache = new List<ItemPickerCategory> { shopTypeInCategory };
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Appends a sale tab when the config gave none, this is not the Sales category itself, the
    /// category has sales and at least one tab exists. The new tab copies the first tab's colours
    /// and tag sets.
    /// </summary>
    private void ProcessSalesTab() {
        if (!m_SaleTabExists && m_AttachedData.ItemPickerCategory.Id != ShopUtils.CategoryIDSales && m_AttachedData.HasSales) {
            // Process standard level tag filters for Sales
            var tabList = m_TabData;
            if (tabList != null && tabList.Count > 0) {
                var saleTab = new ShopTabData {
                    Id = TabIdSales,
                    Loca = LocalisationKeys.SaleTitle.Localise(),
                    CellIdentifier = "ShopTabCell",
                    CellSize = 320,
                    LabelColour = m_TabData[0].LabelColour,
                    TabBackgroundColour = m_TabData[0].TabBackgroundColour,
                    PressedCallback = OnTabPressed,
                    RequiredTags = m_TabData[0].RequiredTags,
                    RestrictedTags = m_TabData[0].RestrictedTags,
                    AlwaysIncludeTags = m_TabData[0].AlwaysIncludeTags,
                    ExcludeTags = m_TabData[0].ExcludeTags,
                };

                m_SaleTabExists = true;
                m_TabData.Add(saleTab);
            }
        }
    }

    /// <summary>
    /// Handles the first filter result, then unsubscribes. A category with children gets its route
    /// restored and the tree rebuilt, scrolled to the deepest route category. A leaf root gets an
    /// empty tree and its items listed directly.
    /// </summary>
    protected virtual void OnInitialFilter() {
        Services.UIManager.PopSpinner(DataRefreshId);

        var itemPickerData = m_DataHolder.GetCurrent();
        if (itemPickerData != null) {
            var mainCategory = itemPickerData.GetFirst();

            // Area-only detection needs a non-empty list, since All() on an empty list would be
            // true.
            m_AllAreasItems = mainCategory.Items is {Count: > 0} && mainCategory.Items.All(x => x.Type == ShopItemIndex.AreaType.Index());

            // A previous search result is dropped unless this screen shows the search category.
            if (mainCategory.Id != ShopUtils.CategoryIDSearch) {
                SwagSE.ClearLastSearchResult();
            }

            var items = m_DataHolder.GetItems(AutoSort, m_SaleNewSortOverride);
            if (mainCategory.HasChildren) {
                RegeneratePath();
                ReloadCellData();

                var lastCategory = itemPickerData.GetLast();
                var jumpIndex = -1;
                if (m_CategoryData != null) {
                    jumpIndex = m_CategoryData.FindIndex(x => x.Id == lastCategory.Id);
                }

                ReloadLists(jumpIndex);
            } else {
                m_CategoryData = new List<ShopCellBaseData>();

                ShopUtils.ReloadSingleScroller(m_Panel.CategoryScroller, GARRAREXAbstractScrollData.CastToInterface(m_CategoryData));

                ListItems(items);
            }

            // Checked after the route is restored. An empty result shows the empty state, with a
            // clear-filters button only when named filters are active.
            if (m_DataHolder.GetItems(AutoSort, m_SaleNewSortOverride).Count == 0) {
                m_Panel.EmptyItemState.gameObject.SetActive(true);
                if (m_ShopSettings.FilterNames.Count > 0) {
                    m_Panel.EmptyItemState.SetButton(OnClearFilters, LocalisationKeys.ItemPickerClearFilter.Localise());
                } else {
                    m_Panel.EmptyItemState.SetButton(null);
                }
            }

            var first = itemPickerData.GetFirst();
            var last = itemPickerData.GetLast();
            SetUpBottomBar(first, last);
            // Collects which colour, material, pattern and brand tags occur in the items. This
            // happens only once per settings object, then BuildFilters rebuilds the rows from
            // those tags.
            CreateFilterHashesFromItemList(items);
            BuildFilters();
        }

        BaseItemPickerDataHolder.OnItemDataFiltered -= OnInitialFilter;
    }

    /// <summary>
    /// Reads the per-category ShopFilters config. When no config is found, the sort and filter
    /// flags and m_ShopFilters keep their current values.
    /// </summary>
    private void SetupShopFiltersViaRestrictedEntry(ItemPickerCategory mainCategory) {
        ShopFilters config = ShopFilters.GetRestrictedEntry();
        if (config == null) {
            return;
        }

        m_SortEnabled = false;
        m_FilterEnabled = false;

        // Flags change only when their entry is present. Filters and buckets are replaced each
        // call and become null when missing.
        void ProcessFilter(IDictionary<string, object> filterData) {
            if (filterData.GetValidEntry("sortEnabled", out bool sortEnabled, false)) {
                m_SortEnabled = sortEnabled;
            }

            if (filterData.GetValidEntry("filtersEnabled", out bool filtersEnabled, false)) {
                m_FilterEnabled = filtersEnabled;
            }

            m_ShopFilters = filterData.GetValidEntry("filters", out string[] filters, null) ? filters : null;
            m_FilterBuckets = filterData.GetValidEntry("buckets", out Dictionary<string, object> buckets, null) ? buckets : null;
        }

        Dictionary<string, object> defaultFilter = null;
        // An entry whose id equals this category is applied at once. The "Default" entry is
        // remembered and used only when no entry matches.
        foreach (var dict in config.Filters) {
            if (!dict.GetValidEntry("id", out string id, null)) {
                continue;
            }

            if (id == "Default") {
                defaultFilter = dict;
            }

            if (id != mainCategory.Id) {
                continue;
            }

            ProcessFilter(dict);
            return;
        }

        if (defaultFilter != null) {
            ProcessFilter(defaultFilter);
        }
    }

    /// <summary>
    /// Merges the tab's tags with the user's filters into the picker data's tag lists. Tab required
    /// tags go to TabRequiredTags, and RequiredTags holds only the user's required filters.
    /// </summary>
    private void SetupTagsFromTabAndFilter(ShopTabData tab, ItemPickerData itemPickerData) {
        m_ShopSettings.SaleTabOverride = tab.Id == TabIdSales;
        m_ShopSettings.CurrencyOverride = tab.Id.Contains("currency");
        // A tab id containing "currency" replaces the user's currency filters with the tab's
        // AlwaysIncludeTags, parsed without case. Unparseable entries are dropped, and the user's
        // list goes to m_StoredCostTypes for RestoreCurrencyFilter.
        if (m_ShopSettings.CurrencyOverride) {
            m_StoredCostTypes.Clear();
            m_StoredCostTypes.AddRange(m_ShopSettings.CurrencyFilters);
            m_ShopSettings.CurrencyFilters.Clear();

            foreach (var currency in tab.AlwaysIncludeTags) {
                if (Enum.TryParse(currency, true, out ShopItem.Types.eCostType costType)) {
                    m_ShopSettings.CurrencyFilters.Add(costType);
                }
            }
        }

        var required = new List<string>();
        var restricted = new List<string>(tab.RestrictedTags);
        var exclude = new List<string>(tab.ExcludeTags);
        var tabRequired = new List<string>(tab.RequiredTags);
        var alwaysInclude = new List<string>(tab.AlwaysIncludeTags);

        // User filter tags join only when filtering is enabled here and at least one filter is
        // counted.
        if (m_FilterEnabled && m_ShopSettings.FilterCount > 0) {
            required.AddRange(m_ShopSettings.RequiredFilters);
            restricted.AddRange(m_ShopSettings.RestrictedFilters);
            exclude.AddRange(m_ShopSettings.ExcludedFilters);
        }

        // Empty lists are stored as null rather than as empty TagLists.
        itemPickerData.TabRequiredTags = tabRequired.Count > 0 ? new BaseItemPickerData.TagList(tabRequired) : null;

        itemPickerData.RequiredTags = required.Count > 0 ? new BaseItemPickerData.TagList(required) : null;
        itemPickerData.RestrictedTags = restricted.Count > 0 ? new BaseItemPickerData.TagList(restricted) : null;
        itemPickerData.AlwaysIncludeTags = alwaysInclude.Count > 0 ? new BaseItemPickerData.TagList(alwaysInclude) : null;
        itemPickerData.ExcludeTags = exclude.Count > 0 ? new BaseItemPickerData.TagList(exclude) : null;
    }
    #endregion

    #region Filtering

    /// <summary>
    /// Rebuilds every row from the current settings. Toggle rows start active from the stored flags
    /// or restricted tags. List rows come from the tags collected by CreateFilterHashesFromItemList
    /// and are marked from activeFilters.
    /// </summary>
    private void BuildFilters() {
        FilterData.Clear();
        BuildFilterLists();

        foreach (KeyValuePair<string, ShopUtils.DynamicFilter> keyValuePair in ShopUtils.DynamicFilters) {
            if (m_ShopFilters.Contains(keyValuePair.Value.Id)) {
                FilterData.Add(new ToggleFilterData(keyValuePair.Value.Id, keyValuePair.Value.Loca, keyValuePair.Value.IconPath, m_ShopSettings.RestrictedFilters.Contains(keyValuePair.Value.Tag)));
            }
        }

        // New, Subscription, Classic and Sale rows appear only when ShopUtils reports such items
        // for the attachment's DbTypesName. Subscription also needs the feature to be allowed, and
        // Sale also needs a sale tab.
        if (m_ShopFilters.Contains(State_Filter.NewFilterId) && ShopUtils.HasNewItems(m_AttachedData.DbTypesName)) {
            FilterData.Add(new ToggleFilterData(State_Filter.NewFilterId, "Shop_Filters_New", NewIcon, m_ShopSettings.New));
        }

        if (m_ShopFilters.Contains(State_Filter.SubscriptionId) && ShopUtils.HasVIPItems(m_AttachedData.DbTypesName) && RestrictedEntries.SubscriptionSettings.AllowFeature()) {
            FilterData.Add(new ToggleFilterData(State_Filter.SubscriptionId, "Shop_Filters_Subscription", SubscriptionIconAddress, m_ShopSettings.Subscription));
        }

        if (m_ShopFilters.Contains(State_Filter.ClassicId) && ShopUtils.HasClassicItems(m_AttachedData.DbTypesName)) {
            FilterData.Add(new ToggleFilterData(State_Filter.ClassicId, "Shop_Filters_Classic", ClassicIcon, m_ShopSettings.Classic));
        }

        if (m_ShopFilters.Contains(State_Filter.ColorSelectId)) {
            FilterData.Add(new ToggleFilterData(State_Filter.ColorSelectId, "Shop_Filters_ColourSelect", ColorWheelIcon, m_ShopSettings.ColorSelect));
        }

        if (m_ShopFilters.Contains(State_Filter.InteractiveId)) {
            FilterData.Add(new ToggleFilterData(State_Filter.InteractiveId, "Shop_Filters_Interactive", InteractiveIcon, m_ShopSettings.Interactive));
        }

        if (m_SaleTabExists && m_ShopFilters.Contains(State_Filter.SaleFilterId) && ShopUtils.HasSaleItems(m_AttachedData.DbTypesName)) {
            FilterData.Add(new ToggleFilterData(State_Filter.SaleFilterId, "Shop_Filters_Sale", SaleIcon, m_ShopSettings.Sale));
        }

        // Names of every tag or currency the user has chosen, used to mark list rows as selected.
        var activeFilters = new List<string>();
        activeFilters.AddRange(m_ShopSettings.RequiredFilters);
        activeFilters.AddRange(m_ShopSettings.RestrictedFilters);

        foreach (ShopItem.Types.eCostType eCostType in m_ShopSettings.CurrencyFilters) {
            activeFilters.Add(eCostType.ToString());
        }

        // The currency row is left out while a currency tab overrides the currency filters.
        if(m_ShopFilters.Contains(State_Filter.CurrencyFilterId) && !m_ShopSettings.CurrencyOverride) {
            SetCurrencyFilterValues( ref m_CurrencyFilters);
            FilterData.Add(new ListFilterData(State_Filter.CurrencyFilterId, "Shop_Filters_Currency", CurrencyIcon, "currency", m_CurrencyFilters, m_CurrencyLoca, new List<string>()));
        }

        if(m_ShopFilters.Contains(State_Filter.ColorFilterId)) {
            SetColorFiltersListValue(ref m_ColorFilters, activeFilters);
            FilterData.Add(new ListFilterData(State_Filter.ColorFilterId, "Shop_Filters_Colours", ColorIcon, "color", m_ColorFilters, m_ColorsLoca, new List<string>()));
        }

        if(m_ShopFilters.Contains(State_Filter.PatternFilterId)) {
            SetFilterListValues(ref m_PatternFilters, activeFilters);
            FilterData.Add(new ListFilterData(State_Filter.PatternFilterId, "Shop_Filters_Patterns", PatternIcon, "pattern", m_PatternFilters, m_PatternsLoca, new List<string>()));
        }

        if(m_ShopFilters.Contains(State_Filter.MaterialFilterId)) {
            SetFilterListValues(ref m_MaterialFilters, activeFilters);
            FilterData.Add(new ListFilterData(State_Filter.MaterialFilterId, "Shop_Filters_Materials", MaterialIcon, "material", m_MaterialFilters, m_MaterialsLoca, new List<string>()));
        }

        if (m_ShopFilters.Contains(State_Filter.BrandFilterId)) {
            SetFilterListValues(ref m_BrandsFilters, activeFilters);
            FilterData.Add(new ListFilterData(State_Filter.BrandFilterId, "Shop_Filters_Brands", BrandsIcon, "brand", m_BrandsFilters, m_BrandsLoca, new List<string>()));
        }
    }

    /// <summary>
    /// Marks each key selected only if it is in activeFilters. Keys not found are set back to
    /// false.
    /// </summary>
    private void SetFilterListValues(ref Dictionary<string, bool> filterList, List<string> activeFilters) {
        string[] keys = filterList.Keys.ToArray();
        for (int i = 0; i < filterList.Count; i++) {
            filterList[keys[i]] = activeFilters.Contains(keys[i]);
        }
    }

    /// <summary>
    /// Only sets rows to true; BuildFilterLists has just reset them all to false. With active
    /// ["Red", "Teal"], Red a key and Teal in m_ColorOther, both Red and OtherColors become true.
    /// Removing a matched key stops a repeated name being handled twice.
    /// </summary>
    private void SetColorFiltersListValue(ref Dictionary<string, bool> filterList, List<string> activeFilters) {
        // Only loop unique colours. Merge all restricted colours into Other
        List<string> keys = filterList.Keys.ToArray().ToList();
        foreach (string filter in activeFilters) {
            if (keys.Contains(filter)) {
                filterList[filter] = true;
                keys.Remove(filter);
            } else if (keys.Contains(ColorOthers) && m_ColorOther.Contains(filter)) {
                filterList[ColorOthers] = true;
            }
        }
    }

    /// <summary>
    /// A key is selected when its parsed currency, case-insensitive, is in the settings' currency
    /// filters. If parsing fails, the enum's default value is the one tested.
    /// </summary>
    private void SetCurrencyFilterValues(ref Dictionary<string, bool> filterList) {
        string[] keys = filterList.Keys.ToArray();
        for (int i = 0; i < filterList.Count; i++) {
            Enum.TryParse(keys[i], true, out ShopItem.Types.eCostType currency);
            filterList[keys[i]] = m_ShopSettings.CurrencyFilters.Contains(currency);
        }
    }

    /// <summary>
    /// Rebuilds the colour, material, pattern and brand rows from the collected tag hashes.
    /// Currency rows are not rebuilt here, since Initialise fills them once.
    /// </summary>
    protected virtual void BuildFilterLists() {
        m_ColorFilters.Clear();
        m_MaterialFilters.Clear();
        m_PatternFilters.Clear();
        m_BrandsFilters.Clear();

        m_ColorOther.Clear();
        m_MaterialOther.Clear();
        m_PatternOther.Clear();
        m_BrandsOther.Clear();
        m_CurrencyOther.Clear();

        var buckets = m_FilterBuckets;
        buckets.GetValidEntry("colors", out string[] colorBucket, null);
        buckets.GetValidEntry("materials", out string[] materialBucket, null);
        buckets.GetValidEntry("patterns", out string[] patternBucket, null);

        var lookup = ShopItem.DefaultLookupTable.TagMap;

        m_ColorsLoca = new List<string>(m_ShopSettings.ColorFilterHash.Count);
        // Each hash is turned into its tag name. A name listed in the colour bucket gets its own
        // row and localised label; every other name is added to m_ColorOther.
        foreach (var hash in m_ShopSettings.ColorFilterHash) {
            var value = lookup[hash];
            if (colorBucket != null && colorBucket.Contains(value)) {
                m_ColorFilters[value] = false;
                m_ColorsLoca.Add(Localisation.GetText("ItemPicker_Tag_" + value));
                continue;
            }

            m_ColorOther.Add(value);
        }

        m_MaterialsLoca = new List<string>(m_ShopSettings.MaterialFilterHash.Count);
        foreach (var hash in m_ShopSettings.MaterialFilterHash) {
            var value = lookup[hash];
            if (materialBucket != null && materialBucket.Contains(value)) {
                m_MaterialFilters[value] = false;
                m_MaterialsLoca.Add(Localisation.GetText("ItemPicker_Tag_" + value));
                continue;
            }

            m_MaterialOther.Add(value);
        }

        m_PatternsLoca = new List<string>(m_ShopSettings.PatternFilterHash.Count);
        foreach (var hash in m_ShopSettings.PatternFilterHash) {
            var value = lookup[hash];
            if (patternBucket != null && patternBucket.Contains(value)) {
                m_PatternFilters[value] = false;
                m_PatternsLoca.Add(Localisation.GetText("ItemPicker_Tag_" + value));
                continue;
            }

            m_PatternOther.Add(value);
        }

        // The Other rows are added after all named rows, so their labels come last in each label
        // list.
        m_ColorFilters[ColorOthers] = false;
        m_ColorsLoca.Add(Localisation.GetText("ItemPicker_Tag_OtherColors"));
        m_MaterialFilters["OtherMaterials"] = false;
        m_MaterialsLoca.Add(Localisation.GetText("ItemPicker_Tag_OtherMaterials"));
        m_PatternFilters["OtherPatterns"] = false;
        m_PatternsLoca.Add(Localisation.GetText("ItemPicker_Tag_OtherPatterns"));

        // Every brand found gets a row first, plus OtherBrands. The loop below keeps a brand only
        // if the shop service maps its tag to a brand item.
        foreach (int hash in m_ShopSettings.BrandFilterHash) {
            m_BrandsFilters[lookup[hash]] = false;
        }

        m_BrandsFilters["OtherBrands"] = false;

        // Check all brands exist in the shop, and categorize the ones that do not into a "Other" category
        m_BrandsLoca = new List<string>(m_BrandsFilters.Count);
        foreach (var tag in m_BrandsFilters.Select(keyValuePair => keyValuePair.Key)) {
            // Keys starting with "Other", such as OtherBrands, are added as labels without lookup.
            if (tag.StartsWith("Other")) {
                m_BrandsLoca.Add(tag);
                continue;
            }

            if (Services.Shop.BrandTagToBrandID.TryGetValue(tag, out var brandId) && Services.Shop.BrandIDToBrandItem.TryGetValue(brandId, out var item)) {
                m_BrandsLoca.Add(item.GetLocalisation());
            } else {
                LogService.LogWarning($"Unable to find loca for brand {tag}. Adding to 'other'.");
                m_BrandsOther.Add(tag);
            }
        }

        // Brands without a brand item are removed from the rows and shown through OtherBrands
        // instead. When every brand was resolved, OtherBrands is removed.
        if (m_BrandsOther.Count > 0) {
            foreach (string other in m_BrandsOther) {
                m_BrandsFilters.Remove(other);
            }
        } else {
            m_BrandsFilters.Remove("OtherBrands");
        }
    }

    /// <summary>
    /// Runs once per settings object (FilterHashSet), so the tags are those found in the first item
    /// list for this category and are kept with the stored settings.
    /// </summary>
    public void CreateFilterHashesFromItemList(List<IItemPickerItem> items) {
        if (m_ShopSettings.FilterHashSet) {
            return;
        }

        m_ShopSettings.FilterHashSet = true;

        m_ShopSettings.ColorFilterHash.Clear();
        m_ShopSettings.MaterialFilterHash.Clear();
        m_ShopSettings.PatternFilterHash.Clear();
        m_ShopSettings.BrandFilterHash.Clear();

        List<int> colors = new List<int>(ShopUtils.ShopPrimaryColours);
        List<int> materials = new List<int>(ShopUtils.ShopMaterials);
        List<int> patterns = new List<int>(ShopUtils.ShopPatterns);
        List<int> brands = new List<int>(ShopUtils.ShopBrands);

        // Get the filter list of shop tags at this filter step to ensure tag validity
        foreach (IItemPickerItem ipItem in items) {
            // Each candidate tag found in an item is recorded and dropped from the candidates, so
            // it is stored once and later items test fewer tags. Looping backwards keeps RemoveAt
            // from skipping entries. With colours [R, G, B] and a first item tagged G, the hash is
            // [G] and R and B remain.
            for (int i = colors.Count - 1; i >= 0; i--) {
                if (ipItem.ContainsTag(colors[i])) {
                    m_ShopSettings.ColorFilterHash.Add(colors[i]);
                    colors.RemoveAt(i);
                }
            }

            for (int i = materials.Count - 1; i >= 0; i--) {
                if (ipItem.ContainsTag(materials[i])) {
                    m_ShopSettings.MaterialFilterHash.Add(materials[i]);
                    materials.RemoveAt(i);
                }
            }

            for (int i = patterns.Count - 1; i >= 0; i--) {
                if (ipItem.ContainsTag(patterns[i])) {
                    m_ShopSettings.PatternFilterHash.Add(patterns[i]);
                    patterns.RemoveAt(i);
                }
            }

            for (int i = brands.Count - 1; i >= 0; i--) {
                if (ipItem.ContainsTag(brands[i])) {
                    m_ShopSettings.BrandFilterHash.Add(brands[i]);
                    brands.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the restricted tags from the toggle rows and the currency list row. Sale, New and
    /// ColorSelect only set flags. Subscription, Classic and Interactive add fixed tags when
    /// active. Dynamic filters add their mapped tag, and any other active toggle adds its own id.
    /// </summary>
    private void CalculateRestrictedFilters() {
        m_ShopSettings.RestrictedFilters.Clear();

        foreach (FilterData filterData in FilterData) {
            if (filterData is ToggleFilterData toggleFilterData) {
                switch (filterData.Id) {
                    case TabIdSales:
                        m_ShopSettings.Sale = toggleFilterData.Active;
                        break;
                    case "new": {
                        ToggleFilterData newFilterData = toggleFilterData;
                        m_ShopSettings.New = newFilterData.Active;
                        break;
                    }
                    default: {
                        if (toggleFilterData.Id.Equals(State_Filter.SubscriptionId, StringComparison.OrdinalIgnoreCase)) {
                            var vipFilterData = toggleFilterData;
                            m_ShopSettings.Subscription = vipFilterData.Active;
                            if (vipFilterData.Active) {
                                m_ShopSettings.RestrictedFilters.Add("FEATURE_Export_Subscription");
                            }

                            break;
                        }

                        if (toggleFilterData.Id.Equals(State_Filter.ClassicId, StringComparison.OrdinalIgnoreCase)) {
                            var classicFilterData = toggleFilterData;
                            m_ShopSettings.Classic = classicFilterData.Active;
                            if (classicFilterData.Active) {
                                m_ShopSettings.RestrictedFilters.Add("FEATURE_Export_Classic");
                            }
                            break;
                        }
                        
                        if (toggleFilterData.Id.Equals(State_Filter.ColorSelectId, StringComparison.OrdinalIgnoreCase)) {
                            m_ShopSettings.ColorSelect = toggleFilterData.Active;
                            break;
                        }

                        if (toggleFilterData.Id.Equals(State_Filter.InteractiveId, StringComparison.OrdinalIgnoreCase)) {
                            var interactiveFilterData = toggleFilterData;
                            m_ShopSettings.Interactive = interactiveFilterData.Active;
                            if (interactiveFilterData.Active) {
                                m_ShopSettings.RestrictedFilters.Add("LEGACY_interactive_object");
                            }
                            break;
                        }

                        if (ShopUtils.DynamicFilters.ContainsKey(toggleFilterData.Id) && toggleFilterData.Active) {
                            m_ShopSettings.RestrictedFilters.Add(ShopUtils.DynamicFilters[toggleFilterData.Id].Tag);
                        }
                        else if (toggleFilterData.Active) {
                            m_ShopSettings.RestrictedFilters.Add(filterData.Id);
                        }

                        break;
                    }
                }
            } else if (filterData is ListFilterData listFilterData && filterData.Id == "currencyParent") {
                m_ShopSettings.CurrencyFilters.Clear();
                foreach (var keyPair in listFilterData.Elements) {
                    if (keyPair.Value) {
                        //would be very odd for this to fail as we built the values from the enums
                        if (Enum.TryParse(keyPair.Key, true, out ShopItem.Types.eCostType currency)) {
                            m_ShopSettings.CurrencyFilters.Add(currency);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works out include and exclude tags for the colour, material, pattern and brand rows. Each
    /// flag in the settings records whether that group has any selection. Both lists are replaced,
    /// not appended.
    /// </summary>
    protected virtual void CalculateExcludedFilters() {
        var value = m_ColorFilters.Count + m_PatternFilters.Count + m_MaterialFilters.Count + m_BrandsFilters.Count;
        var restrict = new List<string>(value);
        var include = new List<string>(value);

        m_ShopSettings.Color = GetExcludedFromCategory( ref include, ref restrict, State_Filter.ColorFilterId, m_ColorOther, ColorOthers);
        m_ShopSettings.Material = GetExcludedFromCategory(ref include, ref restrict, State_Filter.MaterialFilterId, m_MaterialOther, "OtherMaterials");
        m_ShopSettings.Pattern = GetExcludedFromCategory(ref include, ref restrict, State_Filter.PatternFilterId, m_PatternOther, "OtherPatterns");
        m_ShopSettings.Brand = GetExcludedFromCategory(ref include, ref restrict, State_Filter.BrandFilterId, m_BrandsOther, "OtherBrands");

        m_ShopSettings.ExcludedFilters = restrict;
        m_ShopSettings.RequiredFilters = include;
    }

    /// <summary>
    /// Splits a list row into selected and unselected tags, and replaces the Other row with its
    /// member tags. {Red:true, Blue:false, OtherColors:false} with others [Teal] gives include
    /// [Red] and exclude [Blue, Teal].
    /// </summary>
    protected virtual bool GetExcludedFromCategory(ref List<string> includeTags, ref List<string> excludedTags, string filterId, List<string> otherFilters, string otherTag) {
        if (FilterData.Find(x => x.Id == filterId) is not ListFilterData filter) {
            return false;
        }

        var elements = filter.Elements;
        var restricted = new List<string>(elements.Count);
        var included = new List<string>(elements.Count);
        foreach (KeyValuePair<string, bool> keyValuePair in elements) {
            if (keyValuePair.Value) {
                included.Add(keyValuePair.Key);
            } else {
                restricted.Add(keyValuePair.Key);
            }
        }

        // A selected Other row adds all its member tags to the include list, otherwise they go to
        // the exclude list. The Other key itself is then removed from both lists.
        if (otherFilters != null || otherTag != null) {
            if (included.Contains(otherTag)) {
                included.AddRange(otherFilters);
            } else {
                restricted.AddRange(otherFilters);
            }

            restricted.Remove(otherTag);
            included.Remove(otherTag);
        }

        // A group with nothing selected adds no tags at all, so it does not narrow the results,
        // and the method returns false.
        if (included.Count > 0) {
            excludedTags.AddRange(restricted);
            includeTags.AddRange(included);
        }

        return included.Count > 0;
    }
    #endregion

    #region Event Handling

    /// <summary>
    /// One-shot: each refresh path subscribes it again before calling RefreshCurrent.
    /// </summary>
    protected void PushSpinner() {
        Services.UIManager.PushSpinner(DataRefreshId);
        BaseItemPickerDataHolder.OnItemDataBeginFiltering -= PushSpinner;
    }

    /// <summary>
    /// Hands State_Filter the live FilterData list. FiltersApplied is called back with the edited
    /// rows and the names of the active filters.
    /// </summary>
    private void OnFilterClick() {
        var attached = new State_Filter.Filter_AttachmentData {
            UpdateFilters = FiltersApplied,
            AvailableFilters = FilterData,
            HeaderText = m_AttachedData.HeaderLocaKey
        };

        m_OwningManager.Push<State_Filter>(attached);
    }

    /// <summary>
    /// Only records the choice. The refilter is queued on m_ResumeActions and runs when this state
    /// resumes, or right away from OnClearFilters. Removing before adding keeps UpdateFilters
    /// queued once.
    /// </summary>
    private void FiltersApplied(List<FilterData> data, HashSet<string> names) {
        m_ShopSettings.FilterNames = names;
        FilterData = data;
        
       
        m_ResumeActions -= UpdateFilters;
        m_ResumeActions += UpdateFilters;

        FireUiInteractionMetric("filters", "filters_apply_selected");
    }

    /// <summary>
    /// Computes tags from the rows, saves the settings, then applies the current tab's tags. When
    /// tabs exist, those tab tags replace the lists PrepareForRefresh() just set. The route is cut
    /// to the root and cached, the data is refiltered, and this action unqueues itself.
    /// </summary>
    private void UpdateFilters() {
        PrepareForRefresh();
        ShopUtils.CurrentFilters[m_AttachedData.ItemPickerCategory.Id] = m_ShopSettings;

        m_Panel.SetFiltersCount(m_ShopSettings.FilterCount);
        var currentPickerCategory = m_DataHolder.GetCurrent();
        if (currentPickerCategory != null && m_TabData.Count > 0) {
            SetupTagsFromTabAndFilter(m_TabData[m_CurrentTab], currentPickerCategory);

            currentPickerCategory.IsDirty = true;
            PrepareForRefresh(currentPickerCategory);

            BaseItemPickerDataHolder.OnItemDataBeginFiltering += PushSpinner;
            BaseItemPickerDataHolder.OnItemDataFiltered += OnDataRefresh;
            m_DataHolder.RefreshCurrent();
        }

        m_ResumeActions -= UpdateFilters;
    }

    /// <summary>
    /// Turns every toggle and list element off, hides the empty state and applies with no names. It
    /// subscribes OnInitialFilter again and runs the resume actions now, so UpdateFilters and
    /// CheckItemsChanged run without waiting for a resume.
    /// </summary>
    private void OnClearFilters() {
        LogService.Log("Shop - Clear Filters");

        foreach (FilterData filterData in FilterData) {
            switch (filterData) {
                case ToggleFilterData data: {
                    var toggle = data;
                    toggle.Active = false;
                    break;
                }
                case ListFilterData datum: {
                    var data = datum; 
                    // Keys are copied first so values can be overwritten while looping.
                    foreach (var key in data.Elements.Keys.ToList()) {
                        data.Elements[key] = false;
                    }
                    break;
                }
            }
        }
        
        m_Panel.EmptyItemState.gameObject.SetActive(false);
        FiltersApplied(FilterData, new HashSet<string>());

        BaseItemPickerDataHolder.OnItemDataFiltered += OnInitialFilter;
        m_ResumeActions.AttemptInvoke();
    }

    /// <summary>
    /// Offers five sort types, with the current settings' sort preselected. UpdateSortAndRefresh
    /// runs when the panel closes.
    /// </summary>
    private void OnSortClick() {
        var data = new SortingData(new List<SortingData.SortType> {
            SortingData.SortType.Default, SortingData.SortType.HighToLow, SortingData.SortType.LowToHigh, SortingData.SortType.AToZ,
            SortingData.SortType.ZToA,
        }) {
            OnSortSprite = m_Panel.OnSortSprite
        };

        var parents = new PanelRelationships();
        parents.AddOwners(m_Panel);

        var panel = Services.UIManager.Push<Panel_Sorting>(parents, eShowType.HIDE);
        panel.Initialise(data);
        panel.SetCurrentSort(SortingData.GetSortType(m_ShopSettings.ShopSortingType));
        panel.OnClose = UpdateSortAndRefresh;
        panel.Show(true);
    }

    /// <summary>
    /// Any choice counts as a user sort for metrics, even the current one. Lists reload only when
    /// the type changes, and they use the new SortStyle without refiltering.
    /// </summary>
    private void UpdateSortAndRefresh(SortingData.SortType sortType) {
        var metric = SortingData.GetSortMetricName(sortType);

        FireUiInteractionMetric("sorting", metric);

        m_UserSortApplied = true;
        var type = SortingData.GetSortType<ShopUtils.SortType>(sortType);
        if (m_ShopSettings.ShopSortingType != type) {
            UpdateSort(type);
            ReloadLists();
        }
    }

    /// <summary>
    /// The "New" category always uses SortState.ShopNewOverride, leaving the stored sort type and
    /// icon unchanged. Otherwise the type is stored. Default uses A-to-Z together with
    /// m_SaleNewSortOverride and the no-sort icon.
    /// </summary>
    private void UpdateSort(ShopUtils.SortType sortType = ShopUtils.SortType.Default) {
        m_SaleNewSortOverride = false;
        if (m_AttachedData.ItemPickerCategory.Id == "New") {
            m_DataHolder.SortStyle = SortState.ShopNewOverride;
        } else {
            m_ShopSettings.ShopSortingType = sortType;
            switch (sortType) {
                case ShopUtils.SortType.HighToLow:
                    m_DataHolder.SortStyle = SortState.ShopHighLow;
                    m_Panel.BottomBarController.SetSortIcon(m_Panel.SortHighToLowIconPathSprite);
                    break;
                case ShopUtils.SortType.LowToHigh:
                    m_DataHolder.SortStyle = SortState.ShopLowHigh;
                    m_Panel.BottomBarController.SetSortIcon(m_Panel.SortLowToHighIconPathSprite);
                    break;
                case ShopUtils.SortType.AToZ:
                    m_DataHolder.SortStyle = SortState.ShopAtoZ;
                    m_Panel.BottomBarController.SetSortIcon(m_Panel.SortAToZIconPathSprite);
                    break;
                case ShopUtils.SortType.ZToA:
                    m_DataHolder.SortStyle = SortState.ShopZtoA;
                    m_Panel.BottomBarController.SetSortIcon(m_Panel.SortZToAIconPathSprite);
                    break;
                default:
                    m_DataHolder.SortStyle = SortState.ShopAtoZ;
                    m_Panel.BottomBarController.SetSortIcon(m_Panel.SortNoneIconPathSprite);
                    m_SaleNewSortOverride = true;
                    break;
            }
        }
    }

    /// <summary>
    /// The wishlist manager's config decides, per category id, the ownership option passed to the
    /// panel. It stays true when there is no category.
    /// </summary>
    private void OnOwnershipClick() {
        var parents = new PanelRelationships();
        parents.AddOwners(m_Panel);

        var ownershipOption = true;
        if (m_AttachedData?.ItemPickerCategory != null) {
            ownershipOption = Services.WishListManager.Config.CheckShopOwnershipEnabled(m_AttachedData.ItemPickerCategory.Id);
        }

        var panel = Services.UIManager.Push<Panel_Ownership>(parents);
        panel.SetCurrentOwnership(m_ShopSettings.OwnedStatus, ownershipOption);
        panel.OnClose = UpdateOwnershipAndRefresh;
    }

    /// <summary>
    /// Maps the chosen state to a metric name and refilters only when it differs from the current
    /// data's OwnershipCheck.
    /// </summary>
    private void UpdateOwnershipAndRefresh(BaseItemPickerData.OwnedState ownedState = BaseItemPickerData.OwnedState.All) {
        var metric = "none";
        switch (ownedState) {
            case BaseItemPickerData.OwnedState.All:
                metric = "show_all_items";
                break;
            case BaseItemPickerData.OwnedState.Unowned:
                metric = "show_store_items";
                break;
            case BaseItemPickerData.OwnedState.Owned:
                metric = "show_players_items";
                break;
            case BaseItemPickerData.OwnedState.WishList:
                metric = "show_wishlist_items";
                break;
        }

        FireUiInteractionMetric("show_items", metric);

        var currentPickerData = m_DataHolder.GetCurrent();
        if (currentPickerData != null && ownedState != currentPickerData.OwnershipCheck) {
            UpdateOwnership(ownedState);

            currentPickerData.IsDirty = true;
            RefreshData(currentPickerData);

        }
    }

    /// <summary>
    /// Cuts the route to the root, caching the rest, then starts a refilter whose result reaches
    /// OnDataRefresh.
    /// </summary>
    private void RefreshData(ItemPickerData data) {
        PrepareForRefresh(data);

        BaseItemPickerDataHolder.OnItemDataBeginFiltering += PushSpinner;
        BaseItemPickerDataHolder.OnItemDataFiltered += OnDataRefresh;
        m_DataHolder.RefreshCurrent();
    }

    /// <summary>
    /// Updates the current picker data when there is one, and always the settings.
    /// </summary>
    private void UpdateOwnership(BaseItemPickerData.OwnedState ownedState = BaseItemPickerData.OwnedState.All) {
        var itemPickerData = m_DataHolder.GetCurrent();
        if (itemPickerData != null) {
            itemPickerData.OwnershipCheck = ownedState;
            itemPickerData.AllowHiddenItems = ShowHiddenItems(ownedState);
        }

        m_ShopSettings.OwnedStatus = ownedState;
    }

    /// <summary>
    /// Hidden items are allowed for Owned and All, but not for Unowned or WishList.
    /// </summary>
    private bool ShowHiddenItems(BaseItemPickerData.OwnedState state) {
        return state == BaseItemPickerData.OwnedState.Owned || state == BaseItemPickerData.OwnedState.All;
    }

    /// <summary>
    /// Flips between FEMALE and MALE; a NONE value becomes MALE. A refilter only starts when the
    /// current data's gender differs.
    /// </summary>
    private void OnGenderClick() {
        m_Gender = m_Gender == ShopItem.eGender.MALE
            ? ShopItem.eGender.FEMALE
            : ShopItem.eGender.MALE;

        var numGender = "none";
        switch (m_Gender) {
            case ShopItem.eGender.FEMALE:
                numGender = "swap_to_female";
                break;
            case ShopItem.eGender.MALE:
                numGender = "swap_to_male";
                break;
        }

        FireUiInteractionMetric("swap_gender", numGender);

        var currentPickerData = m_DataHolder.GetCurrent();
        if (currentPickerData != null && currentPickerData.CurrentGender != m_Gender) {
            currentPickerData.ChangeGender(m_Gender);
            currentPickerData.UpdateExtraInfo(m_Gender == ShopItem.eGender.MALE ? "male01" : "female01");

            PrepareForRefresh(currentPickerData);

            BaseItemPickerDataHolder.OnItemDataBeginFiltering += PushSpinner;
            BaseItemPickerDataHolder.OnItemDataFiltered += OnDataRefresh;
            m_DataHolder.RefreshCurrent();
        }
    }

    /// <summary>
    /// Saves the route minus the root and pops the route down to the root, so the refilter runs
    /// from the root and RegeneratePath can restore the path. Route [Clothing, Top, All] gives
    /// cache [Top, All] and route [Clothing].
    /// </summary>
    protected void PrepareForRefresh(ItemPickerData current) {
        m_TempRouteCache = new List<ItemPickerCategory>(current.Route);
        m_TempRouteCache.RemoveAt(0);

        while (current.Route.Count > 1) {
            current.PopLast();
        }
    }

    /// <summary>
    /// Computes excluded, required and restricted tags from the current filter rows and sets them
    /// on the current data, turning empty lists into null. Nothing happens when there is no current
    /// data.
    /// </summary>
    protected virtual void PrepareForRefresh() {
        var current = m_DataHolder.GetCurrent();
        if (current != null) {
            CalculateExcludedFilters();
            CalculateRestrictedFilters();

            current.ExcludeTags = new BaseItemPickerData.TagList(m_ShopSettings.ExcludedFilters);
            current.RequiredTags = new BaseItemPickerData.TagList(m_ShopSettings.RequiredFilters);
            current.RestrictedTags = new BaseItemPickerData.TagList(m_ShopSettings.RestrictedFilters);

            if (current.RequiredTags.Tags.Count == 0) {
                current.RequiredTags = null;
            }

            if (current.ExcludeTags.Tags.Count == 0) {
                current.ExcludeTags = null;
            }

            if (current.RestrictedTags.Tags.Count == 0) {
                current.RestrictedTags = null;
            }
        }
    }

    /// <summary>
    /// Replays m_TempRouteCache one level at a time; each category must be among the valid children
    /// of the route's last category. The first miss stops it and gives false. Restored categories
    /// are marked expanded, and the cache is cleared whether or not it succeeded.
    /// </summary>
    private bool RegeneratePath() {
        var success = true;
        var current = m_DataHolder.GetCurrent();
        if (current != null) {
            var first = current.GetFirst();
            if (m_TempRouteCache != null && m_TempRouteCache.Count > 0) {
                for (var i = 0; i < m_TempRouteCache.Count; i++) {
                    var index = i;
                    var categories = GetChildrenCategories(current, current.GetLast(), first.Id != ShopUtils.CategoryIDBrands);
                    if (categories != null) {
                        var attemptedDeeplinkCategory = categories.Find(c => c.Id == m_TempRouteCache[index].Id);
                        if (attemptedDeeplinkCategory == null) {
                            success = false;
                            break;
                        }

                        m_Expanded.Add(attemptedDeeplinkCategory);
                        m_DataHolder.AddRoute(attemptedDeeplinkCategory);
                    } else {
                        success = false;
                        break;
                    }
                }

                m_TempRouteCache = null;
            }

            // Continue to iteratively add categories if they are auto-select
            var lastCategory = current.GetLast();
            var last = GetChildrenCategories(current, lastCategory, first.Id != ShopUtils.CategoryIDBrands);
            while (last != null && last.Count > 0) {
                m_DataHolder.AddRoute(last[0]);

                lastCategory = current.GetLast();
                last = GetChildrenCategories(current, lastCategory, first.Id != ShopUtils.CategoryIDBrands);
            }
        }

        return success;
    }

    /// <summary>
    /// Children are filtered by CheckForDisabledChildren. When sort is set and the parent id is in
    /// CatSortOverrides, the list is sorted in place by that order.
    /// </summary>
    private List<ItemPickerCategory> GetChildrenCategories(ItemPickerData current, ItemPickerCategory category, bool sort) {
        var childrenCategories = category.GetChildrenCategories(current);
        var validChildrenCategories = ItemPickerCategory.CheckForDisabledChildren(current, childrenCategories);
        
        if (sort && validChildrenCategories != null && validChildrenCategories.Count > 0 && CatSortOverrides.ContainsKey(category.Id)) {
            validChildrenCategories.Sort((x, y) => SortByList(x, y, CatSortOverrides[category.Id]));
        }

        return validChildrenCategories;
    }

    /// <summary>
    /// With order [Top, Bottoms]: Top (0) sorts before Bottoms (1), an unlisted id (-1) sorts after
    /// both, and two unlisted ids compare by ordinal id.
    /// </summary>
    private static int SortByList(ItemPickerCategory catX, ItemPickerCategory catY, List<string> order) {
        int indexX = order.IndexOf(catX.Id);
        int indexY = order.IndexOf(catY.Id);

        // 2 conditionals to make sure items not in the list are last
        if (indexX == -1 && indexY != -1) {
            return 1;
        }

        if (indexX != -1 && indexY == -1) {
            return -1;
        }

        if (indexX == -1 && indexY == -1) {
            return string.Compare(catX.Id, catY.Id, StringComparison.Ordinal);
        }

        return indexX.CompareTo(indexY);
    }

    /// <summary>
    /// Handles every refilter after the first, then unsubscribes. Items of expanded categories are
    /// reloaded first so the rebuilt tree reflects the new filter.
    /// </summary>
    protected virtual void OnDataRefresh() {
        Services.UIManager.PopSpinner(DataRefreshId);

        foreach (ItemPickerCategory expanded in m_Expanded) {
            m_DataHolder.AddItemsToChildren(expanded);
        }

        bool pathComplete = RegeneratePath();

        ReloadCellData();

        int jumpIndex = -1;
        var current = m_DataHolder.GetCurrent();
        if (current != null) {
            var first = current.GetFirst();
            var items = first.Items;
            m_AllAreasItems = items is {Count: > 0} && first.Items.All(x => x.Type == ShopItemIndex.AreaType.Index());
            // When the route was only partly restored, the view jumps to the deepest route
            // category that has a tree row. When it was fully restored, jumpIndex stays -1 and the
            // scroll position is kept.
            if (!pathComplete) {
                for (int i = current.Route.Count - 1; i >= 0; i--) {
                    ItemPickerCategory lastCategory = current.Route[i];
                    if (m_CategoryData != null) {
                        jumpIndex = m_CategoryData.FindIndex(x => x.Id == lastCategory.Id);
                        if (jumpIndex != -1) {
                            break;
                        }
                    }
                }
            }

            var mainCategory = current.GetFirst();
            var subCategory = current.GetLast();

            SetUpBottomBar(mainCategory, subCategory);
        }

        BuildFilters();
        ReloadLists(jumpIndex);

        BaseItemPickerDataHolder.OnItemDataFiltered -= OnDataRefresh;
    }

    /// <summary>
    /// Flattens the tree from the root. Children are sorted unless the root is Brands.
    /// </summary>
    protected virtual void ReloadCellData() {
        m_CategoryData = new List<ShopCellBaseData>();

        var current = m_DataHolder.GetCurrent();
        if (current != null) {
            var first = current.GetFirst();
            RecurseTree(0, first, current, first.Id != ShopUtils.CategoryIDBrands);
        }
    }

    /// <summary>
    /// A non-negative index jumps the category scroller to that row using cellOffset, and -1 keeps
    /// its position. Items are relisted from GetItems unless reloadItems is false.
    /// </summary>
    protected void ReloadLists(int index = -1, bool reloadItems = true, float cellOffset = -0.5f) {
        if (m_Panel != null) {
            if (index != -1) {
                ShopUtils.ReloadSingleScrollerJumpToPos(m_Panel.CategoryScroller, GARRAREXAbstractScrollData.CastToInterface(m_CategoryData), index, cellOffset);
            } else {
                ShopUtils.ReloadSingleScrollerKeepPos(m_Panel.CategoryScroller, GARRAREXAbstractScrollData.CastToInterface(m_CategoryData));
            }
        }
        

        if (reloadItems) {
            ListItems(m_DataHolder.GetItems(AutoSort, m_SaleNewSortOverride));
        }
    }

    /// <summary>
    /// Depth-first, parent before children, with layer index set to depth. Root children [A, B],
    /// with A expanded to [A1, A2], gives rows A(0), A1(1), A2(1), B(0).
    /// </summary>
    private void RecurseTree(int index, ItemPickerCategory cat, ItemPickerData current, bool sort) {
        var childrenCategories = GetChildrenCategories(current, cat, sort);
        if (childrenCategories == null) {
            return;
        }

        for (var i = 0; i < childrenCategories.Count; i++) {
            var child = childrenCategories[i];
            var data = GenerateShopCategoryCellData(child);
            data.SetLayerIndex(index);
            m_CategoryData.Add(data);
            if (m_Expanded.Contains(child)) {
                RecurseTree(index + 1, child, current, sort);
            }
        }
    }

    /// <summary>
    /// Sets new and sale flags from the child's items. The highest sale percent starts from 0
    /// through Prepend, so an empty list gives 0. A child with children opens as a shop type when
    /// pressed, a leaf as a subtype.
    /// </summary>
    protected virtual ShopCategoryCellData GenerateShopCategoryCellData(ItemPickerCategory child) {
        var displayText = child.GetLocalisedText();
        var data = new ShopCategoryCellData(child.Id, "Category", displayText);
        
        if (child.Items != null) {
            data.HasNewItems = child.Items.Any(x => (x is ShopItem item) && item.New);
            data.HasSaleItems = child.Items.Any(x => (x is ShopItem item) && item.ShouldShowOnSale);
        }

        if (data.HasSaleItems) {
            int higherPercentage = 0;
            var items = child.Items;
            if (items != null) {
                higherPercentage = items.Cast<ShopItem>().Select(shopItem => shopItem.SalePercent).Prepend(higherPercentage).Max();
            }
            
            data.HigherSaleDiscount = higherPercentage;
        }

        if (child.HasChildren) {
            data.SetupExtraData(child, OnShopTypePressed);
        } else {
            data.SetupExtraData(child, OnShopSubTypePressed);
        }

        return data;
    }

    /// <summary>
    /// Leaves the response to the callback the pushing code attached.
    /// </summary>
    private void OnBackPressed() {
        m_AttachedData.BackPressed.AttemptInvoke();
    }
    #endregion

    #region Cell Handling

    /// <summary>
    /// A row shows as expandable when its category has children, selected when it is in the current
    /// route, and expanded when it is in m_Expanded.
    /// </summary>
    private void OnCategoryCellHandling(ShopCategoryCell cell, int index) {
        cell.Initialise(m_CategoryData[index]);
        var current = m_DataHolder.GetCurrent();
        if (current != null) {
            var data = (ShopCategoryCellData) m_CategoryData[index];
            cell.ToggleExpandable(data.Data.HasChildren);
            cell.ToggleSelected(current.IsInRoute(data.Data));
            cell.ToggleExpanded(m_Expanded.Contains(data.Data));
        }
    }

    /// <summary>
    /// ShopItemCell rows open the item preview and, when the wishlist feature is on, toggle the
    /// wishlist on long press. In an area-only list they open the apartment preview with no long
    /// press.
    /// </summary>
    private void OnShopItemCellHandling(EnhancedScrollerCellView rawCell, int index) {
        var shopCell = (ShopTypeCellData<ShopItem>) m_CurrentItemCellData[index];

        // Shop Item Cell
        if (rawCell is ShopItemCell itemCell) {
            Action<ShopBaseCell> action = OnItemCellPressed;
            Action<ShopBaseCell> onLongPress = Services.WishListManager.IsFeatureEnabled ? OnItemCellLongPressed : null;

            if (m_AllAreasItems) {
                action = OnApartmentItemCellPressed;
                onLongPress = null;
            }

            itemCell.name = shopCell.Data.ID;
            itemCell.OnLoadingStateChangedEventHandler = m_Panel.IconLoadingSpinner.OnCellImageLoading;
            itemCell.Index = index;
            itemCell.Initialise(shopCell.Data, action);
            itemCell.SetLongPressCallback(onLongPress);
            SetTutorialTag(itemCell);
            return;
        }

        // Shop Apartment Cell
        if (rawCell is ShopApartmentCell apartmentCell) {
            apartmentCell.name = shopCell.Data.ID;
            apartmentCell.OnLoadingStateChangedEventHandler = m_Panel.IconLoadingSpinner.OnCellImageLoading;
            apartmentCell.Initialise(shopCell.Data, OnApartmentItemCellPressed);
            apartmentCell.Index = index;
        }
    }

    /// <summary>
    /// Keeps only ShopItem cell data, in cell order. ListItems adds only that type, so a cell's
    /// Index is also valid in this list.
    /// </summary>
    private List<ShopItem> GenerateShopItemList() {
        var list = new List<ShopItem>(m_CurrentItemCellData.Count);
        foreach (ShopCellBaseData genericCell in m_CurrentItemCellData) {
            if (genericCell is ShopTypeCellData<ShopItem> cell) {
                list.Add(cell.Data);
            }
        }

        return list;
    }

    /// <summary>
    /// Sends metrics for the pressed cell: route levels 1 and 2 as type and subtype, a user sort
    /// only if one was chosen, and per-filter flags only when filters are active. It then pushes
    /// the apartment preview.
    /// </summary>
    private void OnApartmentItemCellPressed(ShopBaseCell shopCell) {
        var current = m_DataHolder.GetCurrent();
        if (current != null) {
            var shopItems = GenerateShopItemList();
            var index = shopCell.Index;

            Dictionary<string, object> metricData = new() {
                {ShopUtils.MetricKeys.ItemID, shopCell.Data.ID},
                {ShopUtils.MetricKeys.ItemIndex, index},
                {ShopUtils.MetricKeys.ItemCount, shopItems.Count},
                {ShopUtils.MetricKeys.Category, MetricCategory},
                {ShopUtils.MetricKeys.Source, ShopUtils.MetricKeys.ItemList},
                {ShopUtils.MetricKeys.ShopType, current.Route.Count > 1 ? current.Route[1].Id : "none"},
                {ShopUtils.MetricKeys.ShopSubType, current.Route.Count > 2 ? current.Route[2].Id : "none"},
                {ShopUtils.MetricKeys.SortType, !m_UserSortApplied ? "None" : m_ShopSettings.ShopSortingType.ToString()},
                {ShopUtils.MetricKeys.Filters, m_ShopSettings.FilterCount},
                {ShopUtils.MetricKeys.NewFlag, shopCell.Data.New},
                {ShopUtils.MetricKeys.RecommendationFlag, shopCell.Data.Recommended}
            };

            // Metric item could be from a recommendation
            var metricItem = metricData;
            if (shopCell.Data.Recommended) {
                metricItem.Add(ShopUtils.MetricKeys.RecommendationIndex, shopCell.Data.RecommendedIndex);
            }

            if (m_ShopSettings.FilterCount > 0) {
                metricItem.Add(ShopUtils.MetricKeys.FilterDynamic, m_ShopSettings.DynamicFilters.Count > 0);
                metricItem.Add(ShopUtils.MetricKeys.FilterOwnership, m_ShopSettings.Ownership);
                metricItem.Add(ShopUtils.MetricKeys.FilterCurrency, m_ShopSettings.Currency);
                metricItem.Add(ShopUtils.MetricKeys.FilterSale, m_ShopSettings.Sale);
                metricItem.Add(ShopUtils.MetricKeys.FilterNew, m_ShopSettings.New);
                metricItem.Add(ShopUtils.MetricKeys.FilterColor, m_ShopSettings.Color);
                metricItem.Add(ShopUtils.MetricKeys.FilterBrand, m_ShopSettings.Brand);
                metricItem.Add(ShopUtils.MetricKeys.FilterMaterial, m_ShopSettings.Material);
                metricItem.Add(ShopUtils.MetricKeys.FilterPattern, m_ShopSettings.Pattern);
                metricItem.Add(ShopUtils.MetricKeys.FilterClassic, m_ShopSettings.Classic);
                metricItem.Add(ShopUtils.MetricKeys.FilterColorSelect, m_ShopSettings.ColorSelect);
                metricItem.Add(ShopUtils.MetricKeys.FilterInteractive, m_ShopSettings.Interactive);
            }

            // A search result exists only inside State_ShopSearch; it is then used to report the
            // clickthrough.
            var result = GetSearchResult();
            if (result != null) {
                SwagSE.SwagClickthrough(shopItems[index], result, index);
            }

            var data = new State_ShopBaseItemDetail.AttachmentData {
                PreviewItem = shopCell.Data,
                CurrentIndex = index,
                ItemCount = shopItems.Count,
                MetricData = metricItem,
                MetricSource = m_AttachedData.Id,
                SearchResult = result
            };

            data.CopyCallbacks(m_AttachedData);
            m_OwningManager.Push<State_ShopApartmentPreview>(data);
        }
    }

    /// <summary>
    /// Like the apartment path, but it also records the tab (only when there is more than one) and
    /// pushes State_ItemPreview with the whole item list and the pressed index.
    /// </summary>
    private void OnItemCellPressed(ShopBaseCell shopCell) {
        var current = m_DataHolder.GetCurrent();
        if (current != null) {
            var shopItems = GenerateShopItemList();
            var index = shopCell.Index;
            var first = current.GetFirst();

            Dictionary<string, object> metricData = new() {
                {ShopUtils.MetricKeys.Category, MetricCategory},
                {ShopUtils.MetricKeys.ShopType, current.Route.Count > 1 ? current.Route[1].Id : "none"},
                {ShopUtils.MetricKeys.ShopSubType, current.Route.Count > 2 ? current.Route[2].Id : "none"},
                {ShopUtils.MetricKeys.SortType, !m_UserSortApplied ? "None" : m_ShopSettings.ShopSortingType.ToString()},
                {ShopUtils.MetricKeys.Filters, m_ShopSettings.FilterCount},
                {ShopUtils.MetricKeys.Tab, m_TabData.Count > 1 ? m_TabData[m_CurrentTab].Id : "none"},
            };

            Dictionary<string, object> metric = metricData;
            if (m_ShopSettings.FilterCount > 0) {
                metric.Add(ShopUtils.MetricKeys.FilterDynamic, m_ShopSettings.DynamicFilters.Count > 0);
                metric.Add(ShopUtils.MetricKeys.FilterOwnership, m_ShopSettings.Ownership);
                metric.Add(ShopUtils.MetricKeys.FilterCurrency, m_ShopSettings.Currency);
                metric.Add(ShopUtils.MetricKeys.FilterSale, m_ShopSettings.Sale);
                metric.Add(ShopUtils.MetricKeys.FilterNew, m_ShopSettings.New);
                metric.Add(ShopUtils.MetricKeys.FilterColor, m_ShopSettings.Color);
                metric.Add(ShopUtils.MetricKeys.FilterBrand, m_ShopSettings.Brand);
                metric.Add(ShopUtils.MetricKeys.FilterMaterial, m_ShopSettings.Material);
                metric.Add(ShopUtils.MetricKeys.FilterPattern, m_ShopSettings.Pattern);
                metric.Add(ShopUtils.MetricKeys.FilterClassic, m_ShopSettings.Classic);
            }

            var result = GetSearchResult();
            if (result != null) {
                SwagSE.SwagClickthrough(shopItems[index], result, index);
            }

            var data = new State_ItemPreview.StateData(index, shopItems) {
                DisableBrandLink = m_AttachedData.DisableBrandLink,
                PreviewedFromSearch = first.Key == ShopUtils.CategoryIDSearch,
                MetricData = metric,
                PurchasingScope = ProcessScope(),
                DeeplinkData = m_AttachedData.DeeplinkData,
                MetricSource = m_AttachedData.Id,
                SearchResult = result
            };

            data.CopyCallbacks(m_AttachedData);
            m_OwningManager.Push<State_ItemPreview>(data);
        }
    }

    /// <summary>
    /// Toggles the wishlist state of the pressed item. Adding is refused with a tooltip once the
    /// limit is reached. Feedback and cell flags update only when the manager reports success.
    /// </summary>
    private void OnItemCellLongPressed(ShopBaseCell baseCell) {
        if (baseCell is not ShopItemCell cell || cell.Data == null) {
            return;
        }

        bool wasWishListed = cell.Data.IsWishListed;

        if (!wasWishListed && Services.WishListManager.ReachedLimit) {
            Panel_TextTooltip.Spawn(cell.Rect, m_Panel, "", Localisation.GetText("Wishlist_ReachLimit_Tooltip"));
            return;
        }

        Services.WishListManager.SetupMetricsData("shop", m_AttachedData.Id);
        if (wasWishListed ? Services.WishListManager.RemoveItem(cell.Data) : Services.WishListManager.AddItem(cell.Data)) {
            WishListManager.ShowFeedback(!wasWishListed);
            cell.UpdateFlags(cell.Data);
        }
    }

    /// <summary>
    /// The ShopShop scope becomes ShopFeatured while the active tab id contains "Featured".
    /// ActiveTab is "none" when there is at most one tab.
    /// </summary>
    private PurchaseManager.eScope ProcessScope() {
        if (m_AttachedData.PurchasingScope == PurchaseManager.eScope.ShopShop && ActiveTab.Contains("Featured")) {
            return PurchaseManager.eScope.ShopFeatured;
        }

        return m_AttachedData.PurchasingScope;
    }

    /// <summary>
    /// Behaviour depends on ShopUtils.ShopConfig.shopType. "OneExpanded" keeps one branch open and
    /// auto-selects a child. "AutoSelectAll" expands within the route and selects a child outside
    /// it. Otherwise the press only toggles expansion. The metric subtype is the first child key,
    /// or "none".
    /// </summary>
    private void OnShopTypePressed(ItemPickerCategory shopTypeCategory) {
        string numSubType = "none";
        string[] childrenKeys = shopTypeCategory.ChildrenKeys;
        if (childrenKeys != null && childrenKeys.Length != 0) {
            numSubType = shopTypeCategory.ChildrenKeys[0];
        }
        
        new UserRetailShopUiInteraction(MetricCategory, ActiveTab, shopTypeCategory.Id, numSubType, "browse_items", "none").Send();

        if (ShopUtils.ShopConfig != null && ShopUtils.ShopConfig.shopType == "OneExpanded") {
            var itemPickerData = m_DataHolder.GetCurrent();
            float cellOffset = -0.5f;
            var jumpTo = false;
            if (itemPickerData != null) {
                // Expanding clears every other expanded category and scrolls to this one. Pressing
                // an expanded category, or one with no children, collapses it.
                if (!m_Expanded.Contains(shopTypeCategory) && shopTypeCategory.HasChildren) {
                    m_Expanded.Clear();
                    m_Expanded.Add(shopTypeCategory);
                    jumpTo = true;
                } else {
                    m_Expanded.Remove(shopTypeCategory);
                }
            }

            m_DataHolder.AddItemsToChildren(shopTypeCategory);
            ReloadCellData();
            if (jumpTo) {
                ReloadLists(m_CategoryData.FindIndex(x => x.Id == shopTypeCategory.Id), false, cellOffset);
            } else {
                ReloadLists(-1, false);
            }

            if (itemPickerData == null) {
                return;
            }

            var current = GetChildrenCategories(itemPickerData, shopTypeCategory, itemPickerData.GetFirst().Id != ShopUtils.CategoryIDBrands);
            if (current != null) {
                // Selects the child keyed "all" when it is not already in the route, otherwise the
                // first child when that is not in the route. The route is not changed when the
                // choice is already selected.
                var all = current.Find(x => x.Key == "all");
                // Auto select "All" if exists as child of "ShopType"
                if (all != null && !itemPickerData.IsInRoute(all)) {
                    OnShopSubTypeChanged(all);
                } else if (current.Count > 0 && !itemPickerData.IsInRoute(current[0])) {
                    OnShopSubTypeChanged(current[0]); // Otherwise auto-select first child (allow to replicate old behaviour)   
                }
            }
        } else if (ShopUtils.ShopConfig != null && ShopUtils.ShopConfig.shopType == "AutoSelectAll") {
            var current = m_DataHolder.GetCurrent();
            var jumpTo = false;
            // A category already in the route toggles: an expanded or childless one collapses and
            // returns early, otherwise it is expanded.
            if (current != null && current.IsInRoute(shopTypeCategory)) {
                if (m_Expanded.Contains(shopTypeCategory) || !shopTypeCategory.HasChildren) {
                    m_Expanded.Remove(shopTypeCategory);
                    ReloadCellData();
                    ReloadLists(-1, false);
                    return;
                }

                m_Expanded.Add(shopTypeCategory);
                jumpTo = true;
            }

            m_DataHolder.AddItemsToChildren(shopTypeCategory);
            ReloadCellData();
            if (jumpTo) {
                ReloadLists(-1, false);
            } else {
                ReloadLists(-1, false);
            }

            // A category outside the route has its "all" child selected, or its first child when
            // there is none.
            if (current != null && !current.IsInRoute(shopTypeCategory)) {
                var subCat = GetChildrenCategories(current, shopTypeCategory, current.GetFirst().Id != ShopUtils.CategoryIDBrands);
                var catAll = subCat.Find(x => x.Key == "all");
                OnShopSubTypeChanged(catAll?? subCat[0]);
            }
        } else {
            if (!m_Expanded.Contains(shopTypeCategory) && shopTypeCategory.HasChildren) {
                m_Expanded.Add(shopTypeCategory);
            } else {
                m_Expanded.Remove(shopTypeCategory);
            }

            m_DataHolder.AddItemsToChildren(shopTypeCategory);
            ReloadCellData();
            ReloadLists(-1, false);
        }
    }

    /// <summary>
    /// With "OneExpanded", pressing a direct child of the root (its parent has no parent) collapses
    /// every branch and scrolls to it. Selection changes only when the pressed category is not
    /// already in the route.
    /// </summary>
    private void OnShopSubTypePressed(ItemPickerCategory pressed) {
        new UserRetailShopUiInteraction(MetricCategory, ActiveTab, CurrentType, pressed.Id, "browse_items", "none").Send();

        var current = m_DataHolder.GetCurrent();

        if (ShopUtils.ShopConfig != null && ShopUtils.ShopConfig.shopType == "OneExpanded") {
            if (pressed.Parent?.Parent == null) {
                m_Expanded.Clear();
                ReloadCellData();
                ReloadLists(m_CategoryData.FindIndex(x => x.Id == pressed.Id), false);
            }
        }

        if (!current.IsInRoute(pressed)) {
            OnShopSubTypeChanged(pressed);
        }
    }

    /// <summary>
    /// Clears the selected look on the old route's visible cells, rebuilds the route from the root
    /// down to the pressed category, marks the new cells and relists items. It sorts and lists the
    /// held data without refiltering.
    /// </summary>
    private void OnShopSubTypeChanged(ItemPickerCategory subTypePressed) {
        var itemPickerData = m_DataHolder.GetCurrent();
        if (itemPickerData != null) {
            for (int i = 0; i < itemPickerData.Route.Count; i++) {
                var category = itemPickerData.Route[i];
                var button = m_Panel.GetCategoryCell(category.Id);
                if (button != null) {
                    button.ToggleSelected(false);
                }
            }

            while (itemPickerData.Route.Count > 0) {
                itemPickerData.PopLast();
            }
        }

        BuildRoute(subTypePressed);

        if (itemPickerData != null) {
            for (int i = 0; i < itemPickerData.Route.Count; i++) {
                var category = itemPickerData.Route[i];
                var button = m_Panel.GetCategoryCell(category.Id);
                if (button != null) {
                    button.ToggleSelected(true);
                }
            }

            var mainCategory = itemPickerData.GetFirst();
            var subCategory = itemPickerData.GetLast();
            SetUpBottomBar(mainCategory, subCategory);
        }

        var items = m_DataHolder.GetItems(AutoSort, m_SaleNewSortOverride);
        ListItems(items);
    }

    /// <summary>
    /// Adds ancestors before the category itself. All (parent Top, parent Clothing) gives the route
    /// [Clothing, Top, All].
    /// </summary>
    private void BuildRoute(ItemPickerCategory category) {
        if (category.Parent != null) {
            BuildRoute(category.Parent);
        }

        m_DataHolder.AddRoute(category);
    }

    /// <summary>
    /// Only a search that passes validation shows a cancellable spinner and starts the search.
    /// SearchResults receives the result.
    /// </summary>
    private void OnSearchClick(string searchTerm) {
        FireUiInteractionMetric("search", "use_search");

        var result = SwagSE.ValidateSearch(searchTerm);
        if (result == SwagSE.eDenialType.NoFailure) {
            Services.UIManager.PushSpinnerWithCancel(m_Panel.gameObject, OnSearchSpinnerCancel);
            SwagSE.SwagSearch(searchTerm, SearchResults, m_AttachedData.SearchType);
        }
    }

    private static void OnSearchSpinnerCancel() {
        SwagSE.CancelSwagSearch();
    }

    /// <summary>
    /// If search got disabled, the search bar is hidden and the result is still checked. Otherwise
    /// a cancelled or still-running search is ignored. A valid result pushes State_ShopSearch, and
    /// anything else shows the failure.
    /// </summary>
    private void SearchResults(SwagSE.SearchResult results) {
        Services.UIManager.PopSpinner(m_Panel.gameObject);

        if (!SwagSE.IsEnabled) {
            m_Panel.BottomBarController.HideSearchBar();
        } else if (SwagSE.SearchCancelled || SwagSE.SearchInProgress) {
            return;
        }

        if (results != null && results.IsValid) {
            var data = ShopUtils.GetSearchStateShopData(results, m_AttachedData.SearchType, m_AttachedData.HeaderIconPath, m_AttachedData.HeaderLocaKey);
            data.CopyCallbacks(m_AttachedData);
            m_OwningManager.Push<State_ShopSearch>(data);
        } else {
            SwagSE.DisplaySearchFailure();
        }
    }

    /// <summary>
    /// Works only while a currency tab override is active. The list comparison is by reference. The
    /// stored choices are copied back and the stash is emptied. SetupTagsFromTabAndFilter
    /// recomputes the override flag itself.
    /// </summary>
    private void RestoreCurrencyFilter() {
        if (m_ShopSettings.CurrencyOverride && m_StoredCostTypes != m_ShopSettings.CurrencyFilters) {
            m_ShopSettings.CurrencyFilters.Clear();
            m_ShopSettings.CurrencyFilters.AddRange(m_StoredCostTypes);
            m_StoredCostTypes.Clear();
        }
    }

    /// <summary>
    /// Pressing the selected tab does nothing.
    /// </summary>
    private void OnTabPressed(ShopTabData pressedTab) {
        var selectedTab = m_TabData.Find(item => item.Selected);
        if (selectedTab != null && selectedTab.Id == pressedTab.Id) {
            return;
        }

        // Restore overriden currency filter
        RestoreCurrencyFilter();

        if(m_AttachedData?.DeeplinkData != null) {
            //tab should only be used to open a category if the tab is opened with the open command, not the open category from here.
            m_AttachedData.DeeplinkData.TabId = null;
        }

        OnTabChanged(pressedTab);
    }

    /// <summary>
    /// Moves selection to the pressed tab and runs the shop-type press logic on the root, whose
    /// effect depends on the shopType mode. It then applies the tab's tags, cuts the route to the
    /// root and refilters, with OnDataRefresh restoring the path.
    /// </summary>
    private void OnTabChanged(ShopTabData pressedTab) {
        for (int i = 0; i < m_TabData.Count; i++) {
            if (pressedTab.Id == m_TabData[i].Id) {
                m_CurrentTab = i;
            }

            m_TabData[i].Selected = pressedTab.Id == m_TabData[i].Id;
        }

        var currentPickerData = m_DataHolder.GetCurrent();
        OnShopTypePressed(currentPickerData.GetFirst());

        // Set up the tags for the new tab
        SetupTagsFromTabAndFilter(pressedTab, currentPickerData);
        currentPickerData.IsDirty = true;

        m_Panel.TabScroller.Reload(m_TabData.Count);

        PrepareForRefresh(currentPickerData);

        BaseItemPickerDataHolder.OnItemDataBeginFiltering += PushSpinner;
        BaseItemPickerDataHolder.OnItemDataFiltered += OnDataRefresh;
        m_DataHolder.RefreshCurrent();
    }

    /// <summary>
    /// The tab button is interactive only when there is more than one tab. The tag image shows only
    /// for a non-clear background colour.
    /// </summary>
    private void TabScollerCellHandling(ShopTabCell shopTabCell, int index) {
        var tabData = m_TabData[index];
        shopTabCell.Button.SetInteractable(m_TabData.Count > 1);
        shopTabCell.ShopTabData = tabData;
        shopTabCell.Title.text = tabData.Loca;
        shopTabCell.Title.color = tabData.LabelColour;
        shopTabCell.SelectedGO.SetActive(tabData.Selected);
        shopTabCell.ImgTag.gameObject.SetActive(tabData.TabBackgroundColour != Color.clear);
    }

    /// <summary>
    /// Queued on m_ResumeActions, where the delegate takes no arguments; it allows a reload.
    /// </summary>
    private void CheckItemsChanged() {
        CheckItemsChanged(false);
    }

    /// <summary>
    /// For each dirty item, one the ownership filter now excludes is removed from the grid data and
    /// from the last route category's items. The others get their visible cell's flags updated. The
    /// grid reloads in place only when something was removed and reload isn't blocked.
    /// </summary>
    private void CheckItemsChanged(bool blockReload) {
        var changed = false;
        foreach (ShopItem item in ShopUtils.DirtyItems) {
            if (CheckFilterExcludesItem(item)) {
                ShopCellBaseData data = m_CurrentItemCellData.Find(x => x.Id == item.ID);
                if (data != null) {
                    m_CurrentItemCellData.Remove(data);

                    var current = m_DataHolder.GetCurrent();
                    var last = current.GetLast();

                    last.Items.Remove(item);
                    changed = true;
                }
            } else {
                var cell = m_Panel.GetActiveItemCell(item.ID);
                switch (cell) {
                    case ShopItemCell shopItemCel:
                        shopItemCel.UpdateFlags(item);
                        continue;
                    case ShopApartmentCell shopApartmentCell:
                        shopApartmentCell.UpdateFlags(item);
                        break;
                }
            }
        }

        if (changed && !blockReload) {
            ShopUtils.ReloadGridScrollerKeepPos(m_Panel.ItemScroller, GARRAREXAbstractScrollData.CastToInterface(m_CurrentItemCellData));
        }
    }

    /// <summary>
    /// All never excludes. Unowned excludes owned items, and Owned excludes unowned ones. WishList
    /// excludes only items that are owned and not wishlisted, so an unowned item stays.
    /// </summary>
    protected bool CheckFilterExcludesItem(ShopItem item) {
        bool isOwned = Services.User.IsItemOwned(item, false);
        switch (m_ShopSettings.OwnedStatus) {
            case BaseItemPickerData.OwnedState.All:
                break;
            case BaseItemPickerData.OwnedState.Unowned:
                if (isOwned) {
                    return true;
                }

                break;
            case BaseItemPickerData.OwnedState.Owned:
                if (!isOwned) {
                    return true;
                }

                break;
            case BaseItemPickerData.OwnedState.WishList:
                if (isOwned && !item.IsWishListed) {
                    return true;
                }

                break;
        }

        return false;
    }

    /// <summary>
    /// Non-ShopItem entries are logged and skipped, as are bundles without AdditionalImageParams.
    /// The cell size is worked out once, from the scroll area, for the first item listed.
    /// </summary>
    private void ListItems(List<IItemPickerItem> items) {
        m_CurrentItemCellData = new List<ShopCellBaseData>(items.Count);
        Vector2? width = null;

        foreach (var value in items) {
            if (value is not ShopItem shopItem) {
                LogService.LogError("Cannot list non-shop item in shop: " + value.ID);
                continue;
            }

            if (shopItem.IsBundle && shopItem.AdditionalImageParams == null) {
                continue;
            }

            if (width == null) {
                // Apartments use 2 columns when the area's width/height exceeds
                // AspectRatioLowerBound, else 1. Width 1000, spacing 20 and 2 columns give
                // (1000-20)/2 = 490, and with aspect 0.6 a height of 294.
                if (m_AllAreasItems) {
                    var columnCount = 1;
                    var areaRect = m_Panel.ItemScroller.ScrollAreaRect.rect;
                    if (areaRect.width / areaRect.height > m_Panel.AspectRatioLowerBound) {
                        columnCount = 2;
                    }

                    var w = (m_Panel.ItemScroller.ScrollAreaRect.rect.width - m_Panel.ApartmentCellSpacing) / columnCount;
                    var h = w * m_Panel.ApartmentCellAspectRatio;

                    width = new Vector2(w, h);
                } else {
                    // Wide areas split the width, minus spacing, over RowCellCount columns.
                    // Narrower areas use the panel's default cell size.
                    var areaRect = m_Panel.ItemScroller.ScrollAreaRect.rect;
                    if (areaRect.width / areaRect.height > m_Panel.AspectRatioLowerBound) {
                        var cellWidth = (m_Panel.ItemScroller.ScrollAreaRect.rect.width - m_Panel.ItemCellSpacing) / m_Panel.RowCellCount;
                        var cellHeight = cellWidth * m_Panel.ItemCellAspectRatio;
                        width = new Vector2(cellWidth, cellHeight);
                    } else {
                        width = m_Panel.ItemCellDefaultWidth;
                    }
                }
            }

            var itemCell = new ShopTypeCellData<ShopItem>(shopItem.ID, m_AllAreasItems ? "ShopApartmentCell" : "ShopItemCell", width.Value);
            itemCell.SetupExtraData(shopItem, null);
            m_CurrentItemCellData.Add(itemCell);
        }

        // Drops items the ownership filter now excludes before the grid reload below. Blocking its
        // own reload avoids loading the grid twice.
        CheckItemsChanged(true);
        ShopUtils.ReloadGridScroller(m_Panel.ItemScroller, GARRAREXAbstractScrollData.CastToInterface(m_CurrentItemCellData));
        m_Panel.ItemScroller.OnSizeCheck.AttemptInvoke();
    }

    /// <summary>
    /// The search bar is shown unless the search type is BrandOnly.
    /// </summary>
    protected virtual void SetUpBottomBar(ItemPickerCategory first, ItemPickerCategory last) {
        m_Panel.ShowBrowseBar(GetShopGender(first, last), m_AttachedData.SearchType != SwagSE.eSearchType.BrandOnly);
    }

    /// <summary>
    /// Clothing, Beauty, Subscription and Wishlist use the current gender, and Animations none. New
    /// and Brands use none only when the last category has items and none is avakin-type. Any other
    /// id uses none whenever no item is avakin-type, an empty list included.
    /// </summary>
    private ShopItem.eGender GetShopGender(ItemPickerCategory first, ItemPickerCategory last) {
        switch (first.Id) {
            case "Clothing" or
                "Beauty" or
                "Subscription" or
                "Wishlist":
                return m_Gender;
            case "New" or
                "Brands":
                if (last.Items.Count > 0 && !last.Items.Any(x => x.Type == ShopItemIndex.AvakinType.Index())) {
                    return ShopItem.eGender.NONE;
                }

                return m_Gender;
            default:
                if (!last.Items.Any(x => x.Type == ShopItemIndex.AvakinType.Index())) {
                    return ShopItem.eGender.NONE;
                }

                return m_Gender;
            case "Animations":
                return ShopItem.eGender.NONE;
        }
    }
    #endregion

    /// <summary>
    /// Tags each UI metric with the category, tab, shop type and subtype. Each of the last three
    /// reads "none" when absent.
    /// </summary>
    private void FireUiInteractionMetric(string actionType, string action = "none") {
        new UserRetailShopUiInteraction(MetricCategory, ActiveTab, CurrentType, CurrentSubType, actionType, action).Send();
    }

    /// <summary>
    /// Returns a result only when this instance is a State_ShopSearch with a current history item.
    /// </summary>
    private SwagSE.SearchResult GetSearchResult() {
        if (this is not State_ShopSearch state) {
            return null;
        }

        return state.CurrentHistoryItem?.SearchResult;
    }

    #region Tutorial

    /// <summary>
    /// "none" when there are zero or one tabs, otherwise the selected tab's id.
    /// </summary>
    private string ActiveTab {
        get {
            if (m_TabData.Count <= 1) {
                return "none";
            }

            return m_TabData[m_CurrentTab].Id;
        }
    }

    /// <summary>
    /// Route level 1, or "none" when the route holds only the root or nothing.
    /// </summary>
    private string CurrentType {
        get {
            var data = m_DataHolder.GetCurrent();
            if (data.Route.Count <= 1) {
                return "none";
            }

            return data.Route[1].Id;
        }
    }

    /// <summary>
    /// Route level 2, or "none" when the route is shorter than three.
    /// </summary>
    private string CurrentSubType {
        get {
            var data = m_DataHolder.GetCurrent();
            if (data.Route.Count <= 2) {
                return "none";
            }

            return data.Route[2].Id;
        }
    }

    /// <summary>
    /// Set only by BuildTutorialData and GenerateTutorialData, and only for the Clothing category.
    /// SetTutorialTag does nothing while it is false.
    /// </summary>
    private bool HasTutorial {
        get;
        set;
    }

    /// <summary>
    /// Only Clothing gets the tutorial. When the first in-scene NUX isn't active, the tutorial
    /// category is removed. Otherwise it is registered if needed and inserted first under Clothing,
    /// unless it is already there.
    /// </summary>
    private void BuildTutorialData(ItemPickerCategory mainCategory) {
        if (mainCategory.Id != "Clothing") {
            return;
        }

        if (TutorialManager.IsNUXActive(TutorialManager.TutorialNUX.NUX_InScene1) == false) {
            HasTutorial = false;
            ClearTutorialData(mainCategory);
            return;
        }

        GenerateTutorialData();
        
        if (mainCategory.ChildrenCategories.FindIndex(x => x.Id == TutorialId) == -1) {
            var category = ItemPickerCategoryData.GetCategory(TutorialId);
            mainCategory.InsertChild(category, 0);
        }
    }

    /// <summary>
    /// Removes the tutorial child by id, if present, from the main category's children.
    /// </summary>
    private static void ClearTutorialData(ItemPickerCategory mainCategory) {
        if (mainCategory != null && mainCategory.HasChildren) {
            var c = mainCategory.ChildrenCategories.Find(x => x.Id == TutorialId);
            if (c != null) {
                mainCategory.ChildrenCategories.Remove(c);
            }
        }
    }

    /// <summary>
    /// The tutorial category, a TagItemPickerCategory on the "FTUE_tutorial" tag, is registered
    /// globally only when no category with that id exists yet.
    /// </summary>
    private void GenerateTutorialData() {
        if (ItemPickerCategoryData.GetCategory(TutorialId) == null) {
            var category = new TagItemPickerCategory(TutorialId, "FTUE_tutorial") {
                LocalisationOverride = LocalisationKeys.NuxShopCategoryName.Localise()
            };

            ItemPickerCategoryData.GetCategories().Add(category);
        }

        HasTutorial = true;
    }

    /// <summary>
    /// Only the cell at index 0 gets the tutorial tag. Cells handled at other indices have it
    /// cleared, so a cell view reused at another index does not keep it.
    /// </summary>
    private void SetTutorialTag(ShopItemCell itemCell) {
        if (HasTutorial) {
            if (itemCell.Index == 0) {
                itemCell.SetTutorialTag(TutorialId);
            } else {
                itemCell.ClearTutorialTag();
            }
        }
    }

    #endregion
}
