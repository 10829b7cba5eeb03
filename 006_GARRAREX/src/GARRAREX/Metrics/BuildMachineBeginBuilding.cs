/*
 * Builds a metric event for starting a build on the build machine, carrying the item id, which the
 * constructor sets and the chained setter can replace.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class BuildMachineBeginBuilding : MetricEventContainer  
    {                                   
        private string ItemId;
        public BuildMachineBeginBuilding SetItemId(string value)
        {
            ItemId = value;
            parameters["item_id"] = value;
            return this;
        }
        public BuildMachineBeginBuilding(string ItemId) : base(eventName:"build_machine_begin_building")  
        {     
            SetItemId(ItemId);
        }                               
    }
}
