// Stand-in for the Fyber SDK (FyberPlugin): there is no Fyber service here, so an offer-wall request finds no ad
// (AdNotAvailable) and no ad starts; it keeps the app id, token, user and request parameters it is given.
using System;
using System.Collections.Generic;

namespace FyberPlugin
{
    public enum AdFormat { UNKNOWN, OFFER_WALL, REWARDED_VIDEO, INTERSTITIAL, BANNER }

    public enum AdStatus { OK, Error, CloseFinished, CloseAborted }

    public class RequestError
    {
        public string Description { get; }
        public RequestError(string description) { Description = description; }
    }

    public class AdResult
    {
        public AdStatus Status { get; internal set; }
        public string Message { get; internal set; }
        public AdFormat AdFormat { get; internal set; }
    }

    public class Ad
    {
        public AdFormat AdFormat { get; internal set; }
        public string PlacementId { get; internal set; }
        public string instance_id { get; internal set; } = Guid.NewGuid().ToString();

        public event Action<Ad> Started;

        /// <summary>
        /// Start only raises Started here; in the Fyber SDK it shows the ad.
        /// </summary>
        public void Start() => Started?.Invoke(this);
    }

    public static class FyberCallback
    {
#pragma warning disable CS0067 // no native SDK and no ad is ever available, so none starts or finishes
        public static event Action<string> NativeError;
        public static event Action<Ad> AdAvailable;
        public static event Action<Ad> AdStarted;
        public static event Action<AdResult> AdFinished;
#pragma warning restore CS0067
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;

        internal static void NotAvailable(AdFormat format) => AdNotAvailable?.Invoke(format);
        internal static void Fail(string description) => RequestFail?.Invoke(new RequestError(description));
    }

    public class Location
    {
        public double Long;
        public double Lat;
    }

    /// <summary>What the app tells Fyber about its player; kept as given.</summary>
    public static class User
    {
        public static bool? GdprConsent { get; private set; }
        public static string AppVersion { get; private set; }
        public static bool? Iap { get; private set; }
        public static Location Location { get; private set; }

        public static void SetGdprConsent(bool consent) => GdprConsent = consent;
        public static void SetAppVersion(string version) => AppVersion = version;
        public static void SetIap(bool iap) => Iap = iap;
        public static void SetLocation(Location location) => Location = location;
    }

    /// <summary>The SDK's own logging; only whether it is on is kept.</summary>
    public static class FyberLogger
    {
        public static bool LoggingEnabled { get; private set; }

        public static void EnableLogging(bool enable) => LoggingEnabled = enable;
    }

    public class Settings
    {
        public string AppId { get; internal set; }
        public string SecurityToken { get; internal set; }
        public string UserId { get; internal set; }
    }

    public class Fyber
    {
        public static Settings Current { get; private set; }

        readonly Settings m_Settings = new Settings();

        public static Fyber With(string appId)
        {
            var f = new Fyber();
            f.m_Settings.AppId = appId;
            return f;
        }

        public Fyber WithSecurityToken(string securityToken) { m_Settings.SecurityToken = securityToken; return this; }
        public Fyber WithUserId(string userId) { m_Settings.UserId = userId; return this; }
        public Fyber WithManualPrecaching() => this;

        public Settings Start()
        {
            Current = m_Settings;
            return m_Settings;
        }
    }

    public class OfferWallRequester
    {
        public readonly Dictionary<string, string> Parameters = new Dictionary<string, string>();
        public string PlacementId { get; private set; }
        public bool ClosesOnRedirect { get; private set; }
        public bool ShowsCloseButtonOnLoad { get; private set; }

        public static OfferWallRequester Create() => new OfferWallRequester();

        public OfferWallRequester CloseOnRedirect(bool shouldCloseOnRedirect) { ClosesOnRedirect = shouldCloseOnRedirect; return this; }
        public OfferWallRequester ShowCloseButtonOnLoad(bool showCloseButtonOnLoad) { ShowsCloseButtonOnLoad = showCloseButtonOnLoad; return this; }
        public OfferWallRequester AddParameter(string key, string value) { Parameters[key] = value; return this; }
        public OfferWallRequester WithPlacementId(string placementId) { PlacementId = placementId; return this; }

        /// <summary>No offer wall can be filled here: not started, a failed request; started, no ad.</summary>
        public void Request()
        {
            if (Fyber.Current == null)
            {
                FyberCallback.Fail("Fyber SDK not started");
                return;
            }
            FyberCallback.NotAvailable(AdFormat.OFFER_WALL);
        }
    }
}
