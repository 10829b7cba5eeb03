/*
 * Builds a "login_new_avakin_custom" event from item context, sub-context, item id and action,
 * plus a game_session_id read from SessionData at construction. The setters are private, so all
 * five keys are fixed once the constructor returns.
 */
namespace GARRAREX.Metrics
{
    public class LoginNewAvakinCustom : MetricEventContainer
    {
        // === VARIABLES ====================================================
        void SetGameSessionId(string value) { parameters["game_session_id"] = value; }
        void SetItemContext(string value) { parameters["item_context"] = value; }
        void SetItemContextSub(string value) { parameters["item_context_sub"] = value; }
        void SetItemId(string value) { parameters["item_id"] = value; }
        void SetAction(string value) { parameters["action"] = value; }

        public LoginNewAvakinCustom(string itemContext, string itemContextSub, string itemId, string action) : base("login_new_avakin_custom")
        {
            SetGameSessionId(GARRAREX.WebService.Session.SessionData.GameSessionID);
            SetItemContext(itemContext);
            SetItemContextSub(itemContextSub);
            SetItemId(itemId);
            SetAction(action);
        }
    }
}
