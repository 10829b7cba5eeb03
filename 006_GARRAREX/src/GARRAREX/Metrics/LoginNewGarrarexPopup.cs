/*
 * Builds the "login_new_garrarex_popup" event. Each setter mirrors its value into a private field
 * and the inherited parameters dictionary, then returns this so calls can be chained after
 * construction.
 */
namespace GARRAREX.Metrics
{
    /// <summary>
    /// Event "login_new_garrarex_popup". The constructor always writes content and action; setters
    /// overwrite them.
    /// </summary>
    public class LoginNewGarrarexPopup : MetricEventContainer
    {
        string Content;
        string Action;

        public LoginNewGarrarexPopup SetContent(string value)
        {
            this.Content = value;
            parameters["content"] = value;
            return this;
        }

        public LoginNewGarrarexPopup SetAction(string value)
        {
            this.Action = value;
            parameters["action"] = value;
            return this;
        }

        public LoginNewGarrarexPopup(string Content, string Action) : base("login_new_garrarex_popup")
        {
            SetContent(Content);
            SetAction(Action);
        }
    }
}
