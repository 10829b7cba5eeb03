/*
 * Configures an ads-video-rewarded metric for the BuildMachine placement, with the enum name as
 * name and rewarded type and a reward amount of 1.
 */
using UnityEngine;
using Adverts;


namespace GARRAREX.Metrics.BuildMachine
{
    public class BuildMachineAdsVideoRewarded : BaseAdsVideoRewarded
    {
        public BuildMachineAdsVideoRewarded()
        {
            this.SetName(ePlacementName.BuildMachine.ToString());
            this.SetRewardedType(ePlacementName.BuildMachine.ToString());
            this.SetRewardedAmount(1);
        }
    }
}
