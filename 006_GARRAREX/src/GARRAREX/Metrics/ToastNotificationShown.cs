
/*
 * Builds the "toast_notification_shown" event with type and client state.
 */
namespace GARRAREX.Metrics
{
	public class ToastNotificationShown : MetricEventContainer
    {
        public ToastNotificationShown(string type, string clientState) : base("toast_notification_shown")
        {
            parameters["type"] = type;
            // Null client state becomes an empty string, so the key always holds a string.
            parameters["client_state"] = string.IsNullOrEmpty(clientState) ? string.Empty : clientState;
        }
    }
}
