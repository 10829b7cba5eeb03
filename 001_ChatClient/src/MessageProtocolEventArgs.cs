/*
 * Wraps a received protocol message for event handlers; ToString shows only the message's request
 * ID and route, not its payload.
 */
using System;

namespace ChatClient
{
    public class MessageProtocolEventArgs : EventArgs
    {
        public ChatClient.Protocol.Message Message { get; }
        
        public MessageProtocolEventArgs(ChatClient.Protocol.Message message)
        {
            Message = message;
        }

        public override string ToString()
        {
            return $"MessageProtocolEventArgs(Message: {Message.RequestId}-{Message.Route})";
        }
    }
}
