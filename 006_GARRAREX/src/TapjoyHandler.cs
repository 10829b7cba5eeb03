/*
 * Wraps the Tapjoy SDK as a registered service that shows offer wall placements. Initialise, which
 * can be reached from the debug panel, subscribes to the SDK's static placement and connection
 * events. It then sets the GDPR, COPPA and consent flags on the privacy policy from configuration,
 * the user's country and Usercentrics consent. LoadOfferWall either shows content that is already
 * ready or creates a placement, requests it and stores the caller's callback. OnContentReady or
 * HandlePlacementRequestFailure later reports the outcome through that callback and clears
 * IsLoading, and OnDestroyed, hooked in the constructor, removes the SDK subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BrunoMikoski.DebugTools;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using States.Login;
using TapjoyUnity;
using Unity.Usercentrics;
using UnityEngine.Events;

[ServiceImplementation]
[DebuggableClass]
public class TapjoyHandler : IConditionalService
{
    /// <summary>
    /// Channel name passed as the first argument of LogService.Log.
    /// </summary>
    private const string Logs = "Tapjin";

    public bool IsInitialised { get; private set; }

    /// <summary>
    /// The most recent placement, replaced by LoadOfferWall and by OnContentReady; OpenOfferWall
    /// shows it once its content is ready.
    /// </summary>
    private TJPlacement m_Placement;

    /// <summary>
    /// Callback of the load in progress; it is set only when a request starts and is cleared after
    /// the request completes or fails.
    /// </summary>
    private Action<bool> m_LoadedCallback;

    public bool IsLoading { get; private set; }

    /// <summary>
    /// Set true when a request starts and when a call arrives while loading; OnContentReady shows
    /// the content at once only while this is true.
    /// </summary>
    public bool AutoPlay
    {
        get;
        set;
    }

    /// <summary>
    /// Hooks OnDestroyed and registers with the debug panel; the finalizer undoes both, and it
    /// removes the event handler only if MonoBehaviourEvents still exists.
    /// </summary>
    public TapjoyHandler()
    {
        LogService.AddCrumb(MethodBase.GetCurrentMethod().Name);

        Services.MonoBehaviourEvents.OnDestroyedEvent += OnDestroyed;
        DebugPanel.RegisterDebuggable(this);
    }

    ~TapjoyHandler()
    {
        if (Services.Ref.MonoBehaviourEvents.Exists)
        {
            Services.MonoBehaviourEvents.OnDestroyedEvent -= OnDestroyed;
        }

        DebugPanel.UnregisterDebuggable(this);
    }

    public bool CanBeRegistered(ServiceLocator serviceLocator)
    {
        return true;
    }

    /// <summary>
    /// Returns false unconditionally, and Initialise checks it before doing any setup.
    /// </summary>
    public static bool IsAvailable()
    {
        return false;
    }

    //puts this behind a debugger button so you don't have
    //to wait for it if you don't need it while testing

    [DebuggableMethod]
    public void Initialise()
    {
        // Both conditions must hold; otherwise only a log line is written and nothing is
        // subscribed.
        if (IsAvailable() && !IsInitialised)
        {
            TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
            TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
            TJPlacement.OnContentReady += OnContentReady;
            TJPlacement.OnContentShow += OnContentShow;
            TJPlacement.OnContentDismiss += OnContentDismiss;

            Tapjoy.OnEarnedCurrency += OnEarnedCurrency;
            Tapjoy.OnAwardCurrencyResponse += OnAwardCurrency;
            Tapjoy.OnAwardCurrencyResponseFailure += OnAwardCurrencyFailure;
            Tapjoy.OnConnectSuccess += HandleConnectSuccess;
            Tapjoy.OnConnectFailed += HandleConnectFailed;
            Tapjoy.OnSetUserIDSuccess += HandleSetUserIDSuccess;

            // The GDPR and age flags are set before consent; a PlatformSupportException from
            // SetUserConsent is logged, and Initialise still goes on to mark itself initialised.
            DetermineAndSetGDPR();
            SetAgeForCOPPA();
            try
            {
                SetUserConsent();
            }
            catch (PlatformSupportException ex)
            {
                LogService.LogError(ZString.Format("Error: User Consent not supported on this platform: {0}", ex.Message));
            }

            LogService.Log(Logs, "[Tapjoy] is being connected.");
            var tags = new Dictionary<string, object>();
            tags.Add("TJC_OPTION_USER_ID" ,Services.User.SouqaID);
            IsInitialised = true;
        }
        else
        {
            LogService.Log(Logs, "[Tapjoy] is not available or already initialised.");
        }
    }

    /// <summary>
    /// With tapjoy consent the policy gets TRUE, and the TCF data is fetched only to be logged;
    /// without consent the policy gets FALSE.
    /// </summary>
    private void SetUserConsent()
    {
        //User Consent
        if (UsercentricsHelper.HasConsented(UsercentricsHelper.ConsentedServiceEnum.tapjoy))
        {
            LogService.Log(Logs, "[Tapjoy] User has provided consent to behavioural advertising.");
            TJPrivacyPolicy.GetPrivacyPolicy().SetUserConsent(TJStatus.TRUE);

            Usercentrics.Instance.GetTCFData(new UnityAction<TCFData>((tcfData) => LogService.Log(Logs,"TCF Data: " + tcfData)));
        }
        else
        {
            LogService.Log(Logs, "[Tapjoy] User has not provided consent to behavioural advertising.");
            TJPrivacyPolicy.GetPrivacyPolicy().SetUserConsent(TJStatus.FALSE);
        }
    }

    private void SetAgeForCOPPA()
    {
        LogService.Log(Logs, "[Tapjoy] User is NOT below age of consent - based on age rating of Avakin");
        // Always reports the user as not below the consent age, with no per-user check.
        TJPrivacyPolicy.GetPrivacyPolicy().SetBelowConsentAge(TJStatus.FALSE);
    }    

    private void OnDestroyed()
    {
        // Removing a handler that was never added leaves a C# event unchanged, so this behaves the
        // same whether or not Initialise subscribed.
        TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
        TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
        TJPlacement.OnContentReady -= OnContentReady;
        TJPlacement.OnContentShow -= OnContentShow;
        TJPlacement.OnContentDismiss -= OnContentDismiss;

        Tapjoy.OnEarnedCurrency -= OnEarnedCurrency;
        Tapjoy.OnAwardCurrencyResponse -= OnAwardCurrency;
        Tapjoy.OnAwardCurrencyResponseFailure -= OnAwardCurrencyFailure;
        Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
        Tapjoy.OnConnectFailed -= HandleConnectFailed;
        Tapjoy.OnSetUserIDSuccess -= HandleSetUserIDSuccess;
    }

    public void LoadOfferWall(string placementId, Action<bool> loadedCallback)
    {
        LogService.Log(Logs, "[Tapjoy] load offer called");

        // Calls made before initialisation, and later calls while not connected, report false
        // through the callback straight away.
        if (!IsInitialised)
        {
            loadedCallback.AttemptInvoke(false);

            LogService.Log(Logs, "[Tapjoy] sdk is not initialised yet");
            return;
        }

        if (!IsLoading)
        {
            // Content that is already ready from an earlier request is shown at once and no new
            // request is made; loadedCallback is neither stored nor invoked on this path.
            if (OpenOfferWall())
            {
                LogService.Log(Logs, "[Tapjoy] open offer wall");
                return;
            }

            if (!Tapjoy.IsConnected)
            {
                loadedCallback.AttemptInvoke(false);

                LogService.Log(Logs, "[Tapjoy] : Tapjoy not connect so unable to request content", UnityEngine.Color.red);
                return;
            }

            // IsLoading blocks further requests until OnContentReady or
            // HandlePlacementRequestFailure clears it.
            IsLoading = true;
            AutoPlay = true;

            m_LoadedCallback = loadedCallback;

            m_Placement = TJPlacement.CreatePlacement(placementId);

            m_Placement.RequestContent();

            LogService.AddCrumb(ZString.Format("{0}:{1}", MethodBase.GetCurrentMethod().Name, placementId));

            // A metrics event with a fresh GUID as its instance id is sent for each new request,
            // but not for ready content that is shown or for repeated calls.
            new UserOfferwallOpened()
                .set_placement_id(placementId)
                .set_provider("tapjoyofw")
                .set_session_id(GARRAREX.WebService.WebServices.Session.SessionToken)
                .set_instance_id(Guid.NewGuid().ToString())
                .Send();
        }
        else
        {
            // A call made during loading only sets AutoPlay, so the pending request's content is
            // shown when it is ready; this call's loadedCallback is not kept.
            AutoPlay = true;
            LogService.Log(Logs, "[Tapjoy] : double load detected (please wait before attempting to load the offerwall again)", UnityEngine.Color.red);
        }
    }

    private bool OpenOfferWall()
    {
        if (m_Placement != null && m_Placement.IsContentReady())
        {
            LogService.Log(Logs, ZString.Format("[Tapjoy] content is ready - {0}", m_Placement.GetName()));
            LogService.AddCrumb(ZString.Format("Content is ready: {0},{1}", m_Placement.GetName(), m_Placement));

            m_Placement.ShowContent();
            return true;
        }

        return false;
    }

    private static void HandlePlacementRequestSuccess(TJPlacement placement)
    {
        LogService.Log(Logs, ZString.Format("[Tapjoy] RequestSuccess called:{0}", placement));
        LogService.AddCrumb(ZString.Format("{0}:", MethodBase.GetCurrentMethod().Name));
    }

    private void HandlePlacementRequestFailure(TJPlacement placement, string error)
    {
        LogService.Log(Logs, ZString.Format("[Tapjoy] RequestFailure called - placement:{0} error:{1}", placement, error));
        LogService.AddCrumb(ZString.Format("{0}:{1}", MethodBase.GetCurrentMethod().Name, error), UnityEngine.LogType.Error);

        // A failure ends the load: the stored callback receives false and is then dropped, so a
        // later request starts without it.
        IsLoading = false;

        m_LoadedCallback.AttemptInvoke(false);

        m_LoadedCallback = null;
    }

    private void HandleConnectSuccess()
    {
        LogService.Log(Logs, "[Tapjoy] connected successfully");

        // Connect success marks the handler as initialised, and connect failure clears the flag,
        // which makes LoadOfferWall report false until the next success.
        IsInitialised = true;
    }

    private void HandleConnectFailed(int code, string message)
    {
        LogService.Log(Logs, $"[Tapjoy] connection failed {code} " + message);

        IsInitialised = false;
        LogService.AddCrumb(ZString.Format("{0}:Tapjoy connection failed", MethodBase.GetCurrentMethod().Name), UnityEngine.LogType.Exception);
    }

    private static void HandleSetUserIDSuccess()
    {
        LogService.Log(Logs, "[Tapjoy] SetUserIDSuccess");
    }

    private static void OnContentShow(TJPlacement tjPlacement)
    {
        LogService.AddCrumb(ZString.Format("OnContentShow: {0},{1}", tjPlacement.GetName(), tjPlacement));
        LogService.Log(Logs, ZString.Format("[Tapjoy] : OnContentShow {0}", tjPlacement.ToString()), UnityEngine.Color.magenta);
    }

    private static void OnContentDismiss(TJPlacement tjPlacement)
    {
        LogService.AddCrumb(ZString.Format("OnContentDismiss: {0},{1}", tjPlacement.GetName(), tjPlacement));
        LogService.Log(Logs, ZString.Format("[Tapjoy] : OnContentDismiss {0}", tjPlacement.ToString()), UnityEngine.Color.magenta);
    }

    private static void OnEarnedCurrency(string currency, int amount)
    {
        LogService.Log(Logs, ZString.Format("[Tapjoy] OnEarnedCurrency currency:{0} - amount: {1}", currency, amount));
    }

    private static void OnAwardCurrency(string currency, int balance)
    {
        LogService.Log(Logs, ZString.Format("[Tapjoy] OnAwardCurrency response: {0} - amount:{1}", currency, balance));
    }

    private static void OnAwardCurrencyFailure(string response)
    {
        LogService.Log(Logs, ZString.Format("[Tapjoy] OnAwardCurrencyFailure: {0}", response));
    }

    private void OnContentReady(TJPlacement tjPlacement)
    {
        m_Placement = tjPlacement;

        // The placement from the event replaces m_Placement first; ready content is shown only
        // when AutoPlay is set, but the callback receives true either way.
        if (m_Placement.IsContentReady())
        {
            if (AutoPlay)
            {
                OpenOfferWall();
            }

            m_LoadedCallback.AttemptInvoke(true);
        }
        else
        {
            m_LoadedCallback.AttemptInvoke(false);

            LogService.Log(Logs, ZString.Format("[Tapjoy] content is NOT ready - {0}", m_Placement.GetName()));
            LogService.AddCrumb(ZString.Format("Content is not ready: {0},{1}", m_Placement.GetName(), m_Placement), UnityEngine.LogType.Warning);
        }

        // Reset after both outcomes, so the next LoadOfferWall can start a request.
        IsLoading = false;
        m_LoadedCallback = null;
    }
    
    void DetermineAndSetGDPR()
    {
        // Determine whether they are subject to GDPR
        string gdprOverride;
        Services.Configuration.GetValue("cmp_config.countrycode", out gdprOverride);
        var geoip = "";
        // A non-empty cmp_config.countrycode value overrides the user's own country code.
        if (String.IsNullOrEmpty(gdprOverride))
        {
            geoip = Services.User.CounytyCode; // pass back what we use
            LogService.Log($"GDPR Country code derived from geoip ({geoip})");
        }
        else
        {
            LogService.Log($"Overriding country code for GDPR to {gdprOverride}");
            geoip = gdprOverride;
        }
        // With no code from either source, the SDK is told FALSE, and the method returns before
        // adding the debug information line.
        if (String.IsNullOrEmpty(geoip))
        {
            LogService.Log($"Failed to determine country code for GDPR. Defaulting to FALSE.");
            TJPrivacyPolicy.GetPrivacyPolicy().SetSubjectToGDPR(TJStatus.FALSE);
            return;
        }
        // Codes are matched exactly and case-sensitively by List.Contains, so, for example, "FR"
        // sets TRUE while "fr" or "US" sets FALSE.
        var countriesForGDPR = new List<string>() { 
            "BE", // Belgium
            "BG", // Bulgaria
            "CZ", // Czech Republic
            "DK", // Denmark
            "DE", // Germany
            "EE", // Estonia
            "IE", // Ireland
            "GR", // Greece
            "ES", // Spain
            "FR", // France
            "HR", // Croatia
            "IT", // Italy
            "CY", // Cyprus
            "LV", // Latvia
            "LT", // Lithuania
            "LU", // Luxembourg
            "HU", // Hungary
            "MT", // Malta
            "NL", // Netherlands
            "AT", // Austria
            "PL", // Poland
            "PT", // Portugal
            "RO", // Romania 
            "SK", // Slovakia
            "SI", // Slovenia
            "FI", // Finland
            "SE", // Sweden 
            "GB", // United Kingdom of Great Britain Northern Ireland (the)
        };
        var subjectToGDPR = countriesForGDPR.Contains(geoip);
        if (subjectToGDPR)
        {
            TJPrivacyPolicy.GetPrivacyPolicy().SetSubjectToGDPR(TJStatus.TRUE);
            LogService.Log($"Subject to GDPR: {geoip}");
        }
        else
        {
            TJPrivacyPolicy.GetPrivacyPolicy().SetSubjectToGDPR(TJStatus.FALSE);
            LogService.Log($"Not subject to GDPR: {geoip}");
        }
        Services.DebugInformation.AddApplicationInformation("TJ Subject To GDPR: ", subjectToGDPR ? "Yes" : "No");
    }
}
