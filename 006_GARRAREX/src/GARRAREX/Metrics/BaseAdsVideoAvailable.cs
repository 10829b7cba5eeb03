/*
 * Base for ad video availability metrics: construction records the ad manager's current provider,
 * and protected setters let subclasses add a name and a rewarded type.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class BaseAdsVideoAvailable : MetricEventContainer  
    {                                   
        private void SetProvider(string provider)
        {
            parameters["provider"] = provider;
        }
        protected void SetName(string name)
        {
            parameters["name"] = name;
        }
        protected void SetRewardedType(string rewardedType)
        {
            parameters["rewarded_type"] = rewardedType;
        }
        /// <summary>
        /// Protected, so only subclasses can create this event.
        /// </summary>
        protected BaseAdsVideoAvailable() : base(eventName:"ads_video_available")  
        {     
            SetProvider(Adverts.AdvertManager.Provider);
        }                               
    }
}
