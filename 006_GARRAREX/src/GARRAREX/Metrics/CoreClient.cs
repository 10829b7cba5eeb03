/*
 * Base for core client metrics: construction stamps the current user id, the game session id and a
 * Unix timestamp into the parameters. UpdateTimestamp replaces only the timestamp and leaves the
 * user and session values as they were captured at construction.
 */
using GARRAREX.Utils;
using GARRAREX.WebService.Session;

namespace GARRAREX.Metrics
{
    public class CoreClient : MetricEventContainer
    {
        public CoreClient(string eventName) : base(eventName)
        {
            SetBasicDetails(Services.User.UserID.ToString(), SessionData.GameSessionID);
        }

        private string UserID;
        private string SessionID;
        private long Timestamp;

        private void SetBasicDetails(string userID, string sessionID)
        {
            UserID = userID;
            SessionID = sessionID;
            Timestamp = UnixTime.Now();
            
            parameters["user_id"] = UserID;
            parameters["session_id"] = SessionID;
            parameters["timestamp"] = Timestamp;
        }

        public void UpdateTimestamp()
        {
            Timestamp = UnixTime.Now();
            parameters["timestamp"] = Timestamp;
        }
    }
}
