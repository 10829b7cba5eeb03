/*
 * Builds a metric event for a music station starting, optionally seeded with a parameter map
 * passed to the base; setters write straight to the map with no backing fields and return the
 * instance for chaining.
 */
using System.Collections.Generic;
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class AvaBeatsStationStart : MetricEventContainer  
    {                                   
        public AvaBeatsStationStart(Dictionary<string, object> parameters = null) : base(eventName:"avabeats_station_start", parameters)  
        {                               
                                        
        }         

        public AvaBeatsStationStart SetItemId(string itemID)
        {
            parameters["item_id"] = itemID;
            return this;
        }
                                
        public AvaBeatsStationStart SetStationSessionID(string stationSessionGUID)
        {
            parameters["station_session_id"] = stationSessionGUID;
            return this;
        }
        /// <summary>
        /// The argument is named as a playlist id but is written under the "station_id" key.
        /// </summary>
        public AvaBeatsStationStart SetStation(string playlistID)
        {
            parameters["station_id"] = playlistID;
            return this;
        }
        public AvaBeatsStationStart SetAssetPath(string sceneAsssetPath)
        {
            parameters["scene_asset_path"] = sceneAsssetPath;
            return this;
        }
        /// <summary>
        /// Area id is a long here, whereas the other events in this folder take it as an int.
        /// </summary>
        public AvaBeatsStationStart SetAreaID(long areaID)
        {
            parameters["area_id"] = areaID;
            return this;
        }
    }
}
