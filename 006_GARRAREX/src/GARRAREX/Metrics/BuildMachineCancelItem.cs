/*
 * Builds a metric event for cancelling an item on the build machine, carrying the item id, set at
 * construction and replaceable by the setter.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class BuildMachineCancelItem : MetricEventContainer  
    {                                   
        private string ItemId;
        public BuildMachineCancelItem SetItemId(string value)
        {
            ItemId = value;
            parameters["item_id"] = value;
            return this;
        }
        public BuildMachineCancelItem(string ItemId) : base(eventName:"build_machine_cancel_item")  
        {     
            SetItemId(ItemId);
        }                               
    }
}
