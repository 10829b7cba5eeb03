/*
 * Builds a metric event for using a speed token on the build machine, recording whether it
 * succeeded and the boost type; both are set at construction through chainable setters.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class BuildMachineSpeedTokenUsed : MetricEventContainer  
    {                                   
        private bool Success;
        private string BoostType;
        public BuildMachineSpeedTokenUsed SetSuccess(bool value)
        {
            Success = value;
            parameters["success"] = value;
            return this;
        }
        public BuildMachineSpeedTokenUsed SetBoostType(string value)
        {
            BoostType = value;
            parameters["boost_type"] = value;
            return this;
        }
        /// <summary>
        /// Both values are recorded even when Success is false.
        /// </summary>
        public BuildMachineSpeedTokenUsed(bool Success, string BoostType) : base(eventName:"build_machine_speed_token_used")  
        {     
            SetSuccess(Success);
            SetBoostType(BoostType);
        }                               
    }
}
