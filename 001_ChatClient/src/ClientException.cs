/*
 * Client-facing error with a string code and optional cause; FromCommandException maps
 * NotAuthorized and NotSubscribed to UnauthorizedException and NotSubscribedException, and keeps
 * every other code, by name, in a plain ClientException caused by the command error.
 */
using ChatClient.Protocol;
using System;

namespace ChatClient
{
    public class ClientException : Exception
    {
        public string Code { get; }
        public Exception? Cause { get; }

        public ClientException(string code, string message, Exception? cause = null) : base(message)
        {
            Code = code;
            Cause = cause;
        }

        static public Exception FromCommandException(CommandException exc)
        {
            return exc.Code switch
            {
                ErrorCode.NotAuthorized => new UnauthorizedException(exc.Message),
                ErrorCode.NotSubscribed => new NotSubscribedException(exc.Message),
                _ => new ClientException(exc.Code.ToString(), exc.Message, exc),
            };
        }
    }
}
