/*
 * Builds a metric event for an action taken on an animation in search results, carrying a search
 * id, animation id, favourite flag, action and area id, all set at construction through chainable
 * setters.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class AnimationSearchActions : MetricEventContainer  
    {                                   
        private string SearchId;
        private string CategorySelected;
        private bool Favourite;
        private string AnimationId;
        private string Action;
        private int AreaId;
        public AnimationSearchActions SetSearchId(string value)
        {
            SearchId = value;
            parameters["search_id"] = value;
            return this;
        }
        /// <summary>
        /// The constructor does not call this, so the "category_selected" key appears only when a
        /// caller chains it afterwards.
        /// </summary>
        public AnimationSearchActions SetCategorySelected(string value)
        {
            CategorySelected = value;
            parameters["category_selected"] = value;
            return this;
        }
        public AnimationSearchActions SetFavourite(bool value)
        {
            Favourite = value;
            parameters["favourite"] = value;
            return this;
        }
        public AnimationSearchActions SetAnimationId(string value)
        {
            AnimationId = value;
            parameters["animation_id"] = value;
            return this;
        }
        public AnimationSearchActions SetAction(string value)
        {
            Action = value;
            parameters["action"] = value;
            return this;
        }
        public AnimationSearchActions SetAreaId(int value)
        {
            AreaId = value;
            parameters["area_id"] = value;
            return this;
        }
        /// <summary>
        /// SearchId and AnimationId are both strings, so swapping them at the call site compiles
        /// and records each value under the other's key.
        /// </summary>
        public AnimationSearchActions(string SearchId, string AnimationId, bool Favourite, string Action, int AreaId) : base(eventName:"animation_search_actions")  
        {     
            SetSearchId(SearchId);
            SetAnimationId(AnimationId);
            SetFavourite(Favourite);
            SetAction(Action);
            SetAreaId(AreaId);
        }                               
    }
}
