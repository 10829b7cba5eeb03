/*
 * Pairs a transport message type with its payload; the array is held by reference, not copied.
 */
namespace ChatClient.Transport
{
    public readonly struct Frame
    {
        public readonly byte[] Payload;

        public readonly Type Type;

        public Frame(Type type, byte[] payload)
        {
            this.Type = type;
            this.Payload = payload;
        }
    }
}
