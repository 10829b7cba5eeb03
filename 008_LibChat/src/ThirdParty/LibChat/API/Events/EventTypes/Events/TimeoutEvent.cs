using LibChat.API;

namespace ThirdParty.LibChat.API.Events.EventTypes.Events
{
    /// <summary>
    /// Triggered after someone has timed out.
    /// </summary>
    public class TimeoutEvent : BaseEvent
    {
        /// <summary>
        /// Carries only the thread id and event type, with no user details.
        /// </summary>
        public TimeoutEvent(string threadId, EventType eventType) : base(threadId, eventType) { }
    }
}
