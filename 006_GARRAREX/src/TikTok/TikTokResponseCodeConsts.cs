/*
 * Holds the response code string for a user who is not logged in.
 */
namespace TikTok
{
    public class TikTokResponseCodeConsts
    {
        public const string RESPONSE_TIKTOK_USER_NOT_LOGGED_IN = "20004";
    }
}
