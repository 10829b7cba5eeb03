/*
 * Turns notifications about the current ad into at most one performance metric per loaded ad.
 * NotifyAdLoaded stores the ad info and clears the sent flag. NotifyAdSuccess and NotifyAdFailure
 * overwrite the final state and try to emit. NotifyAppClosing emits whatever state was last
 * recorded, so an ad still LOADED at shutdown reports LOADED. Every attempt is gated by the
 * AdvertMetricsConfig entry.
 */
using System.Collections;
using System.Collections.Generic;
using GARRAREX.Ads;
using static MaxSdkBase;
using Brivator.Utils;

namespace GARRAREX.Ads
{
   public class CAdManagerObserver
    {

        /// <summary>
        /// Read once at construction from the Android System WebView package and copied into every
        /// metric this instance sends.
        /// </summary>
        private string _chromeVersion;
        private readonly string _gameSessionID;
        private AdInfo _adInfo;
        private Adverts.Advert.eAdState _finalState;
        private ErrorInfo _errorInfo;
        private bool _sent;

        /// <summary>
        /// Re-evaluated on every emit. It is false once a metric has gone out for this ad, and
        /// false when the config entry or its "enabled" key is missing; otherwise it is the stored
        /// flag. A non-boolean "enabled" value makes the cast throw.
        /// </summary>
        private bool ShouldSend
        {
            get
            {
                if (_sent)
                {
                    LogService.Log($"CAdManagerObserver:ShouldSend=NO (sent already)");
                    return false;
                }
                Hashtable conf;
                if (Services.Configuration.GetValue("AdvertMetricsConfig", out conf))
                {
                    bool enabled = conf.Contains("enabled") && (bool)conf["enabled"];
                    LogService.Log($"CAdManagerObserver:enabled={enabled}");
                    return enabled;
                }
                LogService.Log($"CAdManagerObserver:enabled=false (no config found)");
                return false;
            }
        }

        public CAdManagerObserver(string gameSessionID)
        {
            _chromeVersion = DeviceServices.GETAppVersion("com.google.android.webview");
            _gameSessionID = gameSessionID;
        }

        public void NotifyAdLoaded(AdInfo adInfo)
        {
            _adInfo = adInfo;
            _finalState = Adverts.Advert.eAdState.LOADED;
            // Starts a new reporting cycle, so the next success, failure or app-closing call may
            // send again.
            _sent = false;
            if (adInfo != null)
            {
                LogService.Log($"CAdManagerObserver:NotifyAdLoaded, {adInfo.ToString()} ");
            }
        }

        public void NotifyAdSuccess(AdInfo adInfo, Adverts.Advert.eAdState adState)
        {
            if (adInfo != null)
            {
                LogService.Log($"CAdManagerObserver:NotifyAdSuccess, {adInfo} ");
            }
            // A null argument keeps the info captured at load, so a success reported without info
            // still carries the loaded ad's details.
            _adInfo = adInfo ?? _adInfo;
            _errorInfo = null;
            _finalState = adState;
            EmitState();
        }

        public void NotifyAdFailure(AdInfo adInfo, ErrorInfo errorInfo, Adverts.Advert.eAdState adState)
        {
            if (adInfo != null)
            {
                LogService.Log($"CAdManagerObserver:NotifyAdFailure, {adInfo} ");
            }
            _adInfo = adInfo ?? _adInfo;
            _errorInfo = errorInfo;
            _finalState = adState;
            EmitState(withError: true);
        }

        public void NotifyAppClosing()
        {
            // Uses the stored state without error info. If a success or failure has already been
            // sent for this ad, ShouldSend blocks a second metric.
            EmitState();
        }

        private void EmitState(bool withError = false)
        {
            if (ShouldSend)
            {
                var metric = new CAdPerformanceMetricTracker
                {
                    ChomeVersion = _chromeVersion,
                    FinalState = _finalState.ToString(),
                    AdInfo = _adInfo,
                    ErrorInfo = withError ? _errorInfo : null
                };
                metric.Send();
                LogService.Log($"CAdManagerObserver:Sending:{UnityEngine.JsonUtility.ToJson(metric)}");
                // Set only after a send, so a notification suppressed by config leaves later
                // notifications able to report.
                _sent = true;
            }
        }

        /// <summary>
        /// Builds a metric from fixed test values and sends it directly, skipping the config gate
        /// and leaving the sent flag untouched.
        /// </summary>
        public void SendTestEvent()
        {
            var metric = new CAdPerformanceMetricTracker
            {
                ChomeVersion = "1.2.3.4",
                FinalState = Adverts.Advert.eAdState.FINISHED.ToString(),
                AdInfo = new AdInfo(new Dictionary<string, object>
                {
                    { "adUnitId", "TESTUNITID" },
                    { "adFormat", "TEST" },
                    { "networkName", "TESTNET" },
                    { "networkPlacement", "TESTPLACEMENT" },
                    { "creativeId", "TESTCREATEIVEID" },
                    { "placement", "TEST_PLACEMENT" },
                    { "revenue", -1 },
                    { "dspName", "TESTDISPLAYNAME" }
                }),
                ErrorInfo = new ErrorInfo(new Dictionary<string, object>
                {
                    { "errorCode", "0" },
                    { "errorMessage", "NOERROR" },
                    { "mediatedNetworkErrorCode", "0" },
                    { "mediatedNetworkErrorMessage", "NOERROR" },
                    { "adLoadFailureInfo", "NOFAIL" }
                })
            };
            metric.Send();
            LogService.Log($"CAdManagerObserver: Sending test ad performance metric");
        }
    }
}
