using Chat.Obj;

namespace LibChat.API;

/// <summary>
/// Typing event for a user in a thread, with the reported cursor.
/// </summary>
public class TypingEvent(string threadId, EventType eventType, string userId, Cursor cursor) : BaseEventWithUserId(threadId, eventType, userId)
{
    public Cursor Cursor { get; } = cursor;
}
