/*
 * Defines a metric event with no parameters, named "chat_engage".
 */
namespace GARRAREX.Metrics
{
    public class ChatEngage : MetricEventContainer
    {
        public ChatEngage() : base("chat_engage")
        {
        }
    }
}
