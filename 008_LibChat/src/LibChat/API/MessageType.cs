namespace LibChat.API
{
    /// <summary>
    /// The kind of a thread message, one per protocol message case, plus the local placeholder
    /// shown while a post is on its way.
    /// </summary>
    public enum MessageType
    {
        Post,
        Replace,
        Delete,
        Supplement,
        Join,
        Leave,
        Skip,
        Delayed,
        AuthChange,
        TemporaryPost,
        // Control messages: a nickname change, typing status and a read cursor.
        Nick,
        TypingStatus,
        Cursor
    }
}
