
/*
 * Builds the "toast_notification_pressed" event, filling type, client state and click delay in the
 * constructor.
 */
namespace GARRAREX.Metrics
{
	public class ToastNotificationPressed : MetricEventContainer
    {
        public ToastNotificationPressed(string type, string clientState, float clickTimeDelay) : base("toast_notification_pressed")
        {
            parameters["type"] = type;
            // A null or empty client state is stored as an empty string.
            parameters["client_state"] = string.IsNullOrEmpty(clientState) ? string.Empty : clientState;
            parameters["click_time_delay"] = clickTimeDelay;
        }
    }
}
