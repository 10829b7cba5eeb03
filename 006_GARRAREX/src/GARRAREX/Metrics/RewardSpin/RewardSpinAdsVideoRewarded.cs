/*
 * Configures an ads-video-rewarded metric for the RewardSpin placement, with the enum name as name
 * and rewarded type and a reward of 1.
 */
using UnityEngine;
using Adverts;


namespace GARRAREX.Metrics.RewardSpin
{
    public class RewardSpinAdsVideoRewarded : BaseAdsVideoRewarded
    {
        public RewardSpinAdsVideoRewarded()
        {
            this.SetName(ePlacementName.RewardSpin.ToString());
            this.SetRewardedType(ePlacementName.RewardSpin.ToString());
            this.SetRewardedAmount(1);
        }
    }
}
