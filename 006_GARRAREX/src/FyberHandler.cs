#if TEST_ENVIRONMENT || FyberEnabled
#define IsEnabled
#endif
using System;
using FyberPlugin;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using BrunoMikoski.DebugTools;
using UnityEngine;

[ServiceImplementation()]
[DebuggableClass()]
public class FyberHandler : IConditionalService
{
    //
    // Consts
    //
    
    private const string Logs = "Tapjin";
    private const string DefaultPlacementID = "Default";
    private const string AlternativePlacementID = "CrownWall";
    private const string SecurityToken = "";
    private const string AppId = "";

    public enum ePlacementType
    {
        Default,
        Survey
    }

    private OfferWallRequester m_OfferWallRequester;
    private FyberAd m_OfferWallAd;
    private bool m_Initialised;
    private bool m_IsLoading;
    
    public FyberHandler()
    {
        LogService.AddCrumb(System.Reflection.MethodBase.GetCurrentMethod().Name, LogType.Log);
        
        Services.MonoBehaviourEvents.OnDestroyedEvent += OnDestroyed;
        
        DebugPanel.RegisterDebuggable(this);
    }

    ~FyberHandler()
    {
        if(Services.Ref.MonoBehaviourEvents.Exists) {            
            Services.MonoBehaviourEvents.OnDestroyedEvent -= OnDestroyed;
        }
        
        DebugPanel.UnregisterDebuggable(this);
    }
    
    public bool CanBeRegistered(ServiceLocator serviceLocator)
    {
        return true;
    }
    
    public static bool IsAvailable()
    {
#if IsEnabled
        return true;
#else
        return false;
#endif
    }

    [DebuggableMethod()]
    public void Initialise()
    {
        LogService.AddCrumb(nameof(Initialise), LogType.Log);
        
        if (IsAvailable() && !m_Initialised)
        {
            //Fyber callbacks
            FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
            FyberCallback.AdAvailable += OnAdAvailable;
            FyberCallback.AdNotAvailable += OnAdNotAvailable;
            FyberCallback.RequestFail += OnRequestFail;
            FyberCallback.AdStarted += OnAdStarted;
            FyberCallback.AdFinished += OnAdFinished;

            //
            // Set the log level to the appropriate development state (Debug one when within the test environment)
            //

            FyberLogger.EnableLogging(Services.User.DebugClient);

            LogService.Log(Logs, $"[Fyber] : Initialise version:{"9.2.0"}", Color.magenta);
            LogService.Log(Logs, $"[Fyber] : GDPR Consent:{GDPRDataHandler.UserHasConsented}", Color.magenta );

            User.SetGdprConsent(States.Login.UsercentricsHelper.HasConsented(States.Login.UsercentricsHelper.ConsentedServiceEnum.fyber));
            User.SetAppVersion(BuildData.BuildVersion);
            User.SetIap(Services.UserStats.IAPBought);
            User.SetLocation(new Location { Long = Brivator.Location.Longitude, Lat = Brivator.Location.Latitude });

            //
            // This is used to instantiate the FyberAd.
            //

            m_OfferWallAd = new FyberAd();

            FyberOverrides OWSTValidation = FyberOverrides.GetRestrictEntry();

            Fyber fyberAPIPack;
            //Handle Configuration Overrides
            if (OWSTValidation != null && OWSTValidation.HasFyberOverride)
            {
                LogService.Log(Logs, "[Fyber] : Initialise [overrides]", Color.magenta);
                fyberAPIPack = Fyber.With(OWSTValidation.FyberAppIdOverride).WithSecurityToken(OWSTValidation.FyberSecurityTokenOverride);
            }
            //Default to client defined values
            else
            {
                LogService.Log(Logs, "[Fyber] : Initialise [client]", Color.magenta);
                fyberAPIPack = Fyber.With(AppId).WithSecurityToken(SecurityToken);
            }

            fyberAPIPack.WithUserId(Services.User.SouqaID).Start();

            m_Initialised = true;
        }
        else
        {
            LogService.Log(Logs, m_Initialised ? "[Fyber][ERROR] - Initialise() has already been called, please check against double initialisation" 
                                               : "[Fyber][ERROR] - Initialise() missing token/app id (ignore error if on platform that doesn't support Fyber)", Color.red);
        }
    }
    
    private void OnDestroyed()
    {
        //Fyber callbacks
        FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
        FyberCallback.AdAvailable -= OnAdAvailable;
        FyberCallback.AdNotAvailable -= OnAdNotAvailable;
        FyberCallback.RequestFail -= OnRequestFail;
        FyberCallback.AdStarted -= OnAdStarted;
        FyberCallback.AdFinished -= OnAdFinished;
    }

    [DebuggableMethod(Path = "Show Offerwall - Default")]
    void ShowOfferWallDefault()
    {
        LogService.AddCrumb(nameof(ShowOfferWallDefault), LogType.Log);

        LoadOfferWall(DefaultPlacementID);
    }

    [DebuggableMethod(Path = "Show Offerwall - Alternative")]
    void ShowOfferWallAlternative()
    {
        LogService.AddCrumb(nameof(ShowOfferWallAlternative), LogType.Log);

        LoadOfferWall(AlternativePlacementID);
    }

