/*
 * Builds a metric event raised for an oversized chat message, recording only the message type
 * under "message_type".
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class ChatMessageTooLargeError : MetricEventContainer
    {
       
        private string messageType;

        public ChatMessageTooLargeError SetMessageType(string type)
        {
            messageType = type;

            parameters["message_type"] = type;

            return this;
        }

        public ChatMessageTooLargeError(string type) : base(eventName: "chat_message_too_large_error")
        {
            SetMessageType(type);
        }
    }
}
