/*
 * Metric event user_offerwall_completed. Each setter writes one entry into the inherited
 * parameters and returns this, so calls chain, e.g. new
 * UserOfferwallCompleted().set_provider(p).set_session_id(s).
 */
namespace GARRAREX.Metrics
{
    public class UserOfferwallCompleted : MetricEventContainer
    {
        public UserOfferwallCompleted() : base("user_offerwall_completed") { }

        public UserOfferwallCompleted set_placement_id(string id)
        {
            parameters["placement_id"] = id;
            return this;
        }

        public UserOfferwallCompleted set_provider(string provider)
        {
            parameters["provider"] = provider;
            return this;
        }

        /// <summary>
        /// Writes under the key offerwall_opened_instance_id, while UserOfferwallOpened writes its
        /// id under instance_id.
        /// </summary>
        public UserOfferwallCompleted set_instance_id(string id)
        {
            parameters["offerwall_opened_instance_id"] = id;
            return this;
        }
        public UserOfferwallCompleted set_user_id(string id)
        {
            parameters["user_id"] = id;
            return this;
        }
        /// <summary>
        /// The amount is kept as a string under the key amount, not converted to a number.
        /// </summary>
        public UserOfferwallCompleted set_currency_amount(string amount)
        {
            parameters["amount"] = amount;
            return this;
        }
        public UserOfferwallCompleted set_currency(string currency)
        {
            parameters["currency"] = currency;
            return this;
        }
        public UserOfferwallCompleted set_session_id(string id)
        {
            parameters["session_id"] = id;
            return this;
        }
    }
}
