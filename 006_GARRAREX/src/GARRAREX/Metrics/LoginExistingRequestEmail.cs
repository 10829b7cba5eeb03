/*
 * Builds a "login_existing_request_email" event with marketing_optin and action. Both go through
 * the public setters, which store a private copy, write the parameters dictionary and return this
 * for chaining.
 */
namespace GARRAREX.Metrics
{
    public class LoginExistingRequestEmail : MetricEventContainer
    {
        bool MarketingOptin;
        string Action;

        public LoginExistingRequestEmail SetMarketingOptin(bool value)
        {
            this.MarketingOptin = value;
            parameters["marketing_optin"] = value;
            return this;
        }

        public LoginExistingRequestEmail SetAction(string value)
        {
            this.Action = value;
            parameters["action"] = value;
            return this;
        }

        public LoginExistingRequestEmail(bool MarketingOptin, string Action) : base("login_existing_request_email")
        {
            SetMarketingOptin(MarketingOptin);
            SetAction(Action);
        }
    }
}
