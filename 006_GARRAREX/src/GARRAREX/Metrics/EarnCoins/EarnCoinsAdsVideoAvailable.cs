/*
 * Configures an ads-video-available metric for the EarnCoins placement, using the enum name as
 * both name and rewarded type.
 */
using UnityEngine;
using Adverts;


namespace GARRAREX.Metrics.EarnCoins
{
    public class EarnCoinsAdsVideoAvailable : BaseAdsVideoAvailable
    {
        public EarnCoinsAdsVideoAvailable()
        {
            this.SetName(ePlacementName.EarnCoins.ToString());
            this.SetRewardedType(ePlacementName.EarnCoins.ToString());
        }
    }
}
