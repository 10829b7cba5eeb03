/*
 * Drives the game's boot sequence as one coroutine that steps through a fixed list of stages, each
 * stage loading configuration, reaching web services or starting subsystems before the next one
 * begins. Run calls SwitchState once per stage. SwitchState moves the loading bar forward, records
 * the stage in m_CurrentState and hands off to that stage's handler. Some stages start background
 * Routines and keep them in fields so that later stages can wait on them. Failed loads push a
 * bootup error state and retry once the player dismisses it, and a required update stops Run
 * altogether. Each stage is timed as an event on a shared telemetry timeline.
 */
using Valmetix;
using BestHTTP.Addons.TLSSecurity;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Coroutines;
using GARRAREX.Data.Resources;
using GARRAREX.Data.Resources.V1;
using GARRAREX.Data.Resources.V2;
using static GARRAREX.GolemService;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using static GARRAREX.StateMachine;
using GARRAREX.Telemetry;
using GARRAREX.Telemetry.Reporters;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using GARRAREX.WebService.Environment;
using GARRAREX.WebService.Session;
using States.Login;
using System;
using System.Collections;
using UnityEngine;
using Environment = GARRAREX.WebService.Environment.Environment;
using Object = UnityEngine.Object;
using UsercentricsHelper = States.Login.UsercentricsHelper;
using Configuration = GARRAREX.Configuration;

public class State_InitialiseGame : State_BaseBootup
{
	/// <summary>
	/// The integer value of each member goes into the generic error text as its &lt;ERROR&gt;
	/// replacement, so LoadWho shows up as 7.
	/// </summary>
	private enum eMajorLoadingPoints : int
	{
		// These map to element positions on the front-end client error popup. Order dictates array indexing and shouldn't be changed unless in tandem with front-end updates
		LocalLaunchParams = 1
		, PingCheck = 2
		, RestrictedEntries = 4
		, LifeLocalisation = 6
		, LoadWho = 7
		, DefaultConfigs = 8
	}

	/// <summary>
	/// The boot stages in declaration order. The order in which they actually run is set by Run,
	/// not by this list.
	/// </summary>
	private enum eCurrentState : int
	{
		/// <summary>
		/// m_CurrentState starts here, so the first SwitchState(Created) is never skipped by its
		/// same-state check.
		/// </summary>
		None = 0
		, Created
		, Begin
		, AcquireLaunchParameters
		, PreRegister
		, InitialisePushwoosh
		, InitialiseHelpshift
		, LocalisationSetup
		, Maintenance
		, PingCheck
		, ProjectRestrictedEntries
		, SetGameVersion
		, ForceUpdate
		, InitializeResourceManager
		, InitialiseCMP
		, InitialiseAppsFlyer
		, GraphicsLoaded
		, LoadLocalisations
		, SynchronousAssetLoad
		, WaitForHelpshift
		, AgeVerificationCheck
        , WaitForAssetLoad
        , Completed
	}

	/// <summary>
	/// Used as the telemetry timeline name and as the ProcessTime identifier.
	/// </summary>
	private const string IdKey = "State_InitialiseGame";
	/// <summary>
	/// Shared by all instances. Every stage event hangs off this timeline through NewEvent.
	/// </summary>
	private static readonly Timeline s_Timeline = TelemetrySystem.Timeline(IdKey);
	private eCurrentState m_CurrentState = eCurrentState.None;
	
	// Done so we can artificially increment the LoadingScreen
	private readonly System.Collections.Generic.Dictionary<eCurrentState, int> LoadPercentages = new System.Collections.Generic.Dictionary<eCurrentState, int>
	{
		{ eCurrentState.Created, 0 },
		{ eCurrentState.Begin, 5 },
		{ eCurrentState.AcquireLaunchParameters, 10 },
		{ eCurrentState.PreRegister, 20 },
		{ eCurrentState.InitialisePushwoosh, 25 },
		{ eCurrentState.InitialiseHelpshift, 30 },
		{ eCurrentState.LocalisationSetup, 30 },
		{ eCurrentState.Maintenance, 40 },
		{ eCurrentState.PingCheck, 50 },
		{ eCurrentState.ProjectRestrictedEntries, 75 },
		{ eCurrentState.SetGameVersion, 80 },
		{ eCurrentState.ForceUpdate, 80 },
		{ eCurrentState.InitializeResourceManager, 85 },
		{ eCurrentState.InitialiseCMP, 90 },
		{ eCurrentState.InitialiseAppsFlyer, 90 },
		{ eCurrentState.GraphicsLoaded, 100 },
		{ eCurrentState.LoadLocalisations, 100 },
		{ eCurrentState.SynchronousAssetLoad, 100 },
		{ eCurrentState.WaitForHelpshift, 100 },
		{ eCurrentState.AgeVerificationCheck, 100 },
		{ eCurrentState.WaitForAssetLoad, 100 },
		{ eCurrentState.Completed, 100 }
	};
	
	private const string LoadMainSceneTimeLineKey = "LoadMainScene.";
	/// <summary>
	/// Created in StateCreated, paused while the maintenance panel is up and stopped in
	/// StateCompleted, so the measured boot time leaves out time spent waiting on maintenance.
	/// </summary>
	private ProcessTime ProcessTime;
	/// <summary>
	/// Opened in StateCreated and disposed only in StateCompleted, so this event spans the whole
	/// boot.
	/// </summary>
	private IDisposable m_LoadCompleted;
	/// <summary>
	/// Set in StateCreated. UpdateLoadPercentage and StateInitializeResourceManager both depend on
	/// it afterwards.
	/// </summary>
	private Panel_LoadingScreen m_LoadingScreen;
	/// <summary>
	/// Each of these is started in one stage and awaited in a later one: Helpshift in
	/// WaitForHelpshift, the rest in StateWaitForAssetLoad.
	/// </summary>
	private Routine m_InitialiseHelpshiftRoutine, m_LocalisationRoutine, m_WhoRoutine, m_BasicWhoRoutine, m_CustomWhoRoutine, m_AnimationRoutine;
	/// <summary>
	/// Kept so that StateForceUpdate can stop the whole boot sequence.
	/// </summary>
	private Coroutine RunCoroutine { get; set; }

	/// <summary>
	/// The highest percentage shown so far. It starts at 0 and only ever rises.
	/// </summary>
	private int LoadPercentage { get; set; }

	/// <summary>
	/// Runs Run on the shared MonoBehaviourEvents host, not on this state, and keeps the handle so
	/// the sequence can be stopped later.
	/// </summary>
	protected override void OnEnter()
	{
		base.OnEnter();

		RunCoroutine = Services.MonoBehaviourEvents.StartCoroutine(Run());
	}

