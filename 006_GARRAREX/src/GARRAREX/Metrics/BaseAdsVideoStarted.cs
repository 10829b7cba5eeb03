/*
 * Base for ad video started metrics; construction records the ad manager's current provider.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class BaseAdsVideoStarted : MetricEventContainer  
    {                                   
        private void SetProvider(string provider)
        {
            parameters["provider"] = provider;
        }
        /// <summary>
        /// These setters are public but return void, so unlike most setters here they cannot be
        /// chained.
        /// </summary>
        public void SetName(string name)
        {
            parameters["name"] = name;
        }
        public void SetRewardedType(string rewardedType)
        {
            parameters["rewarded_type"] = rewardedType;
        }
        public BaseAdsVideoStarted() : base(eventName:"ads_video_started")  
        {     
            SetProvider(Adverts.AdvertManager.Provider);
        }                               
    }
}
