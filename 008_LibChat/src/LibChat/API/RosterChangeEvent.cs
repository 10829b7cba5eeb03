/*
 * A thread event listing the user ids added to the roster with their auth levels, and the user ids
 * removed from it.
 */
namespace LibChat.API
{
    using System.Collections.Generic;

    public class RosterChangeEvent : BaseEvent
    {
        public Dictionary<string, AuthLevel> RosterAdded { get; }
        public List<string> RosterRemoved { get; }

        public RosterChangeEvent(string threadId, EventType eventType, Dictionary<string, AuthLevel> rosterAdded,
            List<string> rosterRemoved) : base(threadId, eventType)
        {
            RosterAdded = rosterAdded;
            RosterRemoved = rosterRemoved;
        }
    }
}
