/*
 * Converts protocol messages to and from their Protobuf binary form using the generated parser.
 */
using Google.Protobuf;

namespace ChatClient
{
    public class ProtobufCodec : ICodec
    {
        public Protocol.Message Decode(byte[] buffer)
        {
            return Protocol.Message.Parser.ParseFrom(buffer);
        }

        public byte[] Encode(Protocol.Message command)
        {
            return command.ToByteArray();
        }
    }
}
