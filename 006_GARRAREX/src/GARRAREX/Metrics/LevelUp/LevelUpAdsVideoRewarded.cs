/*
 * Configures an ads-video-rewarded metric for the LevelUp placement, with the enum name as name
 * and rewarded type and a reward of 1.
 */
using UnityEngine;
using Adverts;


namespace GARRAREX.Metrics.LevelUp
{
    public class LevelUpAdsVideoRewarded : BaseAdsVideoRewarded
    {
        public LevelUpAdsVideoRewarded()
        {
            this.SetName(ePlacementName.LevelUp.ToString());
            this.SetRewardedType(ePlacementName.LevelUp.ToString());
            this.SetRewardedAmount(1);
        }
    }
}
