/*
 * Builds a "login_existing_email_already_linked" event with marketing_optin and action. The
 * constructor routes both through the public setters, which keep a private copy, write the
 * parameters dictionary and return this for chaining.
 */
namespace GARRAREX.Metrics
{
    public class LoginExistingEmailAlreadyLinked : MetricEventContainer
    {
        bool MarketingOptin;
        string Action;

        public LoginExistingEmailAlreadyLinked SetMarketingOptin(bool value)
        {
            this.MarketingOptin = value;
            parameters["marketing_optin"] = value;
            return this;
        }

        public LoginExistingEmailAlreadyLinked SetAction(string value)
        {
            this.Action = value;
            parameters["action"] = value;
            return this;
        }

        public LoginExistingEmailAlreadyLinked(bool MarketingOptin, string Action) : base("login_existing_email_already_linked")
        {
            SetMarketingOptin(MarketingOptin);
            SetAction(Action);
        }
    }
}
