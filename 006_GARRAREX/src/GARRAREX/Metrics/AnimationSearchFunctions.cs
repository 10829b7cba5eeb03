/*
 * Builds a metric event describing an animation search: its id, the term, whether filters were
 * opened, how many results came back, and the area. The constructor sets five of the six
 * parameters; filters used is added only by chaining SetFiltersUsed afterwards.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class AnimationSearchFunctions : MetricEventContainer  
    {                                   
        private string SearchId;
        private string SearchTerm;
        private bool FiltersOpened;
        private string FiltersUsed;
        private int NumberOfResults;
        private int AreaId;
        public AnimationSearchFunctions SetSearchId(string value)
        {
            SearchId = value;
            parameters["search_id"] = value;
            return this;
        }
        public AnimationSearchFunctions SetSearchTerm(string value)
        {
            SearchTerm = value;
            parameters["search_term"] = value;
            return this;
        }
        public AnimationSearchFunctions SetFiltersOpened(bool value)
        {
            FiltersOpened = value;
            parameters["filters_opened"] = value;
            return this;
        }
        /// <summary>
        /// Takes the filters as one string, so several filters must be combined by the caller
        /// before this call.
        /// </summary>
        public AnimationSearchFunctions SetFiltersUsed(string value)
        {
            FiltersUsed = value;
            parameters["filters_used"] = value;
            return this;
        }
        public AnimationSearchFunctions SetNumberOfResults(int value)
        {
            NumberOfResults = value;
            parameters["number_of_results"] = value;
            return this;
        }
        public AnimationSearchFunctions SetAreaId(int value)
        {
            AreaId = value;
            parameters["area_id"] = value;
            return this;
        }
        /// <summary>
        /// SearchId and SearchTerm are both strings; passing them in the wrong order compiles and
        /// records each under the other's key.
        /// </summary>
        public AnimationSearchFunctions(string SearchId, string SearchTerm, bool FiltersOpened, int NumberOfResults, int areaId) : base(eventName:"animation_search_functions")  
        {     
            SetSearchId(SearchId);
            SetSearchTerm(SearchTerm);
            SetFiltersOpened(FiltersOpened);
            SetNumberOfResults(NumberOfResults);
            SetAreaId(areaId);
        }                               
    }
}
