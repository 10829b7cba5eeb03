/*
 * Builds a core client heartbeat metric naming where the user is, as a location type and a
 * location value, both set at construction.
 */
namespace GARRAREX.Metrics
{
    public class ClientHeartbeat : CoreClient
    {
        private string LocationType;
        private string Location;

        public ClientHeartbeat SetLocationType(string value)
        {
            LocationType = value;
            parameters["location_type"] = value;
            return this;
        }

        public ClientHeartbeat SetLocation(string value)
        {
            Location = value;
            parameters["location"] = value;
            return this;
        }

        /// <summary>
        /// Besides these two keys, the CoreClient base adds the user id, the session id and a
        /// timestamp.
        /// </summary>
        public ClientHeartbeat(string LocationType, string Location) : base(eventName: "client_heartbeat")
        {
            SetLocationType(LocationType);
            SetLocation(Location);
        }
    }
}
