namespace ChatClient
{
    /// <summary>
    /// Each constant is a compile-time const, so its text is copied into every assembly that uses
    /// it, and changing a value means rebuilding those callers too. The codes run in order from
    /// ERR001 to ERR010, and each one stands for a single failure kind. A new code needs a value
    /// not already taken, so that callers comparing against these strings can still tell the cases
    /// apart.
    /// </summary>
    public class ErrorCodes
    {
        /* Broken command error code indicating that it was not possible to decode incoming command. */
        // ReSharper disable once InconsistentNaming
        public const string ErrorCodeBrokenCommand = "ERR001";

        /* Unknown command error code indicating that it was not possible to find a handler for the command. */
        // ReSharper disable once InconsistentNaming
        public const string ErrorCodeUnknownCommand = "ERR002";

        /* Command failed error code indicating that for any reason it was not possible to execute the command. */
        // ReSharper disable once InconsistentNaming
        public const string ErrorCodeCommandFailed = "ERR003";

        /* Authorization error code indicating that target client provide wrong credentials. */
        // ReSharper disable once InconsistentNaming
        public const string ErrorCodeAuthorizationFailed = "ERR004";

        /* Not authorized error code indicating that for any reasons, it was not possible to read the session. */
        // ReSharper disable once InconsistentNaming
        public const string ErrorCodeNotAuthorized = "ERR005";

        /* Not a channel member error code indicating that either client is not authorized or not a member of the target channel. */
        // ReSharper disable once InconsistentNaming
        public const string ErrorCodeNotAChannelMember = "ERR006";

        /* For age verified users only error code indicating that channel is limited to adults, e.g. 18+ year old. */
        // ReSharper disable once InconsistentNaming
        public const string ErrorCodeForAgeVerifiedUsersOnly = "ERR007";

        /* Channel not found error code indicating that even if authorized user is a member of the channel, the channel does not exists. */
        // ReSharper disable once InconsistentNaming
        public const string ErrorCodeChannelNotFound = "ERR008";

        /* Not subscribed error code indicating that even if user is allowed to join a specific channel, currently no consumers/subscribers are available. */
        // ReSharper disable once InconsistentNaming
        public const string ErrorCodeNotSubscribed = "ERR009";

        /* Command timeout error code indicating that for any reason it was not possible to execute the command. */
        // ReSharper disable once InconsistentNaming
        public const string ErrorCodeCommandTimeout = "ERR010";
    }
}
