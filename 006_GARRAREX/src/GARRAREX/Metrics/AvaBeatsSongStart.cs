/*
 * Builds a metric event for a song starting on a music station, optionally seeded with a parameter
 * map passed to the base. Its setters write only to the map and keep no private fields, and the
 * constructor sets nothing, so every key comes from the seed map or from the caller's chain of
 * setters.
 */
using System.Collections.Generic;
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class AvaBeatsSongStart : MetricEventContainer  
    {                                   
        /// <summary>
        /// Passing a map lets callers pre-fill keys; later setters assign the same key names again.
        /// </summary>
        public AvaBeatsSongStart(Dictionary<string, object> parameters = null) : base(eventName:"avabeats_song_start", parameters)  
        {                               
                                        
        }                               
                                        
        // StationSessionID             
        public AvaBeatsSongStart SetStationSessionID(string stationSessionGUID)
        {
            parameters["station_session_id"] = stationSessionGUID;
            return this;
        }
        public AvaBeatsSongStart SetStationID(string stationID)
        {
            parameters["station_id"] = stationID;
            return this;
        }
        public AvaBeatsSongStart SetSongID(string songID)
        {
            parameters["song_id"] = songID;
            return this;
        }
        public AvaBeatsSongStart SetSong(string songName)
        {
            parameters["song_name"] = songName;
            return this;
        }
        public AvaBeatsSongStart SetArtistID(string ID)
        {
            parameters["artist_id"] = ID;
            return this;
        }
            
        public AvaBeatsSongStart SetArtist(string artist)
        {
            parameters["artist_name"] = artist;
            return this;
        }
    }
}
