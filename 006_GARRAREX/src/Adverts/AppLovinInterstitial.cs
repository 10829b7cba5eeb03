/*
 * Wraps AppLovin MAX interstitial ads: it registers SDK callbacks, decides whether an ad may be
 * loaded or shown, shows it and tracks when it ends. Both the load and show paths pass through the
 * same gates: valid platform, not subscribed, device not blacklisted, enabled config, and the
 * account-age and recent-purchase checks in CanUserWatchInterstitial. Showing also requires that
 * the last interstitial and the last AudioMob skippable ad are old enough. ShowInterstitial marks
 * the ad as Showing and starts a 60 second real-time timeout. The hidden, display-failed and
 * timeout paths set it back to Idle, which releases the coroutine in ShowSceneInterstitial. The
 * hidden event also records the finish time that later recency checks read.
 */
using AppsFlyerSDK;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Ads;
using GARRAREX.ConfigurationClasses;
using GARRAREX.IAP;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator;
using Brivator.Metrics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UDP.Common;
using Debug = GARRAREX.LogService;

namespace Adverts
{
    [ServiceImplementation]
    public class AppLovinInterstitial : MonoBehaviour
    {
        /// <summary>
        /// Built in Start with the current game session ID. Every SDK callback and application quit
        /// reports to it, so Start must run before any callback arrives.
        /// </summary>
        private CAdManagerObserver _adManagerObserver;

        /// <summary>
        /// Holds one interstitial Advert, built with the ad unit ID found when
        /// InitializeInterstitialAds succeeds. It stays null while ads are disabled.
        /// </summary>
        public List<Advert> AdvertList { get; private set; }

        /// <summary>
        /// Network name of the last loaded ad, or "No Fill" after CanShowInterstitial found no
        /// ready ad. It is read through GetAppLovinNetwork.
        /// </summary>
        private string m_AppLovinNetwork = "";

        private enum eAdState
        {
            Idle,
            Showing
        }
        /// <summary>
        /// Showing from a successful ShowInterstitial until the ad is hidden, fails to display or
        /// times out. ShowSceneInterstitial polls it to know when to resume.
        /// </summary>
        private eAdState AdState;

        /// <summary>
        /// Copied from the config in InitializeInterstitialAds. CanLoadInterstitial refuses while
        /// it is false.
        /// </summary>
        private bool Enabled { get; set; } = false;

        /// <summary>
        /// Server time at which the last ad ended. It is the start time plus the measured real-time
        /// length, and is only meaningful once HasWatchedAd is true.
        /// </summary>
        private DateTime LastAdvertFinishedDT;
        private DateTime LastAdvertStartDT;
        /// <summary>
        /// Value of Time.realtimeSinceStartup when the ad was shown. It is used to measure the ad
        /// length without relying on server time.
        /// </summary>
        private float startupTimeAtAdvertStart;

        private Timer AdvertTimeoutTimer;

        /// <summary>
        /// Set after the first hidden event in this run. Until then,
        /// UserHasWatchedRecentInterstitial never blocks an ad.
        /// </summary>
        private bool HasWatchedAd = false;

        public void Start()
        {
            _adManagerObserver = new CAdManagerObserver(GARRAREX.WebService.Session.SessionData.GameSessionID);
        }

        public void OnApplicationQuit()
        {
            _adManagerObserver.NotifyAppClosing();
        }

        bool AdIsShowing()
        {
            return AdState == eAdState.Showing;
        }

