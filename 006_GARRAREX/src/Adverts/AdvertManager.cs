/*
 * Drives a single rewarded advert through the AppLovin MAX SDK and reports its lifecycle to logs,
 * advert crumbs, metrics platforms and an ad-performance observer. Initialize calls Setup only
 * when IsValidPlatform reports true. Setup builds the Advert from the rewarded ad unit, and
 * InitialiseAdvertisingPlatform then requests GDPR consents, subscribes to SDK initialisation and
 * starts the SDK. Once the SDK reports ready, the rewarded callbacks are wired, IsInitialised is
 * set and Load may request an ad. From then on the SDK callbacks move the shared _advert through
 * LOADING, LOADED, PLAYING, FINISHED or FAILED. Debug-menu members expose the last recorded SDK
 * error and the SDK's own tools.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BrunoMikoski.DebugTools;
using Cysharp.Text;
using Brivator;
using Brivator.Metrics;
using GARRAREX;
using GARRAREX.Ads;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;
using GARRAREX.Utils;
using static MaxSdkBase;

namespace Adverts
{
  [DebuggableClass(Path = "Ads", SubTitle = "Tools for debugging the adverts")]
  [ServiceImplementation]
  public class AdvertManager : MonoBehaviour, IAdsManager
  {

    /// <summary>
    /// The one rewarded advert whose state every SDK callback updates; it stays null until Setup
    /// runs, which is why CurrentState, AddObserver, RemoveObserver and IsAdLoaded all guard
    /// against null.
    /// </summary>
    private Advert _advert;
    /// <summary>
    /// Written only by OnGetActionableConsents: the agreed flag of the last matching consent entry,
    /// or true when a 200 response carries no consent list.
    /// </summary>
    private bool _userAllowsPersonalisedAds = false;
    private string _admobTestDeviceID = "";
    private string _appLovinNetwork = "";
    /// <summary>
    /// Created in Start from the game session ID; it receives the load, failure and success
    /// notifications, the quit notice and the test event, so those paths need Start to have run
    /// first.
    /// </summary>
    private CAdManagerObserver _adManagerObserver;
    /// <summary>
    /// Name of the callback that produced _lastErrorInfo; both are set together by SetLastErrorData
    /// and reset together by ClearAppLovinErrorInfo.
    /// </summary>
    private string _lastErrorCallback = string.Empty;
    private MaxSdkBase.ErrorInfo _lastErrorInfo;
    
    /// <summary>
    /// The debug tool calls UpdateAppLovinInformation before it reads this field, so the text shown
    /// is rebuilt from the current logging flag and the last error on every read.
    /// </summary>
    [DebuggableField(Path = "AppLovin/Last Error/Message", OnBeforeGetValueMethodName = nameof(UpdateAppLovinInformation))]
    [Multiline]
    private string _debugInformation;

    public static string Provider => "AppLovin";

    public bool IsInitialised { get; private set; }

    /// <summary>
    /// Falls back to PLACEMENT_NOT_AVAILABLE while no advert exists, that is, before Setup has run.
    /// </summary>
    public Advert.eAdState CurrentState => _advert?.State ?? Advert.eAdState.PLACEMENT_NOT_AVAILABLE;

    /// <summary>
    /// Static cache of the WebView package version, shared by every instance and filled on first
    /// use by GetChromeAppVersion.
    /// </summary>
    private static string _chromeVersion = null;

    public void Start()
    {
      // The observer exists only after Unity calls Start, so calls to SendTestAdPerformanceMetric
      // or OnApplicationQuit need Start to have run first.
      _adManagerObserver = new CAdManagerObserver( GARRAREX.WebService.Session.SessionData.GameSessionID );
    }

    public void SendTestAdPerformanceMetric()
    {
      _adManagerObserver.SendTestEvent();
    }

    /// <summary>
    /// Returns false and logs when the advert or its placement ID is missing. Otherwise it sets
    /// _advert to LOADING before asking MAX to load, so that state holds until the loaded or
    /// load-failed callback replaces it.
    /// </summary>
    private bool LoadRewardedVideo( Advert advert )
    {
      if ( advert == null || string.IsNullOrEmpty( advert.PlacementID ) )
      {
        LogService.LogError( "AdvertManager", "LoadRewardedVideo : missing advert or placement id" );
        return false;
      }

      _advert.SetState( Advert.eAdState.LOADING );
      LoadRewardedAd( advert.PlacementID );
      return true;
    }

    /// <summary>
    /// The whole setup chain, including the consent request and the SDK start, happens only when
    /// IsValidPlatform reports true.
    /// </summary>
    public void Initialize()
    {
      if ( IsValidPlatform() )
        Setup();
    }

    public void OnApplicationPause( bool pauseStatus )
    {
      // Pause, focus and quit changes are left as warning-level breadcrumbs named after the
      // calling method, for example "OnApplicationPause:True".
      LogService.AddCrumb( MethodBase.GetCurrentMethod().Name + ":" + pauseStatus, LogType.Warning );
    }

    public void OnApplicationFocus( bool hasFocus )
    {
      LogService.AddCrumb( MethodBase.GetCurrentMethod().Name + ":" + hasFocus, LogType.Warning );
    }
    
    public void OnApplicationQuit()
    {
      LogService.AddCrumb(MethodBase.GetCurrentMethod().Name, LogType.Warning);
      _adManagerObserver.NotifyAppClosing();
    }

    public bool IsValidPlatform()
    {
      return false;
    }

    public static bool IsAdvertAvailable()
    {
      return false;
    }

    public void Setup()
    {
      LogService.Log( "AdvertManager", "Setup called*******" );
      // A non-empty configured test device ID is registered with MAX before the SDK is initialised
      // further down in Setup.
      if ( Services.Configuration.GetValue( "admob_test_device_id", out string devID ) && !string.IsNullOrEmpty( devID ) )
      {
        _admobTestDeviceID = devID;
        MaxSdk.SetTestDeviceAdvertisingIdentifiers(new string[] { _admobTestDeviceID} );
      }

      // The advert is created from the rewarded ad unit that PlacementIdFinder returns; it exists
      // even when InitialiseAdvertisingPlatform later returns early without starting the SDK.
      _advert = new Advert( eAdType.Rewarded, PlacementIdFinder.FindRewardedAdUnit() );
      if ( _advert != null )
        AdvertCrumb( "Pre:InitialiseAdvertisingPlatform " + JsonUtility.ToJson( _advert ), LogType.Log );

      InitialiseAdvertisingPlatform();
      AdvertCrumb( "Post:InitialiseAdvertisingPlatform", LogType.Log );
    }

    public bool ShowConsentDialog(Action callback)
    {
      return false;
    }

    /// <summary>
    /// Callbacks are handed to the current Advert; calls made before Setup creates it have no
    /// effect because of the null-conditional.
    /// </summary>
    public void AddObserver(Action<Advert.eAdState> callback)
    {
      _advert?.AddObserver(callback);
    }

    public void RemoveObserver(Action<Advert.eAdState> callback)
    {
      _advert?.RemoveObserver(callback);
    }
    
    /// <summary>
    /// Ready only when an advert with a placement ID exists and MAX reports a rewarded ad ready for
    /// that unit.
    /// </summary>
    public bool IsAdLoaded()
    {
      if ( _advert == null || string.IsNullOrEmpty(_advert.PlacementID) )
      {
        return false;
      }

      return MaxSdk.IsRewardedAdReady(_advert.PlacementID);
    }

    /// <summary>
    /// The checks run in order: SDK initialised, advert created, then IsAdvertAvailable. Only the
    /// last check marks the advert FAILED; the earlier ones just log and return false. A true
    /// result means the load was requested; whether an ad arrives is reported later through the
    /// load callbacks.
    /// </summary>
    public bool Load()
    {
      if ( !IsInitialised )
      {
        LogService.LogError( "AdvertManager", "Advert system not initialised yet" );
        return false;
      }
      
      if ( _admobTestDeviceID != "" )
      {
        LogService.Log( "AdvertManager", "Loading rewarded advert with device id: "+_admobTestDeviceID );
      }

      AdvertCrumb( "Advertmanager:LoadRewarded, admob devid:" + _admobTestDeviceID );
      
      if ( _advert == null )
      {
        LogService.LogError( "AdvertManager", "Rewarded advert not setup" );
        AdvertCrumb( "AdvertManager :  Load : Unable to  advert" );
        return false;
      }

      if ( !IsAdvertAvailable() )
      {
        _advert.SetState(Advert.eAdState.FAILED);
        DebugAssert.Message("Device is blacklisted for adverts - not loading advert");
        return false;
      }
      LogService.Log("AdvertManager", "Loading rewarded video");

      if (_advert != null)
        AdvertCrumb("LoadRewardedVideo called  " + JsonUtility.ToJson(_advert), LogType.Log);

      LoadRewardedVideo( _advert );
      return true;
    }

    public void Play( string placementName, string jwtToken = null )
    {
      // The token itself is never logged, only whether one was passed.
      LogService.Log( $"{nameof( AdvertManager )}:Play called with placementName {placementName} and jwtToken {( jwtToken.IsNullOrEmpty() ? "null/empty" : "provided" )}" );
      AdvertCrumb( "****PlayCalled****" );
      // _advert is dereferenced directly, so Play must not be called before Setup has created it.
      ShowRewardedAd( _advert.PlacementID, placementName, jwtToken );
    }
    
    public void Play( ePlacementName placementName, string jwtToken = null )
    {
      // The enum member's name becomes the placement string passed on to MAX.
      Play( placementName.ToString(), jwtToken );
    }
    
    #region GDPR_CONSENT
    private void GDPRLoginError( IWebRequest request )
    {
      // The HTTP status code is made available to localised text through the "<ERROR>" replacement
      // token before the popup is shown.
      Localisation.AddReplacement( "<ERROR>", request.StatusCode.ToString() );
      AdvertCrumb( MethodBase.GetCurrentMethod().Name + ":ERROR:" + request.StatusCode, LogType.Log );
      
      // The popup's callback issues a new consent request that is routed back to
      // OnGetActionableConsents, so each further failure brings this popup back.
      PopupController.ShowMessage(
        PopupDataFactory.eButtonType.CancelRetry,
        LocalisationKeys.Error,
        LocalisationKeys.NetworkError,
        () => { IWebRequest webRequest = WebServices.GetAdmobMediationConsents();
          webRequest.OnFinished += OnGetActionableConsents;; }
      );
    }

    private void initGDPR()
    {
      LogService.Log("AdvertManager", "iInit GDPR");
      AdvertCrumb(MethodBase.GetCurrentMethod().Name, LogType.Log);
      IWebRequest consentRequest = WebServices.GetAdmobMediationConsents();
      // The response, successful or not, is handled in OnGetActionableConsents.
      consentRequest.OnFinished += OnGetActionableConsents;
    }

    private void OnGetActionableConsents(IWebRequest request)
    {
      // The "GDPR" spinner is popped first, on every outcome.
      Services.UIManager.PopSpinner("GDPR");

      // Any status other than 200 takes the error branch below and its retry popup.
      if ( request.StatusCode == 200 )
      {
        LogService.Log("AdvertManager", "200 consents required");
        // returns 200 if things required to be consented to, otherwise 201
        if ( request.ResponseData.HasValidKey( "current_consents" ) )
        {
          // The cast yields null when the stored value is not an array of dictionaries, and the
          // null check skips the loop in that case.
          Dictionary<string, object>[] consents = request.ResponseData["current_consents"] as Dictionary<string, object>[];
          LogService.Log("AdvertManager", "response data***");
          if (consents != null)
            foreach ( Dictionary<string, object> c in consents )
            {
              // Only entries whose uuid contains "consent." and that carry an agreed flag count.
              // Each one overwrites the previous value, so the last one wins: entries with agreed
              // true and then false leave personalised ads off.
              if ( c.GetValidEntry( "uuid", out string key ) && key.Contains( "consent." ) )
              {
                if ( c.GetValidEntry( "agreed", out bool value ) )
                {
                  LogService.Log( "AdvertManager",$"OnGetActionableConsents: {key} agreed: {value} " );
                  _userAllowsPersonalisedAds = value;
                }
              }
            }
        }
        else
        {
          LogService.Log("AdvertManager", "no valid key available ****");
          LogService.Log("AdvertManager", "outside the eu region****");
          // A 200 response without a consent list allows personalised ads.
          _userAllowsPersonalisedAds = true;
        }

        LogService.Log( "AdvertManager","User allows personalised ads: " + _userAllowsPersonalisedAds );
      }
      else
      {
        LogService.LogError("AdvertManager", "Actionable Consents status: " + request.StatusCode);
        GDPRLoginError(request);
      }
    }
    #endregion

    /// <summary>
    /// Subscribes every rewarded callback once. The only caller is the SDK-initialised handler,
    /// which removes itself after its first run.
    /// </summary>
    private void InitialiseRewardedAds()
    {
      AdvertCrumb(MethodBase.GetCurrentMethod()?.Name);
      LogService.Log("AdvertManager", "AppLovin::InitialiseRewardedAds");
      MaxSdkCallbacks.Rewarded.OnAdLoadedEvent += OnRewardedAdLoadedEvent;
      MaxSdkCallbacks.Rewarded.OnAdLoadFailedEvent += OnRewardedAdLoadFailedEvent;
      MaxSdkCallbacks.Rewarded.OnAdDisplayedEvent += OnRewardedAdDisplayedEvent;
      MaxSdkCallbacks.Rewarded.OnAdClickedEvent += OnRewardedAdClickedEvent;
      MaxSdkCallbacks.Rewarded.OnAdHiddenEvent += OnRewardedAdHiddenEvent;
      MaxSdkCallbacks.Rewarded.OnAdDisplayFailedEvent += OnRewardedAdFailedToDisplayEvent;
      MaxSdkCallbacks.Rewarded.OnAdReceivedRewardEvent += OnRewardedAdReceivedRewardEvent;
      MaxSdkCallbacks.Rewarded.OnAdRevenuePaidEvent += OnRewardedAdRevenuePaidEvent;
    }
    
    private static void LoadRewardedAd(string adUnitId)
    {
      MaxSdk.LoadRewardedAd(adUnitId);
    }

    private void ShowRewardedAd(string adUnitId, string placementName, string jwtToken = null)
    {
      // With no token supplied, the session JWT is used instead.
      if ( jwtToken.IsNullOrEmpty() )
      {
        jwtToken = WebServices.Session.JWTSessionToken;
        LogService.Log("AdvertManager", "Advert token default");
      }
      else
      {
        LogService.Log("AdvertManager", "Advert token override");
      }
      
      AdvertCrumb( MethodBase.GetCurrentMethod().Name + ":" + placementName );
      // An ad is shown only when MAX has one ready and a token is present. A ready ad with no
      // token does nothing, and neither branch changes the advert state.
      if ( MaxSdk.IsRewardedAdReady( adUnitId ) )
      {
        if ( !jwtToken.IsNullOrEmpty() )
        {
          AdvertCrumb( "ShowRewardedAd " + placementName );
          MaxSdk.ShowRewardedAd( adUnitId, placementName, jwtToken );
        }
      }
      else
      {
        // With no ready ad, the network is recorded as "No Fill" both locally and as a Crashlytics
        // key.
        _appLovinNetwork = "No Fill";
        Services.FirebaseHandler.SetCrashlyticsCustomKey(FirebaseHandler.CrashlyticsCustomKeys.Loaded_Rewarded_Ad_Network, "No Fill");    
      }
    }

    private void OnRewardedAdLoadedEvent(string adUnitId, MaxSdkBase.AdInfo adInfo)
    {
      if ( adInfo != null )
      {
        LogService.Log("AdvertManager", $"AppLovin::OnRewardedAdLoadedEvent {adInfo}");
      }
      AdvertCrumb(MethodBase.GetCurrentMethod().Name);
      // The serving network name is kept for GetAppLovinNetwork and the Crashlytics key before the
      // observer is told and the advert becomes LOADED.
      _appLovinNetwork = adInfo.NetworkName;
      LogService.Log("AdvertManager", ZString.Format("AppLovinNetwork {0}",_appLovinNetwork));
      Services.FirebaseHandler.SetCrashlyticsCustomKey(FirebaseHandler.CrashlyticsCustomKeys.Loaded_Rewarded_Ad_Network, _appLovinNetwork);    
      _adManagerObserver.NotifyAdLoaded(adInfo);
      _advert.SetState(Advert.eAdState.LOADED);
    }

    private void OnRewardedAdLoadFailedEvent(string adUnitId, MaxSdkBase.ErrorInfo errorInfo)
    {
      LogService.Log("AdvertManager", "AppLovin::OnRewardedAdLoadFailedEvent");
      // The observer receives FAILED with no ad info. Error details are kept for the debug menu,
      // and unlike the display-failure path, no new load is requested here.
      _adManagerObserver.NotifyAdFailure(null, errorInfo, Advert.eAdState.FAILED);
      SetLastErrorData(nameof(OnRewardedAdLoadFailedEvent), errorInfo);
      if ( errorInfo != null )
      {
        AdvertCrumb( "AppLovin::OnRewardedAdLoadFailedEvent "+errorInfo, LogType.Log);
      }
      _advert.SetState(Advert.eAdState.FAILED);
    }

    private void OnRewardedAdDisplayedEvent(string adUnitId, MaxSdkBase.AdInfo adInfo)
    {
      LogService.Log("AdvertManager", "AppLovin::OnRewardedAdDisplayedEvent");
      // The observer is told FINISHED at display time, while the advert itself moves to PLAYING;
      // the advert reaches FINISHED only in the hidden callback.
      _adManagerObserver.NotifyAdSuccess(adInfo, Advert.eAdState.FINISHED);
      if ( adInfo != null )
      {
        AdvertCrumb(MethodBase.GetCurrentMethod().Name+":"+adInfo, LogType.Log);
      }
      _advert.SetState(Advert.eAdState.PLAYING);
    }

    private void OnRewardedAdFailedToDisplayEvent(string adUnitId, MaxSdkBase.ErrorInfo errorInfo, MaxSdkBase.AdInfo adInfo)
    {
      LogService.Log("AdvertManager", "AppLovin::OnRewardedAdFailedToDisplayEvent");
      _adManagerObserver.NotifyAdFailure(adInfo, errorInfo, Advert.eAdState.FAILED);
      SetLastErrorData(nameof(OnRewardedAdFailedToDisplayEvent), errorInfo);
      // Rewarded ad failed to display. We recommend loading the next ad
      if ( adInfo != null && errorInfo!=null)
      {
        AdvertCrumb( MethodBase.GetCurrentMethod()?.Name +":Error->"+adInfo+","+errorInfo, LogType.Log);
      }
      // The advert is set to FAILED and then straight back to LOADING by the reload, so FAILED is
      // only transient on this path.
      _advert.SetState(Advert.eAdState.FAILED);
      LoadRewardedVideo( _advert );
    }

    private void OnRewardedAdClickedEvent( string adUnitId, AdInfo adInfo )
    {
      LogService.Log("AdvertManager", "AppLovin::OnRewardedAdClickedEvent");
      // Clicks go to AppsFlyer and Firebase under different event names and with no parameters.
      Services.GARRAREXMetrics.GetPlatform(Brivator.Metrics.GARRAREXMetrics.Platform.AppsFlyer).SendAppEvent("af_ad_click", null);
      Services.GARRAREXMetrics.GetPlatform(Brivator.Metrics.GARRAREXMetrics.Platform.Firebase).SendAppEvent( "ad_click" , null );
      if ( adInfo != null )
      {
        AdvertCrumb(MethodBase.GetCurrentMethod().Name+":"+adInfo, LogType.Log);
      }
      
    }

    private void OnRewardedAdHiddenEvent(string adUnitId, MaxSdkBase.AdInfo adInfo)
    { 
      LogService.Log("AdvertManager", "AppLovin::OnRewardedAdHiddenEvent");
      if (adInfo != null)
      {
        AdvertCrumb(MethodBase.GetCurrentMethod().Name + ":" + adInfo, LogType.Log);
      }
      // Closing the ad sets FINISHED, and the UI manager's orientation-changed callback is then
      // forced.
      _advert.SetState(Advert.eAdState.FINISHED);
      Services.UIManager.ForceOnOrientationChangedCallback();
    }

    private void OnOrientationScreenSizeChanged()
    {
    }

    private void OnRewardedAdReceivedRewardEvent(string adUnitId, MaxSdkBase.Reward reward, MaxSdkBase.AdInfo adInfo)
    {
      LogService.Log("AdvertManager", "AppLovin::OnRewardedAdReceivedRewardEvent");
      // The observer gets PAID here as well as in the revenue callback, so one rewarded view can
      // notify PAID twice.
      _adManagerObserver.NotifyAdSuccess(adInfo,Advert.eAdState.PAID);
      if ( adInfo != null )
      {
        AdvertCrumb(MethodBase.GetCurrentMethod().Name+":"+adInfo, LogType.Log);
      }
      
      LogService.Log( "AdvertManager", $"User earned reward type '{reward.Label}' and amount {reward.Amount}" );
      _advert.OnRewarded();
      // The counter is incremented before it is read, so the count includes this ad: a stored 4
      // becomes 5 and "5" is sent to all platforms as iaa_life_count.
      Services.GARRAREXMetrics.IncrementAppMetric( UAMetricTypes.AdsWatched );
      Dictionary<string, string> data = new Dictionary<string, string>()
      {
        { "count", Services.GARRAREXMetrics.GetAppMetric(UAMetricTypes.AdsWatched).ToString() }
      };
      Services.GARRAREXMetrics.GetAllPlatforms().SendAppEvent( "iaa_life_count" , data );
    }

    private void OnRewardedAdRevenuePaidEvent(string adUnitId, MaxSdkBase.AdInfo adInfo)
    {
      LogService.Log("AdvertManager", "AppLovin::OnRewardedAdRevenuePaidEvent ");
      if ( adInfo != null )
      {
        AdvertCrumb(MethodBase.GetCurrentMethod().Name+":"+adInfo, LogType.Log);
      }

      _adManagerObserver.NotifyAdSuccess(adInfo,Advert.eAdState.PAID);
      // AppsFlyer revenue is logged only when adInfo is present, but _advert.OnPaid runs in both
      // cases.
      if ( adInfo == null )
        LogService.Log( "AdvertManager", "AppLovin::OnRewardedAdRevenuePaidEvent adInfo is null " );
      else
        TriggerAppsFlyerAdRevenueMetric(adUnitId, adInfo);

      _advert.OnPaid();
    }
    
    private void TriggerAppsFlyerAdRevenueMetric(string adUnitId, AdInfo adInfo)
    {
      // Revenue goes to AppsFlyer in USD with ApplovinMax as the mediation network and the serving
      // network's name. The extra values add the SDK's country code, the ad unit, the fixed type
      // "Rewarded" and the placement.
      Dictionary<string, string> eventValues = new Dictionary<string, string>()
      {
        {
          "country", MaxSdk.GetSdkConfiguration().CountryCode
        },
        {
          "ad_unit", adUnitId
        },
        {
          "ad_type", "Rewarded"
        },
        {
          "placement", adInfo.Placement
        }
      };
      LogService.Log("TriggerAppsFlyerAdRevenueMetric with values "+eventValues.GetJsonString());
      AppsFlyerSDK.AppsFlyer.logAdRevenue(new AppsFlyerSDK.AFAdRevenueData( adInfo.NetworkName,
        AppsFlyerSDK.MediationNetwork.ApplovinMax,
        "USD",
        adInfo.Revenue
      ), eventValues);
    }

    private void InitialiseAdvertisingPlatform()
    {
      // Returns early with only a crumb, leaving IsInitialised false, so Load keeps refusing.
      if ( !IsValidPlatform() )
      {
        AdvertCrumb( "InitialiseAdvertisingPlatform skipped: invalid platform" );
        return;
      }
      
      LogService.Log( "AdvertManager", "AppLovin::InitialiseAdvertisingPlatform" );
      AdvertCrumb( MethodBase.GetCurrentMethod()?.Name );
      
      // The consent request goes out before the SDK starts and runs independently of it.
      initGDPR();

      // Removes itself so only the first initialised event runs it. Callbacks are wired before
      // IsInitialised is set, so that Load's initialised check passes, and Load is called only
      // when IsAdvertAvailable reports true.
      void OnAppLovinMaxSdkInitialised(SdkConfiguration configuration)
      {
        MaxSdkCallbacks.OnSdkInitializedEvent -= OnAppLovinMaxSdkInitialised;
        InitialiseRewardedAds();
        IsInitialised = true;
        if ( IsAdvertAvailable() )
          Load();
      }

      // The handler is attached before InitializeSdk, so the initialised event cannot fire without
      // it.
      MaxSdkCallbacks.OnSdkInitializedEvent += OnAppLovinMaxSdkInitialised;
      // The MAX user ID is set before the SDK is initialised.
      MaxSdk.SetUserId(GARRAREX.Services.User.SouqaID);
      MaxSdk.SetVerboseLogging(false);
      MaxSdk.InitializeSdk();

      // The creative debugger is enabled only for debug launches, after initialisation has been
      // requested.
      if ( Services.DeepLinkingService.IsDebugLaunch() )
        MaxSdk.SetCreativeDebuggerEnabled(true);
    }

    public string GetAppLovinNetwork()
    {
      // Returns the last network recorded: a network name after a load, "No Fill" after an attempt
      // to show with no ready ad, or empty before either has happened.
      return _appLovinNetwork;
    }

    private static string GetChromeAppVersion()
    {
      // The lookup repeats while the cache is null or empty, so an empty result is queried again
      // on the next call.
      if ( string.IsNullOrEmpty( _chromeVersion ) )
        _chromeVersion = Brivator.Utils.DeviceServices.GETAppVersion( "com.google.android.webview" );

      return _chromeVersion;
    }
    
    public static void AdvertCrumb(string crumbText, LogType logType = LogType.Log)
    {
      string chromeVersion = GetChromeAppVersion();
      string uid = GARRAREX.Services.User.UserID.ToString();
      // Every crumb gets the prefix "[Chrome=<version>,UID=<user id>] > " before the given text.
      LogService.AdvertCrumbs("[Chrome="+chromeVersion+",UID="+uid+"] > "+crumbText,logType);
    }

    private void SetLastErrorData(string functionName, ErrorInfo errorInfo)
    {
      // Errors are recorded only for debug clients or developer accounts. A null error is logged
      // and leaves the previous record in place.
      if ( GARRAREX.Services.User.DebugClient || GARRAREX.Services.User.DeveloperAccount )
      {
        if ( errorInfo == null )
        {
          LogService.Log("SetLastErrorData called with null errorInfo");
          return;
        }

        _lastErrorCallback = functionName;
        _lastErrorInfo = errorInfo;
        LogService.Log(GenerateErrorMessage());
      }
    }

    [DebuggableMethod(Path = "AppLovin/Mediation Debugger")]
    private void DebugShowMediationDebugger()
    {
      MaxSdk.ShowMediationDebugger();
    }

    [DebuggableMethod(Path = "AppLovin/Toggle Logs")]
    private void DebugToggleAppLovinLogs()
    {
      // Flips verbose logging and then rebuilds the debug text so the displayed flag matches the
      // new state.
      MaxSdk.SetVerboseLogging(!MaxSdk.IsVerboseLoggingEnabled());
      UpdateAppLovinInformation();
    }
    
    [DebuggableMethod(Path = "AppLovin/ShowInterstitial")]
    private void DebugShowInterstitial()
    {
      Services.AppLovinInterstitial.LoadInterstitial();
      Services.AppLovinInterstitial.ShowInterstitial();
    }

    [BrunoMikoski.DebugTools.DebuggableMethod(Path = "Send Test Ad Perf Metric")]
    private void DebugSendTestAdPerformanceMetric()
    {
      Services.AdvertManager.SendTestAdPerformanceMetric();
    }
    
    [DebuggableMethod(Path = "AppLovin/Last Error/Clear")]
    private void ClearAppLovinErrorInfo()
    {
      // After clearing, GenerateErrorMessage reports "No Error Info Recorded".
      _lastErrorCallback = string.Empty;
      _lastErrorInfo = null;
      UpdateAppLovinInformation();
    }

    private void UpdateAppLovinInformation()
    {     
      _debugInformation = GenerateErrorMessage();
    }

    private string GenerateErrorMessage()
    {
      // The logging flag and callback name are always written. Without an error the text stops at
      // "No Error Info Recorded"; otherwise code, description, message, latency and load-failure
      // info follow.
      Utf16ValueStringBuilder errorMessageBuilder = ZString.CreateStringBuilder();
      errorMessageBuilder.AppendLine($"Verbose Logging: {MaxSdk.IsVerboseLoggingEnabled()}");
      errorMessageBuilder.AppendLine();

      errorMessageBuilder.AppendLine($"Callback: {AddPlaceHolderWhenNonSet(_lastErrorCallback)}");
      errorMessageBuilder.AppendLine();

      errorMessageBuilder.AppendLine("Error Info:");
      if (_lastErrorInfo == null)
      {
        errorMessageBuilder.AppendLine("No Error Info Recorded");
        return errorMessageBuilder.ToString();
      }
      
      errorMessageBuilder.AppendLine($"Code: {_lastErrorInfo.Code}");
      errorMessageBuilder.AppendLine($"Code Description: {GetDescription(_lastErrorInfo.Code)}");
      errorMessageBuilder.AppendLine($"Message: {AddPlaceHolderWhenNonSet(_lastErrorInfo.Message)}");
      errorMessageBuilder.AppendLine($"LatencyMillis: {_lastErrorInfo.LatencyMillis}"); 
      errorMessageBuilder.AppendLine($"AdLoadFailureInfo: {AddPlaceHolderWhenNonSet(_lastErrorInfo.AdLoadFailureInfo)}");
      errorMessageBuilder.AppendLine();

      // Mediated-network details are added only for AdDisplayFailed, and waterfall info only when
      // present.
      if ( _lastErrorInfo.Code == MaxSdkBase.ErrorCode.AdDisplayFailed )
      {
        errorMessageBuilder.AppendLine("MediatedNetworkError");
        errorMessageBuilder.AppendLine($"Code: {_lastErrorInfo.MediatedNetworkErrorCode}");
        errorMessageBuilder.AppendLine($"Message: {_lastErrorInfo.MediatedNetworkErrorMessage}");
        errorMessageBuilder.AppendLine();
      }
      
      if (_lastErrorInfo.WaterfallInfo != null)
      {
        errorMessageBuilder.AppendLine($"WaterfallInfo: {_lastErrorInfo.WaterfallInfo}");
        errorMessageBuilder.AppendLine();
      }

      return errorMessageBuilder.ToString();
    }

    /// <summary>
    /// Maps each listed MAX error code to a fixed explanation; any code not listed gets the generic
    /// text.
    /// </summary>
    internal static string GetDescription(MaxSdkBase.ErrorCode code)
    {
      string description;

      switch (code)
      {
        case MaxSdkBase.ErrorCode.Unspecified:
          description = "This error code represents an error that could not be categorized into one of the other defined errors. See the message field in the error object for more details.";
          break;
        case MaxSdkBase.ErrorCode.NoFill:
          description = "This error code indicates that MAX returned no eligible ads from any mediated networks for this app/device.";
          break;
        case MaxSdkBase.ErrorCode.AdLoadFailed:
          description = "This error code indicates that MAX returned eligible ads from mediated networks, but all ads failed to load. See the adLoadFailureInfo field in the error object for more details.";
          break;
        case MaxSdkBase.ErrorCode.AdDisplayFailed:
          description = " This error code represents an error that was encountered when showing an ad.";
          break;
        case MaxSdkBase.ErrorCode.NetworkError:
          description = "This error code indicates that the ad request failed due to a generic network error. See the message field in the error object for more details.";
          break;
        case MaxSdkBase.ErrorCode.NetworkTimeout:
          description = "This error code indicates that the ad request timed out due to a slow internet connection.";
          break;
        case MaxSdkBase.ErrorCode.NoNetwork:
          description = "This error code indicates that the ad request failed because the device is not connected to the internet.";
          break;
        case MaxSdkBase.ErrorCode.InvalidAdUnitId:
          description = "This error code indicates that the SDK failed to load an ad because the publisher provided an invalid ad unit identifier.";
          break;
        case MaxSdkBase.ErrorCode.FullscreenAdAlreadyShowing:
          description = "This error code indicates that you attempted to show a fullscreen ad while another fullscreen ad is still showing.";
          break;
        case MaxSdkBase.ErrorCode.FullscreenAdLoadWhileShowing:
          description = "This error code indicates you are attempting to load a fullscreen ad while another fullscreen ad is still showing.";
          break;
        case MaxSdkBase.ErrorCode.FullscreenAdNotReady:
          description = "This error code indicates you are attempting to show a fullscreen ad before the one has been loaded.";
          break;
        case MaxSdkBase.ErrorCode.FullscreenAdAlreadyLoading:
          description = "This error code indicates you are attempting to load a fullscreen ad while another fullscreen ad is already loading.";
          break;
        default:
          description = "An unknown error occurred.";
          break;
      }

      return description;
    }

    /// <summary>
    /// Null or empty becomes "None Recorded"; for example, a cleared callback name prints
    /// "Callback: None Recorded".
    /// </summary>
    internal static string AddPlaceHolderWhenNonSet(string value)
    {
      if ( !string.IsNullOrEmpty( value ) )
        return value;

      return "None Recorded";
    }
  }
}