	/// <summary>
	/// Debug overlay that lists every stage with its percentage and paints the current stage green.
	/// </summary>
	protected override void OnDebugGUI()
	{
		GUILayout.Label("Initialising with Loading Chart");
		GUILayout.Label("-----------------" +
						"\nCURRENT STATE : " + m_CurrentState.ToString() +
						"\n-----------------");
		// Indexes LoadPercentages directly, so a stage missing from the table would throw here.
		// Every stage drawn below has an entry.
		void DrawLabel(eCurrentState state)
		{
			GUI.color = m_CurrentState == state ? Color.green : Color.white;
			GUILayout.Label(ZString.Format("{0} = {1}", LoadPercentages[state], state));	
		}

		DrawLabel(eCurrentState.Created);
		DrawLabel(eCurrentState.Begin);
		DrawLabel(eCurrentState.AcquireLaunchParameters);
		DrawLabel(eCurrentState.PreRegister);
		DrawLabel(eCurrentState.InitialisePushwoosh);
		DrawLabel(eCurrentState.InitialiseHelpshift);
		DrawLabel(eCurrentState.LocalisationSetup);
		DrawLabel(eCurrentState.Maintenance);
		DrawLabel(eCurrentState.PingCheck);
		DrawLabel(eCurrentState.ProjectRestrictedEntries);
		DrawLabel(eCurrentState.SetGameVersion);
		DrawLabel(eCurrentState.ForceUpdate);
		DrawLabel(eCurrentState.InitializeResourceManager);
		DrawLabel(eCurrentState.InitialiseCMP);
		DrawLabel(eCurrentState.InitialiseAppsFlyer);
		DrawLabel(eCurrentState.GraphicsLoaded);
		DrawLabel(eCurrentState.LoadLocalisations);
		DrawLabel(eCurrentState.SynchronousAssetLoad);
		DrawLabel(eCurrentState.WaitForHelpshift);
		DrawLabel(eCurrentState.AgeVerificationCheck);
		DrawLabel(eCurrentState.WaitForAssetLoad);
		DrawLabel(eCurrentState.Completed);
	}
	
	/// <summary>
	/// Imitates a loading screen advancing when entering a state, but not perfectly. Some processes may take more time than others.
	/// </summary>
	private void UpdateLoadPercentage(eCurrentState state, string localisation = "Loading")
	{
		// There is no need to magically advance the first load
		if(state == eCurrentState.Created)
			return;
		
		// This relies on StateCreated having run. SwitchState calls this method before each
		// stage's handler.
		if (m_LoadingScreen == null)
		{
			DebugAssert.Message("Loading screen is null, cannot update load percentage");
			return;
		}
		
		// The lookup goes through LoadPercentages, where several stages share a value. For
		// example, both GraphicsLoaded and every later stage map to 100.
		if (!LoadPercentages.TryGetValue(state, out int loadPercentage))
		{
			DebugAssert.Message("State {0} does not have a load percentage defined", state);
			return;
		}

		// Do not update the value if it's lower than the current percentage - this confuses the bar
		if (loadPercentage > LoadPercentage)
		{
			// The bar only moves on a strict increase. Going Begin (5) to AcquireLaunchParameters
			// (10) updates it, while InitialiseHelpshift (30) followed by LocalisationSetup (30)
			// takes the else branch.
			LoadPercentage = loadPercentage;
			m_LoadingScreen.UpdatePercent(localisation, loadPercentage);
			LogService.Log(ZString.Format("Initialise Game percentage updated: {0}% - {1}", loadPercentage, state));
        }
		else
		{
			// Reached whenever the mapped value is not above the current one, equal values
			// included, so it fires on every stage after the bar reaches 100.
			DebugAssert.Message($"Trying to update load percentage with a lower value. Current: {LoadPercentage}, New: {loadPercentage}");
		}
	}

	/// <summary>
	/// Each yield waits for the stage to finish before the next stage starts. Stages that launch
	/// Routines return at once, which lets those loads overlap the stages that follow.
	/// </summary>
	private IEnumerator Run()
	{
		yield return SwitchState(eCurrentState.Created);
		yield return SwitchState(eCurrentState.Begin);
		yield return SwitchState(eCurrentState.AcquireLaunchParameters);
		yield return SwitchState(eCurrentState.PreRegister);
		yield return SwitchState(eCurrentState.InitialisePushwoosh);
		yield return SwitchState(eCurrentState.InitialiseHelpshift);
		yield return SwitchState(eCurrentState.LocalisationSetup);
		yield return SwitchState(eCurrentState.Maintenance);
		yield return SwitchState(eCurrentState.PingCheck);
		yield return SwitchState(eCurrentState.ProjectRestrictedEntries);
		yield return SwitchState(eCurrentState.SetGameVersion);
		yield return SwitchState(eCurrentState.ForceUpdate);
		yield return SwitchState(eCurrentState.InitializeResourceManager);
        yield return SwitchState(eCurrentState.GraphicsLoaded);
		yield return SwitchState(eCurrentState.LoadLocalisations);
		// Authentication runs between starting the localisation load and the asset loads, outside
		// the SwitchState table, so it has no percentage or m_CurrentState entry of its own.
		yield return BootstrapLogin.Authenticate();
		yield return SwitchState(eCurrentState.SynchronousAssetLoad);
		yield return SwitchState(eCurrentState.WaitForHelpshift);
		yield return SwitchState(eCurrentState.WaitForAssetLoad);
	    yield return SwitchState(eCurrentState.Completed);
	}

	/// <summary>
	/// Returns straight away if asked to re-enter the stage it is already in. A value with no case
	/// falls through the switch to the error log at the end.
	/// </summary>
	private IEnumerator SwitchState(eCurrentState state)
	{
		if (m_CurrentState == state)
			yield break;

		// This runs before the stage's handler. For Created the loading screen does not exist yet,
		// which is why UpdateLoadPercentage returns early for that stage.
		UpdateLoadPercentage(state);
		LogService.Log("Changing State : " + m_CurrentState + "->" + state);

		m_CurrentState = state;

		switch (m_CurrentState)
		{
		case eCurrentState.Created:
			StateCreated();
			yield break;
		case eCurrentState.Begin:
			StateBegin();
			yield break;
		case eCurrentState.AcquireLaunchParameters:
			yield return StateAcquireLaunchParameters();
			yield break;
		case eCurrentState.PreRegister:
			yield return StatePreRegister();
			yield break;
		case eCurrentState.InitialisePushwoosh:
			StatePushwoosh();
			yield break;
		case eCurrentState.InitialiseHelpshift:
			// Helpshift setup runs as its own Routine, so the boot carries on straight away.
			// WaitForHelpshift later waits on this handle.
			m_InitialiseHelpshiftRoutine = CoroutineService.StartCoroutine(StateInitialiseHelpshift());
			yield break;
		case eCurrentState.LocalisationSetup:
			yield return StateLocalisationSetup();
			yield break;
		case eCurrentState.ProjectRestrictedEntries:
			yield return StateProjectRestrictedEntries();
			yield break;
		case eCurrentState.Maintenance:
			yield return StateMaintenance();
			yield break;
		case eCurrentState.PingCheck:
			yield return StatePingCheck();
			yield break;
		case eCurrentState.SetGameVersion:
			StateSetGameVersion();
			yield break;
		case eCurrentState.ForceUpdate:
			yield return StateForceUpdate();
			yield break;
		case eCurrentState.InitializeResourceManager:
			StateInitializeResourceManager();
			yield break;
		case eCurrentState.InitialiseCMP:
			yield return StateInitialiseCMP();
			yield break;
		case eCurrentState.InitialiseAppsFlyer:
			yield return StateInitialiseAppsFlyer();
			yield break;
		case eCurrentState.GraphicsLoaded:
			yield return StateGraphicsLoaded();
			yield break;
		case eCurrentState.LoadLocalisations:
			LoadConfigsAndLocalisations();
			yield break;
		case eCurrentState.SynchronousAssetLoad:
			StateSynchronousAssetLoad();
			yield break;
		case eCurrentState.WaitForHelpshift:
			// The event times only the leftover wait. If the Helpshift routine has already
			// finished, it closes almost at once.
			using (NewEvent("WaitForHelpshift"))
			{
				yield return m_InitialiseHelpshiftRoutine;
			}
			yield break;
		case eCurrentState.AgeVerificationCheck:
			yield return AgeVerificationCheck();
			yield break;
		case eCurrentState.WaitForAssetLoad:
			yield return StateWaitForAssetLoad();
			yield break;
		case eCurrentState.Completed:
			StateCompleted();
			yield break;
		}
		// Only reached when no case returned, meaning the value has no handler.
		LogService.LogError("Switching to an invalid state!");
	}

