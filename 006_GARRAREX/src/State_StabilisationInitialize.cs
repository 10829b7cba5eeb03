/*
 * Brings the game from launch to the stabilisation panel while a loading screen is shown. OnEnter
 * pushes the loading panel and starts InitializeCoroutine on a shared MonoBehaviour host. The
 * coroutine hands deep-link parameters to the configuration and waits for the config to load.
 * ApplyConfiguration then copies config keys into globals and services. The coroutine then works
 * through version data, device level, quality, telemetry, generator preloads, the database and the
 * shader library, each finishing before the next starts. Finally the loading panel is swapped for
 * Panel_Stabilisation; OnExit pops the loading panel as well.
 */
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using static DeepLinking.Service;
using LiteDB;
using GARRAREX;
using GARRAREX.Caching.V1;
using GARRAREX.Metrics;
using GARRAREX.UI.Panels;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using GARRAREX.WebService.Environment;
using Brivator;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Environment = GARRAREX.WebService.Environment.Environment;

public class State_StabilisationInitialize : State
{
    /// <summary>
    /// The loading panel goes up before the coroutine starts, so it covers every step of
    /// initialisation; the coroutine runs on Services.MonoBehaviourEvents rather than on this
    /// state.
    /// </summary>
    protected override void OnEnter()
    {
        Services.UIManager.Push<Panel_LoadingScreen>();
        Services.MonoBehaviourEvents.StartCoroutine( InitializeCoroutine() );
    }

    private IEnumerator InitializeCoroutine()
    {
        // Deep-link parameters are passed to the configuration before LoadConfig is started.
        Services.Configuration.LoadLaunchParameters(Services.DeepLinkingService.GetAllParameters());

        var loadConfigTask = Services.Configuration.LoadConfig();

        // The UniTask is polled once per frame. The loop ends on any status other than Pending,
        // including Faulted or Canceled, so ApplyConfiguration runs even when loading did not
        // succeed.
        while(loadConfigTask.Status == UniTaskStatus.Pending)
        {
            yield return null;
        }
        
        // Runs as soon as loading ends, before restricted entries, version data or device level
        // are touched below.
        ApplyConfiguration();

        // A null result means there is nothing to wait for; otherwise yielding the object suspends
        // the coroutine on it.
        var restrictedWebRequest = Services.Configuration.GetRestrictedEntries(Configuration.EntryType.All);
        if(restrictedWebRequest != null)
        {
            yield return restrictedWebRequest;
        }

        // The bool result of GetValue is not checked, so versionData is handed on whether or not
        // the key was found.
        Services.Configuration.GetValue("Versions", out Dictionary<string, object> versionData);
        Globals.AssignVersionData(versionData);

        DeviceIdentifier.CalculateDeviceLevel();

        QualityOptions.Initialise();
        
        State_InitialiseGame.InitializeTelemetry();
        Services.AvakinApi.Initialize();
        // Each preload is yielded in turn, so the three run one after another rather than
        // together.
        yield return Services.AvakinApi.AvakinGenerator.PreLoadWho();
        yield return Services.AvakinApi.AvakinGenerator.PreLoadStaticLoDModel();
        yield return Services.AvakinApi.AvakinGenerator.PreLoadAnimatedLoDModel();

        // DatabaseLoader reports completion through a callback, so a captured local flag bridges
        // it to the coroutine. WaitUntil re-checks the flag every frame. The callback's bool is
        // ignored, so the wait ends whatever the load reported.
        bool lDBLoaded = false;
        DatabaseLoader.Load((bool a) =>
        {
            lDBLoaded = true; 
        });
        yield return new WaitUntil(() => { return lDBLoaded; });

        yield return Services.ShaderLibrary.Initialise();

        // The last step replaces the loading panel with the stabilisation panel.
        Services.UIManager.Pop<Panel_LoadingScreen>(true);
        Services.UIManager.Push<Panel_Stabilisation>();
    }

    /// <summary>
    /// Scans every type in the assembly that declares State and returns the first strict subclass
    /// whose simple Name equals lTypeName exactly. The match is case-sensitive and ignores the
    /// namespace. Returns null when nothing matches.
    /// </summary>
    private static Type FindStateByTypeName(string lTypeName)
    {
        var baseType = typeof(State);
        foreach (var type in baseType.Assembly.GetTypes())
        {
            if (type.IsSubclassOf(baseType) == false || type.Name.Equals(lTypeName) == false)
            {
                continue;
            }

            return type;
        }

        return null;
    }

