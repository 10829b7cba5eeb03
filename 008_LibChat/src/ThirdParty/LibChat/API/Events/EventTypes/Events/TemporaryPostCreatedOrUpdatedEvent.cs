using LibChat.API;

namespace ThirdParty.LibChat.API.Events.EventTypes.Events
{
    /// <summary>
    /// Event that the UI checks to see if a temporary message should show on the UI.
    /// If a temporary message should not show on the UI, there will be no data about it
    /// in the cache. Based on if there is an object or not it should display the
    /// temporary message on the UI.
    /// </summary>
    public class TemporaryPostCreatedOrUpdatedEvent : BaseEvent
    {
        /// <summary>
        /// Carries no post data. The UI looks up this thread in the cache to decide what to show.
        /// </summary>
        public TemporaryPostCreatedOrUpdatedEvent(string threadId, EventType eventType) : base(threadId, eventType) { }
    }
}
