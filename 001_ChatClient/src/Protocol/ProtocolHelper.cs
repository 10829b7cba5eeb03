using System.Collections.Generic;
using System.Linq;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;

namespace ChatClient.Protocol
{
    /// <summary>
    /// Puts protobuf messages into the protocol envelope and takes them out again: a Message
    /// carries its payload packed in an Any.
    /// </summary>
    public static class ProtocolHelper
    {
        /// <summary>
        /// The protocol version put on every outgoing Message.
        /// </summary>
        public const int Version = 1;

        public static Message WrapPayload(long requestID, string route, Google.Protobuf.IMessage payload)
        {
            return new Message
            {
                Version = Version,
                RequestId = requestID,
                Route = route,
                Payload = Any.Pack(payload)
            };
        }

        /// <summary>
        /// Throws CodecException when the message carries no payload or one of another type.
        /// </summary>
        public static M UnwrapPayload<M>(this Message message) where M : Google.Protobuf.IMessage, new()
        {
            var descriptor = new M().Descriptor;
            if (message.Payload == null || !message.Payload.Is(descriptor))
            {
                throw new CodecException($"Expected a {descriptor.Name} payload on the route '{message.Route}', got: '{message.Payload?.TypeUrl}'.");
            }

            var payload = new M();
            payload.MergeFrom(message.Payload.Value);
            return payload;
        }

        public static IEnumerable<Any> ToAnyArray(IEnumerable<Google.Protobuf.IMessage> messages)
        {
            return messages.Select(Any.Pack).ToArray();
        }
    }
}
