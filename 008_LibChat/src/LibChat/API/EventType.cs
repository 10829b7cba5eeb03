namespace LibChat.API
{
    /// <summary>
    /// What a library event reports: a pushed server event, a local change to a thread's
    /// messages, or a request that timed out.
    /// </summary>
    public enum EventType
    {
        NotSupported,
        Delivery,
        Typing,
        CursorChange,
        NewPost,
        RosterChange,
        ThreadChange,
        MessageReplace,
        MessageDelete,
        MessageSupplement,
        TemporaryPostCreated,
        TemporaryPostTimedOut,
        Timeout
    }
}