    /// <summary>
    /// Every block is guarded by GetValue, so a missing key leaves the current global or service
    /// setting as it was.
    /// </summary>
    private void ApplyConfiguration()
    {
        var config = Services.Configuration;

        if(config.GetValue("main.cdn_environment", out string lCdnEnvironmentTxt))
        {
            // Unrecognised text maps to Live through GetCDNType's default case.
            Globals.CDNEnvironment = GetCDNType( lCdnEnvironmentTxt );
            if (Globals.CDNEnvironment == Globals.eCDNEnvironment.Custom)
            {
                if (config.GetValue("main.cdn_custom_url", out string url))
                {
                    // The content root always ends in a slash; for example "cdn/root" becomes
                    // "cdn/root/".
                    if (url.CustomEndsWith("/") == false)
                    {
                        url += "/";
                    }

                    Globals.CustomCDNContentURLRoot = url;

                    // The separate unity URL is stored as given, without the slash check; when it
                    // is absent, the slash-terminated content URL is reused.
                    if (config.GetValue("main.cdn.custom_unity_url", out string unityUrl))
                    {
                        Globals.CustomCDNAvakinURLRoot = unityUrl;
                    }
                    else
                    {
                        Globals.CustomCDNAvakinURLRoot = url;
                    }
                }
            }

            // These remaps run whenever main.cdn_environment is present, whichever CDN type it
            // selects.
            config.Remap("db.dev", "main.cdn.dev_path");
            config.Remap("db.live", "main.cdn.live_path");
            config.Remap("db.content", "main.cdn.content_sync_path");
        }

        if(config.GetValue("main.web_service_environment", out string webServiceSettingsTxt))
        {
            // Unknown text maps to Production.
            eEnvironmentType environmentType = GetWebServiceType(webServiceSettingsTxt);

            switch (environmentType)
            {
                case eEnvironmentType.Production:
                    WebServices.ChangeEnvironment(Environment.ProductionEnvironment);
                    break;

                case eEnvironmentType.Staging:
                    WebServices.ChangeEnvironment(Environment.StagingEnvironment);
                    Services.DebugInformation.AddApplicationInformation("DRATAVAN_API_QA", 0);
                    break;

                case eEnvironmentType.Development:
                    WebServices.ChangeEnvironment(Environment.DevelopmentEnvironment);
                    Services.DebugInformation.AddApplicationInformation("DRATAVAN_API_DEVELOPMENT", 0);
                    break;

                // Without main.web_service_custom_api, the Custom case changes nothing and the
                // current environment stays.
                case eEnvironmentType.Custom:
                    if (config.GetValue("main.web_service_custom_api", out string apiUrl))
                    {
                        // The custom environment takes only its URL from config. API version,
                        // project name, secret and item cost version are copied from the
                        // environment that is current at this point.
                        WebServices.ChangeEnvironment(Environment.CreateEnvironment(apiUrl,
                                                                                     null,
                                                                                     WebServices.Environment.APIVersion,
                                                                                     WebServices.Environment.ProjectName,
                                                                                     WebServices.Environment.APISecret,
                                                                                     WebServices.Environment.ItemCostVersion));
                    }
                    break;
            }

            // Runs after the switch so the key lands on the newly chosen environment. A missing
            // key on a non-production environment with a blank key only raises an assert message;
            // startup carries on.
            if (config.GetValue("main.web_service_api_key", out string apiKey))
            {
                WebServices.Environment.SetAPIKey(apiKey);
            }
            else if (WebServices.Environment.EnvironmentType != eEnvironmentType.Production &&
                     string.IsNullOrWhiteSpace(WebServices.Environment.APIKey))
            {
                DebugAssert.Message("Missing API Key In Prod.ini when on Dev/Staging - Game will fail to connect");
            }
        }

        Services.AvakinApi.Initialize();

        if(config.GetValue("asset_db.version", out string assetDbVersion))
        {
            Globals.SetDatabaseVersion( assetDbVersion );
        }

        // The config flag is inverted: caching.disabled = true turns resource caching off.
        if(config.GetValue("caching.disabled", out bool cachingDisabled))
        {
            Services.ResourceManager.CachingEnabled = !cachingDisabled;
        }

        // The saved login is cleared only when the key reads as true.
        if (config.GetValue<bool>("disable_auto_signin", out bool disableAutoSignIn) == true && disableAutoSignIn)
        {
            LoginHelper.ClearLoginPrefs();
        }

        // Matching is case-insensitive. An unrecognised value leaves the level untouched. "ultra"
        // uses VeryHigh with the extra true argument.
        if (config.GetValue<string>("device_level", out string deviceLevel) == true && string.IsNullOrEmpty(deviceLevel) == false)
        {
            switch (deviceLevel.ToLower())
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
                    DeviceIdentifier.OverrideDeviceLevel(DeviceIdentifier.eDeviceLevel.VeryHigh, true);
                    break;
            }    
        }

        // Called on every start, whatever keys the config holds.
        config.TryToRevertFrameRate();

        if(config.GetValue<bool>("lod_testing", out bool lodTesting))
        {
            Globals.LODTesting = lodTesting;
        }

        if (config.GetValue<bool>("budget_profiling.enabled", out var enableProfiler) && enableProfiler)
        {
            Services.LiveProfiler.EnableBudgetProfiler();
        }
        
        // As with disable_auto_signin, only a value of true clears Unity's cache and
        // every shared cache.
        if (config.GetValue<bool>("clear_cache", out bool clearCache) && clearCache)
        {
            LogService.LogWarning(ZString.Format("Cache Clean Cause: {0}", "DeepLinking"));

            Caching.ClearCache();
            foreach (var cache in Services.SharedCache.GetAllCaches())
            {
                cache.Clear();
            }
        }
    }

    /// <summary>
    /// Compares in lower case with aliases. For example "Dev" → "dev" → Development, "LOCAL" →
    /// LocalDevelopment, and anything unlisted, such as "staging", falls to Live.
    /// </summary>
    private Globals.eCDNEnvironment GetCDNType(string txt)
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
            case "live":
                return Globals.eCDNEnvironment.Live;
        }
    }

    /// <summary>
    /// Lower-cased as in GetCDNType; "dev" and "development" both give Development, and any
    /// unlisted text gives Production.
    /// </summary>
    private eEnvironmentType GetWebServiceType(string txt)
    {
        switch (txt.ToLower())
        {
            case "custom":
                return eEnvironmentType.Custom;
            case "development":
            case "dev":
                return eEnvironmentType.Development;
            case "staging":
                return eEnvironmentType.Staging;
            case "production":
            default:
                return eEnvironmentType.Production;
        }
    }

    /// <summary>
    /// The loading panel is popped on exit too, not only at the end of the coroutine.
    /// </summary>
    protected override void OnExit()
    {
        Services.UIManager.Pop<Panel_LoadingScreen>(true);
    }
}
