/*
 * Builds a metric event carrying one nested dictionary under "raw_json". No key is set until
 * SetRawJson is called, and it stores the caller's dictionary by reference, not a copy.
 */
using System.Collections.Generic;
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class BenthosBenthosEvent : MetricEventContainer  
    {                                   
        private Dictionary<string, object> RawJson;
        public BenthosBenthosEvent SetRawJson(Dictionary<string, object> value)
        {
            RawJson = value;
            parameters["raw_json"] = value;
            return this;
        }
        public BenthosBenthosEvent() : base(eventName:"benthos_benthos_event")  
        {                               

        }                               
    }
}
