/*
 * Registers the application's shared services when this scene object wakes and removes them when
 * it is destroyed. SystemsBootstrap overrides the Awake, OnDestroy, RegisterServices and
 * UnregisterServices hooks of ServicesReporterBase. The registration hooks pass two kinds of
 * object to ServiceLocator.Instance: scene components assigned in the inspector, and objects built
 * with new. Those objects are removed later by instance or by type. Awake also creates four
 * application-level helpers and starts two fire-and-forget tasks that wait for the user, client
 * and configuration services before deciding whether to spawn the debug panel and the metric
 * overlay.
 */
using BrunoMikoski.DebugTools;
using Cysharp.Threading.Tasks;
using JetBrains.Annotations;
using BrivatorHub.Scripts.Social;
using UnityEngine;
using UnityEngine.Serialization;



namespace GARRAREX
{
	/// <summary>
	/// A bootstrap for core systems and services. Every online and offline service is registered inside of this bootstrap.
	/// </summary>
	public sealed class SystemsBootstrap : ServicesReporterBase
	{
		#region SERIALIZATION
		#region SERVICES
		/// <summary>
		/// Scene components set in the inspector. RegisterServices hands each one to the locator
		/// exactly as assigned, and UnregisterServices removes it by the same reference, so
		/// replacing an object in the scene only needs the field reassigned.
		/// </summary>
		[Header("Services")]
		[SerializeField] private MonoBehaviourEventsService m_monoBehaviourEvents;
		[SerializeField] private AudioManager m_audioManager;
		[SerializeField] private AvakinApi m_avakinApi;
		[SerializeField] private Benchmark m_benchmark;
		[SerializeField] private CameraSystem2.CameraManager m_cameraManager;
		[SerializeField] private GARRAREX.Async.FutureMonitor m_futureMonitor;
		[SerializeField] private HelpshiftHandler m_helpshiftHandler;
		[SerializeField] private PushwooshNotificator m_pushwooshNotificator;
		[SerializeField] private SFXManager m_sfxManager;
		[SerializeField] private SceneLoader m_sceneLoader;
		[SerializeField] private GameFramework.SceneMaterialManager m_sceneMaterialManager;
		[SerializeField] private Shop m_shop;
		[SerializeField] private PurchaseManager m_purchaseManager;
		[SerializeField] private Assets.Scripts.UI.Data.TravelManager m_travelManager;
		[SerializeField] private VideoSystem m_videoSystem;
		[SerializeField] private UILiveHUD m_uiLiveHud;
		[SerializeField] private VisualiserManager m_visualiserManager;
		[SerializeField] private StreamingMusic m_streamingMusic;
		[SerializeField] private global::Audio.StreamingMusicAvaBeats m_streamingMusicAvaBeats;
		[SerializeField] private SpriteAtlasService m_spriteAtlasService;
		/// <summary>
		/// FormerlySerializedAs keeps the reference already stored in scenes and prefabs under the
		/// old field name, so renaming the field does not clear the inspector assignment.
		/// </summary>
		[FormerlySerializedAs("m_tikTokCaptureManager")]
		[SerializeField] private VideoCapture.VideoCaptureController mVideoCaptureController;
		[SerializeField] private GARRAREX.Tech.VideoCapture.VideoCaptureManager m_videoCaptureManager;
		[SerializeField] private GARRAREX.UI.Framework.UIManager m_uiManager;
		[SerializeField] private TikTokMediaPickerCallback m_tikTokMediaPickerCallback;
		[SerializeField] private TikTokSharerCallback m_tikTokSharerCallback;
		[SerializeField] private GARRAREX.Fashion.FashionManager m_fashionManager;
		[SerializeField] private GARRAREX.IAP.StoreFront m_storeFront;
		[SerializeField] private DeepLinking.Service m_deepLinkingService;
		[SerializeField] private GARRAREX.LocalNotification.LocalNotifications m_localNotifications;
		[SerializeField] private GARRAREX.Profiling.LiveProfiler m_liveProfiler;
		[SerializeField] private Adverts.AdvertManager m_advertManager;
		[SerializeField] private Adverts.AppLovinInterstitial m_appLovinInterstitial;
		[SerializeField] private DebugInformation m_debugInformation;
		[SerializeField] private GARRAREX.Advertising.SceneAdvertisementService m_sceneAdvertisementService;
		[SerializeField] private Adverts.AudioMobManager m_AudioMobManager;
		[SerializeField] private Yoti m_Yoti;
		[SerializeField] private Brivator.GoogleAccess m_googleAccess;
		[SerializeField] private AppsFlyerService m_AppsFlyerService;
		/// <summary>
		/// As above, the old serialized name is mapped onto this field so existing scene data still
		/// fills it.
		/// </summary>
		[FormerlySerializedAs("m_PromptLibrary")]
		[SerializeField] private global::UI.Overhaul.Components.ButtonPrompts.PromptManager m_PromptManager;
		[SerializeField] private Devices.DeviceKeyboardInputManager m_deviceKeyboardInputManager;
		[SerializeField] private NetworkUDPManager m_networkUDPManager;
		[SerializeField] private Norravik.Graphics.ScreenModeHelper m_ScreenModeHelper;
		#endregion
		#region REFERENCES
		/// <summary>
		/// The first two entries are prefabs that are only instantiated when configuration or user
		/// flags allow it. The remaining four are plain objects created in Awake rather than
		/// serialized.
		/// </summary>
		[Header("References")]
		[SerializeField] private DebugPanel m_debugPanel;
		[SerializeField] private GARRAREX.DebugTools.MetricDebug m_metricDebug;
		/// <summary>
		/// These four fields carry no SerializeField, so Unity never fills them. Awake creates
		/// them, and they stay referenced through these fields until OnDestroy sets them to null;
		/// UsedImplicitly marks them as deliberately unread.
		/// </summary>
		[UsedImplicitly] private GARRAREX.Core.BrivatorApplication m_brivatorApplication;
		[UsedImplicitly] private GARRAREX.UI.Framework.ApplicationSubmitHandler m_applicationSubmitHandler;
		[UsedImplicitly] private GARRAREXCrashReportHandler m_crashReportHandler;
		[UsedImplicitly] private GARRAREX.Core.ResourcesCleanUpManager m_resourcesCleanupManager;
		#endregion
		#region FIELDS
		/// <summary>
		/// This component is serialized like the services above and is registered near the end of
		/// RegisterServices.
		/// </summary>
		[SerializeField] private GARRAREX.Game.Analytics.PlayTimeAutosaver m_playTimeAutosaver;
		#endregion
		#endregion

