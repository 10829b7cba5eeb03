/*
 * Configures an ads-video-started metric for the LevelUp placement, with the enum name as name and
 * rewarded type.
 */
using UnityEngine;
using Adverts;


namespace GARRAREX.Metrics.LevelUp
{
    public class LevelUpAdsVideoStarted : BaseAdsVideoStarted
    {
        public LevelUpAdsVideoStarted()
        {
            this.SetName(ePlacementName.LevelUp.ToString());
            this.SetRewardedType(ePlacementName.LevelUp.ToString());
        }
    }
}
