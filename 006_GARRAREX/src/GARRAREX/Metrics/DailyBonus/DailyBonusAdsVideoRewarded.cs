/*
 * Configures an ads-video-rewarded metric for the DailyBonus placement, with the enum name as name
 * and rewarded type and a reward of 1.
 */
using UnityEngine;
using Adverts;


namespace GARRAREX.Metrics.DailyBonus
{
    public class DailyBonusAdsVideoRewarded : BaseAdsVideoRewarded
    {
        public DailyBonusAdsVideoRewarded()
        {
            this.SetName(ePlacementName.DailyBonus.ToString());
            this.SetRewardedType(ePlacementName.DailyBonus.ToString());
            this.SetRewardedAmount(1);
        }
    }
}
