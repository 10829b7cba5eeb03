/*
 * Metric event named user_email_verified; this class adds no parameters.
 */
namespace GARRAREX.Metrics
{
    public class UserEmailVerified : MetricEventContainer
    {
        public UserEmailVerified() : base("user_email_verified") { }
    }
}
