/*
 * Builds a "login_new_account_details" event through one of two constructors that fill different
 * key sets. Both add game_session_id from SessionData.
 */
namespace GARRAREX.Metrics
{
    public class LoginNewAccountDetails : MetricEventContainer
    {
        /// <summary>
        /// Sent lower-cased as the action value, so Randomise becomes "randomise".
        /// </summary>
        public enum ActionType
        {
            Back,
            Continue,
            Randomise
        }
        
        // === VARIABLES ====================================================
        void SetGameSessionId(string value) { parameters["game_session_id"] = value; }
        void SetDisplayName(string value) { parameters["display_name"] = value; }
        void SetDisplayNameDefault(bool value) { parameters["display_name_default"] = value; }
        void SetLoginMethod(string value) { parameters["login_method"] = value; }
        void SetEmailProvided(bool value) { parameters["email_provided"] = value; }
        void SetMarketingOptin(bool value) { parameters["marketing_optin"] = value; }
        void SetDisplayNameType(string value) { parameters["display_name_type"] = value; }
        void SetAction(string value) { parameters["action"] = value; }

        /// <summary>
        /// The first form records display_name, display_name_default, login_method, email_provided
        /// and marketing_optin, and sets no action.
        /// </summary>
        public LoginNewAccountDetails(
            string displayName,
            bool displayNameDefault,
            string loginMethod,
            bool emailProvided,
            bool marketingOptin) : base("login_new_account_details")
        {
            SetGameSessionId(GARRAREX.WebService.Session.SessionData.GameSessionID);
            SetDisplayName(displayName);
            SetDisplayNameDefault(displayNameDefault);
            SetLoginMethod(loginMethod);
            SetEmailProvided(emailProvided);
            SetMarketingOptin(marketingOptin);
        }

        /// <summary>
        /// The second form records only display_name, display_name_type and action. Code that reads
        /// these events must handle either key set, and the enum names are lower-cased with the
        /// current culture.
        /// </summary>
        public LoginNewAccountDetails(string displayName, UsernameComponent.DisplayType displayType, ActionType actionType) : base("login_new_account_details")
        {
            SetGameSessionId(GARRAREX.WebService.Session.SessionData.GameSessionID);
            SetDisplayName(displayName);
            SetDisplayNameType(displayType.ToString().ToLower());
            SetAction(actionType.ToString().ToLower());
        }
    }
}
