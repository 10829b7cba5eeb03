/*
 * Base for ad video finished metrics: construction records the ad manager's current provider, and
 * protected setters let subclasses add a name and a rewarded type.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class BaseAdsVideoFinished : MetricEventContainer  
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
        /// Public, so this event can also be created directly, with only the provider set.
        /// </summary>
        public BaseAdsVideoFinished() : base(eventName:"ads_video_finished")  
        {     
            SetProvider(Adverts.AdvertManager.Provider);
        }                               
    }
}
