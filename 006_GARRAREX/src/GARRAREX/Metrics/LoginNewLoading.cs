/*
 * Builds a "login_new_loading" event holding previous_step. The chainable setter can replace the
 * value the constructor stored.
 */
namespace GARRAREX.Metrics
{
    public class LoginNewLoading : MetricEventContainer
    {
        string PreviousStep;

        public LoginNewLoading SetPreviousStep(string value)
        {
            this.PreviousStep = value;
            parameters["previous_step"] = value;
            return this;
        }

        public LoginNewLoading(string PreviousStep) : base("login_new_loading")
        {
            SetPreviousStep(PreviousStep);
        }
    }
}
