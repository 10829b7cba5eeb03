using System.Collections.Generic;

namespace GARRAREX.Metrics
{
    /// <summary>
    /// Metric events of the player's interactions with a room's features.
    /// </summary>
    public static class Interaction
    {
        /// <summary>
        /// Station-stop event: the station session that ended and why ("ABANDONED", …). Only what
        /// is set through the optional map or the setters is sent.
        /// </summary>
        public class AvaBeatsStationStop : MetricEventContainer
        {
            public AvaBeatsStationStop(Dictionary<string, object> parameters = null) : base(eventName: "avabeats_station_stop", parameters)
            {
            }

            public AvaBeatsStationStop SetStationSessionID(string stationSessionGUID)
            {
                parameters["station_session_id"] = stationSessionGUID;
                return this;
            }

            public AvaBeatsStationStop SetReason(string reason)
            {
                parameters["reason"] = reason;
                return this;
            }
        }
    }
}
