// Stand-in for the AppLovin MAX SDK (MaxSdk, MaxSdkBase, MaxSdkCallbacks; global namespace): there is no ad network
// here. The SDK initialises (its callback comes on the player loop), every load fails with NoFill, no ad is ever
// ready, a show fails to display, and nothing is paid or rewarded. It keeps the settings it is given.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MaxSdkBase
{
    public enum ErrorCode
    {
        Unspecified = -1,
        NoFill = 204,
        AdLoadFailed = -5001,
        AdDisplayFailed = -4205,
        NetworkError = -1000,
        NetworkTimeout = -1001,
        NoNetwork = -1009,
        FullscreenAdAlreadyShowing = -23,
        FullscreenAdNotReady = -24,
        FullscreenAdAlreadyLoading = -26,
        FullscreenAdLoadWhileShowing = -27,
        InvalidAdUnitId = -5603
    }

    public class SdkConfiguration
    {
        public bool IsSuccessfullyInitialized { get; internal set; }
        public string CountryCode { get; internal set; } = string.Empty;
    }

    public class AdInfo
    {
        public string AdUnitIdentifier { get; internal set; }
        public string AdFormat { get; internal set; }
        public string NetworkName { get; internal set; } = string.Empty;
        public string NetworkPlacement { get; internal set; } = string.Empty;
        public string Placement { get; internal set; } = string.Empty;
        public string CreativeIdentifier { get; internal set; } = string.Empty;
        public double Revenue { get; internal set; }

        internal AdInfo()
        {
        }

        /// <summary>Read from the SDK's dictionary: adUnitId, adFormat, networkName, networkPlacement, placement, creativeId, revenue.</summary>
        public AdInfo(IDictionary<string, object> adInfoDictionary)
        {
            AdUnitIdentifier = Text(adInfoDictionary, "adUnitId");
            AdFormat = Text(adInfoDictionary, "adFormat");
            NetworkName = Text(adInfoDictionary, "networkName");
            NetworkPlacement = Text(adInfoDictionary, "networkPlacement");
            Placement = Text(adInfoDictionary, "placement");
            CreativeIdentifier = Text(adInfoDictionary, "creativeId");
            Revenue = double.TryParse(Text(adInfoDictionary, "revenue"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double revenue) ? revenue : -1;
        }

        internal static string Text(IDictionary<string, object> dictionary, string key)
        {
            return dictionary != null && dictionary.TryGetValue(key, out object value) && value != null
                ? System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)
                : string.Empty;
        }

        public override string ToString() => "[AdInfo adUnitIdentifier: " + AdUnitIdentifier + ", adFormat: " + AdFormat + ", networkName: " + NetworkName + ", placement: " + Placement + ", revenue: " + Revenue + "]";
    }

    public class ErrorInfo
    {
        public ErrorCode Code { get; internal set; }
        public string Message { get; internal set; } = string.Empty;
        public int MediatedNetworkErrorCode { get; internal set; }
        public string MediatedNetworkErrorMessage { get; internal set; } = string.Empty;
        public string AdLoadFailureInfo { get; internal set; } = string.Empty;
        public long LatencyMillis { get; internal set; }
        public WaterfallInfo WaterfallInfo { get; internal set; }

        internal ErrorInfo()
        {
        }

        /// <summary>Read from the SDK's dictionary: errorCode, errorMessage, mediatedNetworkErrorCode, mediatedNetworkErrorMessage, adLoadFailureInfo, latencyMillis.</summary>
        public ErrorInfo(IDictionary<string, object> errorInfoDictionary)
        {
            Code = int.TryParse(AdInfo.Text(errorInfoDictionary, "errorCode"), out int code) ? (ErrorCode)code : ErrorCode.Unspecified;
            Message = AdInfo.Text(errorInfoDictionary, "errorMessage");
            MediatedNetworkErrorCode = int.TryParse(AdInfo.Text(errorInfoDictionary, "mediatedNetworkErrorCode"), out int networkCode) ? networkCode : 0;
            MediatedNetworkErrorMessage = AdInfo.Text(errorInfoDictionary, "mediatedNetworkErrorMessage");
            AdLoadFailureInfo = AdInfo.Text(errorInfoDictionary, "adLoadFailureInfo");
            LatencyMillis = long.TryParse(AdInfo.Text(errorInfoDictionary, "latencyMillis"), out long latency) ? latency : 0;
        }

        public override string ToString() => "[ErrorInfo code: " + Code + ", message: " + Message + "]";
    }

    /// <summary>The networks tried for one ad load (none here).</summary>
    public class WaterfallInfo
    {
        public string Name { get; internal set; } = string.Empty;
        public string TestName { get; internal set; } = string.Empty;
        public long LatencyMillis { get; internal set; }

        public override string ToString() => "[MediatedNetworkInfo: name = " + Name + ", testName = " + TestName + ", latency = " + LatencyMillis + "]";
    }

    public struct Reward
    {
        public string Label;
        public int Amount;
        public override string ToString() => "Reward: " + Amount + " " + Label;
    }
}