	/// <summary>
	/// First stage. It opens the whole-boot telemetry event, starts the process timer and shows the
	/// pre-login loading screen that later stages update.
	/// </summary>
	private void StateCreated()
	{
		m_LoadCompleted = NewEvent("LoadCompleted");
		this.ProcessTime = new ProcessTime(IdKey);

		using (NewEvent("Created"))
		{
			m_LoadingScreen = Panel_LoadingScreen.GetOrPush(true, LoadProgress.LoadingType.pre_login);

			LogService.Log("Build Version : " + BuildData.BuildVersion + " rev. " + BuildData.BuildNumber);
		}
	}

	/// <summary>
	/// Needs no instance state, so it is static. It starts menu music and applies a first
	/// localisation from the device language.
	/// </summary>
	private static void StateBegin()
	{
		using (NewEvent("Begin"))
		{
			State_Login.PlayMusic();
			// The first load just required to determine device and localisation type
			Brivator.Localisation.InitialLocalisation(Brivator.Localisation.GetLocalisationLanguage());
		}
	}

	/// <summary>
	/// Does one-time service setup and then loads the configuration. Nothing after this can read
	/// config values until the load succeeds.
	/// </summary>
	private IEnumerator StateAcquireLaunchParameters()
	{
		using (NewEvent("PostAcquireLaunchParameters"))
		{
			DeepLinkingService.BootupSetup();
			TLSSecurity.Setup();
			AssetSession.Install();
			Radio.Install();
			AppUpdate.Check();
			UsercentricsHelper.NotifyBootComplete();

			// Run is an IEnumerator coroutine, so the UniTask is polled once per frame instead of
			// being awaited. A failed load shows the error and, after Retry, loads again.
			bool loaded;
			do
			{
				// A new load task is made on every pass, so each retry starts a fresh attempt.
				var loadConfigTask = Services.Configuration.LoadConfig();
				while ((loadConfigTask.Status == UniTaskStatus.Pending))
				{
					yield return null;
				}

				// Only read once the task has left Pending. A false result shows the error popup
				// and loops back to try again.
				loaded = loadConfigTask.GetAwaiter().GetResult();
				if (!loaded)
				{
					yield return ShowBootupError(eMajorLoadingPoints.LocalLaunchParams);
				}
				else
				{
					// Tells the error screen that this stage has recovered. It does nothing if no
					// error state is open.
					CompleteBootupError(eMajorLoadingPoints.LocalLaunchParams);
				}
			} while (!loaded);

			// The order matters here. Configuration has to be applied before telemetry reads its
			// own keys, and both need the successful load above.
			StateApplyConfiguration();
			InitializeTelemetry();
		}
	}

	/// <summary>
	/// Waits for the preregister data request, turned from a UniTask into a coroutine.
	/// </summary>
	private static IEnumerator StatePreRegister()
	{
		using (NewEvent("PreRegister"))
		{
			yield return SessionData.RequestPreregisterData().ToCoroutine();
		}
	}
	
