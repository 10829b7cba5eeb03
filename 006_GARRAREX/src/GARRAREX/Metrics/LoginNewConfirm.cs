/*
 * Builds a "login_new_confirm" event from the caller's action and the game session id read from
 * SessionData at construction. Neither value can be changed afterwards.
 */
namespace GARRAREX.Metrics
{
    public class LoginNewConfirm : MetricEventContainer
    {
        // === VARIABLES ====================================================
        void SetGameSessionId(string value) { parameters["game_session_id"] = value; }
        void SetAction(string value) { parameters["action"] = value; }

        public LoginNewConfirm(string action) : base("login_new_confirm")
        {
            SetGameSessionId(GARRAREX.WebService.Session.SessionData.GameSessionID);
            SetAction(action);
        }
    }
}
