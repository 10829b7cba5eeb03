/*
 * Configures an ads-video-available metric for the RewardSpin placement, using the enum name as
 * both name and rewarded type.
 */
using UnityEngine;
using Adverts;


namespace GARRAREX.Metrics.RewardSpin
{
    public class RewardSpinAdsVideoAvailable : BaseAdsVideoAvailable
    {
        public RewardSpinAdsVideoAvailable()
        {
            this.SetName(ePlacementName.RewardSpin.ToString());
            this.SetRewardedType(ePlacementName.RewardSpin.ToString());
        }
    }
}
