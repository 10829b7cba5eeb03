/*
 * Builds a metric event for collecting a finished item from the build machine, carrying the item
 * id, set at construction and replaceable by the setter.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class BuildMachineCollectItem : MetricEventContainer  
    {                                   
        private string ItemId;
        public BuildMachineCollectItem SetItemId(string value)
        {
            ItemId = value;
            parameters["item_id"] = value;
            return this;
        }
        public BuildMachineCollectItem(string ItemId) : base(eventName:"build_machine_collect_item")  
        {     
            SetItemId(ItemId);
        }                               
    }
}
