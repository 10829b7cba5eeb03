// Stand-in for the Tapjoy SDK (TapjoyUnity): it never connects (there is no Tapjoy service here), so placements fail
// their requests, no content shows and no currency is earned; it keeps the privacy settings it is given.
using System;

namespace TapjoyUnity
{
    public enum TJStatus { FALSE = 0, TRUE = 1, UNKNOWN = 2 }

    public class PlatformSupportException : Exception
    {
        public PlatformSupportException(string message) : base(message) { }
    }

    public class TJPrivacyPolicy
    {
        static readonly TJPrivacyPolicy s_Policy = new TJPrivacyPolicy();

        public static TJPrivacyPolicy GetPrivacyPolicy() => s_Policy;

        public TJStatus SubjectToGDPR { get; private set; } = TJStatus.UNKNOWN;
        public TJStatus BelowConsentAge { get; private set; } = TJStatus.UNKNOWN;
        public TJStatus UserConsent { get; private set; } = TJStatus.UNKNOWN;

        public void SetSubjectToGDPR(TJStatus status) => SubjectToGDPR = status;
        public void SetBelowConsentAge(TJStatus status) => BelowConsentAge = status;
        public void SetUserConsent(TJStatus status) => UserConsent = status;
    }

    public static class Tapjoy
    {
        public delegate void OnConnectSuccessHandler();
        public delegate void OnConnectFailedHandler(int code, string message);
        public delegate void OnSetUserIDSuccessHandler();
        public delegate void OnEarnedCurrencyHandler(string currencyName, int amount);
        public delegate void OnAwardCurrencyResponseHandler(string currencyName, int balance);
        public delegate void OnAwardCurrencyResponseFailureHandler(string errorMessage);

#pragma warning disable CS0067 // nothing connects, so nothing is earned or awarded
        public static event OnConnectSuccessHandler OnConnectSuccess;
        public static event OnSetUserIDSuccessHandler OnSetUserIDSuccess;
        public static event OnEarnedCurrencyHandler OnEarnedCurrency;
        public static event OnAwardCurrencyResponseHandler OnAwardCurrencyResponse;
        public static event OnAwardCurrencyResponseFailureHandler OnAwardCurrencyResponseFailure;
#pragma warning restore CS0067
        public static event OnConnectFailedHandler OnConnectFailed;

        public static bool IsConnected => false;

        /// <summary>
        /// The failure is raised at once, inside Connect and on the caller's thread, so
        /// OnConnectFailed handlers must be attached before the call; the real SDK reports the
        /// outcome of Connect later through its callbacks.
        /// </summary>
        public static bool Connect(string sdkKey)
        {
            OnConnectFailed?.Invoke(-1, "Tapjoy is not available");
            return false;
        }
    }

    public class TJPlacement
    {
        public delegate void OnRequestSuccessHandler(TJPlacement placement);
        public delegate void OnRequestFailureHandler(TJPlacement placement, string error);
        public delegate void OnContentReadyHandler(TJPlacement placement);
        public delegate void OnContentShowHandler(TJPlacement placement);
        public delegate void OnContentDismissHandler(TJPlacement placement);

#pragma warning disable CS0067 // no content is ever ready or shown
        public static event OnRequestSuccessHandler OnRequestSuccess;
        public static event OnContentReadyHandler OnContentReady;
        public static event OnContentShowHandler OnContentShow;
        public static event OnContentDismissHandler OnContentDismiss;
#pragma warning restore CS0067
        public static event OnRequestFailureHandler OnRequestFailure;

        readonly string m_Name;

        TJPlacement(string name)
        {
            m_Name = name;
        }

        public static TJPlacement CreatePlacement(string placementName) => new TJPlacement(placementName);

        public string GetName() => m_Name;

        /// <summary>The request fails: not connected.</summary>
        public void RequestContent() => OnRequestFailure?.Invoke(this, "Tapjoy is not connected");

        public bool IsContentReady() => false;
        public bool IsContentAvailable() => false;
        public void ShowContent() { }

        public override string ToString() => "TJPlacement(" + m_Name + ")";
    }
}
