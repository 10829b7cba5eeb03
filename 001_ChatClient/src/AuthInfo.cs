/*
 * Immutable value holding a user's ID, name, verification status and expiry value.
 */
namespace ChatClient
{
    public readonly struct AuthInfo
    {
        public readonly string UserID;
        public readonly string Username;
        public readonly int VerificationStatus;
        public readonly long ExpiresAt;

        public AuthInfo(string userID, string username, int verificationStatus, long expiresAt)
        {
            UserID = userID;
            Username = username;
            VerificationStatus = verificationStatus;
            ExpiresAt = expiresAt;
        }
    }
}
