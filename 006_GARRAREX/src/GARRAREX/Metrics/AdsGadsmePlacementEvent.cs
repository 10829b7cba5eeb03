/*
 * Builds a metric event describing an ad placement: an inner event name, the area and scene it
 * sits in, its placement id, whether clicks are enabled and a fallback texture. Each setter stores
 * the value in a private field and in the parameter map, then returns the instance so calls can be
 * chained after construction to replace a value.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class AdsGadsmePlacementEvent : MetricEventContainer  
    {                                   
        private string EventName;
        private int AreaId;
        private string SceneAssetPath;
        private string PlacementID;
        private bool ClickInteractionEnabled;
        private string FallbackTexture;
        public AdsGadsmePlacementEvent SetEventName(string value)
        {
            EventName = value;
            parameters["event_name"] = value;
            return this;
        }
        public AdsGadsmePlacementEvent SetAreaId(int value)
        {
            AreaId = value;
            parameters["area_id"] = value;
            return this;
        }
        public AdsGadsmePlacementEvent SetSceneAssetPath(string value)
        {
            SceneAssetPath = value;
            parameters["scene_asset_path"] = value;
            return this;
        }
        public AdsGadsmePlacementEvent SetPlacementID(string value)
        {
            PlacementID = value;
            parameters["placement_id"] = value;
            return this;
        }
        public AdsGadsmePlacementEvent SetClickInteractionEnabled(bool value)
        {
            ClickInteractionEnabled = value;
            // The flag goes into the map as a bool, not as text.
            parameters["click_interaction_enabled"] = value;
            return this;
        }
        public AdsGadsmePlacementEvent SetFallbackTexture(string value)
        {
            FallbackTexture = value;
            parameters["fallback_texture"] = value;
            return this;
        }
        /// <summary>
        /// All six setters run here, so a newly built event already has all six keys; null strings
        /// are stored as given, with no substitution.
        /// </summary>
        public AdsGadsmePlacementEvent(string eventName, int areaId, string sceneAssetPath, string placementId, bool clickInteractionEnabled, string fallbackTexture) : base(eventName:"ads_gadsme_placement_event")  
        {     
            SetEventName(eventName);
            SetAreaId(areaId);
            SetSceneAssetPath(sceneAssetPath);
            SetPlacementID(placementId);
            SetClickInteractionEnabled(clickInteractionEnabled);
            SetFallbackTexture(fallbackTexture);
        }                               
    }
}
