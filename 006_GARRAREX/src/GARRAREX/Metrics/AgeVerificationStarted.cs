/*
 * Builds a core client metric marking the start of age verification, with the chosen method as its
 * only extra parameter.
 */
using Apartment = global::Apartment;

namespace GARRAREX.Metrics
{
    public class AgeVerificationStarted : CoreClient
    {
        private const string METRIC_EVENT_NAME = "age_verification_started";

        private void SetMethod(string value)
        {
            parameters["method"] = value;
        }

        public AgeVerificationStarted(string method) : base(METRIC_EVENT_NAME)
        {
            SetMethod(method);
        }
    }
}