	/// <summary>
	/// Reads the loaded configuration once and turns its keys into global settings: logging, CDN
	/// and web-service environment, device level, caches and debug info. Keys that are missing
	/// leave the current defaults in place.
	/// </summary>
	private static void StateApplyConfiguration()
	{
		Configuration configuration = Services.Configuration;

		if (configuration.GetValue("debug_vu.enabled", out bool debug) && debug)
		{
			Debug.unityLogger.filterLogType = LogType.Log;
			LogService.EnableVerboseLogging();
		}

		if (configuration.GetValue("logs.disabled", out bool disableLogs) && disableLogs)
		{
			Debug.unityLogger.logEnabled = false;
		}

		// Registers a one-shot listener that copies the remote "configuration" block into
		// overrides once that block arrives.
		configuration.AddListener("configuration", ConfigurationListener);

		if (configuration.GetValue("main.cdn_environment", out string cdnEnv))
		{
			Globals.CDNEnvironment = GetCDNType(cdnEnv);

			if (Globals.CDNEnvironment == Globals.eCDNEnvironment.Custom && configuration.GetValue("main.cdn_custom_url", out string customCDNUrl))
			{
				if (customCDNUrl.CustomEndsWith("/"))
				{
					customCDNUrl = customCDNUrl.TrimEnd('/');
				}

				Globals.CustomCDNContentURLRoot = customCDNUrl;

				if (configuration.GetValue("main.cdn.custom_unity_url", out string customUnityCDNUrl))
				{
					if (customUnityCDNUrl.CustomEndsWith("/"))
					{
						customUnityCDNUrl = customUnityCDNUrl.TrimEnd('/');
					}

					Globals.CustomCDNAvakinURLRoot = customUnityCDNUrl;
				}
				else
				{
					// With no separate Unity URL set, that root falls back to the custom content
					// root.
					Globals.CustomCDNAvakinURLRoot = customCDNUrl;
				}
			}

			// These remaps run whenever a CDN environment is configured, whether or not it is
			// Custom.
			configuration.Remap("db.dev", "main.cdn.dev_path");
			configuration.Remap("db.live", "main.cdn.live_path");
			configuration.Remap("db.content", "main.cdn.content_sync_path");
		}

		if (configuration.GetValue("main.web_service_environment", out string webServiceEnv))
		{
			eEnvironmentType environmentType = GetWebServiceType(webServiceEnv);

			switch (environmentType)
			{
				case GARRAREX.WebService.eEnvironmentType.Production:
					WebServices.ChangeEnvironment(Environment.ProductionEnvironment);
					break;
				case GARRAREX.WebService.eEnvironmentType.Staging:
					WebServices.ChangeEnvironment(Environment.StagingEnvironment);
					Services.DebugInformation.AddApplicationInformation("DRATAVAN_API_QA", "");
					break;
				case GARRAREX.WebService.eEnvironmentType.Development:
					WebServices.ChangeEnvironment(Environment.DevelopmentEnvironment);
					Services.DebugInformation.AddApplicationInformation("DRATAVAN_API_DEVELOPMENT", 0);
					break;
				case GARRAREX.WebService.eEnvironmentType.Custom:
					// If Custom is chosen but no custom API is given, the environment stays as it
					// was.
					if (configuration.GetValue("main.web_service_custom_api", out string customApi))
					{
						// The new environment reuses the current environment's version, project
						// name, secret and item cost version. Only the API address changes.
						WebServices.ChangeEnvironment(Environment.CreateEnvironment(customApi, null, WebServices.Environment.APIVersion,
							WebServices.Environment.ProjectName, WebServices.Environment.APISecret, WebServices.Environment.ItemCostVersion));
					}
					break;
			}

			// A configured key overrides any key already present. Without one, only a
			// non-Production environment that has no key raises the assert.
			if (configuration.GetValue("main.web_service_api_key", out string apiKey))
			{
				WebServices.Environment.SetAPIKey(apiKey);
			}
			else if (WebServices.Environment.EnvironmentType != GARRAREX.WebService.eEnvironmentType.Production && string.IsNullOrWhiteSpace(WebServices.Environment.APIKey))
			{
				DebugAssert.Message("Missing API Key In Prod.ini when on Dev/Staging - Game will fail to connect");
			}
		}
		
		// Additionally set any debug data we can glean
		WebServices.Environment.SetDebugData();

		if (configuration.GetValue("asset_db.version", out string dbVersion))
		{
			Globals.SetDatabaseVersion(dbVersion);
		}

		if (configuration.GetValue("golem_service.caching_enabled", out bool cachingEnabled))
		{
			GolemService.CachingEnabled = cachingEnabled;
		}

		if (configuration.GetValue("disable_auto_signin", out bool disableAutoSignIn) && disableAutoSignIn)
		{
			Brivator.LoginHelper.ClearLoginPrefs();
		}

		if (configuration.GetValue("device_level", out string deviceOverride) && !string.IsNullOrEmpty(deviceOverride))
		{
			// Matching ignores case, so "VeryLow" and "verylow" are the same. Values not listed
			// here leave the device level unchanged.
			string device = deviceOverride.ToLower();

			switch (device)
			{
				case "verylow":
					DeviceIdentifier.OverrideDeviceLevel(DeviceIdentifier.eDeviceLevel.VeryLow);
					break;
				case "low":
					DeviceIdentifier.OverrideDeviceLevel(DeviceIdentifier.eDeviceLevel.Low);
					break;
				case "medium":
					DeviceIdentifier.OverrideDeviceLevel(DeviceIdentifier.eDeviceLevel.Medium);
					break;
				case "high":
					DeviceIdentifier.OverrideDeviceLevel(DeviceIdentifier.eDeviceLevel.High);
					break;
				case "veryhigh":
					DeviceIdentifier.OverrideDeviceLevel(DeviceIdentifier.eDeviceLevel.VeryHigh);
					break;
				case "ultra":
					// "ultra" uses the VeryHigh level together with an extra true flag. It does
					// not have an enum member of its own.
					DeviceIdentifier.OverrideDeviceLevel(DeviceIdentifier.eDeviceLevel.VeryHigh, true);
					break;
			}
		}

		configuration.TryToRevertFrameRate();

		if (configuration.GetValue("lod_testing", out bool lodTesting))
		{
			Globals.LODTesting = lodTesting;
		}

		if (configuration.GetValue("budget_profiling.enabled", out bool enableBudgets) && enableBudgets)
		{
			Services.LiveProfiler.EnableBudgetProfiler();
		}

		if (configuration.GetValue("clear_cache", out bool clearCache) && clearCache)
		{
			LogService.LogWarning(ZString.Format("Cache Clean Cause: {0}", "DeepLinking"));
			// Clears the engine's asset bundle cache first, then each cache returned by the shared
			// cache service.
			Caching.ClearCache();

			foreach (GARRAREX.Caching.V1.ICache cache in Services.SharedCache.GetAllCaches())
			{
				cache.Clear();
			}
		}

		// The graphics manager is touched only if it exists. Its debug flag becomes true only when
		// the key is present and set to true.
		if (Ref.AvakinGraphicsManager.Exists)
		{
			Services.AvakinGraphicsManager.Debug = (configuration.GetValue("avakin.graphics.debug", out bool graphicsDebug) && graphicsDebug);
		}

		Services.DebugInformation.AddApplicationInformation("Application", BuildData.BuildVersion + "." + BuildData.BuildNumber);
		Services.DebugInformation.AddApplicationInformation("Data", Globals.BaseDataURL());
		Services.DebugInformation.AddApplicationInformation("Content", Globals.ContentDataURL());
		Services.DebugInformation.AddApplicationInformation("HostPlatform", Brivator.HostPlatform.GetPlatform());
		Services.DebugInformation.AddApplicationInformation("HostOSClass", Brivator.HostPlatform.GetOSClass());
		Services.DebugInformation.AddApplicationInformation("HostOSVersion", Brivator.HostPlatform.GetOSVersion());
	}

	/// <summary>
	/// Synchronous initialisation with no timeline event of its own.
	/// </summary>
	private static void StatePushwoosh()
	{
		Services.PushwooshNotificator.Initialise();
	}

	/// <summary>
	/// Started as a background Routine from SwitchState. Its completion is awaited later in
	/// WaitForHelpshift.
	/// </summary>
	private static IEnumerator StateInitialiseHelpshift()
    {
		using (NewEvent("InitialiseHelpshift"))
		{
			yield return Services.HelpshiftHandler.InitialiseHelpshift();
		}
	}

	/// <summary>
	/// Waits for the consent handler's UniTask initialisation, turned into a coroutine.
	/// </summary>
	private static IEnumerator StateInitialiseCMP()
    {
        using (NewEvent("InitialiseCMP"))
        {
            yield return Services.ConsentHandler.Initialise().ToCoroutine();
        }
    }

    private static IEnumerator StateInitialiseAppsFlyer()
    {
        using (NewEvent("InitialiseAppsFlyer"))
        {
            // The initialisation is fire-and-forget through Forget. The ID is null when there is
            // no User.
            if (AppsFlyerService.IsFeatureEnabled())
            {
                AppsFlyer.Initialise(User?.DratavanID).Forget();
            }
        }

        yield break;
    }

	/// <summary>
	/// Skipped completely when "pingcheck.disabled" is affirmed. Otherwise it loops until the ping
	/// replies with a status of exactly "ok".
	/// </summary>
	private IEnumerator StatePingCheck()
	{
		using (NewEvent("PingCheck"))
		{
			if (Services.Configuration.AffirmValue("pingcheck.disabled"))
            {	
				yield break;
            }

			while (true)
			{
				IWebRequest request = Services.Configuration.GetPingCheck();
				yield return request;

				// A request that fails and a successful reply with any status other than "ok" both
				// end up at the error popup below, and then the ping is tried again.
				if (request.ResponseStatus == eResponseStatus.Successful)
				{
					request.ResponseData.GetValidEntry("status", out string httpStatus);
					if (httpStatus == "ok")
					{
						break;
					}

					LogService.LogError("Ping Check Failed: " + httpStatus);
				}

                string message = Brivator.Localisation.GetText("PingErrorMessage");
				// Adds the request's extra data under the localised message, separated by a blank
				// line. If that data is not a string, nothing follows the blank line.
				message += ZString.Format("\n\n{0}", request.AdditionalData as string);

				// The override text skips the generic numbered message. The PingCheck type also
				// turns on the extra popup options in ShowBootupError.
				yield return ShowBootupError(eMajorLoadingPoints.PingCheck, message);
			}

			LogService.Log("Ping Check Successful");
		}
	}

