/*
 * Gives the rest of the program one static place to reach each shared service. The nested Ref
 * class stores a ServiceReference<T> field per service, and the outer Services class has a
 * property of the same name that returns that field's Reference. Callers write Services.X, which
 * reads Ref.X and then its Reference member on every access, so whatever the field holds at that
 * moment is what they get. No field has an initializer, so each one starts at the default value of
 * its type until it is assigned. Adding a service takes a field in Ref and a property with the
 * same name and matching type below it.
 */
using Adverts;
using Assets.Scripts.UI.Data;
using Assets.Scripts.AgeRange;
using Audio;
using Norravik.Graphics;
using Norravik.Smartfox.Networking.Components;
using Chat.UI.Emojis;
using Devices;
using GameFramework;
using GARRAREX.Android;
using GARRAREX.Fashion;
using GARRAREX.IAP;
using GARRAREX.Permission;
using GARRAREX.Profiling;
using GARRAREX.Tutorial;
using GARRAREX.Tech.VideoCapture;
using GARRAREX.UI;
using GARRAREX.Utils;
using Brivator;
using Brivator.Metrics;
using BrivatorHub.Scripts.Social;
using UI.Overhaul.Components.ButtonPrompts;
using VideoCapture;

namespace GARRAREX
{
  /// <summary>
  /// A static class cannot be instantiated or inherited. Every member is reached through the type
  /// name, as Services.AudioManager or Services.Ref.AudioManager.
  /// </summary>
  public static class Services
  {
    /// <summary>
    /// Ref holds the storage for each service, and the outer properties only read from it. The
    /// fields are public and not readonly, so any code may assign or replace one, and the next read
    /// of the matching property sees the new field value.
    /// </summary>
    public static class Ref
    {
      /// <summary>
      /// None of these fields has an initializer, so each starts as the default of
      /// ServiceReference&lt;T&gt;. If that type is a class, the default is null, and reading the
      /// matching property before assignment throws NullReferenceException. The generic argument
      /// fixes which service type the field carries.
      /// </summary>
      public static ServiceReference<AccountRegistrationService> AccountRegistration;
      public static ServiceReference<AdvertManager> AdvertManager;
      public static ServiceReference<AdvertRateLimit> AdvertRateLimit;
      public static ServiceReference<AgeVerificationService> AgeVerification;
      public static ServiceReference<AndroidEventLogger> AndroidEventLogger;
      public static ServiceReference<AnimationStore> AnimationStore;
      /// <summary>
      /// The field has the same name as its type, Apartment. That is legal because C# looks only
      /// for types and namespaces in a type position, so a field name there never hides a type.
      /// </summary>
      public static ServiceReference<Apartment> Apartment;
      public static ServiceReference<ApartmentFileHandler> ApartmentFileHandler;
      public static ServiceReference<ApartmentRatingService> ApartmentRating;
      public static ServiceReference<ApartmentReward> ApartmentReward;
      public static ServiceReference<AppLovinInterstitial> AppLovinInterstitial;
      public static ServiceReference<AppleAccess> AppleAccess;
      public static ServiceReference<ApplicationBackHandler> ApplicationBackHandler;
      public static ServiceReference<ApplicationTabHandler> ApplicationTabHandler;
      public static ServiceReference<AppsFlyerService> AppsFlyer;
      public static ServiceReference<AudioManager> AudioManager;
      public static ServiceReference<AudioMobManager> AudioMobManager;
      public static ServiceReference<AutoPortraitTaker> AutoPortraitTaker;
      /// <summary>
      /// global:: starts the lookup at the root namespace. Inside GARRAREX, a plain Music would be
      /// looked up under GARRAREX first, and a matching namespace or type there would win.
      /// </summary>
      public static ServiceReference<global::Music.AvaBeats.AvaBeatsManager> AvaBeatsManager;
      public static ServiceReference<AvakinApi> AvakinApi;
      public static ServiceReference<AvakinGraphicsManager> AvakinGraphicsManager;
      public static ServiceReference<AvakinHUD> AvakinHUD;
      public static ServiceReference<AyetHandler> AyetHandler;
      public static ServiceReference<BadgesManager> BadgesManager;
      public static ServiceReference<Benchmark> Benchmark;
      public static ServiceReference<Broadcaster> Broadcaster;
      public static ServiceReference<BuildMachineManager> BuildMachineManager;
      public static ServiceReference<CachedNameStore> CachedNameStore;
      /// <summary>
      /// CameraSystem2.CameraManager is a dotted name resolved from the enclosing namespace
      /// outward, so it needs no using for CameraSystem2. The CameraManager property below uses the
      /// same spelling.
      /// </summary>
      public static ServiceReference<CameraSystem2.CameraManager> CameraManager;
      /// <summary>
      /// Client is the client type from the Presence namespace. Inside GARRAREX the short
      /// Presence.Client binds to GARRAREX.Presence.Client, which is the type the outer Client
      /// property spells out in full.
      /// </summary>
      public static ServiceReference<Presence.Client> Client;
      /// <summary>
      /// The path begins with GARRAREX., which resolves to the namespace of that name, so this type
      /// needs no using directive of its own.
      /// </summary>
      public static ServiceReference<GARRAREX.Data.Analytics.Performance.ClientPerformanceMetrics> ClientPerformanceMetrics;
      public static ServiceReference<Configuration> Configuration;
      public static ServiceReference<ConsentHandler> ConsentHandler;
      public static ServiceReference<ContextInteractionManager> ContextInteractionManager;
      public static ServiceReference<DataStore> DataStore;
      public static ServiceReference<DebugInformation> DebugInformation;
      /// <summary>
      /// The type's simple name is only Service. Callers reach it as Services.DeepLinkingService,
      /// whose name matches this field.
      /// </summary>
      public static ServiceReference<DeepLinking.Service> DeepLinkingService;
      public static ServiceReference<DefaultAvakinData> DefaultAvakinData;
      public static ServiceReference<DeviceKeyboardInputManager> DeviceKeyboardInputManager;
      /// <summary>
      /// Lookup of Downloading starts inside namespace GARRAREX, so this binds to
      /// GARRAREX.Downloading.DownloadManager, the type the DownloadManager property spells out. A
      /// root-level Downloading namespace would not be reached first, because the enclosing
      /// namespace is searched before the root.
      /// </summary>
      public static ServiceReference<Downloading.DownloadManager> DownloadManager;
      public static ServiceReference<EarnCoinsManager> EarnCoinsManager;
      /// <summary>
      /// Email is both the field name and the namespace of its type. The field does not get in the
      /// way, because lookup of the type name Email.EmailService considers only types and
      /// namespaces.
      /// </summary>
      public static ServiceReference<Email.EmailService> Email;
      public static ServiceReference<EmojiDB> EmojiDB;
      public static ServiceReference<EnhancedGraphicsController> EnhancedGraphicsController;
      public static ServiceReference<EventBus> EventBus;
      public static ServiceReference<EventManager> EventManager;
      public static ServiceReference<FashionLeaderboardService> FashionLeaderboard;
      public static ServiceReference<FashionManager> FashionManager;
      public static ServiceReference<FavouritesManager> FavouritesManager;
      public static ServiceReference<FeedManager> FeedManager;
      public static ServiceReference<FirebaseHandler> FirebaseHandler;
      public static ServiceReference<FyberHandler> FyberHandler;
      public static ServiceReference<GamesFramework.GFModelLoader> GFModelLoader;
      public static ServiceReference<GameStateManager> GameStateManager;
      public static ServiceReference<GolemService> Golem;
      public static ServiceReference<GoogleAccess> GoogleAccess;
      /// <summary>
      /// As with Downloading above, Groups is first looked for inside GARRAREX. This therefore
      /// binds to GARRAREX.Groups.GroupManager, the type the GroupManager property names.
      /// </summary>
      public static ServiceReference<Groups.GroupManager> GroupManager;
      /// <summary>
      /// HeartbeatManager here, and PlayTimeAutosaver and PlayTimeTriggers below, come from
      /// GARRAREX.Game.Analytics. They are written with that full path because no using in this
      /// file imports that namespace.
      /// </summary>
      public static ServiceReference<GARRAREX.Game.Analytics.HeartbeatManager> HeartbeatManager;
      public static ServiceReference<HelpshiftHandler> HelpshiftHandler;
      public static ServiceReference<GARRAREX.IAP.IAPSubscription> IAPSubscription;
      public static ServiceReference<InteractionHighlightSystem> InteractionHighlightSystem;
      public static ServiceReference<InteractionManager> InteractionManager;
      public static ServiceReference<InteractionSyncManager> InteractionSyncManager;
      public static ServiceReference<Experimental.GARRAREXDataBinding> GARRAREXDataBinding;
      public static ServiceReference<GARRAREXMetrics> GARRAREXMetrics;
      public static ServiceReference<GARRAREX.LibChat.LibChatManager> LibChatManager;
      public static ServiceReference<LifeClient> LifeClient;
      public static ServiceReference<LiveProfiler> LiveProfiler;
      public static ServiceReference<LocalGolemShopInjector> LocalGolemShopInjector;
      /// <summary>
      /// The field is typed by the ILocalNotification interface. Services.LocalNotification
      /// therefore gives callers only that interface's members, and the concrete class behind it is
      /// not named anywhere in this file.
      /// </summary>
      public static ServiceReference<GARRAREX.LocalNotification.ILocalNotification> LocalNotification;
      public static ServiceReference<LoginHandler> LoginHandler;
      public static ServiceReference<LowMemoryMonitor> LowMemoryMonitor;
      /// <summary>
      /// Main is one of several members named the same as their type, along with Apartment, Shop,
      /// Stats, User and Yoti. Inside Services, where a property of the same name also exists, a
      /// bare Main in an expression falls under C#'s same-name rule: it may mean the property or
      /// the type, whichever makes the member access valid.
      /// </summary>
      public static ServiceReference<Main> Main;
      public static ServiceReference<Marketing.MarketingService> Marketing;
      public static ServiceReference<MessageManager> MessageManager;
      public static ServiceReference<MetricsManager> MetricsManager;
      public static ServiceReference<MonoBehaviourEventsService> MonoBehaviourEvents;
      public static ServiceReference<NUXManager> NUXManager;
      /// <summary>
      /// States.Shop.External is reached through the States prefix. The field called Shop in this
      /// class has no effect on this name, because the lookup starts at States and not at Shop.
      /// </summary>
      public static ServiceReference<States.Shop.External.NativeECom> NativeECom;
      public static ServiceReference<NativeLocalisation> NativeLocalisation;
      public static ServiceReference<NetActorNodeMap> NetActorNodeMap;
      public static ServiceReference<NetworkUDPManager> NetworkUDPManager;
      public static ServiceReference<NewsFeedManager> NewsFeedManager;
      public static ServiceReference<NodeManager> NodeManager;
      public static ServiceReference<PetkinApi> PetkinApi;
      public static ServiceReference<Brivator.Photo.PhotoServiceManager> PhotoServiceManager;
      public static ServiceReference<GARRAREX.Game.Analytics.PlayTimeAutosaver> PlayTimeAutosaver;
      public static ServiceReference<GARRAREX.Game.Analytics.PlayTimeTriggers> PlayTimeTriggers;
      public static ServiceReference<ProfileImgManager> ProfileImgManager;
      public static ServiceReference<ProfilePictureServiceManager> ProfilePictureServiceManager;
      public static ServiceReference<PromptManager> PromptManager;
      public static ServiceReference<PurchaseManager> PurchaseManager;
      public static ServiceReference<PushwooshNotificator> PushwooshNotificator;
      public static ServiceReference<QualitySettingsController> QualitySettingsController;
      /// <summary>
      /// This is another interface-typed entry, like LocalNotification. Code that needs anything
      /// beyond IResourceManager must cast the value the ResourceManager property returns.
      /// </summary>
      public static ServiceReference<GARRAREX.Data.Resources.IResourceManager> ResourceManager;
      public static ServiceReference<GARRAREX.WebService.RestClient> RestClient;
      public static ServiceReference<RewardNodeManager> RewardNodeManager;
      public static ServiceReference<GARRAREX.Reward.Wheel.RewardWheelManager> RewardWheelManager;
      public static ServiceReference<SFXManager> SFXManager;
      public static ServiceReference<GARRAREX.Advertising.SceneAdvertisementService> SceneAdvertisement;
      public static ServiceReference<SceneLoader> SceneLoader;
      public static ServiceReference<SceneMaterialManager> SceneMaterialManager;
      public static ServiceReference<ScreenModeHelper> ScreenModeHelper;
      /// <summary>
      /// ScreenRecording is typed by ScreenRecordingBaseClass. Calls through
      /// Services.ScreenRecording see only members declared on that class, and any members added by
      /// a derived class need a cast.
      /// </summary>
      public static ServiceReference<ScreenRecordingBaseClass> ScreenRecording;
      public static ServiceReference<GARRAREX.Graphics.ShaderLibrary> ShaderLibrary;
      /// <summary>
      /// There are two distinct SharedCache types, one in Caching.V2 and one in Caching.V1, and
      /// both are kept. The trailing 2 in SharedCache2 is the only thing that separates the two
      /// fields and their properties, which would otherwise collide by name.
      /// </summary>
      public static ServiceReference<GARRAREX.Caching.V2.SharedCache> SharedCache2;
      public static ServiceReference<GARRAREX.Caching.V1.SharedCache> SharedCache;
      public static ServiceReference<Shop> Shop;
      public static ServiceReference<SmartFoxWrapper> SmartFoxWrapper;
      public static ServiceReference<SpriteAtlasService> SpriteAtlas;
      public static ServiceReference<Stats> Stats;
      /// <summary>
      /// SteamAccess is spelled with its full namespace even though BrivatorHub.Scripts.Social is
      /// imported at the top. Because of the full path, removing that using would still leave this
      /// line compiling.
      /// </summary>
      public static ServiceReference<BrivatorHub.Scripts.Social.SteamAccess> SteamAccess;
      public static ServiceReference<StoreFront> StoreFront;
      public static ServiceReference<StreamingMusic> StreamingMusic;
      /// <summary>
      /// The field names this type by its short name, which lookup tries in namespace GARRAREX
      /// first and only then through the usings. The property pins it to global::Audio, so the two
      /// spellings stay the same type only while GARRAREX itself declares no type named
      /// StreamingMusicAvaBeats.
      /// </summary>
      public static ServiceReference<StreamingMusicAvaBeats> StreamingMusicAvaBeats;
      public static ServiceReference<TapjoyHandler> TapjoyHandler;
      public static ServiceReference<ThemeManager> ThemeManager;
      public static ServiceReference<TikTokMediaPickerCallback> TikTokMediaPickerCallback;
      public static ServiceReference<TikTokSharerCallback> TikTokSharerCallback;
      public static ServiceReference<TravelHistory> TravelHistory;
      public static ServiceReference<TravelManager> TravelManager;
      public static ServiceReference<TutorialManager> TutorialManager;
      public static ServiceReference<UIInteractionHUD> UIInteractionHUD;
      public static ServiceReference<UILiveHUD> UILiveHUD;
      public static ServiceReference<GARRAREX.UI.Framework.UIManager> UIManager;
      public static ServiceReference<UINavigationHandler> UINavigationHandler;
      public static ServiceReference<UIPermissionRequest> UIPermissionRequest;
      public static ServiceReference<UISocialNetwork> UISocialNetwork;
      public static ServiceReference<Ugc.UgcAvatar> UgcAvatar;
      public static ServiceReference<Ugc.UgcItemController> UgcItemController;
      public static ServiceReference<Ugc.Marketplace.UgcMarketplaceController> UgcMarketplaceController;
      public static ServiceReference<User> User;
      public static ServiceReference<UserCentricsDebugVU> UserCentricsDebugVU;
      public static ServiceReference<UserEntryService> UserEntry;
      public static ServiceReference<UserStats> UserStats;
      /// <summary>
      /// UsercentricsHelper sits under States.Login, a sibling of the States.Shop.External path
      /// used by NativeECom. Both resolve their States prefix from namespace GARRAREX outward.
      /// </summary>
      public static ServiceReference<States.Login.UsercentricsHelper> UsercentricsHelper;
      public static ServiceReference<UsernameService> Username;
      public static ServiceReference<VideoCaptureController> VideoCaptureController;
      public static ServiceReference<VideoCaptureManager> VideoCaptureManager;
      public static ServiceReference<VideoSystem> VideoSystem;
      public static ServiceReference<VisualiserManager> VisualiserManager;
      public static ServiceReference<WishListManager> WishListManager;
      public static ServiceReference<XPManager> XPManager;
      public static ServiceReference<XPReward> XPReward;
      /// <summary>
      /// This is the last field. The fields and the properties below are listed in the same order,
      /// so each field lines up with its property, and a service added here also needs a property
      /// after Yoti.
      /// </summary>
      public static ServiceReference<Yoti> Yoti;
    }
    
