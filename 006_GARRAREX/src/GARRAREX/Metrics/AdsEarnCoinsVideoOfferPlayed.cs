/*
 * Defines a metric event with no parameters of its own, identified only by the fixed event name
 * passed to the base container.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class AdsEarnCoinsVideoOfferPlayed : MetricEventContainer  
    {                                   
        public AdsEarnCoinsVideoOfferPlayed() : base(eventName:"ads_earn_coins_video_offer_played")  
        {                               

        }                               
    }
}
