/*
 * A thread event carrying a list of long Targets, set once when the event is built.
 */
namespace LibChat.API
{
    using System.Collections.Generic;

    public class ReplacedMessageEvent : BaseEvent
    {
        public List<long> Targets { get; }

        public ReplacedMessageEvent(string threadId, EventType eventType, List<long> targets) : base(threadId, eventType)
        {
            Targets = targets;
        }
    }
}
