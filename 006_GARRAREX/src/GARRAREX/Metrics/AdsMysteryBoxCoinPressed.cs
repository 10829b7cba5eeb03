/*
 * Defines a metric event with no parameters, marking a press of the coin option in the mystery
 * box.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class AdsMysteryBoxCoinPressed : MetricEventContainer  
    {                                   
        public AdsMysteryBoxCoinPressed() : base(eventName:"ads_mystery_box_coin_pressed")  
        {                               

        }                               
    }
}
