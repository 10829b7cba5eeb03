/*
 * Named integer HTTP status codes for web service code, with -1 meaning no status; two names share
 * 409, so a 409 response matches both.
 */
namespace GARRAREX.WebService
{
    public class HTTPStatusCode
    {
        public const int NULL = -1;
        public const int SUCCESS                        = 200;
        public const int PARTIAL_CONTENT                = 206;
        public const int NOT_MODIFIED                   = 304;
        public const int BAD_REQUEST                    = 400;
        public const int NATIVEECOM_ACCOUNT_ALREADY_LINKED = 409;
        public const int ACCOUNT_ALREADY_LINKED         = 409;
        public const int USER_NOT_FOUND         	    = 412;
        public const int TOO_EARLY                      = 425;
    }
}
