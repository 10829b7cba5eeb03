/*
 * Builds a metric event recording that a rewarded video granted its reward, carrying a name, the
 * reward type and the reward amount.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class AdsVideoRewardedReceivedReward : MetricEventContainer  
    {                                   
        private string Name;
        private string RewardedType;
        /// <summary>
        /// Held as a long, so reward counts beyond the 32-bit int range still fit.
        /// </summary>
        private long RewardedAmount;
        public AdsVideoRewardedReceivedReward SetName(string value)
        {
            Name = value;
            parameters["name"] = value;
            return this;
        }
        public AdsVideoRewardedReceivedReward SetRewardedType(string value)
        {
            RewardedType = value;
            parameters["rewarded_type"] = value;
            return this;
        }
        public AdsVideoRewardedReceivedReward SetRewardedAmount(long value)
        {
            RewardedAmount = value;
            parameters["rewarded_amount"] = value;
            return this;
        }
        /// <summary>
        /// The constructor's parameters share names with the private fields and shadow them inside
        /// this body; the setters are what assign the fields.
        /// </summary>
        public AdsVideoRewardedReceivedReward(string Name, string RewardedType, long RewardedAmount) : base(eventName:"ads_video_rewarded_received_reward")  
        {     
            SetName(Name);
            SetRewardedType(RewardedType);
            SetRewardedAmount(RewardedAmount);
        }                               
    }
}
