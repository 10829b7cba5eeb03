/*
 * A thread event for a user, carrying an optional NewPosts count.
 */
namespace LibChat.API
{
    public class NewPostEvent : BaseEventWithUserId
    {
        public ulong? NewPosts { get; }

        public NewPostEvent(string threadId, EventType eventType, string userId, ulong? newPosts)
            : base(threadId, eventType, userId)
        {
            NewPosts = newPosts;
        }
    }
}
