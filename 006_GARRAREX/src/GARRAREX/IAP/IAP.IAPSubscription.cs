/*
 * Manages store subscriptions for a Unity IAP storefront. It loads subscription packs from the web
 * service, registers them as subscription products with the store, and validates purchases against
 * the backend. It also keeps the user's active subscribed offers, rewards, on-hold state and
 * inventory in step with server data. The usual order is RequestData to fill the catalogue, then
 * InitialiseList or GenerateRefreshProductList to register products, then AttachProducts to bind
 * store products and raise SubscriptionsReady, which several awaiting tasks wait on. A purchase
 * enters through Validate, continues asynchronously in ValidateSteamSubscription and ends in
 * FinaliseSubscription. FinaliseSubscription refetches subscribed offers and runs the reward flow
 * tracked by AwardFuture. PlayerPrefs hold a pending downgrade per user and a record used to
 * announce that a subscription has ended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BrunoMikoski.DebugTools;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Async;
using Brivator;
using GARRAREX.Presence;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Environment = GARRAREX.WebService.Environment.Environment;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace GARRAREX.IAP
{
    [DebuggableClass(SubTitle = "Subscriptions related debug options")]
    [ServiceImplementation]
    public class IAPSubscription : MonoBehaviour
    {
        // ReSharper disable ConditionIsAlwaysTrueOrFalse
        private const string DebugPage = "IAP";

        /// <summary>
        /// Hex colours by tier, chosen in GetSubscriptionTierColor: Tier1 gets bronze, Tier2 silver
        /// and Tier3 gold. They are substituted into reward titles and used as the reward image
        /// glow colour.
        /// </summary>
        private const string ColorGold = "#FED955";
        private const string ColorSilver = "#A7A1AC";
        private const string ColorBronze = "#F8C2AA";

        /// <summary>
        /// Background image shared by the custom claim card in DisplayClaimRewards, the award list
        /// and the equip-badge panel.
        /// </summary>
        private const string RewardBackgroundURL = "cdn://content/subscriptions/rewards_bg.webp";

        /// <summary>
        /// In ValidateSubscription only HTTP 408 (ResponseRetry) is retried. attemptCount is
        /// incremented before it is compared with this value, so at most four requests are sent:
        /// the first plus three retries.
        /// </summary>
        private const int RetryCount = 3;
        /// <summary>
        /// Seconds multiplied by the attempt number before each retry, so the waits are 3 s, 6 s
        /// and 9 s, or 18 s in all before the fourth request.
        /// </summary>
        private const int RetryWaitTime = 3;

        /// <summary>
        /// PushNotificationSubscriptionEnded drops the notification once server time is more than
        /// this many hours past the stored expiry.
        /// </summary>
        private const int NotificationExpiryHours = 48;
        
        #region Private Properties

        /// <summary>
        /// Purchasable catalogue rebuilt by RequestData, holding at most one offer per tier.
        /// ConvertCoinPacksToSubscriptions can also prune it. Entries are matched to store products
        /// by UniqueID and to store-specific ids by ProductID.
        /// </summary>
        private List<SubscriptionOffer> SubscriptionOffers { get; } = new List<SubscriptionOffer>();

        /// <summary>
        /// The user's subscriptions as reported by the backend. Entries are added only when
        /// IsActive is true. OnProcessSubscribedOffer clears and rebuilds this list after stopping
        /// each entry's expiry timer.
        /// </summary>
        private List<SubscribedOffer> SubscribedOffers { get; } = new List<SubscribedOffer>();

        /// <summary>
        /// False while subscription products are being registered with the store, and set true only
        /// by AttachProducts. RevalidateSubscription and ValidateSubscribedOffers wait on it, so
        /// they stay suspended until AttachProducts runs.
        /// </summary>
        private bool SubscriptionsReady { get; set; }

        /// <summary>
        /// Whether any attached subscription product carries a store receipt. AttachProducts
        /// compares the old and new values to notice a receipt disappearing.
        /// </summary>
        private bool HasSubscriptionReceipt { get; set; }

        /// <summary>
        /// First badge found in the latest award data. ShowEquipBadgeScreen reads it once the award
        /// panel finishes.
        /// </summary>
        private ShopItem BadgeItem { get; set; }

        /// <summary>
        /// True while a purchase validation or a subscribed-offer fetch is running.
        /// RequestSubscribedOffers returns straight away while it is set, so presence hints and
        /// expiry callbacks that arrive during a purchase do not start a second fetch.
        /// </summary>
        private bool ProcessingData { get; set; }

        /// <summary>
        /// Copied from firstTime in DisplayClaimRewards. PostRewardFlowCompleted shows the
        /// post-subscription placement once and then clears it.
        /// </summary>
        private bool PostSubscriptionOnDemand { get; set; }

        /// <summary>
        /// Transaction currently being validated. FinaliseSubscription resets it to empty.
        /// </summary>
        private string ProcessingTransactionId { get; set; }

    #endregion

        #region Balance Properties

        /// <summary>
        /// A subscription the backend reports as on hold, kept apart from SubscribedOffers. It
        /// changes only through SetOnHoldSubscription, which raises OnOnHoldSubscriptionChanged.
        /// </summary>
        public SubscribedOffer OnHoldSubscribedOffer { get; private set; }

        #endregion

    #region Init, Request and Parsing Setup

    /// <summary>
    /// Outcome codes. ValidateRequest yields None, WebRequestNull, ResponseDataEmpty, ResponseRetry
    /// (HTTP 408 only), WebserviceFailed and WebserviceError. ResponseDataNoData and
    /// SteamSubscriptionNotFound are set directly while loading the catalogue. Their numeric values
    /// are shown to non-developer users in error popups.
    /// </summary>
    public enum eErrorSetup
    {
        None,
        WebRequestNull,
        ResponseDataEmpty,
        ResponseDataNoData,
        ResponseRetry,
        WebserviceFailed,
        WebserviceError,
        SteamSubscriptionNotFound,
    }

    /// <summary>
    /// Last error from loading or converting the catalogue. RequestData, OnSubscriptionRequestData
    /// and ConvertCoinPacksToSubscriptions write it.
    /// </summary>
    public eErrorSetup ErrorSetup { get; private set; }

    public string ErrorSetupMessage { get; private set; }

    /// <summary>
    /// Last error from fetching subscribed offers, written on every call to
    /// OnProcessSubscribedOffer.
    /// </summary>
    public eErrorSetup ErrorGet { get; private set; }

    public string ErrorGetMessage { get; private set; }

    /// <summary>
    /// Starts the presence hookup without awaiting it. The hint handler is attached only once the
    /// client exists.
    /// </summary>
    public void Awake()
    {
        InitPresenceServer().Forget();
    }

    /// <summary>
    /// Returns null when subscriptions are disabled, so callers must handle null as well as an
    /// empty list. The catalogue is cleared before the request is awaited, so HasSubscriptionOffers
    /// reads false until the response is parsed. On a failed request the same, now empty, list is
    /// returned.
    /// </summary>
    public async UniTask<List<SubscriptionOffer>> RequestData()
    {
        if (!RestrictedEntries.SubscriptionSettings.Enabled)
        {
            return null;
        }

        SubscriptionOffers.Clear();

        var request = WebServices.SubscriptionRequestData();

        await request.ToUniTask();
        OnSubscriptionRequestData(request);

        return SubscriptionOffers;
    }

    private void OnSubscriptionRequestData(IWebRequest request)
    {
        // The error code and message are stored on the component so UI code can read them after
        // the request.
        ErrorSetup = ValidateRequest(request, out var errorMsg);
        ErrorSetupMessage = errorMsg;

        if (ErrorSetup != eErrorSetup.None)
        {
            LogService.LogError($"Error - unable to process subscription packs : Error:{ErrorSetup} - ErrorMsg:{ErrorSetupMessage ?? "None"} - Status:{request.StatusCode}");

            return;
        }

        // Each pack becomes a SubscriptionOffer. Packs whose tier is None are skipped, and only
        // the first pack per tier is kept. For example, packs with tiers [Tier1, Tier2, Tier1,
        // None] yield two offers.
        if (request.ResponseData.GetValidEntry("packs", out Dictionary<string, object>[] offers) &&
            offers is { Length: > 0 })
        {
            foreach (var offer in offers)
            {
                var newOffer = new SubscriptionOffer(offer);

                if (newOffer.Tier != eSubscriptionTier.None && SubscriptionOffers.Find(x => x.Tier == newOffer.Tier) == null)
                {
                    SubscriptionOffers.Add(newOffer);
                }
            }

            return;
        }

        // Reached when the "packs" entry is missing or empty. The catalogue stays empty and later
        // store setup calls become no-ops.
        ErrorSetup = eErrorSetup.ResponseDataNoData;
        LogService.LogError($"Error - unable to process subscription packs : {ErrorSetup}");
    }

    /// <summary>
    /// Registers each catalogue offer with the builder as a Subscription product, using UniqueID as
    /// the product id and ProductID as the id for the given store. SubscriptionsReady is cleared so
    /// waiting tasks block until AttachProducts runs. With an empty catalogue nothing is registered
    /// and the flag is left unchanged.
    /// </summary>
    public void InitialiseList(ConfigurationBuilder builder, string storeName)
    {
        if (SubscriptionOffers == null || SubscriptionOffers.Count == 0)
        {
            return;
        }

        LogService.Log(DebugPage, "Subscription - InitialiseList", Color.yellow);

        SubscriptionsReady = false;

        foreach (var offers in SubscriptionOffers)
        {
            builder.AddProduct(offers.UniqueID, ProductType.Subscription, new IDs { { offers.ProductID, storeName } });
        }
    }

    /// <summary>
    /// Prepares a product refresh. All subscription products are first removed from the
    /// controller's product set. A definition is then added to the hashset for each offer whose
    /// store-specific id is not found in that set, and SubscriptionsReady is cleared whenever one
    /// is added.
    /// </summary>
    public void GenerateRefreshProductList(IStoreController controller, HashSet<ProductDefinition> hashset)
    {
        LogService.Log(DebugPage, "Subscription - GenerateRefreshProductList", Color.yellow);

        RemoveAllSubscriptionProducts(controller);

        foreach (var offer in SubscriptionOffers)
        {
            var product = controller.products.set.FirstOrDefault(product => product.definition.storeSpecificId == offer.ProductID);
            if (product != null)
            {
                continue;
            }

            SubscriptionsReady = false;
            hashset.Add(new ProductDefinition(offer.UniqueID, offer.ProductID, ProductType.Subscription));
        }
    }

    /// <summary>
    /// Iterates the products.all array while removing from products.set, so removal never changes
    /// the collection being enumerated.
    /// </summary>
    private static void RemoveAllSubscriptionProducts(IStoreController controller)
    {
        var products = controller.products.all;
        if (products == null || products.Length == 0)
        {
            return;
        }

        foreach (var product in products)
        {
            if (product.definition.type == ProductType.Subscription)
            {
                controller.products.set.Remove(product);
            }
        }
    }

    /// <summary>
    /// Runs after the store has products. Each offer is bound to its store Product, looked up by
    /// UniqueID, and to the Apple extensions, and HasSubscriptionReceipt is recomputed along the
    /// way. Offers without a store product keep their previous binding. Returns null when the
    /// catalogue is empty, otherwise the catalogue itself.
    /// </summary>
    public List<SubscriptionOffer> AttachProducts(IAppleExtensions extensions)
    {
        if (SubscriptionOffers == null || SubscriptionOffers.Count == 0)
        {
            return null;
        }

        // The old value is kept before the reset so a change from true to false can be seen. For
        // example, true before and no receipts now, with two subscribed offers, triggers a backend
        // refetch.
        var hasOldReceipt = HasSubscriptionReceipt;
        HasSubscriptionReceipt = false;

        foreach (var offer in SubscriptionOffers)
        {
            // Uses the StoreController property, which must be assigned before this method is
            // called.
            var product = StoreController.products.WithID(offer.UniqueID);
            if (product == null)
            {
                continue;
            }

            offer.ItemProduct = product;
            offer.AppleExtensions = extensions;

            if (offer.ItemProduct.hasReceipt)
            {
                HasSubscriptionReceipt = true;
            }
        }

        // Has Receipt has resulted in a a change - so reprocess subscribed offers
        if (hasOldReceipt && !HasSubscriptionReceipt && SubscribedOffers.Count > 0)
        {
            RequestSubscribedOffers().Forget();
        }

        // Setting the flag here releases any task waiting in RevalidateSubscription or
        // ValidateSubscribedOffers.
        SubscriptionsReady = true;
        // Deferred downgrades are checked only after products are attached, because
        // ValidateDeferredPurchase reads ItemProduct receipts.
        LoadDeferredPurchase();

        return SubscriptionOffers;
    }

    /// <summary>
    /// Store controller assigned from outside. AttachProducts and ValidateSteamSubscription use it.
    /// </summary>
    public IStoreController StoreController { get; set; }

    #endregion
    
    #region Process Validation - HAS TO BE SYNCHRONOUS

    /// <summary>
    /// Raised by FinaliseSubscription after each validation. The argument is null when validation
    /// failed or no subscribed offer came back.
    /// </summary>
    public event Action<SubscribedOffer> SubscriptionPurchaseEventHandler;

        /// <summary>
        /// Must return synchronously to the store. A product without a receipt is reported Complete
        /// straight away. Otherwise validation starts as a fire-and-forget task and Pending is
        /// returned; the purchase is confirmed later by ConfirmPendingPurchase inside
        /// ValidateSteamSubscription.
        /// </summary>
        public PurchaseProcessingResult Validate(Product product,
             StoreFront.eMetricScope metricScope, bool userPurchased)
        {
            if (!product.hasReceipt)
            {
                LogService.LogError(DebugPage, "Validate: Subscription missing receipt");
                return PurchaseProcessingResult.Complete;
            }

            // Any on-hold subscription is cleared before the new purchase is processed. Its change
            // event fires only if one was set.
            SetOnHoldSubscription(null, false);

            var extraData = Services.StoreFront.GetExtraData(product, metricScope);

            ValidateSteamSubscription(product, extraData).Forget();

            return PurchaseProcessingResult.Pending;
        }

        /// <summary>
        /// Backend processing path with retries, reached from RevalidateSubscription. The offer is
        /// found by UniqueID. Store, TransactionID and Payload are read from the receipt JSON and
        /// stay empty strings when the receipt cannot be parsed.
        /// </summary>
        private async UniTask ValidateSubscription(Product product, Dictionary<string, object> extraData, bool delayPurchase = false)
        {
            LogService.Log(DebugPage, ZString.Format("Validate Subscription: STARTED : {0}", product.definition.storeSpecificId));

            var subscriptionOffer = SubscriptionOffers.Find(x => x.UniqueID == product.definition.id);
            if (subscriptionOffer == null)
            {
                LogService.LogError(DebugPage, ZString.Format("Error - Validate Subscription: product:{0} can't be found", product.definition.id));
                return;
            }

            product.receipt.TryGetJsonData(out Dictionary<string, object> receiptData);

            var store = string.Empty;
            var transactionID = string.Empty;
            var payload = string.Empty;

            if (receiptData != null && receiptData.Count > 0)
            {
                receiptData.GetValidEntry("Store", out store);
                receiptData.GetValidEntry("TransactionID", out transactionID);
                receiptData.GetValidEntry("Payload", out payload);
            }

            //We need to check if we already have this information in the database
            //So we don't get it added multiple times, due to us re-calling the purchase
            if (CheckSubscriptionIsNew(product, payload))
            {
                // ProcessingData blocks RequestSubscribedOffers until FinaliseSubscription clears
                // it. The tracked id is the Apple original transaction id when present, otherwise
                // the product's transaction id.
                ProcessingData = true;
                ProcessingTransactionId = string.IsNullOrEmpty(product.appleOriginalTransactionID) ? product.transactionID : product.appleOriginalTransactionID;

                var appleOriginalTransactionID = product.appleOriginalTransactionID;

                IWebRequest request;
                eErrorSetup error;
                string errorMsg;

                // just in case we have failed
                var attemptCount = 0;
                
                // Only a 408 response loops. Any other result, success or failure, ends the loop
                // at once. After the fourth consecutive 408, the loop ends and ResponseRetry is
                // passed on as the error.
                while (true)
                {
                    request = WebServices.SubscriptionProcessData(store, transactionID, appleOriginalTransactionID, payload, subscriptionOffer.Signature, extraData);
                    await request.ToUniTask();
                    
                    error = ValidateRequest(request, out errorMsg);
                    if (error != eErrorSetup.ResponseRetry)
                    {
                        break;
                    }

                    // attemptCount goes 1, 2, 3 before the three waits, and reaching 4 ends the
                    // loop.
                    attemptCount++;
                    if (attemptCount > RetryCount)
                    {
                        break;
                    }

                    // add some delay to give the transaction time to catch up
                    await UniTask.Delay(TimeSpan.FromSeconds(RetryWaitTime * attemptCount));
                }
                
                // request, error and errorMsg here come from the last attempt only.
                await FinaliseSubscription(subscriptionOffer, request, error, errorMsg);
            }
            else
            {
                LogService.Log(DebugPage, ZString.Format("Duplicate Subscription - Id:{0} - Transaction Id:{1} - Original Transaction Id:{2}",
                    product.definition.storeSpecificId, product.transactionID, product.appleOriginalTransactionID));
            }

            // The spinner keyed by the storefront object is popped on both the new and the
            // duplicate branch.
            Services.UIManager.PopSpinner(Services.StoreFront.gameObject);

            // Waits for the reward panels and any badge panel to close before the store UI is
            // refreshed. AwardFuture is the future from the latest reward flow.
            if (AwardFuture != null)
            {
                await AwardFuture.ToUniTask();
            }

            Panel_Store.RefreshSubscriptionUI();
            LogService.Log(DebugPage, "Validate Subscription : FINISHED");
        }

        
        /// <summary>
        /// On success it fetches and applies the balance, reloads subscribed offers, shows rewards,
        /// records the subscription timestamp and resets the banner flag and storefront refresh. On
        /// failure it shows the error popup. Both paths raise SubscriptionPurchaseEventHandler and
        /// clear the processing state, so ProcessingData is released only once this has run.
        /// </summary>
        private async UniTask FinaliseSubscription(SubscriptionOffer subscriptionOffer, IWebRequest request, eErrorSetup error, string errorMsg)
        {
            SubscribedOffer subscribedOffer = null;

            if (error == eErrorSetup.None)
            {
                
                // The balance is awaited before subscribed offers are reloaded, so the updated
                // balance is applied before the reward flow starts.
                var balanceRequest = WebServices.GetBalance();
                await balanceRequest.ToUniTask();
                
                OnUpdateBalance(balanceRequest);

                subscribedOffer = await ProcessSteamSubscriptionResponse();
                Services.UserStats.UpdateMostRecentSubscriptionTimestamp();

                GARRAREX.ConfigurationClasses.IAPUpsellConfig.ResetAdvertBannerFlag();
                Services.StoreFront.ResetRefresh();
            }
            else
            {
                DisplayValidateSubscriptionError(request, error, errorMsg);
            }

            SubscriptionPurchaseEventHandler?.AttemptInvoke(subscribedOffer);

            ProcessingData = false;
            ProcessingTransactionId = string.Empty;
        }

        /// <summary>
        /// Returns true whatever the product and payload, so ValidateSubscription always takes the
        /// processing branch.
        /// </summary>
        private bool CheckSubscriptionIsNew(Product product, string payload)
        {
            return true;
        }

        
        /// <summary>
        /// A 208 status is only logged, with no popup. For other failures, non-developer accounts
        /// see the status code and the error's numeric value. For example, a 500 response gives
        /// "SC:500-5" because WebserviceFailed is the sixth member. Developer accounts see the enum
        /// name and the raw message, or "null" when it is empty.
        /// </summary>
        private static void DisplayValidateSubscriptionError(IWebRequest request, eErrorSetup error, string errorMsg)
        {
            var statusCode = request.StatusCode;
            if (statusCode == 208)
            {
                LogService.Log(DebugPage, $"Validate Subscription Error - {statusCode} - {errorMsg}");
                return;
            }

            var debugMsg = !Services.User.DeveloperAccount ?
                $"{LocalisationKeys.SubscriptionErrorProcessSubscription.Localise()}\n\nSC:{statusCode}-{(int)error}" :
                $"{LocalisationKeys.SubscriptionErrorProcessSubscription.Localise()}\n\nSC:{statusCode}-{error} Error:{(string.IsNullOrEmpty(errorMsg) ? "null" : errorMsg)}";

            PopupController.Show(PopupDataFactory.GetMessage(
                LocalisationKeys.SubscriptionErrorTitle.Localise(),
                debugMsg,
                LocalisationKeys.Ok.Localise()));
        }
        
        #endregion
        
        /// <summary>
        /// Acts only when subscriptions are enabled and the backend returned no subscribed offers.
        /// It waits for store products to be attached, then resubmits the first store-subscribed
        /// product through ValidateSubscription. This lets a store receipt with no backend record
        /// be sent again; the caller does not wait for that submission.
        /// </summary>
        private async UniTask RevalidateSubscription()
        {
            LogService.Log("RevalidateSubscription");

            if (RestrictedEntries.SubscriptionSettings.Enabled && SubscribedOffers.Count <= 0)
            {
                await UniTask.WaitUntil(() => SubscriptionsReady);
                var product = GetCurrentSubscription()?.ItemProduct;
                if (product != null && CheckObfuscatedUserIdMatch(product))
                {
                    LogService.Log(DebugPage, ZString.Format("Revalidate Subscription : STARTED : {0}", product.definition.storeSpecificId));
                    ValidateSubscription(product, Services.StoreFront.GetExtraData(product, StoreFront.eMetricScope.Store)).Forget();
                }
            }
        }

        /// <summary>
        /// Handles a response carrying a single "subscription" entry and returns null when that
        /// entry is missing or empty. An existing entry with the same SubscriptionId is replaced.
        /// The new offer is added only when active, and then gets its ownership check, expiry
        /// callback, inventory items, reward display and user tier.
        /// </summary>
        private SubscribedOffer ProcessSubscriptionResponse(SubscriptionOffer subscriptionOffer, IDictionary<string, object> responseData)
        {
            LogService.Log(DebugPage, "ProcessSubscriptionResponse");

            if (!responseData.GetValidEntry("subscription", out Dictionary<string, object> subscriptionData) ||
                    subscriptionData == null || subscriptionData.Count == 0)
            {
               return null;
            }

            if (subscriptionOffer.ItemProduct.hasReceipt == true)
            {
                HasSubscriptionReceipt = true;
            }

            var subscribedOffer = new SubscribedOffer(subscriptionData) { SubscriptionOffer = subscriptionOffer };

            var subscribeId = subscribedOffer.SubscriptionId;
            LogService.Log(DebugPage, ZString.Format("Process Subscribed Offer: Id:{0} - Status:{1}", subscribeId, subscribedOffer.Status));

            var existingSubscribedOffer = SubscribedOffers.Find(subbed => subbed.SubscriptionId == subscribedOffer.SubscriptionId);
            if (existingSubscribedOffer != null)
            {
                LogService.Log(DebugPage, ZString.Format("Subscribed Offer Removed: Id:{0}", subscribedOffer.SubscriptionId));

                // The old entry's timer is stopped and its temporary items removed before it is
                // dropped, so no stale expiry fires. The items are granted again below if the new
                // state is active.
                existingSubscribedOffer.StopExpireCheck();
                InventoryRemove(existingSubscribedOffer.SubscriptionOffer);

                SubscribedOffers.Remove(existingSubscribedOffer);
            }

            // do not add if it's not active
            if (!subscribedOffer.IsActive())
            {
                // An inactive update still removes the earlier entry above, so a lapsed
                // subscription disappears from SubscribedOffers. An on-hold one is kept and
                // validated as OnHoldSubscribedOffer.
                if (subscribedOffer.IsOnHold())
                {
                    SetOnHoldSubscription(subscribedOffer, true);
                }

                return null;
            }

            SubscribedOffers.Add(subscribedOffer);

            subscribedOffer.ValidateOwnership();
            // When the expiry time passes, OnSubscribedOfferExpiredAt triggers a fresh fetch from
            // the backend.
            subscribedOffer.CheckExpiredAt(OnSubscribedOfferExpiredAt);

            InventoryAdd(subscriptionOffer);

            ProcessSubscribedClaimRewards(subscribedOffer, true);
            Services.User.SetSubscriptionTier(subscribedOffer.SubscriptionOffer.Tier);

            return subscribedOffer;
        }

        /// <summary>
        /// Persistent and temporary items are merged into one inventory update. For example,
        /// persistent [a] and temporary [b, c] send [a, b, c] in a single call. Nothing is sent
        /// when the offer is null or has no items.
        /// </summary>
        private static void InventoryAdd(SubscriptionOffer offer)
        {
            if (offer != null)
            {
                var items = new List<string>();

                if (offer.PersistentGives?.HasItems == true)
                {
                    items.AddRange(offer.PersistentGives.Items);
                }

                if (offer.TemporaryGives?.HasItems == true)
                {
                    items.AddRange(offer.TemporaryGives.Items);
                }

                if (items.Count > 0)
                {
                    Services.User.UpdateInventoryItems(items.ToArray());
                }
            }
        }

        /// <summary>
        /// Only temporary items are taken away, so persistent items stay owned after the
        /// subscription ends.
        /// </summary>
        private static void InventoryRemove(SubscriptionOffer offer)
        {
            if (offer?.TemporaryGives == null || !offer.TemporaryGives.HasItems)
            {
                return;
            }

            foreach (var item in offer.TemporaryGives.Items)
            {
                Services.User.RemoveOwnedItem(item);
            }
        }
        #region Reward

        /// <summary>
        /// With no offer passed, it uses the first active subscribed offer, or returns null if
        /// there is none. Claim acknowledgement starts without waiting, then the rewards are
        /// displayed. The returned future completes when the reward flow ends, or is null when
        /// there were no rewards to show.
        /// </summary>
        public GARRAREX.Async.Future ProcessSubscribedClaimRewards(SubscribedOffer subscribedOffer = null, bool firstTime = false)
        {
            if (subscribedOffer == null)
            {
                if (SubscribedOffers.Count == 0)
                {
                    return null;
                }

                foreach (var offer in SubscribedOffers.Where(offer => offer.IsActive()))
                {
                    subscribedOffer = offer;
                    break;
                }

                if (subscribedOffer == null)
                {
                    return null;
                }
            }

            // Acknowledgement runs alongside the reward panel. Its result is reported through
            // OnSubscriptionClaimChanged, not through the returned future.
            ProcessClaimIds(subscribedOffer).Forget();

            return DisplayClaimRewards(subscribedOffer, firstTime);
        }

        /// <summary>
        /// Returns null when the claim reward produces no award data. Otherwise it may prepend an
        /// image card, picks out a badge, pushes the award panel and replaces AwardFuture with a
        /// new future. The new future is completed by PostRewardFlowCompleted.
        /// </summary>
        private Future DisplayClaimRewards(SubscribedOffer subscribedOffer, bool firstTime = false)
        {
            LogService.Log(DebugPage, "DisplayClaimRewards - Start");

            var awardData = subscribedOffer?.ClaimReward?.GenerateAwardData(null, true, true, RewardBackgroundURL);
            if (awardData == null || awardData.Count == 0)
            {
                return null;
            }

            LogService.Log(DebugPage, "DisplayClaimRewards - Has Award Data");

            PostSubscriptionOnDemand = firstTime;

            var tierColor = GetSubscriptionTierColor(subscribedOffer.Tier);
            // The title key depends on firstTime, and {VALUE} is replaced with the tier's hex
            // colour. For example, Tier2 inserts "#A7A1AC" into the localised text.
            var key = firstTime ? "Reward_SubscriptionTitle_New" : "Reward_SubscriptionTitle_Existing";
            var msg = Localisation.GetText(key).Replace("{VALUE}", tierColor);
            var url = subscribedOffer.GetClaimImageURL();

            // The image card is added at index 0 only when the offer has a claim image URL, so it
            // is shown before the other awards.
            if (!string.IsNullOrWhiteSpace(url))
            {
                var imageData = new BaseClaimData.RewardUI
                {
                    MessageText = msg,
                    ImageURL = url,
                    BaseImageURL = url,
                    EffectColour = UIUtils.GetColourFromHTML(Color.white,  tierColor),
                    ImageDimension = 700,
                };

                awardData.Insert(0, new CustomClaimData(imageData, RewardBackgroundURL) { ShadowType = BaseClaimData.Shadow.Glow });
            }

            // Stops at the first badge claim with a non-null item. A badge claim whose item is
            // null sets BadgeItem to null and the search continues.
            foreach (var data in awardData)
            {
                if (data is BadgeClaimData badgeClaim)
                {
                    BadgeItem = badgeClaim.BadgeItem;
                    if (BadgeItem != null)
                    {
                        break;
                    }
                }
            }

            // ShowEquipBadgeScreen is passed as the award panel's completion callback, so the
            // badge step follows the award panel.
            Services.UIManager.Push<Panel_AwardItem>().Initialise(LocalisationKeys.RewardAnnouncementTitle.Localise(), awardData, ShowEquipBadgeScreen);

            AwardFuture = Future.Create();
            return AwardFuture;
        }

        public Future AwardFuture { get; private set; }

        /// <summary>
        /// Completes the flow at once when there is no badge or the badge is already selected.
        /// Otherwise it opens the equip-badge panel and completes the flow when that panel is
        /// destroyed.
        /// </summary>
        private void ShowEquipBadgeScreen()
        {
            if (BadgeItem == null)
            {
                PostRewardFlowCompleted();
                return;
            }

            if (Services.BadgesManager.SelectedBadge == BadgeItem.ID)
            {
                PostRewardFlowCompleted();
                return;
            }

            var equipBadgeSettings = new Panel_EquipBadge.Settings()
            {
                Badge = BadgeItem,
                ApplyBadgeText = LocalisationKeys.BadgeScreen2Question.Localise(),
                ApplyBadgeButtonText = LocalisationKeys.Yes.Localise(),
                ApplyLaterButtonText = LocalisationKeys.BadgeScreen2Later.Localise(),
                ApplyLaterButtonBackgroundColour = "#232323",
                BadgeAppliedMessage = LocalisationKeys.BadgeScreen3Congratulations.Localise(),
                ContinueButtonText = LocalisationKeys.ContinueButton.Localise(),
                AvatarMood = Person.eMood.Happy,
                AvatarEffectColour = "#FFE05FFF",
                BackgroundURL = RewardBackgroundURL,
            };

            var panel = Services.UIManager.Push<Panel_EquipBadge>();
            panel.SetupPanel(string.Empty, 0, equipBadgeSettings);
            panel.OnPanelDestroyedCallback = PostRewardFlowCompleted;

            // Cleared so a later reward flow without a badge does not offer this one again.
            BadgeItem = null;
        }

        /// <summary>
        /// Does nothing unless the offer has claim ids. A request failure or a response without
        /// subscription data marks the claim as failed. Success applies the returned data and
        /// raises OnSubscriptionClaimChanged with false.
        /// </summary>
        private async UniTask ProcessClaimIds(SubscribedOffer subscribedOffer)
        {
            if (subscribedOffer.HasClaimIds)
            {
                var request = WebServices.SubscriptionAcknowledgeClaim(subscribedOffer);
                await request.ToUniTask();

                var error = ValidateRequest(request, out var msg);
                if (error != eErrorSetup.None)
                {
                    LogService.Log($"Error - unable to acknowledge claim ids : Error:{error} - ErrorMsg:{msg ?? "None"} - Status:{request.StatusCode}");
                    subscribedOffer.ValidateClaimFailed();
                }
                else if (!request.ResponseData.GetValidEntry("subscription", out Dictionary<string, object> subscriptionData) || subscriptionData is not { Count: > 0 })
                {
                    LogService.LogError("Error - process claim ids missing subscription data");
                    subscribedOffer.ValidateClaimFailed();
                }
                else
                {
                    subscribedOffer.ValidateClaimData(subscriptionData);
                    OnSubscriptionClaimChanged?.AttemptInvoke(false);
                }
            }
        }

        /// <summary>
        /// Completes AwardFuture, which releases validation tasks waiting on it. It then shows the
        /// post-subscription on-demand placement once if the rewards were for a first-time
        /// purchase.
        /// </summary>
        private void PostRewardFlowCompleted()
        {
            AwardFuture.Complete();

            if (PostSubscriptionOnDemand)
            {
                PostSubscriptionOnDemand = false;
                Services.Main.OnDemandManager.ShowPlacement(OnDemandManager.ePlacement.Post_Subscription);
            }
        }

        /// <summary>
        /// Raised with true by RequestSubscribedOffers when any offer still has unacknowledged
        /// claim ids, and with false after an acknowledgement succeeds.
        /// </summary>
        public Action<bool> OnSubscriptionClaimChanged;

        #endregion
        #region Upgrade Google
            /// <summary>
            /// Returns false for any input.
            /// </summary>
            public static bool UpdateGoogleSubscription(SubscriptionOffer currentSubscription, SubscriptionOffer newSubscription,
                IExtensionProvider provider)
            {
                return false;
            }

            /// <summary>
            /// Compares tiers by enum value. The same or a higher tier is charged immediately with
            /// a prorated price, and a lower tier is deferred. For example, Tier1 to Tier3 is
            /// immediate and Tier3 to Tier1 is deferred.
            /// </summary>
            private static GooglePlayProrationMode GetGoogleUpgradeMode(SubscriptionOffer currentSubscription,
                SubscriptionOffer newSubscription)
            {
                return currentSubscription.Tier <= newSubscription.Tier
                    ? GooglePlayProrationMode.ImmediateAndChargeProratedPrice
                    : GooglePlayProrationMode.Deferred;
            }

        #endregion
        #region Downgrades

            /// <summary>
            /// Outcomes of OnAppleSubscriptionDeferredListener. Only Pending records a downgrade.
            /// </summary>
            public enum eAppleDowngrade
            {
                Pending,
                IncorrectReason,
                IncorrectProduct
            }

            /// <summary>
            /// A failed purchase counts as a pending downgrade only when the reported product
            /// matches the product's id and the reason is DuplicateTransaction. A null or different
            /// product gives IncorrectProduct, and any other reason gives IncorrectReason.
            /// </summary>
            public eAppleDowngrade OnAppleSubscriptionDeferredListener(Product product, Product downgradeProduct, PurchaseFailureReason reason)
            {
                if (downgradeProduct == null)
                {
                    return eAppleDowngrade.IncorrectProduct;
                }

                if (downgradeProduct.definition.id != product.definition.id)
                {
                    return eAppleDowngrade.IncorrectProduct;
                }

                if (reason != PurchaseFailureReason.DuplicateTransaction)
                {
                    return eAppleDowngrade.IncorrectReason;
                }

                OnSubscriptionDeferredListener(product.definition.storeSpecificId);
                return eAppleDowngrade.Pending;
            }

            /// <summary>
            /// Looks up the offer by store-specific id. An unknown id is logged and leaves
            /// DowngradeOffer null. A known one is saved for the current user, announced in a popup
            /// with the tier name, and the store UI is refreshed.
            /// </summary>
            public void OnSubscriptionDeferredListener(string storeSpecificId)
            {
                DowngradeOffer = GetSubscription(storeSpecificId);
                if (DowngradeOffer == null)
                {
                    LogService.LogError(DebugPage, ZString.Format("Error - OnSubscriptionDeferredListener - unable to find product: {0}", storeSpecificId));

                    return;
                }

                SaveDeferredPurchase(storeSpecificId);

                State_Subscription.DisplayPopup(LocalisationKeys.SubscriptionDowngradeRenewal.Localise().Replace("{TIER}", DowngradeOffer.Name));

                Panel_Store.RefreshUI();
            }

            /// <summary>
            /// PlayerPrefs holds one JSON map from SouqaID to a store-specific id, so each account
            /// on the device keeps its own pending downgrade. An empty id removes the current
            /// user's entry, and the whole key is deleted when the map becomes empty. For example,
            /// a map with one entry for this user becomes empty, so the key is deleted.
            /// </summary>
            private static void SaveDeferredPurchase(string storeSpecificId)
            {
                var playerPref = PlayerPrefs.GetString(PlayerPrefKeys.SubscriptionDowngradeKey);
                Dictionary<string, object> downgradeOffers;

                if (string.IsNullOrEmpty(playerPref))
                {
                    downgradeOffers = new Dictionary<string, object>();
                }
                else
                {
                    playerPref.TryGetJsonData(out downgradeOffers);
                }

                var souqaID = Services.User.SouqaID;
                if (string.IsNullOrEmpty(storeSpecificId))
                {
                    if (!downgradeOffers.ContainsKey(souqaID))
                    {
                        return;
                    }

                    downgradeOffers.Remove(souqaID);
                }
                else
                {
                    downgradeOffers[souqaID] = storeSpecificId;
                }

                if (downgradeOffers.Count > 0)
                {
                    PlayerPrefs.SetString(PlayerPrefKeys.SubscriptionDowngradeKey, downgradeOffers.GetJsonString());
                }
                else
                {
                    PlayerPrefs.DeleteKey(PlayerPrefKeys.SubscriptionDowngradeKey);
                }

                PlayerPrefs.Save();
            }

            /// <summary>
            /// Called from AttachProducts. An in-memory downgrade is revalidated directly.
            /// Otherwise the current user's entry is loaded from PlayerPrefs, and entries that are
            /// missing, unparsable or not strings are ignored before validation.
            /// </summary>
            private void LoadDeferredPurchase()
            {
                if (DowngradeOffer != null)
                {
                    ValidateDeferredPurchase();
                    return;
                }

                if (!PlayerPrefs.HasKey(PlayerPrefKeys.SubscriptionDowngradeKey))
                {
                    return;
                }

                var playerPref = PlayerPrefs.GetString(PlayerPrefKeys.SubscriptionDowngradeKey);
                if (string.IsNullOrEmpty(playerPref))
                {
                    return;
                }

                playerPref.TryGetJsonData(out Dictionary<string, object> downgradeOffers);
                if (downgradeOffers == null)
                {
                    return;
                }

                var souqaID = Services.User.SouqaID;
                if (!downgradeOffers.ContainsKey(souqaID))
                {
                    return;
                }

                if (!(downgradeOffers[souqaID] is string))
                {
                    return;
                }

                var outOffer = downgradeOffers[souqaID] as string;
                if (outOffer != null)
                {
                    DowngradeOffer = GetSubscription(outOffer);
                }

                ValidateDeferredPurchase();
            }

            /// <summary>
            /// Clears the saved downgrade once the downgrade product has a receipt. It also clears
            /// it when there is no current subscription, or when the current subscription's
            /// cancelled state is anything other than False, so Unsupported also clears it.
            /// </summary>
            private void ValidateDeferredPurchase()
            {
                if (DowngradeOffer == null)
                {
                    return;
                }

                if (DowngradeOffer.ItemProduct.hasReceipt)
                {
                    SaveDeferredPurchase(string.Empty);
                    DowngradeOffer = null;
                    return;
                }

                var currentOffer = GetCurrentSubscription();
                if (currentOffer == null || currentOffer.GetSubscriptionInfo().isCancelled() != Result.False)
                {
                    SaveDeferredPurchase(string.Empty);
                    DowngradeOffer = null;
                }
            }

            /// <summary>
            /// The lower-tier offer waiting for the current period to end. It is set by the
            /// deferred listeners or loaded from PlayerPrefs.
            /// </summary>
            public SubscriptionOffer DowngradeOffer { get; private set; }

        #endregion

        #region Balance Request / Response

            /// <summary>
            /// Matches by tier, not by id. A null offer returns null.
            /// </summary>
            public SubscribedOffer GetSubscribedOffer(SubscriptionOffer subscriptionOffer)
            {
                return subscriptionOffer == null ? null : SubscribedOffers.FirstOrDefault((offer) => offer.Tier == subscriptionOffer.Tier);
            }

            /// <summary>
            /// Filters on IsActive again because an entry's status can change after it was added.
            /// </summary>
            public SubscribedOffer GetSubscribedOffer()
            {
                return SubscribedOffers.FirstOrDefault(offer => offer.IsActive());
            }

            /// <summary>
            /// Returns at once while another fetch or validation holds ProcessingData. The
            /// development environment uses the reprocess endpoint and other environments the get
            /// endpoint. On-hold state is cleared before parsing, so only the response can set it
            /// again; a failed request leaves it cleared.
            /// </summary>
            public async UniTask RequestSubscribedOffers(bool showSpinner = false, bool updateBalance = false)
            {
                if (ProcessingData)
                {
                    return;
                }

                LogService.Log(DebugPage, "RequestSubscribedOffers");

                ProcessingData = true;

                if (showSpinner)
                {
                    Services.UIManager.PushSpinner("Subscription");
                }

                var request = WebServices.Environment == Environment.DevelopmentEnvironment ? WebServices.SubscriptionReprocess() : WebServices.SubscriptionGet();

                await request.ToUniTask();

                SetOnHoldSubscription(null, false);
                await OnProcessSubscribedOffer(request, true);
                // Revalidation runs without being awaited. It waits for store readiness itself and
                // acts only when no subscribed offers were found.
                RevalidateSubscription().Forget();

                if (SubscribedOffers.Any(offer => offer.HasClaimIds))
                {
                    OnSubscriptionClaimChanged?.AttemptInvoke(true);
                }

                if (showSpinner)
                {
                    Services.UIManager.PopSpinner("Subscription");
                }

                if (SubscribedOffers.Count == 0)
                {
                    // With no subscriptions, the user tier is reset to None only when the
                    // "subscription.backend_account" setting reads false.
                    Services.Configuration.GetValue("subscription.backend_account", out bool subscriptionEnabled);
                    if (!subscriptionEnabled)
                    {
                        Services.User.SetSubscriptionTier(eSubscriptionTier.None);
                    }
                }
                else
                {
                    if (updateBalance)
                    {
                        // The balance request is not awaited. OnUpdateBalance runs when it
                        // finishes.
                        WebServices.GetBalance().OnFinished = OnUpdateBalance;
                    }
                }

                // ProcessingData is reset here on every path after the guard, including after
                // errors handled inside OnProcessSubscribedOffer.
                ProcessingData = false;
            }

            /// <summary>
            /// Only responses with status 200 update the balance. Any other result is ignored.
            /// </summary>
            private static void OnUpdateBalance(IWebRequest request)
            {
                if (request != null && request.StatusCode == 200)
                {
                    Services.User.UpdateBalance(request.ResponseData);
                }
            }

            /// <summary>
            /// On a request error, SubscribedOffers is left untouched and the method returns.
            /// Otherwise every current entry is torn down and the list is rebuilt from
            /// "subscriptions". An empty response for a user who had no offers only pushes the
            /// ended notification, skipping validation and UI work.
            /// </summary>
            private async UniTask OnProcessSubscribedOffer(IWebRequest request, bool refreshUI)
            {
                ErrorGet = ValidateRequest(request, out var errorMsg);
                if (ErrorGet != eErrorSetup.None)
                {
                    ErrorGetMessage = errorMsg;
                    // Errors with an empty message are not logged. This covers a null request and
                    // an empty response body, because ValidateRequest leaves the message empty for
                    // those.
                    if (!string.IsNullOrEmpty(ErrorGetMessage))
                    {
                        LogService.LogError(DebugPage, ZString.Format("Error - unable to get subscribed offers : {0} - ({1})", ErrorGet, ErrorGetMessage ?? "None"));
                    }

                    return;
                }

                // Distinguishes a subscription that just ended from one that never existed, which
                // decides the early return below.
                var hadOffers = SubscribedOffers.Count > 0;
                if (hadOffers)
                {
                    foreach (var offer in SubscribedOffers)
                    {
                        offer.StopExpireCheck();
                        InventoryRemove(offer.SubscriptionOffer);
                    }

                    SubscribedOffers.Clear();
                }

                // go through the response and see what offers we have
                if (request.ResponseData.GetValidEntry("subscriptions", out Dictionary<string, object>[] subscriptions)
                    && subscriptions is { Length: > 0 })
                {
                    // Active and on-hold checks are independent. If several entries are on hold,
                    // the last one processed is kept.
                    foreach (var subscription in subscriptions)
                    {
                        var offer = new SubscribedOffer(subscription);
                        var subscriptionId = offer.SubscriptionId;
                        LogService.Log(DebugPage, ZString.Format("Subscribed Offer: Id:{0} - Status:{1}", subscriptionId, offer.Status));

                        if (offer.IsActive())
                        {
                            SubscribedOffers.Add(offer);
                        }
                        
                        if (offer.IsOnHold())
                        {
                            SetOnHoldSubscription(offer, false);
                        }
                    }
                }
                else
                {
                    LogService.Log(DebugPage, "User isn't subscribed to any offers");

                    // When the user did have offers, control falls through with an empty list into
                    // the else branch below, which refreshes the store and may push the ended
                    // notification.
                    if (!hadOffers)
                    {
                        PushNotificationSubscriptionEnded();
                        
                        return;
                    }
                }

                if (SubscribedOffers.Count > 0 || HasOnHoldSubscription())
                {
                    await ValidateSubscribedOffers();

                    if (refreshUI)
                    {
                        Panel_Store.RefreshSubscriptionUI();
                    }

                    // Stores the first offer's name and expiry so a later empty response can
                    // announce that the subscription ended.
                    SetNotificationKey(SubscribedOffers);
                }
                else
                {
                    if (refreshUI)
                    {
                        if (Services.GameStateManager.HasState<State_Subscription>())
                        {
                            Services.StoreFront.RequestStoreFront(true).Forget();
                        }
                        else
                        {
                            Services.StoreFront.ResetRefresh();
                        }

                        PushNotificationSubscriptionEnded();
                    }
                }
            }

            /// <summary>
            /// Waits until the catalogue is loaded and products are attached. Each subscribed offer
            /// is then relinked to the catalogue offer of the same tier, its ownership is checked,
            /// its expiry callback scheduled and its items granted. The on-hold offer is relinked
            /// and checked for ownership but gets no items.
            /// </summary>
            private async UniTask ValidateSubscribedOffers()
            {
                await UniTask.WaitUntil(HasSubscriptionOffers);
                await UniTask.WaitUntil(() => SubscriptionsReady);

                if (HasSubscribedOffers())
                {
                    foreach (var subscribedOffer in SubscribedOffers)
                    {
                        subscribedOffer.SubscriptionOffer = GetSubscription(subscribedOffer.Tier);

                        subscribedOffer.ValidateOwnership();
                        subscribedOffer.CheckExpiredAt(OnSubscribedOfferExpiredAt);

                        InventoryAdd(subscribedOffer.SubscriptionOffer);
                    }
                }

                if (HasOnHoldSubscription())
                {
                    OnHoldSubscribedOffer.SubscriptionOffer = GetSubscription(OnHoldSubscribedOffer.Tier);
                    OnHoldSubscribedOffer.ValidateOwnership();
                }
            }

            /// <summary>
            /// Expiry takes the same path as a presence hint, refetching subscriptions and updating
            /// the balance.
            /// </summary>
            private void OnSubscribedOfferExpiredAt(SubscribedOffer offer)
            {
                HintCallback(eHint.Subscription);
            }

            /// <summary>
            /// Remaining time on the first subscribed offer's expiry timer, as Interval minus
            /// Count. For example, Interval 3600 and Count 600 give 3000 in the timer's units.
            /// Returns null when there are no offers or no timer.
            /// </summary>
            public float? GetNextExpirationTime()
            {
                if (SubscribedOffers == null || SubscribedOffers.Count == 0)
                {
                    return null;
                }

                var expireTimer = SubscribedOffers[0].ExpireTimer;
                if (expireTimer != null)
                {
                    return expireTimer.Interval - expireTimer.Count;
                }

                return null;
            }

            /// <summary>
            /// Raised with true when an on-hold subscription is set, and with false when a set one
            /// is cleared.
            /// </summary>
            public Action<bool> OnOnHoldSubscriptionChanged;

        #endregion

        #region Presence Calls
        /// <summary>
        /// Polls until the presence client exists, then attaches HintCallback to it.
        /// </summary>
        private async UniTask InitPresenceServer()
        {
            await UniTask.WaitUntil(() => Services.Ref.Client.Exists);

            var client = Services.Client;
            client.HintCallback += HintCallback;
        }

        /// <summary>
        /// Reacts only to Subscription hints. The refetch is skipped while ProcessingData is set.
        /// </summary>
        private void HintCallback(eHint hint)
        {
            if (hint == eHint.Subscription)
            {
                RequestSubscribedOffers(updateBalance: true).Forget();
            }
        }

        #endregion

        #region Purchase Status
        /// <summary>
        /// CanPurchaseItem is an alias with the same value as Available.
        /// </summary>
        public enum ePurchaseStatus
        {
            Available,              // Offer available to be purchased
            CanPurchaseItem = Available,
            NotAvailable,           // Offer is not available
            NotCorrectUser,         // Offer was purchased with a different user
            NotCorrectDevice,       // Offer was purchased on an incorrect device

            NotCorrectAccount,      // Subscription processed but no entry
        }

        /// <summary>
        /// Compares the store's view with the backend's view. With no store-subscribed offer, the
        /// result is Available, or NotCorrectAccount when the backend still lists subscriptions.
        /// With one, a missing backend entry gives NotCorrectUser; otherwise the ownership value is
        /// mapped, and any ownership not listed gives NotAvailable.
        /// </summary>
        public ePurchaseStatus PurchaseStatus()
        {
            var subscriptionOffer = GetRecentSubscription();
            if (subscriptionOffer != null)
            {
                var subscribedOffer = subscriptionOffer.GetSubscribedOffer();
                if (subscribedOffer == null)
                {
                    return ePurchaseStatus.NotCorrectUser;
                }

                switch (subscribedOffer.Ownership)
                {
                    case SubscribedOffer.eOwnership.Valid:
                        return ePurchaseStatus.Available;

                    case SubscribedOffer.eOwnership.Invalid:
                        return ePurchaseStatus.NotCorrectUser;

                    case SubscribedOffer.eOwnership.InvalidPlatform:
                        return ePurchaseStatus.NotCorrectDevice;

                    default:
                        return ePurchaseStatus.NotAvailable;
                }
            }

            return SubscribedOffers.Count > 0 ? ePurchaseStatus.NotCorrectAccount : ePurchaseStatus.Available;
        }

        #endregion

        #region Getters/Setters

        /// <summary>
        /// First catalogue offer whose store info reports subscribed and not expired, in catalogue
        /// order.
        /// </summary>
        public SubscriptionOffer GetCurrentSubscription()
        {
            return SubscriptionOffers.FirstOrDefault(IsSubscribed);
        }

        /// <summary>
        /// Uses the same rule and order as GetCurrentSubscription.
        /// </summary>
        public SubscriptionOffer GetRecentSubscription()
        {
            return SubscriptionOffers.FirstOrDefault(IsSubscribed);
        }

        private SubscriptionOffer GetSubscription(eSubscriptionTier tier)
        {
            return SubscriptionOffers.Count == 0 ? null : SubscriptionOffers.FirstOrDefault(offer => offer.Tier == tier);
        }

        private SubscriptionOffer GetSubscription(string productId)
        {
            return SubscriptionOffers.Count == 0 ? null : SubscriptionOffers.FirstOrDefault(offer => offer.ProductID == productId);
        }

        /// <summary>
        /// Matches on the attached store product's store-specific id and returns None when no offer
        /// matches.
        /// </summary>
        private eSubscriptionTier GetSubscriptionTier(Product product)
        {
            var storeSpecificId = product.definition.storeSpecificId;
            foreach (var offers in SubscriptionOffers)
            {
                if (offers.ItemProduct.definition.storeSpecificId == storeSpecificId)
                {
                    return offers.Tier;
                }
            }

            return eSubscriptionTier.None;
        }

        public bool HasSubscriptionOffers()
        {
            return SubscriptionOffers.Count > 0;
        }

        private bool HasSubscribedOffers()
        {
            return SubscribedOffers.Count > 0;
        }

        /// <summary>
        /// True when any subscribed offer still has claim ids waiting for acknowledgement.
        /// </summary>
        public bool HasSubscribedClaimData()
        {
            return HasSubscribedOffers() && SubscribedOffers.Any(offer => offer.HasClaimIds);
        }

        private static SubscriptionInfo GetSubscriptionInfo(SubscriptionOffer offer)
        {
            return offer?.GetSubscriptionInfo();
        }

        /// <summary>
        /// Requires isSubscribed to be True and isExpired to be False. An Unsupported result for
        /// either counts as not subscribed.
        /// </summary>
        public static bool IsSubscribed(SubscriptionOffer offer)
        {
            if (offer == null)
            {
                return false;
            }

            var subscriptionInfo = GetSubscriptionInfo(offer);
            if (subscriptionInfo == null)
            {
                return false;
            }

            return subscriptionInfo.isSubscribed() == Result.True && subscriptionInfo.isExpired() == Result.False;
        }

        /// <summary>
        /// A null offer or missing store info counts as purchasable. Otherwise the offer is
        /// purchasable when not subscribed or when cancelled. For example, subscribed and cancelled
        /// gives true, and subscribed but not cancelled gives false.
        /// </summary>
        public static bool CanBePurchased(SubscriptionOffer offer)
        {
            if (offer == null)
            {
                return true;
            }

            var subscriptionInfo = GetSubscriptionInfo(offer);
            if (subscriptionInfo == null)
            {
                return true;
            }

            var isSub = subscriptionInfo.isSubscribed() == Result.True;
            var isCancelled = subscriptionInfo.isCancelled() == Result.True;

            return !isSub || isCancelled;
        }

        #endregion
        #region Helper Functions

        /// <summary>
        /// Checks are made in this order: null request, then a status other than 200, then an empty
        /// body, then an "error" entry in the body. For a status other than 200, the message comes
        /// from the error header, and 408 maps to ResponseRetry while every other status maps to
        /// WebserviceFailed. The message stays empty unless a header or an "error" entry supplies
        /// it.
        /// </summary>
        private static eErrorSetup ValidateRequest(IWebRequest request, out string errorMsg)
        {
            errorMsg = string.Empty;

            if (request == null)
            {
                return eErrorSetup.WebRequestNull;
            }

            if (request.StatusCode != 200)
            {
                errorMsg = ExtractErrorHeader(request);
                LogService.Log(DebugPage, ZString.Format("ValidateRequest:{0} - StatusCode:{1} - ErrorMsg:{2}", request.API, request.StatusCode, errorMsg));
                if (request.StatusCode == 408)
                {
                    return eErrorSetup.ResponseRetry;
                }

                return eErrorSetup.WebserviceFailed;
            }

            if (request.ResponseData != null && request.ResponseData.Count == 0)
            {
                return eErrorSetup.ResponseDataEmpty;
            }

            return request.ResponseData.GetValidEntry("error", out errorMsg) ? eErrorSetup.WebserviceError : eErrorSetup.None;
        }

        /// <summary>
        /// Returns the first value of the error response header. It returns "none" when there are
        /// no headers, the header is absent or its value list is empty.
        /// </summary>
        public static string ExtractErrorHeader(IWebRequest request)
        {
            if (request.ResponseHeaders == null || !request.ResponseHeaders.ContainsKey("x-norravik-error"))
            {
                return "none";
            }

            if (request.ResponseHeaders.TryGetValue("x-norravik-error", out var value) && value is { Count: > 0 })
            {
                return value[0];
            }

            return "none";
        }

        /// <summary>
        /// Tiers outside Tier1 to Tier3, including None, get black.
        /// </summary>
        private static string GetSubscriptionTierColor(eSubscriptionTier tier)
        {
            return tier switch
            {
                eSubscriptionTier.Tier1 => ColorBronze,
                eSubscriptionTier.Tier2 => ColorSilver,
                eSubscriptionTier.Tier3 => ColorGold,
                _ => "#000000",
            };
        }

        #endregion

        #region Debug Functions

        // ReSharper restore ConditionIsAlwaysTrueOrFalse

        private static bool CheckObfuscatedUserIdMatch(Product product)
        {
            // Accepts every product, so RevalidateSubscription resubmits whatever store
            // subscription is current.
            return true;
        }

        private static string GetObfuscatedUserIdFromProduct(Product product)
        {
            var jsonData = GetReceiptPayloadJsonData(product);
            if (jsonData == null || jsonData.Count == 0)
            {
                return string.Empty;
            }

            return !jsonData.GetValidEntry("obfuscatedAccountId", out string outValue) ? string.Empty : outValue;
        }

        /// <summary>
        /// Reads orderId from the inner receipt JSON and returns an empty string when the JSON or
        /// the field is missing.
        /// </summary>
        public static string GetOrderIdFromProduct(Product product)
        {
            var jsonData = GetReceiptPayloadJsonData(product);
            if (jsonData == null || jsonData.Count == 0)
            {
                return string.Empty;
            }

            return !jsonData.GetValidEntry("orderId", out string outValue) ? string.Empty : outValue;
        }

        /// <summary>
        /// Unwraps the receipt in three layers: the Unity receipt JSON, then its "Payload" string
        /// parsed as JSON, then that object's "json" string parsed as JSON. This matches the Google
        /// Play receipt layout in Unity IAP. Returns null as soon as any layer is missing or empty.
        /// </summary>
        private static Dictionary<string, object> GetReceiptPayloadJsonData(Product product)
        {
            if (product == null)
            {
                return null;
            }

            if (!product.hasReceipt)
            {
                return null;
            }

            product.receipt.TryGetJsonData(out Dictionary<string, object> receiptData);
            if (receiptData == null || receiptData.Count == 0)
            {
                return null;
            }

            receiptData.GetValidEntry("Payload", out string outValue);
            if (string.IsNullOrEmpty(outValue))
            {
                return null;
            }

            if (!outValue.TryGetJsonData(out Dictionary<string, object> jsonData) || jsonData == null || jsonData.Count == 0)
            {
                return null;
            }

            jsonData.GetValidEntry("json", out outValue);
            if (!outValue.TryGetJsonData(out jsonData) || jsonData == null || jsonData.Count == 0)
            {
                return null;
            }

            return jsonData;
        }

        #endregion

        #region Hold

        /// <summary>
        /// A null offer clears the on-hold state and raises false, but only if one was set. A
        /// non-null offer is ignored unless IsOnHold is true; it is then stored, optionally checked
        /// for ownership, and true is raised.
        /// </summary>
        private void SetOnHoldSubscription(SubscribedOffer offer, bool validate)
        {
            if (offer == null)
            {
                if (HasOnHoldSubscription())
                {
                    OnHoldSubscribedOffer = null;

                    OnOnHoldSubscriptionChanged?.AttemptInvoke(false);
                }
            }
            else
            {
                if (!offer.IsOnHold())
                {
                    return;
                }

                OnHoldSubscribedOffer = offer;
                if (validate)
                {
                    OnHoldSubscribedOffer.ValidateOwnership();
                }

                OnOnHoldSubscriptionChanged?.AttemptInvoke(OnHoldSubscribedOffer != null);
            }
        }

        public bool HasOnHoldSubscription()
        {
            return OnHoldSubscribedOffer != null;
        }

        #endregion

        #region Data Dump

        /// <summary>
        /// Logs every key, one tab deeper per level. String values that parse into a non-empty JSON
        /// object are expanded recursively instead of printed. Parse exceptions are swallowed, so
        /// such a string is logged as a plain value.
        /// </summary>
        public static void LogPrintDictionaryData(Dictionary<string, object> data, string tab = "\t")
        {
            foreach (var keyValuePair in data)
            {
                if (keyValuePair.Value is string dataString)
                {
                    try
                    {
                        dataString.TryGetJsonData(out Dictionary<string, object> outData);
                        if (outData != null && outData.Count > 0)
                        {
                            LogService.Log(DebugPage, ZString.Format("{0}:{1}", tab, keyValuePair.Key));
                            var newTab = ZString.Format("{0}\t", tab);
                            LogPrintDictionaryData(outData, newTab);
                            continue;
                        }
                    }
                    catch (Exception)
                    {
                        // do nothing
                    }
                }

                LogService.Log(DebugPage, ZString.Format("{0}:{1} - {2}", tab, keyValuePair.Key, keyValuePair.Value));
            }
        }

        /// <summary>
        /// Writes the same nested layout as LogPrintDictionaryData into a builder, for example
        /// "\tkey - value\n" for a plain entry. A null or empty dictionary returns the builder that
        /// was passed in, which may be null. The builder is created on first use and shared through
        /// the recursion.
        /// </summary>
        public static StringBuilder PrintDictionaryData(Dictionary<string, object> data, string tab = "\t", StringBuilder builder = null)
        {
            if (data == null || data.Count == 0)
            {
                return builder;
            }

            if (builder == null)
            {
                builder = new StringBuilder();
            }

            foreach (var keyValuePair in data)
            {
                if (keyValuePair.Value is string dataString)
                {
                    try
                    {
                        dataString.TryGetJsonData(out Dictionary<string, object> outData);
                        if (outData != null && outData.Count > 0)
                        {
                            builder.AppendFormat("{0}{1}\n", tab, keyValuePair.Key);
                            var newTab = ZString.Format("{0}\t", tab);
                            PrintDictionaryData(outData, newTab, builder);
                            continue;
                        }
                    }
                    catch (Exception)
                    {
                        // do nothing
                    }
                }

                builder.AppendFormat("{0}{1} - {2}\n", tab, keyValuePair.Key, keyValuePair.Value);
            }

            return builder;
        }

        #endregion

        #region Debug Menu

        /// <summary>
        /// Debug switch that allows IAP product validation through
        /// WebServices.AllowValidateProduct.
        /// </summary>
        [DebuggableMethod(Path = "Allow IAP Purchases")]
        public void AllowPurchases()
        {
            WebServices.AllowValidateProduct = true;
        }

        /// <summary>
        /// Debug switch that clears WebServices.AllowValidateProduct so IAP product validation
        /// fails.
        /// </summary>
        [DebuggableMethod(Path = "Fail IAP Purchases")]
        public void FailPurchases()
        {
            WebServices.AllowValidateProduct = false;
        }
        #endregion
    
        #region Steam

        /// <summary>
        /// Purchase path started by Validate, with a single request and no retry loop. The order
        /// is: validate the product, log the response, save the purchase in the background, stop
        /// the storefront timeout, classify the result and confirm the pending purchase. It then
        /// finalises, pops the spinner, waits for the reward flow and refreshes the store UI.
        /// </summary>
        private async UniTask ValidateSteamSubscription(Product product, Dictionary<string, object> extraData)
        {
            LogService.Log(DebugPage, ZString.Format("Validate Steam Subscription: STARTED : {0}", product.definition.storeSpecificId));

            var subscriptionOffer = SubscriptionOffers.Find(x => x.UniqueID == product.definition.id);
            if (subscriptionOffer == null)
            {
                LogService.LogError(DebugPage, ZString.Format("Error - Validate Subscription: product:{0} can't be found", product.definition.id));
                return;
            }

            product.receipt.TryGetJsonData(out Dictionary<string, object> receiptData);

            var store = string.Empty;
            var transactionID = string.Empty;
            var payload = string.Empty;

            if (receiptData != null && receiptData.Count > 0)
            {
                receiptData.GetValidEntry("Store", out store);
                receiptData.GetValidEntry("TransactionID", out transactionID);
                receiptData.GetValidEntry("Payload", out payload);
            }

            ProcessingData = true;
            ProcessingTransactionId = product.transactionID;

            var request = WebServices.IAPValidateProduct(store, transactionID, payload, subscriptionOffer.Signature, extraData);

            await request.ToUniTask();

            StoreFront.DebugResponseRequest(request);

            StoreFront.SavePurchase(product, request).Forget();

            Services.StoreFront.StopTimeOutCoroutine();

            var setup = ValidateRequest(request, out var errorMsg);

            // The purchase is confirmed before finalising and whatever the validation result, so
            // the store stops redelivering it.
            StoreController.ConfirmPendingPurchase(product);

            await FinaliseSubscription(subscriptionOffer, request, setup, errorMsg);

            Services.UIManager.PopSpinner(Services.StoreFront.gameObject);

            if (AwardFuture != null)
            {
                await AwardFuture.ToUniTask();
            }

            Panel_Store.RefreshSubscriptionUI();
            LogService.Log(DebugPage, "Validate Steam Subscription : FINISHED");

        }

        /// <summary>
        /// For each catalogue offer, the coin-pack offer with the same UniqueID supplies its
        /// signature and is removed from the input list. Catalogue offers with no match are dropped
        /// afterwards. For example, offers [c1, s1, c2] with catalogue [S1, S2] return [c1, c2] and
        /// leave catalogue [S1]. If every offer is dropped, ErrorSetup becomes
        /// SteamSubscriptionNotFound.
        /// </summary>
        public List<IAPOffer> ConvertCoinPacksToSubscriptions(List<IAPOffer> offers)
        {
            if (SubscriptionOffers == null || SubscriptionOffers.Count == 0)
            {
                DebugAssert.Message("ConvertCoinPacksToSubscriptions - No subscription offers found, returning original offers list");
                return offers;
            }

            var failedOffers = new List<SubscriptionOffer>();

            // Removal is done after the loop because changing SubscriptionOffers inside its own
            // foreach would throw.
            void RemoveOffers()
            {
                if (failedOffers.Count == 0)
                {
                    return;
                }

                foreach (var offer in failedOffers)
                {
                    SubscriptionOffers.Remove(offer);
                }
            }

            foreach (var subscriptionOffer in SubscriptionOffers)
            {
                var offer = offers.FirstOrDefault(x => x.UniqueID == subscriptionOffer.UniqueID);
                if (offer == null)
                {
                    DebugAssert.Message(ZString.Format("ProcessSteamSubscription - Unable to find IAP Offer for Subscription: {0}", subscriptionOffer.UniqueID));
                    LogService.LogError(DebugPage, ZString.Format("ProcessSteamSubscription - Unable to find IAP Offer for Subscription: {0}", subscriptionOffer.UniqueID));
                    failedOffers.Add(subscriptionOffer);
                    continue;
                }

                subscriptionOffer.SteamOverrideSignature(offer);
                offers.Remove(offer);
            }

            RemoveOffers();
            
            // An empty catalogue after pruning is the only case handled here; the coin-pack list
            // is still returned.
            switch (SubscriptionOffers)
            {
                case {Count: 0}:
                {
                    DebugAssert.Message("ProcessSteamSubscription - No valid subscription offers found after processing Steam subscriptions");
                    LogService.LogError(DebugPage, "ProcessSteamSubscription - No valid subscription offers found after processing Steam subscriptions");
                    ErrorSetup = eErrorSetup.SteamSubscriptionNotFound;
                    break;
                }
            }
            return offers;
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made by callers alter the catalogue.
        /// </summary>
        public List<SubscriptionOffer> GetSubscriptionOffers()
        {
            return SubscriptionOffers;
        }

        /// <summary>
        /// Refetches subscribed offers without refreshing the UI, then treats the first one as the
        /// new purchase: it shows first-time rewards and sets the user tier. Returns null when the
        /// backend lists no active subscription.
        /// </summary>
        private async UniTask<SubscribedOffer> ProcessSteamSubscriptionResponse()
        {
            LogService.Log(DebugPage, "ProcessSteamSubscriptionResponse");

            var request = WebServices.SubscriptionGet();
            await request.ToUniTask();

            await OnProcessSubscribedOffer(request, false);

            var offer = SubscribedOffers.Count > 0 ? SubscribedOffers[0] : null;
            if (offer == null)
            {
                return null;
            }

            // The reward future is not kept here. ValidateSteamSubscription waits on AwardFuture
            // afterwards instead.
            ProcessSubscribedClaimRewards(offer, true);
            Services.User.SetSubscriptionTier(offer.SubscriptionOffer.Tier);

            return offer;
        }

        
        /// <summary>
        /// Debug action that stores the current first subscription as the ended-notification record
        /// and immediately tries to push the notification.
        /// </summary>
        [DebuggableMethod(Path = "Push Steam Notification Subscription Ended")]
        public void PushSteamNotificationSubscriptionEnded()
        {
            if (SubscribedOffers.Count == 0)
            {
                LogService.LogError(DebugPage, "PushSteamNotificationSubscriptionEnded - No Subscribed Offers");
                return;
            }

            SetNotificationKey(SubscribedOffers);
            PushNotificationSubscriptionEnded();
        }

        /// <summary>
        /// The key format includes the user id, so each user on the device has a separate record.
        /// </summary>
        private static string NotificationPlayerPrefKey()
        {
            return ZString.Format(PlayerPrefKeys.SubscriptionSteamKey, Services.User.UserID);
        }

        /// <summary>
        /// Stores the first offer's name and its expiry in round-trip ("o") format. Nothing is
        /// written when the list is empty or the first offer has no catalogue link.
        /// </summary>
        private static void SetNotificationKey(List<SubscribedOffer> offers)
        {
            if (offers == null || offers.Count == 0)
            {
                return;
            }

            var subscribedOffer = offers[0];
            if (subscribedOffer?.SubscriptionOffer == null)
            {
                return;
            }

            var data = new Dictionary<string, object>();
            data.Add("name", subscribedOffer.SubscriptionOffer.Name);
            data.Add("expires", subscribedOffer.ExpiresAt.ToString("o"));

            PlayerPrefs.SetString(NotificationPlayerPrefKey(), data.GetJsonString());
            PlayerPrefs.Save();
        }

        /// <summary>
        /// True only when the key exists and holds a non-empty string.
        /// </summary>
        private static bool GetNotificationKey(out string response)
        {
            response = string.Empty;

            var key = NotificationPlayerPrefKey();
            if (!PlayerPrefs.HasKey(key))
            {
                return false;
            }

            response = PlayerPrefs.GetString(key, String.Empty);
            return !string.IsNullOrEmpty(response);
        }

        private static void DeleteNotificationKey()
        {
            var key = NotificationPlayerPrefKey();

            if (PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.DeleteKey(key);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// The record is deleted before it is parsed, so a malformed record is discarded rather
        /// than retried. The notification is skipped when server time is more than 48 hours past
        /// expiry. For example, an expiry 30 hours ago shows it and one 50 hours ago does not; a
        /// future expiry gives negative hours and also shows it.
        /// </summary>
        private static void PushNotificationSubscriptionEnded()
        {
            if (GetNotificationKey(out var data))
            {
                DeleteNotificationKey();

                if (!data.TryGetJsonData(out Dictionary<string, object> outObj))
                {
                    LogService.LogError(DebugPage, "SteamNotificationSubscriptionEnded - Unable to parse JSON data");
                    return;
                }

                if (!outObj.GetValidEntry("name", out string outName))
                {
                    LogService.LogError(DebugPage, "SteamNotificationSubscriptionEnded - Unable to get offer name from JSON data");
                    return;
                }

                if (!outObj.GetValidEntry("expires", out string outExpires))
                {
                    LogService.LogError(DebugPage, "SteamNotificationSubscriptionEnded - Unable to get expires date from JSON data");
                    return;
                }

                if (!DateTime.TryParse(outExpires, out var expiresAt))
                {
                    LogService.LogError(DebugPage, "SteamNotificationSubscriptionEnded - Unable to parse expires date from JSON data");
                    return;
                }
                
                if ((WebServices.ServerTime - expiresAt).TotalHours > NotificationExpiryHours)
                {
                    LogService.LogError(DebugPage, "SteamNotificationSubscriptionEnded - Expires date is more than 24 hours ago, not sending notification");
                    return;
                }

                // The localised message has "<VIP>" replaced with the offer name, and the deep
                // link opens the subscription section of the store.
                var notificationData = new NotificationData(NotificationData.eNotificationType.SteamSubscriptionEnded, null)
                {
                    Message = LocalisationKeys.SubscriptionNotificationEnded.LocaliseWithReplacement("<VIP>", outName),
                    Deeplink = "avakinlife://iapstore/subscription"
                };

                Services.UIManager.PushNotification(notificationData);
            }
        }

        #endregion
    }
}
