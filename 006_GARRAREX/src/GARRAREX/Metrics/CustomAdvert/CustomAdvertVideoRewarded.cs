/*
 * An ads-video-rewarded metric for a placement and rewarded type chosen by the caller, with a
 * reward amount that defaults to 1 when omitted. The constructor is private, so the static Send
 * builds the instance and sends it immediately.
 */
using UnityEngine;


namespace GARRAREX.Metrics.CustomAdvert
{
    public class CustomAdvertVideoRewarded : BaseAdsVideoRewarded
    {
        private CustomAdvertVideoRewarded(string placementName, string rewardedType, int rewardedAmount = 1)
        {
            this.SetName(placementName);
            this.SetRewardedType(rewardedType);
            this.SetRewardedAmount(rewardedAmount);
        }

        public static void Send(string placementName, string rewardedType, int rewardedAmount = 1)
        {
            new CustomAdvertVideoRewarded(placementName, rewardedType, rewardedAmount).Send();
        }
    }
}