	/// <summary>
	/// Picks the language from the saved setting, replaces it with a forced language when one is
	/// set, and asks the player when neither gives one.
	/// </summary>
	private IEnumerator StateLocalisationSetup()
	{
		using (NewEvent("LocalisationSetup"))
		{
			bool completed;

			Brivator.Localisation.Language lLanguage = Brivator.Localisation.GetLocalisationLanguage();
			if (Brivator.Localisation.ForceLanguage.HasValue)
			{
				lLanguage = Brivator.Localisation.ForceLanguage.Value;
			}

			// No previously saved language to set, so let's try to get the unity language
			if (lLanguage == Brivator.Localisation.Language.None)
			{
				completed = false;

				PanelRelationships lRelationships = new PanelRelationships(m_LoadingScreen);
				// Waits here until the panel's callback records the choice and sets completed.
				Services.UIManager.Push<Panel_LanguageSelect>(lRelationships).Initialise((Brivator.Localisation.Language chosenLanguage) =>
				{
					completed = true;
					lLanguage = chosenLanguage;
				});

				while (!completed)
				{
					yield return null;
				}
			}

			Brivator.Localisation.InitialLocalisation(lLanguage);

			// Store the selected language so we can load it later
			if (!PlayerPrefManager.HasKey(PlayerPrefKeys.SavedLanguage))
			{
				PlayerPrefManager.Set(PlayerPrefKeys.SavedLanguage, lLanguage.ToString());
			}

			Services.HelpshiftHandler.SetSDKLanguage(lLanguage);
		}
	}

	/// <summary>
	/// Asks the service for availability, and while both login and register are unavailable it
	/// shows the maintenance state and asks again once the player retries.
	/// </summary>
	private IEnumerator StateMaintenance()
	{
		int? previousLoginJitter = null;
		int? previousRegisterJitter = null;
		// Read once before the loop. When emulate_recover_maintenance is set, they are cleared
		// after the first request, so a retry sees the real availability.
		Services.Configuration.GetValue("webservices.emulate_login_maintenance", out bool emulateLoginMaintenance);
		Services.Configuration.GetValue("webservices.emulate_register_maintenance", out bool emulateRegisterMaintenance);

		bool underMaintenance;
		do
		{
			// Disposed by hand after the request, so that panel wait time is not counted in
			// CheckMaintenance.
			IDisposable timeline = NewEvent("CheckMaintenance");
			IWebRequest lWebRequest = WebServices.ServiceAvailability(emulateLoginMaintenance, emulateRegisterMaintenance);
			yield return lWebRequest;
			
			// Disable emulation
			if (Services.Configuration.GetValue("webservices.emulate_recover_maintenance", out bool recoverMaintenance) && recoverMaintenance)
			{
				emulateLoginMaintenance = false;
				emulateRegisterMaintenance = false;
			}
			timeline.Dispose();

			// Any status other than 200 is logged and treated as not in maintenance, so the boot
			// carries on.
			if (lWebRequest.StatusCode == 200)
			{
				// The jitter applied on the previous pass is passed back in. It is null on the
				// first pass.
				var loginAvailability = new WebServices.AvailabilityData(WebServices.MaintenanceType.Login, lWebRequest.ResponseData, previousLoginJitter);
				var registerAvailability = new WebServices.AvailabilityData(WebServices.MaintenanceType.Register, lWebRequest.ResponseData, previousRegisterJitter);
				WebServices.LoginAvailability = loginAvailability;
				WebServices.RegisterAvailability = registerAvailability;

				// Both must be unavailable to block. If just one of login or register is down, the
				// boot goes on.
				if (!loginAvailability.Available && !registerAvailability.Available)
				{
					this.ProcessTime.Pause();
					previousLoginJitter = loginAvailability.AppliedJitter;
					previousRegisterJitter = registerAvailability.AppliedJitter;

					underMaintenance = true;
					bool showingMaintenancePanel = true;

					// Invoked by the maintenance state when the player retries, which ends the
					// wait loop below.
					Action lRetryAction = () => { showingMaintenancePanel = false; };

					Model_Maintenance lMaintenanceModel = new Model_Maintenance
					{
						AvailabilityData = loginAvailability, 
						loginWasEmulated = emulateLoginMaintenance, 
						registerWasEmulated = emulateRegisterMaintenance, 
						RetryAction = lRetryAction,
						HideBackButton = UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer
					};

					Services.GameStateManager.Push<State_Maintenance>(lMaintenanceModel, PushState.ABOVE);
					while (showingMaintenancePanel)
					{
						yield return null;
					}
					// Adds a fixed 1.5 second pause before asking again.
					yield return new WaitForSeconds(1.5f);
					this.ProcessTime.Resume();
				}
				else
				{
					underMaintenance = false;
				}
			}
			else
			{
				LogService.LogError(ZString.Format("Unable to retrieve service availability: {0}.", lWebRequest.StatusCode));
				underMaintenance = false;
			}
		} while (underMaintenance);
	}

	/// <summary>
	/// Loops until the restricted entries load. A null request counts as success with nothing to
	/// fetch.
	/// </summary>
	private IEnumerator StateProjectRestrictedEntries()
	{
		IDisposable timeline = NewEvent("LoadProjectRestrictedEntries");
		bool successful = false;
		while (!successful)
		{
			IWebRequest request = Services.Configuration.GetRestrictedEntries();
			if (request != null)
			{
				yield return request;
			}

			successful = (request == null || request.ResponseStatus == eResponseStatus.Successful);

			if (!successful)
			{	
				yield return ShowBootupError(eMajorLoadingPoints.RestrictedEntries);
			}
			else
			{
				CompleteBootupError(eMajorLoadingPoints.RestrictedEntries);
				if (Services.Configuration.GetValue<string>("CDNLocation", out var cdnUri) && !string.IsNullOrEmpty(cdnUri) && cdnUri.Contains("http"))
				{
					if (Uri.TryCreate(cdnUri, UriKind.Absolute, out var uriResult) && uriResult.Scheme == Uri.UriSchemeHttps)
					{
						Globals.CDN_URL_LIVE = cdnUri;
						Services.AvakinApi.SetAssetURL();
					}
					else
					{
						LogService.LogWarning("CDNLocation is not a valid Uri : ", cdnUri);
					}
				}
			}
		}
		timeline.Dispose();
	}

	/// <summary>
	/// Applies the app cache flag, with a default of false, to both shared caches. Then it builds
	/// the downloader and the resource manager, and finally refreshes the loading screen images.
	/// </summary>
	private void StateInitializeResourceManager()
	{
		// Setup the Caches
		Services.Configuration.GetValue("app_cache.enabled", out bool appCacheEnabled, false);

		// Both cache services get the same flag, so they cannot differ at this point.
		Services.SharedCache.SetAppCacheGlobalEnableFlag(appCacheEnabled);
		Services.SharedCache2.SetAppCacheGlobalEnableFlag(appCacheEnabled);

		InitializeDownloader();
		// Runs after the downloader has its configuration, since the two are set up one after the
		// other.
		InitializeResourceManager();

		// Needs m_LoadingScreen, which StateCreated set up.
		m_LoadingScreen.RefreshLoadingImages();
	}

