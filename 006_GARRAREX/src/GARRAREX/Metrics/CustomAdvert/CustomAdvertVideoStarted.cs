/*
 * An ads-video-started metric for a placement and rewarded type chosen by the caller. The
 * constructor is private, so callers use the static Send, which builds an instance and sends it at
 * once.
 */
using UnityEngine;


namespace GARRAREX.Metrics.CustomAdvert
{
    public class CustomAdvertVideoStarted : BaseAdsVideoStarted
    {
        private CustomAdvertVideoStarted(string placementName, string rewardedType)
        {
            this.SetName(placementName);
            this.SetRewardedType(rewardedType);
        }

        public static void Send(string placementName, string rewardedType)
        {
            new CustomAdvertVideoStarted(placementName, rewardedType).Send();
        }
    }
}
