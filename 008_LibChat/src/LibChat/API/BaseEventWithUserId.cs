/*
 * Adds a user id, set once at construction, to the thread id and event type of the base event.
 */
namespace LibChat.API
{
    public class BaseEventWithUserId : BaseEvent
    {
        public string UserId { get; }

        protected BaseEventWithUserId(string threadId, EventType eventType, string userId)
            : base(threadId, eventType)
        {
            UserId = userId;
        }
    }
}