	private static void StateSetGameVersion()
	{
		{
			// Set up version data
			Services.Configuration.GetValue("Versions", out System.Collections.Generic.Dictionary<string, object> versionDictionary);
			// Stores the version data, then works out the device level, then sets up quality
			// options in that order. Quality setup runs after the device level has been
			// calculated.
			Globals.AssignVersionData(versionDictionary);

			DeviceIdentifier.CalculateDeviceLevel();
			QualityOptions.Initialise();
		}
	}

	/// <summary>
	/// Waits for the shader library to finish before the API initialise call that follows it.
	/// </summary>
	private static IEnumerator StateGraphicsLoaded()
	{
		using (NewEvent("GraphicsInitialise"))
		{
			yield return Services.ShaderLibrary.Initialise();
			
			Services.AvakinApi.Initialize();
		}
	}

    /// <summary>
    /// Loads the default configs synchronously, then starts the localisation load in the
    /// background. StateWaitForAssetLoad awaits that load.
    /// </summary>
    private void LoadConfigsAndLocalisations()
    {
        LoadDefaultConfigs();

        m_LocalisationRoutine = CoroutineService.StartCoroutine(LoadLocalisationEnumerator());
    }

	private void StateSynchronousAssetLoad()
	{
		// Loading database documents does not need to be synchronous.
		DatabaseLoader.Load(OnDatabaseLoaded);

		// Start the load of WHO and the character's animations.
		m_WhoRoutine = CoroutineService.StartCoroutine(LoadWhoEnumerator());
		// The Who, Who basic, Who custom and animation loads all run at once as separate Routines.
		// StateWaitForAssetLoad joins them.
		m_BasicWhoRoutine = CoroutineService.StartCoroutine(LoadWhoBasicEnumerator());
		m_CustomWhoRoutine = CoroutineService.StartCoroutine(LoadWhoCustomEnumerator());
		m_AnimationRoutine = CoroutineService.StartCoroutine(LoadBaseCharacterAnimationsEnumerator());

		// Warms the "Main" scene while the loads run.
		Services.SceneLoader.WarmScene("Main");
		KeychainHandler.Initialise();
	}

	/// <summary>
	/// Waits on each background Routine in turn. The boot can't finish until localisation and every
	/// Who and animation load has ended.
	/// </summary>
	private IEnumerator StateWaitForAssetLoad()
	{
		using (NewEvent("WaitForAssetLoad"))
		{
			yield return m_LocalisationRoutine;
			yield return m_WhoRoutine;
			yield return m_BasicWhoRoutine;
			yield return m_CustomWhoRoutine;
			yield return m_AnimationRoutine;
		}
	}

