/*
 * Decides whether the advert banner is shown, and caches the answer in AdvertBannerFlag until
 * ResetAdvertBannerFlag clears it on the instance the configuration service holds.
 * Upsell.always_show forces the banner on. Otherwise it shows only when two checks agree, both
 * measured against WebServices.ServerTime. The first passes when there is no purchase inside the
 * AppLovin_InterstitialConfig DaysSinceLastPurchase window, or when that window is within
 * days_left_before_show days of ending. The second passes when there is no active subscription, or
 * when a cancelled one is near the same threshold counted from its expiry.
 */
using System;
using GARRAREX.WebService;
using Cysharp.Text;

namespace GARRAREX.ConfigurationClasses
{
    public class IAPUpsellConfig
    {
        /// <summary>
        /// Null means the answer is not yet worked out. Once it is set, ShowAdvertBanner returns it
        /// without reading purchases or subscription state again.
        /// </summary>
        private bool? AdvertBannerFlag { get; set; }

        public IAPUpsellConfig.UpsellConfig Upsell;

        public bool ShowAdvertBanner()
        {
            // This is checked before the cache, so always_show wins even over a cached false, and
            // this path never writes the cache.
            if (Upsell.always_show)
            {
                return true;
            }

            if (AdvertBannerFlag != null)
            {
                return AdvertBannerFlag.Value;
            }

            Services.Configuration.GetValue("AppLovin_InterstitialConfig", out AppLovinInterstitialConfig interstitialConfig);

            //Works out whether the user has recently spent money in-app.
            //If they dont have any subscription.
            AdvertBannerFlag = ShowForRecentIAP(interstitialConfig) && ShowForSubscription(interstitialConfig);

            return AdvertBannerFlag.Value;
        }

        public static void ResetAdvertBannerFlag()
        {
            // Clears the cache only on the instance stored under IAPUpsellConfig, so that
            // instance's next ShowAdvertBanner call recomputes. If the entry is missing, nothing
            // happens.
            if (Services.Configuration.GetValue("IAPUpsellConfig", out IAPUpsellConfig config))
            {
                config.AdvertBannerFlag = null;
            }
        }

        private bool ShowForRecentIAP(AppLovinInterstitialConfig interstitialConfig)
        {
            TimeSpan timeSpan = TimeSpan.Zero;

            if (!UserPurchasedRecentIAP(interstitialConfig, ref timeSpan))
            {
                return true;
            }

            // Example: DaysSinceLastPurchase 30 and a purchase 25.7 days ago give 30 - 25 = 5 days
            // left. With days_left_before_show 7 the banner shows, because 7 >= 5.
            var daysLeftBeforeAdverts = interstitialConfig.DaysSinceLastPurchase - (int)timeSpan.TotalDays;
            LogService.Log(ZString.Format("ShowNoAdvertContent: daysLeftBeforeAdverts: {0}", daysLeftBeforeAdverts));

            return Upsell.days_left_before_show >= daysLeftBeforeAdverts;
        }

        private bool ShowForSubscription(AppLovinInterstitialConfig interstitialConfig)
        {
            if (!Services.User.IsSubscribed)
            {
                return true;
            }

            var subscribedOffer = Services.StoreFront.IAPSubscription.GetSubscribedOffer();

            if (subscribedOffer == null)
            {
                return true;
            }

            // ACTIVE hides the banner and unlisted statuses show it. CANCELLED repeats the
            // purchase-window arithmetic, counting from ExpiresAt. For example, an offer that
            // expired 10 days ago with a window of 30 leaves 20, so the banner shows only if
            // days_left_before_show is at least 20.
            switch (subscribedOffer.Status)
            {
                case GARRAREX.IAP.SubscribedOffer.eStatus.ACTIVE:
                    return false;
                case GARRAREX.IAP.SubscribedOffer.eStatus.CANCELLED:
                    TimeSpan timeSpan = WebServices.ServerTime - subscribedOffer.ExpiresAt;

                    var daysLeftBeforeAdverts = interstitialConfig.DaysSinceLastPurchase - (int)timeSpan.TotalDays;

                    return Upsell.days_left_before_show >= daysLeftBeforeAdverts;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Writes the age of the last purchase into timeSpan only when a usable timestamp exists.
        /// It returns true while that age is under DaysSinceLastPurchase days.
        /// </summary>
        private static bool UserPurchasedRecentIAP(AppLovinInterstitialConfig interstitialConfig, ref TimeSpan timeSpan)
        {
            long mostRecentPurchase = Services.UserStats.MostRecentPurchaseTimestamp;
            LogService.Log(ZString.Format("ShowNoAdvertContent: UserPurchasedRecentIAP: {0}", mostRecentPurchase));

            // Timestamps of 0 or 1 count as no purchase, and timeSpan stays at zero.
            if (mostRecentPurchase <= 1)
            {
                return false;
            }

            DateTime dateTime = new DateTime(1970, 1, 1).AddSeconds(mostRecentPurchase);

            timeSpan = WebServices.ServerTime - dateTime;

            return timeSpan.TotalDays < interstitialConfig.DaysSinceLastPurchase;
        }

        public class InterstitialConfig
        {
            public bool enabled;
            public int count_required;
            public int show_percentage;
        }

        public class OnDemandConfig
        {
            public bool enabled;
        }

        public class IAPConfig
        {
            public bool enabled;
            public bool show_on_popup;
        }

        public class SubscriptionConfig
        {
            public bool enabled;
            public bool show_on_card;
        }

        public class UpsellConfig
        {
            public IAPUpsellConfig.InterstitialConfig Interstitial;
            public IAPUpsellConfig.OnDemandConfig OnDemand;
            public IAPUpsellConfig.IAPConfig Iap;
            public IAPUpsellConfig.SubscriptionConfig Subscription;
            public bool always_show;
            public int days_left_before_show;
        }
    }
}
