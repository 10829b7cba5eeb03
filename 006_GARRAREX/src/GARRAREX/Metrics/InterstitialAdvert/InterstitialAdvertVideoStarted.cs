/*
 * Configures an ads-video-started metric for the Interstitial placement, using that enum name as
 * both its name and its rewarded type.
 */
using UnityEngine;
using Adverts;


namespace GARRAREX.Metrics.InterstitialAdvert
{
    public class InterstitialAdvertVideoStarted : BaseAdsVideoStarted
    {
        public InterstitialAdvertVideoStarted()
        {
            this.SetName(ePlacementName.Interstitial.ToString());
            this.SetRewardedType(ePlacementName.Interstitial.ToString());
        }
    }
}
