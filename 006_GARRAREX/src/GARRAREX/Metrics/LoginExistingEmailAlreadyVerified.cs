/*
 * Builds a "login_existing_email_already_verified" event with marketing_optin and action. The
 * constructor passes both through the public setters; each setter stores a private copy, writes
 * the parameters dictionary and returns this, so calls can be chained.
 */
namespace GARRAREX.Metrics
{
    public class LoginExistingEmailAlreadyVerified : MetricEventContainer
    {
        bool MarketingOptin;
        string Action;

        public LoginExistingEmailAlreadyVerified SetMarketingOptin(bool value)
        {
            this.MarketingOptin = value;
            parameters["marketing_optin"] = value;
            return this;
        }

        public LoginExistingEmailAlreadyVerified SetAction(string value)
        {
            this.Action = value;
            parameters["action"] = value;
            return this;
        }

        public LoginExistingEmailAlreadyVerified(bool MarketingOptin, string Action) : base("login_existing_email_already_verified")
        {
            SetMarketingOptin(MarketingOptin);
            SetAction(Action);
        }
    }
}
