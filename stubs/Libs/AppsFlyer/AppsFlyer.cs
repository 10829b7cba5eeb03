// Stand-in for the AppsFlyer Unity SDK (AppsFlyerSDK, AppsFlyerConnector, the Steam module): it sends nothing anywhere;
// it records what it is sent (Sent) and keeps the settings it is given. No deep link is ever received.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AppsFlyerSDK
{
    public enum MediationNetwork { GoogleAdMob = 1, IronSource, ApplovinMax, Fyber, Appodeal, Admost, Topon, Tradplus, Yandex, ChartBoost, Unity, ToponPte, Custom, DirectMonetization }

    public enum DeepLinkStatus { FOUND, NOT_FOUND, ERROR }

    public class DeepLinkEventsArgs : EventArgs
    {
        public DeepLinkStatus status { get; internal set; }
        public Dictionary<string, object> deepLink { get; internal set; }
        internal bool m_IsDeferred;

        public bool isDeferred() => m_IsDeferred;
    }

    public class AFAdRevenueData
    {
        public string monetizationNetwork { get; }
        public MediationNetwork mediationNetwork { get; }
        public string currencyIso4217Code { get; }
        public double eventRevenue { get; }

        public AFAdRevenueData(string monetizationNetwork, MediationNetwork mediationNetwork, string currencyIso4217Code, double eventRevenue)
        {
            this.monetizationNetwork = monetizationNetwork;
            this.mediationNetwork = mediationNetwork;
            this.currencyIso4217Code = currencyIso4217Code;
            this.eventRevenue = eventRevenue;
        }
    }

    public class AppsFlyerConsent
    {
        public bool isUserSubjectToGDPR { get; }
        public bool hasConsentForDataUsage { get; }
        public bool hasConsentForAdsPersonalization { get; }

        AppsFlyerConsent(bool gdpr, bool dataUsage, bool adsPersonalization)
        {
            isUserSubjectToGDPR = gdpr;
            hasConsentForDataUsage = dataUsage;
            hasConsentForAdsPersonalization = adsPersonalization;
        }

        public static AppsFlyerConsent ForGDPRUser(bool hasConsentForDataUsage, bool hasConsentForAdsPersonalization) => new AppsFlyerConsent(true, hasConsentForDataUsage, hasConsentForAdsPersonalization);
        public static AppsFlyerConsent ForNonGDPRUser() => new AppsFlyerConsent(false, false, false);
    }

    /// <summary>The SDK's entry: calls are recorded in order as (call, argument) in Sent.</summary>
    public static class AppsFlyer
    {
        public static readonly List<KeyValuePair<string, object>> Sent = new List<KeyValuePair<string, object>>();

        /// <summary>No deep link arrives here: nothing raises it.</summary>
#pragma warning disable CS0067
        public static event EventHandler OnDeepLinkReceived;
#pragma warning restore CS0067

        public static string DevKey { get; private set; }
        public static string AppId { get; private set; }
        public static bool IsDebug { get; private set; }
        public static bool IsStarted { get; private set; }
        public static bool WaitsForCustomerUserId { get; private set; }
        public static bool TcfDataCollection { get; private set; }
        public static AppsFlyerConsent Consent { get; private set; }
        public static Dictionary<string, string> AdditionalData { get; private set; }

        static void Record(string call, object argument) => Sent.Add(new KeyValuePair<string, object>(call, argument));

        public static void initSDK(string devKey, string appID) { DevKey = devKey; AppId = appID; Record(nameof(initSDK), appID); }
        /// <summary>
        /// The MonoBehaviour is dropped and the call only forwards, whereas the real SDK sends its
        /// conversion-data callbacks to that object, so none ever arrive here.
        /// </summary>
        public static void initSDK(string devKey, string appID, MonoBehaviour gameObject) => initSDK(devKey, appID);
        public static void startSDK() { IsStarted = true; Record(nameof(startSDK), null); }
        public static void stopSDK(bool isSDKStopped) { IsStarted = !isSDKStopped; Record(nameof(stopSDK), isSDKStopped); }
        public static void waitForCustomerUserId(bool wait) { WaitsForCustomerUserId = wait; Record(nameof(waitForCustomerUserId), wait); }
        public static void enableTCFDataCollection(bool shouldCollectTcfData) { TcfDataCollection = shouldCollectTcfData; Record(nameof(enableTCFDataCollection), shouldCollectTcfData); }
        public static void setIsDebug(bool shouldEnable) { IsDebug = shouldEnable; Record(nameof(setIsDebug), shouldEnable); }
        public static void setConsentData(AppsFlyerConsent appsFlyerConsent) { Consent = appsFlyerConsent; Record(nameof(setConsentData), appsFlyerConsent); }
        public static void setAdditionalData(Dictionary<string, string> customData) { AdditionalData = customData; Record(nameof(setAdditionalData), customData); }
        /// <summary>
        /// Unlike the setters around it, this keeps the id in no property and only records it in
        /// Sent, whereas the real SDK attaches the customer user id to what it reports from then
        /// on.
        /// </summary>
        public static void setCustomerUserId(string id) => Record(nameof(setCustomerUserId), id);
        public static void sendEvent(string eventName, Dictionary<string, string> eventValues) => Record(eventName, eventValues);
        public static void logAdRevenue(AFAdRevenueData adRevenueData, Dictionary<string, string> additionalParameters) => Record(nameof(logAdRevenue), new KeyValuePair<AFAdRevenueData, Dictionary<string, string>>(adRevenueData, additionalParameters));
    }
}

