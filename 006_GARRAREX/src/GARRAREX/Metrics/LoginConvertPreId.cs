/*
 * Builds a "login_convert_pre_id" event carrying SessionData.PreId as read when the event is
 * constructed.
 */
namespace GARRAREX.Metrics
{
    public class LoginConvertPreId : CoreClient
    {
        private void SetPreId(long value)
        {
            parameters["pre_id"] = value;
        }

        public LoginConvertPreId() : base("login_convert_pre_id")
        {
            SetPreId(GARRAREX.WebService.Session.SessionData.PreId);
        }
    }
}
