using LibChat.API;

namespace ThirdParty.LibChat.API.Events.EventTypes.Events
{
    /// <summary>
    /// Tells the UI to update that a the post message has been delivered
    /// </summary>
    public class DeliveryEvent : BaseEvent
    {
        /// <summary>
        /// Carries only the thread id and event type, with no delivery details.
        /// </summary>
        public DeliveryEvent(string threadId, EventType eventType) : base(threadId, eventType) { }
    }
}
