/*
 * Builds a "login_new_age_verify" event. The constructor always sets action and a game_session_id
 * read from SessionData.
 */
namespace GARRAREX.Metrics
{
    public class LoginNewAgeVerify : MetricEventContainer
    {
        // === VARIABLES ====================================================
        void SetGameSessionId(string value) { parameters["game_session_id"] = value; }
        void SetAction(string value) { parameters["action"] = value; }

        // === OPTIONAL PARAMETERS ===========================================
        public LoginNewAgeVerify SetCurrentAge(int value) { parameters["current_age"] = value; return this; }
        public LoginNewAgeVerify SetApproved(bool value) { parameters["approved"] = value; return this; }

        public LoginNewAgeVerify(string action) : base("login_new_age_verify")
        {
            SetGameSessionId(GARRAREX.WebService.Session.SessionData.GameSessionID);
            SetAction(action);
        }
    }
}