        /// <summary>
        /// Returns true only when the platform is valid, the config entry exists and is non-null,
        /// and it is enabled. In that case it subscribes every MAX interstitial callback, builds
        /// AdvertList and hooks purchase events. On any earlier false return, no callbacks are
        /// registered.
        /// </summary>
        public bool InitializeInterstitialAds()
        {
            if (!Services.AdvertManager.IsValidPlatform())
            {
                Debug.Log("AppLovinInterstitial initialization skipped: invalid platform");
                return false;
            }

            if (!Services.Configuration.GetValue("AppLovin_InterstitialConfig", out AppLovinInterstitialConfig config))
            {
                Debug.Log("AppLovinInterstitial Restricted Entry is missing");
                return false;
            }
            else if (config == null)
            {
                Debug.Log("AppLovinInterstitial Restricted Entry is null");
                return false;
            }

            Debug.Log($"Calling AppLovinInterstitial::InitializeInterstitialAds ({UnityEngine.UDP.Common.MiniJson.JsonEncode(config)})");
            AdvertManager.AdvertCrumb(MethodBase.GetCurrentMethod().Name, LogType.Log);
            Enabled = config.Enabled;
            if (Enabled)
            {
                Debug.Log($"AppLovinInterstitial Is Enabled");

                //Register Callbacks for interstitial ads
                MaxSdkCallbacks.Interstitial.OnAdLoadedEvent += OnInterstitialLoadedEvent;
                MaxSdkCallbacks.Interstitial.OnAdLoadFailedEvent += OnInterstitialLoadFailedEvent;
                MaxSdkCallbacks.Interstitial.OnAdDisplayedEvent += OnInterstitialDisplayedEvent;
                MaxSdkCallbacks.Interstitial.OnAdClickedEvent += OnInterstitialClickedEvent;
                MaxSdkCallbacks.Interstitial.OnAdHiddenEvent += OnInterstitialHiddenEvent;
                MaxSdkCallbacks.Interstitial.OnAdDisplayFailedEvent += OnInterstitialAdFailedToDisplayEvent;
                MaxSdkCallbacks.Interstitial.OnAdRevenuePaidEvent += OnInterstitialAdRevenuePaidEvent;

                // The advert list and purchase hook are set up only on the enabled path, so
                // AdvertList remains null when ads are off.
                SetupAdvertList();
                SetupPurchaseEventHandlerCallback();

                return true;
            }
            else
            {
                Debug.Log($"AppLovinInterstitial Is Disabled");
                return false;
            }
        }
        void SetupAdvertList()
        {
            AdvertManager.AdvertCrumb(MethodBase.GetCurrentMethod().Name, LogType.Log);
            AdvertList = new List<Advert>()
            {
                new Advert(eAdType.Interstitial, PlacementIdFinder.FindInterstitialAdUnit())
            };
        }

        /// <summary>
        /// On a successful purchase, it refreshes the stored most-recent-IAP timestamp.
        /// UserHasPurchasedRecentIAP reads that timestamp to suppress interstitials for a number of
        /// days after buying.
        /// </summary>
        static void SetupPurchaseEventHandlerCallback()
        {
            AdvertManager.AdvertCrumb(MethodBase.GetCurrentMethod().Name, LogType.Log);
            Services.StoreFront.PurchaseEventHandler += (success, offer) =>
            {
                Debug.Log($"AppLovinInterstitial PurchaseEventHandler called: {success}");
                if (success)
                {
                    GARRAREX.Services.UserStats.UpdateMostRecentIAPTimestamp();
                }
            };
        }
        /// <summary>
        /// Gate for requesting an ad from MAX. It passes false to CanUserWatchInterstitial, so only
        /// the purchase and account-age rules apply. The interstitial and AudioMob cooldowns do not
        /// block preloading.
        /// </summary>
        bool CanLoadInterstitial()
        {
            Debug.Log("Calling AppLovinInterstitial::CanLoadInterstitial");
            AdvertManager.AdvertCrumb(MethodBase.GetCurrentMethod()?.Name, LogType.Log);

            if (!Services.AdvertManager.IsValidPlatform())
            {
                Debug.Log("CanLoadInterstitial skipped: invalid platform");
                return false;
            }

            //Checks if the advert is enabled
            if (!Enabled)
            {
                Debug.Log($"AppLovinInterstitial is disabled, not loading interstitial");
                return false;
            }

            //Checks if the user is subscribed
            if (Services.User.IsSubscribed)
            {
                Debug.Log($"User Is Subscribed, not loading interstitial");
                return false;
            }

            if (QualitySettingsController.BlacklistedDevice)
            {
                Debug.Log(ZString.Format("Blacklisted device {0} does not support interstitial ads", SystemInfo.deviceModel));
                return false;
            }

            // The config is fetched again here rather than using the one read at initialization,
            // so a disabled config stops loading even when Enabled was set earlier.
            AppLovinInterstitialConfig config = AppLovinInterstitialConfig.GetConfig();
            if (config.Enabled)
            {
                if (!CanUserWatchInterstitial(config, false))
                {
                    Debug.Log($"User cannot load interstitial due to config checks");
                    return false;
                }
                else
                {
                    Debug.Log($"All checks passed, Load Interstitial Ads");
                    return true;
                }
            }
            else
            {
                Debug.Log($"Interstitial Config Is Disabled");
                return false;
            }
        }

