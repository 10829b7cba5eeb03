using LibChat.API;

namespace ThirdParty.LibChat.API.Events.EventTypes.Events
{
    /// <summary>
    /// Event that triggers after a temporary message is timed out.
    /// Once this event occurs the temporary message is no longer in the
    /// cache and the UI can take care of whatever business logic it needs
    /// for this event since the BE did not respond with a tsn for the
    /// temporary message in question. The Tracking Id is included here
    /// to do whatever business logic the UI pleases off of it
    /// (i.e., re-post, error icon, display some text, etc.).
    /// </summary>
    public class TemporaryPostMessageTimedOutEvent : BaseEvent
    {
        public string TrackingId { get; } // the tracking id generated in the UI

        /// <summary>
        /// The tracking id is stored as given, with no checks. It is the id the UI generated, which
        /// lets the timeout be matched to its temporary message.
        /// </summary>
        public TemporaryPostMessageTimedOutEvent(string threadId, EventType eventType, string trackingId)
            : base(threadId, eventType)
        {
            TrackingId = trackingId;
        }
    }
}
