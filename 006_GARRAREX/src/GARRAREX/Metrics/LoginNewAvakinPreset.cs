/*
 * Builds a "login_new_avakin_preset" event with preset_id, action and user_inventory, plus a
 * game_session_id read from SessionData at construction. The setters are private, so the values
 * cannot change after construction.
 */
namespace GARRAREX.Metrics
{
    public class LoginNewAvakinPreset : MetricEventContainer
    {
        // === VARIABLES ====================================================
        void SetGameSessionId(string value) { parameters["game_session_id"] = value; }
        void SetPresetId(string value) { parameters["preset_id"] = value; }
        void SetAction(string value) { parameters["action"] = value; }
        void SetUserInventory(string value) { parameters["user_inventory"] = value; }

        public LoginNewAvakinPreset(string presetId, string action, string userInventory) : base("login_new_avakin_preset")
        {
            SetGameSessionId(GARRAREX.WebService.Session.SessionData.GameSessionID);
            SetPresetId(presetId);
            SetAction(action);
            SetUserInventory(userInventory);
        }
    }
}
