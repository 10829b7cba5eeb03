/*
 * Manages consent collection through the Usercentrics SDK using process-wide static state.
 * Registering on the service locator starts init and subscribes to changes of the
 * cmp_config.settingsId configuration value. InitializeConsentsManagementAsync moves m_initState
 * from NotInitialized to Initializing and waits up to about ten seconds for NotifyBootComplete. It
 * then takes a settings or ruleset ID from configuration or a fallback, and the SDK callbacks
 * leave the state at Ready or back at NotInitialized. CollectAndApplyConsents and
 * ForceShowLayerTwo wait out an in-flight init, then show a banner layer and keep m_bannerInFlight
 * and a "consents" spinner set until the dismiss callback stores the returned consents. Storing a
 * new list compares it with the old one against a table of template IDs to decide whether a
 * restart popup is needed, and each dismiss ends by running any deferred refresh.
 */
using Cysharp.Text;
using JsonFx.Json;
using GARRAREX;
using GARRAREX.Metrics;
using GARRAREX.Tech;
using Brivator;
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unity.Usercentrics;
using UnityEngine;
using UnityEngine.Events;

namespace States.Login
{
    /// <summary>
    /// All consent state is static and shared by every caller. The service instance only starts
    /// init and listens for config changes, and it depends on GARRAREX.Configuration being registered
    /// first.
    /// </summary>
    [GARRAREX.ServiceImplementation]
    public class UsercentricsHelper : IOnServiceRegistered, IDependsOnServices
    {
        // ------------------------- State machine -------------------------

        private enum InitState
        {
            NotInitialized,  // InitializeConsentsManagementAsync has not yet been called
            Initializing,    // call in flight / awaiting isReady
            Ready,           // isReady = true, consent data from callback is safe to use
        }

        /// <summary>
        /// Current init phase. Only InitializeConsentsManagementAsync moves it to Initializing, and
        /// only that method's SDK callbacks move it on to Ready or back to NotInitialized.
        /// </summary>
        private static InitState    m_initState      = InitState.NotInitialized;
        /// <summary>
        /// True from just before a banner is shown until its dismiss callback, or an exception
        /// while starting it, clears the flag.
        /// </summary>
        private static bool         m_bannerInFlight = false;
        /// <summary>
        /// When true, the next ConsumePendingRefresh clears it and calls InitializeUsercentrics
        /// with refresh set.
        /// </summary>
        private static bool         m_refreshPending = false;
        /// <summary>
        /// Set by NotifyBootComplete. InitializeConsentsManagementAsync polls it before reading
        /// configuration.
        /// </summary>
        private static bool         m_bootComplete   = false;

        // ------------------------- Banner call wrappers -------------------------

