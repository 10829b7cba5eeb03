// Stand-in for the Gadsme SDK (Gadsme): in-scene ad placements. There is no ad service here: once the SDK is initialised,
// each placement that starts reports that it has no ad (PlacementNoAdEvent); no content loads, nothing is earned.
// It keeps the settings it is given.
using System;
using UnityEngine;

namespace Gadsme
{
    /// <summary>
    /// Setters only store their values. A placement checks IsInitialized once, in Unity's Start,
    /// and then raises PlacementNoAdEvent, which is the only event this stub ever raises.
    /// GadsmeSDK.Init must therefore run before a placement starts: a placement that started
    /// earlier never reports.
    /// </summary>
    public enum GadsmeAdFormat { Banner, Video }

    public class GadsmeAdContentInfo
    {
        public GadsmeAdFormat adFormat;
        public string placementId;
    }

    public class GadsmeImpressionData
    {
        public string placementId;
        public GadsmeAdFormat adFormat;
        public string currency;
        public double netRevenue;
        public string lineItemType;
    }

    public static class GadsmeEvents
    {
        public static event Action<GadsmePlacement> PlacementNoAdEvent;
#pragma warning disable CS0067 // no ad content ever loads, shows or earns
        public static event Action<GadsmePlacement> PlacementLoadedEvent;
        public static event Action<GadsmePlacement> PlacementViewableEvent;
        public static event Action<GadsmePlacement> PlacementVisibleEvent;
        public static event Action<GadsmePlacement> PlacementFailedEvent;
        public static event Action<GadsmePlacement> PlacementClickedEvent;
        public static event Action<GadsmeAdContentInfo> AdContentLoadedEvent;
        public static event Action<GadsmeAdContentInfo> AdContentViewableEvent;
        public static event Action<GadsmeAdContentInfo> AdContentVisibleEvent;
        public static event Action<GadsmeAdContentInfo> AdContentFailedEvent;
        public static event Action<GadsmeAdContentInfo> AdContentClickedEvent;
        public static event Action<GadsmeAdContentInfo> AdContentNoAdEvent;
        public static event Action<GadsmeImpressionData> ImpressionEvent;
#pragma warning restore CS0067

        internal static void NoAd(GadsmePlacement placement) => PlacementNoAdEvent?.Invoke(placement);
    }

    public static class GadsmeSDK
    {
        public static bool IsInitialized { get; private set; }
        public static Camera MainCamera { get; private set; }
        public static float VideoAdVolume { get; private set; } = 1f;
        public static bool GdprConsent { get; private set; }
        public static bool InteractionsEnabled { get; private set; } = true;
        public static int MaxActiveAdContents { get; private set; }

        public static void Init() => IsInitialized = true;
        public static void SetMainCamera(Camera camera) => MainCamera = camera;
        public static void SetVideoAdVolume(float volume) => VideoAdVolume = volume;
        public static void SetGdprConsent(bool consent) => GdprConsent = consent;
        public static void SetInteractionsEnabled(bool enabled) => InteractionsEnabled = enabled;
        public static void SetMaxActiveAdContents(int max) => MaxActiveAdContents = max;
    }

    /// <summary>An ad surface in the scene; it shows its fallback texture, as no ad ever fills it.</summary>
    public abstract class GadsmePlacement : MonoBehaviour
    {
        public string placementId;
        public int adChannelNumber;
        public bool clickInteraction;
        public Texture2D fallbackTexture;

        public abstract GadsmeAdFormat adFormat { get; }

        void Start()
        {
            if (GadsmeSDK.IsInitialized) GadsmeEvents.NoAd(this);
        }
    }

    public class GadsmePlacementBanner : GadsmePlacement
    {
        public override GadsmeAdFormat adFormat => GadsmeAdFormat.Banner;
    }

    public class GadsmePlacementVideo : GadsmePlacement
    {
        public override GadsmeAdFormat adFormat => GadsmeAdFormat.Video;
    }
}