/// <summary>The SDK's own implementation for a platform without a native SDK.</summary>
public class MaxSdkUnityEditor : MaxSdkBase
{
    static readonly SdkConfiguration s_Configuration = new SdkConfiguration();
    static bool s_Verbose;

    public static string UserId { get; private set; }
    public static bool CreativeDebuggerEnabled { get; private set; }
    public static string[] TestDeviceAdvertisingIdentifiers { get; private set; } = new string[0];

    /// <summary>
    /// Always reports success on a later loop pass and leaves CountryCode empty, while the real SDK
    /// fills the configuration from its own start-up on a device.
    /// </summary>
    public static void InitializeSdk()
    {
        s_Configuration.IsSuccessfullyInitialized = true;
        EngineLoop.Post(() => MaxSdkCallbacks.SdkInitialized(s_Configuration));
    }

    public static SdkConfiguration GetSdkConfiguration() => s_Configuration;
    public static bool IsInitialized() => s_Configuration.IsSuccessfullyInitialized;
    public static void SetUserId(string userId) => UserId = userId;
    public static void SetVerboseLogging(bool enabled) => s_Verbose = enabled;
    public static bool IsVerboseLoggingEnabled() => s_Verbose;
    public static void SetCreativeDebuggerEnabled(bool enabled) => CreativeDebuggerEnabled = enabled;
    public static void SetTestDeviceAdvertisingIdentifiers(string[] ids) => TestDeviceAdvertisingIdentifiers = ids ?? new string[0];
    /// <summary>
    /// Empty here; the real SDK opens its mediation debugger screen.
    /// </summary>
    public static void ShowMediationDebugger() { }

    static ErrorInfo Error(ErrorCode code, string message) => new ErrorInfo { Code = code, Message = message };
    static AdInfo Info(string adUnitId, string format) => new AdInfo { AdUnitIdentifier = adUnitId, AdFormat = format };

    /// <summary>
    /// Every load fails with NoFill on a later loop pass, while the real SDK requests an ad from
    /// its networks and can raise OnAdLoadedEvent.
    /// </summary>
    public static void LoadInterstitial(string adUnitId)
        => EngineLoop.Post(() => MaxSdkCallbacks.Interstitial.LoadFailed(adUnitId, Error(ErrorCode.NoFill, "No ad network in this build")));

    /// <summary>
    /// Always false here, so a game that checks readiness before showing never shows an ad.
    /// </summary>
    public static bool IsInterstitialReady(string adUnitId) => false;