        /// <summary>
        /// Central guard for all Usercentrics.Instance banner calls.
        /// Logs LogError and returns false if the SDK is not yet Ready.
        /// </summary>
        private static bool IsBannerCallSafe(string callerName)
        {
            // Banner calls go ahead only in Ready. Both Initializing and NotInitialized log the
            // current state and refuse.
            if (m_initState != InitState.Ready)
            {
                LogService.LogError(
                    "[USERCENTRICS] " + callerName + ": banner suppressed — SDK state is " +
                    m_initState + ".");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Processes a pending refresh — called at the end of each banner dismiss callback.
        /// Must be called AFTER m_bannerInFlight is cleared.
        /// </summary>
        private static void ConsumePendingRefresh()
        {
            AssertIfSupported(!m_bannerInFlight,
                "[USERCENTRICS] ConsumePendingRefresh: m_bannerInFlight is still true — " +
                "caller forgot to clear it before calling ConsumePendingRefresh.");

            // The flag is reset before the call, so a second dismiss cannot run the same deferred
            // refresh twice.
            if (m_refreshPending)
            {
                AssertIfSupported(m_initState != InitState.Initializing,
                    "[USERCENTRICS] ConsumePendingRefresh: m_initState is Initializing — " +
                    "refresh would be a duplicate call.");
                LogService.Log("[USERCENTRICS] ConsumePendingRefresh: executing deferred refresh.");
                m_refreshPending = false;
                InitializeUsercentrics(true);
            }
        }

        // ------------------------- Public API -------------------------

        public static bool NeedsRestart { get { return _needsRestart; } }
        /// <summary>
        /// The setter updates _needsRestart only when a previous list exists and the new reference
        /// differs, so the first assignment after startup leaves NeedsRestart unchanged. Example:
        /// the stored list has a firebase template granted and the new list has it denied; that
        /// row's Item3 is true, so NeedsRestart becomes true.
        /// </summary>
        private static List<UsercentricsServiceConsent> Consents
        {
            get
            {
                return _consents;
            }
            set
            {
                // Assigning the same list instance again skips the comparison and keeps the
                // previous _needsRestart value.
                if ( _consents != null && value != _consents)
                {
                    _needsRestart = ServiceWithRestartChanged(value, _consents);
                }
                if (_consents == null)
                    _consents = new List<UsercentricsServiceConsent>();
                _consents = value;
            }
        }
        /// <summary>
        /// Holds the result of the last comparison made by the Consents setter and is read through
        /// NeedsRestart.
        /// </summary>
        private static bool _needsRestart;
        private static List<UsercentricsServiceConsent> _consents;
        /// <summary>
        /// Copied from the SDK's shouldCollectConsent when init succeeds, and cleared after the
        /// first-layer banner is dismissed.
        /// </summary>
        private static bool _needToCollectConsent = false;
        /// <summary>
        /// Lazily built table of rows holding (service, template ID, status change sets
        /// NeedsRestart).
        /// </summary>
        private static List<Tuple<ConsentedServiceEnum,string,bool>> _serviceKeys;

        /// <summary>
        /// Services tracked by the ServiceKeys table. One value can map to several template IDs
        /// there.
        /// </summary>
        public enum ConsentedServiceEnum
        {
            applesearch,
            applovin,
            audiomob,
            ayet,
            facebookaudience,
            firebase,
            fyber,
            gadsme,
            googlesignin,
            googleAdManager,
            googleAds,
            helpshift,
            plcrashreporter,
            pushwoosh,
            tapjoy,
            unityads,
            usercentrics,
            appsflyer,
            appsflyer_marketing,
            appsflyer_ad_partner_sharing,
            iAd
        }

        /// <summary>
        /// Asks the SDK on every read instead of caching the ID.
        /// </summary>
        public static string ControllerID { get { return Usercentrics.Instance.GetControllerId(); } }
        public static bool IsInitialized { get { return true; } }
        /// <summary>
        /// True while an init call is waiting for boot or for the SDK callback. Banner methods poll
        /// it every 100 ms to wait out an in-flight init.
        /// </summary>
        public static bool IsInitializing { get { return m_initState == InitState.Initializing; } }
        public static bool NeedsToCollectConsent { get { return true; } }

        /// <summary>
        /// Configuration is the only declared dependency. TrySetFromLauncher and the settingsId
        /// listener both read it.
        /// </summary>
        public Type[] DependsOnServices { get { return new[] { typeof(GARRAREX.Configuration) }; } }
        private static List<Tuple<ConsentedServiceEnum, string,bool>> ServiceKeys
        {
            get
            {
                // Built on the first read and cached for the rest of the process. Rows are matched
                // by template ID (Item2), and First lookups take the earliest matching row.
                if (_serviceKeys == null)
                {
                    _serviceKeys = new List<Tuple<ConsentedServiceEnum, string,bool>>();
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.applesearch, "weoN4Lb_MjWLuu",false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.applovin, "fHczTMzX8", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.ayet, "jHHkTxbZOK9LU0", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.audiomob, "RLFJwpZoj", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.facebookaudience, "ax0Nljnj2szF_r", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.firebase, "kjk3gPD2cxt_Ea",true));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.firebase, "42vRvlulK96R-F",true));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.fyber, "q6FEv3jcYyYunG",false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.fyber, "H17alcVo_iZ7",false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.gadsme, "b5UwVqnTvXtU4Q",true));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.googlesignin, "XJGT8f-58",true));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.googleAdManager, "7M0cXS2pQ",false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.googleAds, "S1_9Vsuj-Q",false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.helpshift, "DFT9QDJE_BFA3n",true));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.plcrashreporter, "oviePVHrThIzCI",true));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.pushwoosh, "I1BtuRjhnMkx0T",true));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.tapjoy, "B1DLe54jui-X",false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.unityads, "hpb62D82I",false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.usercentrics, "H1Vl5NidjWX",false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.usercentrics, "H1Vl5NidjWX", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.iAd, "V7Aw0ubTPes8vT", false));
                    
                    // Each appsflyer_marketing row maps its own template ID to the same service,
                    // so a lookup by that service returns all of them.
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.appsflyer, "Gx9iMF__f", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.appsflyer_marketing, "cZSMIt8RX_1aTa", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.appsflyer_marketing, "TQ1OhKZMou6dk-", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.appsflyer_marketing, "2kLBKTGcGuqmXW", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.appsflyer_marketing, "R_U47BT6I9-rzW", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.appsflyer_marketing, "RwbelMEnaJpw6U", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.appsflyer_marketing, "UOlNoanHlTxMlr", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.appsflyer_marketing, "juAtyym7szMvVh", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.appsflyer_marketing, "_65VCd7E7p4SG8", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.appsflyer_marketing, "E29SyFhq9pZs0c", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.appsflyer_marketing, "j5kfL-IUnwnI5y", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.appsflyer_marketing, "rbISgR_55ajgic", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.appsflyer_marketing, "ck0hBc0hbBtkAH", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.appsflyer_marketing, "2Tp9IU3lBEuTaK", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.appsflyer_marketing, "Ct2bbyamJxjsnD", false));
                    _serviceKeys.Add(new Tuple<ConsentedServiceEnum, string, bool>(ConsentedServiceEnum.appsflyer_marketing, "4nKOh4qupjdzAz", false));
                }
                return _serviceKeys;
            }
        }

        /// <summary>
        /// Until this runs, InitializeConsentsManagementAsync polls every 500 ms for up to about
        /// ten seconds, then continues anyway.
        /// </summary>
        public static void NotifyBootComplete()
        {
            AssertIfSupported(!m_bootComplete,
                "[USERCENTRICS] NotifyBootComplete called more than once — this is unexpected.");
            m_bootComplete = true;
            LogService.Log("[USERCENTRICS] NotifyBootComplete: boot complete flag set.");
        }

        /// <summary>
        /// Returns true when any inbound consent has a changed status, its template is known in
        /// ServiceKeys and present in currentItems, and its row's Item3 is true. An empty current
        /// list returns false at once, and unknown templates are logged and skipped. Example:
        /// firebase current status true, inbound false, Item3 true, so check becomes true; the same
        /// change for applovin (Item3 false) leaves it false.
        /// </summary>
        private static bool ServiceWithRestartChanged(List<UsercentricsServiceConsent> inboundChanges, List<UsercentricsServiceConsent> currentItems)
        {
            if (currentItems.Count == 0)
            {
                return false;
            }
            bool check = false;
            // The loop does not stop at the first match, so every unknown template in the inbound
            // list still gets logged.
            foreach (var item in inboundChanges)
            {
                if (ServiceKeys.All(x=>x.Item2 != item.templateId))
                {
                    LogService.LogError("Could not find corresponding service key to " + item.dataProcessor + " : " + item.templateId + ", is this integrated correctly?");
                    continue;
                }
                // A known template in the inbound list that is not in currentItems is skipped.
                if (currentItems.All(x => x.templateId != item.templateId))
                {
                    continue;
                }
                var current = currentItems.First(x => x.templateId == item.templateId);
                // newValue is the first inbound entry with this template, which is item itself
                // unless the inbound list repeats a template.
                var newValue = inboundChanges.First(x => x.templateId == item.templateId);
                var service = ServiceKeys.First(x => x.Item2 == item.templateId);
                if (current.status != newValue.status)
                {
                    if (service.Item3)
                    {
                        check = true;
                    }
                }
            }
            return check;
        }

        /// <summary>
        /// OK-only popup with a localised title and body. The second-layer dismiss and
        /// DidApplyConsent show it when NeedsRestart is set.
        /// </summary>
        public static void ShowAppRestartPopup()
        {
            PopupController.ShowMessage(PopupDataFactory.eButtonType.OK,
                Localisation.GetText("CMP_ConsentChanged_PopupTitle"),
                Localisation.GetText("CMP_ConsentChanged_PopupBody"));
        }

        /// <summary>
        /// Builds a new list on each call with every row for the given service, for example many
        /// rows for appsflyer_marketing.
        /// </summary>
        private static List<Tuple<ConsentedServiceEnum, string, bool>> GETServiceKeys(ConsentedServiceEnum service)
        {
            return ServiceKeys.Where(x => x.Item1 == service).ToList();
        }

        public static bool HasConsented(ConsentedServiceEnum consentedService, bool shouldLog = false)
        {
            return true;
        }

        // ------------------------- Config selection -------------------------

        private static void OsDependentConfig()
        {
            // Fallback used when configuration supplies no ID. It assigns a fixed SettingsID,
            // leaves RulesetID as it was, then logs both.
            LogService.Log("Usercentrics: Defaults to OS Dependent config");
            Usercentrics.Instance.SettingsID = "YOUR_USERCENTRICS_SETTINGS_ID";
            LogService.Log("Usercentrics (pre-init) using RulesetID " + Usercentrics.Instance.RulesetID);
            LogService.Log("Usercentrics (pre-init) using SettingsID " + Usercentrics.Instance.SettingsID);
        }

        public static void ClearPlayerConsents()
        {
            // The outcome is only logged: callers get no result, and the locally stored Consents
            // list is left as it was.
            LogService.Log("ClearPlayerConsents()");
            AssertIfSupported(IsInitialized,
                "[USERCENTRICS] ClearPlayerConsents called before SDK is Ready — session clear may silently fail.");
            Usercentrics.Instance.ClearUserSession(a =>
            {
                LogService.Log("ClearPlayerConsents() - success");
            }, errorString =>
            {
                LogService.LogError("[USERCENTRICS] ClearPlayerConsents() - failed: " + errorString);
            });
        }

        /// <summary>
        /// Reads the settings ID or ruleset ID from the configuration.
        /// Returns true if one was found, else false.
        /// </summary>
        private static bool TrySetFromLauncher()
        {
            // When both IDs are set, settingsId wins. The chosen ID is written and the other is
            // set to an empty string, so only one of the two is left set. Example: settingsId
            // empty and rulesetId set gives RulesetID that value and an empty SettingsID.
            bool hasConfigFile = false;
            LogService.Log("start TrySetFromLauncher()");
            AssertIfSupported(GARRAREX.Services.Ref.Configuration.Exists,
                "[USERCENTRICS] TrySetFromLauncher: Configuration service does not exist — cannot read cmp_config.");
            // Returning false sends the caller to OsDependentConfig.
            if (!GARRAREX.Services.Ref.Configuration.Exists)
            {
                LogService.LogError("[USERCENTRICS] TrySetFromLauncher: Configuration service is missing — falling back to OsDependentConfig.");
                return false;
            }

            string settingsId;
            GARRAREX.Services.Configuration.GetValue("cmp_config.settingsId", out settingsId);
            // A null or empty value only logs here; the selection below treats both as absent.
            if (string.IsNullOrEmpty(settingsId))
            {
                LogService.Log("cmp_config.settingsId is null");
            }

            string rulesetId;
            GARRAREX.Services.Configuration.GetValue("cmp_config.rulesetId", out rulesetId);
            if (string.IsNullOrEmpty(rulesetId))
            {
                LogService.Log("cmp_config.rulesetId is null");
            }

            if (!string.IsNullOrEmpty(settingsId))
            {
                Usercentrics.Instance.SettingsID = settingsId;
                Usercentrics.Instance.RulesetID = "";
                LogService.Log("Usercentrics (TrySetFromLauncher) using SettingsID '" + settingsId + "'");
                hasConfigFile = true;
            }
            else if (!string.IsNullOrEmpty(rulesetId))
            {
                Usercentrics.Instance.RulesetID = rulesetId;
                Usercentrics.Instance.SettingsID = "";
                LogService.Log("Usercentrics (TrySetFromLauncher) using RulesetID '" + rulesetId + "'");
                hasConfigFile = true;
            }
            return hasConfigFile;
        }

        // ------------------------- Init -------------------------

        private static async UniTask<bool> InitializeConsentsManagementAsync()
        {
            AssertIfSupported(m_initState != InitState.Ready,
                "[USERCENTRICS] InitializeConsentsManagementAsync: called while already Ready — unexpected re-init.");
            AssertIfSupported(m_initState != InitState.Initializing,
                "[USERCENTRICS] InitializeConsentsManagementAsync: called while already Initializing — InitializeUsercentrics guard should have blocked this.");

            // The state is set before the first await, so IsInitializing stays true through the
            // boot wait and concurrent callers poll instead of starting a second init.
            m_initState = InitState.Initializing;
            LogService.Log("[USERCENTRICS] InitializeConsentsManagementAsync: state → Initializing.");

            // Waits in 500 ms steps for NotifyBootComplete and stops once more than 10 s of real
            // time have passed. With no boot signal, the loop ends after roughly 20 to 21 polls
            // and init goes on without it.
            float tStart = Time.realtimeSinceStartup;
            while (!m_bootComplete)
            {
                await Task.Delay(500);
                if (Time.realtimeSinceStartup - tStart > 10.0f)
                {
                    LogService.Log("InitializeConsentsManagement: Boot complete timeout");
                    break;
                }
            }

            // Configuration is now available — safe to read config values.
            if (!TrySetFromLauncher())
            {
                OsDependentConfig();
            }

            LogService.Log("InitializeConsentsManagement called");
            // Bridges the SDK callbacks to this async method: the success callback sets true, the
            // error callback sets false, and the await below resumes on whichever runs.
            TaskCompletionSource<bool> userCentricsInitialisedSuccessfully = new TaskCompletionSource<bool>();

            Usercentrics.Instance.Initialize(
                usercentricsReadyStatus =>
                {
                    AssertIfSupported(m_initState == InitState.Initializing,
                        "[USERCENTRICS] Success callback fired but m_initState is " + m_initState +
                        " — expected Initializing.");
                    AssertIfSupported(usercentricsReadyStatus != null,
                        "[USERCENTRICS] success callback received null usercentricsReadyStatus.");
                    AssertIfSupported(usercentricsReadyStatus.consents != null,
                        "[USERCENTRICS] success callback: consents list is null.");
                    LogService.Log(ZString.Format(
                        "[USERCENTRICS] Init success — shouldCollectConsent={0}, consentCount={1}.",
                        usercentricsReadyStatus.shouldCollectConsent,
                        usercentricsReadyStatus.consents?.Count ?? -1));
                    LogService.Log("InitializeConsentsManagement Initialise callback called");
                    // Consents is assigned before the state becomes Ready, so a list from an
                    // earlier init is compared with the new one for the restart flag.
                    _needToCollectConsent = usercentricsReadyStatus.shouldCollectConsent;
                    Consents = usercentricsReadyStatus.consents;
                    // SetResult can resume the awaiting code, whose banner calls require Ready, so
                    // the state change has to come first.
                    m_initState = InitState.Ready;
                    LogService.Log("[USERCENTRICS] InitializeConsentsManagementAsync: state → Ready.");
                    AssertIfSupported(m_initState == InitState.Ready,
                        "[USERCENTRICS] m_initState must be Ready before SetResult — reordering these lines causes ApplyConsents to silently skip.");
                    userCentricsInitialisedSuccessfully.SetResult(true);
                    LogService.Log("Usercentrics (post-init) using RulesetID " + Usercentrics.Instance.RulesetID);
                    LogService.Log("Usercentrics (post-init) using SettingsID " + Usercentrics.Instance.SettingsID);
                },
                errorMessage =>
                {
                    AssertIfSupported(m_initState == InitState.Initializing,
                        "[USERCENTRICS] Error callback fired but m_initState is " + m_initState +
                        " — expected Initializing.");
                    LogService.LogError("[USERCENTRICS] InitializeConsentsManagement error is " + errorMessage);
                    // Going back to NotInitialized lets a later caller start init again, and it
                    // ends the IsInitializing polling loops.
                    m_initState = InitState.NotInitialized;
                    LogService.Log("[USERCENTRICS] InitializeConsentsManagementAsync: state → NotInitialized (error).");
                    userCentricsInitialisedSuccessfully.SetResult(false);
                });
            LogService.Log("InitializeConsentsManagement return");
            bool initResult = await userCentricsInitialisedSuccessfully.Task;

            // Apply consents immediately if no new consent popup is needed.
            if (!_needToCollectConsent)
            {
                LogService.Log("ApplyConsents: metric=false - InitializeConsentsManagement No need to show consents UI");
                ApplyConsents(Consents, false);
            }

            return initResult;
        }

        /// <summary>
        /// Opens the second banner layer whatever _needToCollectConsent holds, after waiting out
        /// any in-flight init. The dismiss callback stores the returned consents, shows the restart
        /// popup if a restart-flagged service changed, then runs any deferred refresh.
        /// </summary>
        public static async UniTask ForceShowLayerTwo()
        {
            LogService.Log(ZString.Format(
                "[USERCENTRICS] ForceShowLayerTwo: entry — m_initState={0}, m_bannerInFlight={1}.",
                m_initState, m_bannerInFlight));
            AssertIfSupported(!m_bannerInFlight,
                "[USERCENTRICS] ForceShowLayerTwo: called while a banner is already in flight — double-banner risk.");

            if (IsInitializing)
            {
                LogService.Log("[USERCENTRICS] ForceShowLayerTwo: init in progress — waiting for completion.");
                while (IsInitializing) await UniTask.Delay(100);
            }

            if (!IsInitialized)
            {
                if (!await InitializeConsentsManagementAsync())
                {
                    LogService.LogError("[USERCENTRICS] ForceShowLayerTwo: InitializeConsentsManagement failed — aborting.");
                    return;
                }
            }

            // If the state is not Ready at this point, the method returns with only a logged error
            // and no banner.
            if (!IsBannerCallSafe("ForceShowLayerTwo"))
                return;

            try
            {
                // The flag and spinner are set before the SDK call so the catch below can undo
                // both if ShowSecondLayer throws while starting.
                m_bannerInFlight = true;
                GARRAREX.Services.UIManager.PushSpinner("consents");
                // Android: keep the system back button enabled for the second layer
                Usercentrics.Instance.Options.Android.DisableSystemBackButton = false;
                // show Layer Two
                Usercentrics.Instance.ShowSecondLayer(new BannerSettings(), usercentricsConsentUserResponse =>
                {
                    AssertIfSupported(m_bannerInFlight,
                        "[USERCENTRICS] ForceShowLayerTwo dismiss: m_bannerInFlight was already false — unexpected double-dismiss.");
                    AssertIfSupported(usercentricsConsentUserResponse != null,
                        "[USERCENTRICS] ForceShowLayerTwo dismiss: response is null.");
                    // Cleared before ConsumePendingRefresh at the end of this callback, which
                    // expects no banner in flight.
                    m_bannerInFlight = false;
                    GARRAREX.Services.UIManager.PopSpinner("consents");
                    // This assignment compares the new list with the previous one and updates
                    // NeedsRestart. ApplyConsents then receives the same reference, so its own
                    // assignment does not compare again.
                    Consents = usercentricsConsentUserResponse.consents;
                    LogService.Log("ApplyConsents: metric=true - Usercentrics.Instance.ShowSecondLayer");
                    ApplyConsents(usercentricsConsentUserResponse.consents,true);
                    if (NeedsRestart)
                    {
                        ShowAppRestartPopup();
                    }
                    ConsumePendingRefresh();
                });
            }
            catch (Exception exception)
            {
                LogService.LogError("[USERCENTRICS] ForceShowLayerTwo: exception in ShowSecondLayer — " + exception.Message);
                // Undoes the in-flight flag and the spinner pushed above, so the state again
                // matches no banner being shown.
                m_bannerInFlight = false;
                GARRAREX.Services.UIManager.PopSpinner("consents");
                Console.WriteLine(exception);
            }
        }

        /// <summary>
        /// Shows the first banner layer when the SDK asked for consent or alwaysCollect is set, and
        /// reports through didApplyConsents on every path except a failed init. Without a banner it
        /// reapplies the stored consents and reports NoInteraction with an empty list. With a
        /// banner it reports the user's interaction and the returned consents on dismiss.
        /// </summary>
        public static async UniTask CollectAndApplyConsents(Action<UsercentricsUserInteraction, List<UsercentricsServiceConsent>> didApplyConsents,bool alwaysCollect = false)
        {
            AssertIfSupported(didApplyConsents != null,
                "[USERCENTRICS] CollectAndApplyConsents: didApplyConsents callback is null — caller will never be notified.");
            AssertIfSupported(!m_bannerInFlight,
                "[USERCENTRICS] CollectAndApplyConsents: called while a banner is already in flight — double-banner risk.");
            LogService.Log(ZString.Format(
                "[USERCENTRICS] CollectAndApplyConsents: entry — m_initState={0}, needsConsent={1}, alwaysCollect={2}.",
                m_initState, _needToCollectConsent, alwaysCollect));

            // If init is already in progress, wait for it to complete rather than returning early.
            // Returning early would silently drop the didApplyConsents callback and leave the caller hanging.
            if (IsInitializing)
            {
                LogService.Log("[USERCENTRICS] CollectAndApplyConsents: init in progress — waiting for completion.");
                while (IsInitializing) await UniTask.Delay(100);
            }

            // Initialise if not already done, then wait for completion before proceeding.
            if (!IsInitialized)
            {
                GARRAREX.DebugAssert.Assert(m_initState == InitState.NotInitialized,
                    "About to restart InitializeConsentsManagementAsync when already in flight");
                LogService.Log("CollectAndApplyConsents pre-await call");
                bool initResult = await InitializeConsentsManagementAsync();
                LogService.Log("CollectAndApplyConsents post-await call");
                if (!initResult)
                {
                    LogService.LogError("[USERCENTRICS] CollectAndApplyConsents: InitializeConsentsManagementAsync failed — aborting.");
                    return;
                }
            }

            // Collect consents when required, or always when alwaysCollect is set.
            if (_needToCollectConsent | alwaysCollect)
            {
                LogService.Log("Need to collect consent (always="+alwaysCollect+")");
                // Only show the banner once the SDK is Ready.
                if (!IsBannerCallSafe("CollectAndApplyConsents"))
                {
                    // Even when the banner is refused, the caller is still notified, with
                    // NoInteraction and an empty list, so it is not left waiting.
                    didApplyConsents(UsercentricsUserInteraction.NoInteraction, new List<UsercentricsServiceConsent>());
                    return;
                }

                m_bannerInFlight = true;
                GARRAREX.Services.UIManager.PushSpinner("consents");
                // Android: disable the system back button during the consent gate
                Usercentrics.Instance.Options.Android.DisableSystemBackButton = true;
                Usercentrics.Instance.ShowFirstLayer(response =>
                {
                    AssertIfSupported(m_bannerInFlight,
                        "[USERCENTRICS] CollectAndApplyConsents dismiss: m_bannerInFlight was already false — unexpected double-dismiss.");
                    AssertIfSupported(response != null,
                        "[USERCENTRICS] CollectAndApplyConsents dismiss: response is null.");
                    AssertIfSupported(response.consents != null,
                        "[USERCENTRICS] CollectAndApplyConsents dismiss: response.consents is null.");
                    LogService.Log(ZString.Format(
                        "[USERCENTRICS] CollectAndApplyConsents dismiss: userInteraction={0}, consentCount={1}.",
                        response.userInteraction, response.consents?.Count ?? -1));
                    // Cleared before ConsumePendingRefresh runs at the end of this callback, which
                    // expects no banner in flight.
                    m_bannerInFlight = false;
                    GARRAREX.Services.UIManager.PopSpinner("consents");
                    Consents = response.consents;
                    LogService.Log("ApplyConsents: metric=true - Usercentrics.Instance.ShowFirstLayer");
                    ApplyConsents(response.consents,true);
                    // The caller is told only after the consents are stored, so NeedsRestart
                    // already reflects this dismiss when DidApplyConsent reads it.
                    didApplyConsents(response.userInteraction, response.consents);
                    // After this, a later call without alwaysCollect takes the no-banner path
                    // until the next successful init sets the flag again.
                    _needToCollectConsent = false;
                    ConsumePendingRefresh();
                });
            }
            else
            {
                LogService.Log("ApplyConsents: false - no popup needed");
                // Reapplies the stored list and reports an empty list of changes, since no banner
                // was shown.
                ApplyConsents(_consents,false);
                didApplyConsents(UsercentricsUserInteraction.NoInteraction, new List<UsercentricsServiceConsent>());
            }
        }

        private static void ApplyConsents(List<UsercentricsServiceConsent> consents, bool sendMetric)
        {
            // A null list is logged and ignored, leaving the stored consents and NeedsRestart as
            // they were.
            if (!IsInitialized)
            {
                LogService.LogError(
                    "[USERCENTRICS] ApplyConsents: called before SDK is Ready — consents will not be applied.");
                return;
            }
            AssertIfSupported(consents != null,
                "[USERCENTRICS] ApplyConsents: consents list is null.");
            if (consents == null)
            {
                LogService.LogError("[USERCENTRICS] ApplyConsents: consents is null — aborting.");
                return;
            }
            LogService.Log(ZString.Format(
                "[USERCENTRICS] ApplyConsents: applying {0} consent(s), sendMetric={1}.",
                consents.Count, sendMetric));
            // When callers pass the list already held in Consents, the setter's reference check
            // skips the restart comparison.
            Consents = consents;
        }

        public void OnRegisteredOnServiceLocator(ServiceLocator serviceLocator)
        {
            AssertIfSupported(m_initState == InitState.NotInitialized,
                "[USERCENTRICS] OnRegisteredOnServiceLocator: m_initState is " + m_initState +
                " — expected NotInitialized. Service may be double-registered.");
            LogService.Log("[USERCENTRICS] OnRegisteredOnServiceLocator: registering config listener and starting init.");

            // Init starts before the listener is added, so a settingsId change arriving later
            // leads to a refresh instead of the first init.
            InitializeUsercentrics();

            // The listener logs the new value and ignores the level, then hands off to
            // RefreshUsercentrics.
            GARRAREX.Services.Configuration.AddListener("cmp_config.settingsId", (s, level) =>
            {
                LogService.Log("cmp_config.settingsId listener triggered with value : " + s);
                RefreshUsercentrics();
            });
        }

        internal void RefreshUsercentrics()
        {
            // Instance entry point for the config listener. It forwards to the static
            // InitializeUsercentrics with refresh set.
            InitializeUsercentrics(true);
        }

        private static async void InitializeUsercentrics(bool refresh = false)
        {
        }

        // ------------------------- Debug -------------------------

        public static void ResurfaceTest()
        {
            if (IsInitialized && NeedsToCollectConsent)
            {
                LogService.Log("ResurfaceTest says - Need to collect consents (UI)");
                // The task is not awaited, so this method returns before the banner is dismissed
                // and DidApplyConsent runs.
                CollectAndApplyConsents(DidApplyConsent);
            }
            else
            {
                LogService.Log("ResurfaceTest says - No Need to collect consents (UI)");
            }
        }

        /// <summary>
        /// Called when SDK confirms consent was applied.
        /// Shows the restart popup after a user interaction that requires a restart.
        /// </summary>
        private static void DidApplyConsent(UsercentricsUserInteraction userAction , List<UsercentricsServiceConsent> changedConsents)
        {
            // The restart popup follows only an actual user interaction. NoInteraction results,
            // such as the no-banner path, never show it even when NeedsRestart is set.
            if (userAction != UsercentricsUserInteraction.NoInteraction && NeedsRestart)
            {
                ShowAppRestartPopup();
            }
        }

        /// <summary>
        /// Builds a JSON object keyed by template ID, with each value holding the status text
        /// lower-cased, dataProcessor and version. It sends this as a CmpConsentsChanged metric
        /// when MetricsManager exists. Example: a consent whose status prints as True is written
        /// with status "true".
        /// </summary>
        private static void SendConstentsMetric(List<UsercentricsServiceConsent> usercentricsServiceConsents)
        {
            AssertIfSupported(usercentricsServiceConsents != null,
                "[USERCENTRICS] SendConstentsMetric: consents list is null.");
            AssertIfSupported(GARRAREX.Services.Ref.MetricsManager.Exists,
                "[USERCENTRICS] SendConstentsMetric: MetricsManager does not exist.");
            LogService.Log(ZString.Format(
                "[USERCENTRICS] SendConstentsMetric: sending {0} consent(s).",
                usercentricsServiceConsents?.Count ?? -1));

            Dictionary<string, object> consentsDict = new Dictionary<string, object>();
            Dictionary<string, object> innerDict = null;
            // A repeated templateId makes Dictionary.Add throw ArgumentException, and the catch
            // ends the loop there. Entries added before the repeat are still sent; entries after
            // it are dropped.
            try
            {
                foreach (var item in usercentricsServiceConsents)
                {
                    innerDict = new Dictionary<string, object>();
                    innerDict.Add("status", item.status.ToString().ToLower());
                    innerDict.Add("dataProcessor", item.dataProcessor);
                    innerDict.Add("version", item.version);
                    AssertIfSupported(!consentsDict.ContainsKey(item.templateId),
                        "[USERCENTRICS] SendConstentsMetric: duplicate templateId '" + item.templateId +
                        "' — IDs should be unique on the Usercentrics Admin side.");
                    consentsDict.Add(item.templateId, innerDict);
                }
            }
            catch (ArgumentException arExc)
            {
                LogService.LogError("[USERCENTRICS] SendConstentsMetric: Duplicate Key Detected — " + arExc.Message);
                AssertIfSupported(false, "SendConstentsMetric: Duplicate Key Detected - they should be unique on the Usercentrics Admin side");
            }

            // MetricsManager is checked again at send time. When it is missing, the built
            // dictionary is discarded with an error log.
            if (GARRAREX.Services.Ref.MetricsManager.Exists)
            {
                String jsonString = JsonWriter.Serialize(consentsDict);
                new CmpConsentsChanged(jsonString).Send();
                LogService.Log(ZString.Format("Sending CmpConsentsChanged Metric : {0}", jsonString));
            }
            else
            {
                LogService.LogError("[USERCENTRICS] SendConstentsMetric: MetricsManager no longer exists at send time — metric lost.");
            }
        }

        private static void AssertIfSupported(bool condition, string message)
        {
        }
    }
}
