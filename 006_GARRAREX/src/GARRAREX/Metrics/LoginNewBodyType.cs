/*
 * Builds a "login_new_body_type" event with gender, preset_id and action, plus a game_session_id
 * taken from SessionData at construction. The setters are private, so the values are fixed once
 * built.
 */
namespace GARRAREX.Metrics
{
    public class LoginNewBodyType : MetricEventContainer
    {
        // === VARIABLES ====================================================
        void SetGameSessionId(string value) { parameters["game_session_id"] = value; }
        void SetGender(string value) { parameters["gender"] = value; }
        void SetPresetId(string value) { parameters["preset_id"] = value; }
        void SetAction(string value) { parameters["action"] = value; }

        public LoginNewBodyType(string gender, string presetId, string action) : base("login_new_body_type")
        {
            SetGameSessionId(GARRAREX.WebService.Session.SessionData.GameSessionID);
            SetGender(gender);
            SetPresetId(presetId);
            SetAction(action);
        }
    }
}
