/*
 * Configures an ads-video-finished metric for the EarnCoins placement, using the enum name as both
 * name and rewarded type.
 */
using UnityEngine;
using Adverts;


namespace GARRAREX.Metrics.EarnCoins
{
    public class EarnCoinsAdsVideoFinished : BaseAdsVideoFinished
    {
        public EarnCoinsAdsVideoFinished()
        {
            this.SetName(ePlacementName.EarnCoins.ToString());
            this.SetRewardedType(ePlacementName.EarnCoins.ToString());
        }
    }
}
