namespace LibChat.API
{
    /// <summary>
    /// A member's rights in a thread.
    /// </summary>
    public enum AuthLevel
    {
        User,
        Owner,
        /// <summary>
        /// No rights in the thread.
        /// </summary>
        NoAccess,

        // The game's names for the same levels; the thread's owner is what its screens call admin.
        Admin = Owner,
        AUTH_USER = User,
        AUTH_ADMIN = Owner,
        OWNER = Owner,
        // An owner who hands the group on drops to a plain member (the chat service knows no lower level).
        NONE = User
    }
}
