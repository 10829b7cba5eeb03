/*
 * Builds a "login_new_ad_consent" event. Unlike the similar events, the game session id is
 * supplied by the caller instead of being read from SessionData.
 */
namespace GARRAREX.Metrics
{
    public class LoginNewAdConsent : MetricEventContainer
    {
        // === VARIABLES ====================================================
        void SetGameSessionId(string value) { parameters["game_session_id"] = value; }
        void SetAction(string value) { parameters["action"] = value; }

        public LoginNewAdConsent(string gameSessionId, string action) : base("login_new_ad_consent")
        {
            SetGameSessionId(gameSessionId);
            SetAction(action);
        }
    }
}
