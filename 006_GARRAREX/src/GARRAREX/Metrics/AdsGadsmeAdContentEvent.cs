/*
 * Builds a metric event for ad content with an inner event name, an area id and a scene asset
 * path, each stored in a private field and in the parameter map.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class AdsGadsmeAdContentEvent : MetricEventContainer  
    {                                   
        private string EventName;
        private int AreaId;
        private string SceneAssetPath;
        public AdsGadsmeAdContentEvent SetEventName(string value)
        {
            EventName = value;
            // The inner event name goes under the "event_name" key; the metric's own name stays
            // the fixed string given to the base constructor.
            parameters["event_name"] = value;
            return this;
        }
        public AdsGadsmeAdContentEvent SetAreaId(int value)
        {
            AreaId = value;
            parameters["area_id"] = value;
            return this;
        }
        public AdsGadsmeAdContentEvent SetSceneAssetPath(string value)
        {
            SceneAssetPath = value;
            parameters["scene_asset_path"] = value;
            return this;
        }
        public AdsGadsmeAdContentEvent(string eventName, int areaId, string sceneAssetPath) : base(eventName:"ads_gadsme_ad_content_event")  
        {     
            // The setters run in a different order from the arguments, but each writes only its
            // own key, so the resulting parameters are the same.
            SetAreaId(areaId);
            SetSceneAssetPath(sceneAssetPath);
            SetEventName(eventName);
        }                               
    }
}
