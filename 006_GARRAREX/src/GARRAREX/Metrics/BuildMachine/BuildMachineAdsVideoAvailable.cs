/*
 * Configures an ads-video-available metric for the BuildMachine placement, using that enum name as
 * both its name and its rewarded type.
 */
using UnityEngine;
using Adverts;


namespace GARRAREX.Metrics.BuildMachine
{
    public class BuildMachineAdsVideoAvailable : BaseAdsVideoAvailable
    {
        public BuildMachineAdsVideoAvailable()
        {
            this.SetName(ePlacementName.BuildMachine.ToString());
            this.SetRewardedType(ePlacementName.BuildMachine.ToString());
        }
    }
}
