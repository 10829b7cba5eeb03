using LibChat.API;

namespace ThirdParty.LibChat.API.Events.EventTypes.Events
{
    /// <summary>
    /// Tells the UI that the thread JObject has been updated. The UI needs
    /// to reload the title and user count
    /// </summary>
    public class ThreadChangeEvent : BaseEvent
    {
        /// <summary>
        /// Only the thread id is passed; the UI reloads the title and user count itself.
        /// </summary>
        public ThreadChangeEvent(string threadId, EventType eventType) : base(threadId, eventType) { }
    }
}
