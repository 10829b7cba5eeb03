namespace LibChat.API
{
    /// <summary>
    /// A member's rights in a thread.
    /// </summary>
    public enum AuthLevel
    {
        User,
        Owner
    }
}
