/*
 * Builds a metric event for a press on the coin-earning video offer, carrying the reward type and
 * amount as parameters through chainable setters.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class AdsEarnCoinsVideoOfferPressed : MetricEventContainer  
    {                                   
        private string RewardedType;
        private long RewardedAmount;
        public AdsEarnCoinsVideoOfferPressed SetRewardedType(string value)
        {
            RewardedType = value;
            parameters["rewarded_type"] = value;
            return this;
        }
        public AdsEarnCoinsVideoOfferPressed SetRewardedAmount(long value)
        {
            RewardedAmount = value;
            parameters["rewarded_amount"] = value;
            return this;
        }
        /// <summary>
        /// Runs both setters so both parameter entries exist as soon as the object is built; later
        /// chained calls can replace either value.
        /// </summary>
        public AdsEarnCoinsVideoOfferPressed(string RewardedType, long RewardedAmount) : base(eventName:"ads_earn_coins_video_offer_pressed")  
        {     
            SetRewardedType(RewardedType);
            SetRewardedAmount(RewardedAmount);
        }                               
    }
}
