/*
 * Builds a "login_landing_select" event from the caller's action and the game session id read from
 * SessionData at construction. Both setters are private, so the values are fixed once the event is
 * built.
 */
namespace GARRAREX.Metrics
{
    public class LoginLandingSelect : MetricEventContainer
    {
        // === VARIABLES ====================================================
        void SetGameSessionId(string value) { parameters["game_session_id"] = value; }
        void SetAction(string value) { parameters["action"] = value; }

        public LoginLandingSelect(string action) : base("login_landing_select")
        {
            SetGameSessionId(GARRAREX.WebService.Session.SessionData.GameSessionID);
            SetAction(action);
        }
    }
}
