/*
 * Runs the in-scene ad placements driven by the Gadsme SDK and fills their screens with market
 * feed items in between. On registration it checks availability once, looking at the Android API
 * level, the platform, the advert system and a remote disable switch. If allowed, it wires SDK
 * callbacks, consent and camera, initialises the SDK and caps active ad contents from a
 * memory-based config. Apartment loads, scene refreshes and a return to the edit-apartment state
 * all call DisplayAds. That starts one cancellable routine which waits for the feed and live
 * objects, builds the video and banner screen sets, then cycles feed images onto them every 20
 * seconds. Apartment unload and unregistration run CleanUp, which cancels that routine and
 * releases what it holds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using BrunoMikoski.DebugTools;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Triggers;
using DG.Tweening;
using Gadsme;
using Brivator;
using GARRAREX.Metrics;
using GARRAREX.Tech.Utils;
using GARRAREX.Utils;
using static GARRAREX.Utils.Broadcaster;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Rendering;
using UniversalRenderer = UnityEngine.Rendering.Universal.UniversalRenderer;

namespace GARRAREX.Advertising
{
    [ServiceImplementation]
    [DebuggableClass(Path = "Tech/" + nameof(SceneAdvertisementService))]
    public class SceneAdvertisementService : MonoBehaviour, IOnServiceRegistered, IOnServiceUnregistered, IDependsOnServices
    {
        /// <summary>
        /// Null until IsGadsmeAvailable is first read; InitialAvailableFlag then sets it, and
        /// nothing clears it, so the decision holds for the rest of the session.
        /// </summary>
        [DebuggableField(Path = nameof(IsAvailable), ReadOnly = true, UpdateEveryFrame = true)]
        private bool? IsAvailable;

        public bool IsGadsmeRunning => m_isGadsmeRunning;

        public bool IsGadsmeAvailable
        {
            get
            {
                if (!IsAvailable.HasValue)
                {
                    InitialAvailableFlag();
                }

                return IsAvailable.HasValue && IsAvailable.Value;
            }
        }

        private const string SCREEN_TAG = "AdScreen";
        private const string BANNER_TAG = "AdBanner";
        private const string INTERACTION_TAG = "AdInteraction";
        private const string LOG_TAG = "Scene Advertisement";
        private const float SPHERE_COLLIDER_RADIUS = 0.3f;
        /// <summary>
        /// Seconds each feed item stays on screen before the loop releases it and picks the next.
        /// The delay runs on scaled time, so a time scale of 0 holds the current item.
        /// </summary>
        private const int MARKET_FEED_SWITCH_OFFER_SECONDS_DELAY = 20;

        [Header("Keys")]
        [SerializeField] private string m_appStoreAppKey = "YOUR_APP_STORE_APP_KEY";
        [SerializeField] private string m_appleStoreAppIdentifier = "com.example.app";
        [SerializeField] private string m_googlePlayAppKey = "YOUR_GOOGLE_PLAY_APP_KEY";
        [SerializeField] private string m_googlePlayAppleIdentifier = "com.example.app";
        [SerializeField] private string m_debugAndroidAppKey = "YOUR_DEBUG_ANDROID_APP_KEY";
        [SerializeField] private string m_debugIosAppKey = "YOUR_DEBUG_IOS_APP_KEY";


        [Header("References")]
        [SerializeField] private GameObject m_gadsmeVideo;
        [SerializeField] private GameObject m_gadsmeBanner;
        [SerializeField] private bool forceUseDebugSettings;

        /// <summary>
        /// Built in DisplayAdsAsync and set to null by CleanUp; the feed loop checks both for null
        /// on each pass.
        /// </summary>
        private GadsmeItems<GadsmePlacementVideo> m_GadsmeVideos;
        private GadsmeItems<GadsmePlacementBanner> m_GadsmeBanners;


        /// <summary>
        /// Set true by any viewable, visible or impression callback and false by any failed or
        /// no-ad callback. Loaded and clicked callbacks leave it unchanged, so it reflects the
        /// latest of those events across all placements.
        /// </summary>
        [DebuggableField(Path = "GadsmeRunning", ReadOnly = true, UpdateEveryFrame = true)]
        private bool m_isGadsmeRunning;

        /// <summary>
        /// Set when the display routine starts and cleared only by CleanUp and
        /// ReloadSceneScreenAds. Until one of those runs, further DisplayAds calls from loads,
        /// refreshes or state pops are ignored.
        /// </summary>
        private bool m_isAdsRoutineRunning = false;
        /// <summary>
        /// The one source that cancels the current display routine; it is cancelled and disposed
        /// before a replacement is created.
        /// </summary>
        private CancellationTokenSource m_cancellationToken;
        /// <summary>
        /// Feed items currently shown on the video and banner screens; each holds an image lock
        /// from this service until ReleaseCurrentDisplayItem drops it.
        /// </summary>
        private FeedItem m_currentDisplayingItem;
        private FeedItem m_currentDisplayingBannerItem;
        private string m_impressionUID;
        private float screenDistance = 32f;
        private float timeOnLevelLoaded = 0;
        private int m_timeSinceEnterScene = 0;
        private const int DefaultMaxPlacements = 1;

        [DebuggableField(Path = "MaxPlacements", ReadOnly = true, UpdateEveryFrame = true)]
        private int m_MaxPlacements = DefaultMaxPlacements;
        private const float GadsmeScreenAspectRatio4_3 = 4f / 3f;
        private const float GadsmeScreenAspectRatio16_9 = 16f / 9f;
        private const float GadsmeBannerAspectRatio_300_250 = 1.2f;

        /// <summary>
        /// Declares to the service locator which services this one depends on.
        /// </summary>
        System.Type[] IDependsOnServices.DependsOnServices
        {
            get
            {
                return new System.Type[]
                {
                    typeof(Apartment),
                    typeof(LifeClient),
                    typeof(Main),
                    typeof(ContextInteractionManager),
                    typeof(Configuration),
                };
            }
        }

        /// <summary>
        /// InitializeGadsMe runs before the event subscriptions, so availability and SDK setup are
        /// settled before any apartment load or camera change handler can fire.
        /// </summary>
        void IOnServiceRegistered.OnRegisteredOnServiceLocator(ServiceLocator serviceLocator)
        {
            UnityEngine.Debug.Log("Initializing GadsMe");
            InitializeGadsMe();
            Services.Apartment.OnFinishedLoading += OnApartmentFinishedLoading;
            Services.Apartment.OnSceneUnloadedEvent += OnApartmentUnloaded;
            Services.LifeClient.OnSceneRefreshReadyEvent += OnSceneRefreshReady;
            Services.CameraManager.OnUnityCameraChangedEvent += OnUnityCameraChanged;
            GDPRDataHandler.OnUserConsentChangedEvent += OnGDPRUserConsentChanged;
            Services.Broadcaster.Register(OnStatePopped, BroadcastEvent.OnPopped);
        }

        void IOnServiceUnregistered.OnUnregisteredFromServiceLocator(ServiceLocator serviceLocator)
        {
            CleanUp();

            // Each subscription is removed only if its service still exists. The static Gadsme
            // events are removed unconditionally, which has no effect when InitializeGadsMe never
            // added them.
            if (Services.Ref.Apartment.Exists)
            {
                Services.Apartment.OnFinishedLoading -= OnApartmentFinishedLoading;
                Services.Apartment.OnSceneUnloadedEvent -= OnApartmentUnloaded;
            }

            if (Services.Ref.LifeClient.Exists)
            {
                Services.LifeClient.OnSceneRefreshReadyEvent -= OnSceneRefreshReady;
            }

            if (Services.Ref.CameraManager.Exists)
            {
                Services.CameraManager.OnUnityCameraChangedEvent -= OnUnityCameraChanged;
            }

            if (Services.Ref.Broadcaster.Exists)
            {
                Services.Broadcaster.Unregister(OnStatePopped, BroadcastEvent.OnPopped);
            }

            GDPRDataHandler.OnUserConsentChangedEvent -= OnGDPRUserConsentChanged;
            GadsmeEvents.PlacementLoadedEvent -= GadsmePlacementLoaded;
            GadsmeEvents.PlacementViewableEvent -= GadsmePlacementViewable;
            GadsmeEvents.PlacementVisibleEvent -= GadsmePlacementVisible;
            GadsmeEvents.PlacementFailedEvent -= GadsmePlacementFailed;
            GadsmeEvents.PlacementClickedEvent -= GadsmePlacementClicked;
            GadsmeEvents.AdContentLoadedEvent -= GadsmeAdContentLoaded;
            GadsmeEvents.AdContentViewableEvent -= GadsmeAdContentViewable;
            GadsmeEvents.AdContentVisibleEvent -= GadsmeAdContentVisible;
            GadsmeEvents.AdContentFailedEvent -= GadsmeAdContentFailed;
            GadsmeEvents.AdContentClickedEvent -= GadsmeAdContentClicked;
            GadsmeEvents.ImpressionEvent -= GadsmeImpressionEvent;
            GadsmeEvents.PlacementNoAdEvent -= GadsmePlacementNoAd;
            GadsmeEvents.AdContentNoAdEvent -= GadsmeAdContentNoAd;
        }

        private void OnApartmentUnloaded()
        {
            // Stops the display routine and clears the guard, so the next apartment load starts a
            // fresh one.
            CleanUp();
        }

        private void OnGDPRUserConsentChanged()
        {
            // Re-reads the consent for the gadsme service each time the event fires and forwards
            // it; nothing reaches the SDK when Gadsme is unavailable.
            SetGadsmeGDPRConsent(States.Login.UsercentricsHelper.HasConsented(States.Login.UsercentricsHelper.ConsentedServiceEnum.gadsme));
        }

        private void OnStatePopped(BroadcastEvent broadcastEvent, Dictionary<string, object> data, bool logtime)
        {
            LogService.Log("Onstate Popped ****** ");
            // Only a popped state whose state_name matches State_EditApartment exactly (ordinal,
            // case-sensitive) restarts ads; a missing key or any other state does nothing.
            if (data.TryGetValue("state_name", out var val) && val.ToString().Equals(nameof(State_EditApartment), StringComparison.Ordinal))
            {
                //If the state is StateEditApartment then we need to display the ads
                DisplayAds();
            }
        }

        private void OnSceneRefreshReady()
        {
            DisplayAds();
        }

        public void SetInteractionsEnabled(bool enabled)
        {
            GadsmeSDK.SetInteractionsEnabled(enabled);
        }

        /// <summary>
        /// Log meant to be used in this service only.
        /// Using the defined scope gives the ability to search in logcat for the log services messages.
        /// </summary>
        /// <param name="targetMessage"> message to be logged.</param>
        /// <param name="owner"> optionally specify current object if the message is tied to it</param>
        [Conditional("DEBUG_SCENE_ADVERTISEMENT")]
        public static void Log(string targetMessage, UnityEngine.Object owner = null)
        {
            // Because of the Conditional attribute, calls to this method are removed at compile
            // time unless DEBUG_SCENE_ADVERTISEMENT is defined, and so is the evaluation of their
            // arguments.
            LogService.Log(LOG_TAG, targetMessage, null, owner);
        }

        private void OnUnityCameraChanged(Camera activeCameraUnity)
        {
            // Reading IsGadsmeAvailable here may itself trigger the one-time availability check.
            if (IsGadsmeAvailable)
            {
                GadsmeSDK.SetMainCamera(activeCameraUnity);
            }
        }

        public void OnInteractWithAd()
        {
            if (m_isAdsRoutineRunning)
            {
                return;
            }
        }

        private float GetTransformRatio(Transform activeScreen)
        {
            return activeScreen.localScale.x / activeScreen.localScale.y;
        }

        /// <summary>
        /// Checks run in order, and the first failure sets IsAvailable to false and returns. The
        /// config lookup is reached only on a valid platform with adverts available.
        /// </summary>
        private void InitialAvailableFlag()
        {
            // Check Android-specific API level requirement
            if (Application.platform == RuntimePlatform.Android && DeviceIdentifier.GetAndroidAPILevel() < 26)
            {
                LogService.Log("Android API < 26 detected for Gadsme, disabling");
                IsAvailable = false;
                return;
            }

            // Check if ad services are available
            if (!Services.AdvertManager.IsValidPlatform())
            {
                LogService.Log("Platform not valid for Gadsme, disabling");
                IsAvailable = false;
                return;
            }

            if (!Adverts.AdvertManager.IsAdvertAvailable())
            {
                LogService.Log("Advert system not available for Gadsme, disabling");
                IsAvailable = false;
                return;
            }

            // Check configuration for disabled state
            if (Services.Configuration.GetValue("DisabledGadsme", out Dictionary<string, object> gadsmeConfig))
            {
                // The entry is a disable switch and is inverted: disabledGadsme false makes Gadsme
                // available, true makes it unavailable.
                gadsmeConfig.GetValidEntry("disabledGadsme", out bool gadsmeEnabled, true);
                IsAvailable = !gadsmeEnabled;
                LogService.Log($"Gadsme disabled config found, setting availability to {!gadsmeEnabled}");
            }
            else
            {
                DebugAssert.Message("Failed to get Gadsme disabled config, defaulting to disabled");
                IsAvailable = false;
            }
        }



        #region Gadsme SDK Setup & Logging

        private void InitializeGadsMe()
        {
            // This return skips reading IsGadsmeAvailable; when it is read later,
            // InitialAvailableFlag's own API-level check sets it false.
            if (Application.platform == RuntimePlatform.Android && DeviceIdentifier.GetAndroidAPILevel() < 26)
            {
                LogService.Log("Gadsme initialization skipped on Android API < 26");
                return;
            }

            if (IsGadsmeAvailable)
            {
                GadsmeSDK.SetVideoAdVolume(0);
                // Handlers are attached only when available; unregistration removes them either
                // way.
                GadsmeEvents.PlacementLoadedEvent += GadsmePlacementLoaded;
                GadsmeEvents.PlacementViewableEvent += GadsmePlacementViewable;
                GadsmeEvents.PlacementVisibleEvent += GadsmePlacementVisible;
                GadsmeEvents.PlacementFailedEvent += GadsmePlacementFailed;
                GadsmeEvents.PlacementClickedEvent += GadsmePlacementClicked;
                GadsmeEvents.AdContentLoadedEvent += GadsmeAdContentLoaded;
                GadsmeEvents.AdContentViewableEvent += GadsmeAdContentViewable;
                GadsmeEvents.AdContentVisibleEvent += GadsmeAdContentVisible;
                GadsmeEvents.AdContentFailedEvent += GadsmeAdContentFailed;
                GadsmeEvents.AdContentClickedEvent += GadsmeAdContentClicked;
                GadsmeEvents.ImpressionEvent += GadsmeImpressionEvent;
                GadsmeEvents.PlacementNoAdEvent += GadsmePlacementNoAd;
                GadsmeEvents.AdContentNoAdEvent += GadsmeAdContentNoAd;

                // Consent and the current camera are handed to the SDK before Init is called.
                bool hasUserConsented = States.Login.UsercentricsHelper.HasConsented(States.Login.UsercentricsHelper.ConsentedServiceEnum.gadsme);
                SetGadsmeGDPRConsent(hasUserConsented);
                GadsmeSDK.SetMainCamera(Services.CameraManager.GetCurrentActiveUnityCamera());
                GadsmeSDK.Init();
                // When the config is present, GetChannelLimitForMemSize picks the cap from the
                // device memory in megabytes, and the cap is applied after Init. Otherwise
                // m_MaxPlacements keeps its default of 1 and no cap is sent to the SDK.
                if (Services.Configuration.GetValue("MaxGadsmePlacements", out GadsmePlacementsConfig tempPlacements))
                {
                    m_MaxPlacements = tempPlacements.GetChannelLimitForMemSize(SystemInfo.systemMemorySize);
                    GadsmeSDK.SetMaxActiveAdContents(m_MaxPlacements);
                }
            }
        }

        private void GadsmeAdContentNoAd(GadsmeAdContentInfo obj)
        {
            LogService.Log("GadsmeAdContentNoAd " + obj.adFormat);
            m_isGadsmeRunning = false;
        }

        private void GadsmePlacementNoAd(GadsmePlacement obj)
        {
            LogService.Log("GadsmePlacementNoAd " + obj.placementId);
            m_isGadsmeRunning = false;
        }

        private void GadsmeImpressionEvent(GadsmeImpressionData obj)
        {
            LogService.Log("Gadsme GadsmeImpressionData " + obj.currency);
            LogService.Log("Gadsme GadsmeImpressionData " + obj.netRevenue);
            LogService.Log("Gadsme GadsmeImpressionData " + obj.adFormat);
            // Reports the impression's net revenue with the current area and apartment; netRevenue
            // is narrowed to float for the metric.
            new AdsGadsmeRevenue(Services.Apartment.AreaId, Services.Apartment.ApartmentName, obj.placementId, obj.currency, (float)obj.netRevenue, obj.lineItemType).Send();
            m_isGadsmeRunning = true;
        }

        private void GadsmePlacementLoaded(GadsmePlacement obj)
        {
            LogService.Log("Gadsme Placement loaded " + obj.placementId);
            // MethodBase.GetCurrentMethod().Name supplies the event name, so this metric is tagged
            // GadsmePlacementLoaded and the one in GadsmePlacementFailed carries that method's
            // name. Renaming either method changes the reported event.
            new AdsGadsmePlacementEvent(MethodBase.GetCurrentMethod().Name, Services.Apartment.AreaId,
                Services.Apartment.ApartmentName, obj.placementId,
                obj.clickInteraction,
                obj.fallbackTexture.name).Send();
        }

        private void GadsmePlacementViewable(GadsmePlacement obj)
        {
            LogService.Log("Gadsme PlacementViewable " + obj.adFormat);

            m_isGadsmeRunning = true;
        }

        private void GadsmePlacementVisible(GadsmePlacement obj)
        {
            LogService.Log("Gadsme PlacementVisible " + obj.adFormat);
            m_isGadsmeRunning = true;
        }

        private void GadsmePlacementFailed(GadsmePlacement obj)
        {
            LogService.Log("Gadsme PlacementFailed " + obj.adFormat);
            new AdsGadsmePlacementEvent(MethodBase.GetCurrentMethod().Name, Services.Apartment.AreaId,
                Services.Apartment.ApartmentName, obj.placementId,
                obj.clickInteraction,
                obj.fallbackTexture.name).Send();
            m_isGadsmeRunning = false;
        }

        private void GadsmePlacementClicked(GadsmePlacement obj)
        {
            LogService.Log("Gadsme PlacementClicked " + obj.placementId);
            LogService.Log("Gadsme PlacementClicked " + obj.adFormat);
            LogService.Log("Gadsme PlacementClicked " + obj.clickInteraction);
        }

        private void GadsmeAdContentLoaded(GadsmeAdContentInfo obj)
        {
            LogService.Log("Gadsme AdContentLoaded " + obj.adFormat);
            // Tagged with this method's name through reflection, like the placement events.
            new AdsGadsmeAdContentEvent(MethodBase.GetCurrentMethod().Name, Services.Apartment.AreaId,
                Services.Apartment.ApartmentName).Send();
        }

        private void GadsmeAdContentViewable(GadsmeAdContentInfo obj)
        {
            LogService.Log("Gadsme AdContentViewable " + obj.adFormat);
            m_isGadsmeRunning = true;
        }

        private void GadsmeAdContentVisible(GadsmeAdContentInfo obj)
        {
            LogService.Log("Gadsme AdContent Visible " + obj.adFormat);
            m_isGadsmeRunning = true;
        }

        private void GadsmeAdContentFailed(GadsmeAdContentInfo obj)
        {
            LogService.Log("Gadsme AdContentFailed " + obj.adFormat);
            new AdsGadsmeAdContentEvent(MethodBase.GetCurrentMethod().Name, Services.Apartment.AreaId,
                Services.Apartment.ApartmentName).Send();
            m_isGadsmeRunning = false;
        }

        private void GadsmeAdContentClicked(GadsmeAdContentInfo obj)
        {
            LogService.Log("Gadsme AdContentClicked " + obj.adFormat);
        }

        public void SetGadsmeGDPRConsent(bool userHasConsented)
        {
            // The first call may itself run the availability check through IsGadsmeAvailable.
            if (IsGadsmeAvailable)
            {
                GadsmeSDK.SetGdprConsent(userHasConsented);
            }
        }

        #endregion //Gadsme SDK Setup

        #region Gadsme Service Screens Setup

        private void DisplayAds()
        {
            LogService.Log("Displaying ads ****");
            // Only one routine runs at a time. DisplayAdsAsync sets the flag synchronously before
            // its first await, so a second call right after the first is already blocked.
            if (!m_isAdsRoutineRunning)
            {
                ResetCancellationToken();
                m_cancellationToken = new CancellationTokenSource();
                DisplayAdsAsync(m_cancellationToken).Forget();
            }
        }

        private void ResetCancellationToken()
        {
            if (m_cancellationToken != null)
            {
                m_cancellationToken.Cancel();
                m_cancellationToken.Dispose();
                m_cancellationToken = null;
            }
        }

        /// <summary>
        /// Takes the source but reads only its token. Cancellation comes from CleanUp or
        /// ReloadSceneScreenAds, and both reset the running flag themselves.
        /// </summary>
        private async UniTaskVoid DisplayAdsAsync(CancellationTokenSource cancellationToken)
        {
            m_isAdsRoutineRunning = true;
            // Feed loading is awaited first because the loop draws items from FeedManager as soon
            // as the screen sets exist.
            await Services.FeedManager.WaitToBeLoadedAsync(cancellationToken.Token);

            await Services.Main.WaitForLiveObjectsBeenEnabledAsync(cancellationToken.Token);

            // Each set gets its tag, its screen aspect ratio (16:9, about 1.78, for video; 300/250
            // = 1.2 for banners), its template and the placement cap. New sets are built on every
            // run.
            m_GadsmeVideos = new GadsmeItems<GadsmePlacementVideo>(SCREEN_TAG, GadsmeScreenAspectRatio16_9, m_gadsmeVideo, m_MaxPlacements);
            m_GadsmeBanners = new GadsmeItems<GadsmePlacementBanner>(BANNER_TAG, GadsmeBannerAspectRatio_300_250, m_gadsmeBanner, m_MaxPlacements);

            // Fired with the same token, so cancelling the source also stops the loop after this
            // routine has returned.
            ShowMarketFeedAdsAsync(cancellationToken.Token).Forget();
        }

        private async UniTask ShowMarketFeedAdsAsync(CancellationToken cancellationToken)
        {
            // Each pass fills video screens, then banner screens, drawing a separate feed item for
            // each, waits 20 seconds and releases both. For example, with both sets free, two
            // items stay locked for about 20 seconds plus their image load time.
            while (!cancellationToken.IsCancellationRequested)
            {
                if (m_GadsmeVideos != null && m_GadsmeVideos.AnyScreenCanDisplayMarketFeed())
                {
                    var displayingItem = Services.FeedManager.SelectNextFeedItem();
                    if (displayingItem != null)
                    {
                        await displayingItem.LoadImageAsync(false, cancellationToken);
                        // The lock is taken before the screens show the item and is released in
                        // ReleaseCurrentDisplayItem, which also disposes the image.
                        displayingItem.RegisterImageLock(this);
                        m_GadsmeVideos.UpdateTvScreenMaterialsWithFeedItem(displayingItem);
                        // The field can be overwritten directly because the release at the end of
                        // the previous pass has already set it to null.
                        m_currentDisplayingItem = displayingItem;
                    }
                }
                
                if (m_GadsmeBanners != null && m_GadsmeBanners.AnyScreenCanDisplayMarketFeed())
                {
                    var displayingItem = Services.FeedManager.SelectNextFeedItem();
                    if (displayingItem != null)
                    {
                        await displayingItem.LoadImageAsync(false, cancellationToken);
                        displayingItem.RegisterImageLock(this);
                        m_GadsmeBanners.UpdateTvScreenMaterialsWithFeedItem(displayingItem);
                        m_currentDisplayingBannerItem = displayingItem;
                    }
                }

                // Cancellation during this delay throws out of the loop, so the release below is
                // skipped, and CleanUp or ReloadSceneScreenAds releases the items instead.
                await UniTask.Delay(TimeSpan.FromSeconds(MARKET_FEED_SWITCH_OFFER_SECONDS_DELAY), ignoreTimeScale:false, PlayerLoopTiming.Update, cancellationToken);
                ReleaseCurrentDisplayItem();
            }
        }
        
        /// <summary>
        /// The lock is released before the image is disposed. A second call does nothing, because
        /// the fields are set to null.
        /// </summary>
        public void ReleaseCurrentDisplayItem()
        {
            if (m_currentDisplayingItem != null)
            {
                m_currentDisplayingItem.ReleaseImageLock(this);
                m_currentDisplayingItem.DisposeImage();
                m_currentDisplayingItem = null;
            }

            if (m_currentDisplayingBannerItem != null)
            {
                m_currentDisplayingBannerItem.ReleaseImageLock(this);
                m_currentDisplayingBannerItem.DisposeImage();
                m_currentDisplayingBannerItem = null;
            }
        }



        #endregion   //Gadsme Service Screens Setup      

        #region Refresh & Cleanup

        private void OnApartmentFinishedLoading()
        {
            DisplayAds();
            timeOnLevelLoaded = Time.time;
        }

        private void CleanUp()
        {
            // Cancelling before releasing stops the feed loop at its next check or await, so it
            // does not pick a new item after the held ones are dropped. Calling CleanUp again only
            // meets null fields and does nothing more.
            ResetCancellationToken();
            ReleaseCurrentDisplayItem();
            
            if (m_GadsmeVideos != null)
            {
                m_GadsmeVideos.Cleanup();
            }

            if (m_GadsmeBanners != null)
            {
                m_GadsmeBanners.Cleanup();
            }

            m_GadsmeVideos = null;
            m_GadsmeBanners = null;
            // Clearing the flag is what lets the next DisplayAds start a new routine.
            m_isAdsRoutineRunning = false;
            
        }    
        
    

        /// <summary>
        /// Unity context menu action that cancels the routine, drops held feed items and clears the
        /// guard so DisplayAds can start a fresh routine straight away.
        /// </summary>
        [ContextMenu("Reload Screens")]
        public void ReloadSceneScreenAds()
        {
            ResetCancellationToken();
            ReleaseCurrentDisplayItem();
            m_isAdsRoutineRunning = false;
            DisplayAds();
        }

        #endregion //Refresh & Cleanup
    }
}
