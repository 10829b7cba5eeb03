/*
 * Builds the "login_landing" event from the session id, platform, country and client version
 * passed in, plus an installation id fetched at construction. Each setter writes one parameters
 * key and returns this, so any value can be replaced after construction.
 */
namespace GARRAREX.Metrics
{
    public class LoginLanding : MetricEventContainer
    {
        string GameSessionId;
        string Platform;
        string Country;
        string ClientVersion;

        public LoginLanding SetGameSessionId(string value)
        {
            this.GameSessionId = value;
            parameters["game_session_id"] = value;
            return this;
        }

        public LoginLanding SetPlatform(string value)
        {
            this.Platform = value;
            parameters["platform"] = value;
            return this;
        }

        public LoginLanding SetCountry(string value)
        {
            this.Country = value;
            parameters["country"] = value;
            return this;
        }

        public LoginLanding SetClientVersion(string value)
        {
            this.ClientVersion = value;
            parameters["client_version"] = value;
            return this;
        }
        
        public LoginLanding SetFireBaseID(string value)
        {
            this.ClientVersion = value;
            parameters["vendor_id"] = value;  //Using the Vendor ID parameter for FirebaseID as they are very similar in nature
            return this;
        }

        public LoginLanding(string GameSessionId, string Platform, string Country, string ClientVersion) : base("login_landing")
        {
            SetGameSessionId(GameSessionId);
            SetPlatform(Platform);
            SetCountry(Country);
            SetClientVersion(ClientVersion);
            // getInstallationID is called on every construction, and its result is stored under
            // vendor_id.
            SetFireBaseID(FirebaseInstallationID.getInstallationID());
        }
    }
}
