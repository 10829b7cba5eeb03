/*
 * Builds a "login_new_welcome_gift" event with a single action key. The constructor sets it, and
 * the chainable SetAction can replace it.
 */
namespace GARRAREX.Metrics
{
    public class LoginNewWelcomeGift : MetricEventContainer
    {
        string Action;

        public LoginNewWelcomeGift SetAction(string value)
        {
            this.Action = value;
            parameters["action"] = value;
            return this;
        }

        public LoginNewWelcomeGift(string Action) : base("login_new_welcome_gift")
        {
            SetAction(Action);
        }
    }
}