    // Statically accessible properties
    
    public static AccountRegistrationService AccountRegistration => Ref.AccountRegistration.Reference;
    /// <summary>
    /// Every property here is expression-bodied, so Ref.X.Reference is evaluated afresh on each
    /// read and nothing is cached in Services. A caller that stores the result keeps the object it
    /// got, even if the Ref field is later reassigned.
    /// </summary>
    public static AdvertManager AdvertManager => Ref.AdvertManager.Reference;
    public static AdvertRateLimit AdvertRateLimit => Ref.AdvertRateLimit.Reference;
    public static AgeVerificationService AgeVerification => Ref.AgeVerification.Reference;
    public static AndroidEventLogger AndroidEventLogger => Ref.AndroidEventLogger.Reference;
    public static AnimationStore AnimationStore => Ref.AnimationStore.Reference;
    public static Apartment Apartment => Ref.Apartment.Reference;
    public static ApartmentFileHandler ApartmentFileHandler => Ref.ApartmentFileHandler.Reference;
    public static ApartmentRatingService ApartmentRating => Ref.ApartmentRating.Reference;
    public static ApartmentReward ApartmentReward => Ref.ApartmentReward.Reference;
    public static AppLovinInterstitial AppLovinInterstitial => Ref.AppLovinInterstitial.Reference;
    public static AppleAccess AppleAccess => Ref.AppleAccess.Reference;
    public static ApplicationBackHandler ApplicationBackHandler => Ref.ApplicationBackHandler.Reference;
    public static ApplicationTabHandler ApplicationTabHandler => Ref.ApplicationTabHandler.Reference;
    public static AppsFlyerService AppsFlyer => Ref.AppsFlyer.Reference;
    public static AudioManager AudioManager => Ref.AudioManager.Reference;
    public static AudioMobManager AudioMobManager => Ref.AudioMobManager.Reference;
    public static AutoPortraitTaker AutoPortraitTaker => Ref.AutoPortraitTaker.Reference;
    public static global::Music.AvaBeats.AvaBeatsManager AvaBeatsManager => Ref.AvaBeatsManager.Reference;
    public static AvakinApi AvakinApi => Ref.AvakinApi.Reference;
    public static AvakinGraphicsManager AvakinGraphicsManager => Ref.AvakinGraphicsManager.Reference;
    public static AvakinHUD AvakinHUD => Ref.AvakinHUD.Reference;
    public static AyetHandler AyetHandler => Ref.AyetHandler.Reference;
    public static BadgesManager BadgesManager => Ref.BadgesManager.Reference;
    public static Benchmark Benchmark => Ref.Benchmark.Reference;
    /// <summary>
    /// Callers see the type declared here, GARRAREX.Utils.Broadcaster, not the short spelling used
    /// in Ref. Changing the field's type means changing this line too, or the two no longer agree.
    /// </summary>
    public static GARRAREX.Utils.Broadcaster Broadcaster => Ref.Broadcaster.Reference;
    public static BuildMachineManager BuildMachineManager => Ref.BuildMachineManager.Reference;
    public static CachedNameStore CachedNameStore => Ref.CachedNameStore.Reference;
    public static CameraSystem2.CameraManager CameraManager => Ref.CameraManager.Reference;
    public static GARRAREX.Presence.Client Client => Ref.Client.Reference;
    public static GARRAREX.Data.Analytics.Performance.ClientPerformanceMetrics ClientPerformanceMetrics => Ref.ClientPerformanceMetrics.Reference;
    public static Configuration Configuration => Ref.Configuration.Reference;
    public static ConsentHandler ConsentHandler => Ref.ConsentHandler.Reference;
    public static ContextInteractionManager ContextInteractionManager => Ref.ContextInteractionManager.Reference;
    public static DataStore DataStore => Ref.DataStore.Reference;
    public static DebugInformation DebugInformation => Ref.DebugInformation.Reference;
    public static DeepLinking.Service DeepLinkingService => Ref.DeepLinkingService.Reference;
    public static DefaultAvakinData DefaultAvakinData => Ref.DefaultAvakinData.Reference;
    public static DeviceKeyboardInputManager DeviceKeyboardInputManager => Ref.DeviceKeyboardInputManager.Reference;
    /// <summary>
    /// This is written with the GARRAREX prefix, while the field's shorter
    /// Downloading.DownloadManager binds to the same type through the enclosing-namespace lookup
    /// traced at the field.
    /// </summary>
    public static GARRAREX.Downloading.DownloadManager DownloadManager => Ref.DownloadManager.Reference;
    public static EarnCoinsManager EarnCoinsManager => Ref.EarnCoinsManager.Reference;
    /// <summary>
    /// The property, the namespace of its type and the Ref field all use the name Email. In this
    /// expression Ref.Email is the field, because the member access goes through Ref.
    /// </summary>
    public static Email.EmailService Email => Ref.Email.Reference;
    public static EmojiDB EmojiDB => Ref.EmojiDB.Reference;
    public static Norravik.Graphics.EnhancedGraphicsController EnhancedGraphicsController => Ref.EnhancedGraphicsController.Reference;
    public static EventBus EventBus => Ref.EventBus.Reference;
    public static EventManager EventManager => Ref.EventManager.Reference;
    public static FashionLeaderboardService FashionLeaderboard => Ref.FashionLeaderboard.Reference;
    public static GARRAREX.Fashion.FashionManager FashionManager => Ref.FashionManager.Reference;
    public static FavouritesManager FavouritesManager => Ref.FavouritesManager.Reference;
    public static FeedManager FeedManager => Ref.FeedManager.Reference;
    public static FirebaseHandler FirebaseHandler => Ref.FirebaseHandler.Reference;
    public static FyberHandler FyberHandler => Ref.FyberHandler.Reference;
    public static GamesFramework.GFModelLoader GFModelLoader => Ref.GFModelLoader.Reference;
    public static GameStateManager GameStateManager => Ref.GameStateManager.Reference;
    public static GolemService Golem => Ref.Golem.Reference;
    public static GoogleAccess GoogleAccess => Ref.GoogleAccess.Reference;
    public static GARRAREX.Groups.GroupManager GroupManager => Ref.GroupManager.Reference;
    public static GARRAREX.Game.Analytics.HeartbeatManager HeartbeatManager => Ref.HeartbeatManager.Reference;
    public static HelpshiftHandler HelpshiftHandler => Ref.HelpshiftHandler.Reference;
    public static GARRAREX.IAP.IAPSubscription IAPSubscription => Ref.IAPSubscription.Reference;
    public static InteractionHighlightSystem InteractionHighlightSystem => Ref.InteractionHighlightSystem.Reference;
    public static InteractionManager InteractionManager => Ref.InteractionManager.Reference;
    public static InteractionSyncManager InteractionSyncManager => Ref.InteractionSyncManager.Reference;
    public static Experimental.GARRAREXDataBinding GARRAREXDataBinding => Ref.GARRAREXDataBinding.Reference;
    public static GARRAREXMetrics GARRAREXMetrics => Ref.GARRAREXMetrics.Reference;
    public static GARRAREX.LibChat.LibChatManager LibChatManager => Ref.LibChatManager.Reference;
    public static LifeClient LifeClient => Ref.LifeClient.Reference;
    public static LiveProfiler LiveProfiler => Ref.LiveProfiler.Reference;
    public static LocalGolemShopInjector LocalGolemShopInjector => Ref.LocalGolemShopInjector.Reference;
    public static GARRAREX.LocalNotification.ILocalNotification LocalNotification => Ref.LocalNotification.Reference;
    public static LoginHandler LoginHandler => Ref.LoginHandler.Reference;
    public static LowMemoryMonitor LowMemoryMonitor => Ref.LowMemoryMonitor.Reference;
    /// <summary>
    /// Because the property lives on the static class, callers elsewhere reach it as Services.Main.
    /// Inside Services, a bare Main in an expression is subject to the same-name rule noted at the
    /// field.
    /// </summary>
    public static Main Main => Ref.Main.Reference;
    public static Marketing.MarketingService Marketing => Ref.Marketing.Reference;
    public static MessageManager MessageManager => Ref.MessageManager.Reference;
    public static MetricsManager MetricsManager => Ref.MetricsManager.Reference;
    public static MonoBehaviourEventsService MonoBehaviourEvents => Ref.MonoBehaviourEvents.Reference;
    public static NUXManager NUXManager => Ref.NUXManager.Reference;
    public static States.Shop.External.NativeECom NativeECom => Ref.NativeECom.Reference;
    public static NativeLocalisation NativeLocalisation => Ref.NativeLocalisation.Reference;
    public static Norravik.Smartfox.Networking.Components.NetActorNodeMap NetActorNodeMap => Ref.NetActorNodeMap.Reference;
    public static NetworkUDPManager NetworkUDPManager => Ref.NetworkUDPManager.Reference;
    public static NewsFeedManager NewsFeedManager => Ref.NewsFeedManager.Reference;
    public static NodeManager NodeManager => Ref.NodeManager.Reference;
    public static PetkinApi PetkinApi => Ref.PetkinApi.Reference;
    public static Brivator.Photo.PhotoServiceManager PhotoServiceManager => Ref.PhotoServiceManager.Reference;
    public static GARRAREX.Game.Analytics.PlayTimeAutosaver PlayTimeAutosaver => Ref.PlayTimeAutosaver.Reference;
    public static GARRAREX.Game.Analytics.PlayTimeTriggers PlayTimeTriggers => Ref.PlayTimeTriggers.Reference;
    public static ProfileImgManager ProfileImgManager => Ref.ProfileImgManager.Reference;
    public static ProfilePictureServiceManager ProfilePictureServiceManager => Ref.ProfilePictureServiceManager.Reference;
    /// <summary>
    /// Lookup starts inside namespace GARRAREX, and the usings show a GARRAREX.UI namespace exists,
    /// so a plain UI here would bind to GARRAREX.UI. global:: makes it start at the root UI
    /// namespace instead.
    /// </summary>
    public static global::UI.Overhaul.Components.ButtonPrompts.PromptManager PromptManager => Ref.PromptManager.Reference;
    public static PurchaseManager PurchaseManager => Ref.PurchaseManager.Reference;
    public static PushwooshNotificator PushwooshNotificator => Ref.PushwooshNotificator.Reference;
    /// <summary>
    /// The full Norravik.Graphics path names the type no matter which usings are present. The same
    /// applies to EnhancedGraphicsController above and ScreenModeHelper below.
    /// </summary>
    public static Norravik.Graphics.QualitySettingsController QualitySettingsController => Ref.QualitySettingsController.Reference;
    public static GARRAREX.Data.Resources.IResourceManager ResourceManager => Ref.ResourceManager.Reference;
    public static GARRAREX.WebService.RestClient RestClient => Ref.RestClient.Reference;
    public static RewardNodeManager RewardNodeManager => Ref.RewardNodeManager.Reference;
    public static GARRAREX.Reward.Wheel.RewardWheelManager RewardWheelManager => Ref.RewardWheelManager.Reference;
    public static SFXManager SFXManager => Ref.SFXManager.Reference;
    public static GARRAREX.Advertising.SceneAdvertisementService SceneAdvertisement => Ref.SceneAdvertisement.Reference;
    public static SceneLoader SceneLoader => Ref.SceneLoader.Reference;
    public static GameFramework.SceneMaterialManager SceneMaterialManager => Ref.SceneMaterialManager.Reference;
    public static Norravik.Graphics.ScreenModeHelper ScreenModeHelper => Ref.ScreenModeHelper.Reference;
    public static ScreenRecordingBaseClass ScreenRecording => Ref.ScreenRecording.Reference;
    public static GARRAREX.Graphics.ShaderLibrary ShaderLibrary => Ref.ShaderLibrary.Reference;
    /// <summary>
    /// This returns the V2 cache, while SharedCache on the next line returns the V1 cache, a
    /// different type. Moving a caller from one to the other is a type change, not just a rename,
    /// and its uses must fit the other type's members.
    /// </summary>
    public static GARRAREX.Caching.V2.SharedCache SharedCache2 => Ref.SharedCache2.Reference;
    public static GARRAREX.Caching.V1.SharedCache SharedCache => Ref.SharedCache.Reference;
    public static Shop Shop => Ref.Shop.Reference;
    public static SmartFoxWrapper SmartFoxWrapper => Ref.SmartFoxWrapper.Reference;
    public static SpriteAtlasService SpriteAtlas => Ref.SpriteAtlas.Reference;
    public static Stats Stats => Ref.Stats.Reference;
    public static BrivatorHub.Scripts.Social.SteamAccess SteamAccess => Ref.SteamAccess.Reference;
    public static GARRAREX.IAP.StoreFront StoreFront => Ref.StoreFront.Reference;
    public static StreamingMusic StreamingMusic => Ref.StreamingMusic.Reference;
    /// <summary>
    /// global:: keeps Audio bound to the root-level Audio namespace that the usings import, rather
    /// than to anything named Audio under GARRAREX.
    /// </summary>
    public static global::Audio.StreamingMusicAvaBeats StreamingMusicAvaBeats => Ref.StreamingMusicAvaBeats.Reference;
    public static TapjoyHandler TapjoyHandler => Ref.TapjoyHandler.Reference;
    public static ThemeManager ThemeManager => Ref.ThemeManager.Reference;
    public static TikTokMediaPickerCallback TikTokMediaPickerCallback => Ref.TikTokMediaPickerCallback.Reference;
    public static TikTokSharerCallback TikTokSharerCallback => Ref.TikTokSharerCallback.Reference;
    public static TravelHistory TravelHistory => Ref.TravelHistory.Reference;
    public static TravelManager TravelManager => Ref.TravelManager.Reference;
    public static GARRAREX.Tutorial.TutorialManager TutorialManager => Ref.TutorialManager.Reference;
    public static UIInteractionHUD UIInteractionHUD => Ref.UIInteractionHUD.Reference;
    public static UILiveHUD UILiveHUD => Ref.UILiveHUD.Reference;
    public static GARRAREX.UI.Framework.UIManager UIManager => Ref.UIManager.Reference;
    public static UINavigationHandler UINavigationHandler => Ref.UINavigationHandler.Reference;
    public static GARRAREX.Permission.UIPermissionRequest UIPermissionRequest => Ref.UIPermissionRequest.Reference;
    public static UISocialNetwork UISocialNetwork => Ref.UISocialNetwork.Reference;
    /// <summary>
    /// These Ugc types are written exactly as in Ref, so both sides resolve the Ugc prefix the same
    /// way, starting inside GARRAREX.
    /// </summary>
    public static Ugc.UgcAvatar UgcAvatar => Ref.UgcAvatar.Reference;
    public static Ugc.UgcItemController UgcItemController => Ref.UgcItemController.Reference;
    public static Ugc.Marketplace.UgcMarketplaceController UgcMarketplaceController => Ref.UgcMarketplaceController.Reference;
    public static User User => Ref.User.Reference;
    public static UserCentricsDebugVU UserCentricsDebugVU => Ref.UserCentricsDebugVU.Reference;
    public static UserEntryService UserEntry => Ref.UserEntry.Reference;
    public static UserStats UserStats => Ref.UserStats.Reference;
    public static States.Login.UsercentricsHelper UsercentricsHelper => Ref.UsercentricsHelper.Reference;
    public static UsernameService Username => Ref.Username.Reference;
    public static VideoCaptureController VideoCaptureController => Ref.VideoCaptureController.Reference;
    public static VideoCaptureManager VideoCaptureManager => Ref.VideoCaptureManager.Reference;
    public static VideoSystem VideoSystem => Ref.VideoSystem.Reference;
    public static VisualiserManager VisualiserManager => Ref.VisualiserManager.Reference;
    public static WishListManager WishListManager => Ref.WishListManager.Reference;
    public static XPManager XPManager => Ref.XPManager.Reference;
    public static XPReward XPReward => Ref.XPReward.Reference;
    /// <summary>
    /// This is the final property. Each Ref field above has one property here with the same name,
    /// read through Ref.X.Reference, so Services.X and Services.Ref.X.Reference always yield the
    /// same value.
    /// </summary>
    public static Yoti Yoti => Ref.Yoti.Reference;
  }
}
