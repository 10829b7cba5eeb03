using System.Collections;
using GARRAREX;
using GARRAREX.Metrics;
using GARRAREX.Reward.Wheel;
using static GARRAREX.Services;
using UnityEngine;

namespace DeepLinking.Routing
{
    /// <summary>
    /// This handler is used to handle spinner deeplinks of the form:
    /// avakinlife://spinner/<scope>/...
    ///
    /// The scope segment is parsed into a reward wheel scope, falling back to Login.
    /// </summary>
    public class SpinnerHandler : IRouteHandler
    {
        public string Route
        {
            get { return "spinner"; }
        }

        /// <summary>
        /// Reset does not restore this. A rejected link leaves the previous scope in place.
        /// </summary>
        private eScope scope = eScope.Login;

        /// <summary>
        /// Push/Enter the Reward Wheel state, or enter the frontend if no wheel config exists
        /// </summary>
        public IEnumerator EnterCoroutine()
        {
            yield return null;
            
            // When the scope has no wheel config, the frontend is entered with the deep link
            // travel context.
            if (Services.RewardWheelManager.GetConfig(scope) != null)
            {
                State_RewardWheel.AttachSpinnerData data = new(scope, RewardWheelMetrics.eLocation.Deeplink);
                Services.GameStateManager.Push<State_RewardWheel>(data);
            }
            else
            {
                TravelIntentUtils.CurrentContext = TravelIntentUtils.Context.deep_link;
                Services.Main.EnterFrontend();
            }
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Ignore any paths we don't need.
        /// </summary>
        /// <param name="lPathSegments"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool LoadParametersofURL(string[] lPathSegments, string url)
        {
            // A scope segment is required, so "spinner" alone is rejected.
            if (lPathSegments is not { Length: > 1 })
                return false;

            // attempt to convert the first segment into a wheel scope
            if (!eScope.TryParse(lPathSegments[1], out scope)) 
            { scope = eScope.Login; }
            
            return true;
        }
    }
}
