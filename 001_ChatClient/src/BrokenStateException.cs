/*
 * ClientException built from a message alone, with ErrorCode.Undefined's name as its code.
 */
using ChatClient.Protocol;

namespace ChatClient
{
    public class BrokenStateException : ClientException
    {
        public BrokenStateException(string message) : base(ErrorCode.Undefined.ToString(), message, null)
        { }
    }
}
