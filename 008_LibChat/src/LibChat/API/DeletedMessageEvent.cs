/*
 * A thread event carrying a list of long Targets, set once at construction.
 */
namespace LibChat.API
{
    using System.Collections.Generic;

    public class DeletedMessageEvent : BaseEvent
    {
        public List<long> Targets { get; }

        public DeletedMessageEvent(string threadId, EventType eventType, List<long> targets) : base(threadId, eventType)
        {
            Targets = targets;
        }
    }
}
