/*
 * Configures an ads-video-rewarded metric for the MysteryBox placement, with the enum name as name
 * and rewarded type and a reward of 1.
 */
using UnityEngine;
using Adverts;


namespace GARRAREX.Metrics.MysteryBox
{
    public class MysteryBoxAdsVideoRewarded : BaseAdsVideoRewarded
    {
        public MysteryBoxAdsVideoRewarded()
        {
            this.SetName(ePlacementName.MysteryBox.ToString());
            this.SetRewardedType(ePlacementName.MysteryBox.ToString());
            this.SetRewardedAmount(1);
        }
    }
}
