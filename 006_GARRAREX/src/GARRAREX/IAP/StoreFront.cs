/*
 * Runs in-app purchasing on top of Unity IAP: it loads coin-pack and subscription offers from the
 * game server, registers them with a Unity purchasing store, starts purchases, has the server
 * validate receipts, and then grants items and shows award or error popups. RequestStoreFront
 * fills StoreList, and RequestDataComplete then either initialises Unity purchasing or fetches
 * newly added products; the IStoreListener callbacks rebuild StoreList from the attached products
 * and release OnInitialiseCallback. A purchase goes PurchaseProduct, then ProcessPurchase, then
 * ValidateCoroutine, carrying m_PurchaseItem and m_MetricData along and saving the offer signature
 * in player prefs so a later receipt can still be validated. m_TimeoutCoroutine is shared by
 * initialisation, purchase and validation; while it is set, new purchases are refused.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Brivator;
using Brivator.Metrics;
using GARRAREX.ConfigurationClasses;
using UnityEngine;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine.Events;
using GARRAREX.UI.Panels;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace GARRAREX.IAP
{
    [ServiceImplementation]
    public partial class StoreFront : MonoBehaviour, IStoreListener
    {
        //============================================================//
        //  STATIC INTERFACE
        //============================================================//
        internal enum eSetupError
        {
            None,
            UnInitialised,
            ReInitialised,
            AppNotKnown,

            NoProductsAvailable,
            PurchasingUnavailable,
            ErrorUnknown,
            GooglePlayBillingUnavailable,
            iOSPaymentUnavailable
        }

        internal enum ePurchaseError
        {
            None,
            ServerErrorCode,
            ServerErrorUndocumented,

            /// <summary>
            /// Client-side kinds that have no dedicated message fall to the generic message with
            /// their integer value, for example ClientDataEmpty shows "(5)".
            /// </summary>
            ClientError,
            ClientPurchaseDeferred,
            ClientDataEmpty,
            ClientAmazonCancel,
            ClientTimeOutPurchase,
            ClientTimeOutValidate,
            [Obsolete("Facebook Gameroom is no longer supported: kept for order integrity")]
            ClientFacebookInitiated,
            DuplicateTransaction,
            ExistingPurchasePending,
            PaymentDeclined,
            ProductUnavailable,
            PurchasingUnavailable,
            SignatureInvalid,
            UserCancelled,
            Unknown,
            ClientInDeferredState,
            GooglePendingPurchase,
            AndroidAPIOutOfDate
        }

        public enum eMetricScope
        {
            Store,
            StorePopup,
            OnDemand_New,
            OnDemand_Multi,
            Insufficient,
            AgeVerification
        }

        //============================================================//
        //  CONST VARIABLES
        //============================================================//
        private const string DebugPage = "IAP";

        /// <summary>
        /// Seconds before each timeout coroutine clears m_TimeoutCoroutine; the purchase and
        /// validate timeouts also pop the spinner, and the validate one shows an error.
        /// </summary>
        private const float TIME_OUT_INITIALISE = 60.0f;
        private const float TIME_OUT_PURCHASE = 45.0f;
        private const float TIME_OUT_VALIDATE = 45.0f;

        private const int MinAndroidAPILevel = 21;

        //============================================================//
        //  MEMBER VARIABLES
        //============================================================//
        public List<BaseOffer> StoreList { get; } = new List<BaseOffer>();

        /// <summary>
        /// Set by OnInitialized; null until Unity purchasing has initialised at least once, which
        /// keeps the Is...Initialised checks false.
        /// </summary>
        private IStoreController m_StoreController;
        private IExtensionProvider m_StoreExtensionProvider;
        private ITransactionHistoryExtensions m_StoreHistoryExtension;
        private CustomStore m_Store;

        private eMetricScope m_MetricData;
        /// <summary>
        /// Starts as UnInitialised so IsInitialising is true before the first store request
        /// completes; set to None only by a successful initialise or fetch.
        /// </summary>
        private eSetupError m_SetupError = eSetupError.UnInitialised;
        /// <summary>
        /// After a non-empty store load the next refresh is due this many minutes later, for
        /// example server time T gives T plus 30 minutes.
        /// </summary>
        private const long RefreshDataIntervalMinutes = 30;
        /// <summary>
        /// Server time at or after which ShouldRefresh reports true; ResetRefresh sets it to now to
        /// force the next check to refresh.
        /// </summary>
        private DateTime m_RefreshDataTime;
        /// <summary>
        /// Gender flag in effect when the offers were last requested; a change in the user's config
        /// makes ShouldRefresh true whatever the time.
        /// </summary>
        private bool m_IAPDataIsFemale;

        /// <summary>
        /// Single slot for whichever timeout is running; a non-null value means initialisation, a
        /// purchase or a validation is in progress, and PurchaseProduct and OnResetCoinPacks both
        /// check it.
        /// </summary>
        private Coroutine m_TimeoutCoroutine;
        private float m_TimerInitialise;

        /// <summary>
        /// Offer the user is buying; set in PurchaseProduct, possibly recovered in LoadSignature,
        /// and cleared once the purchase succeeds, fails or is restored.
        /// </summary>
        private BaseOffer m_PurchaseItem;
        /// <summary>
        /// Error popup currently shown, kept so a new purchase result or error can dismiss it
        /// first; cleared by the popup's dismiss event.
        /// </summary>
        private Panel_Popup m_DialogError;
        /// <summary>
        /// Award panel being shown; non-null blocks IsAwardDisplayed callers and is cleared when
        /// the panel is destroyed.
        /// </summary>
        private Panel_AwardItem m_PanelAward;

        private IAppleExtensions m_AppleExtensions;

        [SerializeField] private IAPManager iapManager;
        [SerializeField] private IAPSubscription subscriptionManager;

        public bool IsAwardDisplayed => m_PanelAward != null;
        public BaseOffer PurchaseItem => m_PurchaseItem;
        public IAPManager IAPManager => iapManager;
        public IAPSubscription IAPSubscription => subscriptionManager;
        public event Action<bool, IAPOffer> PurchaseEventHandler;
        public event Action<IAPOffer> PurchaseCancelledEventHandler;
        /// <summary>
        /// One-shot callback released by FireOnInitialiseCallback after any initialise, fetch or
        /// store load ends, whether it succeeded or failed.
        /// </summary>
        public Action OnInitialiseCallback;
        /// <summary>
        /// Paired with OnInitialiseCallback; invoked only if the user cancels the refresh spinner,
        /// and cleared together with it.
        /// </summary>
        private Action OnInitialiseCancelledCallback;
        public Action OnErrorEvent;

        /// <summary>
        /// Listens for added inventory items and level increases, both of which may change which
        /// coin packs are on offer and so trigger a store refresh.
        /// </summary>
        void Awake()
        {
            Services.User.OnInventoryItemsAddedEvent += OnInventoryItemsAddedEvent;
            Services.XPManager.m_LevelIncreaseCallback += OnResetCoinPacks;
        }

        void OnDestroy()
        {
            // Each unsubscription is guarded by Exists so destroying this object after the service
            // is gone does not reach a missing service.
            if (Services.Ref.User.Exists)
            {
                Services.User.OnInventoryItemsAddedEvent -= OnInventoryItemsAddedEvent;
            }

            if (Services.Ref.XPManager.Exists)
            {
                Services.XPManager.m_LevelIncreaseCallback -= OnResetCoinPacks;
            }
        }

        /// <summary>
        /// True only once the server gave coin-pack offers without error and Unity purchasing is
        /// set up with no setup error.
        /// </summary>
        public bool IsCoinPacksInitialised()
        {
            return HasIAPOffers() && m_StoreController != null && m_StoreExtensionProvider != null && m_SetupError == eSetupError.None;
        }

        public bool IsSubscriptionsInitialised()
        {
            return HasSubscriptionOffers() && m_StoreController != null && m_StoreExtensionProvider != null && m_SetupError == eSetupError.None;
        }

        /// <summary>
        /// ReInitialised covers a fetch of additional products, so the store counts as still
        /// initialising during a refresh too.
        /// </summary>
        public bool IsInitialising()
        {
            return m_SetupError == eSetupError.UnInitialised || m_SetupError == eSetupError.ReInitialised;
        }

        /// <summary>
        /// Any exception from the Steam API, for example when it is not loaded, is treated as
        /// offline.
        /// </summary>
        public bool IsSteamOnline()
        {
            try
            {
                return SteamManager.Initialized && Steamworks.SteamUser.BLoggedOn();
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool HasIAPOffers()
        {
            return (IAPManager.Error == IAPManager.eErrorSetup.None) && IAPManager.HasIAPOffers;
        }

        public bool HasSubscriptionOffers()
        {
            return (IAPSubscription.ErrorSetup == IAPSubscription.eErrorSetup.None) && IAPSubscription.HasSubscriptionOffers();
        }

        /// <summary>
        /// A changed gender flag forces a refresh at once; otherwise a refresh is due when server
        /// time reaches m_RefreshDataTime.
        /// </summary>
        public bool ShouldRefresh()
        {
            if (m_IAPDataIsFemale != Services.User.CurrentConfig.Config.IsFemale)
            {
                return true;
            }

            return m_RefreshDataTime <= WebServices.ServerTime;
        }

        public void ResetRefresh()
        {
            m_RefreshDataTime = WebServices.ServerTime;
        }

        /// <summary>
        /// Both server requests are started before awaiting so they run at the same time; the
        /// "Store" spinner is popped even when showSpinner is false.
        /// </summary>
        public async UniTask RequestStoreFront(bool showSpinner = false)
        {
            float launchTime = Time.timeSinceLevelLoad;
            LogService.Log(DebugPage, "[IAP_TIME] RequestStoreFront: START", Color.yellow);
            if (showSpinner)
            {
                Services.UIManager.PushSpinner("Store");
            }

            // StoreList is emptied first, so it stays empty if the server returns no coin packs.
            StoreList.Clear();
            UniTask<List<SubscriptionOffer>> subscriptionRequest = IAPSubscription.RequestData();

            // Recorded before the request so ShouldRefresh compares against the flag the offers
            // were requested with.
            m_IAPDataIsFemale = Services.User.CurrentConfig.Config.IsFemale;
            UniTask<List<IAPOffer>> coinsRequest = IAPManager.RequestData();

            var (subscriptionList, coinPacksList) = await UniTask.WhenAll<List<SubscriptionOffer>, List<IAPOffer>>(subscriptionRequest,coinsRequest);
            // Subscription offers are added only when coin packs came back; with no coin packs,
            // StoreList stays empty and initialisation is skipped.
            if (coinPacksList != null && coinPacksList.Count > 0)
            {
                // The coin packs are passed through
                // IAPSubscription.ConvertCoinPacksToSubscriptions before being added, and the
                // subscription list is read from IAPSubscription rather than from the awaited
                // result.
                StoreList.AddRange(IAPSubscription.ConvertCoinPacksToSubscriptions(coinPacksList));

                List<SubscriptionOffer> subscriptionStoreList = IAPSubscription.GetSubscriptionOffers();
                if (subscriptionStoreList != null && subscriptionStoreList.Count > 0)
                {
                    StoreList.AddRange(subscriptionStoreList);
                }
            }

            Services.UIManager.PopSpinner("Store");
            RequestDataComplete();

            LogService.Log(DebugPage, $"[IAP_TIME] RequestStoreFront: FINISHED: {Time.timeSinceLevelLoad - launchTime}", Color.yellow);
        }

        /// <summary>
        /// Chooses the Unity purchasing step: a full initialise if neither offer type is ready yet,
        /// otherwise a fetch of products added since; an empty list only releases the waiting
        /// callback.
        /// </summary>
        private void RequestDataComplete()
        {
            if (StoreList != null
                && StoreList.Count > 0
               )
            {
                // Sets the next refresh time only for a non-empty load, so an empty load leaves
                // any earlier due time in place.
                m_RefreshDataTime = WebServices.ServerTime.AddMinutes(RefreshDataIntervalMinutes);

                // FINALLY VALIDATE THE ITEMS MATCH WITH THE IAP SERVICE AND WE ARE CREATE AND SET FOR PURCHASES
                if (!IsCoinPacksInitialised() && !IsSubscriptionsInitialised())
                {
                    InitialiseUnityPurchasing();
                }
                else
                {
                    RefreshUnityPurchasing();
                }
            }
            else
            {
                FireOnInitialiseCallback();
            }
        }

        /// <summary>
        /// Returns the offer whose UniqueID matches only if it is an IAPOffer; a matching
        /// subscription or any other kind gives null, as does an empty list.
        /// </summary>
        public IAPOffer FindViaUniqueID(string uniqueId)
        {
            if (StoreList == null || StoreList.Count == 0)
            {
                return null;
            }

            if (StoreList.Find(x => x.UniqueID == uniqueId) is IAPOffer result)
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Returns true only when a purchase or subscription change was started; the purchase
        /// outcome arrives later through the store callbacks.
        /// </summary>
        public bool PurchaseSubscription(SubscriptionOffer newSubscription, eMetricScope scope)
        {
            LogService.Log(DebugPage, "PurchaseSubscription::STARTED");

            // Stops early unless IAPSubscription reports that an item can be bought now.
            var status = IAPSubscription.PurchaseStatus();
            if (status != IAPSubscription.ePurchaseStatus.CanPurchaseItem)
            {
                LogService.LogError(DebugPage, ZString.Format("Purchase status {0}", status));
                return false;
            }

            if (newSubscription == null)
            {
                return false;
            }

            LogService.Log(DebugPage, ZString.Format("\tAttempt to purchase subscription tier - {0}", newSubscription.Tier));

            // With no current subscription, the new one is bought directly.
            SubscriptionOffer currentSubscription = IAPSubscription.GetRecentSubscription();
            if (currentSubscription == null)
            {
                LogService.Log(DebugPage, "\tPurchase subscription item");
                return PurchaseProduct(newSubscription, scope);
            }

            // Buying the same subscription again is only allowed once it has been cancelled; an
            // active or unknown-state subscription returns false.
            if (currentSubscription.UniqueID == newSubscription.UniqueID)
            {
                LogService.Log(DebugPage, "\tCurrent subscription same as new subscription");

                var info = currentSubscription.GetSubscriptionInfo();
                if (info == null || info.isCancelled() != Result.True)
                {
                    return false;
                }

                LogService.Log(DebugPage, "\tResubscribing to subscription item");
                return PurchaseProduct(newSubscription, scope);
            }

            // A different tier replaces the current subscription through
            // IAPSubscription.UpdateGoogleSubscription, which needs the extension provider.
            LogService.Log(DebugPage, "\tUpdate Android subscription");
            return IAPSubscription.UpdateGoogleSubscription(currentSubscription, newSubscription, m_StoreExtensionProvider);
        }

        /// <summary>
        /// Starts a store purchase and returns true once started; false means nothing was started
        /// and no spinner or timeout was set.
        /// </summary>
        public bool PurchaseProduct(BaseOffer item, eMetricScope scope,string deeplinkUrl = null)
        {
            // A running timeout means another purchase, validation or initialisation is still
            // underway.
            if (m_TimeoutCoroutine != null)
            {
                LogService.Log(DebugPage, "PurchaseProduct : error, purchase already underway", Color.red);
                return false;
            }

            // A pending award panel must be closed first, so two award flows never overlap.
            if (Services.UIManager.IsActive<Panel_AwardItem>())
            {
                LogService.Log(DebugPage, "PurchaseProduct : error, Panel_AwardItem active, this needs to be completed first", Color.red);
                return false;
            }

            if (item == null)
            {
                LogService.Log(DebugPage, "PurchaseProduct : error, item is null", Color.red);
                return false;
            }

            // A purchase needs the Unity product, that product being purchasable, and a server
            // signature, since the signature is later sent for validation.
            if (item.ItemProduct != null && item.ItemProduct.availableToPurchase && !string.IsNullOrEmpty(item.Signature))
            {
                m_MetricData = scope;
                // The purchase timeout also acts as the in-progress guard; ProcessPurchase or
                // OnPurchaseFailed stops it, or after 45 seconds it pops the spinner.
                m_TimeoutCoroutine = StartCoroutine(TimeOutPurchaseCoroutine());

                m_PurchaseItem = item;

                // The signature is saved to player prefs under the store-specific id so
                // ValidateCoroutine can find it even if the app restarts before the receipt
                // arrives.
                if (item is IAPOffer)
                {
                    SaveSignature(item);
                }

                // The spinner is keyed on this object; the purchase callbacks and timeouts pop it
                // with the same key.
                Services.UIManager.PushSpinner(gameObject);

                LogService.Log(DebugPage, ZString.Format("PurchaseProduct : id:{0} storespecific:{1}", item.ItemProduct.definition.id, item.ItemProduct.definition.storeSpecificId), Color.magenta);
                m_StoreController.InitiatePurchase(item.ItemProduct);

                MetricsManager.SendMarketFeedDeepLink(deeplinkUrl);

                return true;
            }

            // Only logging is left: which of the three requirements failed.
            if (item.ItemProduct != null)
            {
                LogService.Log(DebugPage, ZString.Format("PurchaseProduct : [ERROR] - unable to start purchase - \npurchase id: {0} \nstore specific id: {1}\nhas signature: {2}\navailableToPurchase: {3}",
                                                       item.ItemProduct.definition.id, item.ItemProduct.definition.storeSpecificId, !string.IsNullOrEmpty(item.Signature),item.ItemProduct.availableToPurchase), Color.red);
            }
            else
            {
                LogService.Log(DebugPage, "PurchaseProduct : [ERROR] - unable to start purchase - no platform specific product", Color.red);
            }

            return false;
        }

        /// <summary>
        /// A free pack needs a signature because the server grant is requested with it; without one
        /// nothing is sent.
        /// </summary>
        public void ClaimFreeProduct(IAPOffer item, eMetricScope scope)
        {
            if (item == null || string.IsNullOrEmpty(item.Signature))
            {
                LogService.Log(DebugPage, "ClaimFreeProduct : item null or item.Signature empty", Color.red);
                return;
            }

            OnClaimFreeIAPAsync(item, scope).Forget();
        }

        /// <summary>
        /// A free pack is still granted by the server: its signature goes through the store's
        /// validation, and only a full grant shows the award; any other answer shows the error.
        /// </summary>
        private async UniTaskVoid OnClaimFreeIAPAsync(IAPOffer item, eMetricScope scope)
        {
            Services.UIManager.PushSpinner(gameObject);
            Dictionary<string, object> extraData = new Dictionary<string, object> { { "scope", scope.ToString() }, { "free", true } };
            // The product id goes where the transaction id goes for paid purchases, with an empty
            // payload.
            IWebRequest lRequest = WebServices.IAPValidateProduct(WebServices.PurchasePlatform(), item.ProductID, string.Empty, item.Signature, extraData);
            await lRequest.UniTask;
            Services.UIManager.PopSpinner(gameObject);

            // The bool result is ignored here: any status other than 200 shows the error, even a
            // status the configuration marks as successful.
            ValidateRequest(lRequest, out ePurchaseError purchaseError);
            if (purchaseError != ePurchaseError.None)
            {
                DisplayPurchaseError(purchaseError, lRequest.StatusCode);
                return;
            }

            Services.User.UpdateInventoryItems(lRequest.ResponseData);
            DisplayPurchaseComplete(IAPOffer.GenerateStoreGoody(false, lRequest.ResponseData), true);
        }

        /// <summary>
        /// Shows an award panel listing what the goody grants; nothing is shown if the goody is
        /// null or produces no award entries.
        /// </summary>
        public void DisplayPurchaseComplete(StoreGoody storeGoody, bool freePack = false)
        {
            if (storeGoody == null)
            {
                return;
            }

            // The same award text key is filled with the currency amount; free packs use the
            // "claimed" wording and title instead of "purchased".
            BaseClaimData.RewardUI rewardUI = new BaseClaimData.RewardUI { MessageText = freePack ? "YouClaimedCurrencyAmount" : "YouPurchasedCurrencyAmount" };
            List<BaseClaimData> awardData = storeGoody.GenerateAwardData(rewardUI);
            if (awardData.Count > 0)
            {
                string title = Localisation.GetText(freePack ? "FreeRewardClaimedTitle" : "PurchaseCompletedTitle");
                m_PanelAward = Services.UIManager.Push<Panel_AwardItem>(null, eShowType.SHOW, eLetterboxStyle.NONE, "", false);
                m_PanelAward.Initialise(title,awardData);
                // When the panel closes, the post-purchase on-demand placement is offered and
                // IsAwardDisplayed becomes false.
                m_PanelAward.OnPanelDestroyedCallback = () =>
                                                        {
                                                            Services.Main.OnDemandManager.ShowPlacement(OnDemandManager.ePlacement.POSTIAP, false);
                                                            m_PanelAward = null;
                                                        };
            }
        }

        /// <summary>
        /// Builds a Unity purchasing configuration from the store and both offer managers, then
        /// starts initialisation; Unity answers through OnInitialized, OnInitializeFailed or
        /// OnServiceDisconnectAtInitialize.
        /// </summary>
        private void InitialiseUnityPurchasing()
        {
            m_Store = GetStore();
            if (m_Store == null)
            {
                DebugAssert.Message("InitialiseUnityPurchasing : error, store is null");
            }

            IPurchasingModule module;
            // The standard Unity module is used unless the store asks for its own module.
            if (m_Store != null && m_Store.UseStandardModule == false)
            {
                module = new CustomPurchasingModule(m_Store);
            }
            else
            {
                module = StandardPurchasingModule.Instance();
            }

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);

            m_Store.Configure(builder, this);

            // The store title is passed as the environment both offer managers use when adding
            // their products to the builder.
            string environment = m_Store.Title;
            IAPManager.InitialiseList(builder, environment);
            IAPSubscription.InitialiseList(builder, environment);

            // Starts the initialise timeout, which only clears the guard after 60 seconds; the
            // timestamp lets the callbacks log how long initialisation took.
            m_TimeoutCoroutine = StartCoroutine(TimeoutInitialiseCoroutine());
            m_TimerInitialise = Time.timeSinceLevelLoad;

            LogService.Log(DebugPage, ZString.Format("[IAP_TIME] UnityPurchasing.Initialize:{0}", Time.timeSinceLevelLoad), Color.yellow);
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Fetches only products Unity does not know yet; the subscription manager adds its
        /// definitions into the same set the coin-pack manager built.
        /// </summary>
        private void RefreshUnityPurchasing()
        {
            LogService.Log(DebugPage, "RefreshUnityPurchasing");
            if (StoreList == null || StoreList.Count == 0)
            {
                LogService.LogError(DebugPage, "RefreshUnityPurchasing : Empty StoreItemList");
                return;
            }

            HashSet<ProductDefinition> productList = IAPManager.GenerateRefreshProductList(m_StoreController);
            IAPSubscription.GenerateRefreshProductList(m_StoreController, productList);
            if (productList != null && productList.Count > 0)
            {
                // Marked as re-initialising while the fetch runs, so IsInitialising is true and
                // the Is...Initialised checks are false until a fetch callback sets the state.
                m_SetupError = eSetupError.ReInitialised;
                m_StoreController.FetchAdditionalProducts(productList, OnFetchProductsSuccess, OnFetchProductsFailed);
                return;
            }

            // With no new products nothing is fetched and only the store UI is refreshed.
            Panel_Store.RefreshUI();
        }

        /// <summary>
        /// Pops the spinner pushed by PopupRefreshInitialiseCallback, then clears both callbacks
        /// before invoking, so each registered callback runs at most once and a callback may
        /// register a new one.
        /// </summary>
        private void FireOnInitialiseCallback()
        {
            Services.UIManager.PopSpinner("IAP_Refresh");
            Action callback = OnInitialiseCallback;
            OnInitialiseCallback = null;
            OnInitialiseCancelledCallback = null;
            callback.AttemptInvoke();
        }

        /// <summary>
        /// Extra data for receipt validation: local price and currency of the product plus build,
        /// platform, scope and OS.
        /// </summary>
        public Dictionary<string, object> GetExtraData(Product product, eMetricScope scope)
        {
            Dictionary<string, object> extraData = new Dictionary<string, object>();
            extraData.Add("iso", product.metadata.isoCurrencyCode);
            extraData.Add("local_currency", product.metadata.localizedPrice);
            extraData.Add("local_currency_string", product.metadata.localizedPriceString);
            extraData.Add("app_version", BuildData.BuildVersion);
            extraData.Add("client_platform", Brivator.HostPlatform.GetPlatform().ToString());
            extraData.Add("scope", scope.ToString());
            extraData.Add("os_version", SystemInfo.operatingSystem);
            return extraData;
        }

        /// <summary>
        /// Same fields without product pricing, for calls that have no Unity product.
        /// </summary>
        private static Dictionary<string, object> GetExtraData(eMetricScope scope)
        {
            Dictionary<string, object> extraData = new Dictionary<string, object>();
            extraData.Add("app_version", BuildData.BuildVersion);
            extraData.Add("client_platform", Brivator.HostPlatform.GetPlatform().ToString());
            extraData.Add("scope", scope.ToString());
            extraData.Add("os_version", SystemInfo.operatingSystem);
            return extraData;
        }

        private void ClearDeferredPurchase(Product product)
        {
        }

        /// <summary>
        /// Refreshes the store when an added inventory item belongs to a coin pack, as that can
        /// change the available packs.
        /// </summary>
        private void OnInventoryItemsAddedEvent(ICollection<string> itemsList)
        {
            if (IsCoinPacksInitialised())
            {
                if (IAPManager.CheckPacksForItems(itemsList))
                {
                    LogService.Log(DebugPage, "Purchased Item Found in Pack: OnResetCoinPacks called.");
                    OnResetCoinPacks();
                }
            }
        }

        /// <summary>
        /// Reloads the store offers; also called on each level increase.
        /// </summary>
        private void OnResetCoinPacks()
        {
            // While a purchase, validation or initialisation is running, the reload is deferred:
            // the refresh time is set to now so the next ShouldRefresh returns true.
            if (m_TimeoutCoroutine != null)
            {
                ResetRefresh();
                return;
            }

            LogService.Log(DebugPage, "OnResetCoinPacks: Refreshing StoreFront.");
            // If the store state is open its popup is closed and the reload shows a spinner;
            // otherwise it reloads silently.
            State_Store state_Store = Services.GameStateManager.GetCurrentState<State_Store>();
            state_Store?.CloseStateStorePopup();
            RequestStoreFront(state_Store != null).Forget();
        }

        private static CustomStore GetStore()
        {
            return new SteamStore();
        }

        //============================================================//
        //  IStoreListener
        //============================================================//
        public void OnPurchaseDeferredListener(Product product)
        {
        }

        /// <summary>
        /// A deferred subscription is passed to IAPSubscription by its store-specific id.
        /// </summary>
        public void OnSubscriptionDeferredListener(Product product)
        {
            LogService.Log(DebugPage, ZString.Format("OnSubscriptionDeferredListener: {0}", product.definition.storeSpecificId), Color.yellow);
            IAPSubscription.OnSubscriptionDeferredListener(product.definition.storeSpecificId);
        }

        /// <summary>
        /// Google Play Billing could not be reached, so setup ends here: the waiting callback is
        /// released and the initialise timeout stopped.
        /// </summary>
        public void OnServiceDisconnectAtInitialize()
        {
            LogService.Log(DebugPage, "OnServiceDisconnectAtInitialize: Unable to connect to the Google Play Billing service", Color.red);
            m_SetupError = eSetupError.GooglePlayBillingUnavailable;
            FireOnInitialiseCallback();
            StopTimeOutCoroutine();
        }

        /// <summary>
        /// The fetch added new products, so StoreList is rebuilt from what each manager attached to
        /// the controller, replacing the server-built list.
        /// </summary>
        private void OnFetchProductsSuccess()
        {
            LogService.Log(DebugPage, "FetchProductsSuccess");

            m_SetupError = eSetupError.None;

            StoreList.Clear();

            List<IAPOffer> coinPackStore = IAPManager.AttachProducts(m_StoreController);
            if (coinPackStore != null && coinPackStore.Count > 0)
            {
                StoreList.AddRange(coinPackStore);
            }

            List<SubscriptionOffer> subscriptionStore = IAPSubscription.AttachProducts(m_AppleExtensions);
            if (subscriptionStore != null && subscriptionStore.Count > 0)
            {
                StoreList.AddRange(subscriptionStore);
            }

            Panel_Store.RefreshUI();
            FireOnInitialiseCallback();
        }

        /// <summary>
        /// A failed fetch fires OnErrorEvent, records the reason and still releases the waiting
        /// callback.
        /// </summary>
        private void OnFetchProductsFailed(InitializationFailureReason failureReason, string error)
        {
            LogService.Log(DebugPage, string.IsNullOrEmpty(error) ? 
                $"Error: OnFetchProductsFailed : reason: {failureReason}" : 
                $"Error: OnFetchProductsFailed : reason: {failureReason} - error: {error}", 
                Color.red);

            OnErrorEvent.AttemptInvoke();
            
            try
            {
                // The reason is converted by name, for example PurchasingUnavailable becomes
                // eSetupError.PurchasingUnavailable; a name the enum lacks throws and becomes
                // ErrorUnknown.
                m_SetupError = (eSetupError)Enum.Parse(typeof(eSetupError), failureReason.ToString());
            }
            catch (Exception e)
            {
                LogService.Log(DebugPage, ZString.Format("Error: OnFetchProductsFailed (failed to parse enum:{0}) : {1}", failureReason, e.Message), Color.red);
                m_SetupError = eSetupError.ErrorUnknown;
            }

            FireOnInitialiseCallback();
        }

        /// <summary>
        /// Validates a delivered receipt with the server, grants the items, confirms the purchase
        /// with Unity when the server accepts it, and shows the result; started from
        /// ProcessPurchase after it returned Pending.
        /// </summary>
        private IEnumerator ValidateCoroutine(Product product)
        {
            LogService.Log(DebugPage, ZString.Format("ValidateCoroutine : STARTED : {0}", product.definition.storeSpecificId));
            // Proceeds only once coin packs and the store controller are ready, as signature
            // lookup and the confirmation need StoreList and m_StoreController.
            yield return new WaitUntil(IsCoinPacksInitialised);

            // Also restores m_PurchaseItem when it is null, using the saved unique id or the
            // product id.
            string signature = LoadSignature(product);
            DebugProduct(product, m_PurchaseItem, signature);

            // Stays -1 when no server request is made, so the 402 check below still shows an error
            // for missing receipt data.
            int status = -1;
            StoreGoody productGoody = null;

            // Reads the Store, TransactionID and Payload fields of the Unity receipt JSON; an
            // empty or unparsable receipt leaves all three empty.
            IDictionary<string, object> responseJson = product.receipt.GetJsonData();
            string store = string.Empty;
            string transactionId = string.Empty;
            string payload = string.Empty;
            if (responseJson != null && responseJson.Count > 0)
            {
                responseJson.GetValidEntry("Store", out store);
                responseJson.GetValidEntry("TransactionID", out transactionId);
                responseJson.GetValidEntry("Payload", out payload);
            }

            bool refreshIAP = false;
            ePurchaseError purchaseError;

            // All three fields are needed for the server request; without any one the purchase is
            // treated as ClientDataEmpty.
            if (!string.IsNullOrEmpty(store) && !string.IsNullOrEmpty(transactionId) && !string.IsNullOrEmpty(payload))
            {
                Dictionary<string, object> extraData = GetExtraData(product, m_MetricData);
                IWebRequest lRequest = WebServices.IAPValidateProduct(store, transactionId, payload, signature, extraData);
                yield return lRequest.WaitForCompletionEnumerator();

                DebugResponseRequest(lRequest);
                SavePurchase(product, lRequest).Forget();

                status = lRequest.StatusCode;

                // success says whether to confirm the purchase and purchaseError whether to grant;
                // a status the configuration marks true gives success with ServerErrorCode, so the
                // purchase is confirmed but an error is shown.
                bool success = ValidateRequest(lRequest, out purchaseError);
                if (purchaseError == ePurchaseError.None)
                {
                    Dictionary<string, object> responseData = lRequest.ResponseData;
                    // Items are granted only from the server response, never from the client
                    // receipt.
                    Services.User.UpdateInventoryItems(responseData);

                    if (Services.UserStats != null)
                    {
                        Services.UserStats.UpdateIAP(responseData); // Not essential
                    }

                    IAPUpsellConfig.ResetAdvertBannerFlag();

                    Services.User.UpdateSupportIndex(responseData);
                    LogService.Log("Hub", $"Support index from purchase response: {Services.User.SupportIndex.ToString(".00", CultureInfo.InvariantCulture)}");

                    productGoody = IAPOffer.GenerateStoreGoody(false, responseData);

                    // The saved signature is removed only on a full grant; otherwise it stays for
                    // a later retry of the same product.
                    ClearSignature(product.definition.storeSpecificId);
                }

                // Pops the spinner pushed when ProcessPurchase started the validation timeout.
                Services.UIManager.PopSpinner(gameObject);

                // When success is false the purchase is not confirmed and stays pending with
                // Unity.
                if (success)
                {
                    if (purchaseError == ePurchaseError.None)
                    {
                        var tagEvent = new Dictionary<object, object>
                        {
                            {UAMetricKeys.UnityIAPProduct, product},
                            {"af_currency", product.metadata.isoCurrencyCode},
                            {"af_revenue", product.metadata.localizedPrice.ToString("F2")},
                            {"af_quantity", "1"}
                        };

						Services.GARRAREXMetrics.GetPlatform(GARRAREXMetrics.Platform.AppsFlyer).TrackPurchase(tagEvent);
                        Services.GARRAREXMetrics.IncrementAppMetric(UAMetricTypes.InAppPurchases, 1);

                        // Uses the server's running total to send revenue-bucket events.
                        AppsFlyerPurchaseBoundaries(lRequest.ResponseData);
                    }

                    LogService.Log(DebugPage, ZString.Format("ConfirmPendingPurchase : {0}", product.definition.storeSpecificId));
                    // Confirming completes the pending purchase in Unity, and the store reload
                    // below picks up any changed offers.
                    m_StoreController.ConfirmPendingPurchase(product);
                    refreshIAP = true;
                }
            }
            else
            {
                LogService.LogError(DebugPage, ZString.Format("ValidateCoroutine : missing purchase data - is missing : store:{0} transactionID:{1} payload:{2}",
                                                      string.IsNullOrEmpty(store), string.IsNullOrEmpty(transactionId), string.IsNullOrEmpty(payload)));

                // A purchase with incomplete receipt data is still confirmed so it is finished
                // with Unity, but nothing is granted.
                purchaseError = ePurchaseError.ClientDataEmpty;

                Services.UIManager.PopSpinner(gameObject);

                LogService.Log(DebugPage, ZString.Format("ConfirmPendingPurchase : {0}", product.definition.storeSpecificId));
                m_StoreController.ConfirmPendingPurchase(product);
            }

            // Stops the validation timeout started in ProcessPurchase, so it cannot show a timeout
            // error after this result.
            StopTimeOutCoroutine();

            if (purchaseError == ePurchaseError.None)
            {
                if (productGoody != null)
                {
                    LogService.Log(DebugPage, "DisplayPurchaseComplete - using product Goody", Color.yellow);
                    DisplayPurchaseComplete(productGoody);
                }
                else
                {
                    LogService.Log(DebugPage, "DisplayPurchaseComplete - unable to show", Color.red);
                }
            }
            else if (status != 402)
            {
                DisplayPurchaseError(purchaseError, status); 
            }

            // Waits one second before reloading the offers after a confirmed purchase.
            if (refreshIAP)
            {
                yield return new WaitForSeconds(1.0f);
                RequestStoreFront(false).Forget();
            }

            if (purchaseError == ePurchaseError.None)
            {
                Services.PushwooshNotificator.PostEvent("IAPMade", new Dictionary<string, object>
                {
                    {"__amount", product.metadata.localizedPrice },
                    {"__currency", product.metadata.isoCurrencyCode},
                    {"totalIAP", Services.UserStats.CoinPacksBought},
                    {"packName", product.definition.id},
                });
            }
            else
            {
                Services.PushwooshNotificator.PostEvent("IAPFail", new Dictionary<string, object>
                {
                    {"reason", GetPurchaseErrorString(purchaseError) }
                });
            }

            // Listeners get the success flag and the offer as an IAPOffer, which is null for an
            // offer of any other type or when none was recovered.
            PurchaseEventHandler.AttemptInvoke(purchaseError == ePurchaseError.None, m_PurchaseItem as IAPOffer);
            m_PurchaseItem = null;

            LogService.Log(DebugPage, "ValidateCoroutine : FINISHED", Color.yellow);
        }

        /// <summary>
        /// Maps each error to a fixed string; the default case, which ClientFacebookInitiated also
        /// reaches, allocates through ToString and logs it.
        /// </summary>
        private object GetPurchaseErrorString(ePurchaseError purchaseError)
        {
            switch (purchaseError)
            {
                case ePurchaseError.None: return "None";
                case ePurchaseError.ServerErrorCode: return "ServerErrorCode";
                case ePurchaseError.ServerErrorUndocumented: return "ServerErrorUndocumented";
                case ePurchaseError.ClientError: return "ClientError";
                case ePurchaseError.ClientPurchaseDeferred: return "ClientPurchaseDeferred";
                case ePurchaseError.ClientDataEmpty: return "ClientDataEmpty";
                case ePurchaseError.ClientAmazonCancel: return "ClientAmazonCancel";
                case ePurchaseError.ClientTimeOutPurchase: return "ClientTimeOutPurchase";
                case ePurchaseError.ClientTimeOutValidate: return "ClientTimeOutValidate";
                case ePurchaseError.DuplicateTransaction: return "DuplicateTransaction";
                case ePurchaseError.ExistingPurchasePending: return "ExistingPurchasePending";
                case ePurchaseError.PaymentDeclined: return "PaymentDeclined";
                case ePurchaseError.ProductUnavailable: return "ProductUnavailable";
                case ePurchaseError.PurchasingUnavailable: return "PurchasingUnavailable";
                case ePurchaseError.SignatureInvalid: return "SignatureInvalid";
                case ePurchaseError.UserCancelled: return "UserCancelled";
                case ePurchaseError.Unknown: return "Unknown";
                case ePurchaseError.ClientInDeferredState: return "ClientInDeferredState";
                case ePurchaseError.GooglePendingPurchase: return "GooglePendingPurchase";
                // This case returns a string that differs from the member name.
                case ePurchaseError.AndroidAPIOutOfDate: return "AndroidApiOutOfDateIap";
                default:
                {
                    string error = purchaseError.ToString();
                    LogService.LogError(ZString.Format("Please add {0} to the get call to avoid allocations.", error));
                    return error;
                }
            }
        }

        /// <summary>
        /// Turns a validation response into an error kind and a bool; the error, status and
        /// transactionID response fields are read only for logging.
        /// </summary>
        private bool ValidateRequest(IWebRequest request, out ePurchaseError error)
        {
            string errorMessage = string.Empty;
            string statusMessage = string.Empty;
            string transactionId = string.Empty;

            if (request.ResponseData != null 
                && request.ResponseData.Count > 0
               )
            {
                if (request.ResponseData.GetValidEntry<string>("error", out errorMessage))
                {
                    LogService.Log(DebugPage, ZString.Format("ValidationRequest : error msg : {0}", errorMessage), Color.magenta);
                }

                if (request.ResponseData.GetValidEntry<string>("status", out statusMessage))
                {
                    LogService.Log(DebugPage, ZString.Format("ValidationRequest : status msg : {0}", statusMessage), Color.magenta);
                }

                if (request.ResponseData.GetValidEntry<string>("transactionID", out transactionId))
                {
                    LogService.Log(DebugPage, ZString.Format("ValidationRequest : transactionID : {0}", transactionId), Color.magenta);
                }
            }

            // Only HTTP 200 counts as a full grant.
            if (request.StatusCode == 200)
            {
                error = ePurchaseError.None;
                return true;
            }
            else
            {
                // get the validationErrorsDictionary
                Services.Configuration.GetValue("IAPValidation", out Dictionary<string, bool> validationErrorsDictionary);
                
                if (validationErrorsDictionary.ContainsKey(request.StatusCode.ToString()))
                {
                    error = ePurchaseError.ServerErrorCode;
                    return validationErrorsDictionary[request.StatusCode.ToString()];
                }
                // A status missing from the configuration is undocumented and never counts as
                // success.
                error = ePurchaseError.ServerErrorUndocumented;
                return false;
            }
        }

        private static string GenerateObfuscatedAccountId()
        {
            return null;
        }

        /// <summary>
        /// Only releases the shared guard after 60 seconds; initialisation itself is not cancelled.
        /// </summary>
        IEnumerator TimeoutInitialiseCoroutine()
        {
            LogService.Log(DebugPage, "TimeoutInitialiseCoroutine", Color.yellow);
            yield return new WaitForSeconds(TIME_OUT_INITIALISE);
            m_TimeoutCoroutine = null;
        }

        /// <summary>
        /// Releases the guard and the spinner if the store never answers the purchase; no error
        /// popup is shown.
        /// </summary>
        IEnumerator TimeOutPurchaseCoroutine()
        {
            LogService.Log(DebugPage, "TimeOutPurchaseCoroutine", Color.yellow);
            yield return new WaitForSeconds(TIME_OUT_PURCHASE);
            m_TimeoutCoroutine = null;

            Services.UIManager.PopSpinner(gameObject);
        }

        /// <summary>
        /// Releases the guard and spinner and shows the validation timeout error when the server
        /// result takes longer than 45 seconds.
        /// </summary>
        IEnumerator TimeOutValidateCoroutine()
        {
            LogService.Log(DebugPage, "TimeOutValidateCoroutine", Color.yellow);
            yield return new WaitForSeconds(TIME_OUT_VALIDATE);
            m_TimeoutCoroutine = null;

            Services.UIManager.PopSpinner(gameObject);
            DisplayPurchaseError(ePurchaseError.ClientTimeOutValidate, -1);
        }

        /// <summary>
        /// Safe to call when nothing is running; every success, failure and purchase callback calls
        /// it to release the shared guard.
        /// </summary>
        public void StopTimeOutCoroutine()
        {
            if (m_TimeoutCoroutine != null)
            {
                StopCoroutine(m_TimeoutCoroutine);
                m_TimeoutCoroutine = null;
            }
        }

        //============================================================//
        //  IStoreListener implementation
        //============================================================//
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            LogService.Log(DebugPage, "OnInitialized : START");

            m_StoreController = controller;
            IAPSubscription.StoreController = controller;
            m_StoreExtensionProvider = extensions;
            // StoreList is rebuilt from the products each manager attached, replacing the list
            // built from the server request.
            StoreList.Clear();

            List<IAPOffer> coinPackStore = IAPManager.AttachProducts(m_StoreController);
            if (coinPackStore != null && coinPackStore.Count > 0)
            {
                StoreList.AddRange(coinPackStore);
            }

            List<SubscriptionOffer> subscriptionStore = IAPSubscription.AttachProducts(m_AppleExtensions);
            if (subscriptionStore != null && subscriptionStore.Count > 0)
            {
                StoreList.AddRange(subscriptionStore);
            }

            LogService.Log(DebugPage, "OnInitialized : FINISHED");

            // Set after the list is rebuilt; ValidateCoroutine waits on this state before it runs.
            m_SetupError = eSetupError.None;

            StopTimeOutCoroutine();

            // Time since InitialiseUnityPurchasing started, logged only when positive.
            float timerInitialise = Time.timeSinceLevelLoad - m_TimerInitialise;
            if (timerInitialise > 0)
            {
                LogService.Log(DebugPage, ZString.Format("OnInitialized : UnityIAP : Total Time Taken: {0}", timerInitialise), Color.green);
            }

            LogService.Log(DebugPage, ZString.Format("[IAP_TIME] UnityPurchasing.OnInitialized: {0}", Time.timeSinceLevelLoad), Color.yellow);
            FireOnInitialiseCallback();
        }

        /// <summary>
        /// The overload without a message forwards an empty one, so both paths share the same
        /// handling.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason failureReason)
        {
            OnInitializeFailed(failureReason, string.Empty);
        }

        public void OnInitializeFailed(InitializationFailureReason failureReason, string error)
        {
            LogService.Log(DebugPage, string.IsNullOrEmpty(error) ?
                $"Error: OnInitializeFailed : error {failureReason}" :
                $"Error: OnInitializeFailed : error {failureReason} - {error}",
                Color.red);
            
            try
            {
                // Maps the Unity reason onto eSetupError by name; a name not in the enum becomes
                // ErrorUnknown, which gets the generic setup message without a refresh button.
                m_SetupError = (eSetupError)Enum.Parse(typeof(eSetupError), failureReason.ToString());
            }
            catch (Exception e)
            {
                LogService.Log(DebugPage, ZString.Format("Error: OnInitializeFailed (failed to parse enum:{0}) : {1}", failureReason, e.Message), Color.red);
                m_SetupError = eSetupError.ErrorUnknown;
            }

            // Logs the unique and product ids of every offer to help trace which products failed
            // setup.
            if (StoreList != null && StoreList.Count > 0)
            {
                for (int i = 0; i < StoreList.Count; i++)
                {
                    LogService.Log(DebugPage, ZString.Format("\t ({0}) UID:({1})", i, StoreList[i].UniqueID), Color.red);
                    LogService.Log(DebugPage, ZString.Format("\t ({0}) PID:({1})", i, StoreList[i].ProductID), Color.red);
                }
            }

            // The waiting callback is released even on failure; callers then inspect the setup
            // state.
            FireOnInitialiseCallback();

            float timerInitialise = Time.timeSinceLevelLoad - m_TimerInitialise;
            if (timerInitialise > 0)
            {
                LogService.Log(DebugPage, ZString.Format("OnInitializeFailed : UnityIAP : Total Time Taken: {0}", timerInitialise), Color.red);
            }

            StopTimeOutCoroutine();

            LogService.Log(DebugPage, ZString.Format("[IAP_TIME] UnityPurchasing.OnInitializeFailed: {0}", Time.timeSinceLevelLoad), Color.yellow);
        }

        /// <summary>
        /// Ends a failed purchase: pops the spinner, stops the purchase timeout, reports the
        /// failure and shows an error popup.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Services.UIManager.PopSpinner(gameObject);

            LogService.Log($"Error: OnPurchaseFailed : product: {product.definition.storeSpecificId} failure: {failureReason}");
            StopTimeOutCoroutine();

            int? errorCode = null;
            // A store-specific error code is collected only when the transaction-history extension
            // is set, and is appended to the error message.
            if (m_StoreHistoryExtension != null)
            {
                errorCode = (int)m_StoreHistoryExtension.GetLastStoreSpecificPurchaseErrorCode();
                LogService.Log(DebugPage, ZString.Format("Store specific error code: {0}", m_StoreHistoryExtension.GetLastStoreSpecificPurchaseErrorCode()));

                PurchaseFailureDescription failureDescription = m_StoreHistoryExtension.GetLastPurchaseFailureDescription();
                if (failureDescription != null)
                {
                    LogService.Log(DebugPage, ZString.Format("Purchase failure description message: {0}", failureDescription.message));
                    LogService.Log(DebugPage, ZString.Format("Purchase failure reason: {0}", failureDescription.reason));
                }
            }
            
            // Names shared with PurchaseFailureReason map directly, for example PaymentDeclined;
            // any other name throws and leaves ClientError.
            ePurchaseError error = ePurchaseError.ClientError;
            try
            {
                error = (ePurchaseError)Enum.Parse(typeof(ePurchaseError), failureReason.ToString());
            }
            catch (Exception e)
            {
                LogService.Log(DebugPage, ZString.Format("Error: OnPurchaseFailed (failed to parse enum:{0}) : {1}", failureReason, e.Message));
            }

            // On Amazon builds an Unknown failure is shown with the Amazon cancel message.
            if (Hub.AmazonBuild && error == ePurchaseError.Unknown)
            {
                error = ePurchaseError.ClientAmazonCancel;
            }

            // Cancellation gets its own event before the general failure event.
            if (failureReason == PurchaseFailureReason.UserCancelled)
            {
                PurchaseCancelledEventHandler.AttemptInvoke(m_PurchaseItem as IAPOffer);
            }
          
            Services.PushwooshNotificator.PostEvent("IAPFail", new Dictionary<string, object>
            {
                {"reason", GetPurchaseErrorString(error) }
            });
            

            PurchaseEventHandler.AttemptInvoke(false, m_PurchaseItem as IAPOffer);
            m_PurchaseItem = null;

            if (m_PanelAward != null)
            {
                LogService.Log(DebugPage, "OnPurchaseFailed called whilst m_PanelAward is active", Color.red);
            }

            // Afterwards DisplayPurchaseError gets status -1 because no server was involved.
            ClearDeferredPurchase(product);
            DisplayPurchaseError(error, -1, errorCode);
        }

        /// <summary>
        /// Called by Unity for each delivered purchase, including ones pending from an earlier
        /// session; returning Pending keeps it open until ConfirmPendingPurchase.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            LogService.Log($"ProcessPurchase : {args.purchasedProduct.definition.id}");

            // The purchase timeout is stopped here; a validation timeout replaces it when
            // validation is deferred.
            StopTimeOutCoroutine();

            try
            {
                // run a validation beforehand 
                if (args.purchasedProduct.definition.type == ProductType.Subscription)
                {
                    DismissErrorDialog();

                    // Tells IAPSubscription whether this delivery is the subscription the user
                    // just started or one delivered without a current purchase.
                    bool isPurchasedItem = false;
                    if (m_PurchaseItem != null)
                    {
                        isPurchasedItem = (m_PurchaseItem.ItemProduct.definition.id == args.purchasedProduct.definition.id);
                    }

                    m_PurchaseItem = null;
                    PurchaseProcessingResult result = IAPSubscription.Validate(args.purchasedProduct, m_MetricData, isPurchasedItem);
                    // Only a pending subscription result gets the validation spinner and timeout.
                    if (result == PurchaseProcessingResult.Pending)
                    {
                        ResetTimeout();
                    }

                    return result;
                }
            }
            catch (Exception)
            {
            }

            ClearDeferredPurchase(args.purchasedProduct);
            // A receipt is needed for server validation; the coroutine later confirms or leaves
            // the purchase pending.
            if (args.purchasedProduct.hasReceipt)
            {
                DismissErrorDialog();
                ResetTimeout();
                StartCoroutine(ValidateCoroutine(args.purchasedProduct));
                return PurchaseProcessingResult.Pending;
            }

            // Without a receipt the purchase is completed with Unity, nothing is granted and the
            // saved signature is removed.
            PurchaseEventHandler.AttemptInvoke(false, m_PurchaseItem as IAPOffer);
            m_PurchaseItem = null;

            ClearSignature(args.purchasedProduct.definition.storeSpecificId);

            Services.UIManager.PopSpinner(gameObject);
            LogService.Log(DebugPage, ZString.Format("ProcessPurchase failed - id: {0} hasReceipt: {1}", args.purchasedProduct.definition.id, args.purchasedProduct.hasReceipt));

            Services.PushwooshNotificator.PostEvent("IAPFail", new Dictionary<string, object>
            {
                {"reason", GetPurchaseErrorString(ePurchaseError.Unknown) }
            });
            
            return PurchaseProcessingResult.Complete;

            // Pushes the spinner keyed on this object and starts the validation timeout;
            // ValidateCoroutine, or the timeout, pops it.
            void ResetTimeout()
            {
                Services.UIManager.PushSpinner(gameObject);

                m_TimeoutCoroutine = StartCoroutine(TimeOutValidateCoroutine());
            }
        }

        //============================================================//
        //  Windows implementation - Restore previous transactions
        //============================================================//
        public PurchaseProcessingResult ProcessRestoredPurchase(PurchaseEventArgs args)
        {
            LogService.Log(DebugPage, "ProcessRestoredPurchase");
            LogService.Log(DebugPage, ZString.Format("\n-id: {0}", args.purchasedProduct.definition.id));
            LogService.Log(DebugPage, ZString.Format("\n-transactionID: {0}", args.purchasedProduct.transactionID));
            LogService.Log(DebugPage, ZString.Format("\n-appleOriginalTransactionID: {0}", args.purchasedProduct.appleOriginalTransactionID));
            LogService.Log(DebugPage, ZString.Format("\n-type: {0}", args.purchasedProduct.definition.type));
            LogService.Log(DebugPage, ZString.Format("\n-storeSpecificId: {0}", args.purchasedProduct.definition.storeSpecificId));

            StopTimeOutCoroutine();

            Services.UIManager.PopSpinner(gameObject);

            m_PurchaseItem = null;

            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Stores the unique id and signature as JSON keyed by store-specific id, so LoadSignature
        /// can recover both the offer and its signature.
        /// </summary>
        private static void SaveSignature(BaseOffer item)
        {
            LogService.Log(DebugPage, ZString.Format("SaveSignature : {0}", item.ItemProduct.definition.storeSpecificId));

            var dictionarySerialised = new Dictionary<string, object>
            {
                { "unique_id", item.UniqueID }, 
                { "signature", item.Signature }
            };

            PlayerPrefManager.Set(item.ItemProduct.definition.storeSpecificId, dictionarySerialised.GetJsonString(), true);
        }

        private static void ClearSignature(string storeSpecificId)
        {
            LogService.Log(DebugPage, ZString.Format("ClearSignature : {0}", storeSpecificId));
            PlayerPrefManager.Delete(storeSpecificId, false);
        }

        /// <summary>
        /// Finds the signature for a delivered product, trying in order the saved JSON, the active
        /// offer's signature, and finally the product id itself, so it never returns empty.
        /// </summary>
        public string LoadSignature(Product product)
        {
            LogService.Log(DebugPage, ZString.Format("LoadSignature : {0}", product.definition.storeSpecificId));
            string signature = string.Empty;

            if (PlayerPrefManager.HasKey(product.definition.storeSpecificId))
            {
                // A saved value that does not parse as JSON is taken whole as the signature.
                string serialised = PlayerPrefManager.GetString(product.definition.storeSpecificId, "");

                IDictionary<string, object> dictionarySerialised = serialised.GetJsonData();
                if (dictionarySerialised == null) // dated format
                {
                    signature = serialised;
                }
                else
                {
                    // version 1 format 
                    dictionarySerialised.GetValidEntry<string>("signature", out signature);

                    // When no purchase is active, as after a restart, the saved unique id selects
                    // the offer the receipt belongs to.
                    if (m_PurchaseItem == null)
                    {
                        LogService.Log(DebugPage, "LoadSignature : m_PurchaseItem == null", Color.magenta);
                        // NOT ACTIVE ITEM - YOU PURCHASED AN OLD ITEM WAITING
                        if (dictionarySerialised.GetValidEntry<string>("unique_id", out string uniqueID))
                        {
                            m_PurchaseItem = FindViaUniqueID(uniqueID);
                        }
                    }
                }
            }

            LogService.Log(DebugPage, ZString.Format("LoadSignature : Has PurchaseItem? {0}", m_PurchaseItem!=null));
            LogService.Log(DebugPage, ZString.Format("LoadSignature : Has Signature? {0}", !string.IsNullOrEmpty(signature)));

            // As a last lookup, the Unity product id is tried as an offer unique id.
            if (m_PurchaseItem == null)
            {
                LogService.Log(DebugPage, ZString.Format("LoadSignature : no m_PurchaseItem attempting to find via UniqueID: {0}", product.definition.id));
                m_PurchaseItem = FindViaUniqueID(product.definition.id);
            }

            if (m_PurchaseItem != null && (string.IsNullOrEmpty(signature)))
            {
                LogService.Log(DebugPage, "Loading Signature via StoreItem", Color.magenta);
                signature = m_PurchaseItem.Signature;
            }
            
            // For example, with no saved entry and no matching offer, the product id is sent as
            // the signature.
            if (string.IsNullOrEmpty(signature))
            {
                LogService.Log(DebugPage, ZString.Format("Signature not found, using unique id : {0}", product.definition.id));
                signature = product.definition.id;
            }

            return signature;
        }

        /// <summary>
        /// Sends an AppsFlyer event for each spending boundary the latest purchase crossed, using
        /// the server's running total and last transaction amount.
        /// </summary>
        private static void AppsFlyerPurchaseBoundaries(IDictionary<string, object> data)
        {
            LogService.Log("AppsFlyerPurchaseBoundaries Start");
            IAPAppsFlyerConfig iapAppsFlyerConfig = IAPAppsFlyerConfig.GetEntry();
            if (iapAppsFlyerConfig == null || !iapAppsFlyerConfig.IsValid())
            {
                LogService.LogError("Error: AppsFlyerPurchaseBoundaries - IAPAppsFlyer config not setup correctly");
                return;
            }

            if (data == null)
            {
                LogService.LogError("Error: AppsFlyerPurchaseBoundaries - data is missing");
                return;
            }

            // Both values must be present as integers; if either is missing nothing is sent.
            bool totalValueSet = data.GetValidEntry("singular", out int totalValue);
            if (!totalValueSet)
            {
                LogService.LogError("Error: IAPSingular - Unable to get the total value");
                return;
            }

            bool lastTransactionSet = data.GetValidEntry("last_tx_cents", out int lastTransaction);
            if (!lastTransactionSet)
            {
                LogService.LogError("Error: IAPSingular - Unable to get the last transaction value");
                return;
            }

            bool userIsPastFirstPromoAge = Services.User.CheckUserAccountAge(30);

            IAPAppsFlyerConfig.BoundaryEntry hitBoundary = null;
            // For example, total 1200 and last transaction 300 give 900 before it, so a boundary
            // of 1000 is crossed and fires, while 800 and 1500 do not.
            int totalBeforeTransaction = totalValue - lastTransaction;
            // Every crossed boundary fires its own event; hitBoundary keeps the last crossed one
            // in config order for the bucket event.
            foreach (IAPAppsFlyerConfig.BoundaryEntry boundaryEntry in iapAppsFlyerConfig)
            {
                if (totalBeforeTransaction < boundaryEntry.Value && totalValue >= boundaryEntry.Value)
                {
                    LogService.Log($"[APPSFLYER] FIRE Event: {boundaryEntry.Name}");
                    hitBoundary = boundaryEntry;
                    Services.GARRAREXMetrics.GetPlatform(GARRAREXMetrics.Platform.AppsFlyer).SendAppEvent(boundaryEntry.Name, null);
                }
            }

            //Only send event for first 30 days of player
            if (!userIsPastFirstPromoAge && hitBoundary != null)
            {
                Services.GARRAREXMetrics.GetAllPlatforms().SendAppEvent("iap_revenue_30d", new Dictionary<string, string>
                {
                    {"revenue_bucket", hitBoundary.BucketName}
                });
            }

            LogService.Log($"Total Spent:{totalValue} - Last Transaction:{lastTransaction}");
        }

        //==============================================================
        //  DISPLAY ERRORS
        //==============================================================

        public void DisplayIAPSetupError(Action onRefreshCallback, Action onFailedCallback)
        {
            LogService.LogError(DebugPage, ZString.Format("DisplayIAPSetupError - platform: {0} : {1}", WebServices.PurchasePlatform(), m_SetupError));
            string errorTitle = LocalisationKeys.IapSetupErrorTitle.Localise();
            Action refreshAction = null;

            string message;
            if (IAPManager.Error != IAPManager.eErrorSetup.None)
            {
                refreshAction = PopupRefreshFullCallback;
                StringBuilder messageBuilder = new StringBuilder();
                messageBuilder.Append(LocalisationKeys.IapSetupErrorGeneric.Localise());
                // Developer accounts also see the manager's error text and the error name; others
                // see only its integer after "CE:".
                if (Services.User.DeveloperAccount && !string.IsNullOrEmpty(IAPManager.ErrorMessage))
                {
                    messageBuilder.AppendFormat("\n\n{0}", IAPManager.ErrorMessage);
                }
                messageBuilder.AppendFormat(" CE:{0}", Services.User.DeveloperAccount ? IAPManager.Error.ToString() : ((int)IAPManager.Error).ToString());
                message = messageBuilder.ToString();
            }
            else
            {
                SetupStoreSetupError(out message, out refreshAction);
            }

            PopupData popup;
            // The callbacks are stored only when a refresh is offered, so FireOnInitialiseCallback
            // or cancelling the spinner can release them after the retry.
            if (refreshAction != null)
            {
                OnInitialiseCallback = onRefreshCallback;
                OnInitialiseCancelledCallback = onFailedCallback;
                popup = PopupDataFactory.GetMessage(errorTitle, message, LocalisationKeys.Refresh.Localise(), refreshAction, LocalisationKeys.Ok.Localise(), onFailedCallback);
            }
            else
            {
                popup = PopupDataFactory.GetMessage(errorTitle, message, LocalisationKeys.Ok.Localise(), onFailedCallback);
            }

            popup.OnDismissEvent = OnPopupDismiss;
            m_DialogError = PopupController.Show(popup);
        }

        /// <summary>
        /// Same flow as DisplayIAPSetupError, but driven by the subscription manager's setup error.
        /// </summary>
        public void DisplaySubscriptionSetupError(Action onRefreshCallback, Action onFailedCallback)
        {
            LogService.LogError(DebugPage, ZString.Format("DisplaySubscriptionSetupError - platform: {0} : {1}", WebServices.PurchasePlatform(), m_SetupError));
            string errorTitle = LocalisationKeys.IapSetupErrorTitle.Localise();
            Action refreshAction = null;

            string message;
            if (IAPSubscription.ErrorSetup != IAPSubscription.eErrorSetup.None)
            {
                refreshAction = PopupRefreshFullCallback;
                StringBuilder messageBuilder = new StringBuilder();
                messageBuilder.Append(LocalisationKeys.IapSetupErrorGeneric.Localise());
                if (Services.User.DeveloperAccount && !string.IsNullOrEmpty(IAPSubscription.ErrorSetupMessage))
                {
                    messageBuilder.AppendFormat("\n\n{0}", IAPSubscription.ErrorSetupMessage);
                }
                messageBuilder.AppendFormat(" CE:{0}", Services.User.DeveloperAccount ? IAPSubscription.ErrorSetup.ToString() : ((int)IAPSubscription.ErrorSetup).ToString());
                message = messageBuilder.ToString();
            }
            else
            {
                SetupStoreSetupError(out message, out refreshAction);
            }

            PopupData popup;
            if (refreshAction != null)
            {
                OnInitialiseCallback = onRefreshCallback;
                OnInitialiseCancelledCallback = onFailedCallback;
                popup = PopupDataFactory.GetMessage(errorTitle, message, LocalisationKeys.Refresh.Localise(), refreshAction, LocalisationKeys.Ok.Localise(), onFailedCallback);
            }
            else
            {
                popup = PopupDataFactory.GetMessage(errorTitle, message, LocalisationKeys.Ok.Localise(), onFailedCallback);
            }

            popup.OnDismissEvent = OnPopupDismiss;
            m_DialogError = PopupController.Show(popup);
        }

        internal void SetupError(eSetupError setupError)
        {
            m_SetupError = setupError;
        }

        /// <summary>
        /// Only the four unavailable or unknown-app states are retryable and get a button that
        /// re-runs initialisation; every other state gets the generic text and no refresh.
        /// </summary>
        private void SetupStoreSetupError(out string description, out Action refresh)
        {
            switch (m_SetupError)
            {
                case eSetupError.PurchasingUnavailable:
                    description = LocalisationKeys.IapSetupErrorUnavailable.Localise();
                    refresh = PopupRefreshInitialiseCallback;
                    break;
                case eSetupError.AppNotKnown:
                    description = LocalisationKeys.IapSetupErrorAppNotKnownGeneric.Localise();
                    refresh = PopupRefreshInitialiseCallback;
                    break;
                case eSetupError.GooglePlayBillingUnavailable:
                    description = LocalisationKeys.IapSetupErrorAppNotKnownAndroid.Localise();
                    refresh = PopupRefreshInitialiseCallback;
                    break;
                case eSetupError.iOSPaymentUnavailable:
                    description = LocalisationKeys.IapSetupErrorIosPaymentUnavailable.Localise();
                    refresh = PopupRefreshInitialiseCallback;
                    break;
                default:
                    description = LocalisationKeys.IapSetupErrorGeneric.Localise();
                    refresh = null;
                    break;
            }

            // The state code is appended; for example, a non-developer seeing AppNotKnown gets
            // "SE:3", a developer gets "SE:AppNotKnown".
            description = ZString.Format("{0}\n\nSE:{1}", description, Services.User.DeveloperAccount ? m_SetupError.ToString() : ((int) m_SetupError).ToString());
        }

        /// <summary>
        /// Full retry: reloads offers from the server with a spinner, then initialises or fetches
        /// as needed.
        /// </summary>
        private void PopupRefreshFullCallback()
        {
            RequestStoreFront(true).Forget();
        }

        /// <summary>
        /// Retries only Unity initialisation behind a cancellable spinner keyed "IAP_Refresh",
        /// which FireOnInitialiseCallback pops when initialisation ends.
        /// </summary>
        private void PopupRefreshInitialiseCallback()
        {
            Services.UIManager.PushSpinnerWithCancel("IAP_Refresh",
                                                     () =>
                                                     {
                                                         // Cancelling invokes the failure callback and clears
                                                         // both, so a later initialise result invokes
                                                         // nothing.
                                                         OnInitialiseCancelledCallback.AttemptInvoke();
                                                         OnInitialiseCancelledCallback = null;
                                                         OnInitialiseCallback = null;
                                                     }, LocalisationKeys.IapInitialiseWait.Localise(), 3.0f);
            InitialiseUnityPurchasing();
        }

        private void DismissErrorDialog()
        {
            if (m_DialogError != null)
            {
                LogService.Log(DebugPage, "Dismissing : Dialog Error", Color.red);
                Services.UIManager.Pop(m_DialogError, true);
                m_DialogError = null;
            }
        }

        private void OnPopupDismiss()
        {
            m_DialogError = null;
        }

        /// <summary>
        /// Shows a purchase error popup after dismissing any earlier one; the message depends on
        /// the error kind, the server status and an optional store error code.
        /// </summary>
        private void DisplayPurchaseError(ePurchaseError error, int statusCode, int? errorCode = null)
        {
            DismissErrorDialog();
            string title = LocalisationKeys.IapPurchaseErrorTitle.Localise();
            string message;
            switch (error)
            {
                // Cancellation gets a small auto-dismissing popup that is not tracked in
                // m_DialogError.
                case ePurchaseError.UserCancelled:
                    title = LocalisationKeys.IapCancelledTitle.Localise();
                    message = LocalisationKeys.IapCancelledMessage.Localise();
                    PopupData popupData = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK, title, message, null, null, true);
                    popupData.VisualStyle = PopupData.Style.eTheme.White;
                    popupData.AutoDismiss = true;
                    popupData.SetSizeToExtraSmall();
                    popupData.PreferedHeight = 450f;
                    PopupController.Show(popupData);
                    return;
                case ePurchaseError.Unknown:
                case ePurchaseError.ProductUnavailable:
                case ePurchaseError.PurchasingUnavailable:
                case ePurchaseError.PaymentDeclined:
                case ePurchaseError.DuplicateTransaction:
                case ePurchaseError.ExistingPurchasePending:
                    // Uses a localisation key built from the error name, for example
                    // "IAP_PaymentDeclined".
                    message = Localisation.GetText($"IAP_{error}");
                    break;
                case ePurchaseError.ClientPurchaseDeferred:
                    title = LocalisationKeys.IapDeferredTitle.Localise();
                    message = LocalisationKeys.IapDeferredMessage.Localise();
                    break;
                case ePurchaseError.ClientInDeferredState:
                    title = LocalisationKeys.IapDeferredTitle.Localise();
                    message = LocalisationKeys.IapInDeferredStateMessage.Localise();
                    break;
                case ePurchaseError.ClientAmazonCancel:
                    message = LocalisationKeys.IapFailedAmazonMessage.Localise();
                    break;
                case ePurchaseError.ClientTimeOutPurchase:
                    message = LocalisationKeys.IapTimeOutPurchase.Localise();
                    break;
                case ePurchaseError.ClientTimeOutValidate:
                    message = LocalisationKeys.IapTimeOutValidate.Localise();
                    break;
                case ePurchaseError.GooglePendingPurchase:
                    title = LocalisationKeys.IapGooglePendingTitle.Localise();
                    message = LocalisationKeys.IapGooglePendingPurchase.Localise();
                    break;
                case ePurchaseError.AndroidAPIOutOfDate:
                    message = LocalisationKeys.AndroidApiOutOfDateIap.Localise();
                    break;
                case ePurchaseError.ServerErrorCode:
                    // Uses a key per server status, for example status 500 reads
                    // "IAP_ServerError_500".
                    message = Localisation.GetText($"IAP_ServerError_{statusCode}");
                    break;
                case ePurchaseError.ServerErrorUndocumented:
                    message = $"{LocalisationKeys.IapServerErrorGeneric.Localise()}({statusCode})";
                    break;
                // Undocumented IAP Errors (mostly client side), post the error code
                default:
                    message = $"{LocalisationKeys.IapServerErrorGeneric.Localise()}({(int)error})";
                    break;
            }

            if (errorCode.HasValue)
            {
                message = $"{message}\nError Code:({errorCode.Value})";
            }

            // Tracked so the next purchase result or error can dismiss it.
            PopupData popup = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Continue, title, message).SetSizeToLarge();
            popup.OnDismissEvent = OnPopupDismiss;
            m_DialogError = PopupController.Show(popup);
        }

        /// <summary>
        /// Logs the full validation response and headers, only for debug clients.
        /// </summary>
        public static void DebugResponseRequest(IWebRequest request)
        {
            if (!Services.User.DebugClient)
            {
                return;
            }

            LogService.Log(DebugPage, ZString.Format("WS.VP : Status Code: {0}", request.StatusCode));

            LogService.Log(DebugPage, ZString.Format("WS.VP : ResponseData Count: {0}", request.ResponseData.Count));
            if (request.ResponseData.Count > 0)
            {
                foreach (KeyValuePair<string, object> kvp in request.ResponseData)
                {
                    string val = kvp.Value == null ? "NULL" : kvp.Value.ToString();
                    LogService.Log(DebugPage, ZString.Format("\t WS.VP : ResponseData ({0}):({1})", kvp.Key, val));
                }
            }
            LogService.Log(DebugPage, ZString.Format("WS.VP : ResponseHeaders Count: {0}", request.ResponseHeaders.Count));
            if (request.ResponseHeaders.Count > 0)
            {
                foreach (KeyValuePair<string, List<string>> kvp in request.ResponseHeaders)
                {
                    foreach (string val in kvp.Value)
                    {
                        LogService.Log(DebugPage, ZString.Format("\t WS.VP : ResponseHeaders ({0}):({1})", kvp.Key, val));
                    }
                }
            }
        }
        
        /// <summary>
        /// Logs offer ids, signature, receipt and transaction id for a delivered product, only for
        /// debug clients.
        /// </summary>
        private void DebugProduct(Product product,BaseOffer storeItem, string signature)
        {
            if (!Services.User.DebugClient)
            {
                return;
            }

            LogService.Log(DebugPage, ZString.Format("\t Product ID     : {0}", storeItem != null ? storeItem.ProductID : "EMPTY"));
            LogService.Log(DebugPage, ZString.Format("\t Unique ID      : {0}", storeItem != null ? storeItem.UniqueID : "EMPTY"));
            LogService.Log(DebugPage, ZString.Format("\t Signature      : {0}", !string.IsNullOrEmpty(signature) ? signature : "EMPTY"));
            LogService.Log(DebugPage, ZString.Format("\t Receipt        : {0}", !string.IsNullOrEmpty(product.receipt) ? product.receipt : "EMPTY"));
            LogService.Log(DebugPage, ZString.Format("\t Transaction ID : {0}", !string.IsNullOrEmpty(product.transactionID) ? product.transactionID : "EMPTY"));
        }

        /// <summary>
        /// Saves the purchase.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="request">The request.</param>
        public async static UniTask SavePurchase(Product product, IWebRequest request)
        {
        }
    }
}
