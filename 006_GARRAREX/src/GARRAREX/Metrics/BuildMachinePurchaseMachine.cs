/*
 * Builds a metric event for buying a build machine, recording the slot as a long under
 * "machine_slot"; the constructor sets it and the setter can replace it.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class BuildMachinePurchaseMachine : MetricEventContainer  
    {                                   
        private long MachineSlot;
        public BuildMachinePurchaseMachine SetMachineSlot(long value)
        {
            MachineSlot = value;
            parameters["machine_slot"] = value;
            return this;
        }
        public BuildMachinePurchaseMachine(long MachineSlot) : base(eventName:"build_machine_purchase_machine")  
        {     
            SetMachineSlot(MachineSlot);
        }                               
    }
}
