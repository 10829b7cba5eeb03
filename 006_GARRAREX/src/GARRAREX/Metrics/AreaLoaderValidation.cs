/*
 * Builds a metric event for area loader validation with a single area string, set by the
 * constructor and replaceable through the chained setter.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class AreaLoaderValidation : MetricEventContainer  
    {                                   
        private string Area;
        public AreaLoaderValidation SetArea(string value)
        {
            Area = value;
            parameters["area"] = value;
            return this;
        }
        public AreaLoaderValidation(string Area) : base(eventName:"area_loader_validation")  
        {     
            SetArea(Area);
        }                               
    }
}