	/// <summary>
	/// Stops the boot and shows the update popup when the configured minimum version is ahead of
	/// this build, or when dev.force_update is affirmed.
	/// </summary>
	private IEnumerator StateForceUpdate()
	{
		// If the forced version data is missing or empty, the check is skipped and the boot
		// continues.
		if (!Services.Configuration.GetValue("ForcedVersion", out ForcedVersion forcedVersionDictionary))
		{
			DebugAssert.Message("Forced version data missing!");
			yield break;
		}

		if(string.IsNullOrEmpty(forcedVersionDictionary.MiniumAllowedVersion()))
		{
			DebugAssert.Message("Invalid force version data.");
			yield break;
		}

		bool lDevForceUpdate = Services.Configuration.AffirmValue("dev.force_update");
		// An exact string match with the build version skips the numeric comparison completely.
		if(!forcedVersionDictionary.MiniumAllowedVersion().Equals(BuildData.BuildVersion, StringComparison.Ordinal) || lDevForceUpdate)
		{
			string[] gameVersion = forcedVersionDictionary.MiniumAllowedVersion().Split('.');

			LogService.Log(ZString.Format("{0} : {1}", forcedVersionDictionary.MiniumAllowedVersion(), BuildData.BuildVersion));
			LogService.Log(ZString.Format("Version: {0}.{1}.{2}", BuildData.VersionMajor, BuildData.VersionMinor, 0));

			foreach (string s in gameVersion)
			{
				LogService.Log(ZString.Format("Revision: {0}", s));
			}

			// Each segment is read with int.Parse, so a segment that is not a number throws
			// FormatException. Take a build with major 1 and minor 40. "2.0.0" is a newer major,
			// "1.41" is a newer minor, and "1.40.3" is a newer revision because its third segment
			// is above 0. "1.39.9" sets none of these.
			bool isNewerMajor = ((gameVersion.Length > 0) && (int.Parse(gameVersion[0]) > BuildData.VersionMajor));
			bool isNewerMinor = ((gameVersion.Length >= 2) && (int.Parse(gameVersion[0]) == BuildData.VersionMajor) && (int.Parse(gameVersion[1]) > BuildData.VersionMinor));
			bool isNewerRevision = ((gameVersion.Length == 3) && (int.Parse(gameVersion[0]) == BuildData.VersionMajor) && (int.Parse(gameVersion[1]) == BuildData.VersionMinor) && (int.Parse(gameVersion[2]) > 0));

			if (isNewerMajor || isNewerMinor || isNewerRevision || lDevForceUpdate)
			{
				LogService.Log("Newer version available!");

				Brivator.Hub.ShowForceUpdatePopup();
				// Run is not resumed, so no later stage runs and the boot stays on the update
				// popup.
				Services.MonoBehaviourEvents.StopCoroutine(RunCoroutine);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Completes at once without doing anything.
	/// </summary>
	private static IEnumerator AgeVerificationCheck()
	{
		yield break;
	}

	/// <summary>
	/// Final stage. It stops the timer, closes the whole-boot event from StateCreated, and hands
	/// control back through the launch data callback with a null argument.
	/// </summary>
	private void StateCompleted()
    {
	    ProcessTime.Stop();
		m_LoadCompleted.Dispose();
		StreamingMusicController.ClearFirstTimeSession();
		
		m_LaunchData.TriggerCallback(null);
    }

    /// <summary>
    /// Callback for DatabaseLoader. The local shop injector is set up only on success. A failure is
    /// logged, and the boot does not wait on either result.
    /// </summary>
    private static void OnDatabaseLoaded(bool success)
	{
		if (success)
		{
			LocalGolemShopInjector.Initialise();
		}
		else
		{
			LogService.LogError("Database failed to load!");
		}
	}

	/// <summary>
	/// A positive localization_version replaces the global version before loading. Zero or a
	/// missing key keeps the current one.
	/// </summary>
	private IEnumerator LoadLocalisationEnumerator()
	{
		using (NewEvent("LoadLocalisations"))
		{
			if (Services.Configuration.GetValue("localization_version", out int version) && version > 0)
			{
				Globals.LocalizationVersion = version;
			}

			IFuture loadFuture;
			// Tries again after each error popup is dismissed, and stops only when the load does
			// not fail.
			do
			{
				loadFuture = Brivator.Localisation.Load(Brivator.Localisation.eLocalisationGroups.Life, Globals.LocalizationVersion);

				yield return loadFuture;

				if (loadFuture.IsFailure)
				{
					yield return ShowBootupError(eMajorLoadingPoints.LifeLocalisation);
				}
				else
				{
					CompleteBootupError(eMajorLoadingPoints.LifeLocalisation);
				}
			} while (loadFuture.IsFailure);
		}
	}

	/// <summary>
	/// Makes a single attempt. On failure it shows the error popup, and once that is dismissed the
	/// routine ends without trying again.
	/// </summary>
	private IEnumerator LoadWhoEnumerator()
	{
		using (NewEvent("LoadWho"))
		{
			IFuture request = Services.AvakinApi.AvakinGenerator.PreLoadWho();
			yield return request;

			if (request.IsFailure)
			{
				yield return ShowBootupError(eMajorLoadingPoints.LoadWho);
			}
			else
			{
				CompleteBootupError(eMajorLoadingPoints.LoadWho);
			}
		}
	}

	/// <summary>
	/// Waits for the static LoD model preload inside its own timeline event.
	/// </summary>
	private static IEnumerator LoadWhoBasicEnumerator()
	{
		using (var timeline = NewEvent("LoadWhoBasic"))
		{
			yield return Services.AvakinApi.AvakinGenerator.PreLoadStaticLoDModel();
		}
	}

	/// <summary>
	/// Waits for the animated LoD model preload inside its own timeline event.
	/// </summary>
	private static IEnumerator LoadWhoCustomEnumerator()
	{
		using (var timeline = NewEvent("LoadWhoCustom"))
		{
			yield return Services.AvakinApi.AvakinGenerator.PreLoadAnimatedLoDModel();
		}
	}

	/// <summary>
	/// Runs synchronously, so it finishes before the localisation Routine is started.
	/// </summary>
	private static void LoadDefaultConfigs()
	{
		using (var timeline = NewEvent("LoadDefaultConfigs"))
		{
			Services.DefaultAvakinData.LoadConfiguration();
		}
	}

	/// <summary>
	/// Starts the default animation bundle load, then checks every frame until no loads are still
	/// pending.
	/// </summary>
	private static IEnumerator LoadBaseCharacterAnimationsEnumerator()
	{
		using (NewEvent("LoadBaseCharacterAnimations"))
		{
			var lAnimationBundle = global::Brivator.Avakin.AnimationCache.LoadAnimationBundle(Services.AnimationStore.GetDefaultAnimPath(), false, true);
			while (!lAnimationBundle.GetValue().HavePendingLoadsFinished())
			{
				yield return null;
			}

			// Only asserts. An invalid bundle does not stop the boot.
			DebugAssert.Assert(!lAnimationBundle.GetValue().IsInvalidAssetBundle(), "Default Animation Set Bundle failed to load!");
		}
	}

	/// <summary>
	/// Case-insensitive mapping. "Dev" and "development" both give Development, and any text not
	/// listed falls back to Live.
	/// </summary>
	private static Globals.eCDNEnvironment GetCDNType(string txt)
	{
		switch (txt.ToLower())
		{
			case "custom":
				return Globals.eCDNEnvironment.Custom;
			case "development":
			case "dev":
				return Globals.eCDNEnvironment.Development;
			case "locallive":
				return Globals.eCDNEnvironment.LocalLive;
			case "localdevelopment":
			case "local":
				return Globals.eCDNEnvironment.LocalDevelopment;
			case "localdataremotecdndev":
				return Globals.eCDNEnvironment.LocalDataRemoteCDNDev;
			case "localdataremotecdnlive":
				return Globals.eCDNEnvironment.LocalDataRemoteCDNLive;
			default:
				return Globals.eCDNEnvironment.Live;
		}
	}

	/// <summary>
	/// Case-insensitive mapping. Any text not listed, "production" included, gives Production.
	/// </summary>
	private static eEnvironmentType GetWebServiceType(string txt)
	{
		switch (txt.ToLower())
		{
			case "custom":
				return GARRAREX.WebService.eEnvironmentType.Custom;
			case "development":
			case "dev":
				return GARRAREX.WebService.eEnvironmentType.Development;
			case "staging":
				return GARRAREX.WebService.eEnvironmentType.Staging;
			default:
				return GARRAREX.WebService.eEnvironmentType.Production;
		}
	}

	/// <summary>
	/// Always registers the warehouse reporter factory. Locally enabled telemetry is then set up
	/// from the local config. Otherwise setup waits for a remote "Telemetry" block, using it now if
	/// present and subscribing for it if not.
	/// </summary>
	public static void InitializeTelemetry()
	{
		Configuration config = Services.Configuration;

		TelemetrySystem.RegisterCustomReporterFactory("warehouse", _ => new WarehouseReporter(WebServices.SubmitTelemetry));

		config.GetValue("telemetry.enabled", out bool enableTelemetry);

		if (enableTelemetry)
		{
			config.GetValue("telemetry.ftp_user", out string ftpUser);
			config.GetValue("telemetry.ftp_pass", out string ftpPass);
			config.GetValue("telemetry.ftp_path", out string ftpPath);

			// By default every metric name is accepted, and only the listed metric types are sent.
			var config_entities = new System.Collections.Generic.Dictionary<string, object>()
			{
				{ "enabled", true },
				{ "filters", new[]{ "*" } }, // Send all metrics
				{ "filter_types", new[]{ "gauge", "counter", "histogram", "meter", "timer", "timeline" } } // Send only these types
			};

			if (config.GetValue("telemetry.filters", out string filterString) && !string.IsNullOrEmpty(filterString))
			{
				// A comma-separated value replaces the default. "gauge,timer" becomes two entries,
				// and spaces are not trimmed.
				config_entities["filters"] = filterString.Split(',');
			}

			if (config.GetValue("telemetry.filter_types", out string filterTypesString) && !string.IsNullOrEmpty(filterTypesString))
			{
				config_entities["filter_types"] = filterTypesString.Split(',');
			}

			// With no FTP path, a local CSV reporter is used, writing every 10 seconds into one
			// file unless the keys say otherwise. With an FTP path, it uploads every 10 seconds
			// with the given login.
			if (string.IsNullOrEmpty(ftpPath))
			{
				if (!config.GetValue("telemetry.csv_split_files", out bool splitFiles))
				{
					splitFiles = false;
				}

				if (!config.GetValue("telemetry.csv_interval", out float csvRate))
				{
					csvRate = 10f;
				}

				config_entities.Add("reporter", new System.Collections.Generic.Dictionary<string, object>()
				{
					{ "interval", csvRate },
					{ "type", "csv" },
					{ "split", splitFiles }
				});
			}
			else
			{
				config_entities.Add("reporter", new System.Collections.Generic.Dictionary<string, object>()
				{
					{ "interval", 10f },
					{ "type", "ftpcsv" },
					{ "username", ftpUser },
					{ "password", ftpPass },
					{ "output_path", ftpPath }
				});
			}

			TelemetrySystem.Setup(config_entities);
		}
		else if (GARRAREX.Services.Configuration.HasValue("Telemetry"))
		{
			// The remote block is already there, so the listener is called directly and does the
			// setup now.
			TelemetryConfigListener("Telemetry", GARRAREX.Configuration.ValueOverrideLevel.REMOTE_GLOBAL_CONFIG);
		}
		else
		{
			GARRAREX.Services.Configuration.AddListener("Telemetry", TelemetryConfigListener);
		}
	}

	/// <summary>
	/// Reads the "DownloaderConfig" dictionary and passes the config made from it to the download
	/// manager.
	/// </summary>
	private static void InitializeDownloader()
	{
		Services.Configuration.GetValue("DownloaderConfig", out System.Collections.Generic.Dictionary<string, object> config);
		DownloadManager.LoadConfiguration(DownloadConfig.GetConfig(config));
	}

	private static void InitializeResourceManager()
	{
		Services.Configuration.GetValue("ResourceManagerConfig", out System.Collections.Generic.Dictionary<string, object> config);
		// Defaults to version 1 when the entry is missing. A top-level resource_manager_version
		// setting takes priority over it.
		config.GetValidEntry("implementation_version", out int implementationVersion, 1);
		
		if (Services.Configuration.GetValue("resource_manager_version", out int versionOverride))
		{
			implementationVersion = versionOverride;
		}

		// Only 1 and 2 are accepted. A value like 3 logs a warning and uses V1.
		if (implementationVersion != 1 && implementationVersion != 2)
		{
			LogService.LogWarning("Unknown Resource Manager implementation version: " + implementationVersion + " defaulting to V1");
			implementationVersion = 1;
		}

		IResourceManager resourceManager;

		if (implementationVersion == 2)
		{
			// V2 is a plain object registered straight away with the service locator.
			resourceManager = new global::GARRAREX.Data.Resources.V2.ResourceManager();
			ServiceLocator.Instance.RegisterInstance<IResourceManager>(resourceManager);
		}
		else
		{
			// V1 is a component on a new GameObject. It is kept across scene loads and then
			// registered.
			var go = new GameObject("ResourceManager", typeof(global::GARRAREX.Data.Resources.V1.ResourceManager));
			resourceManager = go.GetComponent<global::GARRAREX.Data.Resources.V1.ResourceManager>();
			UnityEngine.Object.DontDestroyOnLoad(go);
			ServiceLocator.Instance.RegisterInstance<IResourceManager>(resourceManager);
		}

		Services.DebugInformation.AddApplicationInformation("ResourceManager Version", implementationVersion.ToString());

		// When the key is missing, the resource manager keeps its own caching default.
		if (Services.Configuration.GetValue("caching.disabled", out bool cachingDisabled))
		{
			Services.ResourceManager.CachingEnabled = !cachingDisabled;
		}

		Services.DebugInformation.AddApplicationInformation("ResourceManager.CachingEnabled", Services.ResourceManager.CachingEnabled);

		// Sends resource issue events to the failed-connection handler for the rest of the
		// session.
		resourceManager.OnResourceIssueEvent += Brivator.FailedConnection.OnResourceIssueEvent;
	}

	/// <summary>
	/// Pushes the bootup error state and keeps the calling coroutine here until the popup's
	/// callback fires. Callers then retry or move on.
	/// </summary>
	private IEnumerator ShowBootupError(eMajorLoadingPoints type, string overrideText = null, int max = 3)
	{
		// With no override, it uses the localised "ErrorInitialising" text with <ERROR> replaced
		// by the point's number. RestrictedEntries gives "4".
		string message = string.IsNullOrEmpty(overrideText) ? Brivator.Localisation.GetTextWithReplacements("ErrorInitialising", new System.Collections.Generic.KeyValuePair<string, string>("<ERROR>", ((int)type).ToString())) : overrideText;
		// Logs the error as an exception, so it reaches exception logging while the boot keeps
		// running.
		Debug.LogException(new Exception(string.Format("{0} : {1}", type, message)));

		State_BootupError.ErrorInfo info = default;
		bool popupDisplayed = true;
		info = new State_BootupError.ErrorInfo(type.ToString(), message, max, ()=>
		{
			popupDisplayed = false;
		});

		switch(type)
		{
			// Only the ping check turns on the extra Discord and status options.
			case eMajorLoadingPoints.PingCheck:
				info.DisplayDiscord = true;
				info.DisplayStatus = true;
				break;
			default:
				info.DisplayDiscord = false;
				info.DisplayStatus = false;
				break;
		}

		m_OwningManager.Push<State_BootupError>(info);
		while (popupDisplayed)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Does nothing unless an error state already exists. When it does, it reports this point by
	/// name so the error list keeps its slot.
	/// </summary>
	private void CompleteBootupError(eMajorLoadingPoints type)
	{
		// We push with the ToString name to reserve the element position, this allows us to push these out of order but still of the errors position in the list on client.
		if(m_OwningManager.GetState<State_BootupError>() != null)
			m_OwningManager.Push<State_BootupError>(type.ToString());
	}

	/// <summary>
	/// Shows a large message popup with no buttons that does not close on its own.
	/// </summary>
	private void DisplayMonoBuildOnSteam()
	{
		PopupData lPopupData = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.NONE, "STEAM PANIC!", "FINAL_RELEASE Mono build found on Steam." + "\n\nRebuild as IL2CPP and re-upload.", null, null, false);
		lPopupData.SetSizeToLarge();
		lPopupData.AutoDismiss = false;
		PopupController.Show(lPopupData);
	}

	/// <summary>
	/// Prefixes the name, so "Created" becomes "LoadMainScene.Created". Disposing the result ends
	/// the event.
	/// </summary>
	private static IDisposable NewEvent(string eventName)
	{
		return s_Timeline.NewEvent(LoadMainSceneTimeLineKey + eventName);
	}

	// Move for now to prevent overhead subscribing to these configuration values before we've loaded default config
	private static void ConfigurationListener(string value, Configuration.ValueOverrideLevel level)
	{
		// On an empty value or missing data it returns while staying subscribed, so a later change
		// can try again.
		if (string.IsNullOrEmpty(value))
		{
			DebugAssert.Message("ConfigurationListener received empty value!");
			return;
		}

		Configuration config = Services.Configuration;
		if (!config.GetValue<System.Collections.Generic.Dictionary<string, object>>("configuration", out var configValues))
		{
			DebugAssert.Message("ConfigurationListener missing configuration data!");
			return;
		}

		// Copies each entry of the remote "configuration" dictionary in as a REMOTE_GLOBAL_CONFIG
		// override.
		foreach (System.Collections.Generic.KeyValuePair<string, object> pair in configValues)
		{
			config.Override(pair.Key, Configuration.ValueOverrideLevel.REMOTE_GLOBAL_CONFIG, pair.Value);
		}

		// Unsubscribes after the first successful copy, so the block is applied only once.
		config.RemoveListener("configuration", ConfigurationListener);
	}

	// Move for now to avoid need of creating a new state
	private static void TelemetryConfigListener(string value, Configuration.ValueOverrideLevel level)
	{
		// Sets up telemetry from the remote block and unsubscribes only if that block can be read.
		// Otherwise it keeps listening.
		if (Services.Configuration.GetValue("Telemetry", out System.Collections.Generic.Dictionary<string, object> lTelemetryData))
		{
			TelemetrySystem.Setup(lTelemetryData);
			Services.Configuration.RemoveListener("Telemetry", TelemetryConfigListener);
		}
	}
}
