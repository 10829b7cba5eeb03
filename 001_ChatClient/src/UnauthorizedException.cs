/*
 * Client error for the not-authorized protocol code, passing that code's name and the message to
 * the base.
 */
namespace ChatClient
{
    public class UnauthorizedException : ClientException
    {
        internal const Protocol.ErrorCode CODE = Protocol.ErrorCode.NotAuthorized;

        public UnauthorizedException(string message)
            : base(Protocol.ErrorCode.NotAuthorized.ToString(), message, null!)
        {
        }
    }
}