		#region MONOBEHAVIOUR
		/// <summary>
		/// Logging is initialized before base.Awake runs, so any log call made by the base class's
		/// startup already has a working LogService. The helpers and debug tasks are started
		/// afterwards.
		/// </summary>
		protected override void Awake()
		{
			LogService.Initialize();
			base.Awake();
			// The four helpers are created fresh on every Awake. Nothing here passes them on; the
			// fields are their only holders in this class.
			m_brivatorApplication = new GARRAREX.Core.BrivatorApplication();
			m_applicationSubmitHandler = new GARRAREX.UI.Framework.ApplicationSubmitHandler();
			m_crashReportHandler = new GARRAREXCrashReportHandler();
			m_resourcesCleanupManager = new GARRAREX.Core.ResourcesCleanUpManager();

			// Forget starts each UniTaskVoid without awaiting it, so Awake returns at once. Both
			// tasks then run on their own as their awaited services become available, in whatever
			// order those waits finish.
			InitializeDebugPanelAsync().Forget();
			InitializeMetricDebugAsync().Forget();
		}

		/// <summary>
		/// Decides once whether to spawn the debug panel, after the user profile is loaded. Any one
		/// of three signals is enough: the user is a debug client, the account is a developer
		/// account, or the "debug_vu.enabled" configuration value is true. Example: DebugClient
		/// false, DeveloperAccount true, flag false gives true, so the panel is instantiated.
		/// </summary>
		private async UniTaskVoid InitializeDebugPanelAsync()
		{
			bool initializeDebugPanel = false;
			// The waits run in sequence: the user service must exist, then the client service,
			// then the profile must be loaded. Only after that are DebugClient and
			// DeveloperAccount read, since both come from the loaded profile.
			await Services.Ref.User.WaitForServiceBeAvailableAsync();
			await Services.Ref.Client.WaitForServiceBeAvailableAsync();
			await Services.User.WaitForProfileToBeLoadedAsync();
			// Using |= on a false start lets each condition only ever turn the decision on. Later
			// checks cannot switch it back off once an earlier one has set it.
			initializeDebugPanel |= Services.User.DebugClient || Services.User.DeveloperAccount;
			// The bool result of GetValue is ignored here, so whatever value the call writes to
			// isDebugVUEnabled is used as is. The same value is printed in the log line below.
			Services.Configuration.GetValue("debug_vu.enabled", out bool isDebugVUEnabled);
			initializeDebugPanel |= isDebugVUEnabled;
			LogService.Log($"Debug Panel will be initialized:{initializeDebugPanel} [Services.User.DebugClient={Services.User.DebugClient}, Services.User.DeveloperAccount={Services.User.DeveloperAccount}, debug_vu.enabled={isDebugVUEnabled} ]");

			// Only when the decision is true are the panel prefab instantiated and all debug
			// logging switched on. Otherwise this task simply ends, and nothing retries it later.
			if (initializeDebugPanel)
			{
				Instantiate(m_debugPanel);
				LogService.EnableAllDebugLogging();
			}
		}