        /// <summary>
        /// Gate for displaying an ad. It applies the full rule set, with cooldowns, and then
        /// requires a non-empty ad unit that MAX reports as ready.
        /// </summary>
        bool CanShowInterstitial()
        {
            Debug.Log("Calling AppLovinInterstitial::CanShowInterstitial");
            AdvertManager.AdvertCrumb(MethodBase.GetCurrentMethod()?.Name, LogType.Log);

            if (!Services.AdvertManager.IsValidPlatform())
                return false;

            if (Services.User.IsSubscribed)
            {
                Debug.Log($"User Is Subscribed, not showing interstitial");
                return false;
            }

            if(QualitySettingsController.BlacklistedDevice)
            {
                Debug.Log(ZString.Format("Blacklisted device {0} does not support interstitial ads", SystemInfo.deviceModel));
                return false;
            }


            AppLovinInterstitialConfig config = AppLovinInterstitialConfig.GetConfig();
            if (config.Enabled)
            {
                if (!CanUserWatchInterstitial(config, true))
                {
                    Debug.Log($"User cannot watch interstitial due to config checks");
                    return false;
                }
                else
                {
                    String adUnitId = PlacementIdFinder.FindInterstitialAdUnit();
                    if (String.IsNullOrEmpty(adUnitId))
                    {
                        Debug.Log($"Unable to find Interstitial AdUnit");
                        return false;
                    }
                    // A missing fill is recorded in m_AppLovinNetwork as "No Fill".
                    // GetAppLovinNetwork then reports that instead of the last loaded network.
                    if (!MaxSdk.IsInterstitialReady(adUnitId))
                    {
                        Debug.Log($"MaxSDK Interstitial Is Not Ready");
                        m_AppLovinNetwork = "No Fill";
                        return false;
                    }

                    Debug.Log($"All checks passed, show Interstitial Ads");
                    return true;
                }
            }
            else
            {
                Debug.Log($"Interstitial Config Is Disabled");
                return false;
            }
        }