namespace AppsFlyerConnector
{
    public enum Store { GOOGLE = 0 }

    public enum AppsFlyerAutoLogPurchaseRevenueOptions
    {
        AppsFlyerAutoLogPurchaseRevenueOptionsDisabled = 0,
        AppsFlyerAutoLogPurchaseRevenueOptionsAutoRenewableSubscriptions = 1 << 0,
        AppsFlyerAutoLogPurchaseRevenueOptionsInAppPurchases = 1 << 1
    }

    /// <summary>The purchase connector: keeps its settings; it observes no store (nothing is paid here).</summary>
    public static class AppsFlyerPurchaseConnector
    {
        public static Store Store { get; private set; }
        public static bool IsSandbox { get; private set; }
        public static AppsFlyerAutoLogPurchaseRevenueOptions AutoLog { get; private set; }
        public static bool IsBuilt { get; private set; }
        public static bool IsObserving { get; private set; }

        public static void init(MonoBehaviour unityObject, Store s) => Store = s;
        public static void setIsSandbox(bool isSandbox) => IsSandbox = isSandbox;

        public static void setAutoLogPurchaseRevenue(params AppsFlyerAutoLogPurchaseRevenueOptions[] autoLogPurchaseRevenueOptions)
        {
            AutoLog = 0;
            foreach (AppsFlyerAutoLogPurchaseRevenueOptions o in autoLogPurchaseRevenueOptions) AutoLog |= o;
        }

        public static void build() => IsBuilt = true;
        /// <summary>
        /// IsObserving turns true only if build() ran first, whereas the real connector then
        /// watches store transactions and logs purchase revenue; here no purchase is ever seen or
        /// logged.
        /// </summary>
        public static void startObservingTransactions() => IsObserving = IsBuilt;
        public static void stopObservingTransactions() => IsObserving = false;
    }
}

/// <summary>AppsFlyer's Steam module (global namespace): keeps the customer id and partner filter, records Start and Stop.</summary>
public class AppsflyerSteamModule
{
    public string DevKey { get; }
    public string AppId { get; }
    public string CustomerUserId { get; private set; }
    public List<string> SharingFilterForPartners { get; private set; }
    public bool IsStarted { get; private set; }

    /// <summary>
    /// The MonoBehaviour is ignored here, whereas the real module runs its web requests as
    /// coroutines on it; this stub makes no request.
    /// </summary>
    public AppsflyerSteamModule(string devkey, string appid, MonoBehaviour mono)
    {
        DevKey = devkey;
        AppId = appid;
    }

    public void SetCustomerUserId(string cuid) => CustomerUserId = cuid;
    public void SetSharingFilterForPartners(List<string> partners) => SharingFilterForPartners = partners;

    public void Start(bool skipFirst = false)
    {
        IsStarted = true;
        AppsFlyerSDK.AppsFlyer.Sent.Add(new KeyValuePair<string, object>("steam.start", AppId));
    }

    public void Stop()
    {
        IsStarted = false;
        AppsFlyerSDK.AppsFlyer.Sent.Add(new KeyValuePair<string, object>("steam.stop", AppId));
    }

    /// <summary>Recorded in Sent as ("steam.event", (name, parameters)).</summary>
    public void LogEvent(string name, Dictionary<string, object> eventParams)
    {
        AppsFlyerSDK.AppsFlyer.Sent.Add(new KeyValuePair<string, object>("steam.event", new KeyValuePair<string, Dictionary<string, object>>(name, eventParams)));
    }
}