		/// <summary>
		/// Waits only for the configuration service to be available, then subscribes to two keys.
		/// The handlers do the actual checks when configuration reports those keys.
		/// </summary>
		private async UniTaskVoid InitializeMetricDebugAsync()
		{
			await Services.Ref.Configuration.WaitForServiceBeAvailableAsync();
			Services.Configuration.AddListener("metric_visual.enabled", HandleMetricDebugEnabled);
			Services.Configuration.AddListener("metric_visual.show", HandleMetricDebugShow);
		}

		/// <summary>
		/// Handles the first notification for "metric_visual.enabled" and then unsubscribes, so it
		/// runs at most once per subscription. The value argument is not parsed; the flag is read
		/// again through GetValue.
		/// </summary>
		private void HandleMetricDebugEnabled(string value, Configuration.ValueOverrideLevel level)
		{
			// The listener is removed before the check, whatever the value turns out to be. If the
			// first notification carries false, a later change to true does not reach this
			// handler.
			Services.Configuration.RemoveListener("metric_visual.enabled", HandleMetricDebugEnabled);
			// All three tests must pass. No MetricDebug instance may exist yet, which prevents a
			// second overlay. GetValue must report success, and the flag must be true. Example:
			// HasInstance false, lookup succeeds, enabled true, so one overlay is created.
			if ((!GARRAREX.DebugTools.MetricDebug.HasInstance) && Services.Configuration.GetValue("metric_visual.enabled", out bool enabled) && enabled)
			{
				Instantiate(m_metricDebug);
				// Queued metrics are processed only after the overlay has been instantiated.
				GARRAREX.WebService.WebServices.ProcessQueuedMetrics();
			}
		}

		/// <summary>
		/// Handles the first "metric_visual.show" notification and then detaches. It takes the same
		/// (string, ValueOverrideLevel) shape as the enabled handler, so both can be passed to
		/// AddListener and RemoveListener.
		/// </summary>
		internal static void HandleMetricDebugShow(string value, Configuration.ValueOverrideLevel level)
		{
			// As with the enabled handler, unsubscribing comes first, so a false first value means
			// ForceShow is never reached through this listener.
			Services.Configuration.RemoveListener("metric_visual.show", HandleMetricDebugShow);
			// The flag is re-read through GetValue instead of parsing the string argument.
			if (Services.Configuration.GetValue("metric_visual.show", out bool show) && show)
			{
				// ForceShow is called on the MetricDebug type, not on an instance held here, so
				// this line runs without a reference to the overlay object.
				GARRAREX.DebugTools.MetricDebug.ForceShow();
			}
		}

		/// <summary>
		/// Lets the base class finish its teardown first, then drops the four helpers created in
		/// Awake. Only the field references are cleared; nothing is called on the objects
		/// themselves.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			m_brivatorApplication = null;
			m_applicationSubmitHandler = null;
			m_crashReportHandler = null;
			m_resourcesCleanupManager = null;
		}
		#endregion

