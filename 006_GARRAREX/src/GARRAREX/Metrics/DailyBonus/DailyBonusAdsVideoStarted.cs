/*
 * Configures an ads-video-started metric for the DailyBonus placement, using the enum name as both
 * name and rewarded type.
 */
using UnityEngine;
using Adverts;


namespace GARRAREX.Metrics.DailyBonus
{
    public class DailyBonusAdsVideoStarted : BaseAdsVideoStarted
    {
        public DailyBonusAdsVideoStarted()
        {
            this.SetName(ePlacementName.DailyBonus.ToString());
            this.SetRewardedType(ePlacementName.DailyBonus.ToString());
        }
    }
}
