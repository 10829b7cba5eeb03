/*
 * Configures an ads-video-started metric for the MysteryBox placement, using the enum name as both
 * name and rewarded type.
 */
using UnityEngine;
using Adverts;


namespace GARRAREX.Metrics.MysteryBox
{
    public class MysteryBoxAdsVideoStarted : BaseAdsVideoStarted
    {
        public MysteryBoxAdsVideoStarted()
        {
            this.SetName(ePlacementName.MysteryBox.ToString());
            this.SetRewardedType(ePlacementName.MysteryBox.ToString());
        }
    }
}