    /// <summary>
    /// A show always fails with FullscreenAdNotReady, and no hidden, reward or revenue event
    /// follows.
    /// </summary>
    public static void ShowInterstitial(string adUnitId, string placement = null, string customData = null)
        => EngineLoop.Post(() => MaxSdkCallbacks.Interstitial.DisplayFailed(adUnitId, Error(ErrorCode.FullscreenAdNotReady, "No ad loaded"), Info(adUnitId, "INTER")));

    public static void LoadRewardedAd(string adUnitId)
        => EngineLoop.Post(() => MaxSdkCallbacks.Rewarded.LoadFailed(adUnitId, Error(ErrorCode.NoFill, "No ad network in this build")));

    public static bool IsRewardedAdReady(string adUnitId) => false;

    public static void ShowRewardedAd(string adUnitId, string placement = null, string customData = null)
        => EngineLoop.Post(() => MaxSdkCallbacks.Rewarded.DisplayFailed(adUnitId, Error(ErrorCode.FullscreenAdNotReady, "No ad loaded"), Info(adUnitId, "REWARDED")));
}

public class MaxSdk : MaxSdkUnityEditor
{
}

public static class MaxSdkCallbacks
{
    public static event Action<MaxSdkBase.SdkConfiguration> OnSdkInitializedEvent;

    internal static void SdkInitialized(MaxSdkBase.SdkConfiguration configuration) => OnSdkInitializedEvent?.Invoke(configuration);

    public static class Interstitial
    {
        public static event Action<string, MaxSdkBase.ErrorInfo> OnAdLoadFailedEvent;
        public static event Action<string, MaxSdkBase.ErrorInfo, MaxSdkBase.AdInfo> OnAdDisplayFailedEvent;
#pragma warning disable CS0067 // no ad loads, shows, is clicked or pays
        public static event Action<string, MaxSdkBase.AdInfo> OnAdLoadedEvent;
        public static event Action<string, MaxSdkBase.AdInfo> OnAdDisplayedEvent;
        public static event Action<string, MaxSdkBase.AdInfo> OnAdClickedEvent;
        public static event Action<string, MaxSdkBase.AdInfo> OnAdHiddenEvent;
        public static event Action<string, MaxSdkBase.AdInfo> OnAdRevenuePaidEvent;
#pragma warning restore CS0067

        internal static void LoadFailed(string adUnitId, MaxSdkBase.ErrorInfo error) => OnAdLoadFailedEvent?.Invoke(adUnitId, error);
        internal static void DisplayFailed(string adUnitId, MaxSdkBase.ErrorInfo error, MaxSdkBase.AdInfo info) => OnAdDisplayFailedEvent?.Invoke(adUnitId, error, info);
    }

    public static class Rewarded
    {
        public static event Action<string, MaxSdkBase.ErrorInfo> OnAdLoadFailedEvent;
        public static event Action<string, MaxSdkBase.ErrorInfo, MaxSdkBase.AdInfo> OnAdDisplayFailedEvent;
#pragma warning disable CS0067 // no ad loads, shows, is clicked, rewards or pays
        public static event Action<string, MaxSdkBase.AdInfo> OnAdLoadedEvent;
        public static event Action<string, MaxSdkBase.AdInfo> OnAdDisplayedEvent;
        public static event Action<string, MaxSdkBase.AdInfo> OnAdClickedEvent;
        public static event Action<string, MaxSdkBase.AdInfo> OnAdHiddenEvent;
        public static event Action<string, MaxSdkBase.Reward, MaxSdkBase.AdInfo> OnAdReceivedRewardEvent;
        public static event Action<string, MaxSdkBase.AdInfo> OnAdRevenuePaidEvent;
#pragma warning restore CS0067

        internal static void LoadFailed(string adUnitId, MaxSdkBase.ErrorInfo error) => OnAdLoadFailedEvent?.Invoke(adUnitId, error);
        internal static void DisplayFailed(string adUnitId, MaxSdkBase.ErrorInfo error, MaxSdkBase.AdInfo info) => OnAdDisplayFailedEvent?.Invoke(adUnitId, error, info);
    }
}
