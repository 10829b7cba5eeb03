/*
 * Error from a command reply, carrying the protocol ErrorCode that ChannelManager checks for
 * conversion and retries.
 */
using ChatClient.Protocol;
using System;

namespace ChatClient
{
    public class CommandException : Exception
    {
        public ErrorCode Code { get; }

        public string? ChannelID { get; }

        public CommandException(ErrorCode code, string message) : base(message)
        {
            Code = code;
        }
    }
}