        /// <summary>
        /// Returns false as soon as one rule blocks. The rules run in this order: recent purchase,
        /// new account, then, only when watchInterstitial is true, recent interstitial and recent
        /// AudioMob ad. A null config is replaced by the current one. All comparisons use server
        /// time.
        /// </summary>
        public static bool CanUserWatchInterstitial(AppLovinInterstitialConfig config, bool watchInterstitial)
        {
            if(config == null)
            {
                config = AppLovinInterstitialConfig.GetConfig();

            }

            DateTime currentServerTimeDT = WebServices.ServerTime;
            Debug.Log(ZString.Concat("AppLovin::CanShowInterstitial ServerTime is: ", currentServerTimeDT.ToString("MM/dd/yyyy HH:mm:ss")));

            if (UserHasPurchasedRecentIAP(config.DaysSinceLastPurchase, currentServerTimeDT))
            {
                return false;
            }

            if (UserAccountIsNew(config.DaysSinceAccountCreation, currentServerTimeDT))
            {
                return false;
            }

            // The load path stops here, so cooldown rules only ever prevent showing, never
            // preloading.
            if (!watchInterstitial)
                return true;
               

            if (UserHasWatchedRecentInterstitial(config.SecondsSinceLastAdShown, currentServerTimeDT))
            {
                return false;
            }

            // TimeSinceLastSkippableAd is compared directly with the configured seconds. For
            // example, 20 against a threshold of 30 blocks the ad.
            if (Services.AudioMobManager.TimeSinceLastSkippableAd < config.SecondsSinceLastAudioMobAdShown)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Treats User.CreatedDT as Unix seconds and compares fractional days of account age with
        /// the threshold. For example, an age of 2.4 days with a threshold of 3 returns true (too
        /// new). A threshold of 0 never blocks, since a non-negative age is never below 0.
        /// </summary>
        public static bool UserAccountIsNew(int daysSinceAccountCreationThreshold, DateTime currentServerDT)
        {
            AdvertManager.AdvertCrumb(MethodBase.GetCurrentMethod().Name, LogType.Log);
            DateTime dt = (new DateTime(1970, 1, 1)).AddSeconds(Services.User.CreatedDT);
            double result = (currentServerDT - dt).TotalDays;
            Debug.Log("Account age in days is " + result);
            Debug.Log("Days since account creation config is " + daysSinceAccountCreationThreshold);
            if (result < daysSinceAccountCreationThreshold)
            {
                Debug.Log("Account is not old enough to be shown Interstitial Ads");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Static, so it reads the instance state through Services.AppLovinInterstitial. For
        /// example, if the last ad finished 45 seconds ago and the threshold is 60, it returns true
        /// and blocks.
        /// </summary>
        public static bool UserHasWatchedRecentInterstitial(int secondsSinceLastAdShownThreshold, DateTime currentServerTimeDT)
        {
            AdvertManager.AdvertCrumb(MethodBase.GetCurrentMethod().Name, LogType.Log);
            if (GARRAREX.Services.AppLovinInterstitial.HasWatchedAd)
            {
                TimeSpan result = currentServerTimeDT - GARRAREX.Services.AppLovinInterstitial.LastAdvertFinishedDT;
                Debug.Log("Time in seconds since last advert watched " + result.TotalSeconds);
                Debug.Log("Time since last advert watched config is " + secondsSinceLastAdShownThreshold);

                if (result.TotalSeconds < secondsSinceLastAdShownThreshold)
                {
                    Debug.Log("Not enough time has passed since the last advert");
                    return true;
                }
            }
            else
            {
                Debug.Log("User has not watched an interstitial ad yet during this game session");
            }
            return false;
        }

        /// <summary>
        /// Stored timestamps of 0 and 1 both mean no purchase. Any other value is Unix seconds. For
        /// example, a purchase 1.5 days ago with a threshold of 2 returns true and blocks.
        /// </summary>
        public static bool UserHasPurchasedRecentIAP(int daysSinceLastPurchaseThreshold, DateTime currentServerTimeDT)
        {
            AdvertManager.AdvertCrumb(MethodBase.GetCurrentMethod().Name, LogType.Log);
            long mostRecentPurchaseTimestamp = GARRAREX.Services.UserStats.MostRecentPurchaseTimestamp;
            Debug.Log("mostRecentIAPTimestamp: " + mostRecentPurchaseTimestamp);
            if (mostRecentPurchaseTimestamp != 0 && mostRecentPurchaseTimestamp != 1)
            {
                DateTime mostRecentPurchaseDT = (new DateTime(1970, 1, 1)).AddSeconds(mostRecentPurchaseTimestamp);
                TimeSpan result = currentServerTimeDT - mostRecentPurchaseDT;
                Debug.Log("Time in days since last IAP is " + result.TotalDays);
                Debug.Log("Days Since Last Purchase Config is " + daysSinceLastPurchaseThreshold);
                if (result.TotalDays < daysSinceLastPurchaseThreshold)
                {
                    Debug.Log("Not enough time has passed since the last IAP");
                    return true;
                }
            }
            else
            {
                Debug.Log("User has not ever purchased an IAP");
            }
            return false;
        }

        /// <summary>
        /// Requests an ad from MAX only if CanLoadInterstitial passes. The result arrives later
        /// through OnInterstitialLoadedEvent or OnInterstitialLoadFailedEvent.
        /// </summary>
        public void LoadInterstitial()
        {
            if (!CanLoadInterstitial())
                return;

            string adUnitId = PlacementIdFinder.FindInterstitialAdUnit();
            AdvertManager.AdvertCrumb("AppLovin:LoadInterstitial " + adUnitId, LogType.Log);

            if (!String.IsNullOrEmpty(adUnitId))
            {
                MaxSdk.LoadInterstitial(adUnitId);
            }
            else
            {
                DebugAssert.Message("AppLovinInterstitial::LoadInterstitial - Could not find valid ad unit id to load interstitial");
            }
        }

        /// <summary>
        /// Coroutine used around scene travel. If an ad is actually shown, it shows the loading
        /// panel, waits until AdState leaves Showing, then yields to the on-demand manager's
        /// interstitial handling. If any check or the show call fails, it ends without yielding
        /// anything.
        /// </summary>
        public IEnumerator ShowSceneInterstitial(bool enteringScene = true)
        {
            Debug.Log("AppLovin::ShowSceneInterstitial");
            if (CanShowInterstitial())
            {
                if (ShowInterstitial())
                {
                    var loadingType = LoadProgress.LoadingType.none;
                    // A travel-specific loading type is chosen only when no loading panel exists
                    // yet. An existing panel is reused with LoadingType.none.
                    if (UIManager.Get<Panel_LoadingScreen>() == null)
                    {
                        loadingType = LoadProgressEvent.GetTravelType(enteringScene);
                    }

                    // Show the loading panel, which may have been disabled by a previous interstitial.
                    Panel_LoadingScreen.GetOrPush(true, loadingType).ToggleRandomMessages(true);

                    //Wait for ad to close
                    yield return new WaitWhile(AdIsShowing);
                    AdvertManager.AdvertCrumb("AppLovin:ShowSceneInterstitial (end)", LogType.Log);

                    Debug.Log("AppLovin::ShowSceneInterstitial - Did Finish Showing Ads");

                    yield return Services.Main.OnDemandManager.InterstitialAdvertShown();
                }
            }
        }

        /// <summary>
        /// Returns false without changing state if MAX has no ready ad. Otherwise it starts
        /// playback, sends the started metric and records the start state that the hidden and
        /// timeout handlers depend on.
        /// </summary>
        public bool ShowInterstitial()
        {
            string adUnitId = PlacementIdFinder.FindInterstitialAdUnit();
            AdvertManager.AdvertCrumb(MethodBase.GetCurrentMethod().Name, LogType.Log);
            if (!MaxSdk.IsInterstitialReady(adUnitId))
            {
                return false;
            }

            Debug.Log("AppLovin::ShowInterstitial");
            AdvertManager.AdvertCrumb("AppLovin::ShowInterstitial " + adUnitId, LogType.Log);

            MaxSdk.ShowInterstitial(adUnitId);
            MetricsManager.Create<GARRAREX.Metrics.InterstitialAdvert.InterstitialAdvertVideoStarted>().Send();

            // The timeout runs on real time, so a paused game does not stop it. If no hidden or
            // display-failed event arrives within 60 seconds, OnAdvertTimeout frees the waiting
            // coroutine.
            AdState = eAdState.Showing;
            //Create a timeout in case advertisment never finishes
            AdvertTimeoutTimer = new Timer(60f, OnAdvertTimeout, Timer.eMode.RealTime);
            startupTimeAtAdvertStart = Time.realtimeSinceStartup;
            // Server time at the start, extended by the measured length in
            // OnInterstitialHiddenEvent, gives the finish time used by the interstitial cooldown.
            LastAdvertStartDT = WebServices.ServerTime;
            Debug.Log(ZString.Format("AppLovin::ShowInterstitial LastAdvertStartDT: {0}", startupTimeAtAdvertStart));

            return true;
        }

        /// <summary>
        /// Only resets AdState and the timer. HasWatchedAd and LastAdvertFinishedDT are untouched,
        /// so a timed-out ad does not start the cooldown.
        /// </summary>
        void OnAdvertTimeout(Timer timer)
        {
            AdvertManager.AdvertCrumb(MethodBase.GetCurrentMethod().Name, LogType.Log);
            //If this gets called its because we should have finished watching the ad by now
            StopAdvertTimeoutTimer();
            AdState = eAdState.Idle;
        }

        /// <summary>
        /// Clears the field after stopping, so a later call from another end path does nothing.
        /// </summary>
        void StopAdvertTimeoutTimer()
        {
            if (AdvertTimeoutTimer != null)
            {
                Debug.Log($"Tapjin", "StopVideoTimeOutTimer");

                AdvertTimeoutTimer.Stop();
                AdvertTimeoutTimer = null;
            }
        }

        /// <summary>
        /// Remembers the serving network for GetAppLovinNetwork and reports availability to the
        /// observer and metrics.
        /// </summary>
        void OnInterstitialLoadedEvent(string adUnitId, MaxSdkBase.AdInfo adInfo)
        {
            _adManagerObserver.NotifyAdLoaded(adInfo);
            // Interstitial ad is ready for you to show. MaxSdk.IsInterstitialReady(adUnitId) now returns 'true'
            AdvertManager.AdvertCrumb(MethodBase.GetCurrentMethod().Name + ":" + UnityEngine.UDP.Common.MiniJson.JsonEncode(adInfo), LogType.Log);
            Debug.Log($"AppLovin::OnInterstitialLoadedEvent");
            MetricsManager.Create<GARRAREX.Metrics.InterstitialAdvert.InterstitialAdvertVideoAvailable>().Send();
            m_AppLovinNetwork = adInfo.NetworkName;

        }

        void OnInterstitialLoadFailedEvent(string adUnitId, MaxSdkBase.ErrorInfo errorInfo)
        {
            // No AdInfo exists when loading fails, so the observer gets null alongside the error.
            _adManagerObserver.NotifyAdFailure(null, errorInfo, Advert.eAdState.FAILED);
            // Interstitial ad failed to load
            Debug.Log($"AppLovin::OnInterstitialLoadFailedEvent {errorInfo}");
            AdvertManager.AdvertCrumb("AppLovin::OnInterstitialLoadFailedEvent:" + UnityEngine.UDP.Common.MiniJson.JsonEncode(errorInfo), LogType.Log);
        }

        /// <summary>
        /// Reports the ad as successfully displayed to the observer and sends the finished metric.
        /// AdState is not changed here; the hidden event ends the showing state.
        /// </summary>
        void OnInterstitialDisplayedEvent(string adUnitId, MaxSdkBase.AdInfo adInfo)
        {
            _adManagerObserver.NotifyAdSuccess(adInfo, Advert.eAdState.FINISHED);
            Debug.Log($"AppLovin::OnInterstitialDisplayedEvent" + UnityEngine.UDP.Common.MiniJson.JsonEncode(adInfo));
            MetricsManager.Create<GARRAREX.Metrics.InterstitialAdvert.InterstitialAdvertVideoFinished>().Send();
        }

        /// <summary>
        /// Ending the showing state here lets ShowSceneInterstitial continue when the ad could not
        /// appear.
        /// </summary>
        void OnInterstitialAdFailedToDisplayEvent(string adUnitId, MaxSdkBase.ErrorInfo errorInfo, MaxSdkBase.AdInfo adInfo)
        {
            _adManagerObserver.NotifyAdFailure(adInfo, errorInfo, Advert.eAdState.FAILED);

            // Interstitial ad failed to display.
            Debug.Log($"AppLovin::OnInterstitialAdFailedToDisplayEvent {errorInfo}");
            AdvertManager.AdvertCrumb("AppLovin::OnInterstitialAdFailedToDisplayEvent:" + UnityEngine.UDP.Common.MiniJson.JsonEncode(errorInfo), LogType.Log);

            AdState = eAdState.Idle;
            StopAdvertTimeoutTimer();

        }


        /// <summary>
        /// Forwards a click event to both AppsFlyer and Firebase, each under its own event name.
        /// </summary>
        void OnInterstitialClickedEvent(string adUnitId, MaxSdkBase.AdInfo adInfo)
        {
            AdvertManager.AdvertCrumb(MethodBase.GetCurrentMethod().Name + ":" + UnityEngine.UDP.Common.MiniJson.JsonEncode(adInfo), LogType.Log);
            Services.GARRAREXMetrics.GetPlatform(Brivator.Metrics.GARRAREXMetrics.Platform.AppsFlyer).SendAppEvent("af_ad_click");
            Services.GARRAREXMetrics.GetPlatform(Brivator.Metrics.GARRAREXMetrics.Platform.Firebase).SendAppEvent("ad_click");
        }

        /// <summary>
        /// Main end path of a shown ad: it measures the length, sends the viewed event, releases
        /// the waiting coroutine, starts the cooldown and updates the lifetime ads-watched count.
        /// </summary>
        void OnInterstitialHiddenEvent(string adUnitId, MaxSdkBase.AdInfo adInfo)
        {
            AdvertManager.AdvertCrumb(MethodBase.GetCurrentMethod().Name + ":" + UnityEngine.UDP.Common.MiniJson.JsonEncode(adInfo), LogType.Log);
            Debug.Log("AppLovin::OnInterstitialHiddenEvent");

            _adManagerObserver.NotifyAdSuccess(adInfo, Advert.eAdState.FINISHED);

            Debug.Log("AppLovin::OnInterstitialHiddenEvent startupTimeAtAdvertStart: " + startupTimeAtAdvertStart);
            Debug.Log("AppLovin::OnInterstitialHiddenEvent Time.realtimeSinceStartup: " + Time.realtimeSinceStartup);
            // Real-time length is truncated to whole seconds. For example, a start at 100.4 and a
            // hide at 131.9 gives 31.5, stored as 31.
            int advertLengthInSeconds = (int)Mathf.Floor(Time.realtimeSinceStartup - startupTimeAtAdvertStart);
            Debug.Log("AppLovin::OnInterstitialHiddenEvent AdLength: " + advertLengthInSeconds);

            new AdInterstitialViewed(Services.Apartment.AreaId, Services.Apartment.ApartmentName, advertLengthInSeconds, adInfo.AdFormat,
                               WebServices.Session.GetDeviceId()).Send();

            AdState = eAdState.Idle;
            StopAdvertTimeoutTimer();

            // Interstitial ad is hidden.
            LastAdvertFinishedDT = LastAdvertStartDT.AddSeconds(advertLengthInSeconds);
            HasWatchedAd = true;
            Debug.Log("AppLovin::OnInterstitialHiddenEvent LastWatchedDT: " + LastAdvertFinishedDT.ToString("MM/dd/yyyy HH:mm:ss"));

            // The counter is incremented first, so the payload carries the updated lifetime total.
            Services.GARRAREXMetrics.IncrementAppMetric(Brivator.Metrics.UAMetricTypes.AdsWatched, 1);
            Dictionary<string, string> payload = new()
            {
                { "count", Services.GARRAREXMetrics.GetAppMetric(Brivator.Metrics.UAMetricTypes.AdsWatched).ToString() },
            };
            Services.GARRAREXMetrics.GetAllPlatforms().SendAppEvent("iaa_life_count", payload);
        }

        /// <summary>
        /// Revenue is forwarded to AppsFlyer only when MAX supplies AdInfo.
        /// </summary>
        void OnInterstitialAdRevenuePaidEvent(string adUnitId, MaxSdkBase.AdInfo adInfo)
        {
            AdvertManager.AdvertCrumb(MethodBase.GetCurrentMethod().Name + ":" + UnityEngine.UDP.Common.MiniJson.JsonEncode(adInfo), LogType.Log);
            Debug.Log("AppLovin::OnInterstitialAdRevenuePaidEvent");
            if (adInfo != null)
            {
                TriggerAppsFlyerAdRevenueMetric(adUnitId, adInfo);
            }
        }

        /// <summary>
        /// Logs the revenue to AppsFlyer as USD under AppLovin MAX mediation, adding the SDK
        /// country code, ad unit, a fixed "Interstitial" type and the placement.
        /// </summary>
        void TriggerAppsFlyerAdRevenueMetric(string adUnitId, MaxSdkBase.AdInfo adInfo)
        {

            Dictionary<string, string> additionalParams = new Dictionary<string, string>
                {
                    { "country" , MaxSdk.GetSdkConfiguration().CountryCode},
                    { "ad_unit" , adUnitId },
                    { "ad_type" , "Interstitial" },
                    { "placement" , adInfo.Placement }
                };
            Debug.Log("TriggerAppsFlyerAdRevenueMetric with values " + additionalParams.GetJsonString());
            AFAdRevenueData data = new(adInfo.NetworkName, MediationNetwork.ApplovinMax, "USD", adInfo.Revenue);
            AppsFlyerSDK.AppsFlyer.logAdRevenue(data, additionalParams);
        }
        /// <summary>
        /// Returns the last loaded network name, "No Fill" after an unready show check, or an empty
        /// string if neither has happened.
        /// </summary>
        public string GetAppLovinNetwork()
        {
            return m_AppLovinNetwork;
        }
    }
}
