/*
 * Connects AppsFlyer attribution tracking to the game, gated on the user's consent from the
 * consent handler. On Steam, Initialise waits for the consent request to complete, then builds and
 * starts a Steam module if AppsFlyer is consented, setting the customer user ID and a partner
 * sharing filter chosen by ad-partner consent; ReInitialiseSteam stops the module and repeats
 * this. The device path configures the AppsFlyer SDK and purchase connector, then
 * ConfigureAppsFlyer applies consent data and starts the SDK. AppsFlyerIsRunning is the flag both
 * paths share to avoid a second start, and DisableAppsFlyer clears it. Once a final customer ID is
 * known, queued metric events are flushed one per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AppsFlyerConnector;
using AppsFlyerSDK;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using Brivator.Metrics;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService.Session;
using States.Login;
using UnityEngine;
using UsercentricsHelper = States.Login.UsercentricsHelper;


[ServiceImplementation]
public class AppsFlyerService : MonoBehaviour, IDependsOnServices
{
    bool ConsentRequestComplete = false;
    /// <summary>
    /// Set true after AFSM.Start or startSDK; cleared by ReInitialiseSteam and DisableAppsFlyer, so
    /// ConfigureAppsFlyer starts the SDK again after a disable.
    /// </summary>
    bool AppsFlyerIsRunning = false;
    /// <summary>
    /// Set only by Initialise when hasFinalID is true, and never reset in this class.
    /// </summary>
    bool m_ValidCustomerIDSet = false;
    private readonly bool m_assertStatusChanges = false; //set to true to assert on every status change.
    
    /// <summary>
    /// Setup asserts after each debug or sandbox call that this is false, so setting it true also
    /// fires those asserts.
    /// </summary>
    public const bool UsingSandbox = false;

    /// <summary>
    /// Stays null until InitialiseSteam passes its Steam and consent checks; the stop and
    /// sharing-filter calls do nothing while it is null.
    /// </summary>
    private AppsflyerSteamModule AFSM;

    private string DevKey => "YOUR_APPSFLYER_DEV_KEY";
    private string AppID => "YOUR_APP_ID";
    public bool IsRunning => AppsFlyerIsRunning;

    public AppsflyerSteamModule Steam => AFSM;
    public Type[] DependsOnServices
    {
        get { return new Type[] { typeof(UsercentricsHelper) }; }
    }

    /// <summary>
    /// The Steam setup is awaited first, so the ID flag and the event flush happen only after
    /// consent has resolved, or at once when Steam is not initialised; with hasFinalID false,
    /// queued events stay queued.
    /// </summary>
    public async UniTask Initialise(String customerID, bool hasFinalID = false)
    {

        await InitialiseSteam(customerID);

        if (hasFinalID)
        {
            m_ValidCustomerIDSet = true;
            StartCoroutine(SendQueuedAppsFlyerEvents());
        }
        
    }

    /// <summary>
    /// Clearing the flag before re-running lets the new module be marked running; if consent is now
    /// missing, AFSM keeps the stopped instance and the flag stays false.
    /// </summary>
    public async UniTask ReInitialiseSteam(string CUID = null)
    {
        if (AFSM != null)
        {
            AFSM.Stop();
        }

        AppsFlyerIsRunning = false;
        DebugAssert.Assert(!m_assertStatusChanges, "AppsFlyerIsRunning OF to ReInitialiseSteam!");
        

        await InitialiseSteam(CUID);
    }

    
    /// <summary>
    /// Setup Steam Tracking.
    /// </summary>
    private async UniTask InitialiseSteam(string CUID = null)
    {
        LogService.Log("Calling InitialiseSteam");

        // Without Steam the method returns before waiting for consent, leaving AFSM null and the
        // flag false.
        if (!SteamManager.Initialized)
        {
            return;
        }
        
        // Polled every frame; setup waits here for as long as the consent request is not COMPLETE.
        await UniTask.WaitUntil(() => Services.ConsentHandler.CurrentConsentRequest ==
                                      ConsentHandler.ConsentRequest.COMPLETE);
        // nameof turns the enum member into its name string, which is passed as the consent UUID.
        if (await Services.ConsentHandler.HasConsentForUUID(nameof(UsercentricsHelper.ConsentedServiceEnum.appsflyer)))
        {
        
            LogService.Log($"{nameof(UsingSandbox)} = {UsingSandbox}" );
        
            bool hasAdPartnersConsent = await Services.ConsentHandler.HasConsentForUUID(
                nameof(UsercentricsHelper.ConsentedServiceEnum.appsflyer_ad_partner_sharing));
            // Concatenating with "" turns the Steam app ID into the string the module expects.
            AFSM = new AppsflyerSteamModule(DevKey, SteamManager.AppID + "", this);

            DebugAssert.IsNotNull(AFSM, $"{nameof(InitialiseSteam)} : {nameof(AppsflyerSteamModule)} failed to initialise");

            if (CUID.IsNotNullOrEmpty())
                AFSM.SetCustomerUserId(CUID);

            // With ad-partner consent the filter is cleared (null); without it the "all" filter
            // blocks sharing with every partner.
            if (hasAdPartnersConsent)
            {
                DisableSharingFilterForPartners();
            }
            else
            {
                EnableSharingFilterForPartners();
            }

            AFSM.Start();
            AppsFlyerIsRunning = true;
            DebugAssert.Assert(!m_assertStatusChanges, "AppsFlyerIsRunning ON!");
        }
    }
    
    /// <summary>
    /// Initialises the SDK without starting it; waitForCustomerUserId(true) holds the launch until
    /// a customer user ID is given, and startSDK is called only from ConfigureAppsFlyer.
    /// </summary>
    private void Setup()
    {
        LogService.Log("Calling Setup");
        AppsFlyerSDK.AppsFlyer.initSDK(DevKey, AppID);
        LogService.Log("AppsFlyer.initSDK");
        
        AppsFlyerSDK.AppsFlyer.waitForCustomerUserId(true);
        LogService.Log("AppsFlyer.waitForCustomerUserId");

        AppsFlyerSDK.AppsFlyer.OnDeepLinkReceived += OnDeepLinkReceived;

        AppsFlyerSDK.AppsFlyer.enableTCFDataCollection(true);
        LogService.Log("AppsFlyer.enableTCFDataCollection(true)");
        AppsFlyerSDK.AppsFlyer.setIsDebug(UsingSandbox);
        LogService.Log($"Set Is Debug {UsingSandbox}");
        DebugAssert.Assert(!UsingSandbox,
            "AppsFlyer is telling the world UsingSandbox mode but does setIsDebug(false) ");

        // do not forget to init(), build(), and start observing transaction!
        AppsFlyerPurchaseConnector.init(this, Store.GOOGLE);

        AppsFlyerPurchaseConnector.setIsSandbox(UsingSandbox);
        LogService.Log($"Set Is Sandbox {UsingSandbox}");
        DebugAssert.Assert(!UsingSandbox,
            "AppsFlyer is telling the world UsingSandbox mode but does setIsSandbox(false) ");

        // optional auto logging of all the In-Apps is used
        AppsFlyerPurchaseConnector.setAutoLogPurchaseRevenue(
            AppsFlyerAutoLogPurchaseRevenueOptions.AppsFlyerAutoLogPurchaseRevenueOptionsAutoRenewableSubscriptions,
            AppsFlyerAutoLogPurchaseRevenueOptions.AppsFlyerAutoLogPurchaseRevenueOptionsInAppPurchases
        );

        AppsFlyerPurchaseConnector.build();
        AppsFlyerPurchaseConnector.startObservingTransactions();
        LogService.Log("AppsFlyerPurchaseConnector.startObservingTransactions()");
    }

    /// <summary>
    /// Setup runs before the consent wait, so the SDK is configured but not started; with no
    /// AppsFlyer consent it is never started. Data usage and GDPR are always passed as true, and
    /// marketing consent becomes ads personalisation.
    /// </summary>
    private async UniTask InitialiseDevice(string finalCUID)
    {
        Setup();

        await UniTask.WaitUntil(() => Services.ConsentHandler.CurrentConsentRequest ==
                                      ConsentHandler.ConsentRequest.COMPLETE);
        if (Services.ConsentHandler.HasConsentForUUID(UsercentricsHelper.ConsentedServiceEnum.appsflyer))
        {
            var hasMarketingConsent = Services.ConsentHandler.HasConsentForUUID(
                UsercentricsHelper.ConsentedServiceEnum.appsflyer_marketing);
            ConfigureAppsFlyer(true, true, hasMarketingConsent);
        }
    }
    /// <summary>
    /// False when the AppsFlyerConfig key is missing or its SDKEnabled is false.
    /// </summary>
    public static bool IsFeatureEnabled()
    {
        return Services.Configuration.GetValue("AppsFlyerConfig", out AppsFlyerConfig config) && config.SDKEnabled;
    }
    /// <summary>
    /// Only the Steam module is stopped; the device SDK gets no stop call here, only the shared
    /// flag is cleared.
    /// </summary>
    public void DisableAppsFlyer()
    {
        if (AppsFlyerIsRunning)
        {
            if (AFSM != null)
            {
                AFSM.Stop();
            }

            AppsFlyerIsRunning = false;
            DebugAssert.Assert(!m_assertStatusChanges, "AppsFlyerIsRunning OFF!");
        }
    }

    /// <summary>
    /// Consent data is applied on every call, so a running SDK receives updates; starting,
    /// uninstall setup and partner settings happen only while not running. Example: (true, true,
    /// false) gives ForGDPRUser(true, false), starts the SDK and applies the "all" filter.
    /// </summary>
    public void ConfigureAppsFlyer(bool isGDPR, bool allowsDataUsage, bool allowsAdsPersonalisation)
    {
        AppsFlyerSDK.AppsFlyer.setConsentData(isGDPR
            ? AppsFlyerConsent.ForGDPRUser(allowsDataUsage, allowsAdsPersonalisation)
            : AppsFlyerConsent.ForNonGDPRUser());
        if (AppsFlyerIsRunning)
        {
            return;
        }

        AppsFlyerSDK.AppsFlyer.startSDK();
        AppsFlyerIsRunning = true;
        DebugAssert.Assert(!m_assertStatusChanges, "AppsFlyerIsRunning ON!");
        // Uninstall measurement needs a Pushwoosh push token; without one it is skipped and only
        // logged.
        if (Services.PushwooshNotificator.PushToken.IsNotNullOrEmpty())
        {
            SetupUninstallMeasurement(Services.PushwooshNotificator.PushToken);
        }
        else
        {
            LogService.Log("PushToken is null or empty");
        }
        // Ads-personalisation consent decides both partner sharing and whether Pushwoosh
        // identifiers are attached to AppsFlyer data.
        if (allowsAdsPersonalisation)
        {
            LogService.Log("User has consented to appsflyer");
            DisableSharingFilterForPartners();
            if (Services.PushwooshNotificator.PushToken.IsNotNullOrEmpty())
            {
                SetupPushWooshIntegration();
            }
            else
            {
                LogService.Log("PushToken is null or empty");
            }
        }
        else
        {
            LogService.Log("User has not consented to appsflyer");
            EnableSharingFilterForPartners();
        }
        
    }
    
    /// <summary>
    /// Subscribed in Setup; events whose args are not DeepLinkEventsArgs are ignored.
    /// </summary>
    void OnDeepLinkReceived(object sender, EventArgs args)
    {
        LogService.Log("OnDeepLinkReceived called");
        if (!(args is DeepLinkEventsArgs dpea)) 
            return;
        var ds = dpea.status;
        switch (ds)
        {
            case DeepLinkStatus.FOUND:
                LogService.Log("OnDeepLink", dpea.isDeferred() ? "This is a deferred deep link" : "This is a direct deep link");
                Dictionary<string, object>  deepLinkObj = null;
                if (dpea.deepLink != null)
                {
                    LogService.Log(dpea.deepLink.GetJsonString());
                }
                if (deepLinkObj != null)
                {
                    LogService.Log(deepLinkObj.GetJsonString());
                    object v;
                    // Only a string deep_link_value is forwarded, and the async deep link call is
                    // not awaited.
                    if (deepLinkObj.TryGetValue("deep_link_value", out v))
                    {
                        if (v is string link)
                        {
                            DeepLinkingService.ProcessDeepLinkAsync(link, false);
                            return;
                        }
                    }
                }
                break;
            case DeepLinkStatus.NOT_FOUND:
                LogService.Log("OnDeepLink", "Deep link not found");
                return;
            case DeepLinkStatus.ERROR:
                LogService.Log("OnDeepLink", "Deep link error");
                return;
        }
    }

    public bool IsValidCustomerIDSet()
    {
        return m_ValidCustomerIDSet;
    }

    /// <summary>
    /// Sends one queued event per frame until SendNextQueuedEvent returns false; it does nothing
    /// when the metrics service is absent or the AppsFlyer tracker is not an
    /// AppsFlyerMetricsTracker.
    /// </summary>
    private IEnumerator SendQueuedAppsFlyerEvents()
    {
        if (GARRAREX.Services.Ref.GARRAREXMetrics.Exists)
        {
            var appsflyerMetric = GARRAREX.Services.GARRAREXMetrics.GetPlatform(Brivator.Metrics.GARRAREXMetrics.Platform.AppsFlyer);
            if (appsflyerMetric is AppsFlyerMetricsTracker appsFlyerAppsFlyerMetricTracker)
            {
                while (appsFlyerAppsFlyerMetricTracker.SendNextQueuedEvent())
                {
                    yield return null;
                }
            }
        }
    }

    public async UniTask SetCustomerID(string customerID)
    {

    }

    /// <summary>
    /// The "all" entry excludes every partner from data sharing.
    /// </summary>
    public void EnableSharingFilterForPartners()
    {
        if (AFSM != null)
        {
            AFSM.SetSharingFilterForPartners(new List<string> { "all" });
        }
    }

    /// <summary>
    /// Passing null removes the filter, so sharing with partners is allowed.
    /// </summary>
    public void DisableSharingFilterForPartners()
    {
        if (AFSM != null)
        {
            AFSM.SetSharingFilterForPartners(null);
        }
    }

    /// <summary>
    /// One flag sets both data usage and ads personalisation, always as a GDPR user; the running
    /// state and sharing filter are left as they are.
    /// </summary>
    public void UpdateAppsFlyerConsent(bool hasConsented)
    {
        AppsFlyerSDK.AppsFlyer.setConsentData(AppsFlyerConsent.ForGDPRUser(hasConsented, hasConsented));
    }

    /// <summary>
    /// Attaches the Pushwoosh HWID and the session PreId as additional AppsFlyer data; skipped when
    /// no Pushwoosh instance exists.
    /// </summary>
    private void SetupPushWooshIntegration()
    {
        LogService.Log("SetupPushWooshIntegration called");
        if (Pushwoosh.Instance != null)
        {
            var hwid = Pushwoosh.Instance.HWID;
            var pwUserId = SessionData.PreId.ToString();

            Dictionary<string, string>  pushWooshData = new Dictionary<string, string>();
            pushWooshData.Add("pushwoosh_hwid", hwid);
            pushWooshData.Add("pushwoosh_user_id", pwUserId);
            AppsFlyerSDK.AppsFlyer.setAdditionalData(pushWooshData);
            LogService.Log("SetupPushWooshIntegration setAdditionalData");
        }
    }

    private void SetupUninstallMeasurement(string pushToken)
    {
        LogService.Log($"SetupUninstallMeasurement with token {pushToken}");
        LogService.Log($"SetupUninstallMeasurement with token {pushToken}");
    }
}