    public void LoadOfferWall(string placementId)
    {
        LogService.AddCrumb($"{nameof(LoadOfferWall)}:{placementId}", LogType.Log);

        if (!m_Initialised || null == m_OfferWallAd)
        {
            return;
        }

        if (m_IsLoading)
        {
            LogService.Log(Logs, "[Fyber] : double load detected (please wait before attempting to load the offerwall again)", Color.red);
            return;
        }

        if (null != m_OfferWallAd.m_Ad)
        {
            // Display the associated Fyber ad.
            ShowOfferWall();
        }
        else
        {
            LogService.Log(Logs, "[Fyber] : Load Offerwall", Color.magenta);

            var instanceId = m_OfferWallAd.m_Ad != null ? m_OfferWallAd.m_Ad.instance_id : Guid.NewGuid().ToString();

            if (null == m_OfferWallRequester)
            {
                // Create an offerwall request object and set any additional parameters you might need.
                m_OfferWallRequester = OfferWallRequester.Create()
                    .CloseOnRedirect(true)
                    .ShowCloseButtonOnLoad(true)
                    ;
            }

            // Optional, add any custom parameter here
            m_OfferWallRequester.AddParameter("pub0", GARRAREX.WebService.WebServices.Session.SessionToken);
            m_OfferWallRequester.AddParameter("pub1", instanceId);

            if (!string.IsNullOrEmpty(placementId))
            {
                m_OfferWallRequester.WithPlacementId(placementId);
            }

            //
            //  Track open of OfferWall
            //

            new UserOfferwallOpened()
                .set_placement_id(placementId)
                .set_provider("fyber")
                .set_session_id(GARRAREX.WebService.WebServices.Session.SessionToken)
                .set_instance_id(instanceId)
                .Send()
                ;

            // Request to fill an offerwall.
            m_OfferWallRequester.Request();

            m_IsLoading = true;
        }
    }

    void ShowOfferWall()
    {
        LogService.AddCrumb(nameof(ShowOfferWall), LogType.Log);

        LogService.Log(Logs, "[Fyber] : Show Offerwall", Color.magenta);

        if (m_Initialised && null != m_OfferWallAd && null != m_OfferWallAd.m_Ad)
        {
            m_OfferWallAd.m_Ad.Start();
            m_OfferWallAd.m_Ad = null;
        }
    }

    //
    // Fyber Callbacks
    //

    void OnNativeExceptionReceivedFromSDK(string message)
    {
        LogService.AddCrumb($"{nameof(OnNativeExceptionReceivedFromSDK)}:{message}", LogType.Exception);

        LogService.Log(Logs, $"[Fyber][ERROR] : OnNativeExceptionReceivedFromSDK:{message}", Color.red);
    }

    void OnRequestFail(RequestError requestError)
    {
        LogService.AddCrumb($"{nameof(OnRequestFail)}:{requestError.Description}", LogType.Error);

        // The request for a given ad format failed.
        if (!string.IsNullOrEmpty(requestError.Description))
            LogService.Log(Logs, $"[Fyber] : OnRequestFail : {requestError.Description}", Color.red);

        m_IsLoading = false;
        m_OfferWallAd.m_Ad = null;
    }

    void OnAdNotAvailable(AdFormat format)
    {
        LogService.AddCrumb($"{nameof(OnAdNotAvailable)}:{format.ToString()}", LogType.Warning);

        LogService.Log(Logs, $"[Fyber][ERROR] : OnAdNotAvailable: {format}", Color.red);

        if (format == AdFormat.OFFER_WALL)
        {
            m_IsLoading = false;
            m_OfferWallAd.m_Ad = null;
        }
    }

    void OnAdAvailable(Ad advert)
    {
        m_IsLoading = false;

        if (null == advert)
        {
            LogService.LogError(Logs, "[Fyber] : OnAdAvailable: Ad == null");
            return;
        }

        LogService.AddCrumb($"{nameof(OnAdAvailable)}:{advert.PlacementId},{advert.AdFormat.ToString()}", LogType.Log);

        LogService.Log(Logs, $"[Fyber] : OnAdAvailable: {advert.PlacementId}", Color.magenta);
        // Ad fetched successfully, store the ad reference.
        if (null != m_OfferWallAd)
        {
            m_OfferWallAd.m_Ad = advert;
            ShowOfferWall();
        }
    }

    void OnAdStarted(Ad advert)
    {
        if (null != advert)
        {
            LogService.AddCrumb($"{nameof(OnAdStarted)}:{advert.AdFormat.ToString()},{advert.PlacementId}", LogType.Log);

            LogService.Log(Logs, $"[Fyber] : OnAdStarted {advert.PlacementId}", Color.magenta);
        }
    }

    void OnAdFinished(AdResult results)
    {
        if (null != results)
        {
            LogService.AddCrumb($"{nameof(OnAdFinished)}:{results.Message},{results.Status.ToString()},{results.AdFormat.ToString()}", LogType.Log);

            LogService.Log(Logs, $"[Fyber] : OnAdFinished {results.AdFormat} - status:{results.Status}", Color.magenta);
        }
    }

    private class FyberAd
    {
        public Ad m_Ad;

        public FyberAd()
        {
            m_Ad = null;
        }
    }
}
