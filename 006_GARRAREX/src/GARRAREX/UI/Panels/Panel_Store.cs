/*
 * Builds and runs a full-screen store panel that shows purchasable offers in a horizontally
 * scrolling row of containers. Initialise records the offer tags to show. Unless IAP is disabled,
 * it then calls GenerateLayout, which filters the store front's offer list, groups offers by
 * container id in ascending order, and instantiates container and button prefabs under the content
 * group. Button clicks and UI clicks are not acted on here but re-raised as events for outside
 * listeners. The static RefreshUI and RefreshSubscriptionUI methods find the active panel and
 * either rebuild its layout or refresh its subscription buttons and banners. While shown, the
 * panel registers a back handler that closes one open overlay per press before raising
 * OnBackPressed. On hide it runs and clears the static ReturnAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using DG.Tweening;
using GARRAREX.ConfigurationClasses;
using GARRAREX.IAP;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX.UI.Framework.Scroller;


namespace GARRAREX.UI.Panels
{
    public class Panel_Store : Panel
    {
        /// <summary>
        /// Holds the store identifier last passed to DisplayOnHoldPanel and forwarded by
        /// OnManageSubscriptionClicked; only "GooglePlay" and "AppleAppStore" get a visible on-hold
        /// manage button and icon.
        /// </summary>
        public string SubscriptionStore = string.Empty;

        /// <summary>
        /// Small offset applied to the horizontal scrollbar value: OnApplicationPause moves the
        /// value inward by this much when it sits within 0.01 of either end, and
        /// SetScrollElementsFit sets the value to it after layout.
        /// </summary>
        private const float SCROLL_JIG = 0.0001f;
        /// <summary>
        /// Pixel padding given to the left side of the first generated container and the right side
        /// of the last one by SetLayoutGroupPadding.
        /// </summary>
        private const int PADDING = 20;

        #region Serialized Fields

        /// <summary>
        /// Chosen per offer by GenerateEntry: the small prefab serves both Small and Medium offers,
        /// and the other prefabs serve Mask, Large, Free and Subscription offers respectively.
        /// </summary>
        [Header("Button Prefabs")]
        [SerializeField]
        private StoreButton m_SmallIAPPrefab;
        [SerializeField]
        private StoreButton m_MaskIAPPrefab;
        [SerializeField]
        private StoreButton m_LargeIAPPrefab;
        [SerializeField]
        private StoreButton m_FreeIAPPrefab;
        [SerializeField]
        private SubscriptionButton m_SubscriptionPrefab;

        /// <summary>
        /// The large container holds Large, Free and Subscription buckets, single-entry buckets of
        /// other types, and the odd last entry of a bucket; the small container is expected to
        /// carry a GridLayoutGroup, whose constraint count is set from its child count.
        /// </summary>
        [Header("Group Elements Prefabs")]
        [SerializeField]
        private GameObject m_SmallContainer;
        [SerializeField]
        private GameObject m_LargeContainer;

        /// <summary>
        /// m_ContentGroup is the parent of every generated container, and DestroyLayout empties it;
        /// the scroll rect's horizontal flag is switched on or off by SetScrollElementsFit
        /// depending on whether the content is wider than the panel.
        /// </summary>
        [Header("Scroller Elements")]
        [SerializeField]
        private GARRAREXScrollRect m_ScrollRect;
        [SerializeField]
        private RectTransform m_ContentGroup;
        [SerializeField]
        private ContentSizeFitter m_ContentSizeFitter;

        /// <summary>
        /// OnInfoClicked scales the info panel in and hides the info button, and OnBackHandler
        /// closes the panel and shows the button again.
        /// </summary>
        [Header("Info Elements")]
        [SerializeField]
        private GameObject m_InfoPanel;
        [SerializeField]
        private Transform m_InfoPanelScale;
        [SerializeField]
        private GameObject m_InfoButton;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_InfoText;

        /// <summary>
        /// SetManageSubscriptionButton toggles both objects together, but DisplayOnHoldPanel can
        /// then override the on-hold object on its own according to the store.
        /// </summary>
        [Header("Manage Subscription Elements")]
        [SerializeField]
        private GameObject m_ManageSubscriptionInfo;
        [SerializeField]
        private GameObject m_ManageSubscriptionOnHold;
        [SerializeField]
        private LoadNativeIcon m_ManageSubscriptionOnHoldIcon;

        [Header("Subscription Banner")]
        [SerializeField]
        private GameObject m_SubscriptionBanner;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_SubscriptionBannerText;

        [Header("Subscription - On Hold Panel")]
        [SerializeField]
        private GameObject m_OnHoldPanel;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_OnHoldText;

        [Header("Apple Subscription")]
        [SerializeField]
        private SubscriptionApple m_AppleSubscription;
        [SerializeField]
        private GameObject m_BtnRestorePurchases;

        [Header("Advert Banner")]
        [SerializeField]
        private GameObject m_GoAdvertBanner;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtAdvertBanner;

        /// <summary>
        /// The debug button is hidden by Initialise and shown by ShowRefreshOption only for
        /// developer accounts; the debug panel is opened by SetDebugInformation and closed by
        /// OnBackHandler.
        /// </summary>
        [Header("Debug Elements")]
        [SerializeField]
        private GameObject m_DebugButton;
        [SerializeField]
        private GameObject m_DebugPanel;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_DebugTxt01;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_DebugTxt02;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_DebugTxt03;


        /// <summary>
        /// Its text is set by SetExpirationTime, but it is visible only when that call passes debug
        /// as true.
        /// </summary>
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_ExpirationTxt;

        /// <summary>
        /// Shown by Initialise instead of generating the layout when IAP is disabled for the user.
        /// </summary>
        [SerializeField]
        private GameObject m_ComingSoonTxt;
        #endregion

        #region Private Members

        /// <summary>
        /// Both are cached in Awake; the panel's rect width is compared against the content width
        /// in SetScrollElementsFit.
        /// </summary>
        private CanvasGroup m_CanvasGroup;
        private RectTransform m_PanelTrans;        

        /// <summary>
        /// Tag filter that GenerateLayout reads; it is set by Initialise, so a RefreshUI rebuild on
        /// this instance relies on Initialise having run first.
        /// </summary>
        private List<string> m_StoreTags;

        #endregion Private Members

        #region Properties

        public SubscriptionApple SubscriptionApple
        {
            get { return m_AppleSubscription; }
        }

        /// <summary>
        /// Taken from the "helpshift_url" entry of the store_banner settings when the banner is
        /// enabled; if that entry is missing or not a string, the previous value is kept.
        /// </summary>
        public string m_HelpshiftBannerUrl { get; private set; }

        /// <summary>
        /// Static callback run once by OnBeforeHide and then cleared; OnDestroy also clears it, so
        /// an assigned action fires at most once.
        /// </summary>
        public static Action ReturnAction
        {
            get; set;
        }

        /// <summary>
        /// Decides which upsell flag SetNoAdvertBanner reads: the Iap flag when true, the
        /// Subscription flag when false.
        /// </summary>
        public bool IsIapStore
        {
            get; set;
        }
        #endregion

        #region Overrides

        public override ePanelLocation PanelLocation
        {
            get { return ePanelLocation.All; }
        }

        public override bool IsFullScreen
        {
            get { return true; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Triggered when a back request is made to return to the previous state
        /// </summary>
        public event Action OnBackPressed;
        
        /// <summary>
        /// Triggered when a refresh request is made
        /// </summary>
        public event Action OnRefreshPressed;

        /// <summary>
        /// Triggered when a refresh request is made
        /// </summary>
        public event Action OnRefreshSubscriptionPressed;

        /// <summary>
        /// Triggered when Helpshift is pressed
        /// </summary>
        public event Action OnHelpshiftPressed;

        /// <summary>
        /// Triggered when the Subscription Banner is pressed
        /// </summary>
        public event Action OnSubscriptionBannerPressed;

        /// <summary>
        /// Triggered when the Manage Subscription button is pressed
        /// </summary>
        public event Action<string> OnManageSubscriptionPressed;

        /// <summary>
        /// Triggered when an item on the IAP store is selected
        /// </summary>
        public event Action<IAPOffer> OnItemSelected;

        /// <summary>
        /// Triggered when an item for viewing is selected
        /// </summary>
        public event Action<IAPOffer> OnViewItemSelected;

        /// <summary>
        /// Triggered when a free item on the IAP store is selected
        /// </summary>
        public event Action<IAPOffer> OnFreeItemSelected;

        /// <summary>
        /// Triggered when a subscription on the IAP store is selected
        /// </summary>
        public event Action<SubscriptionButton> OnSubscriptionSelected;

        /// <summary>
        /// Raised with the offer from a subscription button's info callback.
        /// </summary>
        public event Action<SubscriptionOffer> OnAppleInfoSelected;

        /// <summary>
        /// Raised only for developer accounts; OnSubscriptionDebugClicked drops the click
        /// otherwise.
        /// </summary>
        public event Action<SubscriptionOffer> OnDebugSubscriptionSelected;

        /// <summary>
        /// Raised by OnRestorePurchasesClicked.
        /// </summary>
        public event Action OnRestorePurchasesSelected;

        /// <summary>
        /// Triggered when the app is unpaused
        /// </summary>
        public event Action OnApplicationUnpaused;

        #endregion

        #region Standard Methods

        protected override void Awake()
        {
            base.Awake();

            m_CanvasGroup = GetComponent<CanvasGroup>();
            m_PanelTrans = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Each frame pops at most one MarketFeed state, so several stacked instances are removed
        /// over several consecutive frames.
        /// </summary>
        private void Update()
        {
            // Repeatedly pop MarketFeed until it no longer exists to make it robust against re-additions outside of the Store initialisation chain.
            if (Services.GameStateManager.GetCurrentState<State_MarketFeed>() != null)
            {
                Services.GameStateManager.PopExact<State_MarketFeed>();
            }
        }

        /// <summary>
        /// Undoes Initialise's registrations and kills the info-panel and canvas-group tweens so
        /// none run on destroyed objects; the NUX block is decremented only when the NUX manager
        /// still exists, although Initialise increments it unconditionally.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            ReturnAction = null;

            if (Services.Ref.NUXManager.Exists)
            {
                Services.NUXManager.DecrementBlock(NUXManager.eQueue.ALL);
            }
            MusicManager.DeregisterSceneMenuMusicObject(this);

            DOTween.Kill(m_InfoPanelScale);
            DOTween.Kill(m_CanvasGroup);            
        }

        /// <summary>
        /// Acts only on resume (pauseStatus false). After raising OnApplicationUnpaused, a
        /// scrollable row whose scrollbar sits at an end is nudged inward, e.g. 1.0 becomes 0.9999
        /// and 0.005 becomes 0.0051.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                return;
            }

            OnApplicationUnpaused.AttemptInvoke();

            if (m_ScrollRect.horizontal)
            {
                if (m_ScrollRect.horizontalScrollbar.value >= 0.99f)
                {
                    m_ScrollRect.horizontalScrollbar.value -= SCROLL_JIG;
                }
                else if (m_ScrollRect.horizontalScrollbar.value <= 0.01f)
                {
                    m_ScrollRect.horizontalScrollbar.value += SCROLL_JIG;
                }
            }

        }

        protected override void OnBeforeShow(bool showAnimation)
        {
            base.OnBeforeShow(showAnimation);
            // Paired with the deregistration in OnBeforeHide, so the back handler is only active
            // while the panel is shown.
            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnBackHandler, true);
        }
        
        protected override void OnBeforeHide()
        {
            base.OnBeforeHide();
            Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject, false);
            // Runs after the back delegate is removed, and the clear that follows ensures a later
            // hide does not run the same action again.
            ReturnAction.AttemptInvoke();
            ReturnAction = null;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The music and NUX registrations come before the IAP-disabled early return, so
        /// OnDestroy's matching deregistration and decrement have a counterpart in both cases.
        /// </summary>
        public void Initialise(List<string> storeTags)
        {
            MusicManager.RegisterSceneMenuMusicObject(this);
            Services.NUXManager.IncrementBlock(NUXManager.eQueue.ALL, false);

            m_StoreTags = storeTags;
            m_DebugButton.SetActive(false);

            if (Services.User.IAPIsDisabled())
            {
                m_ComingSoonTxt.SetActive(true);
                return;
            }

            GenerateLayout();
        }

        public void OnInfoClicked()
        {
            // Starting from zero scale makes every open animate from nothing to full size over
            // 0.25 seconds with an OutQuad ease.
            m_InfoPanelScale.localScale = Vector3.zero;
            m_InfoPanelScale.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutQuad);

            m_InfoPanel.SetActive(true);
            m_InfoButton.SetActive(false);
        }

        public void OnHelpClicked()
        {
            OnHelpshiftPressed.AttemptInvoke();
        }

        public void OnSubscriptionBannerClicked()
        {
            OnSubscriptionBannerPressed.AttemptInvoke();
        }

        public void OnManageSubscriptionClicked()
        {
            // Passes whatever DisplayOnHoldPanel last stored, which is the empty string if it has
            // never been called.
            OnManageSubscriptionPressed.AttemptInvoke(SubscriptionStore);
        }

        public void OnRefreshClicked()
        {            
            OnRefreshPressed.AttemptInvoke();
        }

        public void OnRefreshSubscriptionClicked()
        {
            OnRefreshSubscriptionPressed.AttemptInvoke();
        }

        public void OnRestorePurchasesClicked()
        {
            OnRestorePurchasesSelected.AttemptInvoke();
        }        

        /// <summary>
        /// Closes the first open overlay in a fixed order (info panel, debug panel, Apple
        /// subscription view) and only raises OnBackPressed when none of them is active, so each
        /// back press undoes one level.
        /// </summary>
        public void OnBackHandler()
        {
            if (m_InfoPanel != null && m_InfoPanel.activeInHierarchy)
            {
                m_InfoPanel.SetActive(false);
                if (m_InfoButton != null)
                {
                    m_InfoButton.SetActive(true);
                }
            }
            else if (m_DebugPanel != null && m_DebugPanel.activeInHierarchy)
            {
                m_DebugPanel.SetActive(false);
            }
            else if (m_AppleSubscription != null && m_AppleSubscription.gameObject.activeInHierarchy)
            {
                m_AppleSubscription.gameObject.SetActive(false);
            }
            else
            {
                OnBackPressed.AttemptInvoke();
            }
             
        }

        /// <summary>
        /// Sets both manage-subscription objects to the same state.
        /// </summary>
        public void SetManageSubscriptionButton(bool active)
        {
            m_ManageSubscriptionInfo.SetActive(active);
            m_ManageSubscriptionOnHold.SetActive(active);
        }

        /// <summary>
        /// Text and panel state are set regardless of store. The store string then controls the
        /// on-hold manage button: "GooglePlay" shows it with the Android icon, "AppleAppStore"
        /// shows it with the iOS icon, and empty, null or any other value hides it.
        /// </summary>
        public void DisplayOnHoldPanel(bool active, string localisation, string store)
        {
            m_OnHoldPanel.SetActive(active);
            m_OnHoldText.text = localisation;

            SubscriptionStore = store;

            if (string.IsNullOrEmpty(SubscriptionStore))
            {
                m_ManageSubscriptionOnHold.SetActive(false);
                return;
            }

            switch (SubscriptionStore)
            {
                case "GooglePlay":
                    m_ManageSubscriptionOnHold.SetActive(true);
                    m_ManageSubscriptionOnHoldIcon.SetIcon(LoadNativeIcon.PlatformType.Android);
                    break;
                case "AppleAppStore":
                    m_ManageSubscriptionOnHold.SetActive(true);
                    m_ManageSubscriptionOnHoldIcon.SetIcon(LoadNativeIcon.PlatformType.iOS);
                    break;
                default:
                    m_ManageSubscriptionOnHold.SetActive(false);
                    break;
            }

        }

        public void SetRestorePurchaseButton(bool active)
        {
            m_BtnRestorePurchases.SetActive(active);
        }

        public void SetInfoText(string localisation)
        {
            m_InfoText.text = localisation;
        }

        /// <summary>
        /// The banner shows only when the IAPUpsellConfig value exists, its ShowAdvertBanner
        /// returns true, and the upsell flag chosen by IsIapStore is enabled; a missing config
        /// falls through to false via the null-conditional and coalesce.
        /// </summary>
        public void SetNoAdvertBanner()
        {
            Services.Configuration.GetValue("IAPUpsellConfig", out IAPUpsellConfig iapUpsellConfig);

            bool haveAdvertBanner = iapUpsellConfig?.ShowAdvertBanner() ?? false;

            if(haveAdvertBanner)
            {
                haveAdvertBanner = IsIapStore ? iapUpsellConfig.Upsell.Iap.enabled : iapUpsellConfig.Upsell.Subscription.enabled;
            }

            m_GoAdvertBanner.SetActive(haveAdvertBanner);

            if (haveAdvertBanner)
            {
                m_TxtAdvertBanner.text = LocalisationKeys.IapRemoveAdvertsLong.Localise();
            }
        }

        /// <summary>
        /// Reads SubscriptionSettings → store_banner → enabled as a nested dictionary. If any level
        /// is missing or of the wrong type, the banner's visibility is left untouched rather than
        /// hidden. The URL and localisation key are read only when the banner is enabled.
        /// </summary>
        public void SetSubscriptionBanner()
        {
            Services.Configuration.GetValue("SubscriptionSettings", out Dictionary<string, object> subscriptionSettings);

            if (subscriptionSettings != null &&
                subscriptionSettings.TryGetValue("store_banner", out object storeBannerObject) &&
                storeBannerObject is Dictionary<string, object> storeBannerDictionary &&
                storeBannerDictionary.TryGetValue("enabled", out object enabled) &&
                enabled is bool showStoreBanner)
            {
                ShowSubscriptionBanner(showStoreBanner);
                
                if (showStoreBanner)
                {
                    if (storeBannerDictionary.TryGetValue("helpshift_url", out object helpshiftBannerUrl) &&
                        helpshiftBannerUrl is string helpshiftBannerUrlString)
                    {
                        m_HelpshiftBannerUrl = helpshiftBannerUrlString;
                    }

                    if (storeBannerDictionary.TryGetValue("loca", out object bannerLoca) &&
                        bannerLoca is string bannerLocaString)
                    {
                        m_SubscriptionBannerText.text = Localisation.GetText(bannerLocaString);
                    }
                }
            } 
        }

        public void ShowSubscriptionBanner(bool show)
        {
            m_SubscriptionBanner.SetActive(show);
        }

        /// <summary>
        /// Opens the debug panel and hides each text line whose string is null or empty, so only
        /// supplied lines are shown.
        /// </summary>
        public void SetDebugInformation(string infoString, string subscribedString, string receiptString)
        {
            m_DebugPanel.SetActive(true);
            m_DebugTxt01.text = infoString;
            m_DebugTxt01.gameObject.SetActive(!string.IsNullOrEmpty(infoString));
            m_DebugTxt02.text = subscribedString;
            m_DebugTxt02.gameObject.SetActive(!string.IsNullOrEmpty(subscribedString));
            m_DebugTxt03.text = receiptString;
            m_DebugTxt03.gameObject.SetActive(!string.IsNullOrEmpty(receiptString));
        }

        public void SetExpirationTime(string message, bool debug = false)
        {
            m_ExpirationTxt.text = message;
            m_ExpirationTxt.gameObject.SetActive(debug);
        }

        public void ShowRefreshOption()
        {
            // Only developer accounts see the debug button; for everyone else it stays hidden.
            m_DebugButton.SetActive(Services.User.DeveloperAccount);
        }

        /// <summary>
        /// Acts only when a store panel is active. It destroys and regenerates the offer layout,
        /// then reapplies the advert banner; subscription banners are not touched here.
        /// </summary>
        public static void RefreshUI()
        {
            if (Services.UIManager.IsActive<Panel_Store>())
            {
                Panel_Store store = Services.UIManager.GetActive<Panel_Store>();
                if (store != null)
                {
                    store.DestroyLayout();
                    store.GenerateLayout();
                    store.SetNoAdvertBanner();
                }
            }
        }

        /// <summary>
        /// Refreshes the subscription state without rebuilding the layout: existing subscription
        /// buttons, the subscription banner, the advert banner and the on-hold display.
        /// </summary>
        public static void RefreshSubscriptionUI()
        {
            if (Services.UIManager.IsActive<Panel_Store>())
            {
                Panel_Store store = Services.UIManager.GetActive<Panel_Store>();
                if (store != null)
                {
                    store.RefreshSubscriptions();
                    store.SetSubscriptionBanner();
                    store.SetNoAdvertBanner();
                    State_Subscription.DisplayOnHoldSubscription(store);
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Applies scroll velocity only when not already at that end: Left needs a scrollbar value
        /// above 0, and Right needs one below 1. A missing scrollbar always allows movement, and
        /// other actions are ignored.
        /// </summary>
        public void HandleUINavigation(UINavigationAction action)
        {
            switch (action)
            {
                case UINavigationAction.Left:
                    Scrollbar leftScroller = m_ScrollRect.horizontalScrollbar;
                    if (leftScroller == null || leftScroller.value > 0)
                    {
                        m_ScrollRect.velocity = UINavigationHandler.VelocityLeft;
                    }
                    break;
                case UINavigationAction.Right:
                    Scrollbar rightScroller = m_ScrollRect.horizontalScrollbar;
                    if (rightScroller == null || rightScroller.value < 1)
                    {
                        m_ScrollRect.velocity = UINavigationHandler.VelocityRight;
                    }
                    break;
            }
        }

        /// <summary>
        /// Offers are kept only if they are valid, carry a tag in m_StoreTags, are purchasable (or
        /// free, or not IAP offers) and are not marked coming soon. Survivors are grouped by
        /// ContainerId, and each group becomes one or two containers under m_ContentGroup.
        /// </summary>
        private void GenerateLayout()
        {
            List<BaseOffer> store = Services.StoreFront.StoreList;

            Dictionary<int, List<BaseOffer>> buckets = new Dictionary<int, List<BaseOffer>>();

            foreach (BaseOffer entry in store)
            {
                if (!entry.IsValid)
                {
                    LogService.LogError(ZString.Format("GenerateEntries - ProductID:({0})", entry.ProductID));
                    continue;
                }

                if (!m_StoreTags.Contains(entry.Tag))
                {
                    continue;
                }

                // This skip applies only to IAPOffer entries that are not free; a non-IAP offer
                // such as a subscription is kept even with no product, and a free IAP item is kept
                // regardless of its product.
                if ((entry.ItemProduct == null || !entry.ItemProduct.availableToPurchase) &&
                    (entry as IAPOffer) != null && !(entry as IAPOffer).FreeItem)
                {
                    continue;
                }

                if ((entry as IAPOffer) != null && (entry as IAPOffer).Availability == IAPOffer.eAvailability.ComingSoon)
                {
                    continue;
                }

                // Entries keep their store-list order within each bucket.
                int bucketKey = entry.ContainerId;
                if (buckets.ContainsKey(bucketKey))
                {
                    buckets[bucketKey].Add(entry);
                }
                else
                {
                    buckets.Add(bucketKey, new List<BaseOffer> { entry });
                }
            }

            // Sorting the keys ascending lays out containers left to right by ContainerId rather
            // than in dictionary order.
            List<int> bucketKeys = new List<int>(buckets.Keys);
            bucketKeys.Sort((x, y) => x.CompareTo(y));

            for (int i = 0; i < bucketKeys.Count; i++)
            {
                int bucketKey = bucketKeys[i];
                if (buckets.ContainsKey(bucketKey))
                {
                    List<BaseOffer> bucket = buckets[bucketKey];
                    // The first entry's prefab type picks the container layout for the whole
                    // bucket, while GenerateEntry still builds each entry with its own prefab
                    // type.
                    BaseOffer.PrefabType prefab = bucket[0].Prefab;

                    switch (prefab)
                    {
                        // These types put the entire bucket into one large container named after
                        // the key.
                        case BaseOffer.PrefabType.Large:
                        case BaseOffer.PrefabType.Free:
                        case BaseOffer.PrefabType.Subscription:
                            GameObject largeContainerGo = Instantiate(m_LargeContainer, m_ContentGroup);
                            largeContainerGo.name = bucketKey.ToString();

                            foreach (BaseOffer entry in bucket)
                            {
                                GenerateEntry(entry, largeContainerGo.transform);
                            }
                            break;

                        // A single entry gets a large container of its own. Otherwise entries fill
                        // a small grid container, and an odd count moves the last entry into its
                        // own large container. For example, five entries with key 7 give four
                        // buttons in "7_small" followed by one in "7_large".
                        default:
                            if (bucket.Count == 1)
                            {
                                GameObject remainderContainerGo = Instantiate(m_LargeContainer, m_ContentGroup);
                                remainderContainerGo.name = bucketKey.ToString();
                                GenerateEntry(bucket[0], remainderContainerGo.transform);
                            }
                            else
                            {
                                GameObject smallContainerGo = Instantiate(m_SmallContainer, m_ContentGroup);
                                smallContainerGo.name = $"{bucketKey.ToString()}_small";

                                BaseOffer last = null;

                                if (bucket.Count % 2 != 0)
                                {
                                    last = bucket.Last();
                                }

                                foreach (BaseOffer entry in bucket)
                                {
                                    // Reference comparison; last is non-null only for odd counts,
                                    // so even buckets put every entry in the grid.
                                    if (last != null && entry == last)
                                    {
                                        // Instantiated during the loop, after the small container,
                                        // so it appears to the right of the grid in sibling order.
                                        GameObject largerContainerGo = Instantiate(m_LargeContainer, m_ContentGroup);
                                        largerContainerGo.name = $"{bucketKey.ToString()}_large";

                                        GenerateEntry(entry, largerContainerGo.transform);
                                    }
                                    else
                                    {
                                        GenerateEntry(entry, smallContainerGo.transform);
                                    }
                                }

                                // Done after the grid's children are added, because the constraint
                                // count is derived from the child count.
                                SetGridLayoutOrder(smallContainerGo);
                            }

                            break;
                    }
                }
            }

            // Runs after all containers exist so the first and last children are final.
            SetLayoutGroupPadding();

            // When this state gets pushed and the store is still on screen we need to restore the store size back to it's original, where it slides in from the right side
            StartCoroutine(SetScrollElementsFit());
        }

        /// <summary>
        /// Instantiates the button prefab for the offer's type and wires its callbacks. Only Large
        /// buttons get a view callback; Mask, Medium and Small buttons get null. An unhandled type
        /// throws, which also stops the rest of GenerateLayout.
        /// </summary>
        private void GenerateEntry(BaseOffer offer, Transform container)
        {
            switch (offer.Prefab)
            {
                case BaseOffer.PrefabType.Free:
                    StoreButton freeEntryPrefab = Instantiate(m_FreeIAPPrefab, container);
                    freeEntryPrefab.SetupFree(offer as IAPOffer, OnStoreFreeButtonClicked);
                    break;

                case BaseOffer.PrefabType.Large:
                    StoreButton largeEntryPrefab = Instantiate(m_LargeIAPPrefab, container);
                    largeEntryPrefab.Setup(offer as IAPOffer, OnStoreButtonClicked, OnStoreViewClicked);
                    break;

                case BaseOffer.PrefabType.Subscription:
                    SubscriptionButton subEntryPrefab = Instantiate(m_SubscriptionPrefab, container);
                    subEntryPrefab.Setup(offer as SubscriptionOffer,
                                         OnSubscriptionButtonClicked,
                                         OnAppleInfoButtonClicked,
                                         OnSubscriptionDebugClicked);
                    break;

                case BaseOffer.PrefabType.Mask:
                    StoreButton maskEntryPrefab = Instantiate(m_MaskIAPPrefab, container);
                    maskEntryPrefab.Setup(offer as IAPOffer, OnStoreButtonClicked, null);
                    break;

                case BaseOffer.PrefabType.Medium:
                case BaseOffer.PrefabType.Small:
                    StoreButton smallEntryPrefab = Instantiate(m_SmallIAPPrefab, container);
                    smallEntryPrefab.Setup(offer as IAPOffer, OnStoreButtonClicked, null);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Does nothing when there are no containers. With a single container, both paddings land
        /// on the same layout group. Each container needs a LayoutGroup component.
        /// </summary>
        private void SetLayoutGroupPadding()
        {
            if (m_ContentGroup.childCount != 0)
            {
                m_ContentGroup.GetChild(0).GetComponent<LayoutGroup>().padding.left = PADDING;
                m_ContentGroup.GetChild(m_ContentGroup.childCount - 1).GetComponent<LayoutGroup>().padding.right = PADDING;
            }
        }

        /// <summary>
        /// Each child is detached before Destroy because Unity defers destruction to the end of the
        /// frame. Without the detach, childCount would never drop and the loop would not end. The
        /// detach also keeps RefreshUI's immediate GenerateLayout from seeing old children when it
        /// applies padding.
        /// </summary>
        private void DestroyLayout()
        {
            while (m_ContentGroup.childCount > 0)
            {
                Transform child = m_ContentGroup.GetChild(0);
                child.SetParent(null);
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Sets the grid's constraint count to half its child count rounded up, e.g. 4 children
        /// give 2 and 6 give 3; a grid without a GridLayoutGroup is left alone.
        /// </summary>
        private static void SetGridLayoutOrder(GameObject containerGo)
        {
            GridLayoutGroup gridLayoutGroup = containerGo.GetComponent<GridLayoutGroup>();
            if (gridLayoutGroup != null)
            {
                int rows = Mathf.CeilToInt(gridLayoutGroup.transform.childCount * 0.5f);
                gridLayoutGroup.constraintCount = rows;
            }
        }

        private IEnumerator SetScrollElementsFit()
        {
            // Starts from the left end and forces an immediate layout pass before the two-frame
            // wait.
            m_ScrollRect.horizontalScrollbar.value = 0;
            m_ContentSizeFitter.SetLayoutHorizontal();
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_ContentGroup);

            // Wait for 2 frames so that the ContentSizeFitter has time to do its thing
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            float contentWidth = m_ContentGroup.rect.width;
            bool canFitContent = m_PanelTrans.rect.width >= contentWidth;

            //If the content doesn't fit the panel horizontal width, reset the scrollbar value, set it back to its original offset, and enable the scrolling
            m_ScrollRect.horizontalScrollbar.value = SCROLL_JIG;
            m_ScrollRect.horizontal = !canFitContent;
        }

        // Attempt to fix break in subscription flows with state gets brought back to forum from pause
        private void RefreshSubscriptions()
        {
            // Collects only active subscription buttons under the content group; if none are
            // found, nothing happens.
            SubscriptionButton[] subscriptions = m_ContentGroup.GetComponentsInChildren<SubscriptionButton>(false);
            if (subscriptions != null && subscriptions.Length > 0)
            {
                foreach (SubscriptionButton subscription in subscriptions)
                {
                    subscription.RefreshPurchaseButton();
                }
            }
        }

        #endregion

        #region Button Logic

        /// <summary>
        /// Null offers are dropped here and in the two handlers below, so listeners never receive
        /// null.
        /// </summary>
        private void OnStoreButtonClicked(IAPOffer item)
        {
            if (item != null)
            {
                OnItemSelected.AttemptInvoke(item);
            }
        }

        private void OnStoreViewClicked(IAPOffer item)
        {
            if (item != null)
            {
                OnViewItemSelected.AttemptInvoke(item);
            }
        }

        private void OnStoreFreeButtonClicked(IAPOffer item)
        {
            if (item != null)
            {
                OnFreeItemSelected.AttemptInvoke(item);
            }
        }

        private void OnSubscriptionButtonClicked(SubscriptionButton subscription)
        {
            OnSubscriptionSelected.AttemptInvoke(subscription);
        }

        private void OnAppleInfoButtonClicked(SubscriptionOffer subscriptionOffer)
        {
            OnAppleInfoSelected.AttemptInvoke(subscriptionOffer);
        }

        /// <summary>
        /// Debug clicks from non-developer accounts are ignored even if the button was reachable.
        /// </summary>
        private void OnSubscriptionDebugClicked(SubscriptionOffer offer)
        {
            if (!Services.User.DeveloperAccount)
            {
                return;
            }

            OnDebugSubscriptionSelected.AttemptInvoke(offer);
        }
        #endregion
    }
}
