/*
 * Configures an ads-video-rewarded metric for the EarnCoins placement, with the enum name as name
 * and rewarded type and a reward of 1.
 */
using UnityEngine;
using Adverts;


namespace GARRAREX.Metrics.EarnCoins
{
    public class EarnCoinsAdsVideoRewarded : BaseAdsVideoRewarded
    {
        public EarnCoinsAdsVideoRewarded()
        {
            this.SetName(ePlacementName.EarnCoins.ToString());
            this.SetRewardedType(ePlacementName.EarnCoins.ToString());
            this.SetRewardedAmount(1);
        }
    }
}
