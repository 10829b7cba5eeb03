/*
 * Builds a "login_existing_age_verify" event. The constructor always sets action and a
 * game_session_id read from SessionData.
 */
namespace GARRAREX.Metrics
{
    public class LoginExistingAgeVerify : MetricEventContainer
    {
        // === VARIABLES ====================================================
        void SetGameSessionId(string value) { parameters["game_session_id"] = value; }
        void SetAction(string value) { parameters["action"] = value; }

        // === OPTIONAL PARAMETERS ===========================================
        public LoginExistingAgeVerify SetCurrentAge(int value) { parameters["current_age"] = value; return this; }
        public LoginExistingAgeVerify SetApproved(bool value) { parameters["approved"] = value; return this; }

        public LoginExistingAgeVerify(string action) : base("login_existing_age_verify")
        {
            SetGameSessionId(GARRAREX.WebService.Session.SessionData.GameSessionID);
            SetAction(action);
        }
    }
}