		#region PUBLIC_METHODS
		/// <summary>
		/// Fills the service locator. Components from the inspector are passed by field, and every
		/// other service is constructed here with new. Those new objects are kept nowhere but in
		/// the locator, which is why UnregisterServices has to remove them by type.
		/// </summary>
		protected override void RegisterServices()
		{
			// Each RegisterInstance call without an explicit type argument infers the type from
			// the argument's static type. For the field entries that is the declared field type,
			// and for the new entries it is the constructed class.
			ServiceLocator.Instance.RegisterInstance(m_debugInformation);
			ServiceLocator.Instance.RegisterInstance(new Brivator.User());
			ServiceLocator.Instance.RegisterInstance(new UserEntryService());
			ServiceLocator.Instance.RegisterInstance(new InteractionManager());
			ServiceLocator.Instance.RegisterInstance(new InteractionSyncManager());
			ServiceLocator.Instance.RegisterInstance(new RewardNodeManager());
			ServiceLocator.Instance.RegisterInstance(new TravelHistory());
			ServiceLocator.Instance.RegisterInstance(new FavouritesManager());

			// Sets the HTTP manager's user agent from the OS class name, the OS version and the
			// build version. It runs in the middle of registration, just before the download
			// manager and caches are created.
			BestHTTP.HTTPManager.SetUserAgent(Brivator.HostPlatform.GetOSClass().ToString(), Brivator.HostPlatform.GetOSVersion(), BuildData.BuildVersion);

			ServiceLocator.Instance.RegisterInstance(new GARRAREX.Downloading.DownloadManager());
			ServiceLocator.Instance.RegisterInstance(new GARRAREX.Caching.V1.SharedCache());
			ServiceLocator.Instance.RegisterInstance(new GARRAREX.Caching.V2.SharedCache());
			ServiceLocator.Instance.RegisterInstance(new Brivator.Metrics.GARRAREXMetrics());
			ServiceLocator.Instance.RegisterInstance(new Configuration());
			ServiceLocator.Instance.RegisterInstance(new States.Login.UsercentricsHelper());
			ServiceLocator.Instance.RegisterInstance(new XPReward());
			ServiceLocator.Instance.RegisterInstance(new XPManager());
			ServiceLocator.Instance.RegisterInstance(new GARRAREX.Utils.Broadcaster());
			ServiceLocator.Instance.RegisterInstance(m_spriteAtlasService);
			ServiceLocator.Instance.RegisterInstance(m_monoBehaviourEvents);
			ServiceLocator.Instance.RegisterInstance(new GARRAREX.Coroutines.CoroutineService());
			ServiceLocator.Instance.RegisterInstance(new LocalGolemShopInjector());
			ServiceLocator.Instance.RegisterInstance(new Ugc.UgcItemController());
			ServiceLocator.Instance.RegisterInstance(new Ugc.Marketplace.UgcMarketplaceController());
			ServiceLocator.Instance.RegisterInstance(new Ugc.UgcAvatar());
			ServiceLocator.Instance.RegisterInstance(m_audioManager);
			ServiceLocator.Instance.RegisterInstance(m_avakinApi);
			ServiceLocator.Instance.RegisterInstance(new AnimationStore());
			ServiceLocator.Instance.RegisterInstance(m_fashionManager);
			ServiceLocator.Instance.RegisterInstance(m_storeFront);
			ServiceLocator.Instance.RegisterInstance(m_deepLinkingService);
			ServiceLocator.Instance.RegisterInstance(m_benchmark);
			ServiceLocator.Instance.RegisterInstance(new CachedNameStore());
			ServiceLocator.Instance.RegisterInstance(new UsernameService());
			ServiceLocator.Instance.RegisterInstance(new FashionLeaderboardService());
			ServiceLocator.Instance.RegisterInstance(m_cameraManager);
			ServiceLocator.Instance.RegisterInstance(m_futureMonitor);
			ServiceLocator.Instance.RegisterInstance(new GameStateManager());
			ServiceLocator.Instance.RegisterInstance(m_helpshiftHandler);
			ServiceLocator.Instance.RegisterInstance(new MetricsManager());
			ServiceLocator.Instance.RegisterInstance(new GARRAREX.Data.Analytics.Performance.ClientPerformanceMetrics());
			ServiceLocator.Instance.RegisterInstance(new AvakinHUD());
			ServiceLocator.Instance.RegisterInstance(new Brivator.UserStats());
			ServiceLocator.Instance.RegisterInstance(new AccountRegistrationService());
			ServiceLocator.Instance.RegisterInstance(new Brivator.Photo.PhotoServiceManager());
			ServiceLocator.Instance.RegisterInstance(new ApartmentRatingService());
			ServiceLocator.Instance.RegisterInstance(new ProfilePictureServiceManager());
			ServiceLocator.Instance.RegisterInstance(new AvakinGraphicsManager());
			ServiceLocator.Instance.RegisterInstance(m_pushwooshNotificator);
			ServiceLocator.Instance.RegisterInstance(new GARRAREX.UI.ProfileImgManager());
			ServiceLocator.Instance.RegisterInstance(new ProfilePictureServiceManager());
			ServiceLocator.Instance.RegisterInstance(new GARRAREX.Reward.Wheel.RewardWheelManager());
			ServiceLocator.Instance.RegisterInstance(m_sfxManager);
			ServiceLocator.Instance.RegisterInstance(m_sceneLoader);
			ServiceLocator.Instance.RegisterInstance(m_sceneMaterialManager);
			ServiceLocator.Instance.RegisterInstance(m_shop);
			ServiceLocator.Instance.RegisterInstance(m_purchaseManager);
			ServiceLocator.Instance.RegisterInstance(m_travelManager);
			ServiceLocator.Instance.RegisterInstance(new UISocialNetwork());
			ServiceLocator.Instance.RegisterInstance(m_videoSystem);
			ServiceLocator.Instance.RegisterInstance(m_uiLiveHud);
			ServiceLocator.Instance.RegisterInstance(m_visualiserManager);
			ServiceLocator.Instance.RegisterInstance(m_streamingMusic);
			ServiceLocator.Instance.RegisterInstance(m_streamingMusicAvaBeats);
			ServiceLocator.Instance.RegisterInstance(new ApplicationBackHandler());
			ServiceLocator.Instance.RegisterInstance(new ApplicationTabHandler());
			ServiceLocator.Instance.RegisterInstance(mVideoCaptureController);
			ServiceLocator.Instance.RegisterInstance(m_videoCaptureManager);
			ServiceLocator.Instance.RegisterInstance(m_uiManager);
			ServiceLocator.Instance.RegisterInstance(m_tikTokMediaPickerCallback);
			ServiceLocator.Instance.RegisterInstance(m_tikTokSharerCallback);
			// The interface is given explicitly as the type argument, so the registration is made
			// under ILocalNotification rather than under the LocalNotifications class of the
			// field.
			ServiceLocator.Instance.RegisterInstance<GARRAREX.LocalNotification.ILocalNotification>(m_localNotifications);
			ServiceLocator.Instance.RegisterInstance(m_liveProfiler);
			ServiceLocator.Instance.RegisterInstance(m_advertManager);
			ServiceLocator.Instance.RegisterInstance(m_appLovinInterstitial);
			ServiceLocator.Instance.RegisterInstance(m_sceneAdvertisementService);
			ServiceLocator.Instance.RegisterInstance(new AppleAccess());
			ServiceLocator.Instance.RegisterInstance(new Adverts.AdvertRateLimit());
			ServiceLocator.Instance.RegisterInstance(new DataStore());
			ServiceLocator.Instance.RegisterInstance(new GARRAREX.WebService.RestClient());
			ServiceLocator.Instance.RegisterInstance(new GARRAREX.GamesFramework.GFModelLoader());
			ServiceLocator.Instance.RegisterInstance(new GolemService());
			ServiceLocator.Instance.RegisterInstance(new GARRAREX.Graphics.ShaderLibrary());
			ServiceLocator.Instance.RegisterInstance(new GARRAREX.Presence.Client());
			ServiceLocator.Instance.RegisterInstance(new Brivator.BadgesManager());
			ServiceLocator.Instance.RegisterInstance(new Brivator.MessageManager());
			ServiceLocator.Instance.RegisterInstance(new GARRAREX.Android.AndroidEventLogger());
			ServiceLocator.Instance.RegisterInstance(new Experimental.GARRAREXDataBinding());
			ServiceLocator.Instance.RegisterInstance(new EventBus());
			ServiceLocator.Instance.RegisterInstance(new BuildMachineManager());
			ServiceLocator.Instance.RegisterInstance(new Brivator.LoginHandler());
			ServiceLocator.Instance.RegisterInstance(new Norravik.Graphics.QualitySettingsController());
			ServiceLocator.Instance.RegisterInstance(new EventManager());
			ServiceLocator.Instance.RegisterInstance(new ThemeManager());
			ServiceLocator.Instance.RegisterInstance(new DefaultAvakinData());
			ServiceLocator.Instance.RegisterInstance(m_AudioMobManager);
			ServiceLocator.Instance.RegisterInstance(m_Yoti);
			ServiceLocator.Instance.RegisterInstance(new Brivator.NativeLocalisation());
			ServiceLocator.Instance.RegisterInstance(m_googleAccess);
			ServiceLocator.Instance.RegisterInstance(new States.Shop.External.NativeECom());
			ServiceLocator.Instance.RegisterInstance(new UserCentricsDebugVU());
			ServiceLocator.Instance.RegisterInstance(new GARRAREX.WebService.Handlers.MettricsCacheMonitor());
			ServiceLocator.Instance.RegisterInstance(new Marketing.MarketingService());
			ServiceLocator.Instance.RegisterInstance(new Email.EmailService());
			ServiceLocator.Instance.RegisterInstance(new SteamAccess());
			ServiceLocator.Instance.RegisterInstance(m_AppsFlyerService);
			ServiceLocator.Instance.RegisterInstance(new UINavigationHandler());
			ServiceLocator.Instance.RegisterInstance(new Brivator.GDPR.GDPRDataHandlerDebugVU());
			ServiceLocator.Instance.RegisterInstance(m_PromptManager);
			ServiceLocator.Instance.RegisterInstance(new ConsentHandler());
			ServiceLocator.Instance.RegisterInstance(m_ScreenModeHelper);
			ServiceLocator.Instance.RegisterInstance(m_deviceKeyboardInputManager);
			ServiceLocator.Instance.RegisterInstance(m_networkUDPManager);
			ServiceLocator.Instance.RegisterInstance(new Assets.Scripts.AgeRange.AgeVerificationService());
			ServiceLocator.Instance.RegisterInstance(m_playTimeAutosaver);
			ServiceLocator.Instance.RegisterInstance(new GARRAREX.Game.Analytics.PlayTimeTriggers());
			ServiceLocator.Instance.RegisterInstance(new GARRAREX.Game.Analytics.HeartbeatManager());
			ServiceLocator.Instance.RegisterInstance(new FirebaseHandler());
			// The wish list the shop cells and the login data use (nothing registered it).
			ServiceLocator.Instance.RegisterInstance(new WishListManager());
		}

