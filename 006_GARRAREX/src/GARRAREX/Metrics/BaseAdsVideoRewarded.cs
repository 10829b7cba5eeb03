/*
 * Base for rewarded ad video metrics. The protected constructor records the ad manager's current
 * provider; public chained setters fill name, reward type and amount, and SetProvider can
 * overwrite the provider taken at construction.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class BaseAdsVideoRewarded : MetricEventContainer  
    {                                   
        private string Provider;
        private string Name;
        private string RewardedType;
        private long RewardedAmount;
        public BaseAdsVideoRewarded SetProvider(string value)
        {
            Provider = value;
            parameters["provider"] = value;
            return this;
        }
        public BaseAdsVideoRewarded SetName(string value)
        {
            Name = value;
            parameters["name"] = value;
            return this;
        }
        public BaseAdsVideoRewarded SetRewardedType(string value)
        {
            RewardedType = value;
            parameters["rewarded_type"] = value;
            return this;
        }
        public BaseAdsVideoRewarded SetRewardedAmount(long value)
        {
            RewardedAmount = value;
            parameters["rewarded_amount"] = value;
            return this;
        }
        /// <summary>
        /// The provider is read once, when the object is built, so a later provider change shows up
        /// only if SetProvider is called.
        /// </summary>
        protected BaseAdsVideoRewarded() : base(eventName:"ads_video_rewarded")  
        {     
            SetProvider(Adverts.AdvertManager.Provider);
        }                               
    }
}
