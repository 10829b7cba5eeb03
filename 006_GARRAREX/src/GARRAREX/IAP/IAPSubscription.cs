/*
 * Models in-app subscriptions from server dictionaries. SubscribedOffer is a subscription the user
 * holds: it parses status, tier, unacknowledged claims and expiry, can re-read claim data for the
 * same id, and runs a one-shot real-time timer that calls back once expiry plus a small offset has
 * passed, backing off while already expired. Its Google and Apple checks compare stored ids or a
 * payload against the store product's receipt. SubscriptionOffer is a purchasable pack: it parses
 * display data, detail rows and grants, reads subscription info from the receipt, and asks the
 * storefront's IAPSubscription for the matching SubscribedOffer to answer subscribed, cancelled,
 * grace and downgrade queries.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using JetBrains.Annotations;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

namespace GARRAREX.IAP
{
    public class SubscribedOffer
    {
        public enum eOwnership
        {
            Valid,
            Invalid,
            InvalidPlatform
        }

        public enum eStatus
        {
            ACTIVE,
            CANCELLED,
            GRACE_PERIOD,
            ON_HOLD,
            PAUSED,
            EXPIRED,
            REVOKED,
            UNKNOWN
        }

        /// <summary>
        /// Added to the remaining time when expiry is ahead, and multiplied by ExpireMultiplier
        /// when expiry has already passed.
        /// </summary>
        private const double ExpireOffset = 10; // (10sec) Number of seconds after the expire time

        /// <summary>
        /// Static, so one backoff is shared by every SubscribedOffer. It doubles on each check that
        /// finds the expiry passed, is capped at ExpireMultiMax, and resets to 1 when an expiry
        /// lies in the future.
        /// </summary>
        private static int ExpireMultiplier { get; set; } = 1;
        private const int ExpireMultiMax = 30;

        public int SubscriptionId { get; }
        public eStatus Status { get; }
        public Brivator.eSubscriptionTier Tier { get; }
        public StoreGoody ClaimReward { get; private set; }
        public bool HasClaimIds => ClaimIds != null && ClaimIds.Count > 0;
        public List<string> ClaimIds { get; } = new ();

        public SubscriptionOffer SubscriptionOffer { get; set; }
        public eOwnership Ownership { get; private set; }

        public DateTime ExpiresAt { get; private set; }
        public Timer ExpireTimer { get; private set; }
        private Action<SubscribedOffer> ExpireAction { get; set; }

        public string Store { get; }
        public string ProductId { get; }
        private string TransactionId { get; }
        private string OrderId { get; }
        private string Payload { get; }

        /// <summary>
        /// Accepted UTC timestamp patterns, from no fractional seconds up to ten fractional digits.
        /// </summary>
        public static readonly string[] DateTimeFormat =
        {
            "yyyy-MM-ddTHH:mm:ssZ",
            "yyyy-MM-ddTHH:mm:ss.fZ",
            "yyyy-MM-ddTHH:mm:ss.ffZ",
            "yyyy-MM-ddTHH:mm:ss.fffZ",
            "yyyy-MM-ddTHH:mm:ss.ffffZ",
            "yyyy-MM-ddTHH:mm:ss.fffffZ",
            "yyyy-MM-ddTHH:mm:ss.ffffffZ",
            "yyyy-MM-ddTHH:mm:ss.fffffffZ",
            "yyyy-MM-ddTHH:mm:ss.ffffffffZ",
            "yyyy-MM-ddTHH:mm:ss.fffffffffZ",
            "yyyy-MM-ddTHH:mm:ss.ffffffffffZ"
        };

        public Dictionary<string, object> JsonData { get; private set; }

        public SubscribedOffer(Dictionary<string, object> data)
        {
            JsonData = data;
            // A missing id leaves SubscriptionId at 0.
            if (data.GetValidEntry("id", out int id, 0)) { SubscriptionId = id; }

            // Enum.TryParse is case-sensitive here, so "ACTIVE" parses, while "active" or a
            // missing status gives UNKNOWN.
            if (data.GetValidEntry("status", out string s) && Enum.TryParse(s, out eStatus status)) { Status = status; }
            else { Status = eStatus.UNKNOWN; }

            // The raw tier level is cast to the enum without a range check; if the entry is
            // absent, Tier keeps its default value.
            if (data.GetValidEntry("provider_pack_tier_level", out int tier)) { Tier = (Brivator.eSubscriptionTier) tier; }

            ProcessClaimData(data);
            ProcessExpiredAt(data);

            if (data.GetValidEntry("store", out s)) { Store = s; }
            if (data.GetValidEntry("store_product_id", out s)) { ProductId = s; }
        }

        /// <summary>
        /// Stops a still-running expiry timer when the object is finalised.
        /// </summary>
        ~SubscribedOffer() { ExpireTimer?.Stop(); }

        /// <summary>
        /// Resets the reward and ids on each call, so ValidateClaimData replaces earlier claims
        /// rather than adding to them. A claim is kept only when its "acknowledged" entry reads as
        /// false and it has a claim_id. The non-empty gives_data of every kept claim goes into the
        /// one ClaimReward.
        /// </summary>
        private void ProcessClaimData([NotNull] IDictionary<string, object> data)
        {
            ClaimReward = new StoreGoody();
            ClaimIds.Clear();
            if (!data.GetValidEntry("claims", out Dictionary<string, object>[] claims)) { return; }
            foreach (Dictionary<string, object> claim in claims)
            {
                if (!claim.GetValidEntry("acknowledged", out bool acknowledged, false) || acknowledged) { continue; }
                if (!claim.GetValidEntry("claim_id", out string claimId)) { continue; }
                ClaimIds.Add(claimId);
                if (claim.GetValidEntry("gives_data", out Dictionary<string, object> giveData) && giveData != null && giveData.Count > 0) { ClaimReward.SetupSubscription(giveData); }
            }
        }

        private void ProcessExpiredAt([NotNull] IDictionary<string, object> data)
        {
            // expires_at is read as seconds after 1970-01-01; for example 86400 gives 1970-01-02
            // 00:00, which CheckExpiredAt compares with the server time.
            if (data.GetValidEntry("expires_at", out long dateTime)) { ExpiresAt = new DateTime(1970, 1, 1).AddSeconds(dateTime); }
        }

        public void ValidateClaimData([NotNull] Dictionary<string, object> data)
        {
            // Re-reads claims only for the same subscription id. A missing id fails the read and
            // is rejected even when SubscriptionId is 0, and a rejected call leaves every field
            // unchanged.
            if (!data.GetValidEntry("id", out int id, 0) || SubscriptionId != id)
            {
                LogService.LogError("IAP", $"Error - unable to process id claims - Subscription Id:{SubscriptionId} - Data Id:{id}");
                return;
            }

            JsonData = data;
            ProcessClaimData(data);
            ProcessExpiredAt(data);
        }

        /// <summary>
        /// Unlike ProcessClaimData, which always creates an empty reward, this leaves ClaimReward
        /// null.
        /// </summary>
        public void ValidateClaimFailed()
        {
            ClaimReward = null;
            ClaimIds.Clear();
        }

        /// <summary>
        /// A given id matches when it equals either the stored TransactionId or the stored OrderId.
        /// </summary>
        public bool EqualTransactionId(string transactionId) { return TransactionId == transactionId || OrderId == transactionId; }
        public bool EqualPayload(string payload) { return Payload == payload; }
        /// <summary>
        /// CANCELLED and GRACE_PERIOD count as active alongside ACTIVE; ON_HOLD, PAUSED, EXPIRED,
        /// REVOKED and UNKNOWN do not.
        /// </summary>
        public bool IsActive() { return Status == eStatus.ACTIVE || Status == eStatus.CANCELLED || Status == eStatus.GRACE_PERIOD; }
        public bool IsOnHold() { return Status == eStatus.ON_HOLD; }
        /// <summary>
        /// Uses the linked offer's image when there is one, otherwise a fixed card image for Tier1
        /// to Tier3, and null for any other tier.
        /// </summary>
        public string GetClaimImageURL() { return SubscriptionOffer != null ? SubscriptionOffer.ImageURL : Tier switch { Brivator.eSubscriptionTier.Tier1 => "cdn://content/subscriptions/vip_card_bronze_512.webp", Brivator.eSubscriptionTier.Tier2 => "cdn://content/subscriptions/vip_card_silver_512.webp", Brivator.eSubscriptionTier.Tier3 => "cdn://content/subscriptions/vip_card_gold_512.webp", _ => null }; }

        /// <summary>
        /// Schedules one real-time callback. With expiry 100 s ahead, the multiplier resets and the
        /// wait is 110 s. Once expiry has passed, successive calls wait 10, 20, 40, 80, 160, then
        /// 300 s each time, as the multiplier goes 2, 4, 8, 16 and then stays capped at 30. The
        /// timer fires once, so a later check needs another call.
        /// </summary>
        public void CheckExpiredAt([NotNull] Action<SubscribedOffer> callback)
        {
            // Drops any earlier timer and callback, so only the latest request fires.
            StopExpireCheck();
            ExpireAction = callback;
            // ReSharper disable once UseDeconstruction
            double secondsToExpire = (ExpiresAt - WebService.WebServices.ServerTime).TotalSeconds;
            double seconds;

            if (secondsToExpire <= 0)
            {
                seconds = ExpireMultiplier * ExpireOffset;
                ExpireMultiplier *= 2;
                ExpireMultiplier = Mathf.Min(ExpireMultiplier, ExpireMultiMax);
            }
            else
            {
                ExpireMultiplier = 1;
                seconds = secondsToExpire + ExpireOffset;
            }

            ExpireTimer = new Timer((float) seconds, OnTimeExpireAtElapsed, Timer.eMode.RealTime);
        }

        public void StopExpireCheck()
        {
            ExpireTimer?.Stop();
            ExpireTimer = null;
            ExpireAction = null;
        }

        /// <summary>
        /// Runs the stored callback with this offer, then clears the timer and callback.
        /// </summary>
        private void OnTimeExpireAtElapsed(Timer timer)
        {
            ExpireAction.AttemptInvoke(this);
            ExpireAction = null;
            StopExpireCheck();
        }

        /// <summary>
        /// Sets Ownership to InvalidPlatform on every call and logs the tier with that result.
        /// </summary>
        public void ValidateOwnership()
        {
            Ownership = eOwnership.InvalidPlatform;

            LogService.Log("IAP", $"ValidateProduct - Tier:{Tier} - Ownership:{Ownership}");
        }

        /// <summary>
        /// Checks run in order: no linked offer gives Invalid; a set Store that differs from the
        /// current subscription store gives InvalidPlatform; no receipt gives Invalid; then a
        /// transaction-id match and then an order-id match each give Valid. An empty Store skips
        /// the platform check.
        /// </summary>
        private eOwnership GoogleValidateOwnership()
        {
            if (SubscriptionOffer == null) { return eOwnership.Invalid; }
            if (!string.IsNullOrEmpty(Store) && Store != WebService.WebServices.SubscriptionStore()) { return eOwnership.InvalidPlatform; }
            if (!SubscriptionOffer.ItemProduct.hasReceipt) { return eOwnership.Invalid; }
            if (GoogleValidateViaTransactionId()) { return eOwnership.Valid; }
            if (GoogleValidateViaOrderId()) { return eOwnership.Valid; }
            return eOwnership.Invalid;
        }

        /// <summary>
        /// Both the stored order id and the one read from the product must be non-empty and equal.
        /// </summary>
        private bool GoogleValidateViaOrderId()
        {
            if (string.IsNullOrEmpty(OrderId)) { return false; }
            string orderId = IAPSubscription.GetOrderIdFromProduct(SubscriptionOffer.ItemProduct);
            if (string.IsNullOrEmpty(orderId)) { return false; }
            return OrderId == orderId;
        }

        private bool GoogleValidateViaTransactionId()
        {
            if (string.IsNullOrEmpty(TransactionId)) { return false; }
            if (string.IsNullOrEmpty(SubscriptionOffer.ItemProduct.transactionID)) { return false; }
            return TransactionId == SubscriptionOffer.ItemProduct.transactionID;
        }

        /// <summary>
        /// Uses the same gates as the Google path, using the offer's HasReceipt, then accepts a
        /// transaction-id match or a receipt payload match.
        /// </summary>
        private eOwnership AppleValidateOwnership()
        {
            if (SubscriptionOffer == null) { return eOwnership.Invalid; }
            if (!string.IsNullOrEmpty(Store) && Store != WebService.WebServices.SubscriptionStore()) { return eOwnership.InvalidPlatform; }
            if (!SubscriptionOffer.HasReceipt()) { return eOwnership.Invalid; }
            if (AppleValidateViaTransactionId()) { return eOwnership.Valid; }
            if (AppleValidateViaPayload()) { return eOwnership.Valid; }
            return eOwnership.Invalid;
        }

        private bool AppleValidateViaTransactionId()
        {
            // Proceeds only when at least one stored id is set. The product's transactionID is
            // tried first, then its appleOriginalTransactionID, and each is matched against both
            // TransactionId and OrderId.
            if (string.IsNullOrEmpty(TransactionId) && string.IsNullOrEmpty(OrderId)) { return false; }
            string id = SubscriptionOffer.ItemProduct.transactionID;
            if (!string.IsNullOrEmpty(id) && EqualTransactionId(id)) { return true; }
            id = SubscriptionOffer.ItemProduct.appleOriginalTransactionID;
            return !string.IsNullOrEmpty(id) && EqualTransactionId(id);
        }

        /// <summary>
        /// Parses the receipt string as JSON and compares its "Payload" entry with the stored
        /// payload; an empty stored payload, empty receipt data or missing entry gives false.
        /// </summary>
        private bool AppleValidateViaPayload()
        {
            if (string.IsNullOrEmpty(Payload)) { return false; }
            SubscriptionOffer.GetReceipt().TryGetJsonData(out Dictionary<string, object> data);
            if (data == null || data.Count == 0) { return false; }
            data.GetValidEntry("Payload", out string iPayload);
            if (string.IsNullOrEmpty(iPayload)) { return false; }
            return Payload == iPayload;
        }
    }

    public class SubscriptionOffer : BaseOffer
    {
        public const string SubscriptionTag = "subscription";
        public override PrefabType Prefab => PrefabType.Subscription;

        private readonly Dictionary<string, string> m_ImageCardURLMap;
        private readonly Dictionary<Brivator.eSubscriptionTier, string> m_DetailColorMap;

        public Brivator.eSubscriptionTier Tier { get; }
        public string TierName { get; }

        public string ImageURL { get; private set; }
        public string ImageCardURL { get; private set; }

        public Color GradientColor1 { get; private set; }
        public Color GradientColor2 { get; private set; }
        public Color BtnTextColor { get; private set; }

        public StoreGoody TemporaryGives { get; private set; }
        public StoreGoody PersistentGives { get; private set; }

        public List<OfferDetail> OfferDetails { get; private set; }

        public IAppleExtensions AppleExtensions { private get; set; }

        public override string Tag { get; protected set; }

        /// <summary>
        /// A pack counts as valid only when it has a store product and a tier other than Invalid.
        /// </summary>
        public override bool IsValid => ItemProduct != null && Tier != eSubscriptionTier.Invalid;

        /// <summary>
        /// One pack of the subscription products answer: its tier level, its "data" block of
        /// display data (name, images, button colours, the card's detail rows) and its grants.
        /// No card image or detail colour is remapped, so the pack's own values are used.
        /// </summary>
        public SubscriptionOffer(Dictionary<string, object> data) : base(data)
        {
            Tag = SubscriptionTag;
            m_ImageCardURLMap = new Dictionary<string, string>();
            m_DetailColorMap = new Dictionary<Brivator.eSubscriptionTier, string>();

            if (data.GetValidEntry("provider_pack_tier_level", out int tier)) { Tier = (Brivator.eSubscriptionTier) tier; }
            TierName = Tier.ToString();

            if (data.GetValidEntry("data", out Dictionary<string, object> displayData)) { ProcessDisplayData(displayData); }
            ProcessGrants(data);
        }

        /// <summary>
        /// Copies the signature from the given IAPOffer and ignores a null offer.
        /// </summary>
        public void SteamOverrideSignature(IAPOffer offer)
        {
            if (offer == null) { return; }
            Signature = offer.Signature;
        }

        private void ProcessDisplayData([NotNull] IDictionary<string, object> displayData)
        {
            if (displayData == null || displayData.Count == 0) { return; }
            if (displayData.GetValidEntry("name", out string value)) { Name = value; }
            if (displayData.GetValidEntry("image", out value)) { ImageURL = value; }

            // A card path found in the remap table is replaced by its mapped value; any other path
            // is used as given.
            if (displayData.GetValidEntry("image_path", out value)) { ImageCardURL = m_ImageCardURLMap.ContainsKey(value) ? m_ImageCardURLMap[value] : value; }

            if (!displayData.GetValidEntry("pack_details", out Dictionary<string, object> detailsData) || detailsData == null) { return; }
            // The gradient is set only when exactly two colours are given; otherwise both gradient
            // colours keep their defaults.
            if (detailsData.GetValidEntry("button_gradient", out string[] colors) && colors.Length == 2)
            {
                GradientColor1 = ColorExtension.FromHexString(colors[0]);
                GradientColor2 = ColorExtension.FromHexString(colors[1]);
            }

            if (detailsData.GetValidEntry("button_text_color", out value)) { BtnTextColor = ColorExtension.FromHexString(value); }

            if (detailsData.GetValidEntry("display_data", out Dictionary<string, object>[] offerData)) { ProcessOfferEntries(offerData); }
        }

        /// <summary>
        /// Builds one detail row per entry, in order, then may add the advert row.
        /// </summary>
        private void ProcessOfferEntries([CanBeNull] IReadOnlyCollection<Dictionary<string, object>> packDetails)
        {
            if (packDetails == null || packDetails.Count == 0) { return; }

            OfferDetails = new List<OfferDetail>();

            foreach (Dictionary<string, object> data in packDetails) { OfferDetails.Add(new OfferDetail(data)); }

            ProcessOfferAdvert();
        }

        /// <summary>
        /// Adds a "no adverts" row as the second detail when the upsell config shows it on the
        /// card. Index 1 is always in range, because ProcessOfferEntries calls this only after
        /// adding at least one row.
        /// </summary>
        private void ProcessOfferAdvert()
        {
            Services.Configuration.GetValue("IAPUpsellConfig", out IAPUpsellConfig config);
            if (config != null && config.Upsell.Subscription.show_on_card)
            {
                Dictionary<string, object> data = new()
                {
                    { "disabled", false },
                    { "icon", "local://Common/icon_no_adverts_flat_white" },
                    { "text", LocalisationKeys.IapRemoveAdvertsVip.Localise() }
                };

                // The colour is set only when the tier has an entry in the detail colour map.
                if (m_DetailColorMap.ContainsKey(Tier)) { data["color"] = m_DetailColorMap[Tier]; }
                OfferDetails.Insert(1, new OfferDetail(data));
            }
        }

        /// <summary>
        /// Each grant set is null when its entry is missing or empty.
        /// </summary>
        private void ProcessGrants([NotNull] IDictionary<string, object> data)
        {
            TemporaryGives = ProcessReward("temporary_gives", data);
            PersistentGives = ProcessReward("persistent_gives", data);
        }

        /// <summary>
        /// Every entry of the named array is fed into the same StoreGoody through Setup, so one
        /// goody holds the whole set.
        /// </summary>
        private static StoreGoody ProcessReward(string givesName, [NotNull] IDictionary<string, object> data)
        {
            if (!data.GetValidEntry(givesName, out Dictionary<string, object>[] results) || results == null || results.Length == 0) { return null; }

            StoreGoody goody = new();
            foreach (Dictionary<string, object> result in results) { goody.Setup(result); }

            return goody;
        }

        public bool HasReceipt() { return ItemProduct.hasReceipt; }
        public string GetReceipt() { return ItemProduct.receipt; }

        /// <summary>
        /// Returns null for an invalid pack, a product without a receipt, or a store that Unity
        /// IAP's SubscriptionManager does not support. No introductory price data is passed, and
        /// other exceptions from the manager propagate to the caller.
        /// </summary>
        [CanBeNull]
        public SubscriptionInfo GetSubscriptionInfo()
        {
            if (!IsValid || !HasReceipt()) { return null; }

            SubscriptionManager subscriptionManager = null;
            subscriptionManager = new SubscriptionManager(ItemProduct, null);
            try { return subscriptionManager.getSubscriptionInfo(); }
            catch (StoreSubscriptionInfoNotSupportedException storeNotSupportedException)
            {
                LogService.Log("IAP", storeNotSupportedException.Message);
                return null;
            }
        }

        /// <summary>
        /// Delegates to the storefront's IAPSubscription, which decides which held subscription
        /// matches this pack.
        /// </summary>
        public SubscribedOffer GetSubscribedOffer() { return Services.StoreFront.IAPSubscription.GetSubscribedOffer(this); }

        /// <summary>
        /// Returns the localised 31-day access text whatever the product's actual period is.
        /// </summary>
        public string GetSubscriptionPeriod()
        {
            LocalisationKeys.SubscriptionP1M.Localise();
            return LocalisationKeys.SubscriptionP31DAccess.Localise();
        }

        public bool IsSubscribed() { return GetSubscribedOffer() != null; }
        /// <summary>
        /// False when there is no matching held subscription, since the null-conditional gives
        /// null, which is not CANCELLED.
        /// </summary>
        public bool IsCancelled() { return GetSubscribedOffer()?.Status == SubscribedOffer.eStatus.CANCELLED; }
        /// <summary>
        /// True when the storefront's pending downgrade targets this pack's tier; false when there
        /// is no pending downgrade.
        /// </summary>
        public bool IsPendingDowngrade() { return Services.StoreFront.IAPSubscription.DowngradeOffer?.Tier == Tier; }
        public bool IsGracePeriod() { return GetSubscribedOffer()?.Status == SubscribedOffer.eStatus.GRACE_PERIOD; }

        /// <summary>
        /// Known ISO 8601 periods map to a localisation key: for example "P3M" looks up
        /// "Subscription_P3M", while "P2W" is returned unchanged.
        /// </summary>
        private static string ConvertSubscriptionPeriod(string isoValue)
        {
            if (isoValue is "P1W" or "P4W" or "P1M" or "P3M" or "P6M" or "P1Y") { return Brivator.Localisation.GetText(ZString.Format("Subscription_{0}", isoValue)); }
            return isoValue;
        }

        /// <summary>
        /// Maps the period unit to its one-unit text; any unit not listed falls back to the monthly
        /// text.
        /// </summary>
        private static string ConvertSubscriptionPeriod(SubscriptionPeriodUnit unit)
        {
            return unit switch
            {
                SubscriptionPeriodUnit.Day => Brivator.Localisation.GetText("Subscription_P1D"),
                SubscriptionPeriodUnit.Week => Brivator.Localisation.GetText("Subscription_P1W"),
                SubscriptionPeriodUnit.Month => Brivator.Localisation.GetText("Subscription_P1M"),
                SubscriptionPeriodUnit.Year => Brivator.Localisation.GetText("Subscription_P1Y"),
                _ => Brivator.Localisation.GetText("Subscription_P1M")
            };
        }

        public override string ToString() { return $"{nameof(SubscriptionOffer)} : Name:({Name}) UniqueID:({UniqueID}) ProductID:({ProductID})"; }
    }
}
