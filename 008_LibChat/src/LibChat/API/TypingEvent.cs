/*
 * Defines a typing event for a thread and user, with an optional cursor that defaults to null.
 */
using Chat.Obj;

namespace LibChat.API;

public class TypingEvent(string threadId, EventType eventType, string userId, Chat.Obj.Cursor cursor = null) : BaseEventWithUserId(threadId, eventType, userId)
{
    public Chat.Obj.Cursor Cursor { get; } = cursor;
}