		/// <summary>
		/// Removes registered services in an order that differs from registration. Entries created
		/// with new in RegisterServices have no field holding them, so they are removed by type.
		/// Inspector components are removed by passing the same field reference that was
		/// registered.
		/// </summary>
		protected override void UnregisterServices()
		{
			// The type-only form names the service by class alone. It matches the new objects
			// registered above, whose instances this class never kept.
			ServiceLocator.Instance.UnregisterInstance<GARRAREX.Coroutines.CoroutineService>();
			ServiceLocator.Instance.UnregisterInstance<States.Login.UsercentricsHelper>();
			// Inspector-assigned components go through the instance form, using the same reference
			// that RegisterServices passed in.
			ServiceLocator.Instance.UnregisterInstance(m_monoBehaviourEvents);
			ServiceLocator.Instance.UnregisterInstance<LocalGolemShopInjector>();
			ServiceLocator.Instance.UnregisterInstance<Ugc.UgcItemController>();
			ServiceLocator.Instance.UnregisterInstance<Ugc.Marketplace.UgcMarketplaceController>();
			ServiceLocator.Instance.UnregisterInstance<Ugc.UgcAvatar>();
			ServiceLocator.Instance.UnregisterInstance(m_audioManager);
			ServiceLocator.Instance.UnregisterInstance(m_avakinApi);
			ServiceLocator.Instance.UnregisterInstance<AnimationStore>();
			ServiceLocator.Instance.UnregisterInstance(m_benchmark);
			ServiceLocator.Instance.UnregisterInstance<CachedNameStore>();
			ServiceLocator.Instance.UnregisterInstance<UsernameService>();
			ServiceLocator.Instance.UnregisterInstance<FashionLeaderboardService>();
			ServiceLocator.Instance.UnregisterInstance(m_cameraManager);
			ServiceLocator.Instance.UnregisterInstance<GARRAREX.Caching.V1.SharedCache>();
			ServiceLocator.Instance.UnregisterInstance<GARRAREX.Caching.V2.SharedCache>();
			ServiceLocator.Instance.UnregisterInstance<GARRAREX.Downloading.DownloadManager>();
			ServiceLocator.Instance.UnregisterInstance(m_futureMonitor);
			ServiceLocator.Instance.UnregisterInstance<GameStateManager>();
			ServiceLocator.Instance.UnregisterInstance(m_helpshiftHandler);
			ServiceLocator.Instance.UnregisterInstance<MetricsManager>();
			ServiceLocator.Instance.UnregisterInstance<GARRAREX.Data.Analytics.Performance.ClientPerformanceMetrics>();
			ServiceLocator.Instance.UnregisterInstance<AvakinHUD>();
			ServiceLocator.Instance.UnregisterInstance<Brivator.Photo.PhotoServiceManager>();
			ServiceLocator.Instance.UnregisterInstance<ApartmentRatingService>();
			ServiceLocator.Instance.UnregisterInstance<ProfilePictureServiceManager>();
			ServiceLocator.Instance.UnregisterInstance<AvakinGraphicsManager>();
			ServiceLocator.Instance.UnregisterInstance<GARRAREX.Data.Resources.IResourceManager>();
			ServiceLocator.Instance.UnregisterInstance(m_pushwooshNotificator);
			ServiceLocator.Instance.UnregisterInstance<GARRAREX.UI.ProfileImgManager>();
			ServiceLocator.Instance.UnregisterInstance<ProfilePictureServiceManager>();
			ServiceLocator.Instance.UnregisterInstance<GARRAREX.Reward.Wheel.RewardWheelManager>();
			ServiceLocator.Instance.UnregisterInstance(m_sfxManager);
			ServiceLocator.Instance.UnregisterInstance(m_sceneLoader);
			ServiceLocator.Instance.UnregisterInstance(m_sceneMaterialManager);
			ServiceLocator.Instance.UnregisterInstance(m_shop);
			ServiceLocator.Instance.UnregisterInstance(m_purchaseManager);
			ServiceLocator.Instance.UnregisterInstance(m_travelManager);
			ServiceLocator.Instance.UnregisterInstance<UISocialNetwork>();
			ServiceLocator.Instance.UnregisterInstance(m_videoSystem);
			ServiceLocator.Instance.UnregisterInstance(m_uiLiveHud);
			ServiceLocator.Instance.UnregisterInstance(m_visualiserManager);
			ServiceLocator.Instance.UnregisterInstance(m_streamingMusic);
			ServiceLocator.Instance.UnregisterInstance(m_streamingMusicAvaBeats);
			ServiceLocator.Instance.UnregisterInstance<ApplicationBackHandler>();
			ServiceLocator.Instance.UnregisterInstance(m_spriteAtlasService);
			ServiceLocator.Instance.UnregisterInstance(mVideoCaptureController);
			ServiceLocator.Instance.UnregisterInstance(m_videoCaptureManager);
			ServiceLocator.Instance.UnregisterInstance(m_uiManager);
			ServiceLocator.Instance.UnregisterInstance(m_tikTokMediaPickerCallback);
			ServiceLocator.Instance.UnregisterInstance(m_tikTokSharerCallback);
			ServiceLocator.Instance.UnregisterInstance(m_fashionManager);
			ServiceLocator.Instance.UnregisterInstance(m_storeFront);
			ServiceLocator.Instance.UnregisterInstance(m_deepLinkingService);
			ServiceLocator.Instance.UnregisterInstance(m_localNotifications);
			ServiceLocator.Instance.UnregisterInstance(m_liveProfiler);
			ServiceLocator.Instance.UnregisterInstance(m_advertManager);
			ServiceLocator.Instance.UnregisterInstance(m_appLovinInterstitial);
			ServiceLocator.Instance.UnregisterInstance(m_sceneAdvertisementService);
			ServiceLocator.Instance.UnregisterInstance<AppleAccess>();
			ServiceLocator.Instance.UnregisterInstance<Adverts.AdvertRateLimit>();
			ServiceLocator.Instance.UnregisterInstance<DataStore>();
			ServiceLocator.Instance.UnregisterInstance<GARRAREX.WebService.RestClient>();
			ServiceLocator.Instance.UnregisterInstance<Configuration>();
			ServiceLocator.Instance.UnregisterInstance<GARRAREX.GamesFramework.GFModelLoader>();
			ServiceLocator.Instance.UnregisterInstance<GolemService>();
			ServiceLocator.Instance.UnregisterInstance<GARRAREX.Graphics.ShaderLibrary>();
			ServiceLocator.Instance.UnregisterInstance<GARRAREX.Presence.Client>();
			ServiceLocator.Instance.UnregisterInstance<Brivator.BadgesManager>();
			ServiceLocator.Instance.UnregisterInstance<Brivator.MessageManager>();
			ServiceLocator.Instance.UnregisterInstance<GARRAREX.Android.AndroidEventLogger>();
			ServiceLocator.Instance.UnregisterInstance<Experimental.GARRAREXDataBinding>();
			ServiceLocator.Instance.UnregisterInstance<EventBus>();
			ServiceLocator.Instance.UnregisterInstance<GARRAREX.Utils.Broadcaster>();
			ServiceLocator.Instance.UnregisterInstance<AccountRegistrationService>();
			ServiceLocator.Instance.UnregisterInstance<Brivator.User>();
			ServiceLocator.Instance.UnregisterInstance<UserEntryService>();
			ServiceLocator.Instance.UnregisterInstance<Brivator.UserStats>();
			ServiceLocator.Instance.UnregisterInstance<BuildMachineManager>();
			ServiceLocator.Instance.UnregisterInstance<Brivator.LoginHandler>();
			ServiceLocator.Instance.UnregisterInstance<Norravik.Graphics.QualitySettingsController>();
			ServiceLocator.Instance.UnregisterInstance<EventManager>();
			ServiceLocator.Instance.UnregisterInstance<ThemeManager>();
			ServiceLocator.Instance.UnregisterInstance<DefaultAvakinData>();
			ServiceLocator.Instance.UnregisterInstance<XPReward>();
			ServiceLocator.Instance.UnregisterInstance<XPManager>();
			ServiceLocator.Instance.UnregisterInstance(m_debugInformation);
			ServiceLocator.Instance.UnregisterInstance(m_AudioMobManager);
			ServiceLocator.Instance.UnregisterInstance<States.Shop.External.NativeECom>();
			ServiceLocator.Instance.UnregisterInstance(m_Yoti);
			ServiceLocator.Instance.UnregisterInstance<Brivator.NativeLocalisation>();
			ServiceLocator.Instance.UnregisterInstance(m_googleAccess);
			ServiceLocator.Instance.UnregisterInstance<UserCentricsDebugVU>();
			ServiceLocator.Instance.UnregisterInstance<GARRAREX.WebService.Handlers.MettricsCacheMonitor>();
			ServiceLocator.Instance.UnregisterInstance<Marketing.MarketingService>();
			ServiceLocator.Instance.UnregisterInstance<Email.EmailService>();
			ServiceLocator.Instance.UnregisterInstance(m_AppsFlyerService);
			ServiceLocator.Instance.UnregisterInstance<Brivator.Metrics.GARRAREXMetrics>();
			ServiceLocator.Instance.UnregisterInstance<SteamAccess>();
			ServiceLocator.Instance.UnregisterInstance<UINavigationHandler>();
			ServiceLocator.Instance.UnregisterInstance<ApplicationTabHandler>();
			ServiceLocator.Instance.UnregisterInstance<Brivator.GDPR.GDPRDataHandlerDebugVU>();
			ServiceLocator.Instance.UnregisterInstance(m_PromptManager);
			ServiceLocator.Instance.UnregisterInstance<ConsentHandler>();
			ServiceLocator.Instance.UnregisterInstance(m_ScreenModeHelper);
			ServiceLocator.Instance.UnregisterInstance(m_deviceKeyboardInputManager);
			ServiceLocator.Instance.UnregisterInstance(m_networkUDPManager);
			ServiceLocator.Instance.UnregisterInstance(m_playTimeAutosaver);
			ServiceLocator.Instance.UnregisterInstance<GARRAREX.Game.Analytics.PlayTimeTriggers>();
			// The last four removals cover the analytics and age-related services registered near
			// the end of RegisterServices, in a different order from their registration.
			ServiceLocator.Instance.UnregisterInstance<Assets.Scripts.AgeRange.AgeVerificationService>();
			ServiceLocator.Instance.UnregisterInstance<GARRAREX.Game.Analytics.HeartbeatManager>();
			ServiceLocator.Instance.UnregisterInstance<FirebaseHandler>();
		}
		#endregion
	}
}
