// Stand-in for the Audiomob SDK (Audiomob, Audiomob.Unmanaged): audio adverts. There is no ad service here: the plugin
// initialises, no ad is ever available (a play reports AdNotAvailable), nothing is paid; it keeps the settings it is given.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Audiomob
{
    public enum AdStatus { NoAdPlaying, Playing, Paused }

    public enum AdPlaybackStatus { AdStarted, AdCompleted, AdSkipped, AdCantBeShown, AdNotReady, AdNotAvailable, NoAdPlaying, HasReceivedReward, AdPaused, AdResumed }

    public enum AdFailureReason { Unknown, NoAdAvailable, NetworkError, VolumeTooLow, AdAlreadyPlaying, Timeout }

    public enum AdPauseReason { Unknown, AppPaused, AudioFocusLost, Requested }

    public struct AdEcpm
    {
        public float Value { get; }
        public string Currency { get; }

        public AdEcpm(float value, string currency)
        {
            Value = value;
            Currency = currency;
        }
    }

    public interface IAudioAd
    {
        string Id { get; }
        float Ecpm { get; }
        string AdUnitId { get; }
    }

    public class AdSequence
    {
        public string AdUnitId { get; }
        public string[] AdIds { get; }

        public AdSequence(string adUnitId, string[] adIds)
        {
            AdUnitId = adUnitId;
            AdIds = adIds ?? new string[0];
        }
    }

    public class AudiomobSettings
    {
        static AudiomobSettings s_Instance;
        public static AudiomobSettings Instance => s_Instance ?? (s_Instance = new AudiomobSettings());

        public bool ForceTestAds { get; set; }
        public bool UseLocation { get; set; }
    }

    public class AudiomobPlugin
    {
        public static class AdUnits
        {
            public const string RewardedRectangle = "rewarded_rectangle";
            public const string SkippableRectangle = "skippable_rectangle";
        }

        static AudiomobPlugin s_Instance;
        public static AudiomobPlugin Instance => s_Instance ?? (s_Instance = new AudiomobPlugin());

        public event Action<AdSequence, AdPlaybackStatus> OnAdPlaybackStatusChanged;
#pragma warning disable CS0067 // no ad plays, so none fails mid-play, pauses or is paid
        public event Action<string, AdFailureReason> OnAdFailed;
        public event Action<AdPauseReason> OnAdPaused;
        public event Action<IAudioAd> OnAdPaid;
#pragma warning restore CS0067

        public bool ForceTestAds { get; set; }
        public bool OnlySendContextualSignals { get; set; }
        public bool SendAdvertisingID { get; set; }
        public bool IsInitialized { get; internal set; }

        public bool IsAdAvailable(string adUnitId) => false;
        /// <summary>
        /// A fixed eCPM of 0 in USD for any ad unit, whereas the real plugin gives the value of the
        /// ad it has ready.
        /// </summary>
        public AdEcpm GetAdEcpm(string adUnitId) => new AdEcpm(0f, "USD");
        public AdStatus GetAdStatus(string adUnitId) => AdStatus.NoAdPlaying;

        /// <summary>
        /// The status is raised inside this call, before it returns, with a sequence that holds no
        /// ad ids.
        /// </summary>
        public void PlayAd(string adUnitId) => OnAdPlaybackStatusChanged?.Invoke(new AdSequence(adUnitId, null), AdPlaybackStatus.AdNotAvailable);
        /// <summary>
        /// Stop, pause and resume have empty bodies and raise no status event, whereas the real
        /// plugin acts on the playing ad.
        /// </summary>
        public void StopAd(string adUnitId) { }
        public void PauseAd(string adUnitId) { }
        public void ResumeAd(string adUnitId) { }
    }

    /// <summary>The SDK's banner view (no banner is drawn).</summary>
    public class Banner : MonoBehaviour
    {
    }

    /// <summary>The SDK's debug panel view.</summary>
    public class AudiomobDebugPanel : MonoBehaviour
    {
    }
}

namespace Audiomob.Unmanaged
{
    public static class AudiomobPluginInitialization
    {
        /// <summary>Initialises the plugin (always possible: it is the ads that are unavailable) and reports it.</summary>
        public static void InitializePlugin(Action<bool> callback)
        {
            AudiomobPlugin.Instance.IsInitialized = true;
            callback?.Invoke(true);
        }
    }
}
