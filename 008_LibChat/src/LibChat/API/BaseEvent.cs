/*
 * Base for thread events: the thread id and the event type, both set once by a derived
 * constructor.
 */
namespace LibChat.API
{
    public class BaseEvent
    {
        public string ThreadId { get; }
        public EventType EventType { get; }

        protected BaseEvent(string threadId, EventType eventType)
        {
            ThreadId = threadId;
            EventType = eventType;
        }
    }
}
