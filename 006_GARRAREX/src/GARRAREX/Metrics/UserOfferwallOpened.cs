/*
 * Metric event user_offerwall_opened with chainable setters for placement, provider, instance id
 * and session id. Each setter writes one parameter and returns this.
 */
namespace GARRAREX.Metrics
{
    public class UserOfferwallOpened : MetricEventContainer
    {
        public UserOfferwallOpened() : base("user_offerwall_opened") { }

        public UserOfferwallOpened set_placement_id(string id)
        {
            parameters["placement_id"] = id;
            return this;
        }

        public UserOfferwallOpened set_provider(string provider)
        {
            parameters["provider"] = provider;
            return this;
        }

        /// <summary>
        /// The key here is instance_id; the completed event uses offerwall_opened_instance_id
        /// instead.
        /// </summary>
        public UserOfferwallOpened set_instance_id(string id)
        {
            parameters["instance_id"] = id;
            return this;
        }

        public UserOfferwallOpened set_session_id(string id)
        {
            parameters["session_id"] = id;
            return this;
        }
    }
}
