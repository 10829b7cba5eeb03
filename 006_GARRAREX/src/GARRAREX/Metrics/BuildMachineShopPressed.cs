/*
 * Defines a metric event with no parameters, marking a press of the build machine shop.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class BuildMachineShopPressed : MetricEventContainer  
    {                                   
        public BuildMachineShopPressed() : base(eventName:"build_machine_shop_pressed")  
        {                               

        }                               
    }
}
