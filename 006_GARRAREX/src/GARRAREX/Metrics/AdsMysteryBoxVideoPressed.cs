/*
 * Defines a metric event with no parameters, marking a press of the video option in the mystery
 * box.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class AdsMysteryBoxVideoPressed : MetricEventContainer  
    {                                   
        public AdsMysteryBoxVideoPressed() : base(eventName:"ads_mystery_box_video_pressed")  
        {                               

        }                               
    }
}
