/*
 * Defines a metric event with no parameters, named "chat_disengage".
 */
namespace GARRAREX.Metrics
{
    public class ChatDisengage : MetricEventContainer
    {
        public ChatDisengage() : base("chat_disengage")
        {
        }
    }
}
