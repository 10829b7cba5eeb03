/*
 * Builds a metric event recording a change in consent settings, with the consents passed as a
 * single string under "consents".
 */
namespace GARRAREX.Metrics
{
    public class CmpConsentsChanged : MetricEventContainer
    {
        private string Consents;

        public CmpConsentsChanged SetConsents(string value)
        {
            Consents = value;
            parameters["consents"] = value;
            return this;
        }

        public CmpConsentsChanged(string Consents) : base(eventName: "cmp_consents_changed")
        {
            SetConsents(Consents);
        }
    }
}
