using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Adverts
{
    /// <summary>
    /// The AppLovin ad unit ids of this platform, from the configuration's "AppLovin_AdUnits"
    /// entry ({"interstitial": {"android": id, "ios": id}, "rewarded": {…}}). An id the
    /// configuration does not give is empty, which the adverts treat as no ad unit.
    /// </summary>
    public static class PlacementIdFinder
    {
        private const string CONFIG_KEY = "AppLovin_AdUnits";

        public static string FindInterstitialAdUnit()
        {
            return Find("interstitial");
        }

        public static string FindRewardedAdUnit()
        {
            return Find("rewarded");
        }

        private static string Find(string adType)
        {
            string platform = Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";
            if (Services.Ref.Configuration.Exists &&
                Services.Configuration.GetValue(CONFIG_KEY, out Dictionary<string, object> units) &&
                units.GetValidEntry(adType, out Dictionary<string, object> ids) &&
                ids.GetValidEntry(platform, out string id))
            {
                return id;
            }
            return string.Empty;
        }
    }
}
