/*
 * Builds a "login_new_popups" event with content and action. Both setters return this, so either
 * value can be replaced after construction.
 */
namespace GARRAREX.Metrics
{
    public class LoginNewPopups : MetricEventContainer
    {
        string Content;
        string Action;

        public LoginNewPopups SetContent(string value)
        {
            this.Content = value;
            parameters["content"] = value;
            return this;
        }

        public LoginNewPopups SetAction(string value)
        {
            this.Action = value;
            parameters["action"] = value;
            return this;
        }

        public LoginNewPopups(string Content, string Action) : base("login_new_popups")
        {
            SetContent(Content);
            SetAction(Action);
        }
    }
}
