/*
 * A message that points at a Target and has its own user id, At and raw payload.
 */
namespace LibChat.API
{
    public class SecondaryMessage : BaseMessage, Interfaces.IPayloadMessage
    {
        internal long Target { get; set; }

        internal string UserId { get; set; }

        internal long At { get; set; }

        public byte[] Payload { get; set; }
    }
}
